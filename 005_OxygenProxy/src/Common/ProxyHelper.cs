using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace OxygenProxy.Common
{
    /// <summary>
    /// Helpers of the proxy: the mixer properties whose changes the web API is told about, folders, and the
    /// addresses of this machine.
    /// </summary>
    public static class ProxyHelper
    {
        /// <summary>
        /// Highest entity index for which notifications are prepared; keys that the mixer lacks are skipped.
        /// </summary>
        public const int MaxNotifyIndex = 64;

        private static readonly string[] channelNotifyKeys = { "Gain", "Start", "SelectedSourceA_guid", "SelectedSourceB_guid", "Pfl", "Pgm", "Aux1", "Aux2", "Sub", "ChB", "ActiveSourceF1" };

        private static readonly string[] sourceReinitKeys = { "DisplayName", "Enabled" };

        /// <summary>
        /// The fader channel values (those the Easy channel command reports), as a new collection.
        /// </summary>
        public static ProxyNotifyMessageCollection AllNotifyMessages
        {
            get { return GetNotifyMessages(".FaderChannels", channelNotifyKeys); }
        }

        /// <summary>
        /// The source names and states, whose changes rebuild the web menu, as a new collection.
        /// </summary>
        public static ProxyNotifyMessageCollection MenuReinitNotifyMessages
        {
            get { return GetNotifyMessages(".Sources", sourceReinitKeys); }
        }

        public static string GetTempRootFolder()
        {
            return Path.GetTempPath();
        }

        public static string CombineFolder(string folder, string subFolder)
        {
            return Path.Combine(folder, subFolder);
        }

        /// <summary>
        /// The IPv4 addresses of the network interfaces that are up, loopback included.
        /// </summary>
        public static List<string> GetAvailableNetworkIPAddresses()
        {
            List<string> addresses = new List<string>();

            try
            {
                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus != OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        continue;

                    foreach (UnicastIPAddressInformation ip in ni.GetIPProperties().UnicastAddresses)
                    {
                        if (ip.Address.AddressFamily == AddressFamily.InterNetwork && !addresses.Contains(ip.Address.ToString()))
                            addresses.Add(ip.Address.ToString());
                    }
                }
            }
            catch (NetworkInformationException)
            {
            }

            if (!addresses.Contains(IPAddress.Loopback.ToString()))
                addresses.Add(IPAddress.Loopback.ToString());

            return addresses;
        }

        private static ProxyNotifyMessageCollection GetNotifyMessages(string collectionPath, string[] keys)
        {
            ProxyNotifyMessageCollection messages = new ProxyNotifyMessageCollection();

            for (int i = 0; i <= MaxNotifyIndex; i++)
            {
                foreach (string key in keys)
                    messages.Add(new ProxyNotifyMessage(i, key, collectionPath + "." + i + "." + key));
            }

            return messages;
        }
    }
}
