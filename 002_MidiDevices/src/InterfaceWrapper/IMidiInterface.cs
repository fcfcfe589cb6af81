/*
 * Declares the callbacks and the device-independent contract for sending notes, control changes,
 * program changes and system-exclusive data, and for receiving notes and control changes.
 */
using System;
using System.Collections.Generic;

namespace MidiDevices.InterfaceWrapper
{
    /// <summary>
    /// Note-on and note-off events share this signature, so one handler can serve both.
    /// </summary>
    public delegate void NoteDelegate(Channel midiChannel, Pitch pitch, int value);
    public delegate void ControlChangeDelegate(Channel midiChannel, Control control, int value);

    /// <summary>
    /// Basic interface for all midi interfaces that implement basic midi functionality. This interface is independent of the used vendor dll.
    /// </summary>
    public interface IMidiInterface : IDisposable
    {
        List<MidiDeviceData> GetConnectedDevices();
        void Init(string deviceName);
        void SendSysEx(byte[] data);
        /// <summary>
        /// Takes the same channel, control and value triple that ControlChangeEvent delivers, so a
        /// received value can be passed straight back to the device.
        /// </summary>
        void SendControlChange(Channel midiChannel, Control control, int value);
        void SendNoteOn(Channel midiChannel, Pitch pitch, int value);
        void SendProgramChange(Channel midiChannel, Instrument value);
        event NoteDelegate NoteOnEvent;
        event NoteDelegate NoteOffEvent;
        event ControlChangeDelegate ControlChangeEvent;
    }
}
