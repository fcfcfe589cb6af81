/*
 * Listens for announcement packets on the multicast group and keeps a cache of known devices. It
 * raises events when a device first appears, when its data changes and when it falls silent. Start
 * opens the UDP port and joins the group on every IPv4 interface that is up; after that, the base
 * class's work calls ExecuteDoWork to handle one datagram at a time. A timer running from
 * construction prunes entries not heard from for 11 seconds, and the cache list is the lock object
 * for every step.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;
using System.Net.NetworkInformation;
using GalvoRo;
using GalvoRo.Logger;
using System.Threading;

namespace QuaraTo
{
    public class PulsarReceiver : TaskManagerAsync 
    {
        private List<PulsarPacket> pulsarCache = new List<PulsarPacket>();
        private UdpClient receiver;
        private Timer tmrCleanup;
        private bool tmrCleanupRunning;

        public delegate void PulsarUpdateDelegate(PulsarPacket packet);

        public event PulsarUpdateDelegate NewPulsarArrived;
        public event PulsarUpdateDelegate PulsarUpdated;
        public event PulsarUpdateDelegate PulsarStopped;

        public PulsarReceiver()
        {
            this.Interval = 17;
            // The timer fires at once and then every 2000 ms, even before Start.
            tmrCleanup = new Timer(tmrCleanupCallback, null, 0, 2000);
        }

        public override void Start(object o)
        {
            if (tmrCleanup == null) tmrCleanup = new Timer(tmrCleanupCallback, null, 0, 2000);
            receiver = new UdpClient(AddressFamily.InterNetwork);
            receiver.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            receiver.Client.Bind(new IPEndPoint(IPAddress.Any, PulsarPacket.Port));
            System.Net.NetworkInformation.NetworkInterface[] nets = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
            foreach (System.Net.NetworkInformation.NetworkInterface n in nets)
            {
                if (!n.Supports(NetworkInterfaceComponent.IPv4)) continue;
                if (n.OperationalStatus != OperationalStatus.Up) continue;
                IPInterfaceProperties ip4Properties = n.GetIPProperties();
                UnicastIPAddressInformationCollection addresses = ip4Properties.UnicastAddresses;
                IPAddress ip = null;
                // The first IPv4 unicast address of each interface is used for the join;
                // interfaces without one are skipped.
                foreach (UnicastIPAddressInformation addressInfo in addresses)
                {
                    if (addressInfo.Address.AddressFamily != AddressFamily.InterNetwork) continue;
                    ip = addressInfo.Address;
                    break;
                }
                // A unicast address set as MultiCastAddress has no group to join.
                if (ip == null || !PulsarReceiver.IsMulticast(PulsarPacket.MultiCastAddress)) continue;
                receiver.JoinMulticastGroup(IPAddress.Parse(PulsarPacket.MultiCastAddress), ip);
            }
            // The base work starts only after the group has been joined on each interface.
            base.Start(o);
        }

        public override void Stop()
        {
            if (receiver != null)
            {
                receiver.Close();
                receiver.Dispose();
                // Setting the field to null makes ExecuteDoWork return at once.
                receiver = null;
            }
            if (tmrCleanup != null)
            {
                tmrCleanup.Dispose();
                tmrCleanup = null;
            }
            base.Stop();
        }

        internal static bool IsMulticast(string address)
        {
            byte first = IPAddress.Parse(address).GetAddressBytes()[0];
            return first >= 224 && first <= 239;
        }

        public void ResetCache()
        {
            // If the lock isn't obtained within 2000 ms, the cache is left unchanged and no error
            // is raised.
            if (Monitor.TryEnter(pulsarCache, 2000))
            {
                pulsarCache.Clear();
                Monitor.Exit(pulsarCache);
            }
        }

        protected override async System.Threading.Tasks.Task ExecuteDoWork()
        {
            if (receiver == null) return;
            string ip = string.Empty;
            byte[] data;

            try
            {
                // Returns at once when nothing is queued, so one call handles at most one
                // datagram.
                if (receiver.Available <= 0) return;
                System.Threading.Tasks.Task<UdpReceiveResult> res = receiver.ReceiveAsync();
                await res;
                data = res.Result.Buffer;
                ip = res.Result.RemoteEndPoint.Address.ToString();
            }

            catch (Exception e)
            {
                LoggerEngine.Instance.AppendLog("Pulsar receiver - exception receiving data: " + e.Message, ENUM_LogType.ERROR);
                return;
            }

            // Parse errors are logged and the packet is dropped.
            PulsarPacket packet = new PulsarPacket(ip);
            try
            {
                packet.ParseBytes(data);
            }
            catch (Exception e)
            {
                LoggerEngine.Instance.AppendLog("Pulsar receiver - exception parsing data: " + e.Message, ENUM_LogType.ERROR);
                return;
            }
            PulsarReceived(packet);
        }

        /// <summary>
        /// isNew becomes true when a cached match is found, so the first branch below handles an
        /// unknown device and the second a known one.
        /// </summary>
        private void PulsarReceived(PulsarPacket packet)
        {
            PulsarPacket n = packet;
            bool isNew = false;
            if (Monitor.TryEnter(pulsarCache, 2000))
            {
                foreach (PulsarPacket p in pulsarCache)
                {
                    // The first matching entry wins, and n becomes that cached instance.
                    if (!n.CompareId(p)) continue;
                    isNew = true;
                    n = p;
                    break;
                }
                Monitor.Exit(pulsarCache);
            }
            if (!isNew)
            {
                if (Monitor.TryEnter(pulsarCache, 2000)) { pulsarCache.Add(n); Monitor.Exit(pulsarCache); }
                n.LastReceivedDate = DateTime.UtcNow;
                NewPulsarArrived?.Invoke(n);
            }
            else
            {
                // This check skips entries that cleanup removed before the lock was taken.
                PulsarPacket updated = null;
                if (Monitor.TryEnter(pulsarCache, 2000))
                {
                    int index = pulsarCache.IndexOf(n);
                    // If the data differs, the new packet replaces the cached entry, gets a fresh
                    // time and is reported through PulsarUpdated. Otherwise only the cached
                    // entry's time is refreshed and no event is raised.
                    if (index >= 0)
                    {
                        if (!n.CompareData(packet))
                        {
                            pulsarCache[index] = packet;
                            pulsarCache[index].LastReceivedDate = DateTime.UtcNow;
                            updated = pulsarCache[index];
                        }
                        else
                            n.LastReceivedDate = DateTime.UtcNow;
                    }
                    Monitor.Exit(pulsarCache);
                }
                if (updated != null) PulsarUpdated?.Invoke(updated);
            }
        }

        void tmrCleanupCallback(object state)
        {
            // Skips this tick while an earlier run is still busy.
            if (tmrCleanupRunning) return;
            tmrCleanupRunning = true;
            List<PulsarPacket> pulsarToRemove = new List<PulsarPacket>();
            if (Monitor.TryEnter(pulsarCache, 2000))
            {
                foreach (PulsarPacket p in pulsarCache)
                {
                    // An entry last heard 12 s ago is removed and one heard 10 s ago is kept.
                    // PulsarStopped handlers run while the lock is still held.
                    if (DateTime.UtcNow.Subtract(p.LastReceivedDate).TotalSeconds < 11d) continue;
                    pulsarToRemove.Add(p);
                }
                foreach (PulsarPacket p in pulsarToRemove)
                {
                    pulsarCache.Remove(p);
                    PulsarStopped?.Invoke(p);
                }
                Monitor.Exit(pulsarCache);
            }
            tmrCleanupRunning = false;
        }

    }
}
