/*
 * Wraps an X-Touch Compact in its MIDI mode on channel 1: incoming notes become ButtonPressed and
 * control changes become ControlChanged, with the codes of XTouch.cs; button LEDs go out as notes
 * (velocity = XTouchButtonLedValue), knob rings and motor faders as control changes.
 */
using System;
using System.Linq;
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices
{
    public delegate void XTouchButtonDelegate(object sender, XTouchButton button, int value);
    public delegate void XTouchControlDelegate(object sender, XTouchControl control, int value);

    public class XTouchCompactDevice : IDisposable
    {
        #region Fields

        private const Channel MidiChannel = Channel.Channel1;

        private IMidiInterface midiInterface;

        #endregion

        #region Constructor

        /// <summary>
        /// Opens the device with this name on the interface; throws when it is not present.
        /// </summary>
        public XTouchCompactDevice(IMidiInterface midiInterface, string deviceName)
        {
            this.midiInterface = midiInterface;
            this.midiInterface.Init(deviceName);
            this.midiInterface.NoteOnEvent += this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent += this.MidiInterface_ControlChange;
        }

        #endregion

        #region Events

        public event XTouchButtonDelegate ButtonPressed;
        public event XTouchControlDelegate ControlChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Turns off every button LED and knob ring and sets every fader to the bottom.
        /// </summary>
        public void Reset()
        {
            foreach (XTouchButton button in Enum.GetValues(typeof(XTouchButton)).Cast<XTouchButton>().Distinct())
                this.SetButtonLed(button, XTouchButtonLedValue.off);
            for (XTouchKnobLed knob = XTouchKnobLed.knobValue1; knob <= XTouchKnobLed.knobValue16; knob++)
                this.SendKnobLedValue(knob, XTouchKnobLedValue.allOff);
            for (XTouchControl fader = XTouchControl.faderMove1; fader <= XTouchControl.faderMove9; fader++)
                this.SendControlChange(fader, 0);
        }

        public void SetButtonLed(XTouchButton button, XTouchButtonLedValue value)
        {
            this.midiInterface.SendNoteOn(MidiChannel, (Pitch)button, (int)value);
        }

        public void SendKnobLedValue(XTouchKnobLed knobLed, XTouchKnobLedValue value)
        {
            this.midiInterface.SendControlChange(MidiChannel, (Control)knobLed, (int)value);
        }

        public void SendControlChange(XTouchControl control, int value)
        {
            this.midiInterface.SendControlChange(MidiChannel, (Control)control, value);
        }

        public void Dispose()
        {
            this.midiInterface.NoteOnEvent -= this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent -= this.MidiInterface_ControlChange;
            this.midiInterface.Dispose();
        }

        private void MidiInterface_NoteOn(Channel midiChannel, Pitch pitch, int value)
        {
            this.ButtonPressed?.Invoke(this, (XTouchButton)pitch, value);
        }

        private void MidiInterface_ControlChange(Channel midiChannel, Control control, int value)
        {
            this.ControlChanged?.Invoke(this, (XTouchControl)control, value);
        }

        #endregion
    }
}
