/*
 * Holds the LED colours, button brightness levels, press states and control type numbers of a
 * controller. A pressed button reports 0x7F, the largest seven-bit value, and a released one 0;
 * control types run from 0 to 8 without gaps.
 */
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices.LaunchControl
{
    public enum LedColor
    {
        Off = 0x0c,
        LowRed = 0x0d,
        FullRed = 0x0f,
        LowAmber = 0x1d,
        FullAmber = 0x3f,
        Yellow = 0x3e,
        LowGreen = 0x1c,
        FullGreen = 0x3c,
        Green = FullGreen
    }

    public enum ButtonBrightness
    {
        Off = 0x00,
        Low = 0x01,
        Medium = 0x02,
        Full = 0x03,
        Dominant = Full,
        Weak = Low
    }

    public enum ButtonPressState
    {
        Up = 0x00,
        Down = 0x7f
    }

    public enum ControlType
    {
        RotaryA = 0x00,
        RotaryB = 0x01,
        RotaryC = 0x02,
        Fader = 0x03,
        PFL = 0x04,
        OnOff = 0x05,
        NavigatorLR = 0x06,
        NavigatorUD = 0x07,
        Effect = 0x08,
        Start = OnOff,
        Up = NavigatorUD,
        Left = NavigatorLR,
        Pfl = PFL
    }
}
