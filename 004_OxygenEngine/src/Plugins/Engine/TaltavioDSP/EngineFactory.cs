/*
 * Builds the bridge's read requests and decodes its general-status and version replies.
 *
 * General status (read: cmd read, cat info, fn 6; reply: cmd response, cat info, fn 6), one int each:
 *   [0] target id (TaltavioDSPBridgeTargetID)   [1] target version   [2] target config (usb/dante)
 *   [3] channel boards count   [4] work status (BridgeWorkingStatus)   [5] version ready (0/1)
 *   [6] warnings   [7] errors
 *   optional [8..17] buffer counters: channel overflow, channel peak %, master overflow, master peak %,
 *   dsp overflow, dsp peak %, last 10 s errors of channels, master, dsp, dante.
 *
 * Version (read: cmd read, cat multi_data, fn 15, type special_values; reply the same with cmd response).
 * Each version word holds major in bits 24+ and minor in bits 16-19. [0..7] as the abstract engine reads them:
 *   [0] bridge word (bits 24+ major, 16-19 minor, 8-11 target id, 2-4 channel boards, 0-1 config: 1000D/2000D
 *       0 USB, 1 Dante; 3000+ 0 XLR, 1 Digital, which sets the product)
 *   [1] master  [2] DSP1  [3..7] channel boards 1..5
 *   optional [8] DSP2 [9] uDSP1 [10] uDSP2 [11] matrix uDSP [12] RTC [13..15] Dante DSP1..3 [16] FPGA
 *   [17] 3000+ module presence bits: 0 audio module 1, 1 audio module 2, 2 Dante module 1, 3 Dante modules 2-3,
 *        4 streaming out, 5..8 channel boards 1..4
 *   [18] Bluetooth 1 id, [19] Bluetooth 2 id (four ASCII characters, first one in the high byte)
 */
using System.Collections.Generic;
using System.Text;
using OxygenEngine.Plugins.Communication;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public static class EngineFactory
    {
        #region constants

        private const int GeneralInfoMinCount = 8;
        private const int GeneralInfoFullCount = 18;
        private const int VersionInfoMinCount = 8;

        #endregion

        #region general info

        /// <summary>
        /// Request of the bridge's general status
        /// </summary>
        public static OxygenPacket GetGeneralInfoGetPacket()
        {
            return new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.info,
                Index = 0,
                Function = (short)OxygenProtocolMultiFunction.status,
                Subfunction = 0,
                PacketType = OxygenProtocolType.none,
                Data = new List<int>()
            };
        }

        /// <summary>
        /// Decode the general status reply into the bridge state
        /// </summary>
        /// <returns>false when the data is too short to be a status reply</returns>
        public static bool SetGeneralInfoData(ref BridgeState bridgeState, List<int> data)
        {
            if (bridgeState == null || data == null || data.Count < GeneralInfoMinCount)
                return false;

            bridgeState.TargetID = (TaltavioDSPBridgeTargetID)data[0];
            bridgeState.TargetVer = data[1];
            bridgeState.TargetConfig = (TaltavioDSPBridgeTargetConfigO1k)data[2];
            bridgeState.ChannelBoardsCount = data[3];
            bridgeState.WorkStatus = (BridgeWorkingStatus)data[4];
            bridgeState.VersionReady = data[5] != 0;
            bridgeState.Warnings = data[6];
            bridgeState.Errors = data[7];

            if (data.Count >= GeneralInfoFullCount)
            {
                bridgeState.OverallChannelGlobalOverflowBufferErrors = data[8];
                bridgeState.Last10SecondsChannelBufferPeakInPercent = data[9];
                bridgeState.OverallMasterGlobalOverflowBufferErrors = data[10];
                bridgeState.Last10SecondsMasterBufferPeakInPercent = data[11];
                bridgeState.OverallDspGlobalOverflowBufferErrors = data[12];
                bridgeState.Last10SecondsDspBufferPeakInPercent = data[13];
                bridgeState.Last10SecondsChannelsErrors = data[14];
                bridgeState.Last10SecondsMasterErrors = data[15];
                bridgeState.Last10SecondsDspErrors = data[16];
                bridgeState.Last10SecondsDanteErrors = data[17];
            }

            return true;
        }

        #endregion

        #region version info

        /// <summary>
        /// Request of the bridge's version info
        /// </summary>
        public static OxygenPacket GetVersionInfoGetPacket()
        {
            return new OxygenPacket()
            {
                Command = OxygenProtocolCommand.read,
                Category = OxygenProtocolCategory.multi_data,
                Index = 0,
                Function = (short)OxygenProtocolMultiFunction.ver_info,
                Subfunction = 0,
                PacketType = OxygenProtocolType.special_values,
                Data = new List<int>()
            };
        }

        /// <summary>
        /// Decode the version reply into the DSP version
        /// </summary>
        /// <returns>false when the packet holds no version data</returns>
        public static bool SetVersionInfoData(ref TaltavioDSPVersion version, OxygenPacket packet)
        {
            if (version == null || packet == null || packet.Data == null || packet.Data.Count < VersionInfoMinCount)
                return false;

            List<int> data = packet.Data;
            TaltavioDSPBridgeVersion bridge = version.BridgeVersion;
            if (bridge == null)
            {
                bridge = new TaltavioDSPBridgeVersion();
                version.BridgeVersion = bridge;
            }

            bridge.Major = data[0] >> 24;
            bridge.Minor = (data[0] >> 16) & 0x0f;
            bridge.TargetID = (TaltavioDSPBridgeTargetID)((data[0] >> 8) & 0x0f);
            bridge.TargetConfig = (TaltavioDSPBridgeTargetConfigO1k)(data[0] & 0x03);
            bridge.ChannelBoardsCount = (data[0] & 0x1c) >> 2;

            SetVersionNumber(version.Master, data, 1);
            SetVersionNumber(version.DSP1, data, 2);
            SetVersionNumber(version.ChannelBoard_1, data, 3);
            SetVersionNumber(version.ChannelBoard_2, data, 4);
            SetVersionNumber(version.ChannelBoard_3, data, 5);
            SetVersionNumber(version.ChannelBoard_4, data, 6);
            SetVersionNumber(version.ChannelBoard_5, data, 7);
            SetVersionNumber(version.DSP2, data, 8);
            SetVersionNumber(version.uDSP1, data, 9);
            SetVersionNumber(version.uDSP2, data, 10);
            SetVersionNumber(version.MatrixuDSP, data, 11);
            SetVersionNumber(version.RTC, data, 12);
            SetVersionNumber(version.DanteDSP1, data, 13);
            SetVersionNumber(version.DanteDSP2, data, 14);
            SetVersionNumber(version.DanteDSP3, data, 15);
            SetVersionNumber(version.FPGA, data, 16);

            TaltavioDSPBridgeVersion3000plus bridge3000plus = bridge as TaltavioDSPBridgeVersion3000plus;
            if (bridge3000plus != null)
                SystemHelper.MixerVersion.Product = bridge.TargetConfig == TaltavioDSPBridgeTargetConfigO1k.dante ? Product.o3kplusDigital : Product.o3kplusXLR;
            if (bridge3000plus != null && data.Count > 17)
            {
                int modules = data[17];
                bridge3000plus.AudioModule1Presence = (modules & 0x01) != 0;
                bridge3000plus.AudioModule2Presence = (modules & 0x02) != 0;
                bridge3000plus.DanteModule1Presence = (modules & 0x04) != 0;
                bridge3000plus.DanteModule2_3Presence = (modules & 0x08) != 0;
                bridge3000plus.StreamingOutPresence = (modules & 0x10) != 0;
                bridge3000plus.Channel1Presence = (modules & 0x20) != 0;
                bridge3000plus.Channel2Presence = (modules & 0x40) != 0;
                bridge3000plus.Channel3Presence = (modules & 0x80) != 0;
                bridge3000plus.Channel4Presence = (modules & 0x100) != 0;
            }

            if (data.Count > 18)
                version.BluetoothID = GetIdString(data[18]);
            if (data.Count > 19)
                version.BluetoothID2 = GetIdString(data[19]);

            return true;
        }

        #endregion

        #region private methods

        private static void SetVersionNumber(TaltavioDSPVersionNumber number, List<int> data, int index)
        {
            if (index >= data.Count)
                return;

            number.Major = data[index] >> 24;
            number.Minor = (data[index] >> 16) & 0x0f;
        }

        private static string GetIdString(int value)
        {
            if (value == 0)
                return string.Empty;

            byte[] buffer = new byte[4];
            buffer[0] = (byte)((value >> 24) & 0xff);
            buffer[1] = (byte)((value >> 16) & 0xff);
            buffer[2] = (byte)((value >> 8) & 0xff);
            buffer[3] = (byte)(value & 0xff);
            return Encoding.ASCII.GetString(buffer);
        }

        #endregion
    }
}
