/*
 * Implements this engine's part of the engine interface and its automix calls. InitGPIOController
 * registers the input sources with their GPI and GPO modes and wires mics 2 and 3 as gated mic
 * sources. SetGpioTelBtDataPackage maps incoming GPIO status into those mics and the observer.
 * ManageBridgeVersionUpdate enables either the USB or the Dante entities from the bridge
 * configuration. The automix methods look up a source's MixerCommand in the engine's index
 * dictionaries, turn its parameters into ints through CompressorController or by scaling by 1000,
 * and write them to the DSP as packets. Sources with no entry are skipped.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine1000D : AbstractTaltavioDSPEngine, IAutomixEngine
    {
        #region engine interface

        public override void InitGPIOController(GPIOController GPIOController)
        {
            GPIOController.GPIOSettings = new GPIOSettings1000();
            GPIOController.AddSource(this.mic1, GPIMode.mic1, GPOMode.mic1);
            GPIOController.AddSource(this.mic2, GPIMode.mic2, GPOMode.mic2);
            GPIOController.AddSource(this.mic3, GPIMode.mic3, GPOMode.mic3);
            // Mics 4 and 5 pass separate on modes, the GPO modes with the 1000 suffix, an off list
            // holding only GPIMode.none and an extra mic4_tb or mic5_tb mode.
            GPIOController.AddSource(this.mic4, GPIMode.mic4_on, GPOMode.mic4_1000, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic4_tb);
            GPIOController.AddSource(this.mic5, GPIMode.mic5_on, GPOMode.mic5_1000, GPOMode.none, GPIMode.none,
                    new List<GPIMode> { GPIMode.none }, GPIMode.mic5_tb);
            GPIOController.AddSource(this.micAutoMix, GPIMode.micAutoMix, GPOMode.micAutoMix);
            // Mono inputs pass an on mode and a one-item off list, with GPOMode.none in the second
            // output position.
            GPIOController.AddSource(this.mono1, GPIMode.mono1, GPOMode.mono1, GPOMode.none, GPIMode.mono1_on,
                    new List<GPIMode> { GPIMode.mono1_off });
            GPIOController.AddSource(this.mono2, GPIMode.mono2, GPOMode.mono2, GPOMode.none, GPIMode.mono2_on,
                    new List<GPIMode> { GPIMode.mono2_off });
            GPIOController.AddSource(this.mono3, GPIMode.mono3, GPOMode.mono3, GPOMode.none, GPIMode.mono3_on,
                    new List<GPIMode> { GPIMode.mono3_off });
            GPIOController.AddSource(this.mono4, GPIMode.mono4, GPOMode.mono4, GPOMode.none, GPIMode.mono4_on,
                    new List<GPIMode> { GPIMode.mono4_off });
            GPIOController.AddSource(this.mono5, GPIMode.mono5, GPOMode.mono5, GPOMode.none, GPIMode.mono5_on,
                    new List<GPIMode> { GPIMode.mono5_off });
            GPIOController.AddSource(this.mono6, GPIMode.mono6, GPOMode.mono6, GPOMode.none, GPIMode.mono6_on,
                    new List<GPIMode> { GPIMode.mono6_off });
            // Telco lines register a ring GPI, no regular GPO and their hook output in the second
            // GPO position.
            GPIOController.AddSource(this.telco1, GPIMode.ring1, GPOMode.none, GPOMode.hook1);
            GPIOController.AddSource(this.telco2, GPIMode.ring2, GPOMode.none, GPOMode.hook2);
            GPIOController.AddSource(this.telco3, GPIMode.ring3, GPOMode.none, GPOMode.hook3);
            GPIOController.AddSource(this.telco4, GPIMode.ring4, GPOMode.none, GPOMode.hook4);
            GPIOController.AddSource(this.telco5, GPIMode.ring5, GPOMode.none, GPOMode.hook5);
            // line1_2_3_off appears in the off lists of stereo 1, 2 and 3, while stereo 4 lists
            // only its own off mode.
            GPIOController.AddSource(this.stereo1, GPIMode.line1, GPOMode.line1, GPOMode.none, GPIMode.line1_on,
                    new List<GPIMode> { GPIMode.line1_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo2, GPIMode.line2, GPOMode.line2, GPOMode.none, GPIMode.line2_on,
                    new List<GPIMode> { GPIMode.line2_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo3, GPIMode.line3, GPOMode.line3, GPOMode.none, GPIMode.line3_on,
                    new List<GPIMode> { GPIMode.line3_off, GPIMode.line1_2_3_off });
            GPIOController.AddSource(this.stereo4, GPIMode.line4, GPOMode.line4, GPOMode.none, GPIMode.line4_on,
                    new List<GPIMode> { GPIMode.line4_off });
            GPIOController.AddSource(this.telephone, GPIMode.telephone, GPOMode.telephone, GPOMode.telephoneHook);
            GPIOController.AddSource(this.bluetooth, GPIMode.bluetooth, GPOMode.bluetooth);
            GPIOController.AddSource(this.usb1, GPIMode.usb1, GPOMode.usb1, GPOMode.none, GPIMode.usb1_on,
                    new List<GPIMode> { GPIMode.usb1_off });
            GPIOController.AddSource(this.usb2, GPIMode.usb2, GPOMode.usb2, GPOMode.none, GPIMode.usb2_on,
                    new List<GPIMode> { GPIMode.usb2_off });
            GPIOController.AddSource(this.dante1, GPIMode.dante1, GPOMode.dante1);
            GPIOController.AddSource(this.dante2, GPIMode.dante2, GPOMode.dante2);
            GPIOController.AddSource(this.dante3, GPIMode.dante3, GPOMode.dante3);
            GPIOController.AddSource(this.dante4, GPIMode.dante4, GPOMode.dante4);
            GPIOController.AddSource(this.dante5, GPIMode.dante5, GPOMode.dante5);
            GPIOController.AddSource(this.dante6, GPIMode.dante6, GPOMode.dante6);
            GPIOController.AddSource(this.dante7, GPIMode.dante7, GPOMode.dante7);
            GPIOController.AddSource(this.dante8, GPIMode.dante8, GPOMode.dante8);
            // Mics 2 and 3 get a gate, a reference back to the controller and a mic registration.
            // They are also the mics whose GPI1 and GPI2 are set from the status packet.
            this.mic2.GPOGate = GPOGate.mic2;
            this.mic2.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic2, GPOGate.mic2);
            this.mic3.GPOGate = GPOGate.mic3;
            this.mic3.GPIOController = GPIOController;
            GPIOController.AddMicSource(this.mic3, GPOGate.mic3);
        }

        public override void InitTelBtSources(Mixer mixer)
        {
        }

        /// <summary>
        /// Set the GPIO-TEL-BT data package into local objects (one board: mic GPIs, GPIs, telephone, bluetooth)
        /// </summary>
        /// <param name="data">Packet data in int format</param>
        protected override void SetGpioTelBtDataPackage(List<int> data)
        {
            List<bool> booleans = new List<bool>();
            // The highest index read is 14, hence Count > 14. Shorter packets skip the mic and GPI
            // fields but still reach SetTelBtStatus.
            if (data.Count > 14)
            {
                this.mic2.GPI1 = data[0] > 0;
                this.mic2.GPI2 = data[1] > 0;
                this.mic3.GPI1 = data[2] > 0;
                this.mic3.GPI2 = data[3] > 0;
                // The six GPI flags come from indexes 8 and 10 to 14, in that order; index 9 is
                // not read here.
                booleans.Add(data[8] > 0);
                booleans.Add(data[10] > 0);
                booleans.Add(data[11] > 0);
                booleans.Add(data[12] > 0);
                booleans.Add(data[13] > 0);
                booleans.Add(data[14] > 0);
            }
            SetTelBtStatus(this.telephone, this.bluetooth, data);
            // The observer is told only when the GPI flags were parsed, so short packets send no
            // empty update.
            if (booleans.Count > 0)
                observer.GPIStatusUpdate(booleans);
        }

        /// <summary>
        /// Enables the Dante or the USB entities after the bridge configuration
        /// </summary>
        /// <param name="version">New bridge version</param>
        protected override void ManageBridgeVersionUpdate(TaltavioDSPBridgeVersion version)
        {
            // A null version leaves the current enable states as they are.
            if (version == null)
                return;

            // A Dante config disables both USB inputs and outputs and enables all eight Dante
            // inputs and outputs; any other config does the reverse.
            bool dante = version.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.dante;
            this.usb1.EnabledByEngine = !dante;
            this.usb2.EnabledByEngine = !dante;
            this.outUsb1.EnabledByEngine = !dante;
            this.outUsb2.EnabledByEngine = !dante;
            this.dante1.EnabledByEngine = dante;
            this.dante2.EnabledByEngine = dante;
            this.dante3.EnabledByEngine = dante;
            this.dante4.EnabledByEngine = dante;
            this.dante5.EnabledByEngine = dante;
            this.dante6.EnabledByEngine = dante;
            this.dante7.EnabledByEngine = dante;
            this.dante8.EnabledByEngine = dante;
            this.outDante1.EnabledByEngine = dante;
            this.outDante2.EnabledByEngine = dante;
            this.outDante3.EnabledByEngine = dante;
            this.outDante4.EnabledByEngine = dante;
            this.outDante5.EnabledByEngine = dante;
            this.outDante6.EnabledByEngine = dante;
            this.outDante7.EnabledByEngine = dante;
            this.outDante8.EnabledByEngine = dante;

            // Disabled sources are then taken out of BusExt's selectable list; this method does
            // not add re-enabled sources back.
            foreach (Source s in AvailableSources)
                if (!s.EnabledByEngine)
                    this.BusExt.RemoveSelectableSource(s);
        }

        #endregion

        #region IAutomixEngine

        public void SetAutomixSource(ISourceAutoMixInput s, bool on)
        {
            MixerCommand command;
            // Sources with no automix mapping are ignored.
            if (!this.sourceAutomixIndexes.TryGetValue(s, out command))
                return;

            // Every function of the command gets the same single value: 0 when on, and when off
            // EngineHelper.MutedBLevel sent as (int)(level * 1000).
            foreach (MixerFunction mixerFunction in command.Functions)
            {
                OxygenPacket p = new OxygenPacket
                {
                    Command = OxygenProtocolCommand.write,
                    Category = command.OverrideCategory > 0 ? command.OverrideCategory : OxygenProtocolCategory.audio_input,
                    Index = 0,
                    Function = (short)mixerFunction.FunctionIndex,
                    Subfunction = (short)mixerFunction.SubfunctionIndex,
                    PacketType = OxygenProtocolType.dsp_log_data,
                    Data = new List<int> { on ? 0 : (int)(EngineHelper.MutedBLevel * 1000.0) }
                };
                this.SendPacket(p);
            }
        }

        public void SetAutomixFinalCompressor(SourceMicAutoMix s)
        {
            MixerCommand command;
            if (s == null || !this.sourceCompressorIndexes.TryGetValue(s, out command))
                return;

            // ElabAutoMixerCompressorCoeff fills this 54-int buffer in place and returns the other
            // results through the ref arguments.
            int[] compData = new int[54];
            int bass = 0;
            int width = 0;
            int compTimeControl = 0;
            int compScaling = 0;
            int compRatio = this.GetIntValueFromRangeValue(s.CompRatio);
            int compThreshold = this.GetIntValueFromRangeValue(s.CompThreshold);
            CompressorController.ElabAutoMixerCompressorCoeff(true, compRatio, compThreshold, 180, 0, 0, (int)s.CompAttackSpeed.ApplyedValue, (int)s.CompReleaseSpeed.ApplyedValue, 5, compData, ref bass, ref width, ref compTimeControl, ref compScaling);

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = command.OverrideCategory > 0 ? command.OverrideCategory : OxygenProtocolCategory.audio_input,
                Index = 0,
                Function = (short)command.Functions[0].FunctionIndex,
                Subfunction = 1,
                PacketType = OxygenProtocolType.dsp_comp_block_data,
                Data = new List<int>(compData)
            };
            // The coefficient block goes first on subfunction 1. The same packet object is then
            // reused for subfunctions 2 to 4, each with a single linear value.
            SendPacket(packet);

            // Subfunctions 3 and 4 keep the dsp_linear_data type set here.
            packet.Subfunction = 2;
            packet.Data = new List<int> { width };
            packet.PacketType = OxygenProtocolType.dsp_linear_data;
            SendPacket(packet);

            packet.Subfunction = 3;
            packet.Data = new List<int> { compScaling };
            SendPacket(packet);

            packet.Subfunction = 4;
            packet.Data = new List<int> { compTimeControl };
            SendPacket(packet);
        }

        /// <summary>
        /// Apply expander parameters to the automix inputs
        /// </summary>
        /// <param name="s">Automix source</param>
        /// <param name="source">Input to update, or null for all of them</param>
        public void SetAutomixExpander(SourceMicAutoMix s, ISourceAutoMixInput source)
        {
            if (s == null)
                return;

            // The number of enabled mics, 0 to 5, goes into the coefficient calculation for every
            // input.
            int numSourcesActive = 0;
            if (s.Mic1Enable)
                numSourcesActive++;
            if (s.Mic2Enable)
                numSourcesActive++;
            if (s.Mic3Enable)
                numSourcesActive++;
            if (s.Mic4Enable)
                numSourcesActive++;
            if (s.Mic5Enable)
                numSourcesActive++;

            // One buffer is reused for every input. Each packet takes a new List copy of it, so
            // later passes do not change data already put in a packet.
            int[] processedParams = new int[54];
            int noiseGateThreshAtten = 0, linearThreshOut = 0, noiseGateOpenCloseTC = 0, noiseGateHold = 0;
            int noiseGateThresh = 180, compThresh = 180;
            int outGain = 0;

            foreach (ISourceAutoMixInput currentSource in s.AutomixList)
            {
                // A non-null source limits the update to that one input; null updates every input
                // in AutomixList.
                if (source != null && source != currentSource)
                    continue;

                MixerCommand block;
                // Inputs with no expander mapping or an empty function list are skipped.
                if (!sourceAutomixExpanderIndexes.TryGetValue(currentSource, out block) || block.Functions.Length == 0)
                    continue;

                // Per input only AutoMixEnabled differs. The gain, thresholds, MicOffAtt, speeds
                // and active count are the same for all inputs.
                CompressorController.ElabAutoMixerCompressorCoeff(currentSource.AutoMixEnabled, outGain, noiseGateThresh, compThresh, (int)s.MicOffAtt.ApplyedValue, numSourcesActive, (int)s.AttAttackSpeed.ApplyedValue, (int)s.AttRelSpeed.ApplyedValue, 5, processedParams, ref noiseGateThreshAtten, ref linearThreshOut, ref noiseGateOpenCloseTC, ref noiseGateHold);

                OxygenPacket packet = new OxygenPacket()
                {
                    Command = OxygenProtocolCommand.write,
                    Category = block.OverrideCategory > 0 ? block.OverrideCategory : OxygenProtocolCategory.audio_input,
                    Index = 0,
                    Function = (short)block.Functions[0].FunctionIndex,
                    Subfunction = 1,
                    PacketType = OxygenProtocolType.dsp_comp_block_data,
                    Data = new List<int>(processedParams)
                };
                this.SendPacket(packet);

                // Subfunctions 2 to 4 carry linearThreshOut, noiseGateHold and
                // noiseGateOpenCloseTC in that order.
                packet.Subfunction = 2;
                packet.Data = new List<int>() { linearThreshOut };
                packet.PacketType = OxygenProtocolType.dsp_linear_data;
                this.SendPacket(packet);

                packet.Subfunction = 3;
                packet.Data = new List<int>() { noiseGateHold };
                this.SendPacket(packet);

                packet.Subfunction = 4;
                packet.Data = new List<int>() { noiseGateOpenCloseTC };
                this.SendPacket(packet);
            }
        }

        /// <summary>
        /// Set the automix autogain data
        /// </summary>
        /// <param name="s">Automix source</param>
        public void SetAutomixAutogain(SourceMicAutoMix s)
        {
            if (s == null)
                return;

            // A single multi_data packet carries the autogain parameters in a fixed order:
            // threshold, speed, max gain, max attenuation, then the five mic enable flags as 1 or
            // 0.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiFunction.automix_autogain,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>()
            };
            // Range values are sent in thousandths, truncated toward zero: -20.5 becomes -20500
            // and 1.2345 becomes 1234.
            packet.Data.Add((int)(s.CompThreshold.ApplyedValue * 1000.0));
            // AutogainSpeed is cast through long to int, so its numeric value is sent.
            packet.Data.Add((int)(long)s.AutogainSpeed);
            packet.Data.Add((int)(s.AutogainMaxGain.ApplyedValue * 1000.0));
            packet.Data.Add((int)(s.AutogainMaxAttenuation.ApplyedValue * 1000.0));
            packet.Data.Add(s.Mic1Enable ? 1 : 0);
            packet.Data.Add(s.Mic2Enable ? 1 : 0);
            packet.Data.Add(s.Mic3Enable ? 1 : 0);
            packet.Data.Add(s.Mic4Enable ? 1 : 0);
            packet.Data.Add(s.Mic5Enable ? 1 : 0);

            this.SendPacket(packet);
        }

        #endregion
    }
}
