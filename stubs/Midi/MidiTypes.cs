/*
 * Stand-in for the value types of the MIDI library that IMidiInterface was written for (the library is
 * not served by NuGet here). They live in the root namespace MidiDevices, the only one that both
 * IMidiInterface.cs and LaunchControlXLControl.cs can see. Values follow the MIDI specification:
 * a channel is 0-15 on the wire (Channel1 = 0), a pitch is a note number, a control a controller
 * number and an instrument a program number, each 0-127; the callers cast numbers into them.
 */
namespace MidiDevices
{
    public enum Channel
    {
        Channel1, Channel2, Channel3, Channel4, Channel5, Channel6, Channel7, Channel8,
        Channel9, Channel10, Channel11, Channel12, Channel13, Channel14, Channel15, Channel16
    }

    public enum Pitch
    {
    }

    public enum Control
    {
    }

    public enum Instrument
    {
    }
}
