/*
 * Sends datagrams to a fixed surface endpoint and polls one bound UDP socket for incoming packets,
 * sorting them into surface, GUI and audio queues. Sends pass through a lock and a rate check that
 * pauses when the last second's average exceeds SystemHelper.PacketSenderLimiter. Surface activity
 * reported through LogButtonPress and LogSliderMove is compared with the time of the last logged
 * send to spot a silent surface. Time-sync packets compare the bridge clock with the local clock,
 * and repeated large gaps rebuild the socket through Reinitialize on a thread-pool thread while
 * the polling loop keeps running.
 */
using GalvoRo;
using OxygenProxy.Logger;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace OxygenEngine.Plugins.Communication
{
    public class OxygenUpdCommunication : AbstractOxygenCommunication
    {
        public override ConcurrentQueue<OxygenPacket> SurfaceInputQueue { get; protected set; }
        public override ConcurrentQueue<OxygenPacket> AudioInputQueue { get; protected set; }

        /// <summary>
        /// Filled with packets of the gui category by the receive loop, separately from the surface
        /// and audio queues.
        /// </summary>
        public ConcurrentQueue<OxygenPacket> GuiMenuInputQueue { get; protected set; }
        public ConcurrentQueue<OxygenPacket> GuiInputQueue { get; protected set; }

        /// <summary>
        /// Destination of every send and the initial remote endpoint handed to Receive; EndPoint
        /// reports it as text.
        /// </summary>
        private IPEndPoint surfaceEndpoint;
        private IPEndPoint localEndpoint;
        private UdpClient udp;
        /// <summary>
        /// Armed when channel 10 reports gain 0 and cleared by the next non-zero gain, which then
        /// counts as surface activity.
        /// </summary>
        private bool sliderReset;

        // Instance object for reentrancy management
        private object instanceLock = new object();

        public override string EndPoint => surfaceEndpoint?.ToString();

        // Check for out of sync states between the surface receiver and the
        // the last command sent.
        private DateTime lastReceivedSurfaceCommand = DateTime.MaxValue;
        /// <summary>
        /// Updated only by sends made with log set, so unlogged traffic never arms the silence
        /// check in ExecuteDoWork.
        /// </summary>
        private DateTime lastSentCommand = DateTime.MinValue;
        /// <summary>
        /// Counts consecutive time-sync packets out of tolerance; three in a row are needed before
        /// a socket rebuild is considered.
        /// </summary>
        private int outOfSyncCounter = 0;
        /// <summary>
        /// Time of the last rebuild caused by clock drift, used to ignore drift for 20 seconds
        /// afterwards.
        /// </summary>
        private DateTime outOfSyncReset = DateTime.MinValue;
        /// <summary>
        /// Set by Start so drift seen in the first 60 seconds after start is only logged.
        /// </summary>
        private DateTime outOfSyncCheckStart = DateTime.MinValue;

        /// <summary>
        /// While true, Send drops data so nothing is written to a socket being closed or rebuilt.
        /// </summary>
        private bool reinitializing = false;

        private bool Started { get; set; }

        /// <summary>
        /// The socket is created and bound here, so a bind failure on localEndpoint throws out of
        /// the constructor rather than out of Start.
        /// </summary>
        public OxygenUpdCommunication(IPEndPoint surfaceEndpoint, IPEndPoint localEndpoint)
        {
            GuiInputQueue = new ConcurrentQueue<OxygenPacket>();
            GuiMenuInputQueue = new ConcurrentQueue<OxygenPacket>();
            this.surfaceEndpoint = surfaceEndpoint;
            this.localEndpoint = localEndpoint;
            InitUdpClient();
            Interval = 1;
            ThreadName = "OxygenUpdCommunication";
        }

        public override void Start()
        {
            // Repeated calls do nothing, so the 60-second grace period is not restarted.
            if (Started) return;
            outOfSyncCheckStart = MonotonicClock.UtcNow;
            Start(null);
            Started = true;
        }

        /// <summary>
        /// Only press events refresh the activity time; the packet argument is not read.
        /// </summary>
        public void LogButtonPress(OxygenPacket packet, OxygenProtocolButtonEvent surfaceEvent)
        {
            if (surfaceEvent != OxygenProtocolButtonEvent.press) return;
            lastReceivedSurfaceCommand = MonotonicClock.UtcNow;
        }

        /// <summary>
        /// For example, channel 10 at gain 0 arms the flag, then a gain of 0.5 on any channel
        /// clears it and stamps the activity time; further non-zero gains change nothing until
        /// channel 10 returns to 0.
        /// </summary>
        public void LogSliderMove(int chIndexm, double gain)
        {
            if (chIndexm == 10 && gain == 0)
            {
                sliderReset = true;
            }
            else if (sliderReset && gain != 0)
            {
                sliderReset = false;
                lastReceivedSurfaceCommand = MonotonicClock.UtcNow;
            }
        }

        public override bool Reinitialize()
        {
            // During a stress test the socket is left as it is and success is reported.
            if (StressTestRunning)
            {
                EngineLogger.AddLog(ENUM_LogType.L_INFO, "Engine stress test in progress, skip socket reinitialization");
                return true;
            }

            EngineLogger.AddLog(ENUM_LogType.L_INFO, "Reinitializing UDP communication socket...");
            // Set before the close so concurrent Send calls return early instead of using a socket
            // that is being disposed.
            reinitializing = true;
            if (udp != null)
            {
                try
                {
                    udp.Client.Close();
                    udp.Close();
                    udp.Dispose();
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.L_ERROR, "Exception closing UDP communication socket: " + e.Message);
                }
            }
            // Clearing the field makes ExecuteDoWork return early and Send leave the lock until a
            // new client exists.
            udp = null;
            // Pauses briefly before binding the same local endpoint again.
            SystemHelper.Sleep(100);
            try
            {
                InitUdpClient();
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(ENUM_LogType.L_ERROR, "Error initializing UDP communication socket: " + e.Message);
                // On failure udp stays null, so receiving and sending stay idle until another
                // rebuild succeeds.
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so sends are never blocked permanently.
                reinitializing = false;
            }
            EngineLogger.AddLog(ENUM_LogType.L_INFO, " UDP communication socket reinitialized");
            return true;
        }

        public override void Dispose()
        {
            // Cleared first so Send rejects data before the socket goes away.
            Started = false;
            if (udp != null)
            {
                try
                {
                    udp.Close();
                }
                catch { }
            }
            udp = null;
            Stop();
        }

        private SentPacketsBin currentSentPacket = new SentPacketsBin();
        private Queue<SentPacketsBin> sentPacketQueue = new Queue<SentPacketsBin>();

        /// <summary>
        /// Sorts sends into 100 ms bins, keeps bins that started within the last second, and sleeps
        /// 30 ms when the average rate over them exceeds the limit. For example, with a limit of
        /// 200 and 250 packets counted across bins whose oldest started 1.0 s ago, the rate is 250
        /// per second and the caller sleeps while still holding the send lock.
        /// </summary>
        private void CheckSentPacket()
        {
            // An infinite limit turns the check off entirely.
            if (SystemHelper.PacketSenderLimiter == double.PositiveInfinity) return;
            DateTime utcNow = MonotonicClock.UtcNow;
            // Group packets in 100 msec bin
            if ((utcNow - currentSentPacket.FirstPacketDate).TotalMilliseconds > 100)
            {
                // The bin that just ended is kept in history and a new bin starts with the current
                // packet.
                sentPacketQueue.Enqueue(currentSentPacket);
                currentSentPacket = new SentPacketsBin()
                {
                    FirstPacketDate = utcNow
                };
            }
            currentSentPacket.PacketCount++;
            // No rate is computed until at least one bin has been closed.
            if (sentPacketQueue.Count == 0) return;
            // Drop packet older than 1 second
            while (sentPacketQueue.Count > 0 && (utcNow - sentPacketQueue.Peek().FirstPacketDate).TotalMilliseconds > 1000)
                sentPacketQueue.Dequeue();
            DateTime startPeriod = currentSentPacket.FirstPacketDate;
            uint count = currentSentPacket.PacketCount;
            // The averaging window starts at the oldest bin kept, or at the current bin if all
            // history has aged out.
            if (sentPacketQueue.Count > 0) startPeriod = sentPacketQueue.Peek().FirstPacketDate;
            foreach (SentPacketsBin packet in sentPacketQueue)
                count += packet.PacketCount;
            double delta = (utcNow - startPeriod).TotalSeconds;
            // Guards the division when the window has no length.
            if (delta <= 0) return;
            double avgPacketsPerSecond = count / delta;
            if (avgPacketsPerSecond > SystemHelper.PacketSenderLimiter)
            {
                SystemHelper.Sleep(30);
            }
        }

        #region Async
        /// <summary>
        /// Called repeatedly by the base loop; each call first runs the surface-silence check and
        /// then drains every datagram waiting on the socket.
        /// </summary>
        protected override async Task ExecuteDoWork()
        {
            // Check for surface disconnection due to self reset or network failure
            if (lastSentCommand > lastReceivedSurfaceCommand)
            {
                // When a logged send is newer than the last surface activity and more than a
                // second has passed, the gap is logged once.
                if ((MonotonicClock.UtcNow - lastSentCommand) > TimeSpan.FromMilliseconds(1000))
                {
                    EngineLogger.AddLog(ENUM_LogType.L_DEBUG, "Elapsed time from last received command to last sent command: "
                        + (lastSentCommand - lastReceivedSurfaceCommand).TotalMilliseconds + " msec");
                    // Resetting to MaxValue makes the comparison false until new surface activity
                    // is recorded, so the gap is not logged again.
                    lastReceivedSurfaceCommand = DateTime.MaxValue;
                }
            }

            if (udp == null) return;
            // Receive overwrites this with the sender's address, so a copy is used and the field
            // is left alone.
            IPEndPoint remoteEP = surfaceEndpoint;
            while (HasAvailable(udp))
            {
                byte[] data;
                try
                {
                    // It may throw an exception is reinit was issued
                    // on another thread
                    data = udp.Receive(ref remoteEP);
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.L_ERROR, "Error UDP socket receive: " + e.Message);
                    break;
                }

                OxygenPacket packet;
                try
                {
                    packet = ParseReceivedData(data);
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.L_ERROR, "OxygenUpdCommunication error: " + e.Message + ". Command: " + BitConverter.ToString(data));
                    // A parse failure stops draining for this call; remaining datagrams wait for
                    // the next call.
                    break;
                }

                // Status packets are only logged and then fall through to the queue routing below.
                if (packet.Category == OxygenProtocolCategory.info && packet.Function == 6)
                    EngineLogger.AddLog(ENUM_LogType.L_ENGINE_UDP, "OxygenUpdCommunication received general status: " + BitConverter.ToString(data));
                else
                {
                    if (packet.Category == OxygenProtocolCategory.surface_other && packet.Command == 0
                        && packet.PacketType == OxygenProtocolType.sync_ref && packet.Data.Count > 0)
                    {
                        // Clock comparison runs on the thread pool, and returning here leaves any
                        // further datagrams for the next call.
                        _ = Task.Run(() => { ManageTimeSyncPacket(packet.Data); });
                        return;
                    }
                }

                // 0x01 Button Category Command
                // Press
                if (packet.PacketType == OxygenProtocolType.button && packet.Command == 0 && packet.Data.Count > 0 && packet.Data[0] == 1)
                {
                    EngineLogger.AddLog(ENUM_LogType.L_DEBUG, "OxygenUDPCommunication: Pressed button " + packet);
                    // Records the packet number of the latest button press whose first data value
                    // is 1.
                    SurfaceInputQueueAdded = packet.PacketNumber;
                }

                // Categories from surface_button through surface_other, by enum order, go to the
                // surface queue, gui goes to the GUI queue, and every other category goes to the
                // audio queue.
                if(packet.Category >= OxygenProtocolCategory.surface_button && packet.Category <= OxygenProtocolCategory.surface_other)
                    SurfaceInputQueue.Enqueue(packet);
                else if (packet.Category == OxygenProtocolCategory.gui)
                    GuiInputQueue.Enqueue(packet);
                else AudioInputQueue.Enqueue(packet);
            }
        }

        

        protected override void Send(byte[] data, bool log)
        {
            // Both checks happen before the lock, so data sent during a rebuild or after Dispose
            // is discarded.
            if (reinitializing) return;
            if (!Started) return;

            // Using the lock we limit all engine to sequence writes to the surface port.
            if (Monitor.TryEnter(instanceLock, 1000))
            {
                // If the lock is not taken within one second, the data is dropped without logging.
                if (udp == null) // Dispose called in the meanwhile
                {
                    Monitor.Exit(instanceLock);
                    return;
                }
                // Runs under the lock, so the bin history is only touched by one sender at a time.
                CheckSentPacket();
                try
                {
                    udp.Send(data, data.Length, surfaceEndpoint);
                }
                catch (Exception e)
                {
                    EngineLogger.AddLog(ENUM_LogType.L_ERROR, "OxygenUpdCommunication sent command exception: " + e.Message);
                }
                // Only logged sends update lastSentCommand, and the hex text is cut to 120
                // characters.
                if (log)
                {
                    string msg = "OxygenUpdCommunication sent command: " + BitConverter.ToString(data);
                    if (msg.Length > 120) msg = msg.Substring(0, 120) + "...";
                    EngineLogger.AddLog(ENUM_LogType.L_ENGINE_UDP, msg);
                    lastSentCommand = MonotonicClock.UtcNow;
                }
                Monitor.Exit(instanceLock);
            }
        }

        /// <summary>
        /// Treats a null client or any exception, such as one from a socket disposed by a rebuild,
        /// as no data waiting.
        /// </summary>
        private static bool HasAvailable(UdpClient client)
        {
            try
            {
                return client != null && client.Available > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void InitUdpClient()
        {
            udp = new UdpClient();
            udp.Client.SetSocketOption(SocketOptionLevel.Socket,
                SocketOptionName.IpTimeToLive, true);
            // The local endpoint is bound again on every rebuild.
            udp.Client.Bind(localEndpoint);
        }

        /// <summary>
        /// The first data value is read as milliseconds since midnight on the bridge and compared
        /// with the local time of day.
        /// </summary>
        private void ManageTimeSyncPacket(List<int> data)
        {
            // Bridge Time
            int bridgeTime = data[0];
            DateTime localTime = DateTime.Now;
            double localMSEC = localTime.TimeOfDay.TotalMilliseconds;

            EngineLogger.AddLog(ENUM_LogType.L_ENGINE_UDP, "Bridge Time: " + TimeSpan.FromMilliseconds(bridgeTime).ToString(@"hh\:mm\:ss\.fff", System.Globalization.CultureInfo.InvariantCulture));
            EngineLogger.AddLog(ENUM_LogType.L_ENGINE_UDP, "System Time: " + localTime.TimeOfDay.ToString(@"hh\:mm\:ss\.fff", System.Globalization.CultureInfo.InvariantCulture));

            // The frame rate passed to the diagnostic report is 1, or 0.1 when the mixer is
            // compatible with OX_MixerX.
            decimal frameRate = decimal.One;
            if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OX_MixerX))
                frameRate = 0.1m;
            MixerInterfaceDiagnosticReport.Instance.SetData(data, frameRate);

            // Check if the difference is less than 10 seconds
            int difference = 10000;

            // For example, a local time of 12:00:05.000 gives 43,205,000 ms; with a bridge value
            // of 43,200,000 the difference is 5,000, inside the ±10,000 range, so the counter
            // resets.
            int diff = ((int)localMSEC) - bridgeTime;
            if (diff > -difference && diff < difference)
            {
                outOfSyncCounter = 0;
            }
            else
            {
                string diffString = TimeSpan.FromMilliseconds(diff).ToString(@"hh\:mm\:ss\.fff", System.Globalization.CultureInfo.InvariantCulture);

                outOfSyncCounter++;
                // The counter is not reset when an event is ignored, so each further mismatch
                // after the third reaches the checks below again.
                if (outOfSyncCounter < 3) return;
                // Ignore event while debugging
                if (System.Diagnostics.Debugger.IsAttached)
                    EngineLogger.AddLog(ENUM_LogType.L_VERBOSE, "Time difference between engine and bridge: " + diffString
                        + " while debugging, ignore event");
                else if (MonotonicClock.UtcNow - outOfSyncCheckStart < TimeSpan.FromSeconds(60))
                    EngineLogger.AddLog(ENUM_LogType.L_WARN, "Time difference between engine and bridge: " + diffString
                        + ", but engine start was less than 60 sec ago, ignore event");
                else if (MonotonicClock.UtcNow - outOfSyncReset < TimeSpan.FromSeconds(20))
                    EngineLogger.AddLog(ENUM_LogType.L_WARN, "Time difference between engine and bridge: " + diffString
                        + ", but socket reinit was less than 20 sec ago, ignore event");
                else
                {
                    // Counter and timestamp are set before the rebuild so the next 20 seconds of
                    // drift are ignored.
                    outOfSyncCounter = 0;
                    outOfSyncReset = MonotonicClock.UtcNow;
                    EngineLogger.AddLog(ENUM_LogType.L_WARN, "Time difference between engine and bridge: " + diffString + ", reinitialize socket");
                    Reinitialize();
                }
            }
        }
        #endregion
    }
}
