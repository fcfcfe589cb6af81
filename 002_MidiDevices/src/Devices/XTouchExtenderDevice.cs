/*
 * Wraps an X-Touch Extender in its MIDI mode on channel 1, with the codes of XTouchExtender.cs:
 * incoming notes become ButtonPressed, control changes on the fader touch codes become FaderTouched
 * and all other control changes ControlChanged. Button LEDs go out as notes, knob rings, faders and
 * meters as control changes, and the channel displays (scribble strips) as SysEx.
 */
using System;
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices
{
    public delegate void XTouchExtenderButtonDelegate(object sender, XTouchExtenderButton button, int value);
    public delegate void XTouchExtenderControlDelegate(object sender, XTouchExtenderControl control, int value);
    public delegate void XTouchExtenderTouchDelegate(object sender, XTouchExtenderControl control, bool touched);

    public class XTouchExtenderDevice : IDisposable
    {
        #region Fields

        private const Channel MidiChannel = Channel.Channel1;
        private const byte DeviceId = 0x15;
        private const int DisplayLength = 7;

        private IMidiInterface midiInterface;

        #endregion

        #region Constructor

        /// <summary>
        /// Opens the device with this name on the interface; throws when it is not present.
        /// </summary>
        public XTouchExtenderDevice(IMidiInterface midiInterface, string deviceName)
        {
            this.midiInterface = midiInterface;
            this.midiInterface.Init(deviceName);
            this.midiInterface.NoteOnEvent += this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent += this.MidiInterface_ControlChange;
        }

        #endregion

        #region Events

        public event XTouchExtenderButtonDelegate ButtonPressed;
        public event XTouchExtenderControlDelegate ControlChanged;
        public event XTouchExtenderTouchDelegate FaderTouched;

        #endregion

        #region Methods

        /// <summary>
        /// Blanks the eight displays, turns off every button LED, knob ring and meter and sets the
        /// faders to the bottom.
        /// </summary>
        public void Reset()
        {
            foreach (XTouchExtenderButton button in Enum.GetValues(typeof(XTouchExtenderButton)))
                this.SetButtonLed(button, XTouchExtenderButtonLedValue.off);
            for (int i = 0; i < 8; i++)
            {
                this.SetChannelDisplay(i + 1, XTouchExtenderColor.black, string.Empty, string.Empty);
                this.SendKnobLedValue(XTouchExtenderKnobLed.knobLed1 + i, 0);
                this.SendControlChange(XTouchExtenderControl.faderMove1 + i, 0);
                this.SendChannelMeterValue(XTouchExtenderVumeter.vuMeter1 + i, 0);
            }
        }

        public void SetButtonLed(XTouchExtenderButton button, XTouchExtenderButtonLedValue value)
        {
            this.midiInterface.SendNoteOn(MidiChannel, (Pitch)button, (int)value);
        }

        public void SendKnobLedValue(XTouchExtenderKnobLed knobLed, int value)
        {
            this.midiInterface.SendControlChange(MidiChannel, (Control)knobLed, value);
        }

        public void SendControlChange(XTouchExtenderControl control, int value)
        {
            this.midiInterface.SendControlChange(MidiChannel, (Control)control, value);
        }

        public void SendChannelMeterValue(XTouchExtenderVumeter vumeter, int value)
        {
            this.midiInterface.SendControlChange(MidiChannel, (Control)vumeter, value);
        }

        /// <summary>
        /// Sets the display of a channel (1-8): backlight colour and two lines of 7 characters, each
        /// line optionally inverted.
        /// </summary>
        public void SetChannelDisplay(int channel, XTouchExtenderColor color, string top, string bottom, bool invertTop = false, bool invertBottom = false)
        {
            byte[] data = new byte[9 + 2 * DisplayLength];
            new byte[] { 0xF0, 0x00, 0x20, 0x32, DeviceId, 0x4C }.CopyTo(data, 0);
            data[6] = (byte)(channel - 1);
            data[7] = (byte)((int)color | (invertTop ? 0x10 : 0) | (invertBottom ? 0x20 : 0));
            string text = (top ?? string.Empty).PadRight(DisplayLength).Substring(0, DisplayLength)
                + (bottom ?? string.Empty).PadRight(DisplayLength).Substring(0, DisplayLength);
            for (int i = 0; i < text.Length; i++)
                data[8 + i] = (byte)(text[i] & 0x7F);
            data[data.Length - 1] = 0xF7;
            this.midiInterface.SendSysEx(data);
        }

        public void Dispose()
        {
            this.midiInterface.NoteOnEvent -= this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent -= this.MidiInterface_ControlChange;
            this.midiInterface.Dispose();
        }

        private void MidiInterface_NoteOn(Channel midiChannel, Pitch pitch, int value)
        {
            this.ButtonPressed?.Invoke(this, (XTouchExtenderButton)pitch, value);
        }

        private void MidiInterface_ControlChange(Channel midiChannel, Control control, int value)
        {
            XTouchExtenderControl extenderControl = (XTouchExtenderControl)control;
            if (extenderControl >= XTouchExtenderControl.faderTouch1 && extenderControl <= XTouchExtenderControl.faderTouch8)
                this.FaderTouched?.Invoke(this, extenderControl, value > 0);
            else
                this.ControlChanged?.Invoke(this, extenderControl, value);
        }

        #endregion
    }
}
