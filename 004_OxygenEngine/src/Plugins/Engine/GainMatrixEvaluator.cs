/*
 * Builds four reusable write packets for a two-by-two gain matrix and fills their single data
 * value from a gain and a stereo mode. The constructors fix the addressing of each packet once:
 * category, matrix index and node. GetGainPackets then overwrites each packet's Data[0] and
 * returns the packets the caller should send. The same four packet instances are mutated and
 * returned on every call, so a list returned earlier shows the values from the latest call. Gains
 * are passed as dB values scaled by 1000 and truncated to int.
 */
using OxygenEngine.Model;
using OxygenEngine.Plugins.Communication;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Engine
{
    /// <summary>
    /// Refreshes the gain matrix to reflect the SourceStereoMode parameter
    /// </summary>
    public class GainMatrixEvaluator
    {
        /// <summary>
        /// Each packet is created once and reused. Only Data[0] changes between calls, so these
        /// must not be shared with code that expects a packet to keep its values.
        /// </summary>
        private OxygenPacket packetLL;
        private OxygenPacket packetLR;
        private OxygenPacket packetRL;
        private OxygenPacket packetRR;

        /// <summary>
        /// Uses the audio_input category and the same matrix index for both left and right packets.
        /// </summary>
        public GainMatrixEvaluator(int mtxIdx, int nodeLL, int nodeLR, int nodeRL, int nodeRR)
            :this(mtxIdx, nodeLL, nodeLR, nodeRL, nodeRR, OxygenProtocolCategory.audio_input)            
        {
        }

        /// <summary>
        /// Passes mtxIdx as both the left and the right matrix index.
        /// </summary>
        public GainMatrixEvaluator(int mtxIdx, int nodeLL, int nodeLR, int nodeRL, int nodeRR, OxygenProtocolCategory category)
            : this(mtxIdx, mtxIdx, nodeLL, nodeLR, nodeRL, nodeRR, category)
        {
        }

        /// <summary>
        /// The LL and LR packets address mtxIdxL, and the RL and RR packets address mtxIdxR. Matrix
        /// and node numbers are cast to short, so values outside the short range wrap around.
        /// </summary>
        public GainMatrixEvaluator(int mtxIdxL, int mtxIdxR, int nodeLL, int nodeLR, int nodeRL, int nodeRR, OxygenProtocolCategory category)
        {
            this.packetLL = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = (short)mtxIdxL,
                Subfunction = (short)nodeLL,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>()
                {
                    0
                }
            };
            this.packetLR = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = (short)mtxIdxL,
                Subfunction = (short)nodeLR,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>()
                {
                    0
                }
            };
            this.packetRL = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = (short)mtxIdxR,
                Subfunction = (short)nodeRL,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>()
                {
                    0
                }
            };
            this.packetRR = new OxygenPacket()
            {
                Command = OxygenProtocolCommand.write,
                Category = category,
                Index = 0,
                Function = (short)mtxIdxR,
                Subfunction = (short)nodeRR,
                PacketType = OxygenProtocolType.dsp_log_data,
                Data = new List<int>()
                {
                    0
                }
            };
        }

        public List<OxygenPacket> GetGainPackets(double gainValue, SourceStereoModeValue stereoMode, bool refreshAllMatrix)
        {
            List<OxygenPacket> packets = new List<OxygenPacket>();
            // Scales the gain by 1000 and truncates toward zero. For example, -6.0035 becomes
            // -6003 and -0.0004 becomes 0.
            int val = (int)(gainValue * 1000);
            int mutedBVal = (int)(EngineHelper.MutedBLevel * 1000);

            // The stereo mode and all three inv modes set the same matrix: LL and RR carry the
            // gain, and LR and RL are muted. Only LL and RR are returned unless refreshAllMatrix
            // asks for the muted crosspoints too.
            if (stereoMode == SourceStereoModeValue.stereo ||
               stereoMode == SourceStereoModeValue.inv_l ||
               stereoMode == SourceStereoModeValue.inv_r ||
               stereoMode == SourceStereoModeValue.inv_lr)
            {
                this.packetLL.Data[0] = val;
                this.packetLR.Data[0] = mutedBVal;
                this.packetRL.Data[0] = mutedBVal;
                this.packetRR.Data[0] = val;
                packets.Add(packetLL);
                packets.Add(packetRR);
                if (refreshAllMatrix)
                {
                    packets.Add(packetLR);
                    packets.Add(packetRL);
                }
            }
            else if (stereoMode == SourceStereoModeValue.mono)
            {
                // In mono, the gain is converted to its linear value, halved, and converted back
                // to dB. Every crosspoint gets this value, so each input reaches each output at
                // half the linear level.
                int amplification = (int) (EngineHelper.GetdBValueFromAVValue(
                    EngineHelper.GetAVValueFromdB(gainValue) / 2.0) * 1000);

                this.packetLL.Data[0] = amplification;
                this.packetLR.Data[0] = amplification;
                this.packetRL.Data[0] = amplification;
                this.packetRR.Data[0] = amplification;

                // Mono always returns all four packets, whatever refreshAllMatrix says.
                packets.Add(packetLL);
                packets.Add(packetRR);
                packets.Add(packetLR);
                packets.Add(packetRL);
            }
            else if (stereoMode == SourceStereoModeValue.only_l)
            {
                // In only_l, LL and LR both carry the gain, and RL and RR are muted. The muted
                // pair is sent only when refreshAllMatrix is set.
                this.packetLL.Data[0] = val;
                this.packetLR.Data[0] = val;
                this.packetRL.Data[0] = mutedBVal;
                this.packetRR.Data[0] = mutedBVal;
                packets.Add(packetLL);
                packets.Add(packetLR);
                if (refreshAllMatrix)
                {
                    packets.Add(packetRL);
                    packets.Add(packetRR);
                }
            }
            else if (stereoMode == SourceStereoModeValue.only_r)
            {
                // In only_r, RL and RR carry the gain, and LL and LR are muted. The muted pair is
                // sent only on a full refresh.
                this.packetLL.Data[0] = mutedBVal;
                this.packetLR.Data[0] = mutedBVal;
                this.packetRL.Data[0] = val;
                this.packetRR.Data[0] = val;
                packets.Add(packetRL);
                packets.Add(packetRR);
                if (refreshAllMatrix)
                {
                    packets.Add(packetLL);
                    packets.Add(packetLR);
                }
            }

            // For any other mode value, the list is empty and the packet data is left as it was.
            return packets;
        }

    }
}
