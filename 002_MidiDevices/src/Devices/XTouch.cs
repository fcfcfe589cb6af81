/*
 * Lists the numeric codes for the buttons, turnable controls, faders and knob LED rings of a
 * control surface, together with the values that set button LEDs and ring LEDs. The enums hold
 * only numbers, and matching a code to a control or sending it is left to the code that uses them.
 * Several enums share number ranges, so the enum type, not the number, tells which kind of element
 * is meant.
 */
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices
{
    /// <summary>
    /// Codes are unique within this enum: knob pushes take 0x00–0x0F, the four rows of eight take
    /// 0x10–0x2F as 0x10 + 8·(row−1) + (column−1), so row3_5 = 0x10 + 16 + 4 = 0x24, and the
    /// transport buttons follow at 0x30–0x36.
    /// </summary>
    public enum XTouchButton
    {
        row1_1 = 0x10,
        row1_2 = 0x11,
        row1_3 = 0x12,
        row1_4 = 0x13,
        row1_5 = 0x14,
        row1_6 = 0x15,
        row1_7 = 0x16,
        row1_8 = 0x17,
        row2_1 = 0x18,
        row2_2 = 0x19,
        row2_3 = 0x1a,
        row2_4 = 0x1b,
        row2_5 = 0x1c,
        row2_6 = 0x1d,
        row2_7 = 0x1e,
        row2_8 = 0x1f,
        row3_1 = 0x20,
        row3_2 = 0x21,
        row3_3 = 0x22,
        row3_4 = 0x23,
        row3_5 = 0x24,
        row3_6 = 0x25,
        row3_7 = 0x26,
        row3_8 = 0x27,
        row4_1 = 0x28,
        row4_2 = 0x29,
        row4_3 = 0x2a,
        row4_4 = 0x2b,
        row4_5 = 0x2c,
        row4_6 = 0x2d,
        row4_7 = 0x2e,
        row4_8 = 0x2f,
        main = 0x30,
        rew = 0x31,
        ff = 0x32,
        loop = 0x33,
        rec = 0x34,
        stop = 0x35,
        play = 0x36,
        knobPush1 = 0x00,
        knobPush2 = 0x01,
        knobPush3 = 0x02,
        knobPush4 = 0x03,
        knobPush5 = 0x04,
        knobPush6 = 0x05,
        knobPush7 = 0x06,
        knobPush8 = 0x07,
        knobPush9 = 0x08,
        knobPush10 = 0x09,
        knobPush11 = 0x0a,
        knobPush12 = 0x0b,
        knobPush13 = 0x0c,
        knobPush14 = 0x0d,
        knobPush15 = 0x0e,
        knobPush16 = 0x0f,
        Encoder_1 = knobPush1,
        Encoder_8 = knobPush8,
        Button_0 = knobPush9,
        Button_1 = knobPush10,
        Button_2 = knobPush11,
        Button_3 = knobPush12,
        Button_4 = knobPush13,
        Button_5 = knobPush14,
        Button_6 = knobPush15,
        Button_7 = knobPush16,
        PGM_1 = row1_1,
        PGM_8 = row1_8,
        SUB_1 = row2_1,
        SUB_8 = row2_8,
        AUX1_1 = row3_1,
        AUX1_8 = row3_8,
        OnStart_1 = row4_1,
        OnStart_8 = row4_8
    }

    /// <summary>
    /// These values differ from XTouchExtenderButtonLedValue (0x00, 0x7F, 0x40), so the two enums
    /// cannot be cast into each other.
    /// </summary>
    public enum XTouchButtonLedValue
    {
        off = 0x00,
        on = 0x01,
        blink = 0x02,
        Off = off,
        On = on,
        Flash = blink
    }

    /// <summary>
    /// knobTurnN is 0x09 + N, for instance knobTurn5 = 0x0E; the fader moves sit below at 0x01–0x09
    /// and the fader touches far above at 0x65–0x6D, so the three groups never overlap.
    /// </summary>
    public enum XTouchControl
    {
        knobTurn1 = 0x0a,
        knobTurn2 = 0x0b,
        knobTurn3 = 0x0c,
        knobTurn4 = 0x0d,
        knobTurn5 = 0x0e,
        knobTurn6 = 0x0f,
        knobTurn7 = 0x10,
        knobTurn8 = 0x11,
        knobTurn9 = 0x12,
        knobTurn10 = 0x13,
        knobTurn11 = 0x14,
        knobTurn12 = 0x15,
        knobTurn13 = 0x16,
        knobTurn14 = 0x17,
        knobTurn15 = 0x18,
        knobTurn16 = 0x19,
        faderMove1 = 0x01,
        faderMove2 = 0x02,
        faderMove3 = 0x03,
        faderMove4 = 0x04,
        faderMove5 = 0x05,
        faderMove6 = 0x06,
        faderMove7 = 0x07,
        faderMove8 = 0x08,
        faderMove9 = 0x09,
        faderTouch1 = 0x65,
        faderTouch2 = 0x66,
        faderTouch3 = 0x67,
        faderTouch4 = 0x68,
        faderTouch5 = 0x69,
        faderTouch6 = 0x6a,
        faderTouch7 = 0x6b,
        faderTouch8 = 0x6c,
        faderTouch9 = 0x6d,
        Slider_1 = faderMove1,
        Slider_8 = faderMove8,
        Touch_1 = faderTouch1,
        Touch_9 = faderTouch9,
        Vpot_1 = knobTurn1,
        Vpot_8 = knobTurn8,
        Vpot_1_top = knobTurn9,
        Vpot_2_top = knobTurn10,
        Vpot_4_top = knobTurn12,
        Vpot_6_top = knobTurn14,
        Vpot_8_top = knobTurn16
    }

    /// <summary>
    /// knobModeN reuses the number of knobTurnN, and knobValueN is knobModeN + 0x10, for instance
    /// knobValue3 = 0x0C + 0x10 = 0x1C.
    /// </summary>
    public enum XTouchKnobLed // enum alias for Control 
    {
        knobMode1 = 0x0a,
        knobMode2 = 0x0b,
        knobMode3 = 0x0c,
        knobMode4 = 0x0d,
        knobMode5 = 0x0e,
        knobMode6 = 0x0f,
        knobMode7 = 0x10,
        knobMode8 = 0x11,
        knobMode9 = 0x12,
        knobMode10 = 0x13,
        knobMode11 = 0x14,
        knobMode12 = 0x15,
        knobMode13 = 0x16,
        knobMode14 = 0x17,
        knobMode15 = 0x18,
        knobMode16 = 0x19,
        knobValue1 = 0x1a,
        knobValue2 = 0x1b,
        knobValue3 = 0x1c,
        knobValue4 = 0x1d,
        knobValue5 = 0x1e,
        knobValue6 = 0x1f,
        knobValue7 = 0x20,
        knobValue8 = 0x21,
        knobValue9 = 0x22,
        knobValue10 = 0x23,
        knobValue11 = 0x24,
        knobValue12 = 0x25,
        knobValue13 = 0x26,
        knobValue14 = 0x27,
        knobValue15 = 0x28,
        knobValue16 = 0x29
    }

    public enum XTouchKnobLedMode
    {
        single = 0x00,
        pan = 0x01,
        fan = 0x02,
        spread = 0x03,
        trim = 0x04
    }

    /// <summary>
    /// A ring of 13 LEDs: 0 clears it, ledNOn is N, ledNBlink is 0x0D + N (led5Blink = 0x12), and
    /// 0x1B and 0x1C light or blink all of them, so every value fits in seven bits.
    /// </summary>
    public enum XTouchKnobLedValue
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
        allBlink = 0x1c,
        Off = allOff
    }
}
