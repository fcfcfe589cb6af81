/*
 * Wraps an Akai MIDI Mix on channel 1 with the codes of MidiMixButton.cs and MidiMixControl.cs, one
 * ChannelAssignment per channel strip 1-8: incoming control changes become FaderChange or EncA/B/CChange,
 * incoming notes ButtonMutePressed or ButtonRecPressed, each with the strip's channel number. Button
 * LEDs go out as notes with the MidiMixButtonLed value as velocity.
 */
using System;
using System.Collections.Generic;
using MidiDevices.InterfaceWrapper;

namespace MidiDevices.Devices.AkaiMidiMix
{
    /// <summary>
    /// Handlers get the MidiMixControl code, the strip number 1-8 of the matching
    /// ChannelAssignment, and the raw MIDI value.
    /// </summary>
    public delegate void MidiMixControlDelegate(MidiMixControl control, int channelId, int value);
    public delegate void MidiMixButtonDelegate(MidiMixButton button, int channelId, int value);

    public class MidiMixDevice : IDisposable
    {
        #region Fields

        /// <summary>
        /// Used only when sending LEDs. The incoming handlers ignore their midiChannel argument, so
        /// matching codes arriving on any channel are mapped.
        /// </summary>
        private const Channel MidiChannel = Channel.Channel1;

        private IMidiInterface midiInterface;
        /// <summary>
        /// Filled in order by the constructor, so the entry for strip n sits at index n - 1.
        /// SetMuteButtonLed and SetRecButtonLed rely on this.
        /// </summary>
        private List<ChannelAssignment> channels = new List<ChannelAssignment>();

        #endregion

        #region Constructor

        /// <summary>
        /// Opens the device with this name on the interface; throws when it is not present.
        /// </summary>
        public MidiMixDevice(IMidiInterface midiInterface, string deviceName)
        {
            // Looks up each code by name, for example "knobB3" for strip 3. A missing enum member
            // makes Enum.Parse throw before the interface is touched.
            for (int i = 1; i <= 8; i++)
            {
                this.channels.Add(new ChannelAssignment(i,
                    (MidiMixButton)Enum.Parse(typeof(MidiMixButton), "buttonMute" + i),
                    (MidiMixButton)Enum.Parse(typeof(MidiMixButton), "buttonRec" + i),
                    (MidiMixControl)Enum.Parse(typeof(MidiMixControl), "knobA" + i),
                    (MidiMixControl)Enum.Parse(typeof(MidiMixControl), "knobB" + i),
                    (MidiMixControl)Enum.Parse(typeof(MidiMixControl), "knobC" + i),
                    (MidiMixControl)Enum.Parse(typeof(MidiMixControl), "fader" + i)));
            }

            // The interface is initialised before the handlers are attached. If Init throws, no
            // events are subscribed.
            this.midiInterface = midiInterface;
            this.midiInterface.Init(deviceName);
            this.midiInterface.NoteOnEvent += this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent += this.MidiInterface_ControlChange;
        }

        #endregion

        #region Events

        public event MidiMixControlDelegate FaderChange;
        public event MidiMixControlDelegate EncAChange;
        public event MidiMixControlDelegate EncBChange;
        public event MidiMixControlDelegate EncCChange;
        public event MidiMixButtonDelegate ButtonMutePressed;
        public event MidiMixButtonDelegate ButtonRecPressed;

        #endregion

        #region Methods

        /// <summary>Lights the mute button of channel 1-8.</summary>
        public void SetMuteButtonLed(int channelId, MidiMixButtonLed value)
        {
            // A channelId outside 1-8 throws ArgumentOutOfRangeException from the list indexer.
            // The button code becomes the note number and the LED value the velocity.
            this.midiInterface.SendNoteOn(MidiChannel, (Pitch)this.channels[channelId - 1].ButtonMute, (int)value);
        }

        /// <summary>Lights the record button of channel 1-8.</summary>
        public void SetRecButtonLed(int channelId, MidiMixButtonLed value)
        {
            this.midiInterface.SendNoteOn(MidiChannel, (Pitch)this.channels[channelId - 1].ButtonRec, (int)value);
        }

        /// <summary>
        /// Handlers are removed before the interface is disposed. The interface passed to the
        /// constructor is disposed here as well.
        /// </summary>
        public void Dispose()
        {
            this.midiInterface.NoteOnEvent -= this.MidiInterface_NoteOn;
            this.midiInterface.ControlChangeEvent -= this.MidiInterface_ControlChange;
            this.midiInterface.Dispose();
        }

        /// <summary>
        /// Scans all eight strips for the note's code. A note that matches no strip raises nothing,
        /// and the velocity is passed through unchanged.
        /// </summary>
        private void MidiInterface_NoteOn(Channel midiChannel, Pitch pitch, int value)
        {
            MidiMixButton button = (MidiMixButton)pitch;
            foreach (ChannelAssignment channel in this.channels)
            {
                if (channel.ButtonMute == button)
                    this.ButtonMutePressed?.Invoke(button, channel.ChannelId, value);
                else if (channel.ButtonRec == button)
                    this.ButtonRecPressed?.Invoke(button, channel.ChannelId, value);
            }
        }

        /// <summary>
        /// Within a strip only the first match counts, checking Fader before the encoders. A
        /// control change carrying strip 3's knobB code raises EncBChange with channelId 3.
        /// </summary>
        private void MidiInterface_ControlChange(Channel midiChannel, Control cc, int value)
        {
            MidiMixControl control = (MidiMixControl)cc;
            foreach (ChannelAssignment channel in this.channels)
            {
                if (channel.Fader == control)
                    this.FaderChange?.Invoke(control, channel.ChannelId, value);
                else if (channel.EncoderA == control)
                    this.EncAChange?.Invoke(control, channel.ChannelId, value);
                else if (channel.EncoderB == control)
                    this.EncBChange?.Invoke(control, channel.ChannelId, value);
                else if (channel.EncoderC == control)
                    this.EncCChange?.Invoke(control, channel.ChannelId, value);
            }
        }

        #endregion
    }
}
