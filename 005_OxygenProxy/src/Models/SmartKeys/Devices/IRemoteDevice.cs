using System;
using System.Collections.Generic;

namespace OxygenProxy.Models.SmartKeys.Devices
{
    /// <summary>
    /// A device that smart-key commands are sent to.
    /// </summary>
    public interface IRemoteDevice
    {
        string Name { get; set; }

        string Guid { get; set; }

        IEnumerable<Type> AvailableCommands { get; }

        void CopyFrom(IRemoteDevice device);
    }
}
