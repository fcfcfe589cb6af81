/*
 * Gives the button, control, knob ring, colour and level meter codes of the extender unit, along
 * with values for button LEDs, ring LEDs and colours. Member names repeat those of the XTouch
 * enums, but many numbers differ, so codes of one device must not be reused for the other.
 */
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices
{
    /// <summary>
    /// Knob pushes use 0x00–0x07 and the rows start at 0x08 as 0x08 + 8·(row−1) + (column−1);
    /// row2_3 is therefore 0x08 + 8 + 2 = 0x12, whereas XTouchButton.row1_1 is 0x10.
    /// </summary>
    public enum XTouchExtenderButton
    {
        knobPush1 = 0x00,
        knobPush2 = 0x01,
        knobPush3 = 0x02,
        knobPush4 = 0x03,
        knobPush5 = 0x04,
        knobPush6 = 0x05,
        knobPush7 = 0x06,
        knobPush8 = 0x07,
        row1_1 = 0x08,
        row1_2 = 0x09,
        row1_3 = 0x0a,
        row1_4 = 0x0b,
        row1_5 = 0x0c,
        row1_6 = 0x0d,
        row1_7 = 0x0e,
        row1_8 = 0x0f,
        row2_1 = 0x10,
        row2_2 = 0x11,
        row2_3 = 0x12,
        row2_4 = 0x13,
        row2_5 = 0x14,
        row2_6 = 0x15,
        row2_7 = 0x16,
        row2_8 = 0x17,
        row3_1 = 0x18,
        row3_2 = 0x19,
        row3_3 = 0x1a,
        row3_4 = 0x1b,
        row3_5 = 0x1c,
        row3_6 = 0x1d,
        row3_7 = 0x1e,
        row3_8 = 0x1f,
        row4_1 = 0x20,
        row4_2 = 0x21,
        row4_3 = 0x22,
        row4_4 = 0x23,
        row4_5 = 0x24,
        row4_6 = 0x25,
        row4_7 = 0x26,
        row4_8 = 0x27,
    }

    /// <summary>
    /// Blink sits between off and the seven-bit maximum 0x7F used for on.
    /// </summary>
    public enum XTouchExtenderButtonLedValue
    {
        off = 0x00,
        on = 0x7f,
        blink = 0x40,
        Off = off,
        On = on,
        Blink = blink
    }

    /// <summary>
    /// Values act as three bits, red 1, green 2 and blue 4, and the other colours are their sums,
    /// so yellow 3 = red + green and white 7 = all three.
    /// </summary>
    public enum XTouchExtenderColor
    {
        black = 0x00,
        red = 0x01,
        green = 0x02,
        yellow = 0x03,
        blue = 0x04,
        magenta = 0x05,
        cyan = 0x06,
        white = 0x07,
        Black = black,
        Red = red,
        Green = green,
        Yellow = yellow,
        Blue = blue,
        Magenta = magenta,
        Cyan = cyan,
        White = white
    }

    public enum XTouchExtenderControl
    {
        knobTurn1 = 0x50,
        knobTurn2 = 0x51,
        knobTurn3 = 0x52,
        knobTurn4 = 0x53,
        knobTurn5 = 0x54,
        knobTurn6 = 0x55,
        knobTurn7 = 0x56,
        knobTurn8 = 0x57,
        faderMove1 = 0x46,
        faderMove2 = 0x47,
        faderMove3 = 0x48,
        faderMove4 = 0x49,
        faderMove5 = 0x4a,
        faderMove6 = 0x4b,
        faderMove7 = 0x4c,
        faderMove8 = 0x4d,
        faderTouch1 = 0x6e,
        faderTouch2 = 0x6f,
        faderTouch3 = 0x70,
        faderTouch4 = 0x71,
        faderTouch5 = 0x72,
        faderTouch6 = 0x73,
        faderTouch7 = 0x74,
        faderTouch8 = 0x75
    }

    /// <summary>
    /// Each knobLedN has the same number as knobTurnN, 0x50–0x57.
    /// </summary>
    public enum XTouchExtenderKnobLed // same as Control for extenders XTouchExtenderControl
    {
        knobLed1 = 0x50,
        knobLed2 = 0x51,
        knobLed3 = 0x52,
        knobLed4 = 0x53,
        knobLed5 = 0x54,
        knobLed6 = 0x55,
        knobLed7 = 0x56,
        knobLed8 = 0x57
    }

    public enum XTouchExtenderKnobLedMode
    {
        single = 0x00,
        pan = 0x01,
        fan = 0x02,
        spread = 0x03,
        trim = 0x04
    }

    /// <summary>
    /// Same layout as XTouchKnobLedValue: ledNOn is N and ledNBlink is 0x0D + N.
    /// </summary>
    public enum XTouchExtenderKnobLedValue
    {
        allOff = 0x00,
        led1On = 0x01,
        led2On = 0x02,
        led3On = 0x03,
        led4On = 0x04,
        led5On = 0x05,
        led6On = 0x06,
        led7On = 0x07,
        led8On = 0x08,
        led9On = 0x09,
        led10On = 0x0a,
        led11On = 0x0b,
        led12On = 0x0c,
        led13On = 0x0d,
        led1Blink = 0x0e,
        led2Blink = 0x0f,
        led3Blink = 0x10,
        led4Blink = 0x11,
        led5Blink = 0x12,
        led6Blink = 0x13,
        led7Blink = 0x14,
        led8Blink = 0x15,
        led9Blink = 0x16,
        led10Blink = 0x17,
        led11Blink = 0x18,
        led12Blink = 0x19,
        led13Blink = 0x1a,
        allOn = 0x1b,
        allBlink = 0x1c
    }

    /// <summary>
    /// Meters take 0x5A–0x61, between the knob codes and the fader touch codes, so they collide
    /// with no number of XTouchExtenderControl.
    /// </summary>
    public enum XTouchExtenderVumeter
    {
        vuMeter1 = 0x5a,
        vuMeter2 = 0x5b,
        vuMeter3 = 0x5c,
        vuMeter4 = 0x5d,
        vuMeter5 = 0x5e,
        vuMeter6 = 0x5f,
        vuMeter7 = 0x60,
        vuMeter8 = 0x61
    }
}
