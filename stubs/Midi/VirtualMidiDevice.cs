/*
 * Stand-in for the input/output device API of the MIDI library that DryWetMidiInterface was written
 * for. There is no MIDI hardware here, so a device is virtual: every message sent to its output is
 * recorded (and handed to MessageSent), and messages fed into its input are decoded and raised as
 * note and control events, as a real input port would. The MIDI wire format is done by NAudio.Midi.
 */
using System;
using System.Collections.Generic;
using MidiDevices;
using NAudio.Midi;

namespace VirtualMidi
{
    public delegate void NoteHandler(Channel channel, Pitch pitch, int velocity);
    public delegate void ControlHandler(Channel channel, Control control, int value);

    public class VirtualMidiDevice
    {
        #region Fields

        private readonly List<byte[]> sentMessages = new List<byte[]>();

        #endregion

        #region Constructor

        public VirtualMidiDevice(string name)
        {
            this.Name = name;
        }

        #endregion

        #region Events

        /// <summary>Raised for each message fed into the input whose command is a note on.</summary>
        public event NoteHandler NoteOn;
        /// <summary>Raised for a note off, or a note on with velocity 0, fed into the input.</summary>
        public event NoteHandler NoteOff;
        public event ControlHandler ControlChange;
        /// <summary>Raised with the bytes of each message sent to the output.</summary>
        public event Action<VirtualMidiDevice, byte[]> MessageSent;

        #endregion

        #region Properties

        public string Name { get; }

        /// <summary>Copy of the messages sent to the output so far, oldest first.</summary>
        public List<byte[]> SentMessages
        {
            get
            {
                lock (this.sentMessages)
                {
                    return new List<byte[]>(this.sentMessages);
                }
            }
        }

        #endregion

        #region Output

        public void SendNoteOn(Channel channel, Pitch pitch, int velocity)
        {
            this.SendShort(MidiMessage.StartNote((int)pitch, velocity, (int)channel + 1).RawData, 3);
        }

        public void SendControlChange(Channel channel, Control control, int value)
        {
            this.SendShort(MidiMessage.ChangeControl((int)control, value, (int)channel + 1).RawData, 3);
        }

        public void SendProgramChange(Channel channel, Instrument instrument)
        {
            this.SendShort(MidiMessage.ChangePatch((int)instrument, (int)channel + 1).RawData, 2);
        }

        public void SendSysEx(byte[] data)
        {
            this.Record((byte[])data.Clone());
        }

        private void SendShort(int rawData, int length)
        {
            byte[] message = new byte[length];
            Array.Copy(BitConverter.GetBytes(rawData), message, length);
            this.Record(message);
        }

        private void Record(byte[] message)
        {
            lock (this.sentMessages)
            {
                this.sentMessages.Add(message);
            }
            this.MessageSent?.Invoke(this, message);
        }

        #endregion

        #region Input

        /// <summary>
        /// Feeds one message into the device's input, as if the device had sent it. Messages other
        /// than notes and control changes (SysEx, program changes...) are ignored.
        /// </summary>
        public void Feed(byte[] message)
        {
            if (message == null || message.Length < 2 || message[0] >= 0xF0)
                return;

            int raw = message[0] | (message[1] << 8) | (message.Length > 2 ? message[2] << 16 : 0);
            MidiEvent midiEvent = MidiEvent.FromRawMessage(raw);
            Channel channel = (Channel)(midiEvent.Channel - 1);
            if (midiEvent is NoteOnEvent noteOn)
                this.NoteOn?.Invoke(channel, (Pitch)noteOn.NoteNumber, noteOn.Velocity);
            else if (midiEvent is NoteEvent note && midiEvent.CommandCode != MidiCommandCode.KeyAfterTouch)
                this.NoteOff?.Invoke(channel, (Pitch)note.NoteNumber, note.Velocity);
            else if (midiEvent is ControlChangeEvent cc)
                this.ControlChange?.Invoke(channel, (Control)cc.Controller, cc.ControllerValue);
        }

        #endregion
    }
}
