/*
 * Builds the whole routing model in one pass: it creates the input sources, the summing, N-1,
 * single-selection, monitoring and record buses, and the outputs. It then fills the lookup tables
 * that pair each source or bus with the MixerCommand or GainMatrixEvaluator used to address it.
 * Control runs straight down Initialize in this order: base setup, sources, per-source gain, EQ
 * and compressor tables, summing-bus matrices, N-1 matrices, selection and monitoring buses,
 * outputs, mic, phase and meter data, and gain offsets. The tables are instance state that the
 * rest of the partial class reads later by source or bus key. The observer receives the output
 * list partway through and the source list only at the end, and Start(null) runs last.
 */
using System;
using System.Collections.Generic;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3000D : AbstractTaltavioDSPEngine, IOxygen3000Engine
    {
        /// <summary>
        /// Order matters: later blocks use objects and matrices built earlier. busExtMatrix reads
        /// an N-1 matrix, and the offsets reach PFL through BusPfl. A block therefore cannot move
        /// above the objects it refers to. None of the collections filled here is created in this
        /// method, so AvailableSources, the index tables and OffsetManager's maps must already
        /// exist when it runs. The inline matrices are Dictionary instances, so a repeated key in
        /// any of their initializers throws ArgumentException at that point.
        /// </summary>
        public override void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings)
        {
            // The base call receives frequency, channels, observer and settings unchanged and runs
            // before any source or bus exists. No other step in this method uses frequency,
            // channels or settings.
            base.Initialize(frequency, channels, observer, settings);

            // SOURCES INITIALIZATION
            mic1 = new SourceMicrophone("MIC 1")
            {
                PrivateMic = true,
                OnairLight = StudioControlRoomValue.cr,
                TbMic = MicTBModeValue.on_cr_to_st,
            };
        // mic1 is the only SourceMicrophone: it is private, uses the control-room on-air value and
        // has TbMic set to on_cr_to_st. MIC 2 to MIC 5 are SourceMicGPI objects that differ from
        // each other only by name, each with OnairLight set to the studio value.
        mic2 = new SourceMicGPI("MIC 2")
        {
            OnairLight = StudioControlRoomValue.st,
        };
        mic3 = new SourceMicGPI("MIC 3")
        {
            OnairLight = StudioControlRoomValue.st,
        };
        mic4 = new SourceMicGPI("MIC 4")
        {
            OnairLight = StudioControlRoomValue.st,
        };
        mic5 = new SourceMicGPI("MIC 5")
        {
            OnairLight = StudioControlRoomValue.st,
        };
        // The six mono inputs alternate only_left and only_right, and consecutive pairs share
        // numbers with one stereo input: MONO 1/2 with STEREO 1, MONO 3/4 with STEREO 2, and MONO
        // 5/6 with STEREO 3. For example, MONO 1 uses gain pair (185, 1), MONO 2 uses (185, 4),
        // and STEREO 1's evaluator starts at 185. A change to one of these numbers has to be
        // checked against its partners in every table.
        mono1 = new SourceMicMono("MONO 1")
        {
            MonoMode = MonoSingleChannelMode.only_left,
        };
        mono2 = new SourceMicMono("MONO 2")
        {
            MonoMode = MonoSingleChannelMode.only_right,
        };
        mono3 = new SourceMicMono("MONO 3")
        {
            MonoMode = MonoSingleChannelMode.only_left,
        };
        mono4 = new SourceMicMono("MONO 4")
        {
            MonoMode = MonoSingleChannelMode.only_right,
        };
        mono5 = new SourceMicMono("MONO 5")
        {
            MonoMode = MonoSingleChannelMode.only_left,
        };
        mono6 = new SourceMicMono("MONO 6")
        {
            MonoMode = MonoSingleChannelMode.only_right,
        };
        // STEREO 1 to STEREO 7 are plain SourceStereo objects with nothing set beyond their names.
        // Their per-source numbers live in the index tables further down.
        stereo1 = new SourceStereo("STEREO 1");
        stereo2 = new SourceStereo("STEREO 2");
        stereo3 = new SourceStereo("STEREO 3");
        stereo4 = new SourceStereo("STEREO 4");
        stereo5 = new SourceStereo("STEREO 5");
        stereo6 = new SourceStereo("STEREO 6");
        stereo7 = new SourceStereo("STEREO 7");
        // AUX IN is also a SourceStereo. The Dante input aux_in_dante2 is later given the same
        // gain evaluator, phase command, bus matrix entries and meter ids as this source, though
        // its gain offset differs.
        aux_in = new SourceStereo("AUX IN");
        // All five TELCO sources have DeviceSettings.Enable forced to true straight after
        // construction. TELCO 2/3 and TELCO 4/5 later pair with STEREO 4 and STEREO 5 in the gain,
        // EQ, phase and meter tables. TELCO 1 carries the same gain, EQ, compressor, matrix and
        // meter numbers as MIC 5.
        telco1 = new SourceTelco("TELCO 1");
        telco1.DeviceSettings.Enable = true;
        telco2 = new SourceTelco("TELCO 2");
        telco2.DeviceSettings.Enable = true;
        telco3 = new SourceTelco("TELCO 3");
        telco3.DeviceSettings.Enable = true;
        telco4 = new SourceTelco("TELCO 4");
        telco4.DeviceSettings.Enable = true;
        telco5 = new SourceTelco("TELCO 5");
        telco5.DeviceSettings.Enable = true;
        // TELEPHONE, BT, AESEBU and the two USB inputs each have their own class and take no extra
        // settings at creation.
        telephone = new SourceTelephone("TELEPHONE");
        bluetooth = new SourceBluetooth("BT");
        digital = new SourceDigital("AESEBU");
        usb1 = new SourceUsb("USB1");
        usb2 = new SourceUsb("USB2");
        // Both Dante inputs start with Enabled set to false. DANTE 1 has its own gain, EQ, phase
        // and meter numbers. DANTE 2 repeats AUX IN wherever numbers are assigned.
        a20AnalogIn_dante1 = new SourceDante("DANTE 1")
        {
            Enabled = false,
        };
        aux_in_dante2 = new SourceDante("DANTE 2")
        {
            Enabled = false,
        };
        // a20i2sIn is a plain Source. It receives gain, EQ, phase, bus matrix and offset entries
        // but is not added to AvailableSources. As a result, the EQ loop does not reach it and the
        // observer's source list does not contain it.
        a20i2sIn = new Source("A20 I2S");
        // The tone generator is the only source created with ConnectionState set to online. Its
        // post-gain meter ids are later set to 0, and its source gain offset of -19.0 is the most
        // negative in the offset table.
        ToneGenerator = new SourceToneGenerator("TONE GEN.")
        {
            ConnectionState = SourceConnectionState.online,
        };

        // The order of these Adds fixes the order of AvailableSources, which is the list later
        // passed to observer.SourcesListUpdate. Thirty-two sources are added. This method does not
        // add a20i2sIn or emptySource.
        AvailableSources.Add(mic1);
        AvailableSources.Add(mic2);
        AvailableSources.Add(mic3);
        AvailableSources.Add(mic4);
        AvailableSources.Add(mic5);
        AvailableSources.Add(mono1);
        AvailableSources.Add(mono2);
        AvailableSources.Add(mono3);
        AvailableSources.Add(mono4);
        AvailableSources.Add(mono5);
        AvailableSources.Add(mono6);
        AvailableSources.Add(stereo1);
        AvailableSources.Add(stereo2);
        AvailableSources.Add(stereo3);
        AvailableSources.Add(stereo4);
        AvailableSources.Add(stereo5);
        AvailableSources.Add(stereo6);
        AvailableSources.Add(stereo7);
        AvailableSources.Add(aux_in);
        AvailableSources.Add(telco1);
        AvailableSources.Add(telco2);
        AvailableSources.Add(telco3);
        AvailableSources.Add(telco4);
        AvailableSources.Add(telco5);
        AvailableSources.Add(telephone);
        AvailableSources.Add(bluetooth);
        AvailableSources.Add(digital);
        AvailableSources.Add(usb1);
        AvailableSources.Add(usb2);
        AvailableSources.Add(a20AnalogIn_dante1);
        AvailableSources.Add(aux_in_dante2);
        AvailableSources.Add(ToneGenerator);

        // Processing settings are created only after the list is complete, so the loop covers
        // every listed source, including any entries the list already held before these Adds.
        foreach (var addedSource in AvailableSources)
        {
            // SourceEmpty entries are skipped entirely and receive neither compressor nor EQ
            // settings.
            if (addedSource is SourceEmpty) continue;
            // Only sources whose type is SourceMicMono, or derives from it, get compressor
            // settings from CompressorFactory, built from the source itself. In this list that
            // covers at least MONO 1 to MONO 6. The other sources keep whatever Compressor value
            // they already had.
            if (addedSource is SourceMicMono) addedSource.Compressor = OxygenEngine.Model.Compressor.CompressorFactory.CreateCompressorSettings(addedSource);
            // Every non-empty listed source gets a new EqSettings built from the source, replacing
            // any EQ object it held before.
            addedSource.Eq = new OxygenEngine.Model.Eq.EqSettings(addedSource);
        }


        // GAIN MATRIX INITIALIZATION
        sourceGainIndexes.Add(mic1, new MixerCommand(new MixerFunction(124, 1)));
        // Mic gain commands step the first number down by 7 per mic (124, 117, 110, 103, 96), each
        // with second value 1. The mic phase, EQ and compressor tables use gain minus 1, plus 1
        // and plus 2. For example, MIC 1 uses 123, 124, 125 and 126 for phase, gain, EQ and
        // compressor.
        sourceGainIndexes.Add(mic2, new MixerCommand(new MixerFunction(117, 1)));
        sourceGainIndexes.Add(mic3, new MixerCommand(new MixerFunction(110, 1)));
        sourceGainIndexes.Add(mic4, new MixerCommand(new MixerFunction(103, 1)));
        sourceGainIndexes.Add(mic5, new MixerCommand(new MixerFunction(96, 1)));

        // Each mono input shares its first number with the matching stereo evaluator and differs
        // only in the second value: 1 for the left-hand mono, 4 for the right-hand one. MONO 1/2
        // use 185, MONO 3/4 use 26 and MONO 5/6 use 13, the same first numbers given to STEREO 1,
        // 2 and 3.
        sourceGainIndexes.Add(mono1, new MixerCommand(new MixerFunction(185, 1)));
        sourceGainIndexes.Add(mono2, new MixerCommand(new MixerFunction(185, 4)));
        sourceGainIndexes.Add(mono3, new MixerCommand(new MixerFunction(26, 1)));
        sourceGainIndexes.Add(mono4, new MixerCommand(new MixerFunction(26, 4)));
        sourceGainIndexes.Add(mono5, new MixerCommand(new MixerFunction(13, 1)));
        sourceGainIndexes.Add(mono6, new MixerCommand(new MixerFunction(13, 4)));

        // TELCO 1 repeats MIC 5's pair (96, 1). TELCO 2/3 use 189 with second values 1 and 4,
        // matching STEREO 4's evaluator. TELCO 4/5 do the same with 163 and STEREO 5.
        sourceGainIndexes.Add(telco1, new MixerCommand(new MixerFunction(96, 1)));
        sourceGainIndexes.Add(telco2, new MixerCommand(new MixerFunction(189, 1)));
        sourceGainIndexes.Add(telco3, new MixerCommand(new MixerFunction(189, 4)));
        sourceGainIndexes.Add(telco4, new MixerCommand(new MixerFunction(163, 1)));
        sourceGainIndexes.Add(telco5, new MixerCommand(new MixerFunction(163, 4)));

        // TELEPHONE has one gain function, and its meter ids are later set to the same number on
        // both channels.
        sourceGainIndexes.Add(telephone, new MixerCommand(new MixerFunction(90, 1)));

        // Bluetooth and the tone generator are held as two-function MixerCommands rather than
        // GainMatrixEvaluators. Bluetooth uses first number 82 with second values 1 and 4, the
        // same split the mono pairs use. The tone generator uses first numbers 4 and 5, each with
        // value 1.
        sourceGainIndexes.Add(bluetooth, new MixerCommand(new MixerFunction(82, 1), new MixerFunction(82, 4)));

        sourceGainIndexes.Add(ToneGenerator, new MixerCommand(new MixerFunction(4, 1), new MixerFunction(5, 1)));

        // Stereo-capable inputs go into a separate table of GainMatrixEvaluators. Every entry
        // passes the same trailing arguments 1, 3, 2, 4, and only the first number changes. A new
        // stereo input therefore needs a new first number while the trailing four stay as they
        // are.
        sourceStereoGainIndexes.Add(stereo1, new GainMatrixEvaluator(185, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo2, new GainMatrixEvaluator(26, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo3, new GainMatrixEvaluator(13, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo4, new GainMatrixEvaluator(189, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo5, new GainMatrixEvaluator(163, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo6, new GainMatrixEvaluator(153, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(stereo7, new GainMatrixEvaluator(72, 1, 3, 2, 4));
        // USB 1 and USB 2 use 133 and 143. The same ten-apart spacing appears in their EQ entries
        // (132, 142) and phase entries (130/131, 140/141).
        sourceStereoGainIndexes.Add(usb1, new GainMatrixEvaluator(133, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(usb2, new GainMatrixEvaluator(143, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(aux_in, new GainMatrixEvaluator(30, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(digital, new GainMatrixEvaluator(50, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(a20AnalogIn_dante1, new GainMatrixEvaluator(62, 1, 3, 2, 4));
        // DANTE 2 reuses AUX IN's first number 30. a20i2sIn has its own first number, 40.
        sourceStereoGainIndexes.Add(aux_in_dante2, new GainMatrixEvaluator(30, 1, 3, 2, 4));
        sourceStereoGainIndexes.Add(a20i2sIn, new GainMatrixEvaluator(40, 1, 3, 2, 4));

        //EQ INITIALIZATIONS
        sourceEqIndexes.Add(mic1, new MixerCommand(new MixerFunction(125, 1)));
        // Mic EQ commands sit one above the gain numbers (125, 118, 111, 104, 97). Sources missing
        // from this table, such as AUX IN, DANTE 2 and the tone generator, have no EQ command to
        // look up.
        sourceEqIndexes.Add(mic2, new MixerCommand(new MixerFunction(118, 1)));
        sourceEqIndexes.Add(mic3, new MixerCommand(new MixerFunction(111, 1)));
        sourceEqIndexes.Add(mic4, new MixerCommand(new MixerFunction(104, 1)));
        sourceEqIndexes.Add(mic5, new MixerCommand(new MixerFunction(97, 1)));
        
        // TELCO 1 takes MIC 5's EQ pair (97, 1).
        sourceEqIndexes.Add(telco1, new MixerCommand(new MixerFunction(97, 1)));
        
        // A stereo input lists both halves, while each mono half lists only one. STEREO 1 sends
        // (174, 1) and (180, 1), and MONO 1 and MONO 2 take (174, 1) and (180, 1) alone. The same
        // pattern holds for STEREO 2 with MONO 3/4 (15, 21) and STEREO 3 with MONO 5/6 (2, 8).
        sourceEqIndexes.Add(stereo1, new MixerCommand(new MixerFunction(174, 1), new MixerFunction(180, 1)));
        sourceEqIndexes.Add(mono1, new MixerCommand(new MixerFunction(174, 1)));
        sourceEqIndexes.Add(mono2, new MixerCommand(new MixerFunction(180, 1)));

        sourceEqIndexes.Add(stereo2, new MixerCommand(new MixerFunction(15, 1), new MixerFunction(21, 1)));
        sourceEqIndexes.Add(mono3, new MixerCommand(new MixerFunction(15, 1)));
        sourceEqIndexes.Add(mono4, new MixerCommand(new MixerFunction(21, 1)));

        sourceEqIndexes.Add(stereo3, new MixerCommand(new MixerFunction(2, 1), new MixerFunction(8, 1)));
        sourceEqIndexes.Add(mono5, new MixerCommand(new MixerFunction(2, 1)));
        sourceEqIndexes.Add(mono6, new MixerCommand(new MixerFunction(8, 1)));

        // STEREO 4 and STEREO 5 split the same way, but their halves are telco inputs instead of
        // monos. TELCO 2/3 take 188 and 196, and TELCO 4/5 take 162 and 170.
        sourceEqIndexes.Add(stereo4, new MixerCommand(new MixerFunction(188, 1), new MixerFunction(196, 1)));
        sourceEqIndexes.Add(telco2, new MixerCommand(new MixerFunction(188, 1)));
        sourceEqIndexes.Add(telco3, new MixerCommand(new MixerFunction(196, 1)));

        sourceEqIndexes.Add(stereo5, new MixerCommand(new MixerFunction(162, 1), new MixerFunction(170, 1)));
        sourceEqIndexes.Add(telco4, new MixerCommand(new MixerFunction(162, 1)));
        sourceEqIndexes.Add(telco5, new MixerCommand(new MixerFunction(170, 1)));

        // The remaining inputs have one EQ function each, including the stereo ones: STEREO 6,
        // STEREO 7, USB 1, USB 2, AESEBU and DANTE 1.
        sourceEqIndexes.Add(stereo6, new MixerCommand(new MixerFunction(152, 1)));
        sourceEqIndexes.Add(stereo7, new MixerCommand(new MixerFunction(71, 1)));
        sourceEqIndexes.Add(usb1, new MixerCommand(new MixerFunction(132, 1)));
        sourceEqIndexes.Add(usb2, new MixerCommand(new MixerFunction(142, 1)));
        sourceEqIndexes.Add(bluetooth, new MixerCommand(new MixerFunction(81, 1)));
        sourceEqIndexes.Add(telephone, new MixerCommand(new MixerFunction(91, 1)));
        sourceEqIndexes.Add(digital, new MixerCommand(new MixerFunction(49, 1)));
        sourceEqIndexes.Add(a20AnalogIn_dante1, new MixerCommand(new MixerFunction(61, 1)));
        sourceEqIndexes.Add(a20i2sIn, new MixerCommand(new MixerFunction(39, 1)));

        //COMPRESSOR INITIALIZATIONS
        sourceCompressorIndexes.Add(mic1, new MixerCommand(new MixerFunction(126, 1)));
        // Compressor commands are registered only for the mics, TELCO 1, MONO 1 to 6 and STEREO 1
        // to 3. Each first number is one above the matching EQ number: 126 against 125 for MIC 1,
        // and 175 against 174 for STEREO 1.
        sourceCompressorIndexes.Add(mic2, new MixerCommand(new MixerFunction(119, 1)));
        sourceCompressorIndexes.Add(mic3, new MixerCommand(new MixerFunction(112, 1)));
        sourceCompressorIndexes.Add(mic4, new MixerCommand(new MixerFunction(105, 1)));
        sourceCompressorIndexes.Add(mic5, new MixerCommand(new MixerFunction(98, 1)));
        sourceCompressorIndexes.Add(telco1, new MixerCommand(new MixerFunction(98, 1)));

        // STEREO 1 carries both halves' compressor functions, while MONO 1 and MONO 2 carry one
        // each, mirroring the EQ layout.
        sourceCompressorIndexes.Add(stereo1, new MixerCommand(new MixerFunction(175, 1), new MixerFunction(181, 1)));
        sourceCompressorIndexes.Add(mono1, new MixerCommand(new MixerFunction(175, 1)));
        sourceCompressorIndexes.Add(mono2, new MixerCommand(new MixerFunction(181, 1)));

        sourceCompressorIndexes.Add(stereo2, new MixerCommand(new MixerFunction(16, 1), new MixerFunction(22, 1)));
        sourceCompressorIndexes.Add(mono3, new MixerCommand(new MixerFunction(16, 1)));
        sourceCompressorIndexes.Add(mono4, new MixerCommand(new MixerFunction(22, 1)));

        sourceCompressorIndexes.Add(stereo3, new MixerCommand(new MixerFunction(3, 1), new MixerFunction(9, 1)));
        sourceCompressorIndexes.Add(mono5, new MixerCommand(new MixerFunction(3, 1)));
        sourceCompressorIndexes.Add(mono6, new MixerCommand(new MixerFunction(9, 1)));


        // BUSES INITIALIZATIONS
        pgm = new BusSimple("PGM")
        {
            Guid = "PGM",
            FaderOutputMode = OutputMode.Post_fader
        };
        
        // SUB matches PGM: post-fader, with a Guid equal to its display name.
        sub = new BusSimple("SUB")
        {
            Guid = "SUB",
            FaderOutputMode = OutputMode.Post_fader
        };
        // AUX1 and AUX2 use Pre_fader, unlike PGM and SUB.
        aux1 = new BusSimple("AUX1")
        {
            Guid = "AUX1",
            FaderOutputMode = OutputMode.Pre_fader
        };
        aux2 = new BusSimple("AUX2")
        {
            Guid = "AUX2",
            FaderOutputMode = OutputMode.Pre_fader
        };
        // PFL is the only bus given Pre_fader_always_on.
        pfl = new BusSimple("PFL")
        {
            Guid = "PFL",
            FaderOutputMode = OutputMode.Pre_fader_always_on
        };

        // AvailableBuses holds only these five summing buses, in this order. The N-1,
        // single-selection and monitoring buses go into their own lists or are only referenced
        // from other objects.
        AvailableBuses.Add(pgm);
        AvailableBuses.Add(sub);
        AvailableBuses.Add(aux1);
        AvailableBuses.Add(aux2);
        AvailableBuses.Add(pfl);


        // These role properties expose the same bus objects. OutGainOffsets later keys the PFL
        // entry through BusPfl, so this assignment must stay ahead of that step.
        BusPfl = pfl;
        BusAux1 = aux1;
        BusAux2 = aux2;

        //PGM Matrix
        var pgmMatrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(103, 14), new MixerFunction(104, 14)) },
                {mic2, new MixerCommand(new MixerFunction(103, 15), new MixerFunction(104, 15)) },
                {mic3, new MixerCommand(new MixerFunction(103, 16), new MixerFunction(104, 16)) },
                {mic4, new MixerCommand(new MixerFunction(103, 17), new MixerFunction(104, 17)) },
                {mic5, new MixerCommand(new MixerFunction(103, 18), new MixerFunction(104, 18)) },
                {mono1, new MixerCommand(new MixerFunction(103, 3), new MixerFunction(104, 3)) },
                {mono2, new MixerCommand(new MixerFunction(103, 4), new MixerFunction(104, 4)) },
                {mono3, new MixerCommand(new MixerFunction(103, 5), new MixerFunction(104, 5)) },
                {mono4, new MixerCommand(new MixerFunction(103, 6), new MixerFunction(104, 6)) },
                {mono5, new MixerCommand(new MixerFunction(103, 7), new MixerFunction(104, 7)) },
                {mono6, new MixerCommand(new MixerFunction(103, 8), new MixerFunction(104, 8)) },
                {stereo1,new  MixerCommand(new MixerFunction(103, 3), new MixerFunction(104, 4)) },
                {stereo2,new  MixerCommand(new MixerFunction(103, 5), new MixerFunction(104, 6)) },
                {stereo3,new  MixerCommand(new MixerFunction(103, 7), new MixerFunction(104, 8)) },
                {stereo4,new  MixerCommand(new MixerFunction(103, 9), new MixerFunction(104, 9)) },
                {stereo5,new  MixerCommand(new MixerFunction(103, 10), new MixerFunction(104, 10)) },
                {stereo6,new  MixerCommand(new MixerFunction(103, 11), new MixerFunction(104, 11)) },
                {stereo7,new  MixerCommand(new MixerFunction(103, 21), new MixerFunction(104, 21)) },
                {aux_in,new  MixerCommand(new MixerFunction(103, 23), new MixerFunction(104, 23)) },
                {digital,new  MixerCommand(new MixerFunction(103, 25), new MixerFunction(104, 25)) },
                {usb1,new  MixerCommand(new MixerFunction(103, 12), new MixerFunction(104, 12)) },
                {usb2,new  MixerCommand(new MixerFunction(103, 13), new MixerFunction(104, 13)) },
                {telephone,new  MixerCommand(new MixerFunction(103, 19), new MixerFunction(104, 19)) },
                {bluetooth,new  MixerCommand(new MixerFunction(103, 20), new MixerFunction(104, 20)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(103, 22), new MixerFunction(104, 22)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(103, 23), new MixerFunction(104, 23)) },
                {telco1,new  MixerCommand(new MixerFunction(103, 18), new MixerFunction(104, 18)) },
                {telco2,new  MixerCommand(new MixerFunction(103, 9), new MixerFunction(104, 26)) },
                {telco3,new  MixerCommand(new MixerFunction(103, 26), new MixerFunction(104, 9)) },
                {telco4,new  MixerCommand(new MixerFunction(103, 10), new MixerFunction(104, 27)) },
                {telco5,new  MixerCommand(new MixerFunction(103, 27), new MixerFunction(104, 10)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(103, 24), new MixerFunction(104, 24)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(103, 29), new MixerFunction(104, 29)) },

            };
        // In the PGM matrix, each source maps to one function on first number 103 and one on 104.
        // STEREO 1 to 3 take their left mono partner's value on 103 and the right partner's on
        // 104; STEREO 1 uses 3 and 4, as MONO 1 and MONO 2 do. Most other sources use one value on
        // both. TELCO 2/3 and TELCO 4/5 cross their values (9/26 against 26/9). TELCO 1 repeats
        // MIC 5's 18, and DANTE 2 repeats AUX IN's 23.
        mainMatrixIndexes.Add(pgm, pgmMatrix);

        //SUB Matrix
        var subMatrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(103, 42), new MixerFunction(104, 42)) },
                {mic2, new MixerCommand(new MixerFunction(103, 43), new MixerFunction(104, 43)) },
                {mic3, new MixerCommand(new MixerFunction(103, 44), new MixerFunction(104, 44)) },
                {mic4, new MixerCommand(new MixerFunction(103, 45), new MixerFunction(104, 45)) },
                {mic5, new MixerCommand(new MixerFunction(103, 46), new MixerFunction(104, 46)) },
                {mono1, new MixerCommand(new MixerFunction(103, 31), new MixerFunction(104, 31)) },
                {mono2, new MixerCommand(new MixerFunction(103, 32), new MixerFunction(104, 32)) },
                {mono3, new MixerCommand(new MixerFunction(103, 33), new MixerFunction(104, 33)) },
                {mono4, new MixerCommand(new MixerFunction(103, 34), new MixerFunction(104, 34)) },
                {mono5, new MixerCommand(new MixerFunction(103, 35), new MixerFunction(104, 35)) },
                {mono6, new MixerCommand(new MixerFunction(103, 36), new MixerFunction(104, 36)) },
                {stereo1,new  MixerCommand(new MixerFunction(103, 31), new MixerFunction(104, 32)) },
                {stereo2,new  MixerCommand(new MixerFunction(103, 33), new MixerFunction(104, 34)) },
                {stereo3,new  MixerCommand(new MixerFunction(103, 35), new MixerFunction(104, 36)) },
                {stereo4,new  MixerCommand(new MixerFunction(103, 37), new MixerFunction(104, 37)) },
                {stereo5,new  MixerCommand(new MixerFunction(103, 38), new MixerFunction(104, 38)) },
                {stereo6,new  MixerCommand(new MixerFunction(103, 39), new MixerFunction(104, 39)) },
                {stereo7,new  MixerCommand(new MixerFunction(103, 49), new MixerFunction(104, 49)) },
                {aux_in,new  MixerCommand(new MixerFunction(103, 51), new MixerFunction(104, 51)) },
                {digital,new  MixerCommand(new MixerFunction(103, 53), new MixerFunction(104, 53)) },
                {usb1,new  MixerCommand(new MixerFunction(103, 40), new MixerFunction(104, 40)) },
                {usb2,new  MixerCommand(new MixerFunction(103, 41), new MixerFunction(104, 41)) },
                {telephone,new  MixerCommand(new MixerFunction(103, 47), new MixerFunction(104, 47)) },
                {bluetooth,new  MixerCommand(new MixerFunction(103, 48), new MixerFunction(104, 48)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(103, 50), new MixerFunction(104, 50)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(103, 51), new MixerFunction(104, 51)) },
                {telco1,new  MixerCommand(new MixerFunction(103, 46), new MixerFunction(104, 46)) },
                {telco2,new  MixerCommand(new MixerFunction(103, 37), new MixerFunction(104, 54)) },
                {telco3,new  MixerCommand(new MixerFunction(103, 54), new MixerFunction(104, 37)) },
                {telco4,new  MixerCommand(new MixerFunction(103, 38), new MixerFunction(104, 55)) },
                {telco5,new  MixerCommand(new MixerFunction(103, 55), new MixerFunction(104, 38)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(103, 52), new MixerFunction(104, 52)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(103, 57), new MixerFunction(104, 57)) },
            };
        // The SUB matrix is the PGM matrix with every second value raised by 28. For example, MIC
        // 1 goes from 14 to 42 and the tone generator from 29 to 57. A source added to one
        // summing-bus matrix needs its shifted value in each of the others.
        mainMatrixIndexes.Add(sub, subMatrix);

        //AUX1 Matrix
        var aux1Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(103, 70), new MixerFunction(104, 70)) },
                {mic2, new MixerCommand(new MixerFunction(103, 71), new MixerFunction(104, 71)) },
                {mic3, new MixerCommand(new MixerFunction(103, 72), new MixerFunction(104, 72)) },
                {mic4, new MixerCommand(new MixerFunction(103, 73), new MixerFunction(104, 73)) },
                {mic5, new MixerCommand(new MixerFunction(103, 74), new MixerFunction(104, 74)) },
                {mono1, new MixerCommand(new MixerFunction(103, 59), new MixerFunction(104, 59)) },
                {mono2, new MixerCommand(new MixerFunction(103, 60), new MixerFunction(104, 60)) },
                {mono3, new MixerCommand(new MixerFunction(103, 61), new MixerFunction(104, 61)) },
                {mono4, new MixerCommand(new MixerFunction(103, 62), new MixerFunction(104, 62)) },
                {mono5, new MixerCommand(new MixerFunction(103, 63), new MixerFunction(104, 63)) },
                {mono6, new MixerCommand(new MixerFunction(103, 64), new MixerFunction(104, 64)) },
                {stereo1,new  MixerCommand(new MixerFunction(103, 59), new MixerFunction(104, 60)) },
                {stereo2,new  MixerCommand(new MixerFunction(103, 61), new MixerFunction(104, 62)) },
                {stereo3,new  MixerCommand(new MixerFunction(103, 63), new MixerFunction(104, 64)) },
                {stereo4,new  MixerCommand(new MixerFunction(103, 65), new MixerFunction(104, 65)) },
                {stereo5,new  MixerCommand(new MixerFunction(103, 66), new MixerFunction(104, 66)) },
                {stereo6,new  MixerCommand(new MixerFunction(103, 67), new MixerFunction(104, 67)) },
                {stereo7,new  MixerCommand(new MixerFunction(103, 77), new MixerFunction(104, 77)) },
                {aux_in,new  MixerCommand(new MixerFunction(103, 79), new MixerFunction(104, 79)) },
                {digital,new  MixerCommand(new MixerFunction(103, 81), new MixerFunction(104, 81)) },
                {usb1,new  MixerCommand(new MixerFunction(103, 68), new MixerFunction(104, 68)) },
                {usb2,new  MixerCommand(new MixerFunction(103, 69), new MixerFunction(104, 69)) },
                {telephone,new  MixerCommand(new MixerFunction(103, 75), new MixerFunction(104, 75)) },
                {bluetooth,new  MixerCommand(new MixerFunction(103, 76), new MixerFunction(104, 76)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(103, 78), new MixerFunction(104, 78)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(103, 79), new MixerFunction(104, 79)) },
                {telco1,new  MixerCommand(new MixerFunction(103, 74), new MixerFunction(104, 74)) },
                {telco2,new  MixerCommand(new MixerFunction(103, 65), new MixerFunction(104, 82)) },
                {telco3,new  MixerCommand(new MixerFunction(103, 82), new MixerFunction(104, 65)) },
                {telco4,new  MixerCommand(new MixerFunction(103, 66), new MixerFunction(104, 83)) },
                {telco5,new  MixerCommand(new MixerFunction(103, 83), new MixerFunction(104, 66)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(103, 80), new MixerFunction(104, 80)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(103, 85), new MixerFunction(104, 85)) },
            };
        // AUX1 continues the same stride, adding 56 to the PGM values: MIC 1 becomes 70 and the
        // tone generator 85.
        mainMatrixIndexes.Add(aux1, aux1Matrix);

        //AUX2 Matrix
        var aux2Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(103, 98), new MixerFunction(104, 98)) },
                {mic2, new MixerCommand(new MixerFunction(103, 99), new MixerFunction(104, 99)) },
                {mic3, new MixerCommand(new MixerFunction(103, 100), new MixerFunction(104, 100)) },
                {mic4, new MixerCommand(new MixerFunction(103, 101), new MixerFunction(104, 101)) },
                {mic5, new MixerCommand(new MixerFunction(103, 102), new MixerFunction(104, 102)) },
                {mono1, new MixerCommand(new MixerFunction(103, 87), new MixerFunction(104, 87)) },
                {mono2, new MixerCommand(new MixerFunction(103, 88), new MixerFunction(104, 88)) },
                {mono3, new MixerCommand(new MixerFunction(103, 89), new MixerFunction(104, 89)) },
                {mono4, new MixerCommand(new MixerFunction(103, 90), new MixerFunction(104, 90)) },
                {mono5, new MixerCommand(new MixerFunction(103, 91), new MixerFunction(104, 91)) },
                {mono6, new MixerCommand(new MixerFunction(103, 92), new MixerFunction(104, 92)) },
                {stereo1,new  MixerCommand(new MixerFunction(103, 87), new MixerFunction(104, 88)) },
                {stereo2,new  MixerCommand(new MixerFunction(103, 89), new MixerFunction(104, 90)) },
                {stereo3,new  MixerCommand(new MixerFunction(103, 91), new MixerFunction(104, 92)) },
                {stereo4,new  MixerCommand(new MixerFunction(103, 93), new MixerFunction(104, 93)) },
                {stereo5,new  MixerCommand(new MixerFunction(103, 94), new MixerFunction(104, 94)) },
                {stereo6,new  MixerCommand(new MixerFunction(103, 95), new MixerFunction(104, 95)) },
                {stereo7,new  MixerCommand(new MixerFunction(103, 105), new MixerFunction(104, 105)) },
                {aux_in,new  MixerCommand(new MixerFunction(103, 107), new MixerFunction(104, 107)) },
                {digital,new  MixerCommand(new MixerFunction(103, 109), new MixerFunction(104, 109)) },
                {usb1,new  MixerCommand(new MixerFunction(103, 96), new MixerFunction(104, 96)) },
                {usb2,new  MixerCommand(new MixerFunction(103, 97), new MixerFunction(104, 97)) },
                {telephone,new  MixerCommand(new MixerFunction(103, 103), new MixerFunction(104, 103)) },
                {bluetooth,new  MixerCommand(new MixerFunction(103, 104), new MixerFunction(104, 104)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(103, 106), new MixerFunction(104, 106)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(103, 107), new MixerFunction(104, 107)) },
                {telco1,new  MixerCommand(new MixerFunction(103, 102), new MixerFunction(104, 102)) },
                {telco2,new  MixerCommand(new MixerFunction(103, 93), new MixerFunction(104, 110)) },
                {telco3,new  MixerCommand(new MixerFunction(103, 110), new MixerFunction(104, 93)) },
                {telco4,new  MixerCommand(new MixerFunction(103, 94), new MixerFunction(104, 111)) },
                {telco5,new  MixerCommand(new MixerFunction(103, 111), new MixerFunction(104, 94)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(103, 108), new MixerFunction(104, 108)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(103, 113), new MixerFunction(104, 113)) },

            };
        // AUX2 adds 84 to the PGM values: MIC 1 becomes 98, and TELCO 2 becomes 93/110.
        mainMatrixIndexes.Add(aux2, aux2Matrix);

        //PFL Matrix
        var pflMatrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(103, 126), new MixerFunction(104, 126)) },
                {mic2, new MixerCommand(new MixerFunction(103, 127), new MixerFunction(104, 127)) },
                {mic3, new MixerCommand(new MixerFunction(103, 128), new MixerFunction(104, 128)) },
                {mic4, new MixerCommand(new MixerFunction(103, 129), new MixerFunction(104, 129)) },
                {mic5, new MixerCommand(new MixerFunction(103, 130), new MixerFunction(104, 130)) },
                {mono1, new MixerCommand(new MixerFunction(103, 115), new MixerFunction(104, 115)) },
                {mono2, new MixerCommand(new MixerFunction(103, 116), new MixerFunction(104, 116)) },
                {mono3, new MixerCommand(new MixerFunction(103, 117), new MixerFunction(104, 117)) },
                {mono4, new MixerCommand(new MixerFunction(103, 118), new MixerFunction(104, 118)) },
                {mono5, new MixerCommand(new MixerFunction(103, 119), new MixerFunction(104, 119)) },
                {mono6, new MixerCommand(new MixerFunction(103, 120), new MixerFunction(104, 120)) },
                {stereo1,new  MixerCommand(new MixerFunction(103, 115), new MixerFunction(104, 116)) },
                {stereo2,new  MixerCommand(new MixerFunction(103, 117), new MixerFunction(104, 118)) },
                {stereo3,new  MixerCommand(new MixerFunction(103, 119), new MixerFunction(104, 120)) },
                {stereo4,new  MixerCommand(new MixerFunction(103, 121), new MixerFunction(104, 121)) },
                {stereo5,new  MixerCommand(new MixerFunction(103, 122), new MixerFunction(104, 122)) },
                {stereo6,new  MixerCommand(new MixerFunction(103, 123), new MixerFunction(104, 123)) },
                {stereo7,new  MixerCommand(new MixerFunction(103, 133), new MixerFunction(104, 133)) },
                {aux_in,new  MixerCommand(new MixerFunction(103, 135), new MixerFunction(104, 135)) },
                {digital,new  MixerCommand(new MixerFunction(103, 137), new MixerFunction(104, 137)) },
                {usb1,new  MixerCommand(new MixerFunction(103, 124), new MixerFunction(104, 124)) },
                {usb2,new  MixerCommand(new MixerFunction(103, 125), new MixerFunction(104, 125)) },
                {telephone,new  MixerCommand(new MixerFunction(103, 131), new MixerFunction(104, 131)) },
                {bluetooth,new  MixerCommand(new MixerFunction(103, 132), new MixerFunction(104, 132)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(103, 134), new MixerFunction(104, 134)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(103, 135), new MixerFunction(104, 135)) },
                {telco1,new  MixerCommand(new MixerFunction(103, 130), new MixerFunction(104, 130)) },
                {telco2,new  MixerCommand(new MixerFunction(103, 121), new MixerFunction(104, 138)) },
                {telco3,new  MixerCommand(new MixerFunction(103, 138), new MixerFunction(104, 121)) },
                {telco4,new  MixerCommand(new MixerFunction(103, 122), new MixerFunction(104, 139)) },
                {telco5,new  MixerCommand(new MixerFunction(103, 139), new MixerFunction(104, 122)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(103, 136), new MixerFunction(104, 136)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(103, 141), new MixerFunction(104, 141)) },
            };
        // PFL adds 112 to the PGM values (MIC 1 126, tone generator 141). mainMatrixIndexes now
        // holds one matrix per summing bus, keyed by the bus object rather than by name.
        mainMatrixIndexes.Add(pfl, pflMatrix);


        // NMinus1 Bus Initialization
        BusNMinusOne busNMinusOneBus1 = new BusNMinusOne("N-1 TELEPHONE");
        // Each N-1 bus lists in SourcesMinus the sources it leaves out. Most buses here list
        // exactly one.
        busNMinusOneBus1.SourcesMinus.Add(telephone);
        BusNMinusOne busNMinusOneBus2 = new BusNMinusOne("N-1 TELCO");
        busNMinusOneBus2.SourcesMinus.Add(telco1);
        BusNMinusOne busNMinusOneBus3 = new BusNMinusOne("N-1 BT");
        busNMinusOneBus3.SourcesMinus.Add(bluetooth);
        // busNMinusOneBus4 (N-1 A20) gets no SourcesMinus entry and is not added to
        // AvailableBusesNMinusOne. It still keys an N-1 matrix, supplies the EXT matrix's mono and
        // AESEBU entries, and has an output gain offset.
        BusNMinusOne busNMinusOneBus4 = new BusNMinusOne("N-1 A20");
        // The buses named N-1 1 to N-1 4 remove TELCO 2, TELCO 4, TELCO 3 and TELCO 5, in that
        // order. So TELCO 4 belongs to N-1 2 and TELCO 3 to N-1 3.
        BusNMinusOne busNMinusOneBus5 = new BusNMinusOne("N-1 1");
        busNMinusOneBus5.SourcesMinus.Add(telco2);
        BusNMinusOne busNMinusOneBus6 = new BusNMinusOne("N-1 2");
        busNMinusOneBus6.SourcesMinus.Add(telco4);
        BusNMinusOne busNMinusOneBus7 = new BusNMinusOne("N-1 3");
        busNMinusOneBus7.SourcesMinus.Add(telco3);
        BusNMinusOne busNMinusOneBus8 = new BusNMinusOne("N-1 4");
        busNMinusOneBus8.SourcesMinus.Add(telco5);
        
        // The list order is bus 1, 2, 3, 5, 6, 7, 8.
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus1);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus2);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus3);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus5);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus6);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus7);
        this.AvailableBusesNMinusOne.Add(busNMinusOneBus8);




        // The N-1 matrices use one first number, 105, where the summing-bus matrices use the pair
        // 103 and 104. STEREO 1 to 5 have two functions on 105; every other entry has one.
        var busBtMatrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 14)) },
                {mic2, new MixerCommand(new MixerFunction(105, 15)) },
                {mic3, new MixerCommand(new MixerFunction(105, 16)) },
                {mic4, new MixerCommand(new MixerFunction(105, 17)) },
                {mic5, new MixerCommand(new MixerFunction(105, 18)) },
                {mono1, new MixerCommand(new MixerFunction(105, 3)) },
                {mono2, new MixerCommand(new MixerFunction(105, 4)) },
                {mono3, new MixerCommand(new MixerFunction(105, 5)) },
                {mono4, new MixerCommand(new MixerFunction(105, 6)) },
                {mono5, new MixerCommand(new MixerFunction(105, 7)) },
                {mono6, new MixerCommand(new MixerFunction(105, 8)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 3), new MixerFunction(105, 4)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 5), new MixerFunction(105, 6)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 7), new MixerFunction(105, 8)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 9), new MixerFunction(105, 10)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 26), new MixerFunction(105, 27)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 11)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 21)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 23)) },
                {digital,new  MixerCommand(new MixerFunction(105, 25)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 12)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 13)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 19)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 20)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 22)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 23)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 18)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 9)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 10)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 26)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 27)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 24)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 2)) },
            };
        // The first N-1 matrix, held in busBtMatrix, is stored under busNMinusOneBus1 (N-1
        // TELEPHONE). Its second values match the PGM matrix (MIC 1 14, MONO 1 3), except for the
        // tone generator, which uses 2 here against 29 in PGM. STEREO 4 and 5 use (9, 10) and (26,
        // 27), the values their telco halves take singly.
        nMinus1MatrixIndexes.Add(busNMinusOneBus1, busBtMatrix);

        // The N-1 matrices below step by 28 from one to the next, the same stride as PGM to SUB,
        // and each keeps the tone generator's value at 2 plus that multiple of 28.
        var busA20Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 42)) },
                {mic2, new MixerCommand(new MixerFunction(105, 43)) },
                {mic3, new MixerCommand(new MixerFunction(105, 44)) },
                {mic4, new MixerCommand(new MixerFunction(105, 45)) },
                {mic5, new MixerCommand(new MixerFunction(105, 46)) },
                {mono1, new MixerCommand(new MixerFunction(105, 31)) },
                {mono2, new MixerCommand(new MixerFunction(105, 32)) },
                {mono3, new MixerCommand(new MixerFunction(105, 33)) },
                {mono4, new MixerCommand(new MixerFunction(105, 34)) },
                {mono5, new MixerCommand(new MixerFunction(105, 35)) },
                {mono6, new MixerCommand(new MixerFunction(105, 36)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 31), new MixerFunction(105, 32)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 33), new MixerFunction(105, 34)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 35), new MixerFunction(105, 36)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 37), new MixerFunction(105, 38)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 54), new MixerFunction(105, 55)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 39)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 49)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 51)) },
                {digital,new  MixerCommand(new MixerFunction(105, 53)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 40)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 41)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 47)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 48)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 50)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 51)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 46)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 37)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 38)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 54)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 55)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 52)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 30)) },
            };
        // busA20Matrix is stored under busNMinusOneBus2 (N-1 TELCO), not under the A20 bus. Its
        // values are the first N-1 matrix's plus 28 (MIC 1 42, tone generator 30).
        nMinus1MatrixIndexes.Add(busNMinusOneBus2, busA20Matrix);

        //Bus 1
        var busNMinusOne1Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 70)) },
                {mic2, new MixerCommand(new MixerFunction(105, 71)) },
                {mic3, new MixerCommand(new MixerFunction(105, 72)) },
                {mic4, new MixerCommand(new MixerFunction(105, 73)) },
                {mic5, new MixerCommand(new MixerFunction(105, 74)) },
                {mono1, new MixerCommand(new MixerFunction(105, 59)) },
                {mono2, new MixerCommand(new MixerFunction(105, 60)) },
                {mono3, new MixerCommand(new MixerFunction(105, 61)) },
                {mono4, new MixerCommand(new MixerFunction(105, 62)) },
                {mono5, new MixerCommand(new MixerFunction(105, 63)) },
                {mono6, new MixerCommand(new MixerFunction(105, 64)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 59), new MixerFunction(105, 60)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 61), new MixerFunction(105, 62)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 63), new MixerFunction(105, 64)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 65), new MixerFunction(105, 66)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 82), new MixerFunction(105, 83)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 67)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 77)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 79)) },
                {digital,new  MixerCommand(new MixerFunction(105, 81)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 68)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 69)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 75)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 76)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 78)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 79)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 74)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 65)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 66)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 82)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 83)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 80)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 58)) },
            };
        // The third N-1 matrix adds 56 (MIC 1 70, STEREO 5 82/83) and belongs to busNMinusOneBus3
        // (N-1 BT).
        nMinus1MatrixIndexes.Add(busNMinusOneBus3, busNMinusOne1Matrix);

        //Bus 2
        var busNMinusOne2Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 98)) },
                {mic2, new MixerCommand(new MixerFunction(105, 99)) },
                {mic3, new MixerCommand(new MixerFunction(105, 100)) },
                {mic4, new MixerCommand(new MixerFunction(105, 101)) },
                {mic5, new MixerCommand(new MixerFunction(105, 102)) },
                {mono1, new MixerCommand(new MixerFunction(105, 87)) },
                {mono2, new MixerCommand(new MixerFunction(105, 88)) },
                {mono3, new MixerCommand(new MixerFunction(105, 89)) },
                {mono4, new MixerCommand(new MixerFunction(105, 90)) },
                {mono5, new MixerCommand(new MixerFunction(105, 91)) },
                {mono6, new MixerCommand(new MixerFunction(105, 92)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 87), new MixerFunction(105, 88)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 89), new MixerFunction(105, 90)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 91), new MixerFunction(105, 92)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 93), new MixerFunction(105, 94)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 110), new MixerFunction(105, 111)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 95)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 105)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 107)) },
                {digital,new  MixerCommand(new MixerFunction(105, 109)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 96)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 97)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 103)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 104)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 106)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 107)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 102)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 93)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 94)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 110)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 111)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 108)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 86)) },

            };
        // The matrix offset by 84 (MIC 1 98) is keyed by busNMinusOneBus4. busExtMatrix copies its
        // mono and AESEBU entries, so it must be registered before that lookup.
        nMinus1MatrixIndexes.Add(busNMinusOneBus4, busNMinusOne2Matrix);

        //Bus 3
        var busNMinusOne3Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 126)) },
                {mic2, new MixerCommand(new MixerFunction(105, 127)) },
                {mic3, new MixerCommand(new MixerFunction(105, 128)) },
                {mic4, new MixerCommand(new MixerFunction(105, 129)) },
                {mic5, new MixerCommand(new MixerFunction(105, 130)) },
                {mono1, new MixerCommand(new MixerFunction(105, 115)) },
                {mono2, new MixerCommand(new MixerFunction(105, 116)) },
                {mono3, new MixerCommand(new MixerFunction(105, 117)) },
                {mono4, new MixerCommand(new MixerFunction(105, 118)) },
                {mono5, new MixerCommand(new MixerFunction(105, 119)) },
                {mono6, new MixerCommand(new MixerFunction(105, 120)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 115), new MixerFunction(105, 116)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 117), new MixerFunction(105, 118)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 119), new MixerFunction(105, 120)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 121), new MixerFunction(105, 122)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 138), new MixerFunction(105, 139)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 123)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 133)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 135)) },
                {digital,new  MixerCommand(new MixerFunction(105, 137)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 124)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 125)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 131)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 132)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 134)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 135)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 130)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 121)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 122)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 138)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 139)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 136)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 114)) },
            };
        // The matrix offset by 112 (MIC 1 126) goes to busNMinusOneBus5, the first N-1 choice of
        // REC1.
        nMinus1MatrixIndexes.Add(busNMinusOneBus5, busNMinusOne3Matrix);

        //Bus 4
        var busNMinusOne4Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 154)) },
                {mic2, new MixerCommand(new MixerFunction(105, 155)) },
                {mic3, new MixerCommand(new MixerFunction(105, 156)) },
                {mic4, new MixerCommand(new MixerFunction(105, 157)) },
                {mic5, new MixerCommand(new MixerFunction(105, 158)) },
                {mono1, new MixerCommand(new MixerFunction(105, 143)) },
                {mono2, new MixerCommand(new MixerFunction(105, 144)) },
                {mono3, new MixerCommand(new MixerFunction(105, 145)) },
                {mono4, new MixerCommand(new MixerFunction(105, 146)) },
                {mono5, new MixerCommand(new MixerFunction(105, 147)) },
                {mono6, new MixerCommand(new MixerFunction(105, 148)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 143), new MixerFunction(105, 144)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 145), new MixerFunction(105, 146)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 147), new MixerFunction(105, 148)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 149), new MixerFunction(105, 150)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 166), new MixerFunction(105, 167)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 151)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 161)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 163)) },
                {digital,new  MixerCommand(new MixerFunction(105, 165)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 152)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 153)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 159)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 160)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 162)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 163)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 158)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 149)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 150)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 166)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 167)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 164)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 142)) },
            };
        // The matrix offset by 140 (MIC 1 154) goes to busNMinusOneBus6, the first N-1 choice of
        // REC2.
        nMinus1MatrixIndexes.Add(busNMinusOneBus6, busNMinusOne4Matrix);

        //Bus 5
        var busNMinusOne5Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 182)) },
                {mic2, new MixerCommand(new MixerFunction(105, 183)) },
                {mic3, new MixerCommand(new MixerFunction(105, 184)) },
                {mic4, new MixerCommand(new MixerFunction(105, 185)) },
                {mic5, new MixerCommand(new MixerFunction(105, 186)) },
                {mono1, new MixerCommand(new MixerFunction(105, 171)) },
                {mono2, new MixerCommand(new MixerFunction(105, 172)) },
                {mono3, new MixerCommand(new MixerFunction(105, 173)) },
                {mono4, new MixerCommand(new MixerFunction(105, 174)) },
                {mono5, new MixerCommand(new MixerFunction(105, 175)) },
                {mono6, new MixerCommand(new MixerFunction(105, 176)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 171), new MixerFunction(105, 172)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 173), new MixerFunction(105, 174)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 175), new MixerFunction(105, 176)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 177), new MixerFunction(105, 178)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 194), new MixerFunction(105, 195)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 179)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 189)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 191)) },
                {digital,new  MixerCommand(new MixerFunction(105, 193)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 180)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 181)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 187)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 188)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 190)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 191)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 186)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 177)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 178)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 194)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 195)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 192)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 170)) },
            };
        // The matrix offset by 168 (MIC 1 182) goes to busNMinusOneBus7, the second N-1 choice of
        // REC1.
        nMinus1MatrixIndexes.Add(busNMinusOneBus7, busNMinusOne5Matrix);

        //Bus 6
        var busNMinusOne6Matrix = new Dictionary<Source, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(105, 210)) },
                {mic2, new MixerCommand(new MixerFunction(105, 211)) },
                {mic3, new MixerCommand(new MixerFunction(105, 212)) },
                {mic4, new MixerCommand(new MixerFunction(105, 213)) },
                {mic5, new MixerCommand(new MixerFunction(105, 214)) },
                {mono1, new MixerCommand(new MixerFunction(105, 199)) },
                {mono2, new MixerCommand(new MixerFunction(105, 200)) },
                {mono3, new MixerCommand(new MixerFunction(105, 201)) },
                {mono4, new MixerCommand(new MixerFunction(105, 202)) },
                {mono5, new MixerCommand(new MixerFunction(105, 203)) },
                {mono6, new MixerCommand(new MixerFunction(105, 204)) },
                {stereo1,new  MixerCommand(new MixerFunction(105, 199), new MixerFunction(105, 200)) },
                {stereo2,new  MixerCommand(new MixerFunction(105, 201), new MixerFunction(105, 202)) },
                {stereo3,new  MixerCommand(new MixerFunction(105, 203), new MixerFunction(105, 204)) },
                {stereo4,new  MixerCommand(new MixerFunction(105, 205), new MixerFunction(105, 206)) },
                {stereo5,new  MixerCommand(new MixerFunction(105, 222), new MixerFunction(105, 223)) },
                {stereo6,new  MixerCommand(new MixerFunction(105, 207)) },
                {stereo7,new  MixerCommand(new MixerFunction(105, 217)) },
                {aux_in,new  MixerCommand(new MixerFunction(105, 219)) },
                {digital,new  MixerCommand(new MixerFunction(105, 221)) },
                {usb1,new  MixerCommand(new MixerFunction(105, 208)) },
                {usb2,new  MixerCommand(new MixerFunction(105, 209)) },
                {telephone,new  MixerCommand(new MixerFunction(105, 215)) },
                {bluetooth,new  MixerCommand(new MixerFunction(105, 216)) },
                {a20AnalogIn_dante1,new  MixerCommand(new MixerFunction(105, 218)) },
                {aux_in_dante2,new  MixerCommand(new MixerFunction(105, 219)) },
                {telco1,new  MixerCommand(new MixerFunction(105, 214)) },
                {telco2,new  MixerCommand(new MixerFunction(105, 205)) },
                {telco3,new  MixerCommand(new MixerFunction(105, 206)) },
                {telco4,new  MixerCommand(new MixerFunction(105, 222)) },
                {telco5,new  MixerCommand(new MixerFunction(105, 223)) },
                {a20i2sIn,new  MixerCommand(new MixerFunction(105, 220)) },
                {ToneGenerator,new  MixerCommand(new MixerFunction(105, 198)) },
            };
        // The matrix offset by 196 (MIC 1 210, tone generator 198) goes to busNMinusOneBus8,
        // REC2's second N-1 choice. Across the eight N-1 matrices the highest second value is 223,
        // used by STEREO 5 and TELCO 5 here.
        nMinus1MatrixIndexes.Add(busNMinusOneBus8, busNMinusOne6Matrix);


        // SINGLESELECTION BUSES INITIALIZATIONS

        //EXT
        BusExt = new BusSingleSelectionExt("EXT");

        // BusExt is added to the single-selection list before its selectable sources are attached.
        AvailableBusesSingleSelection.Add(BusExt);
        
        // emptySource is the first EXT choice but has no entry in busExtMatrix, so a matrix lookup
        // for it finds nothing.
        BusExt.AddSelectableSource(emptySource);
        BusExt.AddSelectableSource(stereo1);
        BusExt.AddSelectableSource(stereo2);
        BusExt.AddSelectableSource(stereo3);
        BusExt.AddSelectableSource(stereo4);
        BusExt.AddSelectableSource(stereo5);
        BusExt.AddSelectableSource(stereo6);
        BusExt.AddSelectableSource(stereo7);
        BusExt.AddSelectableSource(mono1);
        BusExt.AddSelectableSource(mono2);
        BusExt.AddSelectableSource(mono3);
        BusExt.AddSelectableSource(mono4);
        BusExt.AddSelectableSource(mono5);
        BusExt.AddSelectableSource(mono6);
        // AESEBU is the last EXT choice. In the EXT matrix built next, the seven stereo inputs get
        // their own pairs on 81 and 82, with second values 1 to 7. The mono inputs and AESEBU take
        // the commands already stored for busNMinusOneBus4 (MONO 1 maps to (105, 87)), so their
        // EXT values follow whatever that N-1 matrix holds when this runs.
        BusExt.AddSelectableSource(digital);


        //Create matrix to input entity
        var busExtMatrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {stereo1, new MixerCommand(new MixerFunction(81, 1), new MixerFunction(82, 1))},
                {stereo2, new MixerCommand(new MixerFunction(81, 2), new MixerFunction(82, 2))},
                {stereo3, new MixerCommand(new MixerFunction(81, 3), new MixerFunction(82, 3))},
                {stereo4, new MixerCommand(new MixerFunction(81, 4), new MixerFunction(82, 4))},
                {stereo5, new MixerCommand(new MixerFunction(81, 5), new MixerFunction(82, 5))},
                {stereo6, new MixerCommand(new MixerFunction(81, 6), new MixerFunction(82, 6))},
                {stereo7, new MixerCommand(new MixerFunction(81, 7), new MixerFunction(82, 7))},
                {mono1, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono1]},
                {mono2, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono2]},
                {mono3, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono3]},
                {mono4, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono4]},
                {mono5, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono5]},
                {mono6, this.nMinus1MatrixIndexes[busNMinusOneBus4][mono6]},
                {digital, this.nMinus1MatrixIndexes[busNMinusOneBus4][digital]}
            };
        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(BusExt, busExtMatrix);


        //TbControlRoom
        BusTbControlRoom = new BusSingleSelection("TB CR");


        //TbStudio
        BusTbStudio = new BusSingleSelection("TB ST");


        //Add bus definition to collection
        this.AvailableBusesSingleSelection.Add(BusTbControlRoom);
        // Both talkback buses join the single-selection list, and only the five mics are
        // selectable on them.
        this.AvailableBusesSingleSelection.Add(BusTbStudio);

        //Add input entity to available buses
        BusTbControlRoom.AddSelectableSource(mic1);
        BusTbControlRoom.AddSelectableSource(mic2);
        BusTbControlRoom.AddSelectableSource(mic3);
        BusTbControlRoom.AddSelectableSource(mic4);
        BusTbControlRoom.AddSelectableSource(mic5);        
        
        // The talkback commands all use first number 8. Control-room talkback uses second values 1
        // to 5 for MIC 1 to 5, and studio talkback uses 9 to 13.
        BusTbStudio.AddSelectableSource(mic1);
        BusTbStudio.AddSelectableSource(mic2);
        BusTbStudio.AddSelectableSource(mic3);
        BusTbStudio.AddSelectableSource(mic4);
        BusTbStudio.AddSelectableSource(mic5);

        //Create matrix to input entity
        var busTbControlRoomMatrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(8, 1))},
                {mic2, new MixerCommand(new MixerFunction(8, 2))},
                {mic3, new MixerCommand(new MixerFunction(8, 3))},
                {mic4, new MixerCommand(new MixerFunction(8, 4))},
                {mic5, new MixerCommand(new MixerFunction(8, 5))}
            };
        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(BusTbControlRoom, busTbControlRoomMatrix);

        //Create matrix to input entity
        var busTbStudioMatrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {mic1, new MixerCommand(new MixerFunction(8, 9))},
                {mic2, new MixerCommand(new MixerFunction(8, 10))},
                {mic3, new MixerCommand(new MixerFunction(8, 11))},
                {mic4, new MixerCommand(new MixerFunction(8, 12))},
                {mic5, new MixerCommand(new MixerFunction(8, 13))}
            };
        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(BusTbStudio, busTbStudioMatrix);




        //MonitorControlRoomHdp
        BusControlRoomHdp = new BusMonitoringControlRoomHdp("HDP CRM");
        //Add input entity to available bus
        BusControlRoomHdp.AddSelectableSource(pgm);
        // The control-room headphone bus can select the four summing buses, EXT, PFL and the
        // control-room talkback bus.
        BusControlRoomHdp.AddSelectableSource(sub);
        BusControlRoomHdp.AddSelectableSource(aux1);
        BusControlRoomHdp.AddSelectableSource(aux2);
        BusControlRoomHdp.AddSelectableSource(BusExt);
        BusControlRoomHdp.AddSelectableSource(pfl);
        // In the headphone matrix built next, every entry uses first numbers 89 and 90 with one
        // shared second value: PGM 3 to AUX2 6, PFL 7, talkback 8. EXT is the exception and sends
        // four functions, on 10 and 11.
        BusControlRoomHdp.AddSelectableSource(BusTbControlRoom);

        //Create matrix to input
        var busHdpControlRoom = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 3), new MixerFunction(90, 3))},
                {sub, new MixerCommand(new MixerFunction(89, 4), new MixerFunction(90, 4))},
                {aux1, new MixerCommand(new MixerFunction(89, 5), new MixerFunction(90, 5))},
                {aux2, new MixerCommand(new MixerFunction(89, 6), new MixerFunction(90, 6))},
                {BusExt, new MixerCommand(new MixerFunction(89, 10), new MixerFunction(90, 10), new MixerFunction(89, 11), new MixerFunction(90, 11))},
                {pfl, new MixerCommand(new MixerFunction(89, 7), new MixerFunction(90, 7))},
                {BusTbControlRoom, new MixerCommand(new MixerFunction(89, 8), new MixerFunction(90, 8))},
            };

        //Add matrix definition to collection
        this.monitoringMatrixIndexes.Add(BusControlRoomHdp, busHdpControlRoom);


        //MonitorControlRoomSpk
        BusControlRoomSpk = new BusMonitoringControlRoomSpk("SPK CRM"){Mode = BusMonitoringMode.sel};
        //Add input entity to available bus
        BusControlRoomSpk.AddSelectableSource(pgm);
        // The control-room speaker bus starts in mode sel, while the headphone bus keeps whatever
        // mode its class sets.
        BusControlRoomSpk.AddSelectableSource(sub);
        BusControlRoomSpk.AddSelectableSource(aux1);
        BusControlRoomSpk.AddSelectableSource(aux2);
        BusControlRoomSpk.AddSelectableSource(BusExt);
        BusControlRoomSpk.AddSelectableSource(pfl);
        // The speaker matrix built next repeats the headphone layout 12 higher: PGM 15, PFL 19,
        // talkback 20, EXT 22/23.
        BusControlRoomSpk.AddSelectableSource(BusTbControlRoom);

        //Create matrix to input
        var busSpkControlRoom = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 15), new MixerFunction(90, 15))},
                {sub, new MixerCommand(new MixerFunction(89, 16), new MixerFunction(90, 16))},
                {aux1, new MixerCommand(new MixerFunction(89, 17), new MixerFunction(90, 17))},
                {aux2, new MixerCommand(new MixerFunction(89, 18), new MixerFunction(90, 18))},
                {BusExt, new MixerCommand(new MixerFunction(89, 22), new MixerFunction(90, 22), new MixerFunction(89, 23), new MixerFunction(90, 23))},
                {pfl, new MixerCommand(new MixerFunction(89, 19), new MixerFunction(90, 19))},
                {BusTbControlRoom, new MixerCommand(new MixerFunction(89, 20), new MixerFunction(90, 20))},
            };
        //Add matrix definition to collection
        this.monitoringMatrixIndexes.Add(BusControlRoomSpk, busSpkControlRoom);


        //MonitorStudioHdp
        BusStudioHdp = new BusMonitoringStudioHdp("HDP STD");
        // The studio headphone bus is linked to the control-room headphone bus. The guest bus is
        // in turn linked to the studio headphone bus.
        BusStudioHdp.LinkedBus = BusControlRoomHdp;
        //Add input entity to available bus
        BusStudioHdp.AddSelectableSource(pgm);
        BusStudioHdp.AddSelectableSource(sub);
        BusStudioHdp.AddSelectableSource(aux1);
        BusStudioHdp.AddSelectableSource(aux2);
        BusStudioHdp.AddSelectableSource(pfl);
        BusStudioHdp.AddSelectableSource(BusExt);
        BusStudioHdp.AddSelectableSource(BusTbStudio);

        // InputsDictionary maps five studio monitoring modes to buses. PFL and studio talkback are
        // selectable but have no mode entry.
        BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.pgm, pgm);
        BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.sub, sub);
        BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.aux1, aux1);
        BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.aux2, aux2);
        // The studio headphone matrix built next shifts the control-room headphone values by 24
        // for PGM to PFL and EXT (PGM 27, EXT 34/35), while studio talkback uses 33.
        BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.ext, BusExt);

        //Create matrix to input
        var busHdpStudio = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 27), new MixerFunction(90, 27))},
                {sub, new MixerCommand(new MixerFunction(89, 28), new MixerFunction(90, 28))},
                {aux1, new MixerCommand(new MixerFunction(89, 29), new MixerFunction(90, 29))},
                {aux2, new MixerCommand(new MixerFunction(89, 30), new MixerFunction(90, 30))},
                {BusExt, new MixerCommand(new MixerFunction(89, 34), new MixerFunction(90, 34), new MixerFunction(89, 35), new MixerFunction(90, 35))},
                {pfl, new MixerCommand(new MixerFunction(89, 31), new MixerFunction(90, 31))},
                {BusTbStudio, new MixerCommand(new MixerFunction(89, 33), new MixerFunction(90, 33))}
            };
        //Add matrix definition to collection
        this.monitoringMatrixIndexes.Add(BusStudioHdp, busHdpStudio);

        //MonitorStudioHdpGuest
        BusStudioHdpGuest = new BusMonitoringGuest("HDP STD GUEST");
        // The guest bus follows the studio headphone bus and offers the same seven choices in a
        // different order.
        BusStudioHdpGuest.LinkedBus = BusStudioHdp;
        //Add input entity to available bus
        BusStudioHdpGuest.AddSelectableSource(pgm);
        BusStudioHdpGuest.AddSelectableSource(sub);
        BusStudioHdpGuest.AddSelectableSource(aux1);
        BusStudioHdpGuest.AddSelectableSource(aux2);
        BusStudioHdpGuest.AddSelectableSource(BusExt);
        BusStudioHdpGuest.AddSelectableSource(BusTbStudio);
        BusStudioHdpGuest.AddSelectableSource(pfl);

        // The guest bus keys its InputsDictionary with StGuestSource instead of
        // StudioMonitoringMode, over the same five buses.
        BusStudioHdpGuest.InputsDictionary.Add(StGuestSource.pgm, pgm);
        BusStudioHdpGuest.InputsDictionary.Add(StGuestSource.sub, sub);
        BusStudioHdpGuest.InputsDictionary.Add(StGuestSource.aux1, aux1);
        BusStudioHdpGuest.InputsDictionary.Add(StGuestSource.aux2, aux2);
        BusStudioHdpGuest.InputsDictionary.Add(StGuestSource.ext, BusExt);

        //MonitorStudioSpk
        BusStudioSpk = new BusMonitoringStudioSpk("SPK STD"){ Mode = BusMonitoringMode.sel };
        //Add input entity to available bus
        BusStudioSpk.AddSelectableSource(pgm);
        // The studio speaker bus also starts in mode sel and offers the same seven choices as the
        // guest bus.
        BusStudioSpk.AddSelectableSource(sub);
        BusStudioSpk.AddSelectableSource(aux1);
        BusStudioSpk.AddSelectableSource(aux2);
        BusStudioSpk.AddSelectableSource(BusExt);
        BusStudioSpk.AddSelectableSource(BusTbStudio);
        BusStudioSpk.AddSelectableSource(pfl);

        BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.pgm, pgm);
        BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.sub, sub);
        BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.aux1, aux1);
        BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.aux2, aux2);
        // The studio speaker matrix built next sits 12 above the studio headphone values (PGM 39,
        // talkback 45, EXT 46/47). The guest headphone matrix after it starts at 111 and is keyed
        // by BusStudioHdpGuest.
        BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.ext, BusExt);

        //Create matrix to input
        var busSpkStudio = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 39), new MixerFunction(90, 39))},
                {sub, new MixerCommand(new MixerFunction(89, 40), new MixerFunction(90, 40))},
                {aux1, new MixerCommand(new MixerFunction(89, 41), new MixerFunction(90, 41))},
                {aux2, new MixerCommand(new MixerFunction(89, 42), new MixerFunction(90, 42))},
                {BusExt, new MixerCommand(new MixerFunction(89, 46), new MixerFunction(90, 46), new MixerFunction(89, 47), new MixerFunction(90, 47))},
                {pfl, new MixerCommand(new MixerFunction(89, 43), new MixerFunction(90, 43))},
                {BusTbStudio, new MixerCommand(new MixerFunction(89, 45), new MixerFunction(90, 45))}
            };
        //Add matrix definition to collection
        this.monitoringMatrixIndexes.Add(BusStudioSpk, busSpkStudio);

        //Create matrix to input
        var busHdpStudioGuest = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 111), new MixerFunction(90, 111))},
                {sub, new MixerCommand(new MixerFunction(89, 112), new MixerFunction(90, 112))},
                {aux1, new MixerCommand(new MixerFunction(89, 113), new MixerFunction(90, 113))},
                {aux2, new MixerCommand(new MixerFunction(89, 114), new MixerFunction(90, 114))},
                {BusExt, new MixerCommand(new MixerFunction(89, 118), new MixerFunction(90, 118), new MixerFunction(89, 119), new MixerFunction(90, 119))},
                {pfl, new MixerCommand(new MixerFunction(89, 115), new MixerFunction(90, 115))},
                {BusTbStudio, new MixerCommand(new MixerFunction(89, 117), new MixerFunction(90, 117))}
            };
        //Add matrix definition to collection
        this.monitoringMatrixIndexes.Add(BusStudioHdpGuest, busHdpStudioGuest);


        //Aux1OutputBus
        aux1OutputBus = new BusSingleSelection("AUX1"){Guid = "AUX1_OUTPUT_BUS"};

        //Aux2OutputBus
        aux2OutputBus = new BusSingleSelection("AUX2"){Guid = "AUX2_OUTPUT_BUS"};



        // The record buses are created here. Their role properties and matrices are filled only
        // after the AUX output buses.
        BusRec1 = new BusRec("REC1");
        BusRec2 = new BusRec("REC2");

        //MonitorUsb1
        monitorUsb1 = new BusSingleSelection("USB1"){Guid = "USB1_MONITOR_BUS"};

        //MonitorUsb2
        monitorUsb2 = new BusSingleSelection("USB2"){Guid = "USB2_MONITOR_BUS"};

        //MonitorDigital
        monitorDigital = new BusSingleSelection("DIGITAL"){Guid = "DIGITAL_MONITOR_BUS"};

        // These three single-selection buses get a Guid and a place in
        // AvailableBusesSingleSelection, but no selectable sources or matrices in this method.
        BusSingleSelection monitorCr = new BusSingleSelection("TALKBOX"){Guid = "TB_MONITOR_BUS"};
        BusSingleSelection monitorBt = new BusSingleSelection("BT"){Guid = "BT_MONITOR_BUS"};
        BusSingleSelection monitorA20 = new BusSingleSelection("A20"){Guid = "A20_MONITOR_BUS"};

        // The single-selection list ends up as EXT, TB CR and TB ST, followed by these eight. The
        // record buses are not in it.
        this.AvailableBusesSingleSelection.Add(aux1OutputBus);
        this.AvailableBusesSingleSelection.Add(aux2OutputBus);
        this.AvailableBusesSingleSelection.Add(monitorUsb1);
        this.AvailableBusesSingleSelection.Add(monitorUsb2);
        this.AvailableBusesSingleSelection.Add(monitorDigital);
        this.AvailableBusesSingleSelection.Add(monitorCr);
        this.AvailableBusesSingleSelection.Add(monitorBt);
        this.AvailableBusesSingleSelection.Add(monitorA20);

        //Add input entity to available bus
        aux1OutputBus.AddSelectableSource(pgm);
        // The AUX1 output bus offers PGM, SUB, AUX1, both speaker monitoring buses and the tone
        // generator. Its matrix built next is keyed by IBusInputEntity, so buses and a source
        // share one table. It uses first numbers 1 and 4, with tone 1, AUX1 2, PGM 3, SUB 4, CR
        // speakers 5 and ST speakers 6.
        aux1OutputBus.AddSelectableSource(sub);
        aux1OutputBus.AddSelectableSource(aux1);
        aux1OutputBus.AddSelectableSource(BusControlRoomSpk);
        aux1OutputBus.AddSelectableSource(BusStudioSpk);
        aux1OutputBus.AddSelectableSource(ToneGenerator);

        //Create matrix to input
        var singleSelectionOutputBusAux1Matrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(1, 3), new MixerFunction(4, 3))},
                {sub, new MixerCommand(new MixerFunction(1, 4), new MixerFunction(4, 4))},
                {aux1, new MixerCommand(new MixerFunction(1, 2), new MixerFunction(4, 2))},
                {BusControlRoomSpk, new MixerCommand(new MixerFunction(1, 5), new MixerFunction(4, 5))},
                {BusStudioSpk, new MixerCommand(new MixerFunction(1, 6), new MixerFunction(4, 6))},
                {ToneGenerator, new MixerCommand(new MixerFunction(1, 1), new MixerFunction(4, 1))},
            };


        //Add matrix definition to collection
        this.singleSelectionOutputMatrixIndexes.Add(this.aux1OutputBus, singleSelectionOutputBusAux1Matrix);

        //Add input entity to available bus
        aux2OutputBus.AddSelectableSource(pgm);
        // The AUX2 output bus mirrors AUX1, with AUX2 in place of AUX1 and first numbers 7 and 8;
        // the second values keep the same roles. Both AUX output matrices go into
        // singleSelectionOutputMatrixIndexes, not singleSelectionMatrixIndexes.
        aux2OutputBus.AddSelectableSource(sub);
        aux2OutputBus.AddSelectableSource(aux2);
        aux2OutputBus.AddSelectableSource(BusControlRoomSpk);
        aux2OutputBus.AddSelectableSource(BusStudioSpk);
        aux2OutputBus.AddSelectableSource(ToneGenerator);

        //Create matrix to input
        var singleSelectionOutputBusAux2Matrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(7, 3), new MixerFunction(8, 3))},
                {sub, new MixerCommand(new MixerFunction(7, 4), new MixerFunction(8, 4))},
                {aux2, new MixerCommand(new MixerFunction(7, 2), new MixerFunction(8, 2))},
                {BusControlRoomSpk, new MixerCommand(new MixerFunction(7, 5), new MixerFunction(8, 5))},
                {BusStudioSpk, new MixerCommand(new MixerFunction(7, 6), new MixerFunction(8, 6))},
                {ToneGenerator, new MixerCommand(new MixerFunction(7, 1), new MixerFunction(8, 1))}
            };

        //Add matrix definition to collection
        this.singleSelectionOutputMatrixIndexes.Add(aux2OutputBus, singleSelectionOutputBusAux2Matrix);


        //Record Bus REC1
        BusRec1.PGM = this.pgm;
        // REC1's role properties point at the shared summing buses, N-1 buses 5 and 7, and the
        // tone generator.
        BusRec1.SUB = this.sub;
        BusRec1.AUX1 = this.aux1;
        BusRec1.AUX2 = this.aux2;
        BusRec1.NMinusOne1 = busNMinusOneBus5;
        BusRec1.NMinusOne2 = busNMinusOneBus7;
        // In the REC1 matrix built next, PGM to AUX2 use 89/90 with 51 to 54, and the tone
        // generator uses 50. Each of these carries GainZeroFunctions (93, 2) and (91, 2). The two
        // N-1 entries are single functions, (93, 3) and (91, 3), with no GainZeroFunctions.
        BusRec1.Tone = this.ToneGenerator;

        //Create matrix to input
        var singleSelectionRec1Matrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {this.pgm, new MixerCommand(new MixerFunction(89, 51), new MixerFunction(90, 51)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(93, 2), new MixerFunction(91, 2)}}},
                {this.sub, new MixerCommand(new MixerFunction(89, 52), new MixerFunction(90, 52)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(93, 2), new MixerFunction(91, 2)}}},
                {this.aux1, new MixerCommand(new MixerFunction(89, 53), new MixerFunction(90, 53)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(93, 2), new MixerFunction(91, 2)}}},
                {this.aux2, new MixerCommand(new MixerFunction(89, 54), new MixerFunction(90, 54)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(93, 2), new MixerFunction(91, 2)}}},
                {busNMinusOneBus5, new MixerCommand(new MixerFunction(93, 3))},   // --> Bus 1 N-1
                {busNMinusOneBus7, new MixerCommand(new MixerFunction(91, 3))},   // --> Bus 3 N-1
                {this.ToneGenerator, new MixerCommand(new MixerFunction(89, 50), new MixerFunction(90, 50)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(93, 2), new MixerFunction(91, 2)}}}
            };

        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(BusRec1, singleSelectionRec1Matrix);


        //Record Bus REC2
        BusRec2.PGM = this.pgm;
        // REC2 is built the same way with N-1 buses 6 and 8, which remove TELCO 4 and TELCO 5.
        // REC1's pair removes TELCO 2 and TELCO 3.
        BusRec2.SUB = this.sub;
        BusRec2.AUX1 = this.aux1;
        BusRec2.AUX2 = this.aux2;
        BusRec2.NMinusOne1 = busNMinusOneBus6;
        BusRec2.NMinusOne2 = busNMinusOneBus8;
        // REC2's matrix moves the 89/90 values up by 12 (PGM 63, tone 62) and uses 94 and 92
        // wherever REC1 uses 93 and 91.
        BusRec2.Tone = this.ToneGenerator;

        //Create matrix to input
        var singleSelectionRec2Matrix = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {this.pgm, new MixerCommand(new MixerFunction(89, 63), new MixerFunction(90, 63)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(94, 2), new MixerFunction(92, 2)}}},
                {this.sub, new MixerCommand(new MixerFunction(89, 64), new MixerFunction(90, 64))  {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(94, 2), new MixerFunction(92, 2)}}},
                {this.aux1, new MixerCommand(new MixerFunction(89, 65), new MixerFunction(90, 65)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(94, 2), new MixerFunction(92, 2)}}},
                {this.aux2, new MixerCommand(new MixerFunction(89, 66), new MixerFunction(90, 66)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(94, 2), new MixerFunction(92, 2)}}},
                {busNMinusOneBus6, new MixerCommand(new MixerFunction(94, 3))},    // --> Bus 2 N-1
                {busNMinusOneBus8, new MixerCommand(new MixerFunction(92, 3))},    // --> Bus 4 N-1
                {this.ToneGenerator, new MixerCommand(new MixerFunction(89, 62), new MixerFunction(90, 62)) {GainZeroFunctions = new MixerFunction[2] {new MixerFunction(94, 2), new MixerFunction(92, 2)}}}
            };

        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(BusRec2, singleSelectionRec2Matrix);


        //MonitorUsb1
        //Source
        monitorUsb1.AddSelectableSource(pgm);
        monitorUsb1.AddSelectableSource(sub);
        monitorUsb1.AddSelectableSource(aux1);
        monitorUsb1.AddSelectableSource(aux2);
        // The USB 1 monitor offers PGM, SUB, AUX1, AUX2 and the tone generator. Its matrix built
        // next uses 89/90, with the tone generator at 74 and PGM to AUX2 at 75 to 78.
        monitorUsb1.AddSelectableSource(this.ToneGenerator);

        //Set Source-Destination matrix
        var singleSelectionMatrixIndexesMonitorUsb1 = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 75), new MixerFunction(90, 75))},
                {sub, new MixerCommand(new MixerFunction(89, 76), new MixerFunction(90, 76))},
                {aux1, new MixerCommand(new MixerFunction(89, 77), new MixerFunction(90, 77))},
                {aux2, new MixerCommand(new MixerFunction(89, 78), new MixerFunction(90, 78))},
                {this.ToneGenerator, new MixerCommand(new MixerFunction(89, 74), new MixerFunction(90, 74))}
            };

        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(monitorUsb1, singleSelectionMatrixIndexesMonitorUsb1);


        //MonitorUsb2
        //Add input entity to available bus
        monitorUsb2.AddSelectableSource(pgm);
        // USB 2 repeats the USB 1 layout 12 higher (tone 86, PGM 87).
        monitorUsb2.AddSelectableSource(sub);
        monitorUsb2.AddSelectableSource(aux1);
        monitorUsb2.AddSelectableSource(aux2);
        monitorUsb2.AddSelectableSource(this.ToneGenerator);

        //Set Source-Destination matrix
        var singleSelectionMatrixIndexesMonitorUsb2 = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 87), new MixerFunction(90, 87))},
                {sub, new MixerCommand(new MixerFunction(89, 88), new MixerFunction(90, 88))},
                {aux1, new MixerCommand(new MixerFunction(89, 89), new MixerFunction(90, 89))},
                {aux2, new MixerCommand(new MixerFunction(89, 90), new MixerFunction(90, 90))},
                {this.ToneGenerator, new MixerCommand(new MixerFunction(89, 86), new MixerFunction(90, 86))}
            };

        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(monitorUsb2, singleSelectionMatrixIndexesMonitorUsb2);


        //MonitorDigital
        //Add input entity to available bus
        monitorDigital.AddSelectableSource(pgm);
        // DIGITAL repeats the layout 24 above USB 1 (tone 98, PGM 99 to AUX2 102).
        monitorDigital.AddSelectableSource(sub);
        monitorDigital.AddSelectableSource(aux1);
        monitorDigital.AddSelectableSource(aux2);
        monitorDigital.AddSelectableSource(this.ToneGenerator);

        //Set Source-Destination matrix
        var singleSelectionMatrixIndexesMonitorDigital = new Dictionary<IBusInputEntity, MixerCommand>
            {
                {pgm, new MixerCommand(new MixerFunction(89, 99), new MixerFunction(90, 99))},
                {sub, new MixerCommand(new MixerFunction(89, 100), new MixerFunction(90, 100))},
                {aux1, new MixerCommand(new MixerFunction(89, 101), new MixerFunction(90, 101))},
                {aux2, new MixerCommand(new MixerFunction(89, 102), new MixerFunction(90, 102))},
                {this.ToneGenerator, new MixerCommand(new MixerFunction(89, 98), new MixerFunction(90, 98))}
            };

        //Add matrix definition to collection
        this.singleSelectionMatrixIndexes.Add(monitorDigital, singleSelectionMatrixIndexesMonitorDigital);

        #region Initialize of Outputs

        // Initialize outputs
        OutputAnalogStereo outPgm = new OutputAnalogStereoFixedBusPGM("PGM"){Guid = "PGM_OUTPUT"};
        // Like PGM, SUB uses OutputAnalogStereoFixedBusPGM, while AUX1 and AUX2 use the
        // single-selection variant. Each named output here gets a Guid ending in _OUTPUT.
        OutputAnalogStereo outSub = new OutputAnalogStereoFixedBusPGM("SUB"){Guid = "SUB_OUTPUT"};
        OutputAnalogStereo outAux1 = new OutputAnalogStereoBusSingleSelection("AUX1"){Guid = "AUX1_OUTPUT"};
        OutputAnalogStereo outAux2 = new OutputAnalogStereoBusSingleSelection("AUX2"){Guid = "AUX2_OUTPUT"};
        Output outRec1 = new OutputAnalogSimpleBusRec("REC1"){Guid = "REC1_OUTPUT"};
        Output outRec2 = new OutputAnalogSimpleBusRec("REC2"){Guid = "REC2_OUTPUT"};

        // The three digital outputs share a gain range from -24 to -12 with step 0.1, which makes
        // 120 steps across the 12-wide span. All three set DigitalOutput to true.
        outDigital = new OutputDigitalStereoBusSingleSelection("DIGITAL"){Guid = "DIGITAL_OUTPUT", Gain = new RangeValue {MinValue = -24, MaxValue = -12, Step = 0.1}, DigitalOutput = true};
        // The USB outputs also set UsbOutput and SubCategory USB.
        outUsb1 = new OutputDigitalSimpleBusSingleSelection("USB 1"){Guid = "USB1_OUTPUT", SubCategory = "USB", Gain = new RangeValue {MinValue = -24, MaxValue = -12, Step = 0.1}, DigitalOutput = true, UsbOutput = true};
        outUsb2 = new OutputDigitalSimpleBusSingleSelection("USB 2"){Guid = "USB2_OUTPUT", SubCategory = "USB", Gain = new RangeValue {MinValue = -24, MaxValue = -12, Step = 0.1}, DigitalOutput = true, UsbOutput = true};

        // The monitor outputs get SubCategory MONITOR and a SelectedBus, but are not added to
        // AvailableOutputs in this method.
        Output outCrSpk = new OutputSimple("CR SPK") {Guid = "CR_SPK_OUTPUT", SubCategory = "MONITOR"};
        Output outStSpk = new OutputSimple("ST SPK") {Guid = "ST_SPK_OUTPUT", SubCategory = "MONITOR"};
        Output outCrHdp = new OutputSimple("CR HDP") {Guid = "CR_HDP_OUTPUT", SubCategory = "MONITOR"}; 
        Output outStHdp = new OutputSimple("ST HDP") {Guid = "ST_HDP_OUTPUT", SubCategory = "MONITOR"};
        Output outStHdpGuest = new OutputSimple("ST HDP GUEST") {Guid = "ST_HDP_GUEST_OUTPUT", SubCategory = "MONITOR"};

        Output outTelco = new OutputSimple("TELCO");
        Output outTelephone = new OutputSimple("TELEPHONE");
        Output outTalkbox = new OutputSimple("TALKBOX");
        Output outBt = new OutputSimple("BT");
        Output outA20 = new OutputSimple("A20");

        // Only PGM, SUB, AUX1, AUX2 and DIGITAL get output gain evaluators. They use consecutive
        // first numbers 83 to 87, the same trailing 1, 3, 2, 4 as the source evaluators, and the
        // audio_other protocol category.
        outMatrixGainIndexes.Add(outPgm, new GainMatrixEvaluator(83, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
        outMatrixGainIndexes.Add(outSub, new GainMatrixEvaluator(84, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
        outMatrixGainIndexes.Add(outAux1, new GainMatrixEvaluator(85, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
        outMatrixGainIndexes.Add(outAux2, new GainMatrixEvaluator(86, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
        outMatrixGainIndexes.Add(outDigital, new GainMatrixEvaluator(87, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));

        // Definition to Mixers ////////////////////////////////////////////////////////////////////////////////////////////////////////
        outPgm.SelectedBus = pgm;
        // The PGM and SUB outputs point straight at their summing buses. The AUX1 and AUX2 outputs
        // point at the single-selection output buses, which offer a choice of feeds.
        outSub.SelectedBus = sub;
        outAux1.SelectedBus = aux1OutputBus;
        outAux2.SelectedBus = aux2OutputBus;

        // Each monitor output is tied to its own monitoring bus.
        outCrHdp.SelectedBus = BusControlRoomHdp;
        outCrSpk.SelectedBus = BusControlRoomSpk;
        outStHdp.SelectedBus = BusStudioHdp;
        outStHdpGuest.SelectedBus = BusStudioHdpGuest;
        outStSpk.SelectedBus = BusStudioSpk;

        // The record and USB outputs use the same bus as both SelectedBus and GainEntity. DIGITAL
        // gets only a SelectedBus.
        outRec1.SelectedBus = BusRec1;
        outRec1.GainEntity = BusRec1;
        outRec2.SelectedBus = BusRec2;
        outRec2.GainEntity = BusRec2;

        outUsb1.SelectedBus = monitorUsb1;
        outUsb1.GainEntity = monitorUsb1;
        outUsb2.SelectedBus = monitorUsb2;
        outUsb2.GainEntity = monitorUsb2;
        outDigital.SelectedBus = monitorDigital;
            ////////////////////////////////////////////////////////////////////////////////////////////////////////

            AvailableOutputs.Add(outPgm);
        // AvailableOutputs receives nine outputs in this order before the observer is told.
        AvailableOutputs.Add(outSub);
        AvailableOutputs.Add(outAux1);
        AvailableOutputs.Add(outAux2);
        AvailableOutputs.Add(outRec1);
        AvailableOutputs.Add(outRec2);
        AvailableOutputs.Add(outDigital);
        AvailableOutputs.Add(outUsb1);
        AvailableOutputs.Add(outUsb2);

        // The observer gets the output list here, before the mic data, phase tables, meter ids and
        // offsets are filled. The source list is reported only at the end.
        observer.OutputsListUpdate(AvailableOutputs);

            #endregion

            // SourceMicData holds the numbers 1 to 5 for MIC 1 to MIC 5. No other source is in
            // this table.
            sourceMicIndexes.Add(mic1, new SourceMicData(1));
            sourceMicIndexes.Add(mic2, new SourceMicData(2));
            sourceMicIndexes.Add(mic3, new SourceMicData(3));
            sourceMicIndexes.Add(mic4, new SourceMicData(4));
            sourceMicIndexes.Add(mic5, new SourceMicData(5));

            // Mic phase commands sit one below the mic gain numbers, starting at 123 for MIC 1.
            sourcePhaseIndexes.Add(mic1, new MixerCommand(new MixerFunction(123, 1)));
            sourcePhaseIndexes.Add(mic2, new MixerCommand(new MixerFunction(116, 1)));
            sourcePhaseIndexes.Add(mic3, new MixerCommand(new MixerFunction(109, 1)));
            sourcePhaseIndexes.Add(mic4, new MixerCommand(new MixerFunction(102, 1)));
            sourcePhaseIndexes.Add(mic5, new MixerCommand(new MixerFunction(95, 1)));

            // Stereo phase entries pair with their mono or telco halves as in the EQ table, each
            // one below the EQ number: STEREO 1 uses 173/179, MONO 1 uses 173 and MONO 2 uses 179.
            sourcePhaseIndexes.Add(stereo1, new MixerCommand(new MixerFunction(173, 1), new MixerFunction(179, 1)));
            sourcePhaseIndexes.Add(mono1, new MixerCommand(new MixerFunction(173, 1)));
            sourcePhaseIndexes.Add(mono2, new MixerCommand(new MixerFunction(179, 1)));

            sourcePhaseIndexes.Add(stereo2, new MixerCommand(new MixerFunction(14, 1), new MixerFunction(20, 1)));
            sourcePhaseIndexes.Add(mono3, new MixerCommand(new MixerFunction(14, 1)));
            sourcePhaseIndexes.Add(mono4, new MixerCommand(new MixerFunction(20, 1)));

            sourcePhaseIndexes.Add(stereo3, new MixerCommand(new MixerFunction(1, 1), new MixerFunction(7, 1)));
            sourcePhaseIndexes.Add(mono5, new MixerCommand(new MixerFunction(1, 1)));
            sourcePhaseIndexes.Add(mono6, new MixerCommand(new MixerFunction(7, 1)));

            // From STEREO 4 on, the two phase functions of each stereo input use consecutive first
            // numbers (186/187, 160/161, 150/151). TELCO 2 to 5 take the halves of STEREO 4 and 5.
            sourcePhaseIndexes.Add(stereo4, new MixerCommand(new MixerFunction(186, 1), new MixerFunction(187, 1)));
            sourcePhaseIndexes.Add(telco2, new MixerCommand(new MixerFunction(186, 1)));
            sourcePhaseIndexes.Add(telco3, new MixerCommand(new MixerFunction(187, 1)));

            sourcePhaseIndexes.Add(stereo5, new MixerCommand(new MixerFunction(160, 1), new MixerFunction(161, 1)));
            sourcePhaseIndexes.Add(telco4, new MixerCommand(new MixerFunction(160, 1)));
            sourcePhaseIndexes.Add(telco5, new MixerCommand(new MixerFunction(161, 1)));

            sourcePhaseIndexes.Add(stereo6, new MixerCommand(new MixerFunction(150, 1), new MixerFunction(151, 1)));
            sourcePhaseIndexes.Add(stereo7, new MixerCommand(new MixerFunction(69, 1), new MixerFunction(70, 1)));
            sourcePhaseIndexes.Add(usb1, new MixerCommand(new MixerFunction(130, 1), new MixerFunction(131, 1)));
            sourcePhaseIndexes.Add(usb2, new MixerCommand(new MixerFunction(140, 1), new MixerFunction(141, 1)));
            sourcePhaseIndexes.Add(aux_in, new MixerCommand(new MixerFunction(27, 1), new MixerFunction(28, 1)));
            sourcePhaseIndexes.Add(digital, new MixerCommand(new MixerFunction(47, 1), new MixerFunction(48, 1)));
            sourcePhaseIndexes.Add(a20AnalogIn_dante1, new MixerCommand(new MixerFunction(59, 1), new MixerFunction(60, 1)));
            // DANTE 2 uses AUX IN's phase pair 27/28.
            sourcePhaseIndexes.Add(aux_in_dante2, new MixerCommand(new MixerFunction(27, 1), new MixerFunction(28, 1)));
            sourcePhaseIndexes.Add(a20i2sIn, new MixerCommand(new MixerFunction(37, 1), new MixerFunction(38, 1)));


        // Each source has post-gain and pre-gain meters with separate left and right ids. For the
        // mics both channels get the same id, and the pre-gain id is the post-gain id plus 48: MIC
        // 1 uses 1 and 49, MIC 5 uses 5 and 53.
        mic1.VuMeterPostGain.EngineIdL = 1;
        mic1.VuMeterPostGain.EngineIdR = 1;
        mic1.VuMeterPreGain.EngineIdL = 49;
        mic1.VuMeterPreGain.EngineIdR = 49;

        mic2.VuMeterPostGain.EngineIdL = 2;
        mic2.VuMeterPostGain.EngineIdR = 2;
        mic2.VuMeterPreGain.EngineIdL = 50;
        mic2.VuMeterPreGain.EngineIdR = 50;

        mic3.VuMeterPostGain.EngineIdL = 3;
        mic3.VuMeterPostGain.EngineIdR = 3;
        mic3.VuMeterPreGain.EngineIdL = 51;
        mic3.VuMeterPreGain.EngineIdR = 51;

        mic4.VuMeterPostGain.EngineIdL = 4;
        mic4.VuMeterPostGain.EngineIdR = 4;
        mic4.VuMeterPreGain.EngineIdL = 52;
        mic4.VuMeterPreGain.EngineIdR = 52;

        mic5.VuMeterPostGain.EngineIdL = 5;
        mic5.VuMeterPostGain.EngineIdR = 5;
        mic5.VuMeterPreGain.EngineIdL = 53;
        mic5.VuMeterPreGain.EngineIdR = 53;

        // TELCO 1 gets MIC 5's meter ids, 5 and 53.
        telco1.VuMeterPostGain.EngineIdL = 5;
        telco1.VuMeterPostGain.EngineIdR = 5;
        telco1.VuMeterPreGain.EngineIdL = 53;
        telco1.VuMeterPreGain.EngineIdR = 53;


        // Each mono pair's ids are held in locals so the stereo input can reuse them. The pre-gain
        // ids here are the post-gain ids plus 28 (34 to 62, 35 to 63).
        int mono1_L = 34;
        int mono1_L_pre = 62;
        int mono2_R = 35;
        int mono2_R_pre = 63;

        // A mono input shows one channel, so its L and R ids are the same number.
        mono1.VuMeterPostGain.EngineIdL = mono1_L;
        mono1.VuMeterPostGain.EngineIdR = mono1_L;
        mono1.VuMeterPreGain.EngineIdL = mono1_L_pre;
        mono1.VuMeterPreGain.EngineIdR = mono1_L_pre;

        mono2.VuMeterPostGain.EngineIdL = mono2_R;
        mono2.VuMeterPostGain.EngineIdR = mono2_R;
        mono2.VuMeterPreGain.EngineIdL = mono2_R_pre;
        mono2.VuMeterPreGain.EngineIdR = mono2_R_pre;

        // STEREO 1 reuses the MONO 1 and MONO 2 ids, taking its R id from MONO 1's local and its L
        // id from MONO 2's.
        stereo1.VuMeterPostGain.EngineIdR = mono1_L; //34
        stereo1.VuMeterPostGain.EngineIdL = mono2_R; //35
        stereo1.VuMeterPreGain.EngineIdR = mono1_L_pre; //62
        stereo1.VuMeterPreGain.EngineIdL = mono2_R_pre; //63


        // MONO 3/4 and MONO 5/6 follow the same scheme at 36/37 and 38/39, with pre-gain 64 to 67,
        // and STEREO 2 and 3 reuse them in the same way.
        int mono3_L = 36;
        int mono3_L_pre = 64;
        int mono4_R = 37;
        int mono4_R_pre = 65;

        mono3.VuMeterPostGain.EngineIdL = mono3_L;
        mono3.VuMeterPostGain.EngineIdR = mono3_L;
        mono3.VuMeterPreGain.EngineIdL = mono3_L_pre;
        mono3.VuMeterPreGain.EngineIdR = mono3_L_pre;

        mono4.VuMeterPostGain.EngineIdL = mono4_R;
        mono4.VuMeterPostGain.EngineIdR = mono4_R;
        mono4.VuMeterPreGain.EngineIdL = mono4_R_pre;
        mono4.VuMeterPreGain.EngineIdR = mono4_R_pre;

        stereo2.VuMeterPostGain.EngineIdR = mono3_L;
        stereo2.VuMeterPostGain.EngineIdL = mono4_R;
        stereo2.VuMeterPreGain.EngineIdR = mono3_L_pre;
        stereo2.VuMeterPreGain.EngineIdL = mono4_R_pre;

        int mono5_L = 38;
        int mono5_L_pre = 66;
        int mono6_R = 39;
        int mono6_R_pre = 67;

        mono5.VuMeterPostGain.EngineIdL = mono5_L;
        mono5.VuMeterPostGain.EngineIdR = mono5_L;
        mono5.VuMeterPreGain.EngineIdL = mono5_L_pre;
        mono5.VuMeterPreGain.EngineIdR = mono5_L_pre;

        mono6.VuMeterPostGain.EngineIdL = mono6_R;
        mono6.VuMeterPostGain.EngineIdR = mono6_R;
        mono6.VuMeterPreGain.EngineIdL = mono6_R_pre;
        mono6.VuMeterPreGain.EngineIdR = mono6_R_pre;

        stereo3.VuMeterPostGain.EngineIdR = mono5_L;
        stereo3.VuMeterPostGain.EngineIdL = mono6_R;
        stereo3.VuMeterPreGain.EngineIdR = mono5_L_pre;
        stereo3.VuMeterPreGain.EngineIdL = mono6_R_pre;

        // TELCO 2 to 5 use post-gain ids 6, 7, 10 and 11 and pre-gain ids 54 to 57. STEREO 4 and
        // STEREO 5 reuse them.
        int telco2_L = 6;
        int telco2_L_pre = 54;
        int telco3_R = 7;
        int telco3_R_pre = 55;

        telco2.VuMeterPostGain.EngineIdL = telco2_L;
        telco2.VuMeterPostGain.EngineIdR = telco2_L;
        telco2.VuMeterPreGain.EngineIdL = telco2_L_pre;
        telco2.VuMeterPreGain.EngineIdR = telco2_L_pre;

        telco3.VuMeterPostGain.EngineIdL = telco3_R;
        telco3.VuMeterPostGain.EngineIdR = telco3_R;
        telco3.VuMeterPreGain.EngineIdL = telco3_R_pre;
        telco3.VuMeterPreGain.EngineIdR = telco3_R_pre;

        // STEREO 4 takes L from TELCO 2 and R from TELCO 3, and STEREO 5 does the same with TELCO
        // 4 and TELCO 5.
        stereo4.VuMeterPostGain.EngineIdL = telco2_L;
        stereo4.VuMeterPostGain.EngineIdR = telco3_R;
        stereo4.VuMeterPreGain.EngineIdL = telco2_L_pre;
        stereo4.VuMeterPreGain.EngineIdR = telco3_R_pre;

        int telco4_L = 10;
        int telco4_L_pre = 56;
        int telco5_R = 11;
        int telco5_R_pre = 57;

        telco4.VuMeterPostGain.EngineIdL = telco4_L;
        telco4.VuMeterPostGain.EngineIdR = telco4_L;
        telco4.VuMeterPreGain.EngineIdL = telco4_L_pre;
        telco4.VuMeterPreGain.EngineIdR = telco4_L_pre;

        telco5.VuMeterPostGain.EngineIdL = telco5_R;
        telco5.VuMeterPostGain.EngineIdR = telco5_R;
        telco5.VuMeterPreGain.EngineIdL = telco5_R_pre;
        telco5.VuMeterPreGain.EngineIdR = telco5_R_pre;

        stereo5.VuMeterPostGain.EngineIdL = telco4_L;
        stereo5.VuMeterPostGain.EngineIdR = telco5_R;
        stereo5.VuMeterPreGain.EngineIdL = telco4_L_pre;
        stereo5.VuMeterPreGain.EngineIdR = telco5_R_pre;

        // STEREO 6 and 7 have their own consecutive ids: 14 to 17 post-gain and 58 to 61 pre-gain.
        stereo6.VuMeterPostGain.EngineIdL = 14;
        stereo6.VuMeterPostGain.EngineIdR = 15;
        stereo6.VuMeterPreGain.EngineIdL = 58;
        stereo6.VuMeterPreGain.EngineIdR = 59;

        stereo7.VuMeterPostGain.EngineIdL = 16;
        stereo7.VuMeterPostGain.EngineIdR = 17;
        stereo7.VuMeterPreGain.EngineIdL = 60;
        stereo7.VuMeterPreGain.EngineIdR = 61;

        aux_in.VuMeterPostGain.EngineIdL = 40;
        aux_in.VuMeterPostGain.EngineIdR = 41;
        aux_in.VuMeterPreGain.EngineIdL = 68;
        aux_in.VuMeterPreGain.EngineIdR = 69;

        digital.VuMeterPostGain.EngineIdL = 18;
        digital.VuMeterPostGain.EngineIdR = 19;
        digital.VuMeterPreGain.EngineIdL = 72;
        digital.VuMeterPreGain.EngineIdR = 73;

        a20AnalogIn_dante1.VuMeterPostGain.EngineIdL = 44;
        a20AnalogIn_dante1.VuMeterPostGain.EngineIdR = 45;
        a20AnalogIn_dante1.VuMeterPreGain.EngineIdL = 74;
        a20AnalogIn_dante1.VuMeterPreGain.EngineIdR = 75;

        // DANTE 2 repeats AUX IN's meter ids, 40/41 and 68/69.
        aux_in_dante2.VuMeterPostGain.EngineIdL = 40;
        aux_in_dante2.VuMeterPostGain.EngineIdR = 41;
        aux_in_dante2.VuMeterPreGain.EngineIdL = 68;
        aux_in_dante2.VuMeterPreGain.EngineIdR = 69;

        bluetooth.VuMeterPostGain.EngineIdL = 46;
        bluetooth.VuMeterPostGain.EngineIdR = 47;
        bluetooth.VuMeterPreGain.EngineIdL = 76;
        bluetooth.VuMeterPreGain.EngineIdR = 77;

        // TELEPHONE shows one channel: 48 post-gain and 78 pre-gain on both sides.
        telephone.VuMeterPostGain.EngineIdL = 48;
        telephone.VuMeterPostGain.EngineIdR = 48;
        telephone.VuMeterPreGain.EngineIdL = 78;
        telephone.VuMeterPreGain.EngineIdR = 78;

        usb1.VuMeterPostGain.EngineIdL = 22;
        usb1.VuMeterPostGain.EngineIdR = 23;
        usb1.VuMeterPreGain.EngineIdL = 79;
        usb1.VuMeterPreGain.EngineIdR = 80;

        usb2.VuMeterPostGain.EngineIdL = 24;
        usb2.VuMeterPostGain.EngineIdR = 25;
        usb2.VuMeterPreGain.EngineIdL = 81;
        usb2.VuMeterPreGain.EngineIdR = 82;

        // emptySource and the tone generator get id 0 for both post-gain channels. No pre-gain ids
        // are set for them here.
        emptySource.VuMeterPostGain.EngineIdL = 0;
        emptySource.VuMeterPostGain.EngineIdR = 0;

        ToneGenerator.VuMeterPostGain.EngineIdL = 0;
        ToneGenerator.VuMeterPostGain.EngineIdR = 0;

        // Bus meters get post-gain ids only: PGM 26/27, AUX1 28/29, AUX2 30/31, SUB 32/33, PFL
        // 83/84.
        pgm.VuMeterPostGain.EngineIdL = 26;
        pgm.VuMeterPostGain.EngineIdR = 27;
        aux1.VuMeterPostGain.EngineIdL = 28;
        aux1.VuMeterPostGain.EngineIdR = 29;
        aux2.VuMeterPostGain.EngineIdL = 30;
        aux2.VuMeterPostGain.EngineIdR = 31;
        sub.VuMeterPostGain.EngineIdL = 32;
        sub.VuMeterPostGain.EngineIdR = 33;
        pfl.VuMeterPostGain.EngineIdL = 83;
        pfl.VuMeterPostGain.EngineIdR = 84;

            // Every source created in this method has an entry here, including a20i2sIn. The mics
            // share -0.4, and the mono, stereo and TELCO 2 to 5 inputs share 0.3.
            OffsetManager.SourceGainOffsets.Add(mic1, -0.4);
            OffsetManager.SourceGainOffsets.Add(mic2, -0.4);
            OffsetManager.SourceGainOffsets.Add(mic3, -0.4);
            OffsetManager.SourceGainOffsets.Add(mic4, -0.4);
            OffsetManager.SourceGainOffsets.Add(mic5, -0.4);
            OffsetManager.SourceGainOffsets.Add(mono1, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono2, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono3, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono4, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono5, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono6, 0.3);
            // TELCO 1 gets -1.8, while MIC 5, whose other numbers it shares, gets -0.4.
            OffsetManager.SourceGainOffsets.Add(telco1, -1.8);
            OffsetManager.SourceGainOffsets.Add(telco2, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco3, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco4, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco5, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo1, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo2, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo3, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo4, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo5, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo6, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo7, 0.3);
            // USB, AUX IN and the tone generator take the larger negative values. TELEPHONE has
            // the largest positive one (6.5), and BT and a20i2sIn are 0.0.
            OffsetManager.SourceGainOffsets.Add(usb1, -3.9);
            OffsetManager.SourceGainOffsets.Add(usb2, -3.9);
            OffsetManager.SourceGainOffsets.Add(aux_in, -6.6);
            OffsetManager.SourceGainOffsets.Add(telephone, 6.5);
            OffsetManager.SourceGainOffsets.Add(bluetooth, 0.0);
            OffsetManager.SourceGainOffsets.Add(digital, -0.5);
            OffsetManager.SourceGainOffsets.Add(a20AnalogIn_dante1, 2.4);
            OffsetManager.SourceGainOffsets.Add(aux_in_dante2, 2.5);
            OffsetManager.SourceGainOffsets.Add(a20i2sIn, 0.0);
            OffsetManager.SourceGainOffsets.Add(ToneGenerator, -19.0);


            // OutGainOffsets mixes N-1 buses, record buses, outputs, the PFL bus and the USB
            // monitor buses as keys. Only N-1 buses 1 to 4 have entries, and among them N-1 BT
            // (bus 3) has -32.0. outDigital's 18.5 is the largest value.
            OffsetManager.OutGainOffsets.Add(busNMinusOneBus2, -0.5);
            OffsetManager.OutGainOffsets.Add(busNMinusOneBus1, -2.3);
            OffsetManager.OutGainOffsets.Add(busNMinusOneBus3, -32.0);
            OffsetManager.OutGainOffsets.Add(busNMinusOneBus4, 0.0);
            OffsetManager.OutGainOffsets.Add(BusRec1, 0.4);
            OffsetManager.OutGainOffsets.Add(BusRec2, 0.6);
            OffsetManager.OutGainOffsets.Add(outDigital, 18.5);
            OffsetManager.OutGainOffsets.Add(outSub, 0.3);
            OffsetManager.OutGainOffsets.Add(outAux1, 0.0);
            // PFL is reached through BusPfl, which was assigned right after the summing buses were
            // listed.
            OffsetManager.OutGainOffsets.Add(BusPfl, 0.3);
            OffsetManager.OutGainOffsets.Add(monitorUsb1, 4.9);  
            OffsetManager.OutGainOffsets.Add(monitorUsb2, 4.9);

        // Sources are reported last, once every table, meter id and offset for them exists.
        observer.SourcesListUpdate(AvailableSources);
            // Start receives null, and it is called only after the observer has both the output
            // and the source lists.
            Start(null);
        }
    }
}
