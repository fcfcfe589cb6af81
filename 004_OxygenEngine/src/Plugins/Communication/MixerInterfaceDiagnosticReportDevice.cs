/*
 * Fills one device's report from its 15-int block of the diagnostics packet and renders it as rows
 * in the same fixed-width layout, reusing the console report's AppendLogLine helpers. SetData maps
 * indices 0 to 13 onto counters, scaled latencies and supply voltages. ToString picks a device
 * name by console model, prints each value against its limit, and then expands the hardware-fault
 * word into one line per set bit.
 */
using System;
using System.Collections.Generic;
using System.Text;
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Communication
{
    /// <summary>
    /// Full device report used for every block not given the plain base report; it adds latency,
    /// supply and anomaly properties to the base.
    /// </summary>
    public class MixerInterfaceDiagnosticReportDevice : MixerInterfaceDiagnosticReportDeviceBase
    {
        #region ctor
        public MixerInterfaceDiagnosticReportDevice(TaltavioDSPBridgeTargetID mixerVersion, int deviceId) : base(mixerVersion, deviceId) { }
        #endregion

        /// <summary>
        /// set single device data of CMD_SYSTEM_DIAGNOSTICS packet
        /// </summary>
        /// <param name="data">data of a device</param>
        /// <param name="timeValueRatio">converion ms ratio of device time. usually tick/1</param>
        public override void SetData(List<int> data, decimal timeValueRatio)
        {
            // A null or short list returns before any assignment, so the report keeps its previous
            // values.
            if (data == null) return;
            if (data.Count < 14) return;
            BusAddrErrCnt = data[0];
            BusRespErrCnt = data[1];
            DeviceErrCnt = data[2];
            // Latencies are scaled by the same ratio as the console-wide timings, e.g. raw 12 with
            // ratio 0.5 becomes 6.0.
            CommRispDelay = data[3] * timeValueRatio;
            CommRispDelayAvg = data[4] * timeValueRatio;
            CommPacketLossErr = data[5];
            IntDeviceSuppliesAnomaly = data[6];
            IntDeviceScanningAnomaly = data[7];
            IntDeviceGeneralAnomaly = data[8];
            IntDeviceSubHwAnomaly = data[9];
            IntDeviceCommAnomaly = data[10];
            IntDeviceHwAnomaly = data[11];
            // Voltages arrive in tenths of a volt: raw 48 becomes 4.8, which ToString then checks
            // against 4.5.
            Min5VSupply = data[12] / 10.0M;
            Min3V3Supply = data[13] / 10.0M;

        }

        /// <summary>
        /// Row order: device name, bus errors, latencies, anomaly counters, supply minima, then the
        /// hardware-fault word and its decoded bits.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            var deviceName = string.Empty;

            // The name comes from the enum matching the model passed at construction; any other
            // model prints the bare numeric id.
            if (mixerVersion == TaltavioDSPBridgeTargetID.o1kD)
                deviceName = EnumHelper.GetDescription((MixerInterfaceO1kDeviceId)DeviceId);
            else if (mixerVersion == TaltavioDSPBridgeTargetID.o3kD)
                deviceName = EnumHelper.GetDescription((MixerInterfaceO3kDeviceId)DeviceId);
            else if (mixerVersion == TaltavioDSPBridgeTargetID.o3500D)
                deviceName = EnumHelper.GetDescription((MixerInterfaceO3500DeviceId)DeviceId);
            else
                deviceName = DeviceId.ToString();

            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "Device", deviceName ?? "");
            //self values
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "device 'not found on bus' error", BusAddrErrCnt, 0, 0, "(=0)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "incomplete or corrupted packet on bus from device error", BusRespErrCnt, 0, 0, "(=0)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal parser error on received packet from device", DeviceErrCnt, 0, 0, "(=0)");
            //network device communication values
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "max internal latency on received packet from device", CommRispDelay, 0, 20, "(<20ms)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "average internal latency on received packet from device", CommRispDelayAvg, 0, 10, "(<10ms)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal communication data loss", CommPacketLossErr, 0, 0, "(=0)");
            //device errors
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device supply sources anomaly", IntDeviceSuppliesAnomaly, 0, 0, "(=0)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device surface items anomaly", IntDeviceScanningAnomaly, 0, 0, "(=0)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device general anomaly", IntDeviceGeneralAnomaly, 0, 0, "(=0)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device peripheral hw anomaly", IntDeviceSubHwAnomaly, 0, 0, "(=0)");
            // The label of the comm anomaly row depends on the connected console from
            // SystemHelper, not on this report's mixerVersion.
            if (SystemHelper.MixerVersion.IsProductCompatible(Product.o2KD))
                MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device comm vs spi anomaly", IntDeviceCommAnomaly, 0, 0, "(=0)");
            else
                MixerInterfaceDiagnosticReport.AppendLogLine(sb, "internal device comm vs i2c anomaly", IntDeviceCommAnomaly, 0, 0, "(=0)");

            // With an upper bound of 100, only low readings are flagged here, e.g. 4.3 gets !
            // while 4.8 does not.
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "min value for 5V Supply", Min5VSupply, 4.5M, 100, "(>4.5V)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "min value for 3.3V Supply", Min3V3Supply, 3.0M, 100, "(>3.0V)");
            MixerInterfaceDiagnosticReport.AppendLogLine(sb, "hardware Failure anomaly", IntDeviceHwAnomaly, 0, 0, "(=0)");
            //decoding of hw anomaly
            if (IntDeviceHwAnomaly > 0)
            {
                // Each set bit adds an indented line, and several can appear at once, e.g. 0x0005
                // adds the 5V supply line and the I2C bus line.
                if ((IntDeviceHwAnomaly & 0x0001) > 0)
                    sb.Append(new string(' ', 6) + "5V supply on device failure" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0002) > 0)
                    sb.Append(new string(' ', 6) + "3.3V supply on device failure" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0004) > 0)
                    sb.Append(new string(' ', 6) + "I2C Bus failure" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0008) > 0)
                    sb.Append(new string(' ', 6) + "Input Buffer Overflow on device error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0010) > 0)
                    sb.Append(new string(' ', 6) + "Output Buffer Overflow on device error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0020) > 0)
                    sb.Append(new string(' ', 6) + "DMA Ledbar error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0040) > 0)
                    sb.Append(new string(' ', 6) + "Watchdog error " + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0080) > 0)
                    sb.Append(new string(' ', 6) + "Surface Key scan error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0100) > 0)
                    sb.Append(new string(' ', 6) + "Main Loop error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0200) > 0)
                    sb.Append(new string(' ', 6) + "Meter scan error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0400) > 0)
                    sb.Append(new string(' ', 6) + "Device meter commands error" + Environment.NewLine);
                if ((IntDeviceHwAnomaly & 0x0800) > 0)
                    sb.Append(new string(' ', 6) + "Device sub-peripherial error" + Environment.NewLine);
                // Bits above 0x1000 still flag the fault row with ! but add no decoded line.
                if ((IntDeviceHwAnomaly & 0x1000) > 0)
                    sb.Append(new string(' ', 6) + "+12V or -12V supply on device failure" + Environment.NewLine);
            }

            return sb.ToString();
        }

        #region properties
        /// <summary>
        /// Maximum response latency, already scaled by timeValueRatio in SetData; CommRispDelayAvg
        /// holds the average.
        /// </summary>
        public decimal CommRispDelay { get; set; }

        public decimal CommRispDelayAvg { get; set; }

        public int IntDeviceSuppliesAnomaly { get; set; }

        public int IntDeviceScanningAnomaly { get; set; }

        public int IntDeviceCommAnomaly { get; set; }

        /// <summary>
        /// Lowest 5V reading, in volts after the divide-by-10 in SetData; Min3V3Supply is converted
        /// the same way.
        /// </summary>
        public decimal Min5VSupply { get; set; }

        public decimal Min3V3Supply { get; set; }
        #endregion



    }
}
