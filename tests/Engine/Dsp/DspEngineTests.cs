/*
 * Drives each DSP engine family against a BridgePeer over loopback UDP, checking the packets the
 * engine writes and the state it derives from the peer's answers. Start opens the UDP link, builds
 * the family's engine through Create, and runs Initialize and then InitMixerEntities. Each test
 * then acts on the engine and uses peer.WaitFor to find a matching written packet. VersionWords
 * builds the version reply the peer serves, and Levels builds the VU table, whose distinct values
 * show which slot an entity's meter was read from. WaitUntil polls engine state such as
 * EngineLoaded, which several tests need before they act.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using OxygenEngine;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using Xunit;

namespace Oxygen.Tests.Engine.Dsp
{
    /// <summary>
    /// The three DSP engine families against a loopback bridge that answers the status, version and VU reads.
    /// </summary>
    [Collection("Engine")]
    public class DspEngineTests
    {
        /// <summary>
        /// Command byte of a write and category byte of audio inputs, as the packet filters below
        /// match them.
        /// </summary>
        private const byte Write = 2, AudioInput = 0x06;

        /// <summary>
        /// Builds the word list the peer returns for a version read. The first word packs targetId
        /// from bit 8, boards from bit 2 and config below it, under fixed bytes at bits 16 and 24.
        /// Four words of 1 &lt;&lt; 24 and three zeros follow, then any extra words. For targetId
        /// 3, boards 2 and config 0, the first word is 0x02010308.
        /// </summary>
        private static List<int> VersionWords(int targetId, int boards, int config, params int[] extra)
        {
            var words = new List<int> { (2 << 24) | (1 << 16) | (targetId << 8) | (boards << 2) | config, 1 << 24, 1 << 24, 1 << 24, 1 << 24, 0, 0, 0 };
            words.AddRange(extra);
            return words;
        }

        /// <summary>
        /// Returns 92 levels in thousandths of dB, so slot 5 holds -6000 and reads as -6 dB.
        /// </summary>
        private static List<int> Levels()
        {
            // signal i reads -(i + 1) dB, so the level tells which signal an entity was given
            return Enumerable.Range(0, 92).Select(i => -(i + 1) * 1000).ToList();
        }

        /// <summary>
        /// Any family name other than 1000D or 3000D gives a 3500D engine.
        /// </summary>
        private static AbstractTaltavioDSPEngine Create(string family, OxygenUpdCommunication udp)
        {
            switch (family)
            {
                case "1000D": return new TaltavioDSPEngine1000D(udp);
                case "3000D": return new TaltavioDSPEngine3000D(udp);
                default: return new TaltavioDSPEngine3500D(udp);
            }
        }

        /// <summary>
        /// Checks the condition, then sleeps 20 ms between checks. Returns true as soon as it
        /// holds, or false once more than timeoutMs has passed.
        /// </summary>
        private static bool WaitUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeoutMs)
                    return false;
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// The UDP link is started before the engine is built around it, and Initialize runs before
        /// InitMixerEntities. The caller disposes both the returned engine and the peer.
        /// </summary>
        private static AbstractTaltavioDSPEngine Start(string family, BridgePeer peer, RecordingObserver observer)
        {
            var udp = new OxygenUpdCommunication(peer.EndPoint, BridgePeer.FreeLoopbackEndPoint());
            udp.Start();
            AbstractTaltavioDSPEngine engine = Create(family, udp);
            engine.Initialize(48000, 12, observer, new EngineSettings());
            engine.InitMixerEntities();
            return engine;
        }

        /// <summary>
        /// Each row gives a family, the target id the peer reports for it, and the audio-input
        /// function and subfunction that carry MIC 1's gain on that family.
        /// </summary>
        [Theory]
        [InlineData("1000D", 2, 126, 1)]
        [InlineData("3000D", 1, 124, 1)]
        [InlineData("3500D", 3, 1, 1)]
        public void Family_LoadsOnBridgeAnswer_SendsSourceGain_ReportsVuMeters(string family, int targetId, int gainFunction, int gainNode)
        {
            var observer = new RecordingObserver();
            using (var peer = new BridgePeer(1, VersionWords(targetId, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start(family, peer, observer))
            {
                // Assert.Same shows the observer is handed the engine's own source and output
                // lists, not copies.
                Assert.Same(engine.AvailableSources, observer.Sources);
                Assert.Same(engine.AvailableOutputs, observer.Outputs);
                Source mic1 = engine.AvailableSources.Single(s => s.Name == "MIC 1");

                Assert.True(WaitUntil(() => engine.EngineLoaded), "engine did not load");

                // A missing offset leaves offset at 0, so the expected word is -5000; an offset of
                // 2 would give -3000.
                double offset;
                engine.OffsetManager.SourceGainOffsets.TryGetValue(mic1, out offset);
                engine.SetSourceGain(mic1, -5, false);
                int expected = (int)((-5 + offset) * 1000);
                // A gain travels as one word of dB × 1000, truncated by the int cast.
                WirePacket gain = peer.WaitFor(p => p.Command == Write && p.Category == AudioInput && p.Function == gainFunction && p.Subfunction == gainNode
                    && p.Type == 0x07 && p.Data.Count == 1 && p.Data[0] == expected);
                Assert.NotNull(gain);

                // A reported left post-gain level of -(EngineIdL + 1) shows the meter was read
                // from slot EngineIdL of the peer's level table.
                Assert.True(WaitUntil(() => observer.PostGainLevelsL.ContainsKey(mic1)), "no vu meter level");
                Assert.Equal(-(mic1.VuMeterPostGain.EngineIdL + 1), observer.PostGainLevelsL[mic1]);
            }
        }

        /// <summary>
        /// On the 3500D, routing MIC 1 to PGM sends MIC 1's whole matrix row as one 60-word write,
        /// so crosspoints that were not touched appear in it too.
        /// </summary>
        [Fact]
        public void Matrix3000plus_SourceOnBus_SendsItsRowToTheBusAndItsOutputs()
        {
            using (var peer = new BridgePeer(1, VersionWords(3, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("3500D", peer, new RecordingObserver()))
            {
                Source mic1 = engine.AvailableSources.Single(s => s.Name == "MIC 1");
                OxygenEngine.Model.Bus pgm = engine.AvailableBuses.Single(b => b.Name == "PGM");

                engine.SetBusSource(pgm, mic1, -6);

                // matrix (audio_matrix_other fn 14), row of input 0: analog out 1 (columns 0-1) and PGM left (column 50) at -6 dB,
                // USB 2 (columns 26-27, fed by SUB) stays muted
                WirePacket row = peer.WaitFor(p => p.Command == Write && p.Category == 0x13 && p.Function == 14 && p.Subfunction == 0 && p.Index == 0
                    && p.Data.Count == 60 && p.Data[50] == -6000);
                Assert.NotNull(row);
                Assert.Equal(-6000, row.Data[0]);
                Assert.Equal(-6000, row.Data[1]);
                // Muted columns carry MutedBLevel scaled by 1000, like any other level.
                Assert.Equal((int)(OxygenEngine.Model.EngineHelper.MutedBLevel * 1000), row.Data[26]);
            }
        }

        [Fact]
        public void Automix1000D_MicEnabled_SwitchesItsInputAndSendsAutogain()
        {
            using (var peer = new BridgePeer(1, VersionWords(2, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("1000D", peer, new RecordingObserver()))
            {
                var automix = (SourceMicAutoMix)engine.AvailableSources.Single(s => s is SourceMicAutoMix);

                // Setting the flag alone, with no engine call, is enough to make the engine send
                // the writes checked below.
                automix.Mic1Enable = true;

                Assert.NotNull(peer.WaitFor(p => p.Command == Write && p.Category == AudioInput && p.Function == 104 && p.Subfunction == 1
                    && p.Data.Count == 1 && p.Data[0] == 0));
                WirePacket autogain = peer.WaitFor(p => p.Command == Write && p.Category == 0x14 && p.Function == 0x16);
                Assert.NotNull(autogain);
                // Only the words from the fifth on are checked. The first of those five is 1 and
                // the other four are 0, with Mic1Enable the only flag set.
                Assert.Equal(new[] { 1, 0, 0, 0, 0 }, autogain.Data.Skip(4));
                Assert.NotNull(peer.WaitFor(p => p.Command == Write && p.Category == AudioInput && p.Function == 99 && p.Subfunction == 1 && p.Data.Count == 54));
            }
        }

        [Fact]
        public void Compressor3000plus_SettingsCopiedIntoTheEnabledCompressor_ReachTheDsp()
        {
            using (var peer = new BridgePeer(1, VersionWords(3, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("3500D", peer, new RecordingObserver()))
            {
                Assert.True(WaitUntil(() => engine.EngineLoaded), "engine did not load");
                Source mic1 = engine.AvailableSources.Single(s => s.Name == "MIC 1");
                var dynamics = new CompressorSettings3kPlus(mic1);
                mic1.Compressor = dynamics;
                // saved is built with a null source and serves only as the values CopyFrom reads.
                var saved = new CompressorSettings3kPlus(null);
                saved.Compressor.Enable = true;
                saved.Compressor.CompressionRatioValue = 4;

                // compressor curve of MIC 1 (fn 33, 54 coefficients), first at the default ratio
                Func<WirePacket, bool> curve = p => p.Command == Write && p.Category == AudioInput && p.Function == 33 && p.Subfunction == 1 && p.Data.Count == 54;
                dynamics.Compressor.Enable = true;
                WirePacket enabled = peer.WaitFor(curve);
                Assert.NotNull(enabled);

                // Copying ratio 4 into the already enabled dynamics must send a new curve. The
                // check demands coefficients that differ from the first curve, so a resend of the
                // default curve does not pass.
                dynamics.CopyFrom(saved);

                Assert.NotNull(peer.WaitFor(p => curve(p) && !p.Data.SequenceEqual(enabled.Data)));
            }
        }

        [Fact]
        public void NMinusOne1000D_TelcoOnTelephoneBus_SwitchesTheSlotOfItsInput()
        {
            using (var peer = new BridgePeer(1, VersionWords(2, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("1000D", peer, new RecordingObserver()))
            {
                OxygenEngine.Model.Bus telephone = engine.AvailableBusesNMinusOne.Single(b => b.Name == "N-1 TELEPHONE");
                // OutGainOffsets is keyed by bus. The telephone bus's own offset, or 0 when it has
                // none, is added to -7 before scaling by 1000.
                double offset;
                engine.OffsetManager.OutGainOffsets.TryGetValue(telephone, out offset);

                // TELCO 3 shares the input of MONO 2: slot 4 of the N-1 matrix (MONO 3 has slot 5)
                engine.SetBusSource(telephone, engine.AvailableSources.Single(s => s.Guid == "TELCO 3"), -7);

                Assert.NotNull(peer.WaitFor(p => p.Command == Write && p.Category == 0x09 && p.Function == 104 && p.Subfunction == 4
                    && p.Data.Count == 1 && p.Data[0] == (int)((-7 + offset) * 1000)));
            }
        }

        [Fact]
        public void Phase3000D_DigitalInput_InvertsItsOwnChannels()
        {
            using (var peer = new BridgePeer(1, VersionWords(1, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("3000D", peer, new RecordingObserver()))
            {
                // deg180 reaches the DSP as a single word 1 on the AES/EBU input's first phase
                // function.
                engine.SetSourcePhase(engine.AvailableSources.Single(s => s.Guid == "AESEBU"), PhaseValue.deg180);

                // the AES/EBU input's block: phase 47-48, eq 49, gain 50
                Assert.NotNull(peer.WaitFor(p => p.Command == Write && p.Category == AudioInput && p.Function == 47 && p.Subfunction == 1
                    && p.Data.Count == 1 && p.Data[0] == 1));
            }
        }

        [Fact]
        public void BridgeNotReady_EngineStaysUnloaded()
        {
            // The peer is built with 0 where the other tests pass 1, and WorkStatus is raised to 1
            // later in the test.
            using (var peer = new BridgePeer(0, VersionWords(2, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("1000D", peer, new RecordingObserver()))
            {
                // Waiting for the status read proves the engine is polling before its unloaded
                // state is checked; the 300 ms sleep gives it time to act on the answer.
                Assert.NotNull(peer.WaitFor(p => p.Category == 0x01 && p.Function == 6));
                Thread.Sleep(300);
                Assert.False(engine.EngineLoaded);

                // The engine keeps polling, so raising the status alone lets it load without a
                // restart.
                peer.WorkStatus = 1;
                Assert.True(WaitUntil(() => engine.EngineLoaded), "engine did not load once ready");
            }
        }

        [Fact]
        public void Version1000D_DanteConfig_EnablesDanteAndDisablesUsb()
        {
            // Config 1 in the version word is what selects the Dante target config on the 1000D.
            using (var peer = new BridgePeer(1, VersionWords(2, 1, 1), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("1000D", peer, new RecordingObserver()))
            {
                Assert.True(WaitUntil(() => engine.EngineLoaded), "engine did not load");
                // UpdateDSPVersion asks for the version; DSPVersionFirstRead turns true once a
                // reply has been read.
                engine.UpdateDSPVersion();
                Assert.True(WaitUntil(() => engine.DSPVersion.DSPVersionFirstRead), "no version");

                Assert.Equal(TaltavioDSPBridgeTargetConfigO1k.dante, engine.DSPVersion.BridgeVersion.TargetConfig);
                Assert.False(engine.AvailableSources.Single(s => s.Guid == "USB1").EnabledByEngine);
                Assert.True(engine.AvailableSources.Single(s => s.Guid == "DANTE 1").EnabledByEngine);
                Assert.True(engine.AvailableOutputs.Single(o => o.Guid == "DANTE1_OUTPUT").EnabledByEngine);
            }
        }

        [Fact]
        public void StreamIn3000plus_DecoderStartsOff()
        {
            using (var peer = new BridgePeer(1, VersionWords(3, 1, 0), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("3500D", peer, new RecordingObserver()))
            {
                // These are checked right after start, without waiting for loading, so they are
                // the streamer's initial values.
                var streamer = (SourceStreamInO3kPlus)engine.AvailableSources.Single(s => s is SourceStreamInO3kPlus);
                Assert.Equal(DecoderMode.off, streamer.StreamingSettings.Mode);
                Assert.Equal(string.Empty, streamer.StreamingSettings.DecoderLocation);
            }
        }

        [Fact]
        public void Version3000plus_ModulePresence_EnablesOnlyPresentModules()
        {
            // versions of DSP2 .. FPGA, then the module bits: audio module 1 and streaming out only
            var extra = Enumerable.Repeat(1 << 24, 9).Concat(new[] { 0x01 | 0x10 }).ToArray();
            // Boards 2 in the version word must come back as ChannelBoardsCount 2, and target id 3
            // as o3500D.
            using (var peer = new BridgePeer(1, VersionWords(3, 2, 0, extra), Levels()))
            using (AbstractTaltavioDSPEngine engine = Start("3500D", peer, new RecordingObserver()))
            {
                Assert.True(WaitUntil(() => engine.EngineLoaded), "engine did not load");
                engine.UpdateDSPVersion();
                Assert.True(WaitUntil(() => engine.DSPVersion.DSPVersionFirstRead), "no version");

                var bridge = Assert.IsType<TaltavioDSPBridgeVersion3000plus>(engine.DSPVersion.BridgeVersion);
                Assert.Equal(TaltavioDSPBridgeTargetID.o3500D, bridge.TargetID);
                Assert.Equal(2, bridge.ChannelBoardsCount);
                // MIC 1 stays enabled under the module mask, while MIC 6 and DANTE 1 are disabled
                // by the same mask.
                Assert.True(engine.AvailableSources.Single(s => s.Name == "MIC 1").EnabledByEngine);
                Assert.False(engine.AvailableSources.Single(s => s.Name == "MIC 6").EnabledByEngine);
                Assert.False(engine.AvailableSources.Single(s => s.Guid == "DANTE 1").EnabledByEngine);
                Assert.True(engine.AvailableOutputs.Single(o => o.Guid == "STREAMER1_OUTPUT").EnabledByEngine);
            }
        }
    }
}
