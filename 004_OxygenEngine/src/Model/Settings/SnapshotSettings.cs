/*
 * Stores nine plain boolean snapshot options, each shown with an upper-case display name and a
 * BooleanConverter, on an AbstractMixerEntity. Setting them has no side effects. CopyFrom and
 * CompareTo walk the same nine properties, so a new flag must be added to both methods to be
 * copied and compared.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings
{
	public class SnapshotSettings : AbstractMixerEntity
	{
		public SnapshotSettings()
		{
		}

		[DisplayName("ENABLE")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool Enable { get; set; } = true;

		[DisplayName("BUS ASSIGNMENT")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool BusAssignment { get; set; }

		[DisplayName("FADER LEVEL")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool FaderLevel { get; set; }

		[DisplayName("PRE-MIC LEVEL")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool PreMicLevel { get; set; }

		[DisplayName("CHANNEL ON/OFF")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool ChannelOnOff { get; set; }

		[DisplayName("EQ PRESET")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool EqPreset { get; set; }

		[DisplayName("DYN PRESET")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool DynPreset { get; set; }

		[DisplayName("MONITOR SETTINGS")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool MonitorSettings { get; set; }

		[DisplayName("OUTPUT SETTINGS")]
		[TypeConverter(typeof(BooleanConverter))]
		public bool OutputSettings { get; set; }

		/// <summary>
		/// Copies all nine flags with no side effects; a null source leaves this instance
		/// unchanged.
		/// </summary>
		public void CopyFrom(SnapshotSettings settings)
		{
			if (settings == null)
				return;

			Enable = settings.Enable;
			BusAssignment = settings.BusAssignment;
			FaderLevel = settings.FaderLevel;
			PreMicLevel = settings.PreMicLevel;
			ChannelOnOff = settings.ChannelOnOff;
			EqPreset = settings.EqPreset;
			DynPreset = settings.DynPreset;
			MonitorSettings = settings.MonitorSettings;
			OutputSettings = settings.OutputSettings;
		}

		/// <summary>
		/// Compares the nine flags one by one and returns false at the first difference or for a
		/// null argument. Despite the name it gives no ordering, only match or no match.
		/// </summary>
		public virtual bool CompareTo(SnapshotSettings settings)
		{
			if (settings == null)
				return false;
			if (Enable != settings.Enable)
				return false;
			if (BusAssignment != settings.BusAssignment)
				return false;
			if (FaderLevel != settings.FaderLevel)
				return false;
			if (PreMicLevel != settings.PreMicLevel)
				return false;
			if (ChannelOnOff != settings.ChannelOnOff)
				return false;
			if (EqPreset != settings.EqPreset)
				return false;
			if (DynPreset != settings.DynPreset)
				return false;
			if (MonitorSettings != settings.MonitorSettings)
				return false;
			if (OutputSettings != settings.OutputSettings)
				return false;

			return true;
		}
	}
}
