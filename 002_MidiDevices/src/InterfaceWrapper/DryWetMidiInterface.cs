/*
 * IMidiInterface over the MIDI library's devices. The library it was named for is not served here, so
 * it runs over the VirtualMidi stand-in (stubs/Midi), whose devices are virtual.
 */
using System;
using System.Collections.Generic;
using VirtualMidi;

namespace MidiDevices.InterfaceWrapper
{
    public class DryWetMidiInterface : IMidiInterface
    {
        #region Fields

        private VirtualMidiDevice device;

        #endregion

        #region Events

        public event NoteDelegate NoteOnEvent;
        public event NoteDelegate NoteOffEvent;
        public event ControlChangeDelegate ControlChangeEvent;

        #endregion

        #region Methods

        public List<MidiDeviceData> GetConnectedDevices()
        {
            return VirtualMidiDevices.All.ConvertAll(d => new MidiDeviceData() { Name = d.Name });
        }

        /// <summary>
        /// Opens the input and output of the device with this name; throws when no such device is present.
        /// </summary>
        public void Init(string deviceName)
        {
            this.device = VirtualMidiDevices.Find(deviceName);
            if (this.device == null)
                throw new Exception("MIDI device '" + deviceName + "' not found");

            this.device.NoteOn += this.Device_NoteOn;
            this.device.NoteOff += this.Device_NoteOff;
            this.device.ControlChange += this.Device_ControlChange;
        }

        public void SendSysEx(byte[] data)
        {
            this.device.SendSysEx(data);
        }

        public void SendControlChange(Channel midiChannel, Control control, int value)
        {
            this.device.SendControlChange(midiChannel, control, value);
        }

        public void SendNoteOn(Channel midiChannel, Pitch pitch, int value)
        {
            this.device.SendNoteOn(midiChannel, pitch, value);
        }

        public void SendProgramChange(Channel midiChannel, Instrument value)
        {
            this.device.SendProgramChange(midiChannel, value);
        }

        public void Dispose()
        {
            if (this.device == null)
                return;

            this.device.NoteOn -= this.Device_NoteOn;
            this.device.NoteOff -= this.Device_NoteOff;
            this.device.ControlChange -= this.Device_ControlChange;
            this.device = null;
        }

        private void Device_NoteOn(Channel channel, Pitch pitch, int velocity)
        {
            this.NoteOnEvent?.Invoke(channel, pitch, velocity);
        }

        private void Device_NoteOff(Channel channel, Pitch pitch, int velocity)
        {
            this.NoteOffEvent?.Invoke(channel, pitch, velocity);
        }

        private void Device_ControlChange(Channel channel, Control control, int value)
        {
            this.ControlChangeEvent?.Invoke(channel, control, value);
        }

        #endregion
    }
}
