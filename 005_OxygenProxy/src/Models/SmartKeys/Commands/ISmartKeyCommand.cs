using OxygenProxy.Models.SmartKeys.Devices;
using System.Collections.Generic;

namespace OxygenProxy.Models.SmartKeys.Commands
{
    /// <summary>
    /// One command of a smart-key macro, sent to a remote device.
    /// </summary>
    public interface ISmartKeyCommand
    {
        string Name { get; set; }

        IRemoteDevice Device { get; set; }

        string DeviceGuid { get; set; }

        void Initialize(List<IRemoteDevice> devices);
    }
}
