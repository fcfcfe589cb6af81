/*
 * Holds one mixer device's diagnostic counters and turns them into report text. SetData copies
 * selected positions of a raw integer list into the properties. ToString then names the device
 * according to the mixer version and writes each counter through
 * MixerInterfaceDiagnosticReport.AppendLogLine. It also expands the hardware anomaly bitmask into
 * one indented line for each set bit. SetData is virtual, so derived classes can read the list
 * their own way.
 */
using OxygenEngine.Plugins.Engine.TaltavioDSP;
using System;
using System.Collections.Generic;
using System.Text;

namespace OxygenEngine.Plugins.Communication {
    public class MixerInterfaceDiagnosticReportDeviceBase {
        /// <summary>
        /// Selects which device-id enum ToString casts DeviceId to when it looks up the device
        /// name.
        /// </summary>
        protected TaltavioDSPBridgeTargetID mixerVersion;
		public MixerInterfaceDiagnosticReportDeviceBase(TaltavioDSPBridgeTargetID mixerVersion, int deviceId) {
			this.mixerVersion = mixerVersion;
			this.DeviceId = deviceId;
		}
		public int DeviceId { get; private set; }
		public int BusAddrErrCnt { get; set; }
		public int BusRespErrCnt { get; set; }
		public int DeviceErrCnt { get; set; }
		public decimal CommPacketLossErr { get; set; }

		public int IntDeviceGeneralAnomaly { get; set; }
		public int IntDeviceSubHwAnomaly { get; set; }
		public int IntDeviceHwAnomaly { get; set; }
		/// <summary>
		/// A null list, or one with fewer than 13 entries, returns early and leaves every property
		/// as it was. Only indices 0, 1, 2, 5, 8, 9 and 11 are read; for example, data[11] = 5 sets
		/// IntDeviceHwAnomaly to 5.
		/// </summary>
		public virtual void SetData(List<int> data, decimal timeValueRatio) {
			if (data == null) return;
			if (data.Count < 13) return;
			BusAddrErrCnt = data[0];
			BusRespErrCnt = data[1];
			DeviceErrCnt = data[2];
			// The int converts implicitly to decimal, so CommPacketLossErr always gets a whole
			// number here.
			CommPacketLossErr = data[5];
			IntDeviceGeneralAnomaly = data[8];
			IntDeviceSubHwAnomaly = data[9];
			IntDeviceHwAnomaly = data[11];
		}
		public override string ToString() {
			StringBuilder crt = new StringBuilder();
			string deviceName = string.Empty;
			// The same DeviceId is read through a different enum for each known version; any other
			// version prints the plain number.
			if (mixerVersion == TaltavioDSPBridgeTargetID.o1kD)
				deviceName = ((MixerInterfaceO1kDeviceId)DeviceId).GetDescription();
			else if (mixerVersion == TaltavioDSPBridgeTargetID.o3kD)
				deviceName = ((MixerInterfaceO3kDeviceId)DeviceId).GetDescription();
            else if (mixerVersion == TaltavioDSPBridgeTargetID.o3500D)
                deviceName = ((MixerInterfaceO3500DeviceId)DeviceId).GetDescription();
            else
				deviceName = DeviceId.ToString();
			// The ?? "" makes sure a null description is written as an empty string.
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "Device", deviceName ?? "");
			// The seven counters are passed as decimal with the same trailing 0m, 0m and "(=0)"
			// arguments, so they all share one line format.
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "device 'not found on bus' error", (decimal)BusAddrErrCnt, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "incomplete or corrupted packet on bus from device error", (decimal)BusRespErrCnt, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "internal parser error on received packet from device", (decimal)DeviceErrCnt, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "internal communication data loss", CommPacketLossErr, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "internal device general anomaly", (decimal)IntDeviceGeneralAnomaly, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "internal device peripheral hw anomaly", (decimal)IntDeviceSubHwAnomaly, 0m, 0m, "(=0)");
			MixerInterfaceDiagnosticReport.AppendLogLine(crt, "hardware Failure anomaly", (decimal)IntDeviceHwAnomaly, 0m, 0m, "(=0)");

			// Each bit from 0x0001 to 0x1000 adds its own line, indented six spaces, in ascending
			// bit order. For example, 0x0005 adds the 5V line and the I2C line. Bits above 0x1000
			// add nothing, and a value of zero or less skips the whole block.
			if (IntDeviceHwAnomaly > 0) {
				int spaces = 6;
				if ((IntDeviceHwAnomaly & 0x0001) > 0) crt.Append(new string(' ', spaces) + "5V supply on device failure" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0002) > 0) crt.Append(new string(' ', spaces) + "3.3V supply on device failure" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0004) > 0) crt.Append(new string(' ', spaces) + "I2C Bus failure" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0008) > 0) crt.Append(new string(' ', spaces) + "Input Buffer Overflow on device error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0010) > 0) crt.Append(new string(' ', spaces) + "Output Buffer Overflow on device error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0020) > 0) crt.Append(new string(' ', spaces) + "DMA Ledbar error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0040) > 0) crt.Append(new string(' ', spaces) + "Watchdog error " + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0080) > 0) crt.Append(new string(' ', spaces) + "Surface Key scan error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0100) > 0) crt.Append(new string(' ', spaces) + "Main Loop error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0200) > 0) crt.Append(new string(' ', spaces) + "Meter scan error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0400) > 0) crt.Append(new string(' ', spaces) + "Device meter commands error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x0800) > 0) crt.Append(new string(' ', spaces) + "Device sub-peripherial error" + Environment.NewLine);
				if ((IntDeviceHwAnomaly & 0x1000) > 0) crt.Append(new string(' ', spaces) + "+12V or -12V supply on device failure" + Environment.NewLine);
			}
			return crt.ToString();
		}
	}
}
