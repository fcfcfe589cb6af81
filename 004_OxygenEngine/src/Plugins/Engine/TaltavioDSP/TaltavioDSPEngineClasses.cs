/*
 * Holds the small data types used by the TaltavioDSP engine. Mono and stereo matrix index objects
 * map mixer entities to matrix positions, and the engine tells stereo from mono by which of the
 * two types it finds. A switch-pair record and a virtual bus gain map support the mixer logic.
 * Version records for the bridge and each DSP board produce the text reports. The Bluetooth ID
 * properties prefix the stored IDs according to the product that SystemHelper.MixerVersion reports
 * as compatible.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Outputs;
using OxygenProxy.Models.Interfaces;
using OxygenUpdater;
using System.Collections.Generic;
using System.Text;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    /// <summary>
    /// Holds a single matrix position for an entity that occupies one row or column.
    /// </summary>
    internal class MonoMatrixIndex : IMaxtriIndex
    {
        public MonoMatrixIndex(short index)
        {
            MatrixIndex = index;
        }

        public short MatrixIndex { get; set; }
    }

    /// <summary>
    /// Holds the left and right matrix positions of an entity that occupies two rows or columns;
    /// the matrix code sends a separate packet for each.
    /// </summary>
    internal class StereoMatrixIndex : IMaxtriIndex
    {
        public StereoMatrixIndex(short indexL, short indexR)
        {
            MatrixIndexL = indexL;
            MatrixIndexR = indexR;
        }

        public short MatrixIndexL { get; set; }

        public short MatrixIndexR { get; set; }
    }

    /// <summary>
    /// Pairs two entities with their commands. When one entity is selected, its command is driven
    /// and the other entity's command is muted, and either entity can act as the sender.
    /// </summary>
    internal class MixerEntitySwitchData
    {
        public IMixerEntity EntityA { get; set; }

        public IMixerEntity EntityB { get; set; }

        public MixerCommand CommandA { get; set; }

        public MixerCommand CommandB { get; set; }
    }

    /// <summary>
    /// Keeps a gain per bus input for one bus entity; the dictionary starts empty.
    /// </summary>
    internal class VirtualBus
    {
        public Dictionary<IBusInputEntity, StereoGainValue> GainValues { get; set; } = new Dictionary<IBusInputEntity, StereoGainValue>();

        public VirtualBus(IMixerEntity entity)
        {
            BusEntity = entity;
        }

        public IMixerEntity BusEntity { get; set; }
    }

    public class TaltavioDSPVersion
    {
        /// <summary>
        /// An empty ID returns empty without checking the product. The product checks run in order
        /// and the first compatible product wins; if none matches, the bare ID is returned. For
        /// example, "1234" on a 3000 Plus BT1 becomes "OXYGEN 3000P-BT1-1234".
        /// </summary>
        public string BluetoothIDFull
        {
            get
            {
                string idString = BluetoothID;
                if (string.IsNullOrEmpty(idString))
                    return string.Empty;

                if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_1000D))
                    idString = "OXYGEN 1000D" + idString;
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_2000D))
                    idString = "OXYGEN 2000D" + idString;
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_3000D))
                    idString = "OXYGEN 3000D" + idString;
                else if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_3000Plus_BT1))
                    idString = "OXYGEN 3000P-BT1-" + idString;

                return idString;
            }
        }

        /// <summary>
        /// The second ID gets a prefix only on 3000 Plus BT1 hardware; other products return it
        /// unchanged.
        /// </summary>
        public string BluetoothID2Full
        {
            get
            {
                string idString = BluetoothID2;
                if (string.IsNullOrEmpty(idString))
                    return string.Empty;

                if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_3000Plus_BT1))
                    idString = "OXYGEN 3000P-BT2-" + idString;

                return idString;
            }
        }

        /// <summary>
        /// The short forms add only a BT1- or BT2- prefix, and only on 3000 Plus BT1; an empty ID
        /// still returns empty.
        /// </summary>
        public string BluetoothIDShort
        {
            get
            {
                string idString = BluetoothID;
                if (string.IsNullOrEmpty(idString))
                    return string.Empty;

                if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_3000Plus_BT1))
                    idString = "BT1-" + idString;

                return idString;
            }
        }

        public string BluetoothID2Short
        {
            get
            {
                string idString = BluetoothID2;
                if (string.IsNullOrEmpty(idString))
                    return string.Empty;

                if (SystemHelper.MixerVersion.IsProductCompatible(Product.OTY_OXYGEN_3000Plus_BT1))
                    idString = "BT2-" + idString;

                return idString;
            }
        }

        /// <summary>
        /// Produces a multi-line report. The bridge line uses the bridge's own ToString, while each
        /// board line uses ToStringNAIfZero, so an unread board shows FAIL and a reported 0.0 shows
        /// N/A.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("DSP VERSION:");
            sb.AppendLine("Bridge: " + BridgeVersion.ToString());
            sb.AppendLine("Master: " + Master.ToStringNAIfZero());
            sb.AppendLine("DSP1: " + DSP1.ToStringNAIfZero());
            sb.AppendLine("uDSP1: " + uDSP1.ToStringNAIfZero());
            sb.AppendLine("DSP2: " + DSP2.ToStringNAIfZero());
            sb.AppendLine("uDSP2: " + uDSP2.ToStringNAIfZero());
            sb.AppendLine("Channel_1_2: " + ChannelBoard_1.ToStringNAIfZero());
            sb.AppendLine("Channel_3_4: " + ChannelBoard_2.ToStringNAIfZero());
            sb.AppendLine("Channel_5_6: " + ChannelBoard_3.ToStringNAIfZero());
            sb.AppendLine("Channel_7_8: " + ChannelBoard_4.ToStringNAIfZero());
            sb.AppendLine("Channel_9_10: " + ChannelBoard_5.ToStringNAIfZero());
            sb.AppendLine("DanteDSP1: " + DanteDSP1.ToStringNAIfZero());
            sb.AppendLine("DanteDSP2: " + DanteDSP2.ToStringNAIfZero());
            sb.AppendLine("DanteDSP3: " + DanteDSP3.ToStringNAIfZero());
            sb.AppendLine("MatrixuDSP: " + MatrixuDSP.ToStringNAIfZero());
            sb.AppendLine("RTC: " + RTC.ToStringNAIfZero());
            sb.AppendLine("FPGA: " + FPGA.ToStringNAIfZero());

            return sb.ToString();
        }

        public bool DSPVersionFirstRead { get; set; } = false;

        public TaltavioDSPBridgeVersion BridgeVersion { get; set; } = new TaltavioDSPBridgeVersion();

        /// <summary>
        /// These setters are private, so each board record is replaced only inside this class.
        /// Callers change a record's fields instead of swapping the record.
        /// </summary>
        public TaltavioDSPVersionNumber Master { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber DSP1 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber DSP2 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber uDSP1 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber uDSP2 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber MatrixuDSP { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber RTC { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber ChannelBoard_1 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber ChannelBoard_2 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber ChannelBoard_3 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber ChannelBoard_4 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber ChannelBoard_5 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber DanteDSP1 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber DanteDSP2 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber DanteDSP3 { get; private set; } = new TaltavioDSPVersionNumber();
        public TaltavioDSPVersionNumber FPGA { get; private set; } = new TaltavioDSPVersionNumber();
        public string BluetoothID { get; set; } = string.Empty;
        public string BluetoothID2 { get; set; } = string.Empty;
    }

    /// <summary>
    /// ToString appends "rack" when ChannelBoardsCount is 0 or less. For example, Major 2, Minor 5
    /// and 0 boards give "2.5 &lt;target&gt;_&lt;config&gt; rack", while 4 boards end in " 4ch"
    /// instead.
    /// </summary>
    public class TaltavioDSPBridgeVersion
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public TaltavioDSPBridgeTargetID TargetID { get; set; }
        public TaltavioDSPBridgeTargetConfigO1k TargetConfig { get; set; }
        public int ChannelBoardsCount { get; set; }
        public BridgeWorkingStatus BridgeState { get; set; } = BridgeWorkingStatus.not_ready;

        public override string ToString()
        {
            string ret = $"{Major}.{Minor} {TargetID.GetDescription()}_{TargetConfig}";
            if (ChannelBoardsCount > 0)
                ret += $" {ChannelBoardsCount}ch";
            else
                ret += " rack";

            return ret;
        }

        public string ToShortString()
        {
            return $"{Major}.{Minor}";
        }
    }

    /// <summary>
    /// Adds presence flags for the 3000 Plus hardware modules and channels. Its ToString drops the
    /// TargetConfig part that the base class includes.
    /// </summary>
    public class TaltavioDSPBridgeVersion3000plus : TaltavioDSPBridgeVersion
    {
        public bool AudioModule1Presence { get; set; }
        public bool AudioModule2Presence { get; set; }
        public bool DanteModule1Presence { get; set; }
        public bool DanteModule2_3Presence { get; set; }
        public bool StreamingOutPresence { get; set; }
        public bool Channel1Presence { get; set; }
        public bool Channel2Presence { get; set; }
        public bool Channel3Presence { get; set; }
        public bool Channel4Presence { get; set; }

        public override string ToString()
        {
            string ret = $"{Major}.{Minor} {TargetID.GetDescription()}";
            if (ChannelBoardsCount > 0)
                ret += $" {ChannelBoardsCount}ch";
            else
                ret += " rack";

            return ret;
        }
    }

    public class TaltavioDSPVersionNumber
    {
        /// <summary>
        /// Major starts at -1, which marks the number as not yet read and makes ToStringNAIfZero
        /// report FAIL.
        /// </summary>
        public int Major { get; set; } = -1;
        public int Minor { get; set; }

        /// <summary>
        /// Tests the sum of the two parts. The default -1.0 sums to -1 and counts as set, while 0.0
        /// does not.
        /// </summary>
        public bool IsSet
        {
            get { return (Major + Minor) != 0; }
        }

        public override string ToString()
        {
            return Major.ToString() + "." + Minor.ToString();
        }

        /// <summary>
        /// The zero check runs first: 0.0 gives "N/A", any Major of -1 gives "FAIL" whatever Minor
        /// is, and anything else gives "Major.Minor".
        /// </summary>
        public string ToStringNAIfZero()
        {
            if (Major == 0 && Minor == 0)
                return "N/A";
            else if (Major == -1)
                return "FAIL";
            else
                return ToString();
        }
    }
}
