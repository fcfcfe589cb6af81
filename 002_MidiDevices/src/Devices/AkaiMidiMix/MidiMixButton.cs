/*
 * Mute button N has code 3N − 2 and record button N has code 3N, so channel 4 gives mute 10 and
 * record 12; the LED enum holds only off and on.
 */
namespace MidiDevices.Devices.AkaiMidiMix
{
    public enum MidiMixButton
    {
        buttonMute1 = 1,
        buttonMute2 = 4,
        buttonMute3 = 7,
        buttonMute4 = 10,
        buttonMute5 = 13,
        buttonMute6 = 16,
        buttonMute7 = 19,
        buttonMute8 = 22,
        buttonRec1 = 3,
        buttonRec2 = 6,
        buttonRec3 = 9,
        buttonRec4 = 12,
        buttonRec5 = 15,
        buttonRec6 = 18,
        buttonRec7 = 21,
        buttonRec8 = 24
    }

    public enum MidiMixButtonLed
    {
        off = 0,
        on = 1,
        Red = on
    }
}
