/*
 * Turns model changes for the 3500D engine into OxygenPacket writes and turns incoming device
 * packets back into model state. Routing and gain setters first update the shared bigMatrix and
 * then send the source-set and output-gain commands read back from it. The automix methods count
 * the 16 Mic/DanteMono enable flags and build compressor or autogain data, and the board-count
 * setters only cache values until ApplyBoardsConfig passes all three to SystemHelper. On the
 * receive side, CommandReceived diverts non-volatile-memory responses, the
 * GPIO/telephone/Bluetooth status array fills the mic, telephone and bluetooth models, and a
 * bridge version response switches each entity's EnabledByEngine flag. Flash writes rebuild a
 * 32-value buffer whose two 16-value halves belong to mem_1 and mem_2.
 */
using GalvoRo;
using Newtonsoft.Json;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary>
    /// @brief   ILiveEngineDSP is the point of contact with the main client library
    ///          Any function exposed will be accessible by any client libraries
    ///          Since the definition is the same for each device, it allows us to have an unified point of contact
    ///          for any implementation on client side withoout loosing efficiency or flexibility
    /// </summary>
    public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine, IEngine, IDisposable, IExpanderEngine, IAutomixEngine
    {
        /// <summary>
        /// Apply expander parameters to the mixer
        /// </summary>
        /// <param name="s">Expander source</param>
        /// <param name="source">Mic source. This parameter can be set if it is necessary to apply expander setting to a particular source, otherwise
        /// all the active automixer sources are updated</param>
        public void SetAutomixExpander(SourceMicAutoMix s, ISourceAutoMixInput source)
        {
            // A null model returns before anything is sent. Otherwise the enabled-mic count is
            // computed once, and each selected automix input with a mapped expander block gets its
            // own coefficient calculation and four packets.
            if (s == null) return;

            // The count covers only Mic1–Mic10 and DanteMono1–DanteMono6, the same 16 flags
            // SetAutomixAutogain sends, so it ranges from 0 to 16. For example, Mic1, Mic2 and
            // DanteMono3 enabled gives 3.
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
            if (s.Mic6Enable)
                numSourcesActive++;
            if (s.Mic7Enable)
                numSourcesActive++;
            if (s.Mic8Enable)
                numSourcesActive++;
            if (s.Mic9Enable)
                numSourcesActive++;
            if (s.Mic10Enable)
                numSourcesActive++;
            
            if (s.DanteMono1Enable)
                numSourcesActive++;
            if (s.DanteMono2Enable)
                numSourcesActive++;
            if (s.DanteMono3Enable)
                numSourcesActive++;
            if (s.DanteMono4Enable)
                numSourcesActive++;
            if (s.DanteMono5Enable)
                numSourcesActive++;
            if (s.DanteMono6Enable)
                numSourcesActive++;
            
            // ElabAutoMixerCompressorCoeff fills these 54 values, which become the block data of
            // the first packet. The array is shared across loop iterations, so each source's call
            // overwrites the previous source's values before they are copied.
            int[] processedParams = new int[54];
            // These four values are filled through ref by the coefficient call and each is sent
            // alone in a linear-data packet. The thresholds and outGain below are fixed inputs,
            // identical for every source in the loop.
            int noiseGateThreshAtten = 0, linearThreshOut = 0, noiseGateOpenCloseTC = 0, noiseGateHold = 0;
            int noiseGateThresh = 180, compThresh = 180;

            int outGain = 0;
            foreach (ISourceAutoMixInput currentSource in s.AutomixList)
            {
                // When a specific source is passed, every other entry of AutomixList is skipped.
                // When it is null, all entries are processed.
                if (source != null && source != currentSource)
                    continue;

                // An input with no entry in sourceAutomixExpanderIndexes has no DSP block to
                // address, so it is skipped without error.
                if (!sourceAutomixExpanderIndexes.TryGetValue(currentSource, out MixerCommand block))
                {
                    continue;
                }
                // The packet needs Functions[0].FunctionIndex, so a block with an empty function
                // list is skipped as well.
                if (block.Functions.Length == 0)
                {
                    continue;
                }
                // Between iterations only currentSource.AutoMixEnabled changes. The MicOffAtt,
                // AttAttackSpeed and AttRelSpeed applied values are truncated to int, and the
                // literal 5 is passed unchanged.
                CompressorController.ElabAutoMixerCompressorCoeff(currentSource.AutoMixEnabled, outGain, noiseGateThresh, compThresh, (int)s.MicOffAtt.ApplyedValue, numSourcesActive, (int)s.AttAttackSpeed.ApplyedValue, (int)s.AttRelSpeed.ApplyedValue, 5, processedParams, ref noiseGateThreshAtten, ref linearThreshOut, ref noiseGateOpenCloseTC, ref noiseGateHold);
                OxygenProtocolCategory packetCategory = OxygenProtocolCategory.audio_input;
                // A block with a non-default OverrideCategory sends to that category. Otherwise
                // the packets go to audio_input.
                if (block.OverrideCategory != default(OxygenProtocolCategory))
                    packetCategory = block.OverrideCategory;
                // Copies the 54 computed values into a new list so the packet data is detached
                // from processedParams, which the next iteration rewrites.
                List<int> paramList = new List<int>(processedParams);
                // The initializer values for Subfunction and Data are replaced before the first
                // send.
                OxygenPacket packet = new OxygenPacket()
                {
                    Command = OxygenProtocolCommand.write,
                    Category = packetCategory,
                    Index = 0,
                    Function = (short)block.Functions[0].FunctionIndex,
                    Subfunction = 1,
                    PacketType = OxygenProtocolType.dsp_comp_block_data,
                    Data = new List<int>() { 0 }
                };

                // One packet object is sent four times with changed fields. Subfunction 1 carries
                // the 54 block values as dsp_comp_block_data, and subfunctions 2, 3 and 4 each
                // carry one value (linear threshold, gate hold, gate open/close time constant).
                packet.Subfunction = 1;
                packet.Data = paramList;
                this.SendPacket(packet);
                packet.Subfunction = 2;
                packet.Data = new List<int>() { linearThreshOut };
                // The packet type is switched only here, so the sends for subfunctions 3 and 4
                // also go out as dsp_linear_data.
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
        /// <param name="s">Automix expander model</param>
        public void SetAutomixAutogain(SourceMicAutoMix s)
        {
            // Builds a single multi_data automix_autogain packet with a fixed layout: threshold,
            // speed, maximum gain, maximum attenuation, then 16 enable flags, 20 values in all.
            // Unlike SetAutomixExpander, this method has no null check on s.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiFunction.automix_autogain,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>(),
            };
            // Applied values are scaled by 1000 and truncated toward zero when cast to int. For
            // example, -20.5 is sent as -20500 and 1.2345 as 1234.
            packet.Data.Add((int)((s.CompThreshold.ApplyedValue) * 1000.0));
            // AutogainSpeed is cast through long to int, so its underlying numeric value is sent
            // unscaled.
            packet.Data.Add((int)(long)s.AutogainSpeed);
            packet.Data.Add((int)((s.AutogainMaxGain.ApplyedValue) * 1000.0));
            packet.Data.Add((int)((s.AutogainMaxAttenuation.ApplyedValue) * 1000.0));
            // Enable flags are sent as 1 or 0 in a fixed order: Mic1 to Mic10, then DanteMono1 to
            // DanteMono6. The receiver depends on the position of each flag, so this order must
            // not change.
            packet.Data.Add(s.Mic1Enable ? 1 : 0);
            packet.Data.Add(s.Mic2Enable ? 1 : 0);
            packet.Data.Add(s.Mic3Enable ? 1 : 0);
            packet.Data.Add(s.Mic4Enable ? 1 : 0);
            packet.Data.Add(s.Mic5Enable ? 1 : 0);
            packet.Data.Add(s.Mic6Enable ? 1 : 0);
            packet.Data.Add(s.Mic7Enable ? 1 : 0);
            packet.Data.Add(s.Mic8Enable ? 1 : 0);
            packet.Data.Add(s.Mic9Enable ? 1 : 0);
            packet.Data.Add(s.Mic10Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono1Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono2Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono3Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono4Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono5Enable ? 1 : 0);
            packet.Data.Add(s.DanteMono6Enable ? 1 : 0);

            this.SendPacket(packet);
        }
        /// <summary>
        /// Sets the bus output
        /// </summary>
        /// <param name="bus">Sending bus</param>
        /// <param name="output">Receiving output</param>
        public override void SetBusOutput(IBusInputEntity bus, Output output)
        {
            // The base state is updated first, then bigMatrix, and only then are commands sent.
            // The gain read just below therefore comes from bigMatrix after the new bus is
            // recorded.
            base.SetBusOutput(bus, output);
            bigMatrix.SetBusOutput(bus, output);
            SendMainMatrixCommandOutputSources(output);
            // Setting output gain is necessary to reset the switch bits on the output gain command
            StereoGainValue outGain = bigMatrix.GetOutputGain(output);
            SendOutputGainCommand(output, outGain);
        }
        /// <summary>
        /// Test bus packet sending
        /// </summary>
        /// <param name="bus"></param>
        public void TestBusPacket(Bus bus)
        {
            // Only sends the current matrix command for this bus. No base or bigMatrix state is
            // changed.
            SendMainMatrixCommandOutputSources(bus);
        }
        /// <summary>
        /// Sets the bus source
        /// </summary>
        /// <param name="bus">Sending bus</param>
        /// <param name="source">Sending source</param>
        /// <param name="gainValue">Gain value</param>
        public override void SetBusSource(Bus bus, Source source, double gainValue)
        {
            // Unlike SetBusOutput, this method does not call the base implementation and does not
            // resend an output gain. bigMatrix records the route gain first, and then the matrix
            // command for this source is sent.
            bigMatrix.SetBusSource(bus, source, gainValue);
            SendMainMatrixCommandSourceOnOutputs(source);
            // The gain is logged with two decimals, so 0.5 appears as 0.50.
            EngineLogger.AddLog(ENUM_LogType.DEBUG, "Set main bus=" + bus.Guid + " input=" + source.Guid + " gain=" + gainValue.ToString("0.00"));
        }
        /// <summary>
        /// Activates an entity and connect it to the mixer (no routes)
        /// </summary>
        /// <param name="entity">Entity to activate</param>
        /// <param name="enable">Enable or not</param>
        public void SetEntityEnabled(IMixerEntity entity, bool enable)
        {
            // When enabling, a Source gets a plain switch command and every other entity gets a
            // switch-with-gain command. An Output is also re-attached in bigMatrix to its
            // SelectedBus.
            if (enable)
            {
                if (entity is Source)
                    SendSwitchCommand(entity);
                else
                {
                    SendSwitchWithGainCommand(entity);
                    Output outEntity = entity as Output;

                    if (outEntity != null)
                        bigMatrix.SetBusOutput(outEntity.SelectedBus, outEntity);
                }
            }
            else
            {
                // Disabling only removes the entity from bigMatrix. This method sends no packet in
                // that case.
                bigMatrix.RemoveEntity(entity);
            }
        }


        /// <summary>
        /// Sets the gain of the route between a bus and an entity.
        /// This method is used for secondary matrix routings. 
        /// </summary>
        /// <param name="bus"></param>
        /// <param name="input"></param>
        /// <param name="gain"></param>
        public override void SetBusGainSingleSel(IBus bus, IBusInputEntity input, double gain)
        {
            // bigMatrix applies the secondary route gain and returns the outputs it affects,
            // setting activationChange when the route's active state flips. A null list means
            // there is nothing to send.
            List<Output> outputList = bigMatrix.SetBusGainSingleSel(bus, input, gain, out bool activationChange);
            if (outputList == null) return;
            foreach (Output output in outputList)
            {
                // Source lists are resent only when activation changed. The output gain is read
                // from bigMatrix and resent for every affected output either way.
                if (activationChange)
                    SendMainMatrixCommandOutputSources(output);
                StereoGainValue outGain = bigMatrix.GetOutputGain(output);
                SendOutputGainCommand(output, outGain);
            }

            EngineLogger.AddLog(ENUM_LogType.DEBUG, "Set secondary bus=" + bus.Guid + " input=" + input.Guid + " gain=" + gain.ToString("0.00"));
        }

        /// <summary>
        /// Sets the gain of an output
        /// </summary>
        /// <param name="output">Receiving output</param>
        /// <param name="gain">Gain value</param>
        /// <param name="stereoModeChange">Specifies if stateModeChanged</param>
        public override void SetOutputGain(Output output, double gain, bool stereoModeChange)
        {
            // A disabled output returns at once: neither the offset, bigMatrix nor the device is
            // touched, so the new gain is not stored.
            if (!output.Enabled) return;
            // apply offset to numerical value of gain (before attenuation due to stereo mode)
            if (OffsetManager != null && OffsetManager.OutGainOffsets.TryGetValue(output, out double offset))
                gain += offset;
            // bigMatrix receives the gain with any offset already added and returns the stereo
            // value to send. For example, a requested -10 with an offset of 2 goes in as -8.
            StereoGainValue outputGain = bigMatrix.SetOutputGain(output, gain);
            //if gains are changed, is necessary to force the command setting because the pan/steresMidside status can be the same
            //but the gain value should change due to the stereoMode value
            SendOutputGainCommand(output, outputGain);
            EngineLogger.AddLog(ENUM_LogType.INFO, "Set output " + output.Name + " gain to " + outputGain.ToString());
        }
        /// <summary>
        /// Sets the telco mode
        /// </summary>
        /// <param name="sender">Model where the command should be applied</param>
        /// <param name="mode">Desired mode</param>
        public void SetTelcoMode(IMixerEntity sender, InputModeTelelphone_Telco mode)
        {

        }
        
        /// <summary>
        /// Sets the bluetooth mode
        /// </summary>
        /// <param name="sender">Model where the command should be applied</param>
        /// <param name="mode">Desired mode</param>
        public void SetBluetoothMode(Source sender, InputModeBluetooth_Stereo mode) { }
        /// <summary>
        /// Sets the USB mode
        /// </summary>
        /// <param name="sender">Model where the command should be applied</param>
        /// <param name="mode">Desired mode</param>
        public void SetDigitalMode(Source sender, InputModeDigital_USB mode) { }
        /// <summary>
        /// Sets the sample rate for a digital output
        /// </summary>
        /// <param name="sender">Model where the command should be applied</param>
        /// <param name="rate">Desired sample rate</param>
        public void SetDigitalSampleRate(OutputDigitalStereoSampleRate sender, OxygenProtocolHardwareDigitalOutRate rate)
        {
            // Only registered sample-rate outputs are handled; others return without sending. The
            // rate is carried in Subfunction as its enum value, not in Data, and the category
            // always comes from the block's OverrideCategory.
            if (!dicDigitalSamplerateIndexes.TryGetValue(sender, out MixerCommand block)) return;
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = block.OverrideCategory,
                Index = 0,
                Function = (short)block.Functions[0].FunctionIndex,
                Subfunction = (short)rate,
                PacketType = OxygenProtocolType.none
            };
            this.SendPacket(packet);
            EngineLogger.AddLog(ENUM_LogType.INFO, string.Format("Set {0} sample rate to {1}", sender.Guid, rate));
        }

        /// <summary>
        /// Set DSP date time
        /// </summary>
        /// <param name="time">Time (UTC format expected)</param>
        public override void SetDateTimeValue(DateTime time)
        {
            // Sends seven values: the leading field, then year minus 2000, month, day, hour,
            // minute and second. They are taken from the DateTime as given, with no time zone
            // conversion and no milliseconds.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiFunction.system_datetime,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>(),
            };
            packet.Data.Add(0); // 0 enable - 1 disable ntp
            // The year is sent as an offset from 2000, so a year before 2000 would be sent as a
            // negative number.
            packet.Data.Add(time.Year - 2000);
            packet.Data.Add(time.Month);
            packet.Data.Add(time.Day);
            packet.Data.Add(time.Hour);
            packet.Data.Add(time.Minute);
            packet.Data.Add(time.Second);
            EngineLogger.AddLog(ENUM_LogType.INFO, string.Format("Send date/time packet {0}", packet));
            this.SendPacket(packet);
        }

        /// <summary>
        /// Enable or disable NTP for date time setting
        /// </summary>
        /// <param name="ntpOn">True to enable ntp</param>
        public override void SetDateTimeNTP(bool ntpOn)
        {
            // Only toggles the local NTP handler through SystemHelper. No packet goes to the DSP
            // here.
            SystemHelper.SetNtpHandlerEnabled(ntpOn);
        }
        /// <summary>
        /// Applies the expander gate for a source
        /// </summary>
        /// <param name="s">Source included in the iLIVE-88 interface</param>
        public void ApplyExpander(Source s)
        {
            // Sources without an expander block are skipped. A source without compressor settings
            // gets factory defaults built from null, so a packet is still sent for it.
            if (!sourceExpanderIndexes.ContainsKey(s))
                return;
            ICompressorSettings compSettings = s.Compressor;
            if (compSettings == null)
                compSettings = CompressorFactory.CreateCompressorSettings(null);
            EngineLogger.AddLog(ENUM_LogType.INFO, "Apply expander on source " + s.Name + " " + compSettings.ToString());
            OxygenProtocolCategory packetCategory = OxygenProtocolCategory.audio_input;
            // The category override is read from the source's compressor block, not its expander
            // block. It is used only when its value is greater than the default.
            if (sourceCompressorIndexes[s].OverrideCategory > default(OxygenProtocolCategory))
                packetCategory = sourceCompressorIndexes[s].OverrideCategory;
            // Sends one expander packet per function of the block, each with the same settings and
            // category.
            foreach (MixerFunction function in sourceExpanderIndexes[s].Functions)
                this.SendExpanderPacket((short)function.FunctionIndex, s, compSettings, packetCategory);
        }
        /// <summary>
        /// Set the output tone generator frequency
        /// </summary>
        /// <param name="frequency">New tone generator frequency</param>
        public override void SetToneGeneratorFrequency(ToneGeneratorFrequency frequency)
        {
            // The tone frequency is sent as one dsp_linear_data value on subfunction 3 of the
            // testSignal function, as the enum's numeric value.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.audio_matrix_other,
                Index = 0,
                Function = (short)OxygenProtocolSingleValueFunction.testSignal,
                Subfunction = 3,
                PacketType = OxygenProtocolType.dsp_linear_data,
                Data = new List<int>() { (int)(long)frequency }
            };
            this.SendPacket(packet);
        }
        /// <summary>
        /// Set the number of audio channels to be handled by the DSP
        /// </summary>
        /// <param name="channels">Desired number of channels</param>
        public override void SetAudioChannelsNumber(int channels)
        {
            // Only cached here. ApplyBoardsConfig pushes the value once the channel, audio-board
            // and dante-board counts are all set.
            audioChannelsNumber = channels;
        }
        /// <summary>
        /// Set the number of dante boards to be handled by the DSP
        /// </summary>
        /// <param name="boards">Desired number of dante boards</param>
        public override void SetDanteBoardsNumber(int boards)
        {
            // Cached until ApplyBoardsConfig. Until this setter runs, danteNumber has no value and
            // the config is refused.
            danteNumber = boards;
        }
        /// <summary>
        /// Set the number of audio boards to be handled by the DSP
        /// </summary>
        /// <param name="boards">Desired number of boards</param>
        public override void SetAudioBoardsNumber(int boards)
        {
            // Cached until ApplyBoardsConfig, like the other two counts.
            audioBoardsNumber = boards;
        }
        /// <summary>
        /// Apply the boards configuration to BSP
        /// </summary>
        public override void ApplyBoardsConfig()
        {
            // All three nullable counts must already be set. If any is missing, a warning is
            // logged and nothing is applied; a later call after the missing setter runs will
            // succeed.
            if (!(audioChannelsNumber.HasValue && audioBoardsNumber.HasValue && danteNumber.HasValue))
            {
                EngineLogger.AddLog(ENUM_LogType.WARNING, "Cannot set mixer config before setting channels, audio and dante boards", true);
                return;
            }
            // The board configuration goes through SystemHelper rather than as a DSP packet.
            SystemHelper.SetMixerConfig(audioChannelsNumber.Value, audioBoardsNumber.Value, danteNumber.Value);
        }

        /// <summary>
        /// Do additional actions when some packets are received
        /// </summary>
        /// <param name="packet">Received packet</param>
        protected override void CommandReceived(OxygenPacket packet)
        {
            // Only a response in multi_data with the non_volatile_data function is handled here.
            // Every other packet, including non_volatile_data packets that are not responses, goes
            // to the base handler.
            if (packet.Command == OxygenProtocolCommand.response && packet.Category == OxygenProtocolCategory.multi_data && packet.Function == (short)OxygenProtocolMultiFunction.non_volatile_data)
                SetNonVolatileMemoryPackage(packet);
            else
                base.CommandReceived(packet);
        }

        /// <summary>
        /// Set the GPIO-TEL-BT data package into local objects
        /// </summary>
        /// <param name="data">Packet data in int format</param>
        protected override void SetGpioTelBtDataPackage(List<int> data)
        {
            // Collects GPI inputs from both GPIO blocks, five per block, in index order for one
            // observer update at the end. Each block below runs only when the array reaches its
            // highest index, so a short array updates the leading sections and leaves the rest
            // unchanged.
            List<bool> booleans = new List<bool>();
            //0->7 gpio_t1 gpio_t2
            if (data.Count > 13)
            {
                mic2.GPI1 = data[0] > 0 ? true : false;
                mic2.GPI2 = data[1] > 0 ? true : false;
                mic3.GPI1 = data[2] > 0 ? true : false;
                mic3.GPI2 = data[3] > 0 ? true : false;
                booleans.Add(data[8] > 0);
                booleans.Add(data[10] > 0);
                booleans.Add(data[11] > 0);
                booleans.Add(data[12] > 0);
                booleans.Add(data[13] > 0);
            }
            //17->28 telephone 1
            if (data.Count > 22)
            {
                // Any value above zero counts as true. A 23-value array is the shortest that
                // updates telephone1.
                this.telephone1.Hook = data[18] > 0 ? true : false;
                this.telephone1.Ring = data[19] > 0 ? true : false;
                this.telephone1.Line_presence = data[20] > 0 ? true : false;
                this.telephone1.Telset = data[21] > 0 ? true : false;
                this.telephone1.ForceLinePresence = data[22] > 0 ? true : false;
            }
            //23->35 bt 1
            if (data.Count > 29)
            {
                // Connectable is set true whenever this block is present. Connection comes from
                // bit 0x10 of the link status, streaming needs status 0x09 with playing status
                // 0x01, an incoming call needs status 0x0b with call status 0x02, and an ongoing
                // call is call status 3 or 4.
                this.bluetooth1.Connectable = true;
                int statusLink = data[24];
                int status = data[25];
                int callStatus = data[26];
                int playingStatus = data[27];
                int lineInStatus = data[28];
                int a2dpStatus = data[29];
                this.bluetooth1.SetConnectedFromMixer((statusLink & 0x10) > 0);
                this.bluetooth1.StreamingA2dp = (status == 0x09 && playingStatus == 0x01);
                this.bluetooth1.IncomingCall = (status == 0x0b && callStatus == 0x02);
                this.bluetooth1.OngoingCall = callStatus == 0x03 || callStatus == 04;
                // Each raw status goes to CagaByteAConsole, which logs it only when it differs
                // from the last value logged under the same label.
                CagaByteAConsole(data[24], "BT1_LINK_STATUS");
                CagaByteAConsole(data[25], "BT1_STATUS");
                CagaByteAConsole(data[26], "BT1_CALL_STATUS");
                CagaByteAConsole(data[27], "BT1_PLAYING_STATUS");
                CagaByteAConsole(data[28], "BT1_LINE_IN_STATUS");
                CagaByteAConsole(data[29], "BT1_A2DP_STATUS");
            }

            //0->7 gpio_t1 gpio_t2
            //36 -> 49
            if (data.Count > 49)
            {
                // The second unit mirrors the first at an offset of 36. For example, mic2.GPI1 at
                // index 0 maps to mic7.GPI1 at 36, and GPI index 8 maps to 44.
                mic7.GPI1 = data[36] > 0 ? true : false;
                mic7.GPI2 = data[37] > 0 ? true : false;
                mic8.GPI1 = data[38] > 0 ? true : false;
                mic8.GPI2 = data[39] > 0 ? true : false;
                booleans.Add(data[44] > 0);
                booleans.Add(data[46] > 0);
                booleans.Add(data[47] > 0);
                booleans.Add(data[48] > 0);
                booleans.Add(data[49] > 0);
            }
            //50 -> 58 telephone 2
            if (data.Count > 58)
            {
                // Same layout as telephone1, shifted by 36, so Hook moves from 18 to 54. It needs
                // at least 59 values.
                this.telephone2.Hook = data[54] > 0 ? true : false;
                this.telephone2.Ring = data[55] > 0 ? true : false;
                this.telephone2.Line_presence = data[56] > 0 ? true : false;
                this.telephone2.Telset = data[57] > 0 ? true : false;
                this.telephone2.ForceLinePresence = data[58] > 0 ? true : false;
            }
            //59 -> 71 bt 2
            if (data.Count > 71)
            {
                // Same decoding as bluetooth1, with the link status at 60 instead of 24. The label
                // prefix BT2 keeps its log cache entries separate from BT1.
                this.bluetooth2.Connectable = true;
                int statusLink = data[60];
                int status = data[61];
                int callStatus = data[62];
                int playingStatus = data[63];
                int lineInStatus = data[64];
                int a2dpStatus = data[65];
                this.bluetooth2.SetConnectedFromMixer((statusLink & 0x10) > 0);
                this.bluetooth2.StreamingA2dp = (status == 0x09 && playingStatus == 0x01);
                this.bluetooth2.IncomingCall = (status == 0x0b && callStatus == 0x02);
                this.bluetooth2.OngoingCall = callStatus == 0x03 || callStatus == 04;
                CagaByteAConsole(data[60], "BT2_LINK_STATUS");
                CagaByteAConsole(data[61], "BT2_STATUS");
                CagaByteAConsole(data[62], "BT2_CALL_STATUS");
                CagaByteAConsole(data[63], "BT2_PLAYING_STATUS");
                CagaByteAConsole(data[64], "BT2_LINE_IN_STATUS");
                CagaByteAConsole(data[65], "BT2_A2DP_STATUS");
            }
            // The observer is notified only when at least one GPIO block was present, with 5
            // values for one block or 10 for both.
            if (booleans.Count > 0) observer.GPIStatusUpdate(booleans);
        }
        void CagaByteAConsole(int value, string valueName)
        {
            // byteCache is keyed by label and suppresses repeated log lines. The first value seen
            // under a label is always logged.
            if (byteCache.ContainsKey(valueName))
                if (byteCache[valueName] == value)
                    return;
            byteCache[valueName] = value;
            // The log shows the label padded to 20 characters, the value with at least two digits
            // and its four bytes from BitConverter in machine byte order. For example, 9 logs as
            // 09 with 09-00-00-00 on a little-endian machine.
            byte[] bits = BitConverter.GetBytes(value);
            EngineLogger.AddLog(ENUM_LogType.INFO, "BT " + valueName.PadRight(20, ' ') + "   " + value.ToString("00") + "    " + BitConverter.ToString(bits));
        }

        /// <summary>
        /// Manages the bridge version update for protocol management
        /// </summary>
        /// <param name="version">New bridge version</param>
        protected override void ManageBridgeVersionUpdate(TaltavioDSPBridgeVersion version)
        {
            // Only TaltavioDSPBridgeVersion3000plus carries module presence. A null or other
            // version leaves every EnabledByEngine flag unchanged.
            if (version == null)
                return;
            if (!(version is TaltavioDSPBridgeVersion3000plus bVersion)) return;
            // The audio module 1 flag drives mic1–5, mono1–6, stereo1–4 and the first-half
            // outputs, and the audio module 2 flag drives the second half. The first dante flag
            // drives dante1–8 and every danteMono and danteTelco entity and output, while the
            // second drives only dante9–16 and outDante9–16.
            bool danteModule1 = bVersion.DanteModule1Presence;
            bool danteModule23 = bVersion.DanteModule2_3Presence;
            bool audio12 = bVersion.AudioModule1Presence;
            bool audio34 = bVersion.AudioModule2Presence;
            mic1.EnabledByEngine = audio12;
            mic2.EnabledByEngine = audio12;
            mic3.EnabledByEngine = audio12;
            mic4.EnabledByEngine = audio12;
            mic5.EnabledByEngine = audio12;
            mic6.EnabledByEngine = audio34;
            mic7.EnabledByEngine = audio34;
            mic8.EnabledByEngine = audio34;
            mic9.EnabledByEngine = audio34;
            mic10.EnabledByEngine = audio34;
            mono1.EnabledByEngine = audio12;
            mono2.EnabledByEngine = audio12;
            mono3.EnabledByEngine = audio12;
            mono4.EnabledByEngine = audio12;
            mono5.EnabledByEngine = audio12;
            mono6.EnabledByEngine = audio12;
            mono7.EnabledByEngine = audio34;
            mono8.EnabledByEngine = audio34;
            mono9.EnabledByEngine = audio34;
            mono10.EnabledByEngine = audio34;
            mono11.EnabledByEngine = audio34;
            mono12.EnabledByEngine = audio34;
            stereo1.EnabledByEngine = audio12;
            stereo2.EnabledByEngine = audio12;
            stereo3.EnabledByEngine = audio12;
            stereo4.EnabledByEngine = audio12;
            stereo5.EnabledByEngine = audio34;
            stereo6.EnabledByEngine = audio34;
            stereo7.EnabledByEngine = audio34;
            stereo8.EnabledByEngine = audio34;
            // telco2 follows the second audio module together with telco7–10. telco1 and telco3–6
            // follow the first.
            telco1.EnabledByEngine = audio12;
            telco3.EnabledByEngine = audio12;
            telco4.EnabledByEngine = audio12;
            telco5.EnabledByEngine = audio12;
            telco6.EnabledByEngine = audio12;
            telco2.EnabledByEngine = audio34;
            telco7.EnabledByEngine = audio34;
            telco8.EnabledByEngine = audio34;
            telco9.EnabledByEngine = audio34;
            telco10.EnabledByEngine = audio34;
            telephone1.EnabledByEngine = audio12;
            telephone2.EnabledByEngine = audio34;
            bluetooth1.EnabledByEngine = audio12;
            bluetooth2.EnabledByEngine = audio34;
            usb1.EnabledByEngine = audio12;
            usb2.EnabledByEngine = audio12;
            usb3.EnabledByEngine = audio34;
            usb4.EnabledByEngine = audio34;
            digital1.EnabledByEngine = audio12;
            digital2.EnabledByEngine = audio34;
            outTelco1.EnabledByEngine = audio12;
            outTelco2.EnabledByEngine = audio34;
            outTelephone1.EnabledByEngine = audio12;
            outTelephone2.EnabledByEngine = audio34;
            outHeadphones1.EnabledByEngine = audio12;
            outHeadphones2.EnabledByEngine = audio34;
            outBt1.EnabledByEngine = audio12;
            outBt2.EnabledByEngine = audio34;
            outUsb1.EnabledByEngine = audio12;
            outUsb2.EnabledByEngine = audio34;
            outAnalog1.EnabledByEngine = audio12;
            outAnalog2.EnabledByEngine = audio12;
            outAnalog3.EnabledByEngine = audio12;
            outAnalog4.EnabledByEngine = audio12;
            outAnalog5.EnabledByEngine = audio34;
            outAnalog6.EnabledByEngine = audio34;
            outAnalog7.EnabledByEngine = audio34;
            outAnalog8.EnabledByEngine = audio34;
            outDigital1.EnabledByEngine = audio12;
            outDigital2.EnabledByEngine = audio34;
            outAnalog1Left.EnabledByEngine = audio12;
            outAnalog2Left.EnabledByEngine = audio12;
            outAnalog3Left.EnabledByEngine = audio12;
            outAnalog4Left.EnabledByEngine = audio12;
            outAnalog5Left.EnabledByEngine = audio34;
            outAnalog6Left.EnabledByEngine = audio34;
            outAnalog7Left.EnabledByEngine = audio34;
            outAnalog8Left.EnabledByEngine = audio34;
            outAnalog1Right.EnabledByEngine = audio12;
            outAnalog2Right.EnabledByEngine = audio12;
            outAnalog3Right.EnabledByEngine = audio12;
            outAnalog4Right.EnabledByEngine = audio12;
            outAnalog5Right.EnabledByEngine = audio34;
            outAnalog6Right.EnabledByEngine = audio34;
            outAnalog7Right.EnabledByEngine = audio34;
            outAnalog8Right.EnabledByEngine = audio34;
            dante1.EnabledByEngine = danteModule1;
            dante2.EnabledByEngine = danteModule1;
            dante3.EnabledByEngine = danteModule1;
            dante4.EnabledByEngine = danteModule1;
            dante5.EnabledByEngine = danteModule1;
            dante6.EnabledByEngine = danteModule1;
            dante7.EnabledByEngine = danteModule1;
            dante8.EnabledByEngine = danteModule1;
            dante9.EnabledByEngine = danteModule23;
            dante10.EnabledByEngine = danteModule23;
            dante11.EnabledByEngine = danteModule23;
            dante12.EnabledByEngine = danteModule23;
            dante13.EnabledByEngine = danteModule23;
            dante14.EnabledByEngine = danteModule23;
            dante15.EnabledByEngine = danteModule23;
            dante16.EnabledByEngine = danteModule23;
            danteMono1.EnabledByEngine = danteModule1;
            danteMono2.EnabledByEngine = danteModule1;
            danteMono3.EnabledByEngine = danteModule1;
            danteMono4.EnabledByEngine = danteModule1;
            danteMono5.EnabledByEngine = danteModule1;
            danteMono6.EnabledByEngine = danteModule1;
            danteMono7.EnabledByEngine = danteModule1;
            danteMono8.EnabledByEngine = danteModule1;
            danteMono9.EnabledByEngine = danteModule1;
            danteMono10.EnabledByEngine = danteModule1;
            danteMono11.EnabledByEngine = danteModule1;
            danteMono12.EnabledByEngine = danteModule1;
            danteMono13.EnabledByEngine = danteModule1;
            danteMono14.EnabledByEngine = danteModule1;
            danteMono15.EnabledByEngine = danteModule1;
            danteMono16.EnabledByEngine = danteModule1;
            danteTelco1.EnabledByEngine = danteModule1;
            danteTelco2.EnabledByEngine = danteModule1;
            danteTelco3.EnabledByEngine = danteModule1;
            danteTelco4.EnabledByEngine = danteModule1;
            danteTelco5.EnabledByEngine = danteModule1;
            danteTelco6.EnabledByEngine = danteModule1;
            danteTelco7.EnabledByEngine = danteModule1;
            danteTelco8.EnabledByEngine = danteModule1;
            danteTelco9.EnabledByEngine = danteModule1;
            danteTelco10.EnabledByEngine = danteModule1;
            danteTelco11.EnabledByEngine = danteModule1;
            danteTelco12.EnabledByEngine = danteModule1;
            danteTelco13.EnabledByEngine = danteModule1;
            danteTelco14.EnabledByEngine = danteModule1;
            danteTelco15.EnabledByEngine = danteModule1;
            danteTelco16.EnabledByEngine = danteModule1;
            outDante1.EnabledByEngine = danteModule1;
            outDante2.EnabledByEngine = danteModule1;
            outDante3.EnabledByEngine = danteModule1;
            outDante4.EnabledByEngine = danteModule1;
            outDante5.EnabledByEngine = danteModule1;
            outDante6.EnabledByEngine = danteModule1;
            outDante7.EnabledByEngine = danteModule1;
            outDante8.EnabledByEngine = danteModule1;
            outDante9.EnabledByEngine = danteModule23;
            outDante10.EnabledByEngine = danteModule23;
            outDante11.EnabledByEngine = danteModule23;
            outDante12.EnabledByEngine = danteModule23;
            outDante13.EnabledByEngine = danteModule23;
            outDante14.EnabledByEngine = danteModule23;
            outDante15.EnabledByEngine = danteModule23;
            outDante16.EnabledByEngine = danteModule23;
            outDanteMono1.EnabledByEngine = danteModule1;
            outDanteMono2.EnabledByEngine = danteModule1;
            outDanteMono3.EnabledByEngine = danteModule1;
            outDanteMono4.EnabledByEngine = danteModule1;
            outDanteMono5.EnabledByEngine = danteModule1;
            outDanteMono6.EnabledByEngine = danteModule1;
            outDanteMono7.EnabledByEngine = danteModule1;
            outDanteMono8.EnabledByEngine = danteModule1;
            outDanteMono9.EnabledByEngine = danteModule1;
            outDanteMono10.EnabledByEngine = danteModule1;
            outDanteMono11.EnabledByEngine = danteModule1;
            outDanteMono12.EnabledByEngine = danteModule1;
            outDanteMono13.EnabledByEngine = danteModule1;
            outDanteMono14.EnabledByEngine = danteModule1;
            outDanteMono15.EnabledByEngine = danteModule1;
            outDanteMono16.EnabledByEngine = danteModule1;
            outDanteTelco1.EnabledByEngine = danteModule1;
            outDanteTelco2.EnabledByEngine = danteModule1;
            outDanteTelco3.EnabledByEngine = danteModule1;
            outDanteTelco4.EnabledByEngine = danteModule1;
            outDanteTelco5.EnabledByEngine = danteModule1;
            outDanteTelco6.EnabledByEngine = danteModule1;
            outDanteTelco7.EnabledByEngine = danteModule1;
            outDanteTelco8.EnabledByEngine = danteModule1;
            outDanteTelco9.EnabledByEngine = danteModule1;
            outDanteTelco10.EnabledByEngine = danteModule1;
            outDanteTelco11.EnabledByEngine = danteModule1;
            outDanteTelco12.EnabledByEngine = danteModule1;
            outDanteTelco13.EnabledByEngine = danteModule1;
            outDanteTelco14.EnabledByEngine = danteModule1;
            outDanteTelco15.EnabledByEngine = danteModule1;
            outDanteTelco16.EnabledByEngine = danteModule1;
            // The streamer output depends only on the bridge's StreamingOutPresence, not on any
            // audio or dante module flag.
            outStreamer1.EnabledByEngine = bVersion.StreamingOutPresence;


            // Any source left disabled is removed from both BusExt and BusExt2 selectable lists.
            // This loop only removes and never adds a source back.
            foreach (Source s in AvailableSources)
                if (!s.EnabledByEngine)
                {
                    this.BusExt.RemoveSelectableSource(s);
                    this.BusExt2.RemoveSelectableSource(s);
                }
        }
        /// <summary>
        /// Receive the version info packet
        /// </summary>
        /// <param name="packet">Received packet</param>
        protected override void SetVersionInfoPackage(OxygenPacket packet)
        {
            TaltavioDSPVersion versionLocal = this.DSPVersion;
            // EngineFactory parses the packet into the version object. If it reports failure, the
            // bridge handling, log and first-read flag are all skipped.
            if (!EngineFactory.SetVersionInfoData(ref versionLocal, packet))
                return;
            // Bridge handling runs before DSPVersionFirstRead is set, so entity availability is
            // already updated when the flag turns true.
            ManageBridgeVersionUpdate(this.DSPVersion.BridgeVersion);
            EngineLogger.AddLog(ENUM_LogType.INFO, "Received version info response");
            this.DSPVersion.DSPVersionFirstRead = true;
        }
        /// <summary>
        /// Send the non volatile data packet get, requesting the flash memory data
        /// </summary>
        /// <param name="memorySlot">Memory slot which should be read (optional in 3500 engine)</param>
        protected override void SendNonVolatileDataPacketGet(OxygenProtocolMultiFunction memorySlot)
        {
            // The 3500 read ignores memorySlot and always requests the whole non_volatile_data
            // block with one 0 in Data. The reply comes back through CommandReceived to
            // SetNonVolatileMemoryPackage.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.multi_data,
                Function = (short)OxygenProtocolMultiFunction.non_volatile_data,
                Data = new List<int>() { 0 }
            };
            this.SendPacket(packet);
        }
        /// <summary>
        /// Send the non volatile data packet set, requesting the flash memory sets
        /// </summary>
        /// <param name="intList">List data to match the length</param>
        /// <param name="memorySlot">Memory slot which gets the new values</param>
        protected override void SendNonVolatileDataPacketSet(List<int> intList, OxygenProtocolMultiFunction memorySlot)
        {
            // Lists with fewer than 16 values return without changing the buffer or sending
            // anything.
            if (intList.Count < 16)
                return;
            // A buffer shorter than 32 values is reset to 32 zeros so both 16-value halves can be
            // copied below.
            if (nonVolatileDataBuffer.Count < 32)
            {
                nonVolatileDataBuffer.Clear();
                for (int i = 0; i < 32; i++)
                    nonVolatileDataBuffer.Add(0);
            }
            // The buffer is copied because it is cleared and rebuilt. mem_1 replaces values 0–15
            // and keeps 16–31, while mem_2 keeps 0–15 and replaces 16–31, so writing mem_2 with 16
            // new values leaves the first half as it was.
            List<int> flash_buff_copy = new List<int>(nonVolatileDataBuffer);
            nonVolatileDataBuffer.Clear();
            if (memorySlot == OxygenProtocolMultiFunction.mem_1)
            {
                nonVolatileDataBuffer.AddRange(intList);
                nonVolatileDataBuffer.AddRange(flash_buff_copy.GetRange(16, 16));
            }
            else if (memorySlot == OxygenProtocolMultiFunction.mem_2)
            {
                nonVolatileDataBuffer.AddRange(flash_buff_copy.GetRange(0, 16));
                nonVolatileDataBuffer.AddRange(intList);
            }
            // The write uses surface_internal with OxygenProtocolFunctions.non_volatile_data, a
            // different category and enum from the multi_data read. The packet's Data is
            // nonVolatileDataBuffer itself.
            OxygenPacket packet = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.surface_internal,
                Function = (short)OxygenProtocolFunctions.non_volatile_data,
                Subfunction = 0,
                Data = nonVolatileDataBuffer
            };

            EngineLogger.AddLog(ENUM_LogType.INFO, string.Format("Set flash memory data: {0}", packet));
            SendPacket(packet);
        }
        /// <summary>
        /// Set the non volatile memory data coming from a packet
        /// </summary>
        /// <param name="packet"></param>
        private void SetNonVolatileMemoryPackage(OxygenPacket packet)
        {
            // Null packets and null data are ignored.
            if (packet == null)
                return;
            if (packet.Data == null)
                return;
            // Values 0–15 go to the serial number and 16–31 to the MAC address, each only when the
            // data is long enough. For example, a 20-value packet updates only the serial number.
            if (packet.Data.Count >= 16)
                SetSerialNumberPackage(packet.Data.GetRange(0, 16));
            if (packet.Data.Count >= 32)
                SetMacAddressPackage(packet.Data.GetRange(16, 16));

            EngineLogger.AddLog(ENUM_LogType.INFO, string.Format("Get flash memory data: {0}", packet));
        }
    }
}
