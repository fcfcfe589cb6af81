/*
 * Each channel takes four consecutive codes in the order knob A, knob B, knob C, fader. Channels
 * 1–4 start at 0x10 + 4·(N−1) and channels 5–8 at 0x2E + 4·(N−5), so channel 6 gives 0x32–0x35,
 * and the master fader follows fader8 at 0x3E.
 */
namespace MidiDevices.Devices.AkaiMidiMix
{
    public enum MidiMixControl
    {
        knobA1 = 0x10,
        knobA2 = 0x14,
        knobA3 = 0x18,
        knobA4 = 0x1c,
        knobA5 = 0x2e,
        knobA6 = 0x32,
        knobA7 = 0x36,
        knobA8 = 0x3a,
        knobB1 = 0x11,
        knobB2 = 0x15,
        knobB3 = 0x19,
        knobB4 = 0x1d,
        knobB5 = 0x2f,
        knobB6 = 0x33,
        knobB7 = 0x37,
        knobB8 = 0x3b,
        knobC1 = 0x12,
        knobC2 = 0x16,
        knobC3 = 0x1a,
        knobC4 = 0x1e,
        knobC5 = 0x30,
        knobC6 = 0x34,
        knobC7 = 0x38,
        knobC8 = 0x3c,
        fader1 = 0x13,
        fader2 = 0x17,
        fader3 = 0x1b,
        fader4 = 0x1f,
        fader5 = 0x31,
        fader6 = 0x35,
        fader7 = 0x39,
        fader8 = 0x3d,
        faderMaster = 0x3e
    }
}
