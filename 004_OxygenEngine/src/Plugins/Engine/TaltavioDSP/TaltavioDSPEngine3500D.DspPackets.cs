/*
 * Builds and sends DSP write packets for the 3500D engine: compressor and expander coefficient
 * blocks, rows and columns of the main routing matrix, output gains, and A/B switch pairs. The
 * compressor and expander methods compute coefficients with CompressorController3000plus, then
 * send one reused packet object four times under successive subfunctions. The matrix methods start
 * from the default gain lists inGainData and outGainData and overlay cached crosspoint gains from
 * bigMatrix.SourceOutputCache, scaled by 1000. They look up positions in dicInputIndexes and
 * dicOutputIndexes and send through SendMainMatrixCommand. The switch methods find a pair in
 * selectionIndexes and silence the sender's partner.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Logger;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public partial class TaltavioDSPEngine3500D : AbstractTaltavioDSPEngine, IOxygen3500Engine
    {

        /// <summary>
        /// The method returns without sending anything unless source, the settings (which must be
        /// CompressorSettings3kPlus) and the Compressor block are all non-null. Only a microphone
        /// source supplies its applied preamp value to the coefficient routine; every other source
        /// passes 0.
        /// </summary>
        protected override void SendCompressorPacket(short functionIndex, Source source, ICompressorSettings compressor, OxygenProtocolCategory category)
        {
            if (source == null) return;
            if (compressor == null) return;

            CompressorSettings3kPlus set = compressor as CompressorSettings3kPlus;
            if (set == null) return;
            if (set.Compressor == null) return;
            int dimension = 54;
            int[] array3 = new int[dimension];
            int applyTimeConstant = 0;
            int applyLogLinearConvert = 0;
            int applyMakeUpGain = 0;
            int emptyData = 0;
            int applyratio = GetIntValueFromRangeValue(set.Compressor.CompressionRatio);
            int applyTreshold = GetIntValueFromRangeValue(set.Compressor.CompressionThreshold);
            int applyLimiter = GetIntValueFromRangeValue(set.Compressor.LimitingThreshold);
            int preamp = 0;

            if (source is SourceMicrophone mic)
                preamp = (int)mic.Preamp.ApplyedValue;

            // The routine fills array3 in place and returns the log/linear, make-up gain and
            // empty-data values through ref. Those three become the single-value payloads of
            // subfunctions 2 to 4, so the arguments must be evaluated before any packet is built.
            CompressorController3000plus.ElabCompressorCoeff(set.Compressor.Enable, applyratio, applyTreshold, applyLimiter, (int)set.Compressor.AttackSpeed.ApplyedValue, (int)set.Compressor.ReleaseSpeed.ApplyedValue, (int)set.Compressor.HoldTime.ApplyedValue, preamp, array3, ref applyTimeConstant, ref applyLogLinearConvert, ref applyMakeUpGain, ref emptyData);
            System.Collections.Generic.List<int> valuesArray3 = new System.Collections.Generic.List<int>(array3);

            // One packet instance is mutated and sent four times in a fixed order. Subfunction 1
            // carries the 54 coefficients as dsp_comp_block_data, and subfunctions 2 to 4 each
            // carry one value.
            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Index = 0,
                Category = category,
                Function = functionIndex,
                Subfunction = 0x01,
                PacketType = OxygenProtocolType.dsp_comp_block_data,
                Data = new System.Collections.Generic.List<int> { 0 }
            };

            // SUB 0x01
            packet.Subfunction = 0x01;
            packet.Data = valuesArray3;
            SendPacket(packet);

            // SUB 0x02
            packet.Subfunction = 0x02;
            packet.Data = new System.Collections.Generic.List<int> { applyLogLinearConvert };
            // Once the type is switched here, it stays dsp_linear_data for subfunctions 3 and 4 as
            // well, because nothing resets it.
            packet.PacketType = OxygenProtocolType.dsp_linear_data;
            SendPacket(packet);

            // SUB 0x03
            packet.Subfunction = 0x03;
            packet.Data = new System.Collections.Generic.List<int> { emptyData };
            SendPacket(packet);

            // SUB 0x04
            packet.Subfunction = 0x04;
            packet.Data = new System.Collections.Generic.List<int> { applyMakeUpGain };
            SendPacket(packet);
        }

        /// <summary>
        /// This mirrors SendCompressorPacket but reads the Expander block and its ratio and
        /// threshold. It passes no limiter threshold and no preamp to the coefficient routine. The
        /// four-packet sequence and the guard returns are the same.
        /// </summary>
        protected void SendExpanderPacket(short functionIndex, Source source, ICompressorSettings compressor, OxygenProtocolCategory category)
        {
            if (source == null) return;
            if (compressor == null) return;

            CompressorSettings3kPlus set = compressor as CompressorSettings3kPlus;
            if (set == null) return;
            if (set.Expander == null) return;
            int dimension = 54;
            int[] array3 = new int[dimension];
            int applyTimeConstant = 0;
            int applyLogLinearConvert = 0;
            int applyMakeUpGain = 0;
            int emptyData = 0;
            int applyratio = GetIntValueFromRangeValue(set.Expander.ExpansionRatio);
            int applyTreshold = GetIntValueFromRangeValue(set.Expander.ExpansionThreshold);

            CompressorController3000plus.ElabExpanderCoeff(set.Expander.Enable, applyratio, applyTreshold, (int)set.Expander.AttackSpeed.ApplyedValue, (int)set.Expander.ReleaseSpeed.ApplyedValue, (int)set.Expander.HoldTime.ApplyedValue, array3, ref applyTimeConstant, ref applyLogLinearConvert, ref applyMakeUpGain, ref emptyData);
            System.Collections.Generic.List<int> valuesArray3 = new System.Collections.Generic.List<int>(array3);

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Index = 0,
                Category = category,
                Function = functionIndex,
                Subfunction = 0x01,
                PacketType = OxygenProtocolType.dsp_comp_block_data,
                Data = new System.Collections.Generic.List<int> { 0 }
            };

            // SUB 0x01
            packet.Subfunction = 0x01;
            packet.Data = valuesArray3;
            SendPacket(packet);

            // SUB 0x02
            packet.Subfunction = 0x02;
            packet.Data = new System.Collections.Generic.List<int> { applyLogLinearConvert };
            packet.PacketType = OxygenProtocolType.dsp_linear_data;
            SendPacket(packet);

            // SUB 0x03
            packet.Subfunction = 0x03;
            packet.Data = new System.Collections.Generic.List<int> { emptyData };
            SendPacket(packet);

            // SUB 0x04
            packet.Subfunction = 0x04;
            packet.Data = new System.Collections.Generic.List<int> { applyMakeUpGain };
            SendPacket(packet);
        }

        /// <summary>
        /// Sends every output row with the unmodified inGainData list, then every source row with
        /// outGainData, so the counts of those lists decide how many packets go out. For example, 8
        /// outputs and 12 inputs give 8 output_sources packets followed by 12 source_on_outputs
        /// packets.
        /// </summary>
        private void ResetMainMatrix()
        {
            for (short ouputIndex = 0; ouputIndex < outGainData.Count; ouputIndex++)
                SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.output_sources, ouputIndex, inGainData);

            for (short sourceIndex = 0; sourceIndex < inGainData.Count; sourceIndex++)
                SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.source_on_outputs, sourceIndex, outGainData);
        }

        /// <summary>
        /// Builds one source's row of gains across all outputs. Copies of outGainData are the
        /// starting point, so any output without a cached crosspoint keeps its default value. A
        /// source that has no matrix index sends nothing.
        /// </summary>
        private void SendMainMatrixCommandSourceOnOutputs(IBusInputEntity source)
        {
            List<int> dataL = new List<int>(outGainData);
            List<int> dataR = new List<int>(outGainData);

            short indexL = -1, indexR = -1;
            if (!dicInputIndexes.TryGetValue(source, out IMaxtriIndex index))
                return;

            bool isStereo = false;
            // A mono index fills only indexL. A stereo index fills both positions and sets
            // isStereo, which decides whether the separate right-channel list is sent at the end.
            switch (index)
            {
                case MonoMatrixIndex mindex:
                    indexL = mindex.MatrixIndex;
                    break;
                case StereoMatrixIndex sindex:
                    indexL = sindex.MatrixIndexL;
                    indexR = sindex.MatrixIndexR;
                    isStereo = true;
                    break;
            }

            // ToList takes a snapshot of the cache keys whose source is this entity before the
            // loop reads values by key.
            List<(IBusInputEntity src, IMixerEntity dst)> entities = bigMatrix.SourceOutputCache.Keys.Where(x => x.Item1 == source).ToList();
            foreach ((IBusInputEntity src, IMixerEntity dst) in entities)
            {
                // Destinations that have no matrix position are skipped, so their slots keep the
                // default gain.
                if (!dicOutputIndexes.TryGetValue(dst, out IMaxtriIndex index2))
                    continue;

                switch (index2)
                {
                    // Gains are scaled by 1000 and truncated toward zero by the int cast; for
                    // example, -6.5 becomes -6500. With a stereo source, the left and right values
                    // go into separate lists at the mono output's single position. With a mono
                    // source, MonoValue goes into dataL only.
                    case MonoMatrixIndex mindex:
                        if (isStereo)
                        {
                            // Each write is bounds-checked against the list length, so a matrix
                            // position past the default list is silently skipped instead of
                            // throwing.
                            if (mindex.MatrixIndex < dataL.Count)
                                dataL[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (mindex.MatrixIndex < dataR.Count)
                                dataR[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        else
                        {
                            if (mindex.MatrixIndex < dataL.Count)
                                dataL[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].MonoValue * 1000d);
                        }
                        break;

                    // For a stereo output, a stereo source writes left into dataL and right into
                    // dataR at their own positions. A mono source writes ValueL and ValueR both
                    // into dataL at the two positions, because only dataL is sent for a mono
                    // source.
                    case StereoMatrixIndex sindex:
                        if (isStereo)
                        {
                            if (sindex.MatrixIndexL < dataL.Count)
                                dataL[sindex.MatrixIndexL] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (sindex.MatrixIndexR < dataR.Count)
                                dataR[sindex.MatrixIndexR] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        else
                        {
                            if (sindex.MatrixIndexL < dataL.Count)
                                dataL[sindex.MatrixIndexL] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (sindex.MatrixIndexR < dataL.Count)
                                dataL[sindex.MatrixIndexR] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        break;
                }
            }

            // indexL stays -1 only when the looked-up index is neither mono nor stereo, in which
            // case no packet is sent.
            if (indexL >= 0)
            {
                OxygenPacket p = SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.source_on_outputs, indexL, dataL);
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Sent Source Matrix command: {p}{Environment.NewLine}");
            }

            if (isStereo && indexR >= 0)
            {
                OxygenPacket p = SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.source_on_outputs, indexR, dataR);
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Sent Source Matrix command: {p}{Environment.NewLine}");
            }
        }

        /// <summary>
        /// This is the column counterpart of SendMainMatrixCommandSourceOnOutputs: it builds one
        /// output's gains from all sources, starting from copies of inGainData. The same
        /// mono/stereo overlay rules and bounds checks apply, with the input and output lookups
        /// swapped.
        /// </summary>
        private void SendMainMatrixCommandOutputSources(IMixerEntity output)
        {
            List<int> dataL = new List<int>(inGainData);
            List<int> dataR = new List<int>(inGainData);

            short indexL = -1, indexR = -1;
            if (!dicOutputIndexes.TryGetValue(output, out IMaxtriIndex index))
                return;

            bool isStereo = false;
            switch (index)
            {
                case MonoMatrixIndex mindex:
                    indexL = mindex.MatrixIndex;
                    break;
                case StereoMatrixIndex sindex:
                    indexL = sindex.MatrixIndexL;
                    indexR = sindex.MatrixIndexR;
                    isStereo = true;
                    break;
            }

            // Selects every cached crosspoint whose destination is this output.
            List<(IBusInputEntity src, IMixerEntity dst)> entities = bigMatrix.SourceOutputCache.Keys.Where(x => x.Item2 == output).ToList();
            foreach ((IBusInputEntity src, IMixerEntity dst) in entities)
            {
                if (!dicInputIndexes.TryGetValue(src, out IMaxtriIndex index2))
                    continue;

                switch (index2)
                {
                    case MonoMatrixIndex mindex:
                        if (isStereo)
                        {
                            if (mindex.MatrixIndex < dataL.Count)
                                dataL[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (mindex.MatrixIndex < dataR.Count)
                                dataR[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        else
                        {
                            if (mindex.MatrixIndex < dataL.Count)
                                dataL[mindex.MatrixIndex] = (int)(bigMatrix.SourceOutputCache[(src, dst)].MonoValue * 1000d);
                        }
                        break;

                    case StereoMatrixIndex sindex:
                        if (isStereo)
                        {
                            if (sindex.MatrixIndexL < dataL.Count)
                                dataL[sindex.MatrixIndexL] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (sindex.MatrixIndexR < dataR.Count)
                                dataR[sindex.MatrixIndexR] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        else
                        {
                            if (sindex.MatrixIndexL < dataL.Count)
                                dataL[sindex.MatrixIndexL] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueL * 1000d);

                            if (sindex.MatrixIndexR < dataL.Count)
                                dataL[sindex.MatrixIndexR] = (int)(bigMatrix.SourceOutputCache[(src, dst)].ValueR * 1000d);
                        }
                        break;
                }
            }

            // The label only changes the debug log text: Bus entities are logged as "BUS" and
            // anything else as "Output".
            string strType = "Output";
            if (output is Bus) strType = "BUS";

            if (indexL >= 0)
            {
                OxygenPacket p = SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.output_sources, indexL, dataL);
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Sent {strType} Matrix command: {p}{Environment.NewLine}", false);
            }

            if (isStereo && indexR >= 0)
            {
                OxygenPacket p = SendMainMatrixCommand(OxygenProtocolMatrixSubfunction.output_sources, indexR, dataR);
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Sent {strType} Matrix command: {p}{Environment.NewLine}", false);
            }
        }

        /// <summary>
        /// Every matrix packet uses function 14 in the audio_matrix_other category with
        /// dsp_log_data. Index selects the matrix row or column. The data list is assigned by
        /// reference, not copied, and the packet is returned so callers can log it.
        /// </summary>
        OxygenPacket SendMainMatrixCommand(OxygenProtocolMatrixSubfunction subFunction, short index, List<int> data)
        {
            OxygenPacket command = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = OxygenProtocolCategory.audio_matrix_other,
                Index = index,
                Function = 14,
                Subfunction = (short)subFunction,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = data
            };
            SendPacket(command);
            return command;
        }

        /// <summary>
        /// Outputs with no entry in dicOutputGainIndexes are ignored. The mono gain, scaled by
        /// 1000, goes to the first function. When the command lists a second function, the same
        /// packet is re-aimed at it and sent again with identical data.
        /// </summary>
        private void SendOutputGainCommand(Output output, StereoGainValue gain)
        {
            if (!dicOutputGainIndexes.TryGetValue(output, out MixerCommand command))
                return;

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = command.OverrideCategory,
                Index = 0,
                Function = (short)command.Functions[0].FunctionIndex,
                Subfunction = (short)command.Functions[0].SubfunctionIndex,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int> { (int)(gain.MonoValue * 1000d) }
            };

            SendPacket(packet);

            if (command.Functions.Length > 1)
            {
                packet.Function = (short)command.Functions[1].FunctionIndex;
                packet.Subfunction = (short)command.Functions[1].SubfunctionIndex;
                SendPacket(packet);
            }

            EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Set output {output.Guid} gain to {gain} dB");
        }

        /// <summary>
        /// Finds the first switch pair that contains the sender. The sender's own command functions
        /// receive 0, and every function of the partner's command then receives the muted level. If
        /// the sender matches neither entity, cmd stays null and nothing is sent.
        /// </summary>
        void SendSwitchCommand(IMixerEntity sender)
        {
            MixerEntitySwitchData entity = selectionIndexes.FirstOrDefault(x => x.EntityA == sender || x.EntityB == sender);
            if (entity is null)
                return;

            MixerCommand cmd = null, cmd2 = null;

            if (sender == entity.EntityA)
            {
                cmd = entity.CommandA;
                cmd2 = entity.CommandB;
            }
            else if (sender == entity.EntityB)
            {
                cmd = entity.CommandB;
                cmd2 = entity.CommandA;
            }

            if (cmd == null)
                return;

            OxygenPacket packet = new OxygenPacket
            {
                Command = OxygenProtocolCommand.write,
                Category = cmd.OverrideCategory,
                Index = 0,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int> { 0 }
            };

            foreach (MixerFunction func in cmd.Functions)
            {
                packet.Function = (short)func.FunctionIndex;
                packet.Subfunction = (short)func.SubfunctionIndex;
                SendPacket(packet);
            }

            // The cast applies to MutedBLevel before the multiplication, so a fractional level is
            // truncated first; for example, -100.5 gives -100 and then -100000. The same Data list
            // is edited in place and reused for the partner's functions.
            packet.Data[0] = (int)EngineHelper.MutedBLevel * 1000;
            foreach (MixerFunction func in cmd2.Functions)
            {
                packet.Function = (short)func.FunctionIndex;
                packet.Subfunction = (short)func.SubfunctionIndex;
                SendPacket(packet);
            }

            EngineLogger.AddLog(ENUM_LogType.Log_Debug, $@"Send switch packet for entity {sender.Guid} : {packet}");
        }

        /// <summary>
        /// Works through SetOutputGain rather than raw packets. The partner output is set to the
        /// muted level first, and then the sender is restored to its own GainValue. Only entities
        /// that are Output instances are touched, so a non-output partner or sender is left alone.
        /// </summary>
        void SendSwitchWithGainCommand(IMixerEntity sender)
        {
            MixerEntitySwitchData entity = selectionIndexes.FirstOrDefault(x => x.EntityA == sender || x.EntityB == sender);
            if (entity is null)
                return;

            IMixerEntity sender2 = null;

            if (sender == entity.EntityA)
            {
                sender2 = entity.EntityB;
            }
            else if (sender == entity.EntityB)
            {
                sender2 = entity.EntityA;
            }

            if (sender2 is Output out2)
            {
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $"Send switch off packet for entity {out2.Name}");
                SetOutputGain(out2, EngineHelper.MutedBLevel, false);
            }

            if (sender is Output out1)
            {
                EngineLogger.AddLog(ENUM_LogType.Log_Debug, $"Send switch on packet for entity {out1.Name}");
                SetOutputGain(out1, out1.GainValue, false);
            }
        }
    }
}
