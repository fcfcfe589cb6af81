/*
 * Sends a UdpCommand's parameter text as one datagram to its network device, using a single
 * UdpClient that lives from construction until Dispose. The base class turns the text into bytes;
 * wrong command types, devices that are not NetworkRemoteDevice and a disposed sender are skipped
 * without error, while parse and send failures are logged and rethrown as generic exceptions.
 */
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Net.Sockets;
using GalvoRo;

namespace OxygenEngine.Model.SmartKeys.CommandSenders
{
    public class UdpCommandSender : AbstractByteCommandSender
    {
        /// <summary>
        /// Not connected to any endpoint, so each Send names the target host and port; shared by
        /// every send from this instance.
        /// </summary>
        private UdpClient client;

        public UdpCommandSender()
        {
            client = new UdpClient();
        }

        public override void SendCommand(ISmartKeyCommand command)
        {
            // Null after Dispose, so sends on a disposed sender quietly do nothing.
            if (client == null) return;

            UdpCommand udpCommand = command as UdpCommand;
            if (udpCommand == null) return;

            NetworkRemoteDevice device = command.Device as NetworkRemoteDevice;
            if (device == null) return;

            // Null for empty parameters or for a parse exception, and both are reported as parse
            // errors.
            byte[] asciCommand = GetCommandBytes(udpCommand.Parameters);
            if (asciCommand == null)
            {
                EngineLogger.AddLog(ENUM_LogType.SmartKeys, "Error parsing UDP command " + udpCommand.Parameters);
                throw new Exception("Error parsing UDP command");
            }
            try
            {
                client.Send(asciCommand, asciCommand.Length, device.Ip, (int)device.Port);
            }
            catch (Exception e)
            {
                string message = "Smart keys: error sending UDP command - " + e.Message;
                EngineLogger.AddLog(ENUM_LogType.SmartKeys, message);
                throw new Exception("Error sending UDP command");
            }
        }

        public override void Dispose()
        {
            if (client != null)
            {
                try
                {
                    try
                    {
                        client.Close();
                        client.Dispose();
                    }
                    catch (Exception exc)
                    {
                        string message = "Smart keys: error disposing UDP client: " + exc.Message;
                        EngineLogger.AddLog(ENUM_LogType.SmartKeys, message);
                    }
                }
                finally
                {
                    // Cleared even if Close or Dispose threw, which turns later sends into no-ops.
                    client = null;
                }
            }
        }

        public override Type CommandType
        {
            get
            {
                return typeof(UdpCommand);
            }
        }
    }
}
