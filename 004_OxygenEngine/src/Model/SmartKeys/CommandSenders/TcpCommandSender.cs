/*
 * Sends a TcpCommand's parameter text to its network device over a new TCP connection for each
 * command, using the base class to turn the text into bytes. A non-TcpCommand or a device that is
 * not a NetworkRemoteDevice is ignored; parse and send failures are logged and rethrown as generic
 * exceptions.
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
    public class TcpCommandSender : AbstractByteCommandSender
    {
        public override void SendCommand(ISmartKeyCommand command)
        {
            TcpCommand tcpCommand = command as TcpCommand;
            if (tcpCommand == null) return;

            NetworkRemoteDevice device = command.Device as NetworkRemoteDevice;
            if (device == null) return;

            // Null means the parameters were empty or parsing threw, so an empty parameter string
            // is reported here as a parse error.
            byte[] asciCommand = GetCommandBytes(tcpCommand.Parameters);
            if (asciCommand == null)
            {
                EngineLogger.AddLog(ENUM_LogType.SmartKeys, "Error parsing TCP command " + tcpCommand.Parameters);
                throw new Exception("Error parsing TCP command");
            }
            try
            {
                // Connect and write are synchronous; the client is closed after the write, and the
                // using block disposes it even when connecting or writing fails.
                using (TcpClient oTCPClient = new TcpClient())
                {
                    oTCPClient.Connect(device.Ip, (int)device.Port);
                    NetworkStream strm = oTCPClient.GetStream();
                    strm.Write(asciCommand, 0, asciCommand.Length);
                    oTCPClient.Close();
                }
            }
            catch (Exception e)
            {
                string message = "Smart keys: error sending TCP command - " + e.Message;
                EngineLogger.AddLog(ENUM_LogType.SmartKeys, message);
                throw new Exception("Error sending TCP command");
            }
        }
        public override void Dispose()
        {
        }
        public override Type CommandType
        {
            get
            {
                return typeof(TcpCommand);
            }
        }
    }
}
