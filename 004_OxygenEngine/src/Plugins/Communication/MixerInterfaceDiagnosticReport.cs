/*
 * Parses a flat list of integers from a system-diagnostics packet into console-wide counters and a
 * list of per-device sub-reports, then renders them as a fixed-width text report. SetData reads
 * fixed indices 2 to 27 and then walks 15-int blocks from index 30, each block belonging to the
 * next device id in turn. Blocks for devices the connected console lacks are consumed but not
 * stored. ToString prints the console-wide rows through AppendLogLine, then appends each stored
 * device report's own text. Timing values are multiplied by the ratio passed to SetData, and CPU
 * load changes are pushed out through an event as they are parsed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OxygenEngine.Model.Controllers;
using OxygenEngine.Plugins.Engine;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Communication
{
    /// <summary>
    /// Holds the latest parsed diagnostics state; each SetData call overwrites every field it reads
    /// and rebuilds DeviceReports from scratch, so nothing accumulates between packets.
    /// </summary>
    public class MixerInterfaceDiagnosticReport
    {
        /// <summary>
        /// Raised from the CurrentCpuLoad setter with the new load, only when the value differs
        /// from the previous one.
        /// </summary>
        public event EventHandler<int> OnDiagnosticReportCPUValueUpdated;

        /// <summary>
        /// Backing field for Instance, created on first access.
        /// </summary>
        private static MixerInterfaceDiagnosticReport instance = null;

        /// <summary>
        /// Starts at 0, so a first packet reporting 0% load raises no event.
        /// </summary>
        private int currentCpuLoad = 0;

        #region ctor
        /// <summary>
        /// DeviceReports starts empty so ToString works before any packet arrives; LastResetDate
        /// starts at construction time and is otherwise changed only by outside callers.
        /// </summary>
        public MixerInterfaceDiagnosticReport()
        {
            DeviceReports = new List<MixerInterfaceDiagnosticReportDeviceBase>();
            LastResetDate = DateTime.Now;
        }
        #endregion

        #region SetData

        /// <summary>
        /// set CMD_SYSTEM_DIAGNOSTICS packet data
        /// </summary>
        public void SetData(List<int> data, decimal timeValueRatio)
        {
            //read available count
            if (data.Count < 30) return;

            //founded always
            MixerVersion = (TaltavioDSPBridgeTargetID)((data[1] >> 8) & 0xF);

            // Execution reaches this point only when the packet has at least 30 ints; a shorter
            // packet returns early and leaves every previous value intact. MixerVersion above
            // takes bits 8 to 11 of index 1, e.g. 0x0312 gives 3. Indices 2 to 4 are cast straight
            // to enums, so an unknown code yields an unnamed enum value rather than an error.
            SystemStressMode = (SystemStressMode)data[2];
            InternalStressMode = (StressMode)data[3];
            ExternalStressMode = (BusinessStressMode)data[4];
            TestTime = data[5];

            // Assigned through the property, so the change event fires here, before the remaining
            // fields are updated; a handler that reads other properties sees the previous packet's
            // values for them.
            CurrentCpuLoad = data[6];
            CurrentSystemMemory = data[7];
            CurrentSurfBLTestPacketLost = data[8];
            CurrentSurfBLTestPacketDataErr = data[9];
            // Time-based counters are raw device values scaled by timeValueRatio, e.g. raw 250
            // with ratio 0.1 becomes 25.0; ToString then compares these against millisecond
            // limits.
            CurrentSurfBLTestPacketDelayed = data[10] * timeValueRatio;
            CurrentSurfBLTestPacketDelayedAvg = data[11] * timeValueRatio;
            CurrentCommLockTime = data[12] * timeValueRatio;

            ChannelInputBufferOverflow = data[13];
            MasterInputBufferOverflow = data[14];
            DSPInputBufferOverflow = data[15];
            ChannelOutputBufferOverflow = data[16];
            MasterOutputBufferOverflow = data[17];

            // Indices 18 to 27 are the test-period figures (maximum, average, totals), printed
            // after the instant ones read from indices 6 to 12.
            CpuLoad = data[18];
            CpuLoadAvg = data[19];
            SystemMemory = data[20];
            SurfaceBusinessLogicTestPacketLoss = data[21];
            SurfaceBusinessLogicTestPacketDataContentError = data[22];
            SurfaceBusinessLogicTestPacketDelayed = data[23] * timeValueRatio;
            SurfaceBusinessLogicTestPacketDelayedAvg = data[24] * timeValueRatio;
            CommLockTime = data[25] * timeValueRatio;
            UdpSocketRestartRequests = data[26];
            DevicesFailureNotifications = data[27];

            // Cleared before parsing so a packet for a console with fewer devices does not leave
            // stale entries behind.
            DeviceReports.Clear();
            //dynamic as the number of device variates from Mixer type
            int deviceTargetId = 0;
            // Each device occupies 15 consecutive ints from index 30, and its id is its block
            // index, so id and position must always advance together.
            int initialPosition = 30;
            // Only whole blocks are read. With 60 ints, blocks start at 30 and at 45 (45 + 14 = 59
            // < 60), and the loop stops at 60, giving devices 0 and 1; a trailing partial block is
            // ignored.
            while (initialPosition + 14 < data.Count)
            {
                MixerInterfaceDiagnosticReportDeviceBase deviceReport = null;

                // Filtering uses the connected console from SystemHelper, not the MixerVersion
                // decoded from this packet; on other consoles every block gets a
                // MixerInterfaceDiagnosticReportDevice.
                if (SystemHelper.MixerVersion.IsProductCompatible(Product.o2KD))
                {
                    bool skipDevice = false;
                    // Chooses by id: the DSP is always dropped, a few ids get the plain base
                    // report, and others are kept only if the product or channel count supports
                    // them. Channel groups are tested in steps of four channels, e.g. ChannelCount
                    // 8 keeps groups A and B and skips C and D. Ids that match no branch fall
                    // through with a null report.
                    if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.DSP)
                        skipDevice = true;
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.FaderMasterCenter || deviceTargetId == (int)MixerInterfaceO2KDeviceId.DisplayProcessor)
                        deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.FaderLeft)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product.o1536))
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.FaderRigth)
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product.o1536))
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.ChGroupA) //Ch 1-4
                    {
                        if (SystemHelper.MixerVersion.ChannelCount > 0)
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.ChGroupB) //Ch 5-8
                    {
                        if (SystemHelper.MixerVersion.ChannelCount > 4)
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.ChGroupC) //Ch 9-12
                    {
                        if (SystemHelper.MixerVersion.ChannelCount > 8)
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.ChGroupD) //Ch 13-16
                    {
                        if (SystemHelper.MixerVersion.ChannelCount > 12)
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.MidiPort) 
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product.o1408SSC))
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }
                    else if (deviceTargetId == (int)MixerInterfaceO2KDeviceId.SdCard || deviceTargetId == (int)MixerInterfaceO2KDeviceId.SUnit) //SdCard, Sunit
                    {
                        if (SystemHelper.MixerVersion.IsProductCompatible(Product.o256))
                            deviceReport = new MixerInterfaceDiagnosticReportDeviceBase(MixerVersion, deviceTargetId);
                        else
                            skipDevice = true;
                    }

                    // A skipped block still advances both the id and the position; otherwise every
                    // later block would be read under the wrong id.
                    if (skipDevice)
                    {
                        deviceTargetId = deviceTargetId + 1;
                        initialPosition = initialPosition + 15;
                        continue;
                    }
                }

                // Any id not given a base report above, including every id past the listed ones,
                // is parsed as a full device report.
                if (deviceReport == null)
                    deviceReport = new MixerInterfaceDiagnosticReportDevice(MixerVersion, deviceTargetId);

                // The loop condition guarantees the 15-int slice fits inside data, so GetRange
                // cannot run past the end.
                var subdata = data.GetRange(initialPosition, 15);
                deviceReport.SetData(subdata, timeValueRatio);
                DeviceReports.Add(deviceReport);
                deviceTargetId = deviceTargetId + 1;
                initialPosition = initialPosition + 15;
            }
        }

        #endregion

        /// <summary>
        /// Builds the report top to bottom: console model, optional running-test rows, stress
        /// modes, instant figures, test-period figures, a blank line, then each device report in
        /// packet order.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            AppendLogLine(sb, "Mixer version", EnumHelper.GetDescription(MixerVersion));

            // The running-test rows appear only when an outside caller has set TestState to
            // something other than none.
            if (TestState != DiagnosticTestDuration.none)
            {
                AppendLogLine(sb, "running test duration", EnumHelper.GetDescription(TestState));
                AppendLogLine(sb, "running test start time", TestStartDate.ToString("dd/MM/yyyy HH:mm:ss"));
            }

            AppendLogLine(sb, "last reset time", LastResetDate.ToString("dd/MM/yyyy HH:mm:ss"));
            AppendLogLine(sb, "system stress mode", EnumHelper.GetDescription(SystemStressMode));
            AppendLogLine(sb, "stress vs internal micro", EnumHelper.GetDescription(InternalStressMode));
            AppendLogLine(sb, "stress vs external business logic", EnumHelper.GetDescription(ExternalStressMode));
            // TestTime is read as seconds; e.g. 93784 prints as 1days 02:03:04.
            var testtime = TimeSpan.FromSeconds(TestTime);
            AppendLogLine(sb, "time from last test start/reset", $"{testtime.Days}days {testtime.Hours:00}:{testtime.Minutes:00}:{testtime.Seconds:00}");

            // The range overload marks a row with ! when the value falls outside the inclusive min
            // and max, e.g. an average CPU load of 90 against 0..85 below is flagged; the
            // bracketed text is only displayed, never parsed.
            AppendLogLine(sb, "instant CPU Load", CurrentCpuLoad, 0, 100, "(<100%)");
            AppendLogLine(sb, "instant system Memory", $"{CurrentSystemMemory}");
            AppendLogLine(sb, "instant Business Logic Test packet Loss", CurrentSurfBLTestPacketLost, 0, 0, "(=0)");
            AppendLogLine(sb, "instant Business Logic Test packet Data Content Error", CurrentSurfBLTestPacketDataErr, 0, 0, "(=0)");
            AppendLogLine(sb, "instant Business Logic Test packet latency", CurrentSurfBLTestPacketDelayed, 0, 300, "(<300ms)");
            AppendLogLine(sb, "current average Business Logic Test packet latency", CurrentSurfBLTestPacketDelayedAvg, 0, 100, "(<100ms)");
            AppendLogLine(sb, "current communication lock time", CurrentCommLockTime, 0, 0, "(=0ms)");

            AppendLogLine(sb, "channel Input Buffer Overflow", ChannelInputBufferOverflow, 0, 0, "(=0)");
            AppendLogLine(sb, "master Input Buffer Overflow", MasterInputBufferOverflow, 0, 0, "(=0)");
            AppendLogLine(sb, "DSP Input Buffer Overflow", DSPInputBufferOverflow, 0, 0, "(=0)");
            AppendLogLine(sb, "channel Output Buffer Overflow", ChannelOutputBufferOverflow, 0, 0, "(=0)");
            AppendLogLine(sb, "master Output Buffer Overflow", MasterOutputBufferOverflow, 0, 0, "(=0)");
            AppendLogLine(sb, "test time max CPU Load", CpuLoad, 0, 100, "(<100%)");
            AppendLogLine(sb, "test time average CPU Load", CpuLoadAvg, 0, 85, "(<85%)");
            AppendLogLine(sb, "test time System Memory", SystemMemory, 0, 40, "(<40%)");
            AppendLogLine(sb, "surface business logic test packet loss", SurfaceBusinessLogicTestPacketLoss, 0, 0, "(=0)");
            AppendLogLine(sb, "surface business logic test packet data content error", SurfaceBusinessLogicTestPacketDataContentError, 0, 0, "(=0)");
            AppendLogLine(sb, "surface business logic test packet latency max", SurfaceBusinessLogicTestPacketDelayed, 0, 300, "(<300ms)");
            AppendLogLine(sb, "surface business logic test packet latency average", SurfaceBusinessLogicTestPacketDelayedAvg, 0, 100, "(<100ms)");
            AppendLogLine(sb, "test time communication lock time", CommLockTime, 0, 0, "(=0ms)");
            AppendLogLine(sb, "number of Udp Socket restart request", UdpSocketRestartRequests, 0, 0, "(=0)");
            AppendLogLine(sb, "number of Device Failure Notifications", DevicesFailureNotifications, 0, 0, "(=0)");

            sb.Append(Environment.NewLine);

            foreach (var subReport in DeviceReports)
                sb.Append(subReport.ToString()).Append(Environment.NewLine);

            return sb.ToString();
        }

        /// <summary>
        /// Compares value against inclusive bounds and forwards the text with ! as the warning on a
        /// breach; when min equals max, as in the (=0) rows, any non-zero count is flagged.
        /// </summary>
        public static void AppendLogLine(StringBuilder sb, string desc, decimal value, decimal minValue, decimal maxValue, string rangeDesc)
        {
            string warning = string.Empty;
            if (value < minValue || value > maxValue)
                warning = @"!";

            AppendLogLine(sb, desc, value.ToString(), rangeDesc, warning);
        }

        /// <summary>
        /// Plain rows carry no range text and never a warning.
        /// </summary>
        public static void AppendLogLine(StringBuilder sb, string desc, string value)
        {
            AppendLogLine(sb, desc, value, string.Empty, string.Empty);
        }

        /// <summary>
        /// Writes one fixed-width row: label left-aligned to 55 chars, value right-aligned to 15,
        /// range text after a space padded to 10, then the warning mark. PadRight and PadLeft never
        /// truncate, so a longer label pushes the rest of its row out of line. A null label or
        /// value prints as empty.
        /// </summary>
        public static void AppendLogLine(StringBuilder sb, string desc, string value, string range, string warning)
        {
            sb.Append((desc ?? "").PadRight(55));
            sb.Append((value ?? "").PadLeft(15));
            sb.Append((" " + range).PadRight(10));
            sb.Append(warning);
            sb.Append(Environment.NewLine);
        }

        #region properties

        /// <summary>
        /// Lazily creates one shared report on first read; the public constructor still allows
        /// separate instances, which do not share state with this one.
        /// </summary>
        public static MixerInterfaceDiagnosticReport Instance
        {
            get
            {
                if (instance == null)
                    instance = new MixerInterfaceDiagnosticReport();
                return instance;
            }
        }

        public DateTime LastResetDate { get; set; }

        public DateTime TestStartDate { get; set; }

        public DiagnosticTestDuration TestState { get; set; }

        /// <summary>
        /// Set only by SetData from the packet header bits, and passed to every device report it
        /// creates.
        /// </summary>
        public TaltavioDSPBridgeTargetID MixerVersion { get; private set; }

        public SystemStressMode SystemStressMode { get; set; }

        public StressMode InternalStressMode { get; set; }

        public BusinessStressMode ExternalStressMode { get; set; }

        public int TestTime { get; set; }

        public int CurrentCpuLoad
        {
            get
            {
                return currentCpuLoad;
            }
            set
            {
                // The equality check means repeated packets with the same load raise nothing.
                if (currentCpuLoad != value)
                {
                    currentCpuLoad = value;
                    OnDiagnosticReportCPUValueUpdated?.Invoke(this, currentCpuLoad);
                }
            }
        }

        public int CurrentSystemMemory { get; set; }

        public int CpuLoad { get; set; }

        public int CpuLoadAvg { get; set; }

        public int SystemMemory { get; set; }

        public int CurrentSurfBLTestPacketLost { get; set; }

        public int CurrentSurfBLTestPacketDataErr { get; set; }

        public decimal CurrentSurfBLTestPacketDelayed { get; set; }

        public decimal CurrentSurfBLTestPacketDelayedAvg { get; set; }

        public decimal CurrentCommLockTime { get; set; }

        public int ChannelInputBufferOverflow { get; set; }

        public int MasterInputBufferOverflow { get; set; }

        public int DSPInputBufferOverflow { get; set; }

        public int ChannelOutputBufferOverflow { get; set; }

        public int MasterOutputBufferOverflow { get; set; }

        public int SurfaceBusinessLogicTestPacketLoss { get; set; }

        public int SurfaceBusinessLogicTestPacketDataContentError { get; set; }

        public decimal SurfaceBusinessLogicTestPacketDelayed { get; set; }

        public decimal SurfaceBusinessLogicTestPacketDelayedAvg { get; set; }

        public decimal CommLockTime { get; set; }

        public int UdpSocketRestartRequests { get; set; }

        public int DevicesFailureNotifications { get; set; }

        /// <summary>
        /// The private setter keeps the list instance fixed; SetData clears and refills it, so
        /// callers holding a reference see its contents change.
        /// </summary>
        public List<MixerInterfaceDiagnosticReportDeviceBase> DeviceReports { get; private set; }
        #endregion
    }
}
