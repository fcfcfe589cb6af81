/*
 * Wraps a Launch Control XL using the layout of its templates: knobs send control changes 13-20
 * (row A), 29-36 (row B) and 49-56 (row C), faders 77-84 and the up, down, left and right buttons
 * 104-107; the upper row of buttons (PFL) sends notes 41-44 and 57-60, the lower row (on/off) notes
 * 73-76 and 89-92 and the device, mute, solo and record buttons notes 105-108. Template N (0-15)
 * uses MIDI channel N + 1. Each of these becomes a LaunchControlXLControl, which sends its own LEDs
 * through OutputDevice.
 */
using System;
using System.Collections.Generic;
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices.LaunchControl
{
    public class LaunchControlXLDevice : IDisposable
    {
        #region Fields

        private readonly List<LaunchControlXLControl> controls = new List<LaunchControlXLControl>();

        #endregion

        #region Constructor

        /// <summary>
        /// Opens the device with this name on the interface; throws when it is not present.
        /// </summary>
        public LaunchControlXLDevice(IMidiInterface midiInterface, string deviceName)
        {
            this.OutputDevice = midiInterface;
            this.MidiChannel = Channel.Channel1;
            this.RotaryAControls = this.CreateStrip(ControlType.RotaryA, 13, 17);
            this.RotaryBControls = this.CreateStrip(ControlType.RotaryB, 29, 33);
            this.RotaryCControls = this.CreateStrip(ControlType.RotaryC, 49, 53);
            this.CreateStrip(ControlType.Fader, 77, 81);
            this.PflControls = this.CreateStrip(ControlType.PFL, 41, 57);
            this.OnOffControls = this.CreateStrip(ControlType.OnOff, 73, 89);
            this.EffectControls = new LaunchControlXLControl[4];
            for (int i = 0; i < 4; i++)
                this.EffectControls[i] = this.CreateControl(ControlType.Effect, 105 + i, i);
            this.CreateControl(ControlType.NavigatorUD, 104, 0);
            this.CreateControl(ControlType.NavigatorUD, 105, 1);
            this.CreateControl(ControlType.NavigatorLR, 106, 0);
            this.CreateControl(ControlType.NavigatorLR, 107, 1);

            this.OutputDevice.Init(deviceName);
            this.OutputDevice.NoteOnEvent += this.OutputDevice_NoteOn;
            this.OutputDevice.NoteOffEvent += this.OutputDevice_NoteOff;
            this.OutputDevice.ControlChangeEvent += this.OutputDevice_ControlChange;
        }

        #endregion

        #region Events

        /// <summary>Raised when a button that sends notes is pressed.</summary>
        public event EventHandler<ButtonPressEventArgs> ButtonPressed;
        /// <summary>Raised when a knob or a fader moves, or an up/down/left/right button is pressed.</summary>
        public event EventHandler<ButtonPressEventArgs> ControlChanged;

        #endregion

        #region Methods

        /// <summary>
        /// Turns every LED of the current template off.
        /// </summary>
        public void Reset()
        {
            this.OutputDevice.SendControlChange(this.MidiChannel, (Control)0, 0);
            foreach (LaunchControlXLControl control in this.controls)
            {
                control.RedBrightness = ButtonBrightness.Off;
                control.GreenBrightness = ButtonBrightness.Off;
            }
        }

        /// <summary>
        /// Uses template 0-15 (0-7 user, 8-15 factory) from now on; when selectOnDevice is set, the
        /// device is told to switch to it too.
        /// </summary>
        public void SetTemplate(int template, bool selectOnDevice)
        {
            this.MidiChannel = (Channel)template;
            if (selectOnDevice)
                this.OutputDevice.SendSysEx(new byte[] { 0xF0, 0x00, 0x20, 0x29, 0x02, 0x11, 0x77, (byte)template, 0xF7 });
        }

        public void Dispose()
        {
            this.OutputDevice.NoteOnEvent -= this.OutputDevice_NoteOn;
            this.OutputDevice.NoteOffEvent -= this.OutputDevice_NoteOff;
            this.OutputDevice.ControlChangeEvent -= this.OutputDevice_ControlChange;
            this.OutputDevice.Dispose();
        }

        /// <summary>
        /// Eight controls with IDs 1-8; the first four use the numbers from first, the last four from second.
        /// </summary>
        private LaunchControlXLControl[] CreateStrip(ControlType type, int first, int second)
        {
            LaunchControlXLControl[] strip = new LaunchControlXLControl[8];
            for (int i = 0; i < 8; i++)
                strip[i] = this.CreateControl(type, i < 4 ? first + i : second + i - 4, i + 1);
            return strip;
        }

        private LaunchControlXLControl CreateControl(ControlType type, int index, int id)
        {
            LaunchControlXLControl control = new LaunchControlXLControl(this, type, index, id);
            this.controls.Add(control);
            return control;
        }

        /// <summary>
        /// The control that sends this note (note set) or this control change (note not set), or null.
        /// </summary>
        private LaunchControlXLControl FindControl(int index, bool note)
        {
            return this.controls.Find(c => c.Index == index
                && (c.ButtonType == ControlType.PFL || c.ButtonType == ControlType.OnOff || c.ButtonType == ControlType.Effect) == note);
        }

        private void OutputDevice_NoteOn(Channel midiChannel, Pitch pitch, int value)
        {
            LaunchControlXLControl control = this.FindControl((int)pitch, true);
            if (control == null)
                return;

            control.ButtonState = ButtonPressState.Down;
            this.ButtonPressed?.Invoke(this, new ButtonPressEventArgs(control.ID, control.ButtonType, value));
        }

        private void OutputDevice_NoteOff(Channel midiChannel, Pitch pitch, int value)
        {
            LaunchControlXLControl control = this.FindControl((int)pitch, true);
            if (control != null)
                control.ButtonState = ButtonPressState.Up;
        }

        private void OutputDevice_ControlChange(Channel midiChannel, Control cc, int value)
        {
            LaunchControlXLControl control = this.FindControl((int)cc, false);
            if (control == null)
                return;

            control.Value = value;
            if (control.ButtonType == ControlType.NavigatorUD || control.ButtonType == ControlType.NavigatorLR)
            {
                control.ButtonState = value > 0 ? ButtonPressState.Down : ButtonPressState.Up;
                if (control.ButtonState == ButtonPressState.Up)
                    return;
            }
            this.ControlChanged?.Invoke(this, new ButtonPressEventArgs(control.ID, control.ButtonType, value));
        }

        #endregion

        #region Properties

        /// <summary>Interface the controls send their LEDs to.</summary>
        public IMidiInterface OutputDevice { get; }

        /// <summary>Channel of the current template.</summary>
        public Channel MidiChannel { get; private set; }

        /// <summary>When set, button LED values leave out the copy/clear bits (see LaunchControlXLControl).</summary>
        public bool DoubleBuffered { get; set; }

        public LaunchControlXLControl[] RotaryAControls { get; }
        public LaunchControlXLControl[] RotaryBControls { get; }
        public LaunchControlXLControl[] RotaryCControls { get; }
        public LaunchControlXLControl[] PflControls { get; }
        public LaunchControlXLControl[] OnOffControls { get; }
        public LaunchControlXLControl[] EffectControls { get; }

        #endregion
    }
}
