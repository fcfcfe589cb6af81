/*
 * Tests MIDI surfaces on virtual devices. MidiSurfaceFactory picks a surface class from the device
 * name and sets its channel offset, and a started engine builds its surfaces from the MIDI devices
 * in its settings. LED and fader traffic is checked as raw MIDI bytes. Plug gives each device a
 * unique name so that devices plugged earlier do not clash.
 */
using System;
using System.Drawing;
using System.Linq;
using MidiDevices.InterfaceWrapper;
using Oxygen.Tests.Engine.Start;
using OxygenEngine.Model;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Midi;
using VirtualMidi;
using Xunit;

namespace Oxygen.Tests.Engine.Midi
{
    /// <summary>
    /// MIDI surfaces: picked by device name, and joined to the engine by its start.
    /// </summary>
    [Collection("Engine")]
    public class MidiSurfaceTests
    {
        /// <summary>
        /// A GUID without hyphens is appended; the factory still recognises the model names with
        /// this suffix added.
        /// </summary>
        private static VirtualMidiDevice Plug(string name)
        {
            return VirtualMidiDevices.Plug(name + " " + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void Factory_PicksTheSurfaceByDeviceName_FromItsStartingChannel()
        {
            // An unknown model name gives null rather than a default surface.
            Assert.Null(MidiSurfaceFactory.CreateMidiSurface(new MidiDeviceData() { Name = Plug("Keyboard").Name }));

            var expected = new[]
            {
                Tuple.Create("X-TOUCH COMPACT", typeof(XTouchCompactSurface)),
                Tuple.Create("X-Touch-Ext", typeof(XTouchExtenderSurface)),
                Tuple.Create("Launch Control XL", typeof(LaunchControlXLSurface)),
                Tuple.Create("MIDI Mix", typeof(MidiMixSurface))
            };
            foreach (var item in expected)
            {
                using (IMidiSurface surface = MidiSurfaceFactory.CreateMidiSurface(new MidiDeviceData() { Name = Plug(item.Item1).Name, StartingChannelID = 9 }))
                {
                    Assert.IsType(item.Item2, surface);
                    // StartingChannelID 9 gives ChannelIdOffset 8, one below it, for every model
                    // listed.
                    Assert.Equal(8, surface.ChannelIdOffset);
                }
            }
        }

        [Fact]
        public void XTouchExtenderOfTheSettings_FaderMovesTheChannel_OnLightsItsBusButton()
        {
            VirtualMidiDevice device = Plug("X-Touch-Ext");
            // The settings callback adds the device before the engine starts, so the engine
            // creates its surface at start.
            using (StartedEngine e = new StartedEngine("3000D", StartedEngine.NewRoot(), s => s.MidiDevices.Add(new MidiDeviceData() { Name = device.Name, StartingChannelID = 1 })))
            {
                Assert.IsType<XTouchExtenderSurface>(e.Program.MidiSurfaces.Single());
                FaderChannel fc = e.ResetChannel1();

                // ON from the console's surface: the PGM button of strip 1 (note 0x10) is lit
                int sent = device.SentMessages.Count;
                e.Peer.Press((byte)OxygenProtocolCategory.surface_channel, 1, (int)OxygenProtocolChannelFunction.button_onstart);
                // Only messages sent after the saved count are searched, so startup output is
                // ignored. 0x90 0x10 0x7F is a MIDI note-on for note 0x10 at velocity 127.
                Assert.NotNull(StartPeer.WaitUntil(() => device.SentMessages.Skip(sent).FirstOrDefault(m => m.SequenceEqual(new byte[] { 0x90, 0x10, 0x7F }))));
                Assert.True(fc.Start);

                // fader 1 (control 0x46) moved on the device: the channel's gain goes to the bridge
                e.Peer.Clear();
                // The peer was cleared first, so the gain found is one sent after the fader move.
                device.Feed(new byte[] { 0xB0, 0x46, 100 });
                // The expected gain uses the engine's own fader-to-dB mapping, and the check
                // allows a difference of 1 for rounding in thousandths of dB.
                int gain = (int)(EngineHelper.GetGaindBFromFaderMidiValue(100) * 1000);
                Assert.NotNull(e.Peer.WaitFor(p => p.Command == 2 && p.Category >= (byte)OxygenProtocolCategory.audio_input && p.Category != 0xF0 && p.Data.Count == 1 && Math.Abs(p.Data[0] - gain) <= 1));
            }
        }

        [Fact]
        public void LaunchControlXL_BusKeyOffFromTheRemoter_TurnsItsKnobLedOff()
        {
            VirtualMidiDevice device = Plug("Launch Control XL");
            using (LaunchControlXLSurface surface = (LaunchControlXLSurface)MidiSurfaceFactory.CreateMidiSurface(new MidiDeviceData() { Name = device.Name }))
            {
                // PGM of channel 1 on, then off: the LED of top knob 1 (slot 0) goes green (0x3C), then off (0x0C)
                surface.SetBusButtonLed(1, "PGM", Color.Green, ButtonLedState.on);
                // Byte 9 of the SysEx message carries the LED value, and the full message checked
                // next shows it falls to 0x0C for off.
                Assert.Equal(0x3C, device.SentMessages.Last()[9]);
                surface.SetBusButtonLed(1, "PGM", Color.Green, ButtonLedState.off);
                Assert.Equal(new byte[] { 0xF0, 0x00, 0x20, 0x29, 0x02, 0x11, 0x78, 0x00, 0x00, 0x0C, 0xF7 }, device.SentMessages.Last());
            }
        }
    }
}
