/*
 * External surface set up with a MIDI device name and interface, exposing read-only device data.
 */
using MidiDevices.InterfaceWrapper;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMidiSurface : IExternalSurface
    {
        void InitializeMidi(string deviceName, IMidiInterface midiInterface);
        MidiDeviceData DeviceData { get; }
    }
}
