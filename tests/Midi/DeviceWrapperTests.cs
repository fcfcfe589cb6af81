/*
 * Drives each MIDI controller wrapper over DryWetMidiInterface against a virtual device. Raw bytes
 * fed into the device are checked as typed wrapper events, and LED, display and reset calls as the
 * device's sent messages. Messages are a status byte (0x90 note on, 0x80 note off, 0xB0 control
 * change, the low nibble the channel) with two data bytes, or SysEx from 0xF0 to 0xF7. Releases
 * and controls with no strip are expected to raise no event. A disposed wrapper should stop
 * listening.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidiDevices.Devices;
using MidiDevices.Devices.AkaiMidiMix;
using MidiDevices.Devices.LaunchControl;
using MidiDevices.InterfaceWrapper;
using VirtualMidi;
using Xunit;

namespace Oxygen.Tests.Midi
{
    /// <summary>
    /// Each device wrapper over DryWetMidiInterface and a virtual device: what the device sends comes
    /// out as the wrapper's events, and the wrapper's LED calls go out as MIDI messages.
    /// </summary>
    public class DeviceWrapperTests
    {
        /// <summary>
        /// A Guid suffix keeps each device name unique while the model prefix stays in front; the
        /// wrapper opens the port by this full name.
        /// </summary>
        private static VirtualMidiDevice Plug(string name)
        {
            return VirtualMidiDevices.Plug(name + " " + Guid.NewGuid());
        }

        private static byte[] LastSent(VirtualMidiDevice device)
        {
            // The most recent message, checked right after the call that should have sent it.
            return device.SentMessages.Last();
        }

        [Fact]
        public void XTouchCompact_NoteIsButtonPress_LedIsNote()
        {
            VirtualMidiDevice midi = Plug("X-TOUCH COMPACT");
            XTouchCompactDevice device = new XTouchCompactDevice(new DryWetMidiInterface(), midi.Name);
            var pressed = new List<Tuple<XTouchButton, int>>();
            device.ButtonPressed += (s, b, v) => pressed.Add(Tuple.Create(b, v));

            // Note 0x17 at velocity 127 is expected to raise a press of PGM_8 carrying 127.
            midi.Feed(new byte[] { 0x90, 0x17, 0x7F });
            // The LED state rides in the velocity byte: Flash on OnStart_1 is expected as note
            // 0x28 at velocity 2.
            device.SetButtonLed(XTouchButton.OnStart_1, XTouchButtonLedValue.Flash);

            Assert.Equal(new[] { Tuple.Create(XTouchButton.PGM_8, 127) }, pressed);
            Assert.Equal(new byte[] { 0x90, 0x28, 0x02 }, LastSent(midi));
        }

        [Fact]
        public void XTouchExtender_FaderMoveAndTouchAreTold_Apart_LedIsNote()
        {
            VirtualMidiDevice midi = Plug("X-Touch-Ext");
            XTouchExtenderDevice device = new XTouchExtenderDevice(new DryWetMidiInterface(), midi.Name);
            var moved = new List<Tuple<XTouchExtenderControl, int>>();
            var touched = new List<Tuple<XTouchExtenderControl, bool>>();
            device.ControlChanged += (s, c, v) => moved.Add(Tuple.Create(c, v));
            device.FaderTouched += (s, c, t) => touched.Add(Tuple.Create(c, t));

            // Control 0x47 at 0x64 is expected as faderMove2 with 100; control 0x6F is a touch, so
            // 127 and then 0 should raise FaderTouched true and then false, not ControlChanged.
            midi.Feed(new byte[] { 0xB0, 0x47, 0x64 });
            midi.Feed(new byte[] { 0xB0, 0x6F, 0x7F });
            midi.Feed(new byte[] { 0xB0, 0x6F, 0x00 });
            // On for row2_1 is expected as note 0x10 at velocity 0x7F.
            device.SetButtonLed(XTouchExtenderButton.row2_1, XTouchExtenderButtonLedValue.On);

            Assert.Equal(new[] { Tuple.Create(XTouchExtenderControl.faderMove2, 100) }, moved);
            Assert.Equal(new[] { Tuple.Create(XTouchExtenderControl.faderTouch2, true), Tuple.Create(XTouchExtenderControl.faderTouch2, false) }, touched);
            Assert.Equal(new byte[] { 0x90, 0x10, 0x7F }, LastSent(midi));
        }

        [Fact]
        public void XTouchExtender_ChannelDisplayIsSysExWithColourInversionAndFixedWidthText()
        {
            VirtualMidiDevice midi = Plug("X-Touch-Ext");
            XTouchExtenderDevice device = new XTouchExtenderDevice(new DryWetMidiInterface(), midi.Name);

            // Channel 3 in Cyan, with "Microphone" on top and "B" below; the two flags are the
            // inversion switches the test name refers to.
            device.SetChannelDisplay(3, XTouchExtenderColor.Cyan, "Microphone", "B", true, false);

            // After the header bytes and 0x16 for this colour and these flags come two
            // seven-character text fields: "Microphone" is cut to "Microph" and "B" is padded with
            // six spaces.
            byte[] expected = new byte[] { 0xF0, 0x00, 0x20, 0x32, 0x15, 0x4C, 0x02, 0x16 }
                .Concat(System.Text.Encoding.ASCII.GetBytes("MicrophB      ")).Concat(new byte[] { 0xF7 }).ToArray();
            Assert.Equal(expected, LastSent(midi));
        }

        [Fact]
        public void LaunchControlXL_NotesAndControlChangesFindTheirControl_LedIsNoteWithPackedBrightness()
        {
            VirtualMidiDevice midi = Plug("Launch Control XL");
            LaunchControlXLDevice device = new LaunchControlXLDevice(new DryWetMidiInterface(), midi.Name);
            var events = new List<Tuple<string, int, ControlType, int>>();
            device.ButtonPressed += (s, e) => events.Add(Tuple.Create("button", e.ID, e.Type, e.Value));
            device.ControlChanged += (s, e) => events.Add(Tuple.Create("control", e.ID, e.Type, e.Value));

            midi.Feed(new byte[] { 0x90, 89, 0x7F });   // on/off button of strip 5
            midi.Feed(new byte[] { 0x80, 89, 0x00 });   // its release
            midi.Feed(new byte[] { 0x90, 105, 0x7F });  // device button (note 105)
            midi.Feed(new byte[] { 0xB0, 105, 0x7F });  // down button (control 105)
            midi.Feed(new byte[] { 0xB0, 105, 0x00 });  // its release
            midi.Feed(new byte[] { 0xB0, 84, 0x40 });   // fader 8
            device.OnOffControls[0].TurnOnLight();

            // Four events for six messages, because the two releases raise none. Note 105 and
            // control change 105 map to different controls: Effect 0 and Up 1.
            Assert.Equal(new[]
            {
                Tuple.Create("button", 5, ControlType.Start, 127),
                Tuple.Create("button", 0, ControlType.Effect, 127),
                Tuple.Create("control", 1, ControlType.Up, 127),
                Tuple.Create("control", 8, ControlType.Fader, 64),
            }, events);
            // OnOffControls starts at 0, so index 4 is strip 5, which is Up again after its note
            // off.
            Assert.Equal(ButtonPressState.Up, device.OnOffControls[4].ButtonState);
            // Lighting strip 1's on/off button is expected as note 73, with the lit brightness
            // packed into velocity 0x3F.
            Assert.Equal(new byte[] { 0x90, 73, 0x3F }, LastSent(midi));
        }

        [Fact]
        public void LaunchControlXL_ResetClearsTheLedCache_TemplateSetsChannel()
        {
            VirtualMidiDevice midi = Plug("Launch Control XL");
            LaunchControlXLDevice device = new LaunchControlXLDevice(new DryWetMidiInterface(), midi.Name);
            // With DoubleBuffered on, the wrapper is expected to skip an LED value it has already
            // sent.
            device.DoubleBuffered = true;
            device.PflControls[1].TurnOnLight();
            int count = midi.SentMessages.Count;

            device.PflControls[1].TurnOnLight();
            // Lighting the same LED again sends nothing, since its value is cached.
            Assert.Equal(count, midi.SentMessages.Count);

            // The template change is expected as a SysEx ending in 0x77 0x02, and it moves later
            // LED messages to channel 2.
            device.SetTemplate(2, true);
            // Reset is expected as control 0 value 0 on channel 2 (0xB2) and clears the LED cache,
            // so the next TurnOnLight goes out again as note 42 at 0x33.
            device.Reset();
            device.PflControls[1].TurnOnLight();

            List<byte[]> sent = midi.SentMessages.Skip(count).ToList();
            Assert.Equal(new byte[] { 0xF0, 0x00, 0x20, 0x29, 0x02, 0x11, 0x77, 0x02, 0xF7 }, sent[0]);
            Assert.Equal(new byte[] { 0xB2, 0x00, 0x00 }, sent[1]);
            Assert.Equal(new byte[] { 0x92, 42, 0x33 }, sent[2]);
        }

        [Fact]
        public void MidiMix_ControlsAndButtonsCarryTheirChannel_LedIsNote()
        {
            VirtualMidiDevice midi = Plug("MIDI Mix");
            MidiMixDevice device = new MidiMixDevice(new DryWetMidiInterface(), midi.Name);
            var events = new List<string>();
            device.FaderChange += (c, ch, v) => events.Add("fader " + c + " " + ch + " " + v);
            device.EncCChange += (c, ch, v) => events.Add("encC " + c + " " + ch + " " + v);
            device.ButtonRecPressed += (b, ch, v) => events.Add("rec " + b + " " + ch + " " + v);
            device.ButtonMutePressed += (b, ch, v) => events.Add("mute " + b + " " + ch + " " + v);

            // Control 0x35 at 0x10 is expected as fader6 on strip 6 with 16; control 0x12 at 0x20
            // as knobC1 on strip 1 with 32.
            midi.Feed(new byte[] { 0xB0, 0x35, 0x10 });
            midi.Feed(new byte[] { 0xB0, 0x12, 0x20 });
            midi.Feed(new byte[] { 0xB0, 0x3E, 0x30 });  // master fader: no strip
            // Note 12 at 127 is expected as the record button of strip 4.
            midi.Feed(new byte[] { 0x90, 12, 0x7F });
            device.SetMuteButtonLed(4, MidiMixButtonLed.Red);

            Assert.Equal(new[] { "fader fader6 6 16", "encC knobC1 1 32", "rec buttonRec4 4 127" }, events);
            // The red mute LED of strip 4 is expected as note 10 at velocity 1.
            Assert.Equal(new byte[] { 0x90, 10, 0x01 }, LastSent(midi));
        }

        [Fact]
        public void Wrapper_ThrowsForAMissingDevice_AndStopsListeningWhenDisposed()
        {
            // ThrowsAny accepts any exception type when no device matches the name.
            Assert.ThrowsAny<Exception>(() => new XTouchCompactDevice(new DryWetMidiInterface(), "no such device"));

            VirtualMidiDevice midi = Plug("X-TOUCH COMPACT");
            XTouchCompactDevice device = new XTouchCompactDevice(new DryWetMidiInterface(), midi.Name);
            int events = 0;
            device.ControlChanged += (s, c, v) => events++;
            device.Dispose();
            // This control change comes after Dispose, so the handler must not run.
            midi.Feed(new byte[] { 0xB0, 0x01, 0x10 });

            Assert.Equal(0, events);
        }
    }
}
