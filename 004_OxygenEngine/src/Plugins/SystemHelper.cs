/*
 * Platform helper of the engine: product descriptor of the running mixer, timing knobs read by
 * surfaces and the bridge socket, and the OS actions (network, NTP, reboot, process restarts,
 * watchdog). This build runs without the console's OS, so each OS action logs what it would do and
 * returns.
 */
using GalvoRo;
using OxygenEngine.Model.Settings;
using OxygenProxy.Logger;
using System;
using System.Diagnostics;
using System.Net;
using System.Threading;

namespace OxygenEngine.Plugins
{
    public static class SystemHelper
    {
        #region properties

        /// <summary>
        /// Product and hardware configuration of the running mixer
        /// </summary>
        public static MixerProductVersion MixerVersion { get; } = new MixerProductVersion();

        /// <summary>
        /// True when the displays are drawn by the QML renderer
        /// </summary>
        public static bool QmlGUI { get; set; }

        /// <summary>
        /// Multiplier of the delays used while surfaces load
        /// </summary>
        public static double LoadDelayMultiplier { get; set; } = 1.0;

        /// <summary>
        /// Maximum packets per second sent to the bridge (infinity = no limit)
        /// </summary>
        public static double PacketSenderLimiter { get; set; } = double.PositiveInfinity;

        /// <summary>
        /// Root folder of additional product data
        /// </summary>
        public static string AdditionalFoldersRootPath { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        private static bool watchdogEnabled = false;

        public static bool WatchdogEnabled
        {
            get { return watchdogEnabled; }
            set
            {
                watchdogEnabled = value;
                LogAction("watchdog " + (value ? "enabled" : "disabled"));
            }
        }

        #endregion

        #region methods

        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// True when the two addresses share a subnet under the shorter of the two masks (the prefix both cover)
        /// </summary>
        public static bool CheckSameSubnet(string ip1, string mask1, string ip2, string mask2)
        {
            IPAddress a1, m1, a2, m2;
            if (!IPAddress.TryParse(ip1, out a1) || !IPAddress.TryParse(mask1, out m1) ||
                !IPAddress.TryParse(ip2, out a2) || !IPAddress.TryParse(mask2, out m2))
                return false;

            byte[] b1 = a1.GetAddressBytes(), bm1 = m1.GetAddressBytes(), b2 = a2.GetAddressBytes(), bm2 = m2.GetAddressBytes();
            if (b1.Length != b2.Length || bm1.Length != b1.Length || bm2.Length != b2.Length)
                return false;

            for (int i = 0; i < b1.Length; i++)
            {
                byte mask = (byte)(bm1[i] & bm2[i]);
                if ((b1[i] & mask) != (b2[i] & mask))
                    return false;
            }
            return true;
        }

        public static string LaunchProcessAndReadOutput(string fileName, string arguments)
        {
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(fileName, arguments)
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process p = Process.Start(psi))
                {
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    return output.Trim();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.WARNING, "Cannot run " + fileName + ": " + ex.Message);
                return string.Empty;
            }
        }

        public static bool GetNTPStatus(out bool active, out bool synchronized)
        {
            active = false;
            synchronized = false;
            return false;
        }

        public static void GetNetworkConfiguration(IPSettings settings)
        {
            LogAction("read network configuration");
        }

        public static void SetNetworkConfiguration(IPSettings settings)
        {
            LogAction("apply network configuration DHCP=" + settings.DHCP + " " + settings.Address1.IP + "/" + settings.Address1.Mask +
                " " + settings.Address2.IP + "/" + settings.Address2.Mask + " gw " + settings.Gateway + " dns " + settings.DNS);
        }

        public static void UndoNetworkConfiguration(IPSettings settings)
        {
            LogAction("restore previous network configuration");
        }

        public static void SetNtpHandlerAddress(string address)
        {
            LogAction("NTP server " + address);
        }

        public static void SetNtpHandlerEnabled(bool enabled)
        {
            LogAction("NTP " + (enabled ? "enabled" : "disabled"));
        }

        public static void SetNtpHandlerTimeZone(string timeZone)
        {
            LogAction("time zone " + timeZone);
        }

        public static void SetMixerConfig(int channels, int audioBoards, int danteBoards)
        {
            MixerVersion.ChannelCount = channels;
            MixerVersion.AudioBoardsCount = audioBoards;
            MixerVersion.DanteBoardsCount = danteBoards;
            LogAction("mixer config " + channels + " channels, " + audioBoards + " audio boards, " + danteBoards + " dante boards");
        }

        public static void SetAutoUpdateOnNextBoot(bool enabled)
        {
            LogAction("auto update on next boot " + enabled);
        }

        public static void Reboot()
        {
            LogAction("reboot");
        }

        public static void SafeModeShutdown()
        {
            LogAction("safe mode shutdown");
        }

        public static void RestartGuiProcess()
        {
            LogAction("restart GUI process");
        }

        public static void RestartMixerInterfaceProcess()
        {
            LogAction("restart mixer interface process");
        }

        public static void RestartMixerInterfaceSocket()
        {
            LogAction("restart mixer interface socket");
        }

        private static void LogAction(string action)
        {
            EngineLogger.AddLog(ENUM_LogType.INFO, "System: " + action);
        }

        #endregion
    }
}
