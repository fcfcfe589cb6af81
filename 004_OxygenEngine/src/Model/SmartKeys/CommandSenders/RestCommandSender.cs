/*
 * Sends a RestCommand as an HTTP GET to the command's network device, using one HttpClient created
 * per sender and kept until Dispose. Commands of other types, or whose device is not a
 * NetworkRemoteDevice, are skipped silently; a failed request or a non-success status is logged
 * and rethrown as a generic exception.
 */
using OxygenProxy;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Net.Http;
using GalvoRo;

namespace OxygenEngine.Model.SmartKeys.CommandSenders
{
    public class RestCommandSender : ICommandSender
    {
        private HttpClient client;
        public RestCommandSender()
        {
            client = new HttpClient();
        }
        public void SendCommand(ISmartKeyCommand command)
        {
            RestCommand restCommand = command as RestCommand;
            if (restCommand == null) return;

            NetworkRemoteDevice device = restCommand.Device as NetworkRemoteDevice;
            if (device == null) return;

            // RestParameters is appended after the slash exactly as given, so it may carry a path
            // and a query string.
            string url = string.Format("http://{0}:{1}/{2}", device.Ip, device.Port, restCommand.RestParameters);
            HttpResponseMessage message = null;
            try
            {
                // Blocks the caller until the response arrives; transport errors are swallowed, so
                // they reach the failure branch below with no status code to report.
                message = client.GetAsync(url).GetAwaiter().GetResult();
            }
            catch { }

            if (message != null && message.IsSuccessStatusCode)
            {
                //URL OPENED
            }
            else
            {
                //URL NOT OPENED
                string message1 = "Error sending REST command " + restCommand.Name + " to device " + device.Name;
                if (message != null)
                    message1 += string.Format(" - status code = {0} - reason = {1}", (int)message.StatusCode, message.ReasonPhrase);
                EngineLogger.AddLog(ENUM_LogType.SmartKeys, message1);
                // Callers see only this generic message; the status and reason go to the SmartKeys
                // log.
                throw new Exception("Error sending REST request");
            }
        }

        public void Dispose()
        {
            if (client != null)
            {
                try
                {
                    try
                    {
                        client.Dispose();
                    }
                    catch (Exception exc)
                    {
                        string message = "Error disposing REST client " + exc.Message;
                        EngineLogger.AddLog(ENUM_LogType.SmartKeys, message);
                    }
                }
                finally
                {
                    // Cleared even if disposal threw, so a second Dispose does nothing.
                    client = null;
                }
            }
        }

        public Type CommandType
        {
            get
            {
                return typeof(RestCommand);
            }
        }
    }
}
