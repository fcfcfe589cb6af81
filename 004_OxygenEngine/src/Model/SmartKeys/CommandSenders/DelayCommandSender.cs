/*
 * Pauses the calling thread for the delay carried by a DelayCommand; any other command type is
 * ignored, and there is nothing to release on disposal.
 */
using OxygenEngine.Plugins;
using OxygenProxy.Logger;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using GalvoRo;

namespace OxygenEngine.Model.SmartKeys.CommandSenders
{
    public class DelayCommandSender : ICommandSender
    {
        public void SendCommand(ISmartKeyCommand command)
        {
            DelayCommand delayCommand = command as DelayCommand;
            if (delayCommand == null) return;

            // Blocks the caller for the whole delay, so any command sent after this one waits.
            SystemHelper.Sleep((int)delayCommand.DelayMsec);
        }
        public void Dispose()
        {
        }
        public Type CommandType
        {
            get
            {
                return typeof(DelayCommand);
            }
        }
    }
}
