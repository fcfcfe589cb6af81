/*
 * Builds the whole routing model of the TaltavioDSPEngine1000D inside Initialize. It creates every
 * input source, mix bus, N-1 bus, selection bus, monitoring bus and output, then fills the
 * engine's lookup tables that pair each model object with the MixerFunction numbers for the DSP.
 * The steps run in a fixed order because later steps read what earlier ones built: the automix
 * source takes the five mic objects, the EXT bus reuses rows of the A20 N-1 matrix, and every
 * table keys on objects that already exist. All results go into inherited collections,
 * dictionaries and OffsetManager, which this method only fills. The observer is told about outputs
 * and then sources, and only after everything is registered does the method call Start and send
 * one input-pad command.
 */
using OxygenEngine.Plugins.Engine.Interfaces;
using System;
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Outputs;
using System.Collections.Generic;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Plugins.Display;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine1000D : AbstractTaltavioDSPEngine, IAutomixEngine
    {
        /// <summary>
        /// Called with the sample frequency, channel count, observer and settings, all passed
        /// straight to the base class; this override adds no checks of its own. Every table here is
        /// filled with Add rather than an indexer, so the method assumes it starts from tables that
        /// do not yet hold these keys. The observer parameter is used directly for
        /// OutputsListUpdate and SourcesListUpdate, so a null observer would end the method with a
        /// NullReferenceException partway through.
        /// </summary>
        public override void Initialize(int frequency, int channels, IEngineObserver observer, EngineSettings settings)
        {
            // Runs first so that the base class has done its setup before this method fills
            // anything. The collections and dictionaries used below (AvailableSources,
            // AvailableBuses, the index tables, OffsetManager) and emptySource are not created in
            // this method, so they must already exist when it continues.
            base.Initialize(frequency, channels, observer, settings);

            //Sorgenti (microfoni)

            this.mic1 = new SourceMicrophone("MIC 1")
            {
                PrivateMic = true,
                OnairLight = StudioControlRoomValue.cr,
                TbMic = MicTBModeValue.on_cr_to_st,
                Preamp = new RangeValue()
                {
                    MinValue = 9.0,
                    MaxValue = 66.0,
                    Step = 3.0,
                    SavedValue = 42.0,
                    InstantValue = 42.0,
                }
            };

            // MIC 2 and MIC 3 copy MIC 1's preamp range, but they are SourceMicGPI objects, do not
            // set PrivateMic or TbMic, and use the st on-air light instead of cr. Each mic gets
            // its own new RangeValue, so changing one preamp does not move the others. With
            // MinValue 9, MaxValue 66 and Step 3 the range has (66 − 9) / 3 + 1 = 20 positions.
            // The default 42 sits (42 − 9) / 3 = 11 steps above the minimum, and SavedValue and
            // InstantValue start equal.
            this.mic2 = new SourceMicGPI("MIC 2")
            {
                OnairLight = StudioControlRoomValue.st,
                Preamp = new RangeValue()
                {
                    MinValue = 9.0,
                    MaxValue = 66.0,
                    Step = 3.0,
                    SavedValue = 42.0,
                    InstantValue = 42.0,
                }
            };

            this.mic3 = new SourceMicGPI("MIC 3")
            {
                OnairLight = StudioControlRoomValue.st,
                Preamp = new RangeValue()
                {
                    MinValue = 9.0,
                    MaxValue = 66.0,
                    Step = 3.0,
                    SavedValue = 42.0,
                    InstantValue = 42.0,
                }
            };

            // MIC 4 and MIC 5 are SourceMonoGPI1k objects with no Preamp set here. In the gain,
            // EQ, compressor, phase and meter tables below they do not get functions of their own.
            // MIC 5 uses exactly the entries of MONO 1 and TELCO 2, and MIC 4 those of MONO 2 and
            // TELCO 3. For example, all three of MIC 5, MONO 1 and TELCO 2 have gain (187, 1), EQ
            // 176, compressor 177 and phase 175.
            this.mic4 = new SourceMonoGPI1k("MIC 4") { OnairLight = StudioControlRoomValue.st };

            // Although MIC 5 is created after MIC 4, it takes slot 4 and MIC 4 slot 5 in the
            // automix, expander and talkback tables below. For example, automix input (104, 4) is
            // MIC 5 and (104, 5) is MIC 4. Likewise talkback control-room (8, 4) is MIC 5 and (8,
            // 5) is MIC 4, and expander 102 belongs to MIC 5 and 103 to MIC 4.
            this.mic5 = new SourceMonoGPI1k("MIC 5") { OnairLight = StudioControlRoomValue.st };

            // The automix source receives a new list holding the values that mic1 to mic5 have at
            // this moment, so those five fields must be assigned before this line; a field still
            // null would go into the list as null. Besides its own automix-slot entries for the
            // five mics, the automix source has a gain entry (105, 1), a compressor entry (97, 1)
            // and its own main-matrix columns (17 on PGM), but no EQ entry in this method.
            this.micAutoMix = new SourceMicAutoMix("MIC AUTOMIX", new List<ISourceAutoMixInput>() { this.mic1, this.mic2, this.mic3, this.mic4, this.mic5 })
            {
                OnairLight = StudioControlRoomValue.st
            };

            // The six mono inputs alternate only_left and only_right, and each lines up with one
            // half of a stereo source built on the same mixer channels. MONO 1 and MONO 2 use the
            // two EQ functions of STEREO 1 (176 and 182), MONO 3 and MONO 4 those of STEREO 2 (13
            // and 18), and MONO 5 and MONO 6 those of STEREO 3 (2 and 7). In every case the
            // only_left source matches the first function of the pair.
            this.mono1 = new SourceMicMono("MONO 1") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono2 = new SourceMicMono("MONO 2") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono3 = new SourceMicMono("MONO 3") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono4 = new SourceMicMono("MONO 4") { MonoMode = MonoSingleChannelMode.only_right };
            this.mono5 = new SourceMicMono("MONO 5") { MonoMode = MonoSingleChannelMode.only_left };
            this.mono6 = new SourceMicMono("MONO 6") { MonoMode = MonoSingleChannelMode.only_right };

            // STEREO 1 to STEREO 3 are built on the channel pairs of the mono sources above, so
            // they share those sources' functions. STEREO 4 stands alone. Its gain evaluator base
            // 191, EQ functions 190 and 198, and phase functions 188 and 189 are used by no other
            // source in this method.
            this.stereo1 = new SourceStereo("STEREO 1");
            this.stereo2 = new SourceStereo("STEREO 2");
            this.stereo3 = new SourceStereo("STEREO 3");
            this.stereo4 = new SourceStereo("STEREO 4");

            // The five telco sources fall into three groups in the tables below. TELCO 1 has its
            // own gain 91, EQ 92 and phase 90. TELCO 2 and TELCO 3 share the STEREO 1 channel
            // halves with MONO 1 and MONO 2. TELCO 4 and TELCO 5 share gain function 165, with
            // parameters 1 and 4. Their EQ functions (164, 172) and phase functions (162, 163)
            // together make up DANTE 1's two-function entries.
            this.telco1 = new SourceTelco("TELCO 1");
            this.telco2 = new SourceTelco("TELCO 2");
            this.telco3 = new SourceTelco("TELCO 3");
            this.telco4 = new SourceTelco("TELCO 4");
            this.telco5 = new SourceTelco("TELCO 5");

            // TELEPHONE and BT each use their own functions. The telephone has gain 85 and EQ 86,
            // and uses the same meter id on both sides. BT has a two-function gain command on
            // parameters 1 and 4 of function 77, EQ 76, and separate left and right meter ids.
            // Neither source appears in the phase table, and neither is among the sources that the
            // loop below gives compressor settings.
            this.telephone = new SourceTelephone("TELEPHONE");
            this.bluetooth = new SourceBluetooth("BT");

            // USB 1 and USB 2 are paired with DANTE 7 and DANTE 8 throughout the tables below.
            // DANTE 7 has the same gain evaluator base (135), EQ function (134), phase pair (132,
            // 133) and main-matrix columns (12 on PGM) as USB 1. DANTE 8 does the same with USB 2
            // (145, 144, 142 and 143, column 13 on PGM).
            this.usb1 = new SourceUsb("USB 1") { Guid = "USB1" };
            this.usb2 = new SourceUsb("USB 2") { Guid = "USB2" };

            //Gen di tono
            this.ToneGenerator = new SourceToneGenerator("TONE GEN.")
            {
                ConnectionState = SourceConnectionState.online,
            };

            //Dante
            this.dante1 = new SourceDante("DANTE 1") { Name = "DANTE ST 1-2" };
            // Each DANTE source is constructed with one label and then given a Name in the object
            // initializer. The initializer runs after the constructor, so Name ends up as the
            // channel-pair text such as DANTE ST 3-4, whatever the constructor did with its own
            // argument.
            this.dante2 = new SourceDante("DANTE 2") { Name = "DANTE ST 3-4" };
            this.dante3 = new SourceDante("DANTE 3") { Name = "DANTE ST 5-6" };
            this.dante4 = new SourceDante("DANTE 4") { Name = "DANTE ST 7-8" };
            this.dante5 = new SourceDante("DANTE 5") { Name = "DANTE ST 9-10" };
            this.dante6 = new SourceDante("DANTE 6") { Name = "DANTE ST 11-12" };
            this.dante7 = new SourceDante("DANTE 7") { Name = "DANTE ST 13-14" };
            this.dante8 = new SourceDante("DANTE 8") { Name = "DANTE ST 15-16" };

            //Aggiunta delle sorgenti
            this.AvailableSources.Add(mic1);
            // This block adds 34 sources to AvailableSources in a fixed order: the five mics, the
            // automix, MONO 1–6, STEREO 1–4, TELCO 1–5, TELEPHONE, BT, USB 1–2, DANTE 1–8, and
            // finally the tone generator. The tone generator comes last even though it was created
            // before the Dante sources. The EQ and compressor loop below visits the list in this
            // order.
            this.AvailableSources.Add(mic2);
            this.AvailableSources.Add(mic3);
            this.AvailableSources.Add(mic4);
            this.AvailableSources.Add(mic5);
            this.AvailableSources.Add(micAutoMix);
            this.AvailableSources.Add(mono1);
            this.AvailableSources.Add(mono2);
            this.AvailableSources.Add(mono3);
            this.AvailableSources.Add(mono4);
            this.AvailableSources.Add(mono5);
            this.AvailableSources.Add(mono6);
            this.AvailableSources.Add(stereo1);
            this.AvailableSources.Add(stereo2);
            this.AvailableSources.Add(stereo3);
            this.AvailableSources.Add(stereo4);
            this.AvailableSources.Add(telco1);
            this.AvailableSources.Add(telco2);
            this.AvailableSources.Add(telco3);
            this.AvailableSources.Add(telco4);
            this.AvailableSources.Add(telco5);
            this.AvailableSources.Add(telephone);
            this.AvailableSources.Add(bluetooth);
            this.AvailableSources.Add(usb1);
            this.AvailableSources.Add(usb2);
            this.AvailableSources.Add(dante1);
            this.AvailableSources.Add(dante2);
            this.AvailableSources.Add(dante3);
            this.AvailableSources.Add(dante4);
            this.AvailableSources.Add(dante5);
            this.AvailableSources.Add(dante6);
            this.AvailableSources.Add(dante7);
            this.AvailableSources.Add(dante8);
            this.AvailableSources.Add(ToneGenerator);

            //Eq compressore
            foreach (Source s in AvailableSources)
            {
                // SourceEmpty entries are skipped, so they get neither compressor nor EQ settings;
                // every other entry in AvailableSources is handled by the two lines below.
                if (s is SourceEmpty) continue;

                // The condition gives compressor settings when s is MONO 1, MONO 2, MIC 1, MIC 2,
                // MIC 3 or MIC 4, or when s is MIC 5. Negating the chain of != tests turns it into
                // "equal to one of these six", and the || adds MIC 5. That makes seven of the
                // sources added above. For example, STEREO 1 fails every equality and is not MIC
                // 5, so its Compressor is left as it was. MONO 2 makes one != false, so it gets
                // settings from CompressorFactory.
                if (!(s != mono1 && s != mono2 && s != mic1 && s != mic2 && s != mic3 && s != mic4) || s == mic5) s.Compressor = CompressorFactory.CreateCompressorSettings(s);
                // Every source that is not a SourceEmpty gets a fresh EqSettings built from the
                // source itself, including the automix, the tone generator and all Dante inputs,
                // whether or not it received compressor settings on the line above.
                s.Eq = new EqSettings(s);
            }

            //Matrice guadagno sorgenti
            this.sourceGainIndexes.Add(mic1, new MixerCommand(new MixerFunction(126, 1)));
            // Each MixerCommand wraps one or more MixerFunction values. In this table the first
            // number picks the channel and the second is 1 or 4. MIC 1 to MIC 3 have blocks of
            // four consecutive function numbers. For MIC 1 they are phase 125, gain 126, EQ 127
            // and compressor 128. MIC 2 uses 118 to 121, and MIC 3 uses 111 to 114.
            this.sourceGainIndexes.Add(mic2, new MixerCommand(new MixerFunction(119, 1)));
            this.sourceGainIndexes.Add(mic3, new MixerCommand(new MixerFunction(112, 1)));
            // MIC 5, MONO 1 and TELCO 2 all map to (187, 1), and MIC 4, MONO 2 and TELCO 3 all map
            // to (187, 4). STEREO 1's evaluator below is built on the same 187. A gain command for
            // any of these sources therefore targets the same mixer function number. The
            // dictionary keys are the distinct source objects, so the shared values do not clash
            // as keys.
            this.sourceGainIndexes.Add(mic5, new MixerCommand(new MixerFunction(187, 1)));
            this.sourceGainIndexes.Add(mic4, new MixerCommand(new MixerFunction(187, 4)));
            this.sourceGainIndexes.Add(micAutoMix, new MixerCommand(new MixerFunction(105, 1)));
            this.sourceGainIndexes.Add(mono1, new MixerCommand(new MixerFunction(187, 1)));
            this.sourceGainIndexes.Add(mono2, new MixerCommand(new MixerFunction(187, 4)));
            this.sourceGainIndexes.Add(telco2, new MixerCommand(new MixerFunction(187, 1)));
            this.sourceGainIndexes.Add(telco3, new MixerCommand(new MixerFunction(187, 4)));
            // MONO 3 and MONO 4 use function 22 and MONO 5 and MONO 6 use 11, matching the bases
            // of the STEREO 2 and STEREO 3 evaluators below. The same rule holds throughout this
            // table: the only_left source is on parameter 1 and the only_right one on parameter 4.
            // TELCO 4 and TELCO 5 follow it too, on function 165.
            this.sourceGainIndexes.Add(mono3, new MixerCommand(new MixerFunction(22, 1)));
            this.sourceGainIndexes.Add(mono4, new MixerCommand(new MixerFunction(22, 4)));
            this.sourceGainIndexes.Add(mono5, new MixerCommand(new MixerFunction(11, 1)));
            this.sourceGainIndexes.Add(mono6, new MixerCommand(new MixerFunction(11, 4)));
            // TELCO 1 and the telephone use single functions of their own (91 and 85). TELCO 4 and
            // TELCO 5 share 165 with DANTE 1's stereo evaluator, which is added in the next table.
            this.sourceGainIndexes.Add(telco1, new MixerCommand(new MixerFunction(91, 1)));
            this.sourceGainIndexes.Add(telco4, new MixerCommand(new MixerFunction(165, 1)));
            this.sourceGainIndexes.Add(telco5, new MixerCommand(new MixerFunction(165, 4)));
            this.sourceGainIndexes.Add(telephone, new MixerCommand(new MixerFunction(85, 1)));
            // BT and the tone generator are the only entries in this table with two functions. BT
            // writes parameters 1 and 4 of function 77, while the tone generator writes parameter
            // 1 of two separate functions, 4 and 5. In this method MixerCommand is built with one,
            // two or four functions, as the EXT entries further down show.
            this.sourceGainIndexes.Add(bluetooth, new MixerCommand(new MixerFunction(77, 1), new MixerFunction(77, 4)));
            this.sourceGainIndexes.Add(ToneGenerator, new MixerCommand(new MixerFunction(4, 1), new MixerFunction(5, 1)));

            // Stereo-capable sources use a separate table of GainMatrixEvaluator objects instead
            // of MixerCommand. Every evaluator here has the same trailing arguments 1, 3, 2, 4 and
            // differs only in its first number. That first number matches the gain function of the
            // related mono sources: 187 for STEREO 1, 22 for STEREO 2 and 11 for STEREO 3. The
            // same trailing numbers reappear in the output gain evaluators further down, there
            // with an extra OxygenProtocolCategory argument.
            this.sourceStereoGainIndexes.Add(stereo1, new GainMatrixEvaluator(187, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(stereo2, new GainMatrixEvaluator(22, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(stereo3, new GainMatrixEvaluator(11, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(stereo4, new GainMatrixEvaluator(191, 1, 3, 2, 4));
            // USB 1 and DANTE 7 both use base 135, and USB 2 and DANTE 8 both use 145, so each
            // pair holds equal evaluators under different keys. DANTE 1 uses 165, the function
            // TELCO 4 and TELCO 5 use in the gain table above.
            this.sourceStereoGainIndexes.Add(usb1, new GainMatrixEvaluator(135, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(usb2, new GainMatrixEvaluator(145, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante1, new GainMatrixEvaluator(165, 1, 3, 2, 4));
            // DANTE 2 to DANTE 6 each have a base no other source uses (155, 67, 46, 26, 36), and
            // their EQ and phase functions sit just below that base. For example, DANTE 3 has gain
            // base 67, EQ 66 and phase functions 64 and 65, and DANTE 2 has 155, 154, 152 and 153.
            this.sourceStereoGainIndexes.Add(dante2, new GainMatrixEvaluator(155, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante3, new GainMatrixEvaluator(67, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante4, new GainMatrixEvaluator(46, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante5, new GainMatrixEvaluator(26, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante6, new GainMatrixEvaluator(36, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante7, new GainMatrixEvaluator(135, 1, 3, 2, 4));
            this.sourceStereoGainIndexes.Add(dante8, new GainMatrixEvaluator(145, 1, 3, 2, 4));

            //Matrice eq sorgenti
            this.sourceEqIndexes.Add(mic1, new MixerCommand(new MixerFunction(127, 1)));
            // The EQ table shares functions the same way the gain table does. Mics and mono halves
            // on the same channel use one single function, and a stereo source lists the functions
            // of both halves, so its EQ command carries two functions. For MIC 1 to MIC 3 the EQ
            // function is the gain function plus one: 127, 120 and 113.
            this.sourceEqIndexes.Add(mic2, new MixerCommand(new MixerFunction(120, 1)));
            this.sourceEqIndexes.Add(mic3, new MixerCommand(new MixerFunction(113, 1)));
            this.sourceEqIndexes.Add(mic5, new MixerCommand(new MixerFunction(176, 1)));
            this.sourceEqIndexes.Add(mic4, new MixerCommand(new MixerFunction(182, 1)));
            this.sourceEqIndexes.Add(telco1, new MixerCommand(new MixerFunction(92, 1)));
            this.sourceEqIndexes.Add(telco4, new MixerCommand(new MixerFunction(164, 1)));
            this.sourceEqIndexes.Add(telco5, new MixerCommand(new MixerFunction(172, 1)));
            // STEREO 1's EQ command holds both 176 and 182, the numbers that MONO 1, MIC 5 and
            // TELCO 2 use alone on one side and MONO 2, MIC 4 and TELCO 3 on the other. STEREO 2
            // repeats this with 13 and 18, shared with MONO 3 and MONO 4. STEREO 3 repeats it with
            // 2 and 7, shared with MONO 5 and MONO 6.
            this.sourceEqIndexes.Add(stereo1, new MixerCommand(new MixerFunction(176, 1), new MixerFunction(182, 1)));
            this.sourceEqIndexes.Add(mono1, new MixerCommand(new MixerFunction(176, 1)));
            this.sourceEqIndexes.Add(mono2, new MixerCommand(new MixerFunction(182, 1)));
            this.sourceEqIndexes.Add(telco2, new MixerCommand(new MixerFunction(176, 1)));
            this.sourceEqIndexes.Add(telco3, new MixerCommand(new MixerFunction(182, 1)));
            this.sourceEqIndexes.Add(stereo2, new MixerCommand(new MixerFunction(13, 1), new MixerFunction(18, 1)));
            this.sourceEqIndexes.Add(mono3, new MixerCommand(new MixerFunction(13, 1)));
            this.sourceEqIndexes.Add(mono4, new MixerCommand(new MixerFunction(18, 1)));
            this.sourceEqIndexes.Add(stereo3, new MixerCommand(new MixerFunction(2, 1), new MixerFunction(7, 1)));
            this.sourceEqIndexes.Add(mono5, new MixerCommand(new MixerFunction(2, 1)));
            this.sourceEqIndexes.Add(mono6, new MixerCommand(new MixerFunction(7, 1)));
            // STEREO 4 lists its own pair 190 and 198. DANTE 1 combines TELCO 4's 164 and TELCO
            // 5's 172. DANTE 2 to DANTE 8, USB 1, USB 2, BT and the telephone each have a single
            // EQ function. DANTE 7 and DANTE 8 share 134 and 144 with USB 1 and USB 2.
            this.sourceEqIndexes.Add(stereo4, new MixerCommand(new MixerFunction(190, 1), new MixerFunction(198, 1)));
            this.sourceEqIndexes.Add(usb1, new MixerCommand(new MixerFunction(134, 1)));
            this.sourceEqIndexes.Add(usb2, new MixerCommand(new MixerFunction(144, 1)));
            this.sourceEqIndexes.Add(bluetooth, new MixerCommand(new MixerFunction(76, 1)));
            this.sourceEqIndexes.Add(telephone, new MixerCommand(new MixerFunction(86, 1)));
            this.sourceEqIndexes.Add(dante1, new MixerCommand(new MixerFunction(164, 1), new MixerFunction(172, 1)));
            this.sourceEqIndexes.Add(dante2, new MixerCommand(new MixerFunction(154, 1)));
            this.sourceEqIndexes.Add(dante3, new MixerCommand(new MixerFunction(66, 1)));
            this.sourceEqIndexes.Add(dante4, new MixerCommand(new MixerFunction(45, 1)));
            this.sourceEqIndexes.Add(dante5, new MixerCommand(new MixerFunction(25, 1)));
            this.sourceEqIndexes.Add(dante6, new MixerCommand(new MixerFunction(35, 1)));
            this.sourceEqIndexes.Add(dante7, new MixerCommand(new MixerFunction(134, 1)));
            this.sourceEqIndexes.Add(dante8, new MixerCommand(new MixerFunction(144, 1)));

            // For MIC 1 to MIC 3 the compressor function is the gain function plus two: 128, 121
            // and 114. MIC 5 and MIC 4 use 177 and 183, which are also the functions of MONO 1 and
            // TELCO 2 and of MONO 2 and TELCO 3. Each is one above the matching EQ function (176,
            // 182), and STEREO 1 lists both. TELCO 1, TELCO 4 and TELCO 5 all map to (93, 1).
            this.sourceCompressorIndexes.Add(mic1, new MixerCommand(new MixerFunction(128, 1)));
            this.sourceCompressorIndexes.Add(mic2, new MixerCommand(new MixerFunction(121, 1)));
            this.sourceCompressorIndexes.Add(mic3, new MixerCommand(new MixerFunction(114, 1)));
            this.sourceCompressorIndexes.Add(mic5, new MixerCommand(new MixerFunction(177, 1)));
            this.sourceCompressorIndexes.Add(mic4, new MixerCommand(new MixerFunction(183, 1)));
            // The automix compressor uses function 97, which does not sit next to its gain
            // function 105, unlike the consecutive phase, gain, EQ and compressor blocks of MIC 1
            // to MIC 3.
            this.sourceCompressorIndexes.Add(micAutoMix, new MixerCommand(new MixerFunction(97, 1)));
            this.sourceCompressorIndexes.Add(telco1, new MixerCommand(new MixerFunction(93, 1)));
            this.sourceCompressorIndexes.Add(telco4, new MixerCommand(new MixerFunction(93, 1)));
            this.sourceCompressorIndexes.Add(telco5, new MixerCommand(new MixerFunction(93, 1)));
            this.sourceCompressorIndexes.Add(stereo1, new MixerCommand(new MixerFunction(177, 1), new MixerFunction(183, 1)));
            this.sourceCompressorIndexes.Add(mono1, new MixerCommand(new MixerFunction(177, 1)));
            this.sourceCompressorIndexes.Add(mono2, new MixerCommand(new MixerFunction(183, 1)));
            this.sourceCompressorIndexes.Add(telco2, new MixerCommand(new MixerFunction(177, 1)));
            this.sourceCompressorIndexes.Add(telco3, new MixerCommand(new MixerFunction(183, 1)));

            // Every automix input is function 104, with the input slot as the parameter. MIC 1 to
            // MIC 3 take slots 1 to 3, MIC 5 takes slot 4 and MIC 4 takes slot 5. Only the five
            // physical mics appear in this table and in the expander table below.
            this.sourceAutomixIndexes.Add(mic1, new MixerCommand(new MixerFunction(104, 1)));
            this.sourceAutomixIndexes.Add(mic2, new MixerCommand(new MixerFunction(104, 2)));
            this.sourceAutomixIndexes.Add(mic3, new MixerCommand(new MixerFunction(104, 3)));
            this.sourceAutomixIndexes.Add(mic5, new MixerCommand(new MixerFunction(104, 4)));
            this.sourceAutomixIndexes.Add(mic4, new MixerCommand(new MixerFunction(104, 5)));

            // Each expander entry uses its own function from 99 to 103, with parameter 0, the only
            // zero parameter in this method. The order again places MIC 5 on 102 before MIC 4 on
            // 103, in step with the automix slots above.
            this.sourceAutomixExpanderIndexes.Add(mic1, new MixerCommand(new MixerFunction(99, 0)));
            this.sourceAutomixExpanderIndexes.Add(mic2, new MixerCommand(new MixerFunction(100, 0)));
            this.sourceAutomixExpanderIndexes.Add(mic3, new MixerCommand(new MixerFunction(101, 0)));
            this.sourceAutomixExpanderIndexes.Add(mic5, new MixerCommand(new MixerFunction(102, 0)));
            this.sourceAutomixExpanderIndexes.Add(mic4, new MixerCommand(new MixerFunction(103, 0)));

            //Init dei Bus            
            this.pgm = new BusSimple("PGM") { Guid = "PGM", FaderOutputMode = OutputMode.Post_fader };
            // PGM and SUB are post-fader, AUX 1 and AUX 2 are pre-fader, and PFL is pre-fader
            // always on. Each bus gets a Guid equal to its label. These five buses become the keys
            // of mainMatrixIndexes below, and each bus gets its own block of columns there.
            this.sub = new BusSimple("SUB") { Guid = "SUB", FaderOutputMode = OutputMode.Post_fader };
            this.aux1 = new BusSimple("AUX1") { Guid = "AUX1" , FaderOutputMode = OutputMode.Pre_fader };
            this.aux2 = new BusSimple("AUX2") { Guid = "AUX2" , FaderOutputMode = OutputMode.Pre_fader };
            this.pfl = new BusSimple("PFL") { Guid = "PFL", FaderOutputMode = OutputMode.Pre_fader_always_on };

            //Aggiunta dei bus
            this.AvailableBuses.Add(pgm);
            this.AvailableBuses.Add(sub);
            this.AvailableBuses.Add(aux1);
            this.AvailableBuses.Add(aux2);
            this.AvailableBuses.Add(pfl);

            // BusPfl, BusAux1 and BusAux2 are given pfl, aux1 and aux2 right after those buses
            // join AvailableBuses. The method later passes BusPfl to SetOutputGainOffset, so this
            // assignment must come before that call.
            BusPfl = pfl;
            BusAux1 = aux1;
            BusAux2 = aux2;

            //Matrice base
            this.mainMatrixIndexes.Add(pgm, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(102, 14), new MixerFunction(103, 14)) },
                { mic2, new MixerCommand(new MixerFunction(102, 15), new MixerFunction(103, 15)) },
                { mic3, new MixerCommand(new MixerFunction(102, 16), new MixerFunction(103, 16)) },
                { mic5, new MixerCommand(new MixerFunction(102, 3), new MixerFunction(103, 3)) },
                { mic4, new MixerCommand(new MixerFunction(102, 4), new MixerFunction(103, 4)) },
                { micAutoMix, new MixerCommand(new MixerFunction(102, 17), new MixerFunction(103, 17)) },
                { mono1, new MixerCommand(new MixerFunction(102, 3), new MixerFunction(103, 3)) },
                { mono2, new MixerCommand(new MixerFunction(102, 4), new MixerFunction(103, 4)) },
                { telco2, new MixerCommand(new MixerFunction(102, 3), new MixerFunction(103, 3)) },
                { telco3, new MixerCommand(new MixerFunction(102, 4), new MixerFunction(103, 4)) },
                { mono3, new MixerCommand(new MixerFunction(102, 5), new MixerFunction(103, 5)) },
                { mono4, new MixerCommand(new MixerFunction(102, 6), new MixerFunction(103, 6)) },
                { mono5, new MixerCommand(new MixerFunction(102, 7), new MixerFunction(103, 7)) },
                { mono6, new MixerCommand(new MixerFunction(102, 8), new MixerFunction(103, 8)) },
                { stereo1, new MixerCommand(new MixerFunction(102, 3), new MixerFunction(103, 4)) },
                { stereo2, new MixerCommand(new MixerFunction(102, 5), new MixerFunction(103, 6)) },
                { stereo3, new MixerCommand(new MixerFunction(102, 7), new MixerFunction(103, 8)) },
                { stereo4, new MixerCommand(new MixerFunction(102, 9), new MixerFunction(103, 9)) },
                { usb1, new MixerCommand(new MixerFunction(102, 12), new MixerFunction(103, 12)) },
                { usb2, new MixerCommand(new MixerFunction(102, 13), new MixerFunction(103, 13)) },
                { telephone, new MixerCommand(new MixerFunction(102, 19), new MixerFunction(103, 19)) },
                { bluetooth, new MixerCommand(new MixerFunction(102, 20), new MixerFunction(103, 20)) },
                { telco1, new MixerCommand(new MixerFunction(102, 18), new MixerFunction(103, 18)) },
                { telco4, new MixerCommand(new MixerFunction(102, 10), new MixerFunction(103, 27)) },
                { telco5, new MixerCommand(new MixerFunction(102, 27), new MixerFunction(103, 10)) },
                { dante1, new MixerCommand(new MixerFunction(102, 10), new MixerFunction(103, 10)) },
                { dante2, new MixerCommand(new MixerFunction(102, 11), new MixerFunction(103, 11)) },
                { dante3, new MixerCommand(new MixerFunction(102, 21), new MixerFunction(103, 21)) },
                { dante4, new MixerCommand(new MixerFunction(102, 25), new MixerFunction(103, 25)) },
                { dante5, new MixerCommand(new MixerFunction(102, 23), new MixerFunction(103, 23)) },
                { dante6, new MixerCommand(new MixerFunction(102, 24), new MixerFunction(103, 24)) },
                { dante7, new MixerCommand(new MixerFunction(102, 12), new MixerFunction(103, 12)) },
                { dante8, new MixerCommand(new MixerFunction(102, 13), new MixerFunction(103, 13)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(102, 29), new MixerFunction(103, 29)) }
            });
            // Each main-matrix entry sends two functions, 102 and 103. Mono sources use the same
            // column for both. STEREO 1 to STEREO 3 use two adjacent columns: 102 takes the column
            // of their only_left mono half and 103 that of the only_right half. Columns repeat
            // with a stride of 28 from bus to bus. MIC 1 is 14 on PGM, 42 on SUB, 70 on AUX 1, 98
            // on AUX 2 and 126 on PFL, and the tone generator is 29, 57, 85, 113 and 141.
            this.mainMatrixIndexes.Add(sub, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(102, 42), new MixerFunction(103, 42)) },
                { mic2, new MixerCommand(new MixerFunction(102, 43), new MixerFunction(103, 43)) },
                { mic3, new MixerCommand(new MixerFunction(102, 44), new MixerFunction(103, 44)) },
                { mic5, new MixerCommand(new MixerFunction(102, 31), new MixerFunction(103, 31)) },
                { mic4, new MixerCommand(new MixerFunction(102, 32), new MixerFunction(103, 32)) },
                { micAutoMix, new MixerCommand(new MixerFunction(102, 45), new MixerFunction(103, 45)) },
                { mono1, new MixerCommand(new MixerFunction(102, 31), new MixerFunction(103, 31)) },
                { mono2, new MixerCommand(new MixerFunction(102, 32), new MixerFunction(103, 32)) },
                { telco2, new MixerCommand(new MixerFunction(102, 31), new MixerFunction(103, 31)) },
                { telco3, new MixerCommand(new MixerFunction(102, 32), new MixerFunction(103, 32)) },
                { mono3, new MixerCommand(new MixerFunction(102, 33), new MixerFunction(103, 33)) },
                { mono4, new MixerCommand(new MixerFunction(102, 34), new MixerFunction(103, 34)) },
                { mono5, new MixerCommand(new MixerFunction(102, 35), new MixerFunction(103, 35)) },
                { mono6, new MixerCommand(new MixerFunction(102, 36), new MixerFunction(103, 36)) },
                { stereo1, new MixerCommand(new MixerFunction(102, 31), new MixerFunction(103, 32)) },
                { stereo2, new MixerCommand(new MixerFunction(102, 33), new MixerFunction(103, 34)) },
                { stereo3, new MixerCommand(new MixerFunction(102, 35), new MixerFunction(103, 36)) },
                { stereo4, new MixerCommand(new MixerFunction(102, 37), new MixerFunction(103, 37)) },
                { usb1, new MixerCommand(new MixerFunction(102, 40), new MixerFunction(103, 40)) },
                { usb2, new MixerCommand(new MixerFunction(102, 41), new MixerFunction(103, 41)) },
                { telephone, new MixerCommand(new MixerFunction(102, 47), new MixerFunction(103, 47)) },
                { bluetooth, new MixerCommand(new MixerFunction(102, 48), new MixerFunction(103, 48)) },
                { telco1, new MixerCommand(new MixerFunction(102, 46), new MixerFunction(103, 46)) },
                { telco4, new MixerCommand(new MixerFunction(102, 38), new MixerFunction(103, 55)) },
                { telco5, new MixerCommand(new MixerFunction(102, 55), new MixerFunction(103, 38)) },
                { dante1, new MixerCommand(new MixerFunction(102, 38), new MixerFunction(103, 38)) },
                { dante2, new MixerCommand(new MixerFunction(102, 39), new MixerFunction(103, 39)) },
                { dante3, new MixerCommand(new MixerFunction(102, 49), new MixerFunction(103, 49)) },
                { dante4, new MixerCommand(new MixerFunction(102, 53), new MixerFunction(103, 53)) },
                { dante5, new MixerCommand(new MixerFunction(102, 51), new MixerFunction(103, 51)) },
                { dante6, new MixerCommand(new MixerFunction(102, 52), new MixerFunction(103, 52)) },
                { dante7, new MixerCommand(new MixerFunction(102, 40), new MixerFunction(103, 40)) },
                { dante8, new MixerCommand(new MixerFunction(102, 41), new MixerFunction(103, 41)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(102, 57), new MixerFunction(103, 57)) }
            });
            // Sources that share mixer channels share columns too. On AUX 1, column 59 is used by
            // MIC 5, MONO 1, TELCO 2 and STEREO 1's 102 function. Column 60 is used by MIC 4, MONO
            // 2, TELCO 3 and STEREO 1's 103 function. Among the STEREO sources, only STEREO 4 uses
            // one column (65) for both functions, as the Dante sources do.
            this.mainMatrixIndexes.Add(aux1, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(102, 70), new MixerFunction(103, 70)) },
                { mic2, new MixerCommand(new MixerFunction(102, 71), new MixerFunction(103, 71)) },
                { mic3, new MixerCommand(new MixerFunction(102, 72), new MixerFunction(103, 72)) },
                { mic5, new MixerCommand(new MixerFunction(102, 59), new MixerFunction(103, 59)) },
                { mic4, new MixerCommand(new MixerFunction(102, 60), new MixerFunction(103, 60)) },
                { micAutoMix, new MixerCommand(new MixerFunction(102, 73), new MixerFunction(103, 73)) },
                { mono1, new MixerCommand(new MixerFunction(102, 59), new MixerFunction(103, 59)) },
                { mono2, new MixerCommand(new MixerFunction(102, 60), new MixerFunction(103, 60)) },
                { telco2, new MixerCommand(new MixerFunction(102, 59), new MixerFunction(103, 59)) },
                { telco3, new MixerCommand(new MixerFunction(102, 60), new MixerFunction(103, 60)) },
                { mono3, new MixerCommand(new MixerFunction(102, 61), new MixerFunction(103, 61)) },
                { mono4, new MixerCommand(new MixerFunction(102, 62), new MixerFunction(103, 62)) },
                { mono5, new MixerCommand(new MixerFunction(102, 63), new MixerFunction(103, 63)) },
                { mono6, new MixerCommand(new MixerFunction(102, 64), new MixerFunction(103, 64)) },
                { stereo1, new MixerCommand(new MixerFunction(102, 59), new MixerFunction(103, 60)) },
                { stereo2, new MixerCommand(new MixerFunction(102, 61), new MixerFunction(103, 62)) },
                { stereo3, new MixerCommand(new MixerFunction(102, 63), new MixerFunction(103, 64)) },
                { stereo4, new MixerCommand(new MixerFunction(102, 65), new MixerFunction(103, 65)) },
                { usb1, new MixerCommand(new MixerFunction(102, 68), new MixerFunction(103, 68)) },
                { usb2, new MixerCommand(new MixerFunction(102, 69), new MixerFunction(103, 69)) },
                { telephone, new MixerCommand(new MixerFunction(102, 75), new MixerFunction(103, 75)) },
                { bluetooth, new MixerCommand(new MixerFunction(102, 76), new MixerFunction(103, 76)) },
                { telco1, new MixerCommand(new MixerFunction(102, 74), new MixerFunction(103, 74)) },
                { telco4, new MixerCommand(new MixerFunction(102, 66), new MixerFunction(103, 83)) },
                { telco5, new MixerCommand(new MixerFunction(102, 83), new MixerFunction(103, 66)) },
                { dante1, new MixerCommand(new MixerFunction(102, 66), new MixerFunction(103, 66)) },
                { dante2, new MixerCommand(new MixerFunction(102, 67), new MixerFunction(103, 67)) },
                { dante3, new MixerCommand(new MixerFunction(102, 77), new MixerFunction(103, 77)) },
                { dante4, new MixerCommand(new MixerFunction(102, 81), new MixerFunction(103, 81)) },
                { dante5, new MixerCommand(new MixerFunction(102, 79), new MixerFunction(103, 79)) },
                { dante6, new MixerCommand(new MixerFunction(102, 80), new MixerFunction(103, 80)) },
                { dante7, new MixerCommand(new MixerFunction(102, 68), new MixerFunction(103, 68)) },
                { dante8, new MixerCommand(new MixerFunction(102, 69), new MixerFunction(103, 69)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(102, 85), new MixerFunction(103, 85)) }
            });
            // TELCO 4 and TELCO 5 cross over. On AUX 2, TELCO 4 sends 102 to column 94 and 103 to
            // 111, while TELCO 5 sends 102 to 111 and 103 to 94. DANTE 1, built on the same
            // channels, uses 94 for both functions. The same crossing appears on every bus at the
            // same offsets: 10/27 on PGM, 38/55 on SUB, 66/83 on AUX 1 and 122/139 on PFL.
            this.mainMatrixIndexes.Add(aux2, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(102, 98), new MixerFunction(103, 98)) },
                { mic2, new MixerCommand(new MixerFunction(102, 99), new MixerFunction(103, 99)) },
                { mic3, new MixerCommand(new MixerFunction(102, 100), new MixerFunction(103, 100)) },
                { mic5, new MixerCommand(new MixerFunction(102, 87), new MixerFunction(103, 87)) },
                { mic4, new MixerCommand(new MixerFunction(102, 88), new MixerFunction(103, 88)) },
                { micAutoMix, new MixerCommand(new MixerFunction(102, 101), new MixerFunction(103, 101)) },
                { mono1, new MixerCommand(new MixerFunction(102, 87), new MixerFunction(103, 87)) },
                { mono2, new MixerCommand(new MixerFunction(102, 88), new MixerFunction(103, 88)) },
                { telco2, new MixerCommand(new MixerFunction(102, 87), new MixerFunction(103, 87)) },
                { telco3, new MixerCommand(new MixerFunction(102, 88), new MixerFunction(103, 88)) },
                { mono3, new MixerCommand(new MixerFunction(102, 89), new MixerFunction(103, 89)) },
                { mono4, new MixerCommand(new MixerFunction(102, 90), new MixerFunction(103, 90)) },
                { mono5, new MixerCommand(new MixerFunction(102, 91), new MixerFunction(103, 91)) },
                { mono6, new MixerCommand(new MixerFunction(102, 92), new MixerFunction(103, 92)) },
                { stereo1, new MixerCommand(new MixerFunction(102, 87), new MixerFunction(103, 88)) },
                { stereo2, new MixerCommand(new MixerFunction(102, 89), new MixerFunction(103, 90)) },
                { stereo3, new MixerCommand(new MixerFunction(102, 91), new MixerFunction(103, 92)) },
                { stereo4, new MixerCommand(new MixerFunction(102, 93), new MixerFunction(103, 93)) },
                { usb1, new MixerCommand(new MixerFunction(102, 96), new MixerFunction(103, 96)) },
                { usb2, new MixerCommand(new MixerFunction(102, 97), new MixerFunction(103, 97)) },
                { telephone, new MixerCommand(new MixerFunction(102, 103), new MixerFunction(103, 103)) },
                { bluetooth, new MixerCommand(new MixerFunction(102, 104), new MixerFunction(103, 104)) },
                { telco1, new MixerCommand(new MixerFunction(102, 102), new MixerFunction(103, 102)) },
                { telco4, new MixerCommand(new MixerFunction(102, 94), new MixerFunction(103, 111)) },
                { telco5, new MixerCommand(new MixerFunction(102, 111), new MixerFunction(103, 94)) },
                { dante1, new MixerCommand(new MixerFunction(102, 94), new MixerFunction(103, 94)) },
                { dante2, new MixerCommand(new MixerFunction(102, 95), new MixerFunction(103, 95)) },
                { dante3, new MixerCommand(new MixerFunction(102, 105), new MixerFunction(103, 105)) },
                { dante4, new MixerCommand(new MixerFunction(102, 109), new MixerFunction(103, 109)) },
                { dante5, new MixerCommand(new MixerFunction(102, 107), new MixerFunction(103, 107)) },
                { dante6, new MixerCommand(new MixerFunction(102, 108), new MixerFunction(103, 108)) },
                { dante7, new MixerCommand(new MixerFunction(102, 96), new MixerFunction(103, 96)) },
                { dante8, new MixerCommand(new MixerFunction(102, 97), new MixerFunction(103, 97)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(102, 113), new MixerFunction(103, 113)) }
            });
            // On PFL, USB 1 and DANTE 7 share column 124 and USB 2 and DANTE 8 share column 125.
            // They share columns the same way on every bus (12/13, 40/41, 68/69, 96/97), in line
            // with their shared gain and EQ entries. Each of the five bus tables has the same 34
            // source keys as AvailableSources.
            this.mainMatrixIndexes.Add(pfl, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(102, 126), new MixerFunction(103, 126)) },
                { mic2, new MixerCommand(new MixerFunction(102, 127), new MixerFunction(103, 127)) },
                { mic3, new MixerCommand(new MixerFunction(102, 128), new MixerFunction(103, 128)) },
                { mic5, new MixerCommand(new MixerFunction(102, 115), new MixerFunction(103, 115)) },
                { mic4, new MixerCommand(new MixerFunction(102, 116), new MixerFunction(103, 116)) },
                { micAutoMix, new MixerCommand(new MixerFunction(102, 129), new MixerFunction(103, 129)) },
                { mono1, new MixerCommand(new MixerFunction(102, 115), new MixerFunction(103, 115)) },
                { mono2, new MixerCommand(new MixerFunction(102, 116), new MixerFunction(103, 116)) },
                { telco2, new MixerCommand(new MixerFunction(102, 115), new MixerFunction(103, 115)) },
                { telco3, new MixerCommand(new MixerFunction(102, 116), new MixerFunction(103, 116)) },
                { mono3, new MixerCommand(new MixerFunction(102, 117), new MixerFunction(103, 117)) },
                { mono4, new MixerCommand(new MixerFunction(102, 118), new MixerFunction(103, 118)) },
                { mono5, new MixerCommand(new MixerFunction(102, 119), new MixerFunction(103, 119)) },
                { mono6, new MixerCommand(new MixerFunction(102, 120), new MixerFunction(103, 120)) },
                { stereo1, new MixerCommand(new MixerFunction(102, 115), new MixerFunction(103, 116)) },
                { stereo2, new MixerCommand(new MixerFunction(102, 117), new MixerFunction(103, 118)) },
                { stereo3, new MixerCommand(new MixerFunction(102, 119), new MixerFunction(103, 120)) },
                { stereo4, new MixerCommand(new MixerFunction(102, 121), new MixerFunction(103, 121)) },
                { usb1, new MixerCommand(new MixerFunction(102, 124), new MixerFunction(103, 124)) },
                { usb2, new MixerCommand(new MixerFunction(102, 125), new MixerFunction(103, 125)) },
                { telephone, new MixerCommand(new MixerFunction(102, 131), new MixerFunction(103, 131)) },
                { bluetooth, new MixerCommand(new MixerFunction(102, 132), new MixerFunction(103, 132)) },
                { telco1, new MixerCommand(new MixerFunction(102, 130), new MixerFunction(103, 130)) },
                { telco4, new MixerCommand(new MixerFunction(102, 122), new MixerFunction(103, 139)) },
                { telco5, new MixerCommand(new MixerFunction(102, 139), new MixerFunction(103, 122)) },
                { dante1, new MixerCommand(new MixerFunction(102, 122), new MixerFunction(103, 122)) },
                { dante2, new MixerCommand(new MixerFunction(102, 123), new MixerFunction(103, 123)) },
                { dante3, new MixerCommand(new MixerFunction(102, 133), new MixerFunction(103, 133)) },
                { dante4, new MixerCommand(new MixerFunction(102, 137), new MixerFunction(103, 137)) },
                { dante5, new MixerCommand(new MixerFunction(102, 135), new MixerFunction(103, 135)) },
                { dante6, new MixerCommand(new MixerFunction(102, 136), new MixerFunction(103, 136)) },
                { dante7, new MixerCommand(new MixerFunction(102, 124), new MixerFunction(103, 124)) },
                { dante8, new MixerCommand(new MixerFunction(102, 125), new MixerFunction(103, 125)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(102, 141), new MixerFunction(103, 141)) }
            });

            //Bus nmo
            BusNMinusOne busMinusTelephone = new BusNMinusOne("N-1 TELEPHONE");
            // Each N-1 bus lists in SourcesMinus the source it is built around. TELEPHONE, TELCO 1
            // and BT each have their own bus. The four numbered buses take TELCO 2, TELCO 4, TELCO
            // 3 and TELCO 5 in that order, so N-1 2 holds TELCO 4 and N-1 3 holds TELCO 3.
            busMinusTelephone.SourcesMinus.Add(telephone);
            BusNMinusOne busMinusTelco = new BusNMinusOne("N-1 TELCO");
            busMinusTelco.SourcesMinus.Add(telco1);
            BusNMinusOne busMinusBluetooth = new BusNMinusOne("N-1 BT");
            busMinusBluetooth.SourcesMinus.Add(bluetooth);
            // N-1 A20 gets no SourcesMinus entry and is not added to AvailableBusesNMinusOne, yet
            // it gets a full N-1 matrix and an output gain offset of 0 below. Its matrix must be
            // registered before the EXT bus table, which reads its six mono entries by key.
            BusNMinusOne busMinusA20 = new BusNMinusOne("N-1 A20");
            BusNMinusOne busMinus1 = new BusNMinusOne("N-1 1");
            busMinus1.SourcesMinus.Add(telco2);
            BusNMinusOne busMinus2 = new BusNMinusOne("N-1 2");
            busMinus2.SourcesMinus.Add(telco4);
            BusNMinusOne busMinus3 = new BusNMinusOne("N-1 3");
            busMinus3.SourcesMinus.Add(telco3);
            BusNMinusOne busMinus4 = new BusNMinusOne("N-1 4");
            busMinus4.SourcesMinus.Add(telco5);

            //Aggiunta dei bus nmo
            this.AvailableBusesNMinusOne.Add(busMinusTelephone);
            // Seven N-1 buses are made available, in the order TELEPHONE, TELCO, BT, then N-1 1 to
            // N-1 4.
            this.AvailableBusesNMinusOne.Add(busMinusTelco);
            this.AvailableBusesNMinusOne.Add(busMinusBluetooth);
            this.AvailableBusesNMinusOne.Add(busMinus1);
            this.AvailableBusesNMinusOne.Add(busMinus2);
            this.AvailableBusesNMinusOne.Add(busMinus3);
            this.AvailableBusesNMinusOne.Add(busMinus4);

            //Matrice n-1
            this.nMinus1MatrixIndexes.Add(busMinusTelephone, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 14)) },
                { mic2, new MixerCommand(new MixerFunction(104, 15)) },
                { mic3, new MixerCommand(new MixerFunction(104, 16)) },
                { mic5, new MixerCommand(new MixerFunction(104, 3)) },
                { mic4, new MixerCommand(new MixerFunction(104, 4)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 17)) },
                { mono1, new MixerCommand(new MixerFunction(104, 3)) },
                { mono2, new MixerCommand(new MixerFunction(104, 4)) },
                { mono3, new MixerCommand(new MixerFunction(104, 5)) },
                { telco2, new MixerCommand(new MixerFunction(104, 3)) },
                { telco3, new MixerCommand(new MixerFunction(104, 4)) },
                { mono4, new MixerCommand(new MixerFunction(104, 6)) },
                { mono5, new MixerCommand(new MixerFunction(104, 7)) },
                { mono6, new MixerCommand(new MixerFunction(104, 8)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 3), new MixerFunction(104, 4)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 5), new MixerFunction(104, 6)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 7), new MixerFunction(104, 8)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 9), new MixerFunction(104, 10)) },
                { usb1, new MixerCommand(new MixerFunction(104, 12)) },
                { usb2, new MixerCommand(new MixerFunction(104, 13)) },
                { telephone, new MixerCommand(new MixerFunction(104, 19)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 20)) },
                { telco1, new MixerCommand(new MixerFunction(104, 18)) },
                { telco4, new MixerCommand(new MixerFunction(104, 26)) },
                { telco5, new MixerCommand(new MixerFunction(104, 27)) },
                { dante1, new MixerCommand(new MixerFunction(104, 26), new MixerFunction(104, 27)) },
                { dante2, new MixerCommand(new MixerFunction(104, 11)) },
                { dante3, new MixerCommand(new MixerFunction(104, 21)) },
                { dante4, new MixerCommand(new MixerFunction(104, 25)) },
                { dante5, new MixerCommand(new MixerFunction(104, 23)) },
                { dante6, new MixerCommand(new MixerFunction(104, 24)) },
                { dante7, new MixerCommand(new MixerFunction(104, 12)) },
                { dante8, new MixerCommand(new MixerFunction(104, 13)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 2)) }
            });
            // N-1 entries use function 104 alone. Each mono source gets one function, and each
            // STEREO source and DANTE 1 gets two. Columns mostly follow the main-matrix layout
            // with the same stride of 28, so on N-1 TELCO MIC 1 is 42, as on SUB. The exceptions
            // are STEREO 4, which takes two adjacent columns (37 and 38), TELCO 4 and TELCO 5 at
            // 54 and 55 (both used by DANTE 1), and the tone generator at 30 rather than SUB's 57.
            this.nMinus1MatrixIndexes.Add(busMinusTelco, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 42)) },
                { mic2, new MixerCommand(new MixerFunction(104, 43)) },
                { mic3, new MixerCommand(new MixerFunction(104, 44)) },
                { mic5, new MixerCommand(new MixerFunction(104, 31)) },
                { mic4, new MixerCommand(new MixerFunction(104, 32)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 45)) },
                { mono1, new MixerCommand(new MixerFunction(104, 31)) },
                { mono2, new MixerCommand(new MixerFunction(104, 32)) },
                { telco2, new MixerCommand(new MixerFunction(104, 31)) },
                { telco3, new MixerCommand(new MixerFunction(104, 32)) },
                { mono3, new MixerCommand(new MixerFunction(104, 33)) },
                { mono4, new MixerCommand(new MixerFunction(104, 34)) },
                { mono5, new MixerCommand(new MixerFunction(104, 35)) },
                { mono6, new MixerCommand(new MixerFunction(104, 36)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 31), new MixerFunction(104, 32)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 33), new MixerFunction(104, 34)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 35), new MixerFunction(104, 36)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 37), new MixerFunction(104, 38)) },
                { usb1, new MixerCommand(new MixerFunction(104, 40)) },
                { usb2, new MixerCommand(new MixerFunction(104, 41)) },
                { telephone, new MixerCommand(new MixerFunction(104, 47)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 48)) },
                { telco1, new MixerCommand(new MixerFunction(104, 46)) },
                { telco4, new MixerCommand(new MixerFunction(104, 54)) },
                { telco5, new MixerCommand(new MixerFunction(104, 55)) },
                { dante1, new MixerCommand(new MixerFunction(104, 54), new MixerFunction(104, 55)) },
                { dante2, new MixerCommand(new MixerFunction(104, 39)) },
                { dante3, new MixerCommand(new MixerFunction(104, 49)) },
                { dante4, new MixerCommand(new MixerFunction(104, 53)) },
                { dante5, new MixerCommand(new MixerFunction(104, 51)) },
                { dante6, new MixerCommand(new MixerFunction(104, 52)) },
                { dante7, new MixerCommand(new MixerFunction(104, 40)) },
                { dante8, new MixerCommand(new MixerFunction(104, 41)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 30)) }
            });
            this.nMinus1MatrixIndexes.Add(busMinusBluetooth, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 70)) },
                { mic2, new MixerCommand(new MixerFunction(104, 71)) },
                { mic3, new MixerCommand(new MixerFunction(104, 72)) },
                { mic5, new MixerCommand(new MixerFunction(104, 59)) },
                { mic4, new MixerCommand(new MixerFunction(104, 60)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 73)) },
                { mono1, new MixerCommand(new MixerFunction(104, 59)) },
                { mono2, new MixerCommand(new MixerFunction(104, 60)) },
                { telco2, new MixerCommand(new MixerFunction(104, 59)) },
                { telco3, new MixerCommand(new MixerFunction(104, 60)) },
                { mono3, new MixerCommand(new MixerFunction(104, 61)) },
                { mono4, new MixerCommand(new MixerFunction(104, 62)) },
                { mono5, new MixerCommand(new MixerFunction(104, 63)) },
                { mono6, new MixerCommand(new MixerFunction(104, 64)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 59), new MixerFunction(104, 60)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 61), new MixerFunction(104, 62)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 63), new MixerFunction(104, 64)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 65), new MixerFunction(104, 66)) },
                { usb1, new MixerCommand(new MixerFunction(104, 68)) },
                { usb2, new MixerCommand(new MixerFunction(104, 69)) },
                { telephone, new MixerCommand(new MixerFunction(104, 75)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 76)) },
                { telco1, new MixerCommand(new MixerFunction(104, 74)) },
                { telco4, new MixerCommand(new MixerFunction(104, 82)) },
                { telco5, new MixerCommand(new MixerFunction(104, 83)) },
                { dante1, new MixerCommand(new MixerFunction(104, 82), new MixerFunction(104, 83)) },
                { dante2, new MixerCommand(new MixerFunction(104, 67)) },
                { dante3, new MixerCommand(new MixerFunction(104, 77)) },
                { dante4, new MixerCommand(new MixerFunction(104, 81)) },
                { dante5, new MixerCommand(new MixerFunction(104, 79)) },
                { dante6, new MixerCommand(new MixerFunction(104, 80)) },
                { dante7, new MixerCommand(new MixerFunction(104, 68)) },
                { dante8, new MixerCommand(new MixerFunction(104, 69)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 58)) }
            });
            // The A20 matrix uses the AUX 2 block of columns, with MIC 1 at 98. Its entries for
            // MONO 1 to MONO 6, at columns 87 to 92, are the ones the EXT bus reuses below.
            this.nMinus1MatrixIndexes.Add(busMinusA20, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 98)) },
                { mic2, new MixerCommand(new MixerFunction(104, 99)) },
                { mic3, new MixerCommand(new MixerFunction(104, 100)) },
                { mic5, new MixerCommand(new MixerFunction(104, 87)) },
                { mic4, new MixerCommand(new MixerFunction(104, 88)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 101)) },
                { mono1, new MixerCommand(new MixerFunction(104, 87)) },
                { mono2, new MixerCommand(new MixerFunction(104, 88)) },
                { telco2, new MixerCommand(new MixerFunction(104, 87)) },
                { telco3, new MixerCommand(new MixerFunction(104, 88)) },
                { mono3, new MixerCommand(new MixerFunction(104, 89)) },
                { mono4, new MixerCommand(new MixerFunction(104, 90)) },
                { mono5, new MixerCommand(new MixerFunction(104, 91)) },
                { mono6, new MixerCommand(new MixerFunction(104, 92)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 87), new MixerFunction(104, 88)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 89), new MixerFunction(104, 90)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 91), new MixerFunction(104, 92)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 93), new MixerFunction(104, 94)) },
                { usb1, new MixerCommand(new MixerFunction(104, 96)) },
                { usb2, new MixerCommand(new MixerFunction(104, 97)) },
                { telephone, new MixerCommand(new MixerFunction(104, 103)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 104)) },
                { telco1, new MixerCommand(new MixerFunction(104, 102)) },
                { telco4, new MixerCommand(new MixerFunction(104, 110)) },
                { telco5, new MixerCommand(new MixerFunction(104, 111)) },
                { dante1, new MixerCommand(new MixerFunction(104, 110), new MixerFunction(104, 111)) },
                { dante2, new MixerCommand(new MixerFunction(104, 95)) },
                { dante3, new MixerCommand(new MixerFunction(104, 105)) },
                { dante4, new MixerCommand(new MixerFunction(104, 109)) },
                { dante5, new MixerCommand(new MixerFunction(104, 107)) },
                { dante6, new MixerCommand(new MixerFunction(104, 108)) },
                { dante7, new MixerCommand(new MixerFunction(104, 96)) },
                { dante8, new MixerCommand(new MixerFunction(104, 97)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 86)) }
            });
            // N-1 1 to N-1 4 continue the 28-column stride past the five main buses. MIC 1 sits at
            // 126, 154, 182 and 210 on these four buses, and the tone generator at 114, 142, 170
            // and 198.
            this.nMinus1MatrixIndexes.Add(busMinus1, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 126)) },
                { mic2, new MixerCommand(new MixerFunction(104, 127)) },
                { mic3, new MixerCommand(new MixerFunction(104, 128)) },
                { mic5, new MixerCommand(new MixerFunction(104, 115)) },
                { mic4, new MixerCommand(new MixerFunction(104, 116)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 129)) },
                { mono1, new MixerCommand(new MixerFunction(104, 115)) },
                { mono2, new MixerCommand(new MixerFunction(104, 116)) },
                { telco2, new MixerCommand(new MixerFunction(104, 115)) },
                { telco3, new MixerCommand(new MixerFunction(104, 116)) },
                { mono3, new MixerCommand(new MixerFunction(104, 117)) },
                { mono4, new MixerCommand(new MixerFunction(104, 118)) },
                { mono5, new MixerCommand(new MixerFunction(104, 119)) },
                { mono6, new MixerCommand(new MixerFunction(104, 120)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 115), new MixerFunction(104, 116)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 117), new MixerFunction(104, 118)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 119), new MixerFunction(104, 120)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 121), new MixerFunction(104, 122)) },
                { usb1, new MixerCommand(new MixerFunction(104, 124)) },
                { usb2, new MixerCommand(new MixerFunction(104, 125)) },
                { telephone, new MixerCommand(new MixerFunction(104, 131)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 132)) },
                { telco1, new MixerCommand(new MixerFunction(104, 130)) },
                { telco4, new MixerCommand(new MixerFunction(104, 138)) },
                { telco5, new MixerCommand(new MixerFunction(104, 139)) },
                { dante1, new MixerCommand(new MixerFunction(104, 138), new MixerFunction(104, 139)) },
                { dante2, new MixerCommand(new MixerFunction(104, 123)) },
                { dante3, new MixerCommand(new MixerFunction(104, 133)) },
                { dante4, new MixerCommand(new MixerFunction(104, 137)) },
                { dante5, new MixerCommand(new MixerFunction(104, 135)) },
                { dante6, new MixerCommand(new MixerFunction(104, 136)) },
                { dante7, new MixerCommand(new MixerFunction(104, 124)) },
                { dante8, new MixerCommand(new MixerFunction(104, 125)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 114)) }
            });
            this.nMinus1MatrixIndexes.Add(busMinus2, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 154)) },
                { mic2, new MixerCommand(new MixerFunction(104, 155)) },
                { mic3, new MixerCommand(new MixerFunction(104, 156)) },
                { mic5, new MixerCommand(new MixerFunction(104, 143)) },
                { mic4, new MixerCommand(new MixerFunction(104, 144)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 157)) },
                { mono1, new MixerCommand(new MixerFunction(104, 143)) },
                { mono2, new MixerCommand(new MixerFunction(104, 144)) },
                { telco2, new MixerCommand(new MixerFunction(104, 143)) },
                { telco3, new MixerCommand(new MixerFunction(104, 144)) },
                { mono3, new MixerCommand(new MixerFunction(104, 145)) },
                { mono4, new MixerCommand(new MixerFunction(104, 146)) },
                { mono5, new MixerCommand(new MixerFunction(104, 147)) },
                { mono6, new MixerCommand(new MixerFunction(104, 148)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 143), new MixerFunction(104, 144)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 145), new MixerFunction(104, 146)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 147), new MixerFunction(104, 148)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 149), new MixerFunction(104, 150)) },
                { usb1, new MixerCommand(new MixerFunction(104, 152)) },
                { usb2, new MixerCommand(new MixerFunction(104, 153)) },
                { telephone, new MixerCommand(new MixerFunction(104, 159)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 160)) },
                { telco1, new MixerCommand(new MixerFunction(104, 158)) },
                { telco4, new MixerCommand(new MixerFunction(104, 166)) },
                { telco5, new MixerCommand(new MixerFunction(104, 167)) },
                { dante1, new MixerCommand(new MixerFunction(104, 166), new MixerFunction(104, 167)) },
                { dante2, new MixerCommand(new MixerFunction(104, 151)) },
                { dante3, new MixerCommand(new MixerFunction(104, 161)) },
                { dante4, new MixerCommand(new MixerFunction(104, 165)) },
                { dante5, new MixerCommand(new MixerFunction(104, 163)) },
                { dante6, new MixerCommand(new MixerFunction(104, 164)) },
                { dante7, new MixerCommand(new MixerFunction(104, 152)) },
                { dante8, new MixerCommand(new MixerFunction(104, 153)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 142)) }
            });
            this.nMinus1MatrixIndexes.Add(busMinus3, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 182)) },
                { mic2, new MixerCommand(new MixerFunction(104, 183)) },
                { mic3, new MixerCommand(new MixerFunction(104, 184)) },
                { mic5, new MixerCommand(new MixerFunction(104, 171)) },
                { mic4, new MixerCommand(new MixerFunction(104, 172)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 185)) },
                { mono1, new MixerCommand(new MixerFunction(104, 171)) },
                { mono2, new MixerCommand(new MixerFunction(104, 172)) },
                { telco2, new MixerCommand(new MixerFunction(104, 171)) },
                { telco3, new MixerCommand(new MixerFunction(104, 172)) },
                { mono3, new MixerCommand(new MixerFunction(104, 173)) },
                { mono4, new MixerCommand(new MixerFunction(104, 174)) },
                { mono5, new MixerCommand(new MixerFunction(104, 175)) },
                { mono6, new MixerCommand(new MixerFunction(104, 176)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 171), new MixerFunction(104, 172)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 173), new MixerFunction(104, 174)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 175), new MixerFunction(104, 176)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 177), new MixerFunction(104, 178)) },
                { usb1, new MixerCommand(new MixerFunction(104, 180)) },
                { usb2, new MixerCommand(new MixerFunction(104, 181)) },
                { telephone, new MixerCommand(new MixerFunction(104, 187)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 188)) },
                { telco1, new MixerCommand(new MixerFunction(104, 186)) },
                { telco4, new MixerCommand(new MixerFunction(104, 194)) },
                { telco5, new MixerCommand(new MixerFunction(104, 195)) },
                { dante1, new MixerCommand(new MixerFunction(104, 194), new MixerFunction(104, 195)) },
                { dante2, new MixerCommand(new MixerFunction(104, 179)) },
                { dante3, new MixerCommand(new MixerFunction(104, 189)) },
                { dante4, new MixerCommand(new MixerFunction(104, 193)) },
                { dante5, new MixerCommand(new MixerFunction(104, 191)) },
                { dante6, new MixerCommand(new MixerFunction(104, 192)) },
                { dante7, new MixerCommand(new MixerFunction(104, 180)) },
                { dante8, new MixerCommand(new MixerFunction(104, 181)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 170)) }
            });
            this.nMinus1MatrixIndexes.Add(busMinus4, new Dictionary<Source, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(104, 210)) },
                { mic2, new MixerCommand(new MixerFunction(104, 211)) },
                { mic3, new MixerCommand(new MixerFunction(104, 212)) },
                { mic5, new MixerCommand(new MixerFunction(104, 199)) },
                { mic4, new MixerCommand(new MixerFunction(104, 200)) },
                { micAutoMix, new MixerCommand(new MixerFunction(104, 213)) },
                { mono1, new MixerCommand(new MixerFunction(104, 199)) },
                { mono2, new MixerCommand(new MixerFunction(104, 200)) },
                { telco2, new MixerCommand(new MixerFunction(104, 199)) },
                { telco3, new MixerCommand(new MixerFunction(104, 200)) },
                { mono3, new MixerCommand(new MixerFunction(104, 201)) },
                { mono4, new MixerCommand(new MixerFunction(104, 202)) },
                { mono5, new MixerCommand(new MixerFunction(104, 203)) },
                { mono6, new MixerCommand(new MixerFunction(104, 204)) },
                { stereo1, new MixerCommand(new MixerFunction(104, 199), new MixerFunction(104, 200)) },
                { stereo2, new MixerCommand(new MixerFunction(104, 201), new MixerFunction(104, 202)) },
                { stereo3, new MixerCommand(new MixerFunction(104, 203), new MixerFunction(104, 204)) },
                { stereo4, new MixerCommand(new MixerFunction(104, 205), new MixerFunction(104, 206)) },
                { usb1, new MixerCommand(new MixerFunction(104, 208)) },
                { usb2, new MixerCommand(new MixerFunction(104, 209)) },
                { telephone, new MixerCommand(new MixerFunction(104, 215)) },
                { bluetooth, new MixerCommand(new MixerFunction(104, 216)) },
                { telco1, new MixerCommand(new MixerFunction(104, 214)) },
                { telco4, new MixerCommand(new MixerFunction(104, 222)) },
                { telco5, new MixerCommand(new MixerFunction(104, 223)) },
                { dante1, new MixerCommand(new MixerFunction(104, 222), new MixerFunction(104, 223)) },
                { dante2, new MixerCommand(new MixerFunction(104, 207)) },
                { dante3, new MixerCommand(new MixerFunction(104, 217)) },
                { dante4, new MixerCommand(new MixerFunction(104, 221)) },
                { dante5, new MixerCommand(new MixerFunction(104, 219)) },
                { dante6, new MixerCommand(new MixerFunction(104, 220)) },
                { dante7, new MixerCommand(new MixerFunction(104, 208)) },
                { dante8, new MixerCommand(new MixerFunction(104, 209)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(104, 198)) }
            });

            //Crea il bus effetti
            this.BusExt = new BusSingleSelectionExt("EXT");
            // The EXT bus offers emptySource first, then STEREO 1 to STEREO 4, DANTE 1 to DANTE 4
            // and MONO 1 to MONO 6. emptySource has no entry in the EXT matrix below. DANTE 5 to
            // DANTE 8 are not selectable on EXT.
            this.AvailableBusesSingleSelection.Add(BusExt);
            this.BusExt.AddSelectableSource(emptySource);
            this.BusExt.AddSelectableSource(stereo1);
            this.BusExt.AddSelectableSource(stereo2);
            this.BusExt.AddSelectableSource(stereo3);
            this.BusExt.AddSelectableSource(stereo4);
            this.BusExt.AddSelectableSource(dante1);
            this.BusExt.AddSelectableSource(dante2);
            this.BusExt.AddSelectableSource(dante3);
            this.BusExt.AddSelectableSource(dante4);
            this.BusExt.AddSelectableSource(mono1);
            this.BusExt.AddSelectableSource(mono2);
            this.BusExt.AddSelectableSource(mono3);
            this.BusExt.AddSelectableSource(mono4);
            this.BusExt.AddSelectableSource(mono5);
            this.BusExt.AddSelectableSource(mono6);
            // Stereo and Dante choices on EXT use functions 80 and 81, with the selection number 1
            // to 8 as the parameter. The mono choices get no new functions; they reuse the
            // MixerCommand stored for the same source in the A20 N-1 matrix (function 104, columns
            // 87 to 92). That lookup needs the A20 entry and the mono keys to be present, and the
            // inner Dictionary throws KeyNotFoundException for a missing key.
            singleSelectionMatrixIndexes.Add(BusExt, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { stereo1, new MixerCommand(new MixerFunction(80, 1), new MixerFunction(81, 1)) },
                { stereo2, new MixerCommand(new MixerFunction(80, 2), new MixerFunction(81, 2)) },
                { stereo3, new MixerCommand(new MixerFunction(80, 3), new MixerFunction(81, 3)) },
                { stereo4, new MixerCommand(new MixerFunction(80, 4), new MixerFunction(81, 4)) },
                { dante1, new MixerCommand(new MixerFunction(80, 5), new MixerFunction(81, 5)) },
                { dante2, new MixerCommand(new MixerFunction(80, 6), new MixerFunction(81, 6)) },
                { dante3, new MixerCommand(new MixerFunction(80, 7), new MixerFunction(81, 7)) },
                { dante4, new MixerCommand(new MixerFunction(80, 8), new MixerFunction(81, 8)) },
                { mono1, nMinus1MatrixIndexes[busMinusA20][mono1] },
                { mono2, nMinus1MatrixIndexes[busMinusA20][mono2] },
                { mono3, nMinus1MatrixIndexes[busMinusA20][mono3] },
                { mono4, nMinus1MatrixIndexes[busMinusA20][mono4] },
                { mono5, nMinus1MatrixIndexes[busMinusA20][mono5] },
                { mono6, nMinus1MatrixIndexes[busMinusA20][mono6] }
            });

            //Input Pad
            this.BusTbControlRoom = new BusSingleSelection("TALKBACK CR");
            // The two talkback buses offer the same five mics, and both use function 8. The
            // control-room bus uses parameters 1 to 5 and the studio bus 10 to 14, again with MIC
            // 5 before MIC 4: MIC 5 is (8, 13) and MIC 4 is (8, 14) on the studio side.
            this.BusTbStudio = new BusSingleSelection("TALKBACK ST");

            this.AvailableBusesSingleSelection.Add(BusTbControlRoom);
            this.AvailableBusesSingleSelection.Add(BusTbStudio);

            this.BusTbControlRoom.AddSelectableSource(mic1);
            this.BusTbControlRoom.AddSelectableSource(mic2);
            this.BusTbControlRoom.AddSelectableSource(mic3);
            this.BusTbControlRoom.AddSelectableSource(mic4);
            this.BusTbControlRoom.AddSelectableSource(mic5);

            this.BusTbStudio.AddSelectableSource(mic1);
            this.BusTbStudio.AddSelectableSource(mic2);
            this.BusTbStudio.AddSelectableSource(mic3);
            this.BusTbStudio.AddSelectableSource(mic4);
            this.BusTbStudio.AddSelectableSource(mic5);

            this.singleSelectionMatrixIndexes.Add(BusTbControlRoom, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(8, 1)) },
                { mic2, new MixerCommand(new MixerFunction(8, 2)) },
                { mic3, new MixerCommand(new MixerFunction(8, 3)) },
                { mic5, new MixerCommand(new MixerFunction(8, 4)) },
                { mic4, new MixerCommand(new MixerFunction(8, 5)) },
            });

            this.singleSelectionMatrixIndexes.Add(BusTbStudio, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { mic1, new MixerCommand(new MixerFunction(8, 10)) },
                { mic2, new MixerCommand(new MixerFunction(8, 11)) },
                { mic3, new MixerCommand(new MixerFunction(8, 12)) },
                { mic5, new MixerCommand(new MixerFunction(8, 13)) },
                { mic4, new MixerCommand(new MixerFunction(8, 14)) },
            });

            //Monitoring
            this.BusControlRoomHdp = new BusMonitoringControlRoomHdp("HDP CRM");
            // Four monitoring buses are created. Both speaker buses start in
            // BusMonitoringMode.sel, while the headphone buses keep whatever mode their classes
            // give them. The studio headphone bus is then linked to the control-room headphone bus
            // through LinkedBus, so the control-room bus has to be created first.
            this.BusControlRoomSpk = new BusMonitoringControlRoomSpk("SPK CRM") { Mode = BusMonitoringMode.sel };
            this.BusStudioHdp = new BusMonitoringStudioHdp("HDP STD");
            this.BusStudioHdp.LinkedBus = this.BusControlRoomHdp;
            this.BusStudioSpk = new BusMonitoringStudioSpk("SPK STD") { Mode = BusMonitoringMode.sel };

            // The control-room monitoring buses offer PGM, SUB, AUX 1, AUX 2, EXT, PFL and the
            // control-room talkback. The studio buses offer the same mix buses, EXT and PFL, but
            // with the studio talkback. The order of the AddSelectableSource calls differs
            // slightly between the four buses: PFL comes before or after EXT and the talkback bus.
            this.BusControlRoomHdp.AddSelectableSource(this.pgm);
            this.BusControlRoomHdp.AddSelectableSource(this.sub);
            this.BusControlRoomHdp.AddSelectableSource(this.aux1);
            this.BusControlRoomHdp.AddSelectableSource(this.aux2);
            this.BusControlRoomHdp.AddSelectableSource(this.BusExt);
            this.BusControlRoomHdp.AddSelectableSource(this.pfl);
            this.BusControlRoomHdp.AddSelectableSource(this.BusTbControlRoom);

            this.BusControlRoomSpk.AddSelectableSource(this.pgm);
            this.BusControlRoomSpk.AddSelectableSource(this.sub);
            this.BusControlRoomSpk.AddSelectableSource(this.aux1);
            this.BusControlRoomSpk.AddSelectableSource(this.aux2);
            this.BusControlRoomSpk.AddSelectableSource(this.BusExt);
            this.BusControlRoomSpk.AddSelectableSource(this.pfl);
            this.BusControlRoomSpk.AddSelectableSource(this.BusTbControlRoom);

            this.BusStudioHdp.AddSelectableSource(this.pgm);
            this.BusStudioHdp.AddSelectableSource(this.sub);
            this.BusStudioHdp.AddSelectableSource(this.aux1);
            this.BusStudioHdp.AddSelectableSource(this.aux2);
            this.BusStudioHdp.AddSelectableSource(this.pfl);
            this.BusStudioHdp.AddSelectableSource(this.BusExt);
            this.BusStudioHdp.AddSelectableSource(this.BusTbStudio);
            // The studio buses also get an InputsDictionary keyed by StudioMonitoringMode. It has
            // five entries: pgm, sub, aux1, aux2 and ext. PFL and the talkback buses are
            // selectable on these buses but have no mode key.
            this.BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.pgm, pgm);
            this.BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.sub, sub);
            this.BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.aux1, aux1);
            this.BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.aux2, aux2);
            this.BusStudioHdp.InputsDictionary.Add(StudioMonitoringMode.ext, BusExt);

            this.BusStudioSpk.AddSelectableSource(this.pgm);
            this.BusStudioSpk.AddSelectableSource(this.sub);
            this.BusStudioSpk.AddSelectableSource(this.aux1);
            this.BusStudioSpk.AddSelectableSource(this.aux2);
            this.BusStudioSpk.AddSelectableSource(this.BusExt);
            this.BusStudioSpk.AddSelectableSource(this.BusTbStudio);
            this.BusStudioSpk.AddSelectableSource(this.pfl);
            this.BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.pgm, pgm);
            this.BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.sub, sub);
            this.BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.aux1, aux1);
            this.BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.aux2, aux2);
            this.BusStudioSpk.InputsDictionary.Add(StudioMonitoringMode.ext, BusExt);

            // Only the control-room headphone bus gets a monitoring matrix in this method. Mix
            // buses, PFL and the control-room talkback use functions 88 and 89 on a single column
            // each: PGM 3, SUB 4, AUX 1 5, AUX 2 6, PFL 7 and talkback 8. EXT needs four
            // functions, covering columns 10 and 11 on both 88 and 89.
            this.monitoringMatrixIndexes.Add(BusControlRoomHdp, new Dictionary<IBusInputEntity, MixerCommand>
            {
                { pgm, new MixerCommand(new MixerFunction(88, 3), new MixerFunction(89, 3)) },
                { sub, new MixerCommand(new MixerFunction(88, 4), new MixerFunction(89, 4)) },
                { aux1, new MixerCommand(new MixerFunction(88, 5), new MixerFunction(89, 5)) },
                { aux2, new MixerCommand(new MixerFunction(88, 6), new MixerFunction(89, 6)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 10), new MixerFunction(89, 10),new MixerFunction(88, 11), new MixerFunction(89, 11)) },
                { pfl, new MixerCommand(new MixerFunction(88, 7), new MixerFunction(89, 7)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 8), new MixerFunction(89, 8)) },
            });

            // These selection buses feed outputs further down. OUT-3 and OUT-4 become the
            // SelectedBus of the analog outputs with the same labels. STD-HDP feeds DANTE ST 3-4,
            // and the two AUX_DANTE buses feed DANTE ST 9-10 and DANTE ST 11-12.
            this.crmSpkOutputBus = new BusSingleSelection("OUT-3") { Guid = "CRM-SPK_OUTPUT_BUS" };
            this.stdSpkOutputBus = new BusSingleSelection("OUT-4") { Guid = "STD-SPK_OUTPUT_BUS" };
            this.stdHdpOutputBus = new BusSingleSelection("STD-HDP") { Guid = "STD-HDP_OUTPUT_BUS" };
            this.aux1OutputBus = new BusSingleSelection("AUX_DANTE_5") { Guid = "AUX_DANTE_5_OUTPUT_BUS" };
            this.aux2OutputBus = new BusSingleSelection("AUX_DANTE_6") { Guid = "AUX_DANTE_6_OUTPUT_BUS" };

            // REC1 and REC2 are built from different classes, BusRecMonitoring and
            // BusRec2Monitoring. Both get the same kind of PGM, SUB, AUX, N-1 and tone wiring
            // below.
            this.BusRec1 = new BusRecMonitoring("REC1");
            this.BusRec2 = new BusRec2Monitoring("REC2");

            // USB1, USB2 and DIGITAL are kept in fields. TALKBOX, BT and A20 are locals, so after
            // this method they can be reached only through AvailableBusesSingleSelection and the
            // objects that refer to them, such as DANTE ST 5-6 and DANTE ST 7-8.
            this.monitorUsb1 = new BusSingleSelection("USB1") { Guid = "USB1_MONITOR_BUS" };
            this.monitorUsb2 = new BusSingleSelection("USB2") { Guid = "USB2_MONITOR_BUS" };
            this.monitorDigital = new BusSingleSelection("DIGITAL") { Guid = "DIGITAL_MONITOR_BUS" };
            BusSingleSelection monitorTalkbox = new BusSingleSelection("TALKBOX") { Guid = "TB_MONITOR_BUS" };
            BusSingleSelection monitorBt = new BusSingleSelection("BT") { Guid = "BT_MONITOR_BUS" };
            BusSingleSelection monitorA20 = new BusSingleSelection("A20") { Guid = "A20_MONITOR_BUS" };

            // All eleven output and monitor selection buses join AvailableBusesSingleSelection,
            // after EXT and the two talkback buses. REC1 and REC2 are not added to this list here,
            // although they get entries in singleSelectionMatrixIndexes below.
            this.AvailableBusesSingleSelection.Add(crmSpkOutputBus);
            this.AvailableBusesSingleSelection.Add(stdSpkOutputBus);
            this.AvailableBusesSingleSelection.Add(stdHdpOutputBus);
            this.AvailableBusesSingleSelection.Add(aux1OutputBus);
            this.AvailableBusesSingleSelection.Add(aux2OutputBus);
            this.AvailableBusesSingleSelection.Add(monitorUsb1);
            this.AvailableBusesSingleSelection.Add(monitorUsb2);
            this.AvailableBusesSingleSelection.Add(monitorDigital);
            this.AvailableBusesSingleSelection.Add(monitorTalkbox);
            this.AvailableBusesSingleSelection.Add(monitorBt);
            this.AvailableBusesSingleSelection.Add(monitorA20);

            // Each output-feeding selection bus from here through A20 offers the same nine
            // choices: the four mix buses, the four monitoring buses passed with a true flag, and
            // the tone generator. The aux output buses are the exception. Because the monitoring
            // buses are passed as choices, they must already exist, which is why the monitoring
            // block comes first.
            this.crmSpkOutputBus.AddSelectableSource(this.pgm);
            this.crmSpkOutputBus.AddSelectableSource(this.sub);
            this.crmSpkOutputBus.AddSelectableSource(this.aux1);
            this.crmSpkOutputBus.AddSelectableSource(this.aux2);
            this.crmSpkOutputBus.AddSelectableSource(this.BusControlRoomHdp, true);
            this.crmSpkOutputBus.AddSelectableSource(this.BusControlRoomSpk, true);
            this.crmSpkOutputBus.AddSelectableSource(this.BusStudioHdp, true);
            this.crmSpkOutputBus.AddSelectableSource(this.BusStudioSpk, true);
            this.crmSpkOutputBus.AddSelectableSource(ToneGenerator);
            // The matrix for the CRM speaker output is keyed by the mix buses, EXT, PFL, both
            // talkback buses and the tone generator. The four monitoring buses registered with
            // true have no key of their own here. On functions 88 and 89 the columns run from 15
            // for PGM to 21 for the studio talkback, with EXT on 22 and 23 and the tone generator
            // on 25.
            this.singleSelectionMatrixIndexes.Add(crmSpkOutputBus, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 15), new MixerFunction(89, 15)) },
                { sub, new MixerCommand(new MixerFunction(88, 16), new MixerFunction(89, 16)) },
                { aux1, new MixerCommand(new MixerFunction(88, 17), new MixerFunction(89, 17)) },
                { aux2, new MixerCommand(new MixerFunction(88, 18), new MixerFunction(89, 18)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 22), new MixerFunction(89, 22), new MixerFunction(88, 23), new MixerFunction(89, 23)) },
                { pfl, new MixerCommand(new MixerFunction(88, 19), new MixerFunction(89, 19)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 20), new MixerFunction(89, 20)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 21), new MixerFunction(89, 21)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(88, 25), new MixerFunction(89, 25)) },
            });


            // The studio speaker output repeats the CRM speaker layout 24 columns higher: PGM is
            // 39 against 15, EXT is 46 and 47 against 22 and 23, and the tone generator is 49
            // against 25.
            this.stdSpkOutputBus.AddSelectableSource(this.pgm);
            this.stdSpkOutputBus.AddSelectableSource(this.sub);
            this.stdSpkOutputBus.AddSelectableSource(this.aux1);
            this.stdSpkOutputBus.AddSelectableSource(this.aux2);
            this.stdSpkOutputBus.AddSelectableSource(this.BusControlRoomHdp, true);
            this.stdSpkOutputBus.AddSelectableSource(this.BusControlRoomSpk, true);
            this.stdSpkOutputBus.AddSelectableSource(this.BusStudioHdp, true);
            this.stdSpkOutputBus.AddSelectableSource(this.BusStudioSpk, true);
            this.stdSpkOutputBus.AddSelectableSource(ToneGenerator);
            this.singleSelectionMatrixIndexes.Add(stdSpkOutputBus, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 39), new MixerFunction(89, 39)) },
                { sub, new MixerCommand(new MixerFunction(88, 40), new MixerFunction(89, 40)) },
                { aux1, new MixerCommand(new MixerFunction(88, 41), new MixerFunction(89, 41)) },
                { aux2, new MixerCommand(new MixerFunction(88, 42), new MixerFunction(89, 42)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 46), new MixerFunction(89, 46), new MixerFunction(88, 47), new MixerFunction(89, 47)) },
                { pfl, new MixerCommand(new MixerFunction(88, 43), new MixerFunction(89, 43)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 44), new MixerFunction(89, 44)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 45), new MixerFunction(89, 45)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(88, 49), new MixerFunction(89, 49)) },
            });


            this.stdHdpOutputBus.AddSelectableSource(this.pgm);
            this.stdHdpOutputBus.AddSelectableSource(this.sub);
            this.stdHdpOutputBus.AddSelectableSource(this.aux1);
            this.stdHdpOutputBus.AddSelectableSource(this.aux2);
            this.stdHdpOutputBus.AddSelectableSource(this.BusControlRoomHdp, true);
            this.stdHdpOutputBus.AddSelectableSource(this.BusControlRoomSpk, true);
            this.stdHdpOutputBus.AddSelectableSource(this.BusStudioHdp, true);
            this.stdHdpOutputBus.AddSelectableSource(this.BusStudioSpk, true);
            this.stdHdpOutputBus.AddSelectableSource(ToneGenerator);
            // The studio headphone output takes the columns between the two speaker blocks: PGM 27
            // up to the studio talkback at 33, and EXT on 34 and 35. Here the tone generator sits
            // at 26, before PGM, rather than after EXT.
            this.singleSelectionMatrixIndexes.Add(stdHdpOutputBus, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 27), new MixerFunction(89, 27)) },
                { sub, new MixerCommand(new MixerFunction(88, 28), new MixerFunction(89, 28)) },
                { aux1, new MixerCommand(new MixerFunction(88, 29), new MixerFunction(89, 29)) },
                { aux2, new MixerCommand(new MixerFunction(88, 30), new MixerFunction(89, 30)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 34), new MixerFunction(89, 34), new MixerFunction(88, 35), new MixerFunction(89, 35)) },
                { pfl, new MixerCommand(new MixerFunction(88, 31), new MixerFunction(89, 31)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 32), new MixerFunction(89, 32)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 33), new MixerFunction(89, 33)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(88, 26), new MixerFunction(89, 26)) },
            });

            // The aux output buses offer six choices: PGM, SUB, their own aux bus, the two speaker
            // output buses and the tone generator, so an output bus can itself be a choice here.
            // Their commands go into singleSelectionOutputMatrixIndexes, a separate table.
            // AUX_DANTE_5 uses the function pair 1 and 4, with the tone generator on column 1, AUX
            // 1 on 2, PGM on 3, SUB on 4, the CRM speaker on 5 and the studio speaker on 6.
            this.aux1OutputBus.AddSelectableSource(this.pgm);
            this.aux1OutputBus.AddSelectableSource(this.sub);
            this.aux1OutputBus.AddSelectableSource(this.aux1);
            this.aux1OutputBus.AddSelectableSource(this.crmSpkOutputBus);
            this.aux1OutputBus.AddSelectableSource(this.stdSpkOutputBus);
            this.aux1OutputBus.AddSelectableSource(ToneGenerator);
            this.singleSelectionOutputMatrixIndexes.Add(aux1OutputBus, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(1, 3), new MixerFunction(4, 3)) },
                { sub, new MixerCommand(new MixerFunction(1, 4), new MixerFunction(4, 4)) },
                { aux1, new MixerCommand(new MixerFunction(1, 2), new MixerFunction(4, 2)) },
                { crmSpkOutputBus, new MixerCommand(new MixerFunction(1, 5), new MixerFunction(4, 5)) },
                { stdSpkOutputBus, new MixerCommand(new MixerFunction(1, 6), new MixerFunction(4, 6)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(1,1), new MixerFunction(4,1)) },
            });

            // AUX_DANTE_6 offers AUX 2 where AUX_DANTE_5 offers AUX 1. Otherwise it uses the same
            // columns, on the function pair 7 and 8.
            this.aux2OutputBus.AddSelectableSource(this.pgm);
            this.aux2OutputBus.AddSelectableSource(this.sub);
            this.aux2OutputBus.AddSelectableSource(this.aux2);
            this.aux2OutputBus.AddSelectableSource(this.crmSpkOutputBus);
            this.aux2OutputBus.AddSelectableSource(this.stdSpkOutputBus);
            this.aux2OutputBus.AddSelectableSource(ToneGenerator);
            this.singleSelectionOutputMatrixIndexes.Add(aux2OutputBus, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(7, 3), new MixerFunction(8, 3)) },
                { sub, new MixerCommand(new MixerFunction(7, 4), new MixerFunction(8, 4)) },
                { aux2, new MixerCommand(new MixerFunction(7, 2), new MixerFunction(8, 2)) },
                { crmSpkOutputBus, new MixerCommand(new MixerFunction(7, 5), new MixerFunction(8, 5)) },
                { stdSpkOutputBus, new MixerCommand(new MixerFunction(7, 6), new MixerFunction(8, 6)) },
                { ToneGenerator, new MixerCommand(new MixerFunction(7,1), new MixerFunction(8,1)) },
            });
            //BusRec1

            this.BusRec1.PGM = this.pgm;
            // REC1 gets the four mix buses, the tone generator and two N-1 buses: N-1 1, which
            // holds TELCO 2, and N-1 3, which holds TELCO 3. REC2 below takes N-1 2 and N-1 4
            // instead.
            this.BusRec1.SUB = this.sub;
            this.BusRec1.AUX1 = this.aux1;
            this.BusRec1.AUX2 = this.aux2;
            this.BusRec1.NMinusOne1 = busMinus1;
            this.BusRec1.NMinusOne2 = busMinus3;
            this.BusRec1.Tone = ToneGenerator;

            // The four monitoring-bus links are set only when the stored object is a
            // BusRecMonitoring. For any other type this block is skipped silently, and those links
            // are left unset.
            if (BusRec1 is BusRecMonitoring bRec1)
            {
                bRec1.SpeakerControlRoom = BusControlRoomSpk;
                bRec1.HeadphoneControlRoom = BusControlRoomHdp;
                bRec1.SpeakerStudio = BusStudioSpk;
                bRec1.HeadphoneStudio = BusStudioHdp;
            }

            // REC1 has two kinds of entries. Monitoring choices use 88 and 89 on columns 50 (tone)
            // to 58 (EXT), and each carries GainZeroFunctions (92, 2) and (90, 2). The two N-1
            // choices send one function each: (92, 3) for N-1 1 and (90, 3) for N-1 3. So 92 and
            // 90 appear in both kinds, with parameter 2 in one and 3 in the other. EXT has one
            // column pair here (58), not the two it has elsewhere.
            this.singleSelectionMatrixIndexes.Add(this.BusRec1, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 51), new MixerFunction(89, 51)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { sub, new MixerCommand(new MixerFunction(88, 52), new MixerFunction(89, 52)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { aux1, new MixerCommand(new MixerFunction(88, 53), new MixerFunction(89, 53)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { aux2, new MixerCommand(new MixerFunction(88, 54), new MixerFunction(89, 54)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { BusExt, new MixerCommand(new MixerFunction(88, 58), new MixerFunction(89, 58)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { pfl, new MixerCommand(new MixerFunction(88, 55), new MixerFunction(89, 55)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 56), new MixerFunction(89, 56)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 57), new MixerFunction(89, 57)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
                { busMinus1, new MixerCommand(new MixerFunction(92, 3))},
                { busMinus3, new MixerCommand(new MixerFunction(90, 3))},
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 50), new MixerFunction(89, 50)){GainZeroFunctions = new MixerFunction[]{ new MixerFunction(92,2),new MixerFunction(90,2)} } },
            });

            //BusRec2

            this.BusRec2.PGM = this.pgm;
            this.BusRec2.SUB = this.sub;
            this.BusRec2.AUX1 = this.aux1;
            this.BusRec2.AUX2 = this.aux2;
            this.BusRec2.NMinusOne1 = busMinus2;
            this.BusRec2.NMinusOne2 = busMinus4;
            this.BusRec2.Tone = ToneGenerator;
            // The same type test as for REC1. It holds only if BusRec2Monitoring is a
            // BusRecMonitoring; otherwise REC2 keeps no speaker or headphone links.
            if (BusRec2 is BusRecMonitoring bRec2)
            {
                bRec2.SpeakerControlRoom = BusControlRoomSpk;
                bRec2.HeadphoneControlRoom = BusControlRoomHdp;
                bRec2.SpeakerStudio = BusStudioSpk;
                bRec2.HeadphoneStudio = BusStudioHdp;
            }
            // REC2 repeats REC1's layout 12 columns higher, with the tone generator at 62, PGM at
            // 63 and EXT at 70. It uses functions 93 and 91 where REC1 uses 92 and 90, so N-1 2 is
            // (93, 3), N-1 4 is (91, 3) and the GainZeroFunctions are (93, 2) and (91, 2).
            this.singleSelectionMatrixIndexes.Add(this.BusRec2, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 63), new MixerFunction(89, 63)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { sub, new MixerCommand(new MixerFunction(88, 64), new MixerFunction(89, 64)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { aux1, new MixerCommand(new MixerFunction(88, 65), new MixerFunction(89, 65)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { aux2, new MixerCommand(new MixerFunction(88, 66), new MixerFunction(89, 66)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { BusExt, new MixerCommand(new MixerFunction(88, 70), new MixerFunction(89, 70)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { pfl, new MixerCommand(new MixerFunction(88, 67), new MixerFunction(89, 67)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 68), new MixerFunction(89, 68)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 69), new MixerFunction(89, 69)) { GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
                { busMinus2, new MixerCommand(new MixerFunction(93, 3))},
                { busMinus4, new MixerCommand(new MixerFunction(91, 3))},
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 62), new MixerFunction(89, 62)){GainZeroFunctions = new MixerFunction[]{ new MixerFunction(93,2),new MixerFunction(91,2)} } },
            });

            //USB1
            this.monitorUsb1.AddSelectableSource(this.pgm);
            this.monitorUsb1.AddSelectableSource(this.sub);
            this.monitorUsb1.AddSelectableSource(this.aux1);
            this.monitorUsb1.AddSelectableSource(this.aux2);
            this.monitorUsb1.AddSelectableSource(this.BusControlRoomHdp, true);
            this.monitorUsb1.AddSelectableSource(this.BusControlRoomSpk, true);
            this.monitorUsb1.AddSelectableSource(this.BusStudioHdp, true);
            this.monitorUsb1.AddSelectableSource(this.BusStudioSpk, true);
            this.monitorUsb1.AddSelectableSource(ToneGenerator);
            // The monitor output blocks from USB1 on share one layout, with the tone generator
            // first. On USB1 the tone generator is 74, PGM 75, SUB 76, AUX 1 77, AUX 2 78, PFL 79,
            // the control-room talkback 80, the studio talkback 81, and EXT 82 and 83. USB2
            // (86–95), DIGITAL (98–107) and TALKBOX (110–119) repeat this layout in steps of 12.
            this.singleSelectionMatrixIndexes.Add(this.monitorUsb1, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 75), new MixerFunction(89, 75)) },
                { sub, new MixerCommand(new MixerFunction(88, 76), new MixerFunction(89, 76)) },
                { aux1, new MixerCommand(new MixerFunction(88, 77), new MixerFunction(89, 77)) },
                { aux2, new MixerCommand(new MixerFunction(88, 78), new MixerFunction(89, 78)) },
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 74), new MixerFunction(89, 74)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 82), new MixerFunction(89, 82), new MixerFunction(88, 83), new MixerFunction(89, 83)) },
                { pfl, new MixerCommand(new MixerFunction(88, 79), new MixerFunction(89, 79)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 80), new MixerFunction(89, 80)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 81), new MixerFunction(89, 81)) },
            });

            //USB2
            this.monitorUsb2.AddSelectableSource(this.pgm);
            this.monitorUsb2.AddSelectableSource(this.sub);
            this.monitorUsb2.AddSelectableSource(this.aux1);
            this.monitorUsb2.AddSelectableSource(this.aux2);
            this.monitorUsb2.AddSelectableSource(this.BusControlRoomHdp, true);
            this.monitorUsb2.AddSelectableSource(this.BusControlRoomSpk, true);
            this.monitorUsb2.AddSelectableSource(this.BusStudioHdp, true);
            this.monitorUsb2.AddSelectableSource(this.BusStudioSpk, true);
            this.monitorUsb2.AddSelectableSource(ToneGenerator);
            // USB2's block starts at 86, twelve above USB1's 74.
            this.singleSelectionMatrixIndexes.Add(this.monitorUsb2, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 87), new MixerFunction(89, 87)) },
                { sub, new MixerCommand(new MixerFunction(88, 88), new MixerFunction(89, 88)) },
                { aux1, new MixerCommand(new MixerFunction(88, 89), new MixerFunction(89, 89)) },
                { aux2, new MixerCommand(new MixerFunction(88, 90), new MixerFunction(89, 90)) },
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 86), new MixerFunction(89, 86)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 94), new MixerFunction(89, 94), new MixerFunction(88, 95), new MixerFunction(89, 95)) },
                { pfl, new MixerCommand(new MixerFunction(88, 91), new MixerFunction(89, 91)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 92), new MixerFunction(89, 92)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 93), new MixerFunction(89, 93)) },
            });

            //Digital
            this.monitorDigital.AddSelectableSource(this.pgm);
            this.monitorDigital.AddSelectableSource(this.sub);
            this.monitorDigital.AddSelectableSource(this.aux1);
            this.monitorDigital.AddSelectableSource(this.aux2);
            this.monitorDigital.AddSelectableSource(this.BusControlRoomHdp, true);
            this.monitorDigital.AddSelectableSource(this.BusControlRoomSpk, true);
            this.monitorDigital.AddSelectableSource(this.BusStudioHdp, true);
            this.monitorDigital.AddSelectableSource(this.BusStudioSpk, true);
            this.monitorDigital.AddSelectableSource(ToneGenerator);
            // DIGITAL's block starts at 98. Its EXT entry uses columns 106 and 107 on both 88 and
            // 89.
            this.singleSelectionMatrixIndexes.Add(this.monitorDigital, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 99), new MixerFunction(89, 99)) },
                { sub, new MixerCommand(new MixerFunction(88, 100), new MixerFunction(89, 100)) },
                { aux1, new MixerCommand(new MixerFunction(88, 101), new MixerFunction(89, 101)) },
                { aux2, new MixerCommand(new MixerFunction(88, 102), new MixerFunction(89, 102)) },
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 98), new MixerFunction(89, 98)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 106), new MixerFunction(89, 106), new MixerFunction(88, 107), new MixerFunction(89, 107)) },
                { pfl, new MixerCommand(new MixerFunction(88, 103), new MixerFunction(89, 103)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 104), new MixerFunction(89, 104)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 105), new MixerFunction(89, 105)) },
            });

            monitorTalkbox.AddSelectableSource(this.pgm);
            monitorTalkbox.AddSelectableSource(this.sub);
            monitorTalkbox.AddSelectableSource(this.aux1);
            monitorTalkbox.AddSelectableSource(this.aux2);
            monitorTalkbox.AddSelectableSource(this.BusControlRoomHdp, true);
            monitorTalkbox.AddSelectableSource(this.BusControlRoomSpk, true);
            monitorTalkbox.AddSelectableSource(this.BusStudioHdp, true);
            monitorTalkbox.AddSelectableSource(this.BusStudioSpk, true);
            monitorTalkbox.AddSelectableSource(ToneGenerator);
            // TALKBOX is a local bus. Its block starts at 110, and it reaches an output only
            // through DANTE ST 5-6 below.
            this.singleSelectionMatrixIndexes.Add(monitorTalkbox, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 111), new MixerFunction(89, 111)) },
                { sub, new MixerCommand(new MixerFunction(88, 112), new MixerFunction(89, 112)) },
                { aux1, new MixerCommand(new MixerFunction(88, 113), new MixerFunction(89, 113)) },
                { aux2, new MixerCommand(new MixerFunction(88, 114), new MixerFunction(89, 114)) },
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 110), new MixerFunction(89, 110)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 118), new MixerFunction(89, 118), new MixerFunction(88, 119), new MixerFunction(89, 119)) },
                { pfl, new MixerCommand(new MixerFunction(88, 115), new MixerFunction(89, 115)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 116), new MixerFunction(89, 116)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 117), new MixerFunction(89, 117)) },
            });

            monitorA20.AddSelectableSource(this.pgm);
            monitorA20.AddSelectableSource(this.sub);
            monitorA20.AddSelectableSource(this.aux1);
            monitorA20.AddSelectableSource(this.aux2);
            monitorA20.AddSelectableSource(this.BusControlRoomHdp, true);
            monitorA20.AddSelectableSource(this.BusControlRoomSpk, true);
            monitorA20.AddSelectableSource(this.BusStudioHdp, true);
            monitorA20.AddSelectableSource(this.BusStudioSpk, true);
            monitorA20.AddSelectableSource(ToneGenerator);
            // A20's block starts at 134, two steps of 12 after TALKBOX's 110. It feeds DANTE ST
            // 7-8 below.
            this.singleSelectionMatrixIndexes.Add(monitorA20, new Dictionary<IBusInputEntity, MixerCommand>()
            {
                { pgm, new MixerCommand(new MixerFunction(88, 135), new MixerFunction(89, 135)) },
                { sub, new MixerCommand(new MixerFunction(88, 136), new MixerFunction(89, 136)) },
                { aux1, new MixerCommand(new MixerFunction(88, 137), new MixerFunction(89, 137)) },
                { aux2, new MixerCommand(new MixerFunction(88, 138), new MixerFunction(89, 138)) },
                {ToneGenerator, new MixerCommand(new MixerFunction(88, 134), new MixerFunction(89, 134)) },
                { BusExt, new MixerCommand(new MixerFunction(88, 142), new MixerFunction(89, 142), new MixerFunction(88, 143), new MixerFunction(89, 143)) },
                { pfl, new MixerCommand(new MixerFunction(88, 139), new MixerFunction(89, 139)) },
                { BusTbControlRoom, new MixerCommand(new MixerFunction(88, 140), new MixerFunction(89, 140)) },
                { BusTbStudio, new MixerCommand(new MixerFunction(88, 141), new MixerFunction(89, 141)) },
            });

            //Outputs
            OutputAnalogStereo outAnalogStereo1 = new OutputAnalogStereoFixedBusPGM("OUT-1") { Guid = "OUT1_OUTPUT" };
            // OUT-2 follows REC1, which is both its SelectedBus and its GainEntity below. OUT-3
            // and OUT-4 take the CRM and studio speaker buses and carry the rj45 icon. OUT-1,
            // created just above, is a PGM-fixed output type and gets its own gain evaluator on
            // function 82.
            OutputAnalogSimpleBusRec1Monitoring outAnalogSimpleStereo1 = new OutputAnalogSimpleBusRec1Monitoring("OUT-2") { Guid = "OUT2_OUTPUT" };
            OutputAnalogSimpleBusSingleSelection outAnalogSimpleStereo2 = new OutputAnalogSimpleBusSingleSelection("OUT-3") { Guid = "OUT3_OUTPUT", PreferredIcon = MainMenuImage.rj45 };
            OutputAnalogSimpleBusSingleSelection outAnalogSimpleStereo3 = new OutputAnalogSimpleBusSingleSelection("OUT-4") { Guid = "OUT4_OUTPUT", PreferredIcon = MainMenuImage.rj45 };
            // The AESEBU and USB outputs are marked as digital and get a gain range of -24 to -12
            // in steps of 0.1, which gives (−12 − (−24)) / 0.1 + 1 = 121 settings. Each output
            // gets its own RangeValue. The USB outputs are also flagged UsbOutput.
            this.outDigital = new OutputDigitalStereoBusSingleSelection("AESEBU") { Guid = "DIGITAL_OUTPUT", SubCategory = "DIGITAL", Gain = new RangeValue() { MinValue = -24, MaxValue = -12, Step = 0.1 }, DigitalOutput = true };
            this.outUsb1 = new OutputDigitalSimpleBusSingleSelection("USB 1") { Guid = "USB1_OUTPUT", SubCategory = "USB", Gain = new RangeValue() { MinValue = -24, MaxValue = -12, Step = 0.1 }, DigitalOutput = true, UsbOutput = true };
            this.outUsb2 = new OutputDigitalSimpleBusSingleSelection("USB 2") { Guid = "USB2_OUTPUT", SubCategory = "USB", Gain = new RangeValue() { MinValue = -24, MaxValue = -12, Step = 0.1 }, DigitalOutput = true, UsbOutput = true };
            // DANTE ST 1-2 to DANTE ST 7-8 are simple digital outputs whose GainEntity is set
            // below to the same bus they play. DANTE ST 9-10 and DANTE ST 11-12 are stereo
            // selection outputs fed by the aux output buses. DANTE ST 13-14 and DANTE ST 15-16 are
            // plain OutputDigitalStereo objects.
            this.outDante1 = new OutputDigitalSimpleBusRec2Monitoring("DANTE ST 1-2") { Guid = "DANTE1_OUTPUT", SubCategory = "DANTE", }; // GainEntity = BusRec2
            this.outDante2 = new OutputDigitalSimpleBusSingleSelection("DANTE ST 3-4") { Guid = "DANTE2_OUTPUT", SubCategory = "DANTE", }; // GainEntity = stdHdpOutputBus
            this.outDante3 = new OutputDigitalSimpleBusSingleSelection("DANTE ST 5-6") { Guid = "DANTE3_OUTPUT", SubCategory = "DANTE", }; // GainEntity = monitorTalkbox
            this.outDante4 = new OutputDigitalSimpleBusSingleSelection("DANTE ST 7-8") { Guid = "DANTE4_OUTPUT", SubCategory = "DANTE", }; // GainEntity = monitorA20
            this.outDante5 = new OutputDigitalStereoBusSingleSelection("DANTE ST 9-10") { Guid = "DANTE5_OUTPUT", SubCategory = "DANTE" };
            this.outDante6 = new OutputDigitalStereoBusSingleSelection("DANTE ST 11-12") { Guid = "DANTE6_OUTPUT", SubCategory = "DANTE" };
            this.outDante7 = new OutputDigitalStereo("DANTE ST 13-14 PGM") { Guid = "DANTE7_OUTPUT", SubCategory = "DANTE" };
            this.outDante8 = new OutputDigitalStereo("DANTE ST 15-16 SUB") { Guid = "DANTE8_OUTPUT", SubCategory = "DANTE" };

            // Six outputs get a GainMatrixEvaluator keyed by the output itself. They are OUT-1 on
            // 82, DANTE ST 9-10 on 84, DANTE ST 11-12 on 85, DANTE ST 15-16 on 83, AESEBU on 86
            // and DANTE ST 13-14 on 109. All use the same trailing 1, 3, 2, 4 as the source
            // evaluators, plus the audio_other category. None of the outputs given a GainEntity
            // below appears in this table.
            this.outMatrixGainIndexes.Add(outAnalogStereo1, new GainMatrixEvaluator(82, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
            this.outMatrixGainIndexes.Add(outDante5, new GainMatrixEvaluator(84, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
            this.outMatrixGainIndexes.Add(outDante6, new GainMatrixEvaluator(85, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
            this.outMatrixGainIndexes.Add(outDante7, new GainMatrixEvaluator(109, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
            this.outMatrixGainIndexes.Add(outDante8, new GainMatrixEvaluator(83, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));
            this.outMatrixGainIndexes.Add(outDigital, new GainMatrixEvaluator(86, 1, 3, 2, 4, OxygenProtocolCategory.audio_other));

            // SelectedBus ties each output to the bus it plays. Wherever GainEntity is also set,
            // it names that same bus.
            outAnalogStereo1.SelectedBus = this.pgm;
            outAnalogSimpleStereo1.SelectedBus = this.BusRec1;
            outAnalogSimpleStereo1.GainEntity = this.BusRec1;
            outAnalogSimpleStereo2.SelectedBus = this.crmSpkOutputBus;
            outAnalogSimpleStereo3.SelectedBus = this.stdSpkOutputBus;

            // DANTE ST 1-2 follows REC2, just as OUT-2 follows REC1.
            outDante1.SelectedBus = BusRec2;
            outDante1.GainEntity = BusRec2;

            outDante2.SelectedBus = stdHdpOutputBus;
            outDante2.GainEntity = stdHdpOutputBus;

            outDante3.SelectedBus = monitorTalkbox;
            outDante3.GainEntity = monitorTalkbox;

            outDante4.SelectedBus = monitorA20;
            outDante4.GainEntity = monitorA20;

            // The two stereo Dante outputs follow the aux output buses. They get no GainEntity;
            // they have entries in outMatrixGainIndexes instead.
            outDante5.SelectedBus = aux1OutputBus;
            outDante6.SelectedBus = aux2OutputBus;

            // The USB outputs follow the USB monitor buses, which also serve as their GainEntity.
            outUsb1.SelectedBus = monitorUsb1;
            outUsb1.GainEntity = monitorUsb1;
            outUsb2.SelectedBus = monitorUsb2;
            outUsb2.GainEntity = monitorUsb2;

            // AESEBU follows the DIGITAL monitor bus. Like the stereo Dante outputs, it has an
            // evaluator entry rather than a GainEntity.
            outDigital.SelectedBus = monitorDigital;

            this.AvailableOutputs.Add(outAnalogStereo1);
            this.AvailableOutputs.Add(outAnalogSimpleStereo1);
            this.AvailableOutputs.Add(outAnalogSimpleStereo2);
            this.AvailableOutputs.Add(outAnalogSimpleStereo3);
            this.AvailableOutputs.Add(outDigital);

            this.AvailableOutputs.Add(outUsb1);
            this.AvailableOutputs.Add(outUsb2);
            this.AvailableOutputs.Add(outDante1);
            this.AvailableOutputs.Add(outDante2);
            this.AvailableOutputs.Add(outDante3);
            this.AvailableOutputs.Add(outDante4);
            this.AvailableOutputs.Add(outDante5);
            this.AvailableOutputs.Add(outDante6);
            this.AvailableOutputs.Add(outDante7);
            this.AvailableOutputs.Add(outDante8);

            // The observer receives the output list once all fifteen outputs have been added. This
            // happens before the phantom, phase, meter and offset data below are filled, and well
            // before the source list is reported.
            observer.OutputsListUpdate(this.AvailableOutputs);

            //Comandi vari
            //Phantom
            this.sourceMicIndexes.Add(mic1, new SourceMicData(0x1));
            // MIC 1 to MIC 5 get SourceMicData values 0x1 to 0x5 in name order. In the automix,
            // expander and talkback tables above, MIC 5 is placed before MIC 4, but not here.
            this.sourceMicIndexes.Add(mic2, new SourceMicData(0x2));
            this.sourceMicIndexes.Add(mic3, new SourceMicData(0x3));
            this.sourceMicIndexes.Add(mic4, new SourceMicData(0x4));
            this.sourceMicIndexes.Add(mic5, new SourceMicData(0x5));

            //Phase invert
            this.sourcePhaseIndexes.Add(mic1, new MixerCommand(new MixerFunction(125, 1)));
            // For MIC 1 to MIC 3 the phase function is the gain function minus one: 125, 118 and
            // 111. MIC 5 and MIC 4 use 175 and 181, the same functions as MONO 1 and TELCO 2 and
            // as MONO 2 and TELCO 3, one below their EQ functions 176 and 182.
            this.sourcePhaseIndexes.Add(mic2, new MixerCommand(new MixerFunction(118, 1)));
            this.sourcePhaseIndexes.Add(mic3, new MixerCommand(new MixerFunction(111, 1)));
            this.sourcePhaseIndexes.Add(mic5, new MixerCommand(new MixerFunction(175, 1)));
            this.sourcePhaseIndexes.Add(mic4, new MixerCommand(new MixerFunction(181, 1)));

            // TELCO 1 inverts on function 90, one below its gain 91 and two below its EQ 92. TELCO
            // 1 appears only once in this table.
            this.sourcePhaseIndexes.Add(telco1, new MixerCommand(new MixerFunction(90, 1)));

            // Stereo and Dante sources send two phase functions, one for each half. STEREO 1
            // combines the 175 and 181 of its mono halves, STEREO 2 uses 12 and 17, STEREO 3 uses
            // 1 and 6, and DANTE 1 combines TELCO 4's 162 and TELCO 5's 163.
            this.sourcePhaseIndexes.Add(stereo1, new MixerCommand(new MixerFunction(175, 1), new MixerFunction(181, 1)));
            this.sourcePhaseIndexes.Add(mono1, new MixerCommand(new MixerFunction(175, 1)));
            this.sourcePhaseIndexes.Add(mono2, new MixerCommand(new MixerFunction(181, 1)));
            this.sourcePhaseIndexes.Add(telco2, new MixerCommand(new MixerFunction(175, 1)));
            this.sourcePhaseIndexes.Add(telco3, new MixerCommand(new MixerFunction(181, 1)));
            this.sourcePhaseIndexes.Add(stereo2, new MixerCommand(new MixerFunction(12, 1), new MixerFunction(17, 1)));
            this.sourcePhaseIndexes.Add(mono3, new MixerCommand(new MixerFunction(12, 1)));
            this.sourcePhaseIndexes.Add(mono4, new MixerCommand(new MixerFunction(17, 1)));
            this.sourcePhaseIndexes.Add(stereo3, new MixerCommand(new MixerFunction(1, 1), new MixerFunction(6, 1)));
            this.sourcePhaseIndexes.Add(mono5, new MixerCommand(new MixerFunction(1, 1)));
            this.sourcePhaseIndexes.Add(mono6, new MixerCommand(new MixerFunction(6, 1)));
            this.sourcePhaseIndexes.Add(stereo4, new MixerCommand(new MixerFunction(188, 1), new MixerFunction(189, 1)));
            this.sourcePhaseIndexes.Add(dante1, new MixerCommand(new MixerFunction(162, 1), new MixerFunction(163, 1)));
            this.sourcePhaseIndexes.Add(telco4, new MixerCommand(new MixerFunction(162, 1)));
            this.sourcePhaseIndexes.Add(telco5, new MixerCommand(new MixerFunction(163, 1)));
            this.sourcePhaseIndexes.Add(dante2, new MixerCommand(new MixerFunction(152, 1), new MixerFunction(153, 1)));
            this.sourcePhaseIndexes.Add(dante3, new MixerCommand(new MixerFunction(64, 1), new MixerFunction(65, 1)));
            this.sourcePhaseIndexes.Add(dante4, new MixerCommand(new MixerFunction(43, 1), new MixerFunction(44, 1)));
            this.sourcePhaseIndexes.Add(dante5, new MixerCommand(new MixerFunction(23, 1), new MixerFunction(24, 1)));
            this.sourcePhaseIndexes.Add(dante6, new MixerCommand(new MixerFunction(33, 1), new MixerFunction(34, 1)));
            this.sourcePhaseIndexes.Add(dante7, new MixerCommand(new MixerFunction(132, 1), new MixerFunction(133, 1)));
            this.sourcePhaseIndexes.Add(dante8, new MixerCommand(new MixerFunction(142, 1), new MixerFunction(143, 1)));
            // USB 1 and USB 2 reuse the phase pairs of DANTE 7 (132, 133) and DANTE 8 (142, 143),
            // as they do in the gain and EQ tables.
            this.sourcePhaseIndexes.Add(usb1, new MixerCommand(new MixerFunction(132, 1), new MixerFunction(133, 1)));
            this.sourcePhaseIndexes.Add(usb2, new MixerCommand(new MixerFunction(142, 1), new MixerFunction(143, 1)));

            //Vu meter
            mic1.VuMeterPostGain.EngineIdL = 1;
            // Each source has a post-gain meter and a pre-gain meter, each with a left and a right
            // engine id. Mono inputs set the same id on both sides. MIC 1 to MIC 3 and TELCO 1
            // take post-gain ids 1, 2, 3 and 5 and pre-gain ids 49, 50, 51 and 53, so each
            // pre-gain id is its post-gain id plus 48.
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

            // The automix uses id 4 in all four meter slots, so its pre-gain and post-gain meters
            // read the same engine id.
            micAutoMix.VuMeterPostGain.EngineIdL = 4;
            micAutoMix.VuMeterPostGain.EngineIdR = 4;
            micAutoMix.VuMeterPreGain.EngineIdL = 4;
            micAutoMix.VuMeterPreGain.EngineIdR = 4;

            telco1.VuMeterPostGain.EngineIdL = 5;
            telco1.VuMeterPostGain.EngineIdR = 5;
            telco1.VuMeterPreGain.EngineIdL = 53;
            telco1.VuMeterPreGain.EngineIdR = 53;

            // The mono ids are kept in locals so that sources sharing a channel can copy them: 35
            // and 63 for MONO 1, 34 and 62 for MONO 2. Each local pair holds the same number on
            // both sides. A stereo source built from two monos therefore takes its left id from
            // the first mono's locals and its right id from the second's.
            int mono1L = 35;
            int mono1R = 35;
            int mono1PreL = 63;
            int mono1PreR = 63;


            mono1.VuMeterPostGain.EngineIdL = mono1L;
            mono1.VuMeterPostGain.EngineIdR = mono1R;
            mono1.VuMeterPreGain.EngineIdL = mono1PreL;
            mono1.VuMeterPreGain.EngineIdR = mono1PreR;


            int mono2L = 34;
            int mono2R = 34;
            int mono2PreL = 62;
            int mono2PreR = 62;

            mono2.VuMeterPostGain.EngineIdL = mono2L;
            mono2.VuMeterPostGain.EngineIdR = mono2R;
            mono2.VuMeterPreGain.EngineIdL = mono2PreL;
            mono2.VuMeterPreGain.EngineIdR = mono2PreR;

            // MIC 5 and TELCO 2 copy MONO 1's ids, and MIC 4 and TELCO 3 copy MONO 2's. STEREO 1
            // then ends up with post-gain 35 on the left and 34 on the right, and pre-gain 63 and
            // 62.
            mic5.VuMeterPostGain.EngineIdL = mono1L;
            mic5.VuMeterPostGain.EngineIdR = mono1L;
            mic5.VuMeterPreGain.EngineIdL = mono1PreL;
            mic5.VuMeterPreGain.EngineIdR = mono1PreL;

            mic4.VuMeterPostGain.EngineIdL = mono2L;
            mic4.VuMeterPostGain.EngineIdR = mono2L;
            mic4.VuMeterPreGain.EngineIdL = mono2PreL;
            mic4.VuMeterPreGain.EngineIdR = mono2PreL;

            telco2.VuMeterPostGain.EngineIdL = mono1L;
            telco2.VuMeterPostGain.EngineIdR = mono1L;
            telco2.VuMeterPreGain.EngineIdL = mono1PreL;
            telco2.VuMeterPreGain.EngineIdR = mono1PreL;

            telco3.VuMeterPostGain.EngineIdL = mono2L;
            telco3.VuMeterPostGain.EngineIdR = mono2L;
            telco3.VuMeterPreGain.EngineIdL = mono2PreL;
            telco3.VuMeterPreGain.EngineIdR = mono2PreL;

            stereo1.VuMeterPostGain.EngineIdL = mono1L;
            stereo1.VuMeterPostGain.EngineIdR = mono2L;
            stereo1.VuMeterPreGain.EngineIdL = mono1PreL;
            stereo1.VuMeterPreGain.EngineIdR = mono2PreL;

            // MONO 3 to MONO 6 follow the same pattern: MONO 3 uses 37 and 65, MONO 4 36 and 64,
            // MONO 5 39 and 67, and MONO 6 38 and 66. STEREO 2 therefore reads post-gain 37 and
            // 36, and STEREO 3 reads 39 and 38. In each pair the only_left mono has the higher id.
            int mono3L = 37;
            int mono3R = 37;
            int mono3PreL = 65;
            int mono3PreR = 65;
            mono3.VuMeterPostGain.EngineIdL = mono3L;
            mono3.VuMeterPostGain.EngineIdR = mono3R;
            mono3.VuMeterPreGain.EngineIdL = mono3PreL;
            mono3.VuMeterPreGain.EngineIdR = mono3PreR;

            int mono4L = 36;
            int mono4R = 36;
            int mono4PreL = 64;
            int mono4PreR = 64;
            mono4.VuMeterPostGain.EngineIdL = mono4L;
            mono4.VuMeterPostGain.EngineIdR = mono4R;
            mono4.VuMeterPreGain.EngineIdL = mono4PreL;
            mono4.VuMeterPreGain.EngineIdR = mono4PreR;

            stereo2.VuMeterPostGain.EngineIdL = mono3L;
            stereo2.VuMeterPostGain.EngineIdR = mono4L;
            stereo2.VuMeterPreGain.EngineIdL = mono3PreL;
            stereo2.VuMeterPreGain.EngineIdR = mono4PreL;

            int mono5L = 39;
            int mono5R = 39;
            int mono5PreL = 67;
            int mono5PreR = 67;

            mono5.VuMeterPostGain.EngineIdL = mono5L;
            mono5.VuMeterPostGain.EngineIdR = mono5L;
            mono5.VuMeterPreGain.EngineIdL = mono5PreL;
            mono5.VuMeterPreGain.EngineIdR = mono5PreL;

            int mono6L = 38;
            int mono6R = 38;
            int mono6PreL = 66;
            int mono6PreR = 66;

            mono6.VuMeterPostGain.EngineIdL = mono6L;
            mono6.VuMeterPostGain.EngineIdR = mono6L;
            mono6.VuMeterPreGain.EngineIdL = mono6PreL;
            mono6.VuMeterPreGain.EngineIdR = mono6PreL;

            stereo3.VuMeterPostGain.EngineIdL = mono5L;
            stereo3.VuMeterPostGain.EngineIdR = mono6L;
            stereo3.VuMeterPreGain.EngineIdL = mono5PreL;
            stereo3.VuMeterPreGain.EngineIdR = mono6PreL;

            // STEREO 4 is the only STEREO source with distinct left and right ids of its own:
            // post-gain 6 and 7 and pre-gain 54 and 55. These keep the same distance of 48 as the
            // MIC 1 to MIC 3 ids.
            int stereo4L = 6;
            int stereo4R = 7;
            int stereo4PreL = 54;
            int stereo4PreR = 55;

            stereo4.VuMeterPostGain.EngineIdL = stereo4L;
            stereo4.VuMeterPostGain.EngineIdR = stereo4R;
            stereo4.VuMeterPreGain.EngineIdL = stereo4PreL;
            stereo4.VuMeterPreGain.EngineIdR = stereo4PreR;

            // TELCO 4 uses 11 and 57, and TELCO 5 uses 10 and 56. DANTE 1 below combines them:
            // post-gain 11 on the left and 10 on the right, pre-gain 57 and 56.
            int telco4L = 11;
            int telco4R = 11;
            int telco4PreL = 57;
            int telco4PreR = 57;

            telco4.VuMeterPostGain.EngineIdL = telco4L;
            telco4.VuMeterPostGain.EngineIdR = telco4L;
            telco4.VuMeterPreGain.EngineIdL = telco4PreL;
            telco4.VuMeterPreGain.EngineIdR = telco4PreL;

            int telco5L = 10;
            int telco5R = 10;
            int telco5PreL = 56;
            int telco5PreR = 56;

            telco5.VuMeterPostGain.EngineIdL = telco5L;
            telco5.VuMeterPostGain.EngineIdR = telco5L;
            telco5.VuMeterPreGain.EngineIdL = telco5PreL;
            telco5.VuMeterPreGain.EngineIdR = telco5PreL;

            dante1.VuMeterPostGain.EngineIdL = 11;
            dante1.VuMeterPostGain.EngineIdR = 10;
            dante1.VuMeterPreGain.EngineIdL = 57;
            dante1.VuMeterPreGain.EngineIdR = 56;

            // DANTE 2 to DANTE 6 have their own ids, and in each the post-gain right id is one
            // below the left, as in DANTE 2's 13 and 12. The pre-gain ids rise from left to right
            // for DANTE 2 and DANTE 3 (58/59, 60/61) but fall for DANTE 4 to DANTE 6 (69/68,
            // 71/70, 73/72).
            dante2.VuMeterPostGain.EngineIdL = 13;
            dante2.VuMeterPostGain.EngineIdR = 12;
            dante2.VuMeterPreGain.EngineIdL = 58;
            dante2.VuMeterPreGain.EngineIdR = 59;

            dante3.VuMeterPostGain.EngineIdL = 15;
            dante3.VuMeterPostGain.EngineIdR = 14;
            dante3.VuMeterPreGain.EngineIdL = 60;
            dante3.VuMeterPreGain.EngineIdR = 61;

            dante4.VuMeterPostGain.EngineIdL = 17;
            dante4.VuMeterPostGain.EngineIdR = 16;
            dante4.VuMeterPreGain.EngineIdL = 69;
            dante4.VuMeterPreGain.EngineIdR = 68;

            dante5.VuMeterPostGain.EngineIdL = 19;
            dante5.VuMeterPostGain.EngineIdR = 18;
            dante5.VuMeterPreGain.EngineIdL = 71;
            dante5.VuMeterPreGain.EngineIdR = 70;

            dante6.VuMeterPostGain.EngineIdL = 21;
            dante6.VuMeterPostGain.EngineIdR = 20;
            dante6.VuMeterPreGain.EngineIdL = 73;
            dante6.VuMeterPreGain.EngineIdR = 72;

            // The USB ids count upwards from left to right: post-gain 22/23 and 24/25, pre-gain
            // 79/80 and 81/82.
            usb1.VuMeterPostGain.EngineIdL = 22;
            usb1.VuMeterPostGain.EngineIdR = 23;
            usb1.VuMeterPreGain.EngineIdL = 79;
            usb1.VuMeterPreGain.EngineIdR = 80;

            usb2.VuMeterPostGain.EngineIdL = 24;
            usb2.VuMeterPostGain.EngineIdR = 25;
            usb2.VuMeterPreGain.EngineIdL = 81;
            usb2.VuMeterPreGain.EngineIdR = 82;

            // DANTE 7 and DANTE 8 copy the ids of USB 1 and USB 2 with the sides swapped, so the
            // USB ids must be set first. DANTE 7 ends with post-gain left 23 and right 22, and
            // pre-gain left 80 and right 79.
            dante7.VuMeterPostGain.EngineIdL = usb1.VuMeterPostGain.EngineIdR;
            dante7.VuMeterPostGain.EngineIdR = usb1.VuMeterPostGain.EngineIdL;
            dante7.VuMeterPreGain.EngineIdL = usb1.VuMeterPreGain.EngineIdR;
            dante7.VuMeterPreGain.EngineIdR = usb1.VuMeterPreGain.EngineIdL;

            dante8.VuMeterPostGain.EngineIdL = usb2.VuMeterPostGain.EngineIdR;
            dante8.VuMeterPostGain.EngineIdR = usb2.VuMeterPostGain.EngineIdL;
            dante8.VuMeterPreGain.EngineIdL = usb2.VuMeterPreGain.EngineIdR;
            dante8.VuMeterPreGain.EngineIdR = usb2.VuMeterPreGain.EngineIdL;

            // BT has separate sides, post-gain 46/47 and pre-gain 76/77. The telephone below uses
            // one id on both sides, 48 and 78.
            bluetooth.VuMeterPostGain.EngineIdL = 46;
            bluetooth.VuMeterPostGain.EngineIdR = 47;
            bluetooth.VuMeterPreGain.EngineIdL = 76;
            bluetooth.VuMeterPreGain.EngineIdR = 77;

            telephone.VuMeterPostGain.EngineIdL = 48;
            telephone.VuMeterPostGain.EngineIdR = 48;
            telephone.VuMeterPreGain.EngineIdL = 78;
            telephone.VuMeterPreGain.EngineIdR = 78;

            // emptySource and the tone generator set post-gain ids only, both 0. Their pre-gain
            // meters are not set in this method.
            emptySource.VuMeterPostGain.EngineIdL = 0;
            emptySource.VuMeterPostGain.EngineIdR = 0;

            ToneGenerator.VuMeterPostGain.EngineIdL = 0;
            ToneGenerator.VuMeterPostGain.EngineIdR = 0;

            // Bus meters are post-gain only: PGM 26/27, AUX 1 28/29, AUX 2 30/31, SUB 32/33 and
            // PFL 83/84.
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

            //Offset

            OffsetManager.SourceGainOffsets.Add(mic1, -2.5);
            // Gain offsets are registered per source object. MIC 1 to MIC 3 get -2.5. MIC 4, MIC
            // 5, the mono sources, TELCO 2 to TELCO 5 and the stereo sources get 0.3, and TELCO 1
            // gets 0.2. The Dante sources get -0.5 and the USB sources -3.5. The telephone gets
            // -4.1, BT 9.5 and the tone generator -19.0. The automix is the only source in
            // AvailableSources without an entry here.
            OffsetManager.SourceGainOffsets.Add(mic2, -2.5);
            OffsetManager.SourceGainOffsets.Add(mic3, -2.5);
            OffsetManager.SourceGainOffsets.Add(mic4, 0.3);
            OffsetManager.SourceGainOffsets.Add(mic5, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono1, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono2, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono3, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono4, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono5, 0.3);
            OffsetManager.SourceGainOffsets.Add(mono6, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco1, 0.2);
            OffsetManager.SourceGainOffsets.Add(telco2, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco3, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco4, 0.3);
            OffsetManager.SourceGainOffsets.Add(telco5, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo1, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo2, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo3, 0.3);
            OffsetManager.SourceGainOffsets.Add(stereo4, 0.3);
            OffsetManager.SourceGainOffsets.Add(dante1, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante2, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante3, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante4, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante5, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante6, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante7, -0.5);
            OffsetManager.SourceGainOffsets.Add(dante8, -0.5);
            OffsetManager.SourceGainOffsets.Add(usb1, -3.5);
            OffsetManager.SourceGainOffsets.Add(usb2, -3.5);
            OffsetManager.SourceGainOffsets.Add(telephone, -4.1);
            OffsetManager.SourceGainOffsets.Add(bluetooth, 9.5);
            OffsetManager.SourceGainOffsets.Add(ToneGenerator, -19.0);

            // Only MIC 1 to MIC 3, the three sources with a Preamp range, get a preamp offset, -9
            // each.
            OffsetManager.SourcePreAmpOffsets.Add(mic1, -9);
            OffsetManager.SourcePreAmpOffsets.Add(mic2, -9);
            OffsetManager.SourcePreAmpOffsets.Add(mic3, -9);

            //Bus

            this.SetOutputGainOffset(busMinusTelco, -0.4);
            // SetOutputGainOffset is called on N-1 buses, outputs and the PFL bus alike. The N-1
            // values vary widely: TELCO -0.4, TELEPHONE 3.7, BT -11.9 and A20 0. N-1 1 to N-1 4
            // get no call here.
            this.SetOutputGainOffset(busMinusTelephone, 3.7);
            this.SetOutputGainOffset(busMinusBluetooth, -11.9);
            this.SetOutputGainOffset(busMinusA20, 0);
            this.SetOutputGainOffset(outAnalogStereo1, -0.3);
            this.SetOutputGainOffset(outAnalogSimpleStereo1, -0.1);
            this.SetOutputGainOffset(outAnalogSimpleStereo2, -0.1);
            this.SetOutputGainOffset(outAnalogSimpleStereo3, -0.1);
            // The digital outputs get large positive offsets: AESEBU 18.5 and the USB outputs 21.5
            // further down. Each Dante output gets 0.5, OUT-1 gets -0.3 and OUT-2 to OUT-4 get
            // -0.1.
            this.SetOutputGainOffset(this.outDigital, 18.5);

            this.SetOutputGainOffset(this.outDante1, 0.5);
            this.SetOutputGainOffset(this.outDante2, 0.5);
            this.SetOutputGainOffset(this.outDante3, 0.5);
            this.SetOutputGainOffset(this.outDante4, 0.5);
            this.SetOutputGainOffset(this.outDante5, 0.5);
            this.SetOutputGainOffset(this.outDante6, 0.5);
            this.SetOutputGainOffset(this.outDante7, 0.5);
            this.SetOutputGainOffset(this.outDante8, 0.5);

            // PFL is the only main mix bus given an output offset in this method.
            this.SetOutputGainOffset(BusPfl, 0.3);
            this.SetOutputGainOffset(this.outUsb1, 21.5);
            this.SetOutputGainOffset(this.outUsb2, 21.5);

            // The source list is reported only after every source has its tables, meters and
            // offsets, so the list the observer receives here holds fully configured sources.
            observer.SourcesListUpdate(this.AvailableSources);

            // Start runs only once every table, bus, output and offset above is in place and both
            // observer updates have been sent.
            this.Start(null);

            // After Start, one input-pad command is sent with the number 5 and TELCO 1's current
            // Enabled flag, so that flag's state is sent as the last step of initialization.
            this.SendInputPadCommand(5, this.telco1.Enabled);
        }

    }

}
