using OxygenProxy.Models.SmartKeys.Commands;
using System;

namespace OxygenProxy.Models.SmartKeys
{
    /// <summary>
    /// Sends the smart-key commands of one command type to their device.
    /// </summary>
    public interface ICommandSender : IDisposable
    {
        Type CommandType { get; }

        void SendCommand(ISmartKeyCommand command);
    }
}
