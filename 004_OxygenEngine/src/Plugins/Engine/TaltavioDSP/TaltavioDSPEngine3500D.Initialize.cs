/*
 * Builds the whole entity model of the 3000+ engine: sources, buses and outputs. For each entity
 * it also registers the matrix index, DSP function numbers and VU meter signals the protocol uses
 * to address it. Initialize runs in a fixed order: base initialization, creating sources,
 * registering source indexes, buses, outputs, registering output indexes, then notifying the
 * observer and calling Start. The private helpers turn a board base plus a channel number into
 * entries in the shared lookup dictionaries. Several sources, and several outputs, are registered
 * on the same channels, and the switch lists pair them so only one of each pair is active.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary>
    /// Entities of the 3000+ and their DSP indexes.
    /// Main matrix inputs (52): audio board 1 channels 0-15, audio board 2 channels 16-31, Dante 32-47,
    /// streamer 48-49, tone generator 50, mic automix 51. On each audio board: mic 0-2, line 1 3-4, line 2 5-6,
    /// line 3 7-8, line 4 / BT 9-10, USB 1 / digital 11-12, USB 2 13-14, telephone / telco 15.
    /// Main matrix outputs (60): audio board 1 channels 0-15, audio board 2 channels 16-31, Dante 32-47,
    /// streamer 48-49, buses PGM, SUB, AUX1, AUX2, PFL 50-59. On each audio board: analog 1-4 0-7, digital 8-9,
    /// USB 10-11, headphones 12-13, telephone / telco 14, BT 15.
    /// VU meter signals (92): inputs post gain 0-51, buses 52-61, audio board inputs pre gain 62-91.
    /// </summary>
    public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine
    {
        #region constants

        /// <summary>
        /// Number of channels per audio board and per Dante block. It is also the spacing of the
        /// function bases below, so each per-channel block of functions covers exactly 16 numbers.
        /// </summary>
        private const int BoardChannels = 16;
        /// <summary>
        /// These bases are offsets into the main matrix. An input on board 2 channel 3, for
        /// example, gets matrix index 16 + 3 = 19.
        /// </summary>
        private const short Board1Base = 0;
        private const short Board2Base = 16;
        private const short DanteBase = 32;
        private const short StreamerIndex = 48;
        private const short ToneGeneratorIndex = 50;
        private const short AutomixIndex = 51;
        /// <summary>
        /// BusesBase indexes matrix outputs, so its value 50 does not collide with
        /// ToneGeneratorIndex 50, which is a matrix input.
        /// </summary>
        private const short BusesBase = 50;
        /// <summary>
        /// Meter signal numbers: the buses use 52-61 (two per bus), board 1 pre gain uses 62-76 and
        /// board 2 pre gain uses 77-91. Pre gain has one meter per channel 0-14.
        /// </summary>
        private const int BusesVuMeterBase = 52;
        private const int Board1PreGainVuMeterBase = 62;
        private const int Board2PreGainVuMeterBase = 77;

        /// <summary>
        /// Within a board category a function number is base plus channel. That gives gain 1-16, eq
        /// 17-32, compressor 33-48, expander 49-64 and phase 65-80; output gain uses 1-16 in the
        /// output categories.
        /// </summary>
        private const int GainFunctionBase = 1;
        private const int EqFunctionBase = 17;
        private const int CompressorFunctionBase = 33;
        private const int ExpanderFunctionBase = 49;
        private const int PhaseFunctionBase = 65;
        private const int OutputGainFunctionBase = 1;

        /// <summary>
        /// These functions belong to audio_matrix_other. StreamerGainFunction 33 equals
        /// CompressorFunctionBase but lives in a different category, so the two do not clash.
        /// </summary>
        private const int AutomixSwitchFunction = 12;
        private const int AutomixExpanderFunctionBase = 15;
        private const int ToneGeneratorGainFunction = 31;
        private const int AutomixGainFunction = 32;
        private const int StreamerGainFunction = 33;

        #endregion

        /// <summary>
        /// Calls the base initialization first, then fills this engine's collections and lookup
        /// tables. It reports outputs and sources to the observer passed as the parameter and calls
        /// Start only after everything is registered. Each registration uses Dictionary.Add, so
        /// registering the same entity twice in one table throws ArgumentException.
        /// </summary>
        public override void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings)
        {
            base.Initialize(frequency, channels, observer, settings);

            EngineLogger.AddLog(ENUM_LogType.LOG_INFO, "Initializing 3000+ entities");

            #region sources

            this.mic1 = new SourceMicrophone("MIC 1");
            this.mic2 = new SourceMicGPI("MIC 2");
            this.mic3 = new SourceMicGPI("MIC 3");
            this.mic4 = new SourceMicrophone("MIC 4");
            this.mic5 = new SourceMicrophone("MIC 5");
            this.mic6 = new SourceMicrophone("MIC 6");
            this.mic7 = new SourceMicGPI("MIC 7");
            this.mic8 = new SourceMicGPI("MIC 8");
            this.mic9 = new SourceMicrophone("MIC 9");
            this.mic10 = new SourceMicrophone("MIC 10");

            // MONO sources alternate between only_left and only_right, which matches where they
            // sit in a stereo pair below. For example, mono1 is on board 1 channel 3 (the left)
            // and mono2 on channel 4 (the right).
            this.mono1 = new SourceMicMono("MONO 1") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono2 = new SourceMicMono("MONO 2") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono3 = new SourceMicMono("MONO 3") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono4 = new SourceMicMono("MONO 4") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono5 = new SourceMicMono("MONO 5") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono6 = new SourceMicMono("MONO 6") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono7 = new SourceMicMono("MONO 7") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono8 = new SourceMicMono("MONO 8") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono9 = new SourceMicMono("MONO 9") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono10 = new SourceMicMono("MONO 10") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono11 = new SourceMicMono("MONO 11") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono12 = new SourceMicMono("MONO 12") { MonoMode = MonoSingleChannelMode.only_right };

            this.stereo1 = new SourceStereo("STEREO 1");
            this.stereo2 = new SourceStereo("STEREO 2");
            this.stereo3 = new SourceStereo("STEREO 3");
            this.stereo4 = new SourceStereo("STEREO 4");
            this.stereo5 = new SourceStereo("STEREO 5");
            this.stereo6 = new SourceStereo("STEREO 6");
            this.stereo7 = new SourceStereo("STEREO 7");
            this.stereo8 = new SourceStereo("STEREO 8");

            this.telco1 = new SourceTelco("TELCO 1");
            this.telco2 = new SourceTelco("TELCO 2");
            this.telco3 = new SourceTelco("TELCO 3");
            this.telco4 = new SourceTelco("TELCO 4");
            this.telco5 = new SourceTelco("TELCO 5");
            this.telco6 = new SourceTelco("TELCO 6");
            this.telco7 = new SourceTelco("TELCO 7");
            this.telco8 = new SourceTelco("TELCO 8");
            this.telco9 = new SourceTelco("TELCO 9");
            this.telco10 = new SourceTelco("TELCO 10");

            this.telephone1 = new SourceTelephone("TELEPHONE 1");
            this.telephone2 = new SourceTelephone("TELEPHONE 2");
            this.bluetooth1 = new SourceBluetooth("BT 1");
            this.bluetooth2 = new SourceBluetooth("BT 2");

            this.usb1 = new SourceUsb("USB 1") { Guid = "USB1" };
            this.usb2 = new SourceUsb("USB 2") { Guid = "USB2" };
            this.usb3 = new SourceUsb("USB 3") { Guid = "USB3" };
            this.usb4 = new SourceUsb("USB 4") { Guid = "USB4" };
            this.digital1 = new SourceDigital("DIGITAL 1");
            this.digital2 = new SourceDigital("DIGITAL 2");

            this.dante1 = new SourceDante("DANTE 1") { Name = "DANTE ST 1-2" };
            this.dante2 = new SourceDante("DANTE 2") { Name = "DANTE ST 3-4" };
            this.dante3 = new SourceDante("DANTE 3") { Name = "DANTE ST 5-6" };
            this.dante4 = new SourceDante("DANTE 4") { Name = "DANTE ST 7-8" };
            this.dante5 = new SourceDante("DANTE 5") { Name = "DANTE ST 9-10" };
            this.dante6 = new SourceDante("DANTE 6") { Name = "DANTE ST 11-12" };
            this.dante7 = new SourceDante("DANTE 7") { Name = "DANTE ST 13-14" };
            this.dante8 = new SourceDante("DANTE 8") { Name = "DANTE ST 15-16" };
            this.dante9 = new SourceDante("DANTE 9") { Name = "DANTE ST 17-18" };
            this.dante10 = new SourceDante("DANTE 10") { Name = "DANTE ST 19-20" };
            this.dante11 = new SourceDante("DANTE 11") { Name = "DANTE ST 21-22" };
            this.dante12 = new SourceDante("DANTE 12") { Name = "DANTE ST 23-24" };
            this.dante13 = new SourceDante("DANTE 13") { Name = "DANTE ST 25-26" };
            this.dante14 = new SourceDante("DANTE 14") { Name = "DANTE ST 27-28" };
            this.dante15 = new SourceDante("DANTE 15") { Name = "DANTE ST 29-30" };
            this.dante16 = new SourceDante("DANTE 16") { Name = "DANTE ST 31-32" };

            this.danteMono1 = new SourceDanteMono("DANTE MONO 1");
            this.danteMono2 = new SourceDanteMono("DANTE MONO 2");
            this.danteMono3 = new SourceDanteMono("DANTE MONO 3");
            this.danteMono4 = new SourceDanteMono("DANTE MONO 4");
            this.danteMono5 = new SourceDanteMono("DANTE MONO 5");
            this.danteMono6 = new SourceDanteMono("DANTE MONO 6");
            this.danteMono7 = new SourceDanteMono("DANTE MONO 7");
            this.danteMono8 = new SourceDanteMono("DANTE MONO 8");
            this.danteMono9 = new SourceDanteMono("DANTE MONO 9");
            this.danteMono10 = new SourceDanteMono("DANTE MONO 10");
            this.danteMono11 = new SourceDanteMono("DANTE MONO 11");
            this.danteMono12 = new SourceDanteMono("DANTE MONO 12");
            this.danteMono13 = new SourceDanteMono("DANTE MONO 13");
            this.danteMono14 = new SourceDanteMono("DANTE MONO 14");
            this.danteMono15 = new SourceDanteMono("DANTE MONO 15");
            this.danteMono16 = new SourceDanteMono("DANTE MONO 16");

            this.danteTelco1 = new SourceDanteTelco("DANTE TELCO 1");
            this.danteTelco2 = new SourceDanteTelco("DANTE TELCO 2");
            this.danteTelco3 = new SourceDanteTelco("DANTE TELCO 3");
            this.danteTelco4 = new SourceDanteTelco("DANTE TELCO 4");
            this.danteTelco5 = new SourceDanteTelco("DANTE TELCO 5");
            this.danteTelco6 = new SourceDanteTelco("DANTE TELCO 6");
            this.danteTelco7 = new SourceDanteTelco("DANTE TELCO 7");
            this.danteTelco8 = new SourceDanteTelco("DANTE TELCO 8");
            this.danteTelco9 = new SourceDanteTelco("DANTE TELCO 9");
            this.danteTelco10 = new SourceDanteTelco("DANTE TELCO 10");
            this.danteTelco11 = new SourceDanteTelco("DANTE TELCO 11");
            this.danteTelco12 = new SourceDanteTelco("DANTE TELCO 12");
            this.danteTelco13 = new SourceDanteTelco("DANTE TELCO 13");
            this.danteTelco14 = new SourceDanteTelco("DANTE TELCO 14");
            this.danteTelco15 = new SourceDanteTelco("DANTE TELCO 15");
            this.danteTelco16 = new SourceDanteTelco("DANTE TELCO 16");

            this.streamer1 = new SourceStreamInO3kPlus("STREAMER 1");

            // The automix groups mic1 to mic10 and danteMono1 to danteMono6. Its AutomixList is
            // read back further down to number the automix switch and expander functions.
            this.micAutoMix = new SourceMicAutoMix("MIC AUTOMIX", new List<ISourceAutoMixInput>()
            {
                this.mic1, this.mic2, this.mic3, this.mic4, this.mic5, this.mic6, this.mic7, this.mic8, this.mic9, this.mic10,
                this.danteMono1, this.danteMono2, this.danteMono3, this.danteMono4, this.danteMono5, this.danteMono6
            });

            this.ToneGenerator = new SourceToneGenerator("TONE GEN.")
            {
                ConnectionState = SourceConnectionState.online,
            };

            // AddRange appends, so sources are added after anything already in AvailableSources.
            // This is the list and order the observer receives at the end of Initialize.
            this.AvailableSources.AddRange(new List<Source>()
            {
                mic1, mic2, mic3, mic4, mic5, mic6, mic7, mic8, mic9, mic10, micAutoMix,
                mono1, mono2, mono3, mono4, mono5, mono6, mono7, mono8, mono9, mono10, mono11, mono12,
                stereo1, stereo2, stereo3, stereo4, stereo5, stereo6, stereo7, stereo8,
                telco1, telco2, telco3, telco4, telco5, telco6, telco7, telco8, telco9, telco10,
                telephone1, telephone2, bluetooth1, bluetooth2,
                usb1, usb2, usb3, usb4, digital1, digital2,
                dante1, dante2, dante3, dante4, dante5, dante6, dante7, dante8,
                dante9, dante10, dante11, dante12, dante13, dante14, dante15, dante16,
                danteMono1, danteMono2, danteMono3, danteMono4, danteMono5, danteMono6, danteMono7, danteMono8,
                danteMono9, danteMono10, danteMono11, danteMono12, danteMono13, danteMono14, danteMono15, danteMono16,
                danteTelco1, danteTelco2, danteTelco3, danteTelco4, danteTelco5, danteTelco6, danteTelco7, danteTelco8,
                danteTelco9, danteTelco10, danteTelco11, danteTelco12, danteTelco13, danteTelco14, danteTelco15, danteTelco16,
                streamer1, ToneGenerator
            });

            // Every non-empty source gets an EqSettings, but only SourceMicMono sources also get
            // compressor settings. AddMonoInput uses the same type test to add compressor and
            // expander functions, so the settings and their functions belong to the same sources.
            foreach (Source s in AvailableSources)
            {
                if (s is SourceEmpty)
                    continue;

                if (s is SourceMicMono)
                    s.Compressor = CompressorFactory.CreateCompressorSettings(s);
                s.Eq = new EqSettings(s);
            }

            #endregion

            #region source indexes

            // audio board 1
            AddMonoInput(mic1, OxygenProtocolCategory.audio_input, Board1Base, 0, 0, Board1PreGainVuMeterBase);
            // Board 1 inputs. A mono source passes its own channel and the left channel of its
            // pair; a stereo source passes its left channel. stereo1, mono1/mono2 and mic4/mic5
            // all use channels 3-4. Each still gets its own entries because every table is keyed
            // by the source.
            AddMonoInput(mic2, OxygenProtocolCategory.audio_input, Board1Base, 1, 1, Board1PreGainVuMeterBase);
            AddMonoInput(mic3, OxygenProtocolCategory.audio_input, Board1Base, 2, 2, Board1PreGainVuMeterBase);
            AddStereoInput(stereo1, OxygenProtocolCategory.audio_input, Board1Base, 3, Board1PreGainVuMeterBase);
            AddMonoInput(mono1, OxygenProtocolCategory.audio_input, Board1Base, 3, 3, Board1PreGainVuMeterBase);
            // Worked example for mono2 on channel 4 with pair left 3: gain is function 1 + 3 = 4
            // with subfunction 4, eq is function 17 + 4 = 21, phase is 69 and the pre gain meter
            // is 62 + 4 = 66.
            AddMonoInput(mono2, OxygenProtocolCategory.audio_input, Board1Base, 4, 3, Board1PreGainVuMeterBase);
            AddMonoInput(mic4, OxygenProtocolCategory.audio_input, Board1Base, 3, 3, Board1PreGainVuMeterBase);
            AddMonoInput(mic5, OxygenProtocolCategory.audio_input, Board1Base, 4, 3, Board1PreGainVuMeterBase);
            AddStereoInput(stereo2, OxygenProtocolCategory.audio_input, Board1Base, 5, Board1PreGainVuMeterBase);
            AddMonoInput(mono3, OxygenProtocolCategory.audio_input, Board1Base, 5, 5, Board1PreGainVuMeterBase);
            AddMonoInput(mono4, OxygenProtocolCategory.audio_input, Board1Base, 6, 5, Board1PreGainVuMeterBase);
            // telco3 and telco4 share channels 5-6 with stereo2 and mono3/mono4, using the same
            // pair-left rule.
            AddMonoInput(telco3, OxygenProtocolCategory.audio_input, Board1Base, 5, 5, Board1PreGainVuMeterBase);
            AddMonoInput(telco4, OxygenProtocolCategory.audio_input, Board1Base, 6, 5, Board1PreGainVuMeterBase);
            AddStereoInput(stereo3, OxygenProtocolCategory.audio_input, Board1Base, 7, Board1PreGainVuMeterBase);
            AddMonoInput(mono5, OxygenProtocolCategory.audio_input, Board1Base, 7, 7, Board1PreGainVuMeterBase);
            AddMonoInput(mono6, OxygenProtocolCategory.audio_input, Board1Base, 8, 7, Board1PreGainVuMeterBase);
            AddMonoInput(telco5, OxygenProtocolCategory.audio_input, Board1Base, 7, 7, Board1PreGainVuMeterBase);
            AddMonoInput(telco6, OxygenProtocolCategory.audio_input, Board1Base, 8, 7, Board1PreGainVuMeterBase);
            AddStereoInput(stereo4, OxygenProtocolCategory.audio_input, Board1Base, 9, Board1PreGainVuMeterBase);
            AddStereoInput(bluetooth1, OxygenProtocolCategory.audio_input, Board1Base, 9, Board1PreGainVuMeterBase);
            AddStereoInput(usb1, OxygenProtocolCategory.audio_input, Board1Base, 11, Board1PreGainVuMeterBase);
            AddStereoInput(digital1, OxygenProtocolCategory.audio_input, Board1Base, 11, Board1PreGainVuMeterBase);
            AddStereoInput(usb2, OxygenProtocolCategory.audio_input, Board1Base, 13, Board1PreGainVuMeterBase);
            // telco1 and telephone1 both use channel 15 and pass -1 as meter base.
            // GetPreGainVuMeter would also return -1 for channel 15, because that channel has no
            // pre gain meter.
            AddMonoInput(telco1, OxygenProtocolCategory.audio_input, Board1Base, 15, 15, -1);
            AddMonoInput(telephone1, OxygenProtocolCategory.audio_input, Board1Base, 15, 15, -1);

            // audio board 2
            AddMonoInput(mic6, OxygenProtocolCategory.audio2_input, Board2Base, 0, 0, Board2PreGainVuMeterBase);
            // Board 2 reuses board 1's channel numbers with Board2Base and audio2_input. Matrix
            // indexes therefore run 16-31, while function numbers repeat board 1's and only the
            // category tells the boards apart. For example, mic7 gets matrix index 17, gain
            // function 2 and pre gain meter 77 + 1 = 78.
            AddMonoInput(mic7, OxygenProtocolCategory.audio2_input, Board2Base, 1, 1, Board2PreGainVuMeterBase);
            AddMonoInput(mic8, OxygenProtocolCategory.audio2_input, Board2Base, 2, 2, Board2PreGainVuMeterBase);
            AddStereoInput(stereo5, OxygenProtocolCategory.audio2_input, Board2Base, 3, Board2PreGainVuMeterBase);
            AddMonoInput(mono7, OxygenProtocolCategory.audio2_input, Board2Base, 3, 3, Board2PreGainVuMeterBase);
            AddMonoInput(mono8, OxygenProtocolCategory.audio2_input, Board2Base, 4, 3, Board2PreGainVuMeterBase);
            AddMonoInput(mic9, OxygenProtocolCategory.audio2_input, Board2Base, 3, 3, Board2PreGainVuMeterBase);
            AddMonoInput(mic10, OxygenProtocolCategory.audio2_input, Board2Base, 4, 3, Board2PreGainVuMeterBase);
            AddStereoInput(stereo6, OxygenProtocolCategory.audio2_input, Board2Base, 5, Board2PreGainVuMeterBase);
            AddMonoInput(mono9, OxygenProtocolCategory.audio2_input, Board2Base, 5, 5, Board2PreGainVuMeterBase);
            AddMonoInput(mono10, OxygenProtocolCategory.audio2_input, Board2Base, 6, 5, Board2PreGainVuMeterBase);
            AddMonoInput(telco7, OxygenProtocolCategory.audio2_input, Board2Base, 5, 5, Board2PreGainVuMeterBase);
            AddMonoInput(telco8, OxygenProtocolCategory.audio2_input, Board2Base, 6, 5, Board2PreGainVuMeterBase);
            AddStereoInput(stereo7, OxygenProtocolCategory.audio2_input, Board2Base, 7, Board2PreGainVuMeterBase);
            AddMonoInput(mono11, OxygenProtocolCategory.audio2_input, Board2Base, 7, 7, Board2PreGainVuMeterBase);
            AddMonoInput(mono12, OxygenProtocolCategory.audio2_input, Board2Base, 8, 7, Board2PreGainVuMeterBase);
            AddMonoInput(telco9, OxygenProtocolCategory.audio2_input, Board2Base, 7, 7, Board2PreGainVuMeterBase);
            AddMonoInput(telco10, OxygenProtocolCategory.audio2_input, Board2Base, 8, 7, Board2PreGainVuMeterBase);
            AddStereoInput(stereo8, OxygenProtocolCategory.audio2_input, Board2Base, 9, Board2PreGainVuMeterBase);
            AddStereoInput(bluetooth2, OxygenProtocolCategory.audio2_input, Board2Base, 9, Board2PreGainVuMeterBase);
            AddStereoInput(usb3, OxygenProtocolCategory.audio2_input, Board2Base, 11, Board2PreGainVuMeterBase);
            AddStereoInput(digital2, OxygenProtocolCategory.audio2_input, Board2Base, 11, Board2PreGainVuMeterBase);
            AddStereoInput(usb4, OxygenProtocolCategory.audio2_input, Board2Base, 13, Board2PreGainVuMeterBase);
            AddMonoInput(telco2, OxygenProtocolCategory.audio2_input, Board2Base, 15, 15, -1);
            AddMonoInput(telephone2, OxygenProtocolCategory.audio2_input, Board2Base, 15, 15, -1);

            // Dante module 1: stereo pairs, or the same channels as mono or telco sources
            List<SourceDante> danteStereo = new List<SourceDante>() { dante1, dante2, dante3, dante4, dante5, dante6, dante7, dante8 };
            // Dante stereo, mono and telco sources share one Dante block starting at matrix index
            // 32, and none of them has a pre gain meter.
            List<SourceDanteMono> danteMono = new List<SourceDanteMono>()
            {
                danteMono1, danteMono2, danteMono3, danteMono4, danteMono5, danteMono6, danteMono7, danteMono8,
                danteMono9, danteMono10, danteMono11, danteMono12, danteMono13, danteMono14, danteMono15, danteMono16
            };
            List<SourceDanteTelco> danteTelco = new List<SourceDanteTelco>()
            {
                danteTelco1, danteTelco2, danteTelco3, danteTelco4, danteTelco5, danteTelco6, danteTelco7, danteTelco8,
                danteTelco9, danteTelco10, danteTelco11, danteTelco12, danteTelco13, danteTelco14, danteTelco15, danteTelco16
            };
            // Stereo Dante sources take even channels i * 2. dante8, for example, gets channels
            // 14-15 at matrix indexes 46-47, with gain addressed on function 15.
            for (int i = 0; i < danteStereo.Count; i++)
                AddStereoInput(danteStereo[i], OxygenProtocolCategory.audio_dante1_input, DanteBase, i * 2, -1);
            for (int i = 0; i < BoardChannels; i++)
            {
                // pairLeft rounds i down to an even number. For i = 5 it gives 4, so danteMono6
                // gets gain function 1 + 4 = 5 with subfunction 4; for i = 4 the subfunction is 1.
                // The mono and telco source with the same i are registered on the same channel.
                int pairLeft = i - (i % 2);
                AddMonoInput(danteMono[i], OxygenProtocolCategory.audio_dante1_input, DanteBase, i, pairLeft, -1);
                AddMonoInput(danteTelco[i], OxygenProtocolCategory.audio_dante1_input, DanteBase, i, pairLeft, -1);
            }

            // streamer, tone generator, automix
            this.dicInputIndexes.Add(streamer1, new StereoMatrixIndex(StreamerIndex, StreamerIndex + 1));
            // The streamer, tone generator and automix sit on fixed matrix inputs 48-51 outside
            // any board. Their gain uses audio_matrix_other functions, and they have no pre gain
            // meter.
            this.sourceStereoGainIndexes.Add(streamer1, new GainMatrixEvaluator(StreamerGainFunction, 1, 3, 2, 4, OxygenProtocolCategory.audio_matrix_other));
            this.dicInputIndexes.Add(ToneGenerator, new MonoMatrixIndex(ToneGeneratorIndex));
            this.sourceGainIndexes.Add(ToneGenerator, new MixerCommand(OxygenProtocolCategory.audio_matrix_other, new MixerFunction(ToneGeneratorGainFunction, 1)));
            this.dicInputIndexes.Add(micAutoMix, new MonoMatrixIndex(AutomixIndex));
            this.sourceGainIndexes.Add(micAutoMix, new MixerCommand(OxygenProtocolCategory.audio_matrix_other, new MixerFunction(AutomixGainFunction, 1)));

            // As with the board inputs, the post gain meter id of each of these three sources is
            // its matrix index.
            SetVuMeter(streamer1, StreamerIndex, StreamerIndex + 1, -1, -1);
            SetVuMeter(ToneGenerator, ToneGeneratorIndex, ToneGeneratorIndex, -1, -1);
            SetVuMeter(micAutoMix, AutomixIndex, AutomixIndex, -1, -1);

            // Iterates over a copy of AutomixList. Input i (counting from 0) gets switch function
            // 12 with subfunction i + 1 and its own expander function 15 + i with subfunction 0.
            // The third input, for example, gets 12/3 and 17/0.
            List<ISourceAutoMixInput> automixInputs = new List<ISourceAutoMixInput>(micAutoMix.AutomixList);
            for (int i = 0; i < automixInputs.Count; i++)
            {
                this.sourceAutomixIndexes.Add(automixInputs[i], new MixerCommand(OxygenProtocolCategory.audio_matrix_other, new MixerFunction(AutomixSwitchFunction, i + 1)));
                this.sourceAutomixExpanderIndexes.Add(automixInputs[i], new MixerCommand(OxygenProtocolCategory.audio_matrix_other, new MixerFunction(AutomixExpanderFunctionBase + i, 0)));
            }

            // microphone preamps and internal devices
            this.sourceMicIndexes.Add(mic1, new SourceMicData(1, OxygenProtocolCategory.hardware));
            // Preamp numbers 1-5 restart on board 2; hardware versus hardware2 tells the two
            // boards apart.
            this.sourceMicIndexes.Add(mic2, new SourceMicData(2, OxygenProtocolCategory.hardware));
            this.sourceMicIndexes.Add(mic3, new SourceMicData(3, OxygenProtocolCategory.hardware));
            this.sourceMicIndexes.Add(mic4, new SourceMicData(4, OxygenProtocolCategory.hardware));
            this.sourceMicIndexes.Add(mic5, new SourceMicData(5, OxygenProtocolCategory.hardware));
            this.sourceMicIndexes.Add(mic6, new SourceMicData(1, OxygenProtocolCategory.hardware2));
            this.sourceMicIndexes.Add(mic7, new SourceMicData(2, OxygenProtocolCategory.hardware2));
            this.sourceMicIndexes.Add(mic8, new SourceMicData(3, OxygenProtocolCategory.hardware2));
            this.sourceMicIndexes.Add(mic9, new SourceMicData(4, OxygenProtocolCategory.hardware2));
            this.sourceMicIndexes.Add(mic10, new SourceMicData(5, OxygenProtocolCategory.hardware2));

            // Links the telephone and Bluetooth devices of each board to that board's hardware
            // category.
            this.internalDeviceCategory.Add(telephone1, OxygenProtocolCategory.hardware);
            this.internalDeviceCategory.Add(bluetooth1, OxygenProtocolCategory.hardware);
            this.internalDeviceCategory.Add(telephone2, OxygenProtocolCategory.hardware2);
            this.internalDeviceCategory.Add(bluetooth2, OxygenProtocolCategory.hardware2);

            // sources sharing the same input channels: the selected one is switched on, the other off
            AddSourceSwitch(stereo4, bluetooth1);
            // Each pair here shares the same input channels. This block must come after the index
            // registration above, because AddSourceSwitch reads sourceGainIndexes and
            // dicInputIndexes, and the dictionary indexer throws KeyNotFoundException for an
            // unregistered source.
            AddSourceSwitch(usb1, digital1);
            AddSourceSwitch(telco1, telephone1);
            AddSourceSwitch(stereo8, bluetooth2);
            AddSourceSwitch(usb3, digital2);
            AddSourceSwitch(telco2, telephone2);

            #endregion

            #region buses

            this.pgm = new BusSimple("PGM") { Guid = "PGM", FaderOutputMode = OutputMode.Post_fader };
            this.sub = new BusSimple("SUB") { Guid = "SUB", FaderOutputMode = OutputMode.Post_fader };
            this.aux1 = new BusSimple("AUX1") { Guid = "AUX1", FaderOutputMode = OutputMode.Pre_fader };
            this.aux2 = new BusSimple("AUX2") { Guid = "AUX2", FaderOutputMode = OutputMode.Pre_fader };
            this.pfl = new BusSimple("PFL") { Guid = "PFL", FaderOutputMode = OutputMode.Pre_fader_always_on };

            this.AvailableBuses.Add(pgm);
            this.AvailableBuses.Add(sub);
            this.AvailableBuses.Add(aux1);
            this.AvailableBuses.Add(aux2);
            this.AvailableBuses.Add(pfl);

            BusPfl = pfl;
            BusAux1 = aux1;
            BusAux2 = aux2;

            List<Bus> mainBuses = new List<Bus>() { pgm, sub, aux1, aux2, pfl };
            // Each main bus takes two consecutive matrix outputs starting at 50 and two meter
            // signals starting at 52. aux1 (i = 2), for example, gets outputs 54-55 and meters
            // 56-57.
            for (int i = 0; i < mainBuses.Count; i++)
            {
                short indexL = (short)(BusesBase + i * 2);
                this.dicOutputIndexes.Add(mainBuses[i], new StereoMatrixIndex(indexL, (short)(indexL + 1)));
                mainBuses[i].VuMeterPostGain.EngineIdL = BusesVuMeterBase + i * 2;
                mainBuses[i].VuMeterPostGain.EngineIdR = BusesVuMeterBase + i * 2 + 1;
            }

            this.BusExt = new BusSingleSelectionExt("EXT1");
            this.BusExt2 = new BusSingleSelectionExt("EXT2");
            // Both external buses list emptySource first and then the same stereo, mono, USB,
            // digital, Dante stereo and streamer sources. Microphones, telcos, telephones,
            // Bluetooth, Dante mono and Dante telco sources cannot be selected on them.
            foreach (BusSingleSelection busExt in new[] { BusExt, BusExt2 })
            {
                busExt.AddSelectableSource(emptySource);
                foreach (Source s in new List<Source>()
                {
                    stereo1, stereo2, stereo3, stereo4, stereo5, stereo6, stereo7, stereo8,
                    mono1, mono2, mono3, mono4, mono5, mono6, mono7, mono8, mono9, mono10, mono11, mono12,
                    usb1, usb2, usb3, usb4, digital1, digital2,
                    dante1, dante2, dante3, dante4, dante5, dante6, dante7, dante8,
                    dante9, dante10, dante11, dante12, dante13, dante14, dante15, dante16,
                    streamer1
                })
                    busExt.AddSelectableSource(s);
            }

            this.BusTbControlRoom = new BusSingleSelection("TB CR");
            this.BusTbStudio = new BusSingleSelection("TB ST");
            // Both talkback buses can select any of the ten microphones.
            foreach (SourceMicMono mic in new List<SourceMicMono>() { mic1, mic2, mic3, mic4, mic5, mic6, mic7, mic8, mic9, mic10 })
            {
                this.BusTbControlRoom.AddSelectableSource(mic);
                this.BusTbStudio.AddSelectableSource(mic);
            }

            this.AvailableBusesSingleSelection.Add(BusExt);
            this.AvailableBusesSingleSelection.Add(BusExt2);
            this.AvailableBusesSingleSelection.Add(BusTbControlRoom);
            this.AvailableBusesSingleSelection.Add(BusTbStudio);

            this.BusControlRoomHdp = new BusMonitoringControlRoomHdp("HDP CRM");
            this.BusControlRoomSpk = new BusMonitoringControlRoomSpk("SPK CRM") { Mode = BusMonitoringMode.sel };
            this.BusStudioHdp = new BusMonitoringStudioHdp("HDP STD");
            this.BusStudioHdp.LinkedBus = this.BusControlRoomHdp;
            this.BusStudioSpk = new BusMonitoringStudioSpk("SPK STD") { Mode = BusMonitoringMode.sel };

            // Control room monitoring buses offer the control room talkback bus, and studio buses
            // offer the studio one. Only the studio buses also fill InputsDictionary, which has no
            // entry for pfl or talkback.
            foreach (BusMonitoringControlRoom bus in new BusMonitoringControlRoom[] { BusControlRoomHdp, BusControlRoomSpk })
            {
                bus.AddSelectableSource(pgm);
                bus.AddSelectableSource(sub);
                bus.AddSelectableSource(aux1);
                bus.AddSelectableSource(aux2);
                bus.AddSelectableSource(BusExt);
                bus.AddSelectableSource(BusExt2);
                bus.AddSelectableSource(pfl);
                bus.AddSelectableSource(BusTbControlRoom);
            }

            foreach (BusMonitoringStudio bus in new BusMonitoringStudio[] { BusStudioHdp, BusStudioSpk })
            {
                bus.AddSelectableSource(pgm);
                bus.AddSelectableSource(sub);
                bus.AddSelectableSource(aux1);
                bus.AddSelectableSource(aux2);
                bus.AddSelectableSource(BusExt);
                bus.AddSelectableSource(BusExt2);
                bus.AddSelectableSource(pfl);
                bus.AddSelectableSource(BusTbStudio);
                bus.InputsDictionary.Add(StudioMonitoringMode.pgm, pgm);
                bus.InputsDictionary.Add(StudioMonitoringMode.sub, sub);
                bus.InputsDictionary.Add(StudioMonitoringMode.aux1, aux1);
                bus.InputsDictionary.Add(StudioMonitoringMode.aux2, aux2);
                bus.InputsDictionary.Add(StudioMonitoringMode.ext1, BusExt);
                bus.InputsDictionary.Add(StudioMonitoringMode.ext2, BusExt2);
            }

            #endregion

            #region outputs

            this.outAnalog1 = new OutputAnalogStereo("ANALOG 1") { Guid = "ANALOG1_OUTPUT" };
            this.outAnalog2 = new OutputAnalogStereo("ANALOG 2") { Guid = "ANALOG2_OUTPUT" };
            this.outAnalog3 = new OutputAnalogStereo("ANALOG 3") { Guid = "ANALOG3_OUTPUT" };
            this.outAnalog4 = new OutputAnalogStereo("ANALOG 4") { Guid = "ANALOG4_OUTPUT" };
            this.outAnalog5 = new OutputAnalogStereo("ANALOG 5") { Guid = "ANALOG5_OUTPUT" };
            this.outAnalog6 = new OutputAnalogStereo("ANALOG 6") { Guid = "ANALOG6_OUTPUT" };
            this.outAnalog7 = new OutputAnalogStereo("ANALOG 7") { Guid = "ANALOG7_OUTPUT" };
            this.outAnalog8 = new OutputAnalogStereo("ANALOG 8") { Guid = "ANALOG8_OUTPUT" };
            // The split left and right analog outputs start disabled. They use the same channels
            // as the stereo analog outputs and are paired with them by AddOutputSwitch below.
            this.outAnalog1Left = new OutputAnalogSimple("ANALOG 1 L") { Guid = "ANALOG1L_OUTPUT", Enabled = false };
            this.outAnalog2Left = new OutputAnalogSimple("ANALOG 2 L") { Guid = "ANALOG2L_OUTPUT", Enabled = false };
            this.outAnalog3Left = new OutputAnalogSimple("ANALOG 3 L") { Guid = "ANALOG3L_OUTPUT", Enabled = false };
            this.outAnalog4Left = new OutputAnalogSimple("ANALOG 4 L") { Guid = "ANALOG4L_OUTPUT", Enabled = false };
            this.outAnalog5Left = new OutputAnalogSimple("ANALOG 5 L") { Guid = "ANALOG5L_OUTPUT", Enabled = false };
            this.outAnalog6Left = new OutputAnalogSimple("ANALOG 6 L") { Guid = "ANALOG6L_OUTPUT", Enabled = false };
            this.outAnalog7Left = new OutputAnalogSimple("ANALOG 7 L") { Guid = "ANALOG7L_OUTPUT", Enabled = false };
            this.outAnalog8Left = new OutputAnalogSimple("ANALOG 8 L") { Guid = "ANALOG8L_OUTPUT", Enabled = false };
            this.outAnalog1Right = new OutputAnalogSimple("ANALOG 1 R") { Guid = "ANALOG1R_OUTPUT", Enabled = false };
            this.outAnalog2Right = new OutputAnalogSimple("ANALOG 2 R") { Guid = "ANALOG2R_OUTPUT", Enabled = false };
            this.outAnalog3Right = new OutputAnalogSimple("ANALOG 3 R") { Guid = "ANALOG3R_OUTPUT", Enabled = false };
            this.outAnalog4Right = new OutputAnalogSimple("ANALOG 4 R") { Guid = "ANALOG4R_OUTPUT", Enabled = false };
            this.outAnalog5Right = new OutputAnalogSimple("ANALOG 5 R") { Guid = "ANALOG5R_OUTPUT", Enabled = false };
            this.outAnalog6Right = new OutputAnalogSimple("ANALOG 6 R") { Guid = "ANALOG6R_OUTPUT", Enabled = false };
            this.outAnalog7Right = new OutputAnalogSimple("ANALOG 7 R") { Guid = "ANALOG7R_OUTPUT", Enabled = false };
            this.outAnalog8Right = new OutputAnalogSimple("ANALOG 8 R") { Guid = "ANALOG8R_OUTPUT", Enabled = false };
            this.outDigital1 = new OutputDigitalStereoSampleRate("DIGITAL 1") { Guid = "DIGITAL1_OUTPUT" };
            this.outDigital2 = new OutputDigitalStereoSampleRate("DIGITAL 2") { Guid = "DIGITAL2_OUTPUT" };
            // USB output gain is limited to the range -24 to -12 in steps of 0.1.
            this.outUsb1 = new OutputDigitalStereo("USB 1") { Guid = "USB1_OUTPUT", SubCategory = "USB", Gain = new RangeValue() { MinValue = -24, MaxValue = -12, Step = 0.1 } };
            this.outUsb2 = new OutputDigitalStereo("USB 2") { Guid = "USB2_OUTPUT", SubCategory = "USB", Gain = new RangeValue() { MinValue = -24, MaxValue = -12, Step = 0.1 } };
            this.outHeadphones1 = new OutputAnalogSimple("HDP 1") { Guid = "HDP1_OUTPUT" };
            this.outHeadphones2 = new OutputAnalogSimple("HDP 2") { Guid = "HDP2_OUTPUT" };
            this.outTelco1 = new OutputTelBtSimple("TELCO 1") { Guid = "TELCO1_OUTPUT" };
            this.outTelco2 = new OutputTelBtSimple("TELCO 2") { Guid = "TELCO2_OUTPUT" };
            this.outTelephone1 = new OutputTelBtSimple("TELEPHONE 1") { Guid = "TELEPHONE1_OUTPUT" };
            this.outTelephone2 = new OutputTelBtSimple("TELEPHONE 2") { Guid = "TELEPHONE2_OUTPUT" };
            this.outBt1 = new OutputTelBtSimple("BT 1") { Guid = "BT1_OUTPUT" };
            this.outBt2 = new OutputTelBtSimple("BT 2") { Guid = "BT2_OUTPUT" };

            this.outDante1 = new OutputDanteStereo("DANTE ST 1-2") { Guid = "DANTE1_OUTPUT" };
            this.outDante2 = new OutputDanteStereo("DANTE ST 3-4") { Guid = "DANTE2_OUTPUT" };
            this.outDante3 = new OutputDanteStereo("DANTE ST 5-6") { Guid = "DANTE3_OUTPUT" };
            this.outDante4 = new OutputDanteStereo("DANTE ST 7-8") { Guid = "DANTE4_OUTPUT" };
            this.outDante5 = new OutputDanteStereo("DANTE ST 9-10") { Guid = "DANTE5_OUTPUT" };
            this.outDante6 = new OutputDanteStereo("DANTE ST 11-12") { Guid = "DANTE6_OUTPUT" };
            this.outDante7 = new OutputDanteStereo("DANTE ST 13-14") { Guid = "DANTE7_OUTPUT" };
            this.outDante8 = new OutputDanteStereo("DANTE ST 15-16") { Guid = "DANTE8_OUTPUT" };
            this.outDante9 = new OutputDanteStereo("DANTE ST 17-18") { Guid = "DANTE9_OUTPUT" };
            this.outDante10 = new OutputDanteStereo("DANTE ST 19-20") { Guid = "DANTE10_OUTPUT" };
            this.outDante11 = new OutputDanteStereo("DANTE ST 21-22") { Guid = "DANTE11_OUTPUT" };
            this.outDante12 = new OutputDanteStereo("DANTE ST 23-24") { Guid = "DANTE12_OUTPUT" };
            this.outDante13 = new OutputDanteStereo("DANTE ST 25-26") { Guid = "DANTE13_OUTPUT" };
            this.outDante14 = new OutputDanteStereo("DANTE ST 27-28") { Guid = "DANTE14_OUTPUT" };
            this.outDante15 = new OutputDanteStereo("DANTE ST 29-30") { Guid = "DANTE15_OUTPUT" };
            this.outDante16 = new OutputDanteStereo("DANTE ST 31-32") { Guid = "DANTE16_OUTPUT" };

            this.outDanteMono1 = new OutputDanteMono("DANTE MONO 1") { Guid = "DANTE_MONO1_OUTPUT" };
            this.outDanteMono2 = new OutputDanteMono("DANTE MONO 2") { Guid = "DANTE_MONO2_OUTPUT" };
            this.outDanteMono3 = new OutputDanteMono("DANTE MONO 3") { Guid = "DANTE_MONO3_OUTPUT" };
            this.outDanteMono4 = new OutputDanteMono("DANTE MONO 4") { Guid = "DANTE_MONO4_OUTPUT" };
            this.outDanteMono5 = new OutputDanteMono("DANTE MONO 5") { Guid = "DANTE_MONO5_OUTPUT" };
            this.outDanteMono6 = new OutputDanteMono("DANTE MONO 6") { Guid = "DANTE_MONO6_OUTPUT" };
            this.outDanteMono7 = new OutputDanteMono("DANTE MONO 7") { Guid = "DANTE_MONO7_OUTPUT" };
            this.outDanteMono8 = new OutputDanteMono("DANTE MONO 8") { Guid = "DANTE_MONO8_OUTPUT" };
            this.outDanteMono9 = new OutputDanteMono("DANTE MONO 9") { Guid = "DANTE_MONO9_OUTPUT" };
            this.outDanteMono10 = new OutputDanteMono("DANTE MONO 10") { Guid = "DANTE_MONO10_OUTPUT" };
            this.outDanteMono11 = new OutputDanteMono("DANTE MONO 11") { Guid = "DANTE_MONO11_OUTPUT" };
            this.outDanteMono12 = new OutputDanteMono("DANTE MONO 12") { Guid = "DANTE_MONO12_OUTPUT" };
            this.outDanteMono13 = new OutputDanteMono("DANTE MONO 13") { Guid = "DANTE_MONO13_OUTPUT" };
            this.outDanteMono14 = new OutputDanteMono("DANTE MONO 14") { Guid = "DANTE_MONO14_OUTPUT" };
            this.outDanteMono15 = new OutputDanteMono("DANTE MONO 15") { Guid = "DANTE_MONO15_OUTPUT" };
            this.outDanteMono16 = new OutputDanteMono("DANTE MONO 16") { Guid = "DANTE_MONO16_OUTPUT" };

            this.outDanteTelco1 = new OutputDanteTelco("DANTE TELCO 1") { Guid = "DANTE_TELCO1_OUTPUT" };
            this.outDanteTelco2 = new OutputDanteTelco("DANTE TELCO 2") { Guid = "DANTE_TELCO2_OUTPUT" };
            this.outDanteTelco3 = new OutputDanteTelco("DANTE TELCO 3") { Guid = "DANTE_TELCO3_OUTPUT" };
            this.outDanteTelco4 = new OutputDanteTelco("DANTE TELCO 4") { Guid = "DANTE_TELCO4_OUTPUT" };
            this.outDanteTelco5 = new OutputDanteTelco("DANTE TELCO 5") { Guid = "DANTE_TELCO5_OUTPUT" };
            this.outDanteTelco6 = new OutputDanteTelco("DANTE TELCO 6") { Guid = "DANTE_TELCO6_OUTPUT" };
            this.outDanteTelco7 = new OutputDanteTelco("DANTE TELCO 7") { Guid = "DANTE_TELCO7_OUTPUT" };
            this.outDanteTelco8 = new OutputDanteTelco("DANTE TELCO 8") { Guid = "DANTE_TELCO8_OUTPUT" };
            this.outDanteTelco9 = new OutputDanteTelco("DANTE TELCO 9") { Guid = "DANTE_TELCO9_OUTPUT" };
            this.outDanteTelco10 = new OutputDanteTelco("DANTE TELCO 10") { Guid = "DANTE_TELCO10_OUTPUT" };
            this.outDanteTelco11 = new OutputDanteTelco("DANTE TELCO 11") { Guid = "DANTE_TELCO11_OUTPUT" };
            this.outDanteTelco12 = new OutputDanteTelco("DANTE TELCO 12") { Guid = "DANTE_TELCO12_OUTPUT" };
            this.outDanteTelco13 = new OutputDanteTelco("DANTE TELCO 13") { Guid = "DANTE_TELCO13_OUTPUT" };
            this.outDanteTelco14 = new OutputDanteTelco("DANTE TELCO 14") { Guid = "DANTE_TELCO14_OUTPUT" };
            this.outDanteTelco15 = new OutputDanteTelco("DANTE TELCO 15") { Guid = "DANTE_TELCO15_OUTPUT" };
            this.outDanteTelco16 = new OutputDanteTelco("DANTE TELCO 16") { Guid = "DANTE_TELCO16_OUTPUT" };

            this.outStreamer1 = new OutputDigitalStreamingOutO3kPlus("STREAMER 1") { Guid = "STREAMER1_OUTPUT" };

            #endregion

            #region output indexes

            // audio board 1
            List<OutputAnalogStereo> analogStereo = new List<OutputAnalogStereo>() { outAnalog1, outAnalog2, outAnalog3, outAnalog4, outAnalog5, outAnalog6, outAnalog7, outAnalog8 };
            List<OutputAnalogSimple> analogLeft = new List<OutputAnalogSimple>() { outAnalog1Left, outAnalog2Left, outAnalog3Left, outAnalog4Left, outAnalog5Left, outAnalog6Left, outAnalog7Left, outAnalog8Left };
            List<OutputAnalogSimple> analogRight = new List<OutputAnalogSimple>() { outAnalog1Right, outAnalog2Right, outAnalog3Right, outAnalog4Right, outAnalog5Right, outAnalog6Right, outAnalog7Right, outAnalog8Right };
            // The first four analog outputs go on board 1 and the rest on board 2, two channels
            // each. For example, ANALOG 6 (i = 5) uses audio2_output with channel 2: stereo matrix
            // outputs 18-19, left 18, right 19, and gain functions 3 and 4.
            for (int i = 0; i < analogStereo.Count; i++)
            {
                short boardBase = i < 4 ? Board1Base : Board2Base;
                OxygenProtocolCategory category = i < 4 ? OxygenProtocolCategory.audio_output : OxygenProtocolCategory.audio2_output;
                int channel = (i % 4) * 2;
                AddStereoOutput(analogStereo[i], category, boardBase, channel);
                AddMonoOutput(analogLeft[i], category, boardBase, channel);
                AddMonoOutput(analogRight[i], category, boardBase, channel + 1);
            }

            // The headphone output is an OutputAnalogSimple but is registered as stereo on
            // channels 12-13. Telco and telephone share channel 14 and Bluetooth uses 15.
            AddStereoOutput(outDigital1, OxygenProtocolCategory.audio_output, Board1Base, 8);
            AddStereoOutput(outUsb1, OxygenProtocolCategory.audio_output, Board1Base, 10);
            AddStereoOutput(outHeadphones1, OxygenProtocolCategory.audio_output, Board1Base, 12);
            AddMonoOutput(outTelco1, OxygenProtocolCategory.audio_output, Board1Base, 14);
            AddMonoOutput(outTelephone1, OxygenProtocolCategory.audio_output, Board1Base, 14);
            AddMonoOutput(outBt1, OxygenProtocolCategory.audio_output, Board1Base, 15);

            // audio board 2
            AddStereoOutput(outDigital2, OxygenProtocolCategory.audio2_output, Board2Base, 8);
            AddStereoOutput(outUsb2, OxygenProtocolCategory.audio2_output, Board2Base, 10);
            AddStereoOutput(outHeadphones2, OxygenProtocolCategory.audio2_output, Board2Base, 12);
            AddMonoOutput(outTelco2, OxygenProtocolCategory.audio2_output, Board2Base, 14);
            AddMonoOutput(outTelephone2, OxygenProtocolCategory.audio2_output, Board2Base, 14);
            AddMonoOutput(outBt2, OxygenProtocolCategory.audio2_output, Board2Base, 15);

            // The digital outputs' sample rate is set by the digital_out hardware function of each
            // board's hardware category.
            this.dicDigitalSamplerateIndexes.Add(outDigital1, new MixerCommand(OxygenProtocolCategory.hardware, new MixerFunction((int)OxygenProtocolHardwareFunction.digital_out, 0)));
            this.dicDigitalSamplerateIndexes.Add(outDigital2, new MixerCommand(OxygenProtocolCategory.hardware2, new MixerFunction((int)OxygenProtocolHardwareFunction.digital_out, 0)));

            // Dante module 1
            List<OutputDanteStereo> outDanteStereo = new List<OutputDanteStereo>() { outDante1, outDante2, outDante3, outDante4, outDante5, outDante6, outDante7, outDante8 };
            List<OutputDanteMono> outDanteMono = new List<OutputDanteMono>()
            {
                outDanteMono1, outDanteMono2, outDanteMono3, outDanteMono4, outDanteMono5, outDanteMono6, outDanteMono7, outDanteMono8,
                outDanteMono9, outDanteMono10, outDanteMono11, outDanteMono12, outDanteMono13, outDanteMono14, outDanteMono15, outDanteMono16
            };
            List<OutputDanteTelco> outDanteTelco = new List<OutputDanteTelco>()
            {
                outDanteTelco1, outDanteTelco2, outDanteTelco3, outDanteTelco4, outDanteTelco5, outDanteTelco6, outDanteTelco7, outDanteTelco8,
                outDanteTelco9, outDanteTelco10, outDanteTelco11, outDanteTelco12, outDanteTelco13, outDanteTelco14, outDanteTelco15, outDanteTelco16
            };
            // Dante outputs mirror the Dante inputs: stereo outputs on even channels i * 2, and
            // mono and telco outputs sharing channel i, all starting at matrix output 32.
            for (int i = 0; i < outDanteStereo.Count; i++)
                AddStereoOutput(outDanteStereo[i], OxygenProtocolCategory.audio_dante1_output, DanteBase, i * 2);
            for (int i = 0; i < BoardChannels; i++)
            {
                AddMonoOutput(outDanteMono[i], OxygenProtocolCategory.audio_dante1_output, DanteBase, i);
                AddMonoOutput(outDanteTelco[i], OxygenProtocolCategory.audio_dante1_output, DanteBase, i);
            }

            // Passing StreamerIndex as the base with channel 0 puts the streamer on matrix outputs
            // 48-49. Its gain uses functions 1 and 2 of audio_matrix_output.
            AddStereoOutput(outStreamer1, OxygenProtocolCategory.audio_matrix_output, StreamerIndex, 0);

            // outputs sharing the same output channel: the enabled one gets its gain, the other is muted
            AddOutputSwitch(outTelco1, outTelephone1);
            // This must come after output registration, because AddOutputSwitch reads
            // dicOutputGainIndexes through its indexer. Each analog stereo output is paired twice,
            // once with its left output and once with its right output.
            AddOutputSwitch(outTelco2, outTelephone2);
            for (int i = 0; i < analogStereo.Count; i++)
            {
                AddOutputSwitch(analogLeft[i], analogStereo[i]);
                AddOutputSwitch(analogRight[i], analogStereo[i]);
            }

            #endregion

            #region available outputs

            // This fixes the order of AvailableOutputs, and that is the list the observer
            // receives.
            List<Output> outputs = new List<Output>();
            outputs.AddRange(analogStereo);
            outputs.AddRange(analogLeft);
            outputs.AddRange(analogRight);
            outputs.AddRange(new List<Output>() { outDigital1, outDigital2, outUsb1, outUsb2, outHeadphones1, outHeadphones2, outTelco1, outTelco2, outTelephone1, outTelephone2, outBt1, outBt2 });
            outputs.AddRange(new List<Output>() { outDante1, outDante2, outDante3, outDante4, outDante5, outDante6, outDante7, outDante8, outDante9, outDante10, outDante11, outDante12, outDante13, outDante14, outDante15, outDante16 });
            outputs.AddRange(outDanteMono);
            outputs.AddRange(outDanteTelco);
            outputs.Add(outStreamer1);

            // One list instance is stored as the value for every output, so a change to it shows
            // for all outputs at once.
            List<IBusInputEntity> outputSourceEntities = new List<IBusInputEntity>()
            {
                pgm, sub, aux1, aux2, pfl, BusExt, BusExt2, BusTbControlRoom, BusTbStudio,
                BusControlRoomHdp, BusControlRoomSpk, BusStudioHdp, BusStudioSpk
            };

            foreach (Output o in outputs)
            {
                this.AvailableOutputs.Add(o);
                this.AvailableOutputSourceEntities.Add(o, outputSourceEntities);
            }

            // Every output defaults to PGM first; the three assignments after the loop then
            // override USB 2 and the two headphone outputs, so they must stay after it.
            foreach (Output o in outputs)
                o.SelectedBus = pgm;
            outUsb2.SelectedBus = sub;
            outHeadphones1.SelectedBus = BusControlRoomHdp;
            outHeadphones2.SelectedBus = BusStudioHdp;

            // observer here is the Initialize parameter, not a field.
            observer.OutputsListUpdate(this.AvailableOutputs);

            #endregion

            observer.SourcesListUpdate(this.AvailableSources);

            // Start is called last, once all sources, buses, outputs and lookup tables are
            // registered.
            this.Start(null);
        }

        #region initialization helpers

        /// <summary>
        /// Register a mono input channel: matrix row, gain, eq, dynamics, phase and vu meters
        /// </summary>
        /// <param name="pairLeft">left channel of the stereo pair the channel belongs to (itself when alone)</param>
        /// <param name="preGainVuMeterBase">first pre gain vu meter signal of the board, -1 when none</param>
        private void AddMonoInput(Source s, OxygenProtocolCategory category, short boardBase, int channel, int pairLeft, int preGainVuMeterBase)
        {
            // The matrix index is board base plus channel. Gain is addressed on the pair's
            // left-channel function, with subfunction 1 when the source is that left channel and 4
            // when it is the right; eq and phase use the source's own channel. For a source on
            // channel 0 of board 1 that gives gain 1/1, eq 17, phase 65 and pre gain meter 62.
            short index = (short)(boardBase + channel);
            this.dicInputIndexes.Add(s, new MonoMatrixIndex(index));
            this.sourceGainIndexes.Add(s, new MixerCommand(category, new MixerFunction(GainFunctionBase + pairLeft, channel == pairLeft ? 1 : 4)));
            this.sourceEqIndexes.Add(s, new MixerCommand(category, new MixerFunction(EqFunctionBase + channel, 1)));
            this.sourcePhaseIndexes.Add(s, new MixerCommand(category, new MixerFunction(PhaseFunctionBase + channel, 1)));
            // Compressor (33 + channel) and expander (49 + channel) are added only for
            // SourceMicMono sources.
            if (s is SourceMicMono)
            {
                this.sourceCompressorIndexes.Add(s, new MixerCommand(category, new MixerFunction(CompressorFunctionBase + channel, 1)));
                this.sourceExpanderIndexes.Add(s, new MixerCommand(category, new MixerFunction(ExpanderFunctionBase + channel, 1)));
            }

            // The post gain meter reuses the matrix index. A mono source's left and right meter
            // ids point to the same signal.
            int preGain = GetPreGainVuMeter(preGainVuMeterBase, channel);
            SetVuMeter(s, index, index, preGain, preGain);
        }

        /// <summary>
        /// Register a stereo input on two adjacent channels
        /// </summary>
        private void AddStereoInput(Source s, OxygenProtocolCategory category, short boardBase, int channelL, int preGainVuMeterBase)
        {
            // A stereo source occupies channelL and channelL + 1. For usb1 on board 1 channel 11
            // that gives matrix indexes 11-12, eq functions 28 and 29, phase 76 and 77 and pre
            // gain meters 73 and 74. Gain goes through one GainMatrixEvaluator instead of
            // sourceGainIndexes, and no compressor or expander is registered.
            short indexL = (short)(boardBase + channelL);
            short indexR = (short)(indexL + 1);
            this.dicInputIndexes.Add(s, new StereoMatrixIndex(indexL, indexR));
            this.sourceStereoGainIndexes.Add(s, new GainMatrixEvaluator(GainFunctionBase + channelL, 1, 3, 2, 4, category));
            this.sourceEqIndexes.Add(s, new MixerCommand(category, new MixerFunction(EqFunctionBase + channelL, 1), new MixerFunction(EqFunctionBase + channelL + 1, 1)));
            this.sourcePhaseIndexes.Add(s, new MixerCommand(category, new MixerFunction(PhaseFunctionBase + channelL, 1), new MixerFunction(PhaseFunctionBase + channelL + 1, 1)));

            SetVuMeter(s, indexL, indexR, GetPreGainVuMeter(preGainVuMeterBase, channelL), GetPreGainVuMeter(preGainVuMeterBase, channelL + 1));
        }

        /// <summary>
        /// Returns -1 when the board has no pre gain meters or the channel is 15 or higher;
        /// otherwise it returns base plus channel. Board 2 channel 9, for example, gives 77 + 9 =
        /// 86.
        /// </summary>
        private int GetPreGainVuMeter(int preGainVuMeterBase, int channel)
        {
            // the telephone / telco channel (15) has no pre gain meter
            if (preGainVuMeterBase < 0 || channel >= BoardChannels - 1)
                return -1;

            return preGainVuMeterBase + channel;
        }

        /// <summary>
        /// A value of -1 for either pre gain id means that side has no pre gain meter.
        /// </summary>
        private void SetVuMeter(Source s, int postL, int postR, int preL, int preR)
        {
            s.VuMeterPostGain.EngineIdL = postL;
            s.VuMeterPostGain.EngineIdR = postR;
            s.VuMeterPreGain.EngineIdL = preL;
            s.VuMeterPreGain.EngineIdR = preR;
        }

        /// <summary>
        /// The output gain function is 1 + channel within the category. For example, outBt1 on
        /// board 1 channel 15 gets matrix output 15 and gain function 16.
        /// </summary>
        private void AddMonoOutput(Output o, OxygenProtocolCategory category, short boardBase, int channel)
        {
            this.dicOutputIndexes.Add(o, new MonoMatrixIndex((short)(boardBase + channel)));
            this.dicOutputGainIndexes.Add(o, new MixerCommand(category, new MixerFunction(OutputGainFunctionBase + channel, 1)));
        }

        /// <summary>
        /// Fills two adjacent outputs. outDigital2 on board 2 channel 8, for example, gets matrix
        /// outputs 24-25 and gain functions 9 and 10 in audio2_output.
        /// </summary>
        private void AddStereoOutput(Output o, OxygenProtocolCategory category, short boardBase, int channelL)
        {
            short indexL = (short)(boardBase + channelL);
            this.dicOutputIndexes.Add(o, new StereoMatrixIndex(indexL, (short)(indexL + 1)));
            this.dicOutputGainIndexes.Add(o, new MixerCommand(category, new MixerFunction(OutputGainFunctionBase + channelL, 1), new MixerFunction(OutputGainFunctionBase + channelL + 1, 1)));
        }

        /// <summary>
        /// Uses a source's mono gain command when it has one, otherwise builds a command from its
        /// stereo matrix index. Each source must already be in one of those tables, or the lookup
        /// throws.
        /// </summary>
        private void AddSourceSwitch(Source a, Source b)
        {
            this.selectionIndexes.Add(new MixerEntitySwitchData()
            {
                EntityA = a,
                EntityB = b,
                CommandA = this.sourceGainIndexes.ContainsKey(a) ? this.sourceGainIndexes[a] : GetStereoInputCommand(a),
                CommandB = this.sourceGainIndexes.ContainsKey(b) ? this.sourceGainIndexes[b] : GetStereoInputCommand(b)
            });
        }

        /// <summary>
        /// The source's input index must be a StereoMatrixIndex, otherwise the cast throws
        /// InvalidCastException. Indexes below 16 map to audio_input and every other index to
        /// audio2_input. The function is 1 + index mod 16, with subfunctions 1 and 4; bluetooth2 at
        /// index 25, for example, gives audio2_input function 10.
        /// </summary>
        private MixerCommand GetStereoInputCommand(Source s)
        {
            StereoMatrixIndex index = (StereoMatrixIndex)this.dicInputIndexes[s];
            OxygenProtocolCategory category = index.MatrixIndexL < Board2Base ? OxygenProtocolCategory.audio_input : OxygenProtocolCategory.audio2_input;
            int function = GainFunctionBase + (index.MatrixIndexL % BoardChannels);
            return new MixerCommand(category, new MixerFunction(function, 1), new MixerFunction(function, 4));
        }

        /// <summary>
        /// Both outputs must already have a gain command, otherwise the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void AddOutputSwitch(Output a, Output b)
        {
            this.selectionIndexes.Add(new MixerEntitySwitchData()
            {
                EntityA = a,
                EntityB = b,
                CommandA = this.dicOutputGainIndexes[a],
                CommandB = this.dicOutputGainIndexes[b]
            });
        }

        #endregion
    }
}
