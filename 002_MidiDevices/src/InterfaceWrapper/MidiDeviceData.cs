/*
 * Describes one MIDI device: the name it is found under and the mixer channel that its first strip
 * controls (0 or 1 = channel 1).
 */
namespace MidiDevices.InterfaceWrapper
{
    public class MidiDeviceData
    {
        public string Name { get; set; }
        public int StartingChannelID { get; set; }
    }
}
