/*
 * Holds the surface permission and source-selection options and keeps the virtual channel switch
 * in step with an AudioSettings instance when one is given. With AudioSettings present,
 * VirtualChannelsEnabled reads from and writes to it; otherwise a local field holds the value. A
 * change to that switch is pushed out on a background task. The task raises
 * VirtualChannelEnableChanged, but only when the engine state is loaded and not deserializing, and
 * then calls SetVirtualChannels through SurfaceManager. CopyFrom applies another instance through
 * the setters, and CompareTo checks six properties.
 */
using System.ComponentModel;
using System.Text.Json;
using System.Threading.Tasks;
using OxygenEngine.Plugins;
using static OxygenEngine.Plugins.SystemHelper;
using OxygenProxy;
using OxygenUpdater;

namespace OxygenEngine.Model.Settings
{
	public class SurfaceSettings : AbstractMixerEntity
	{
		public delegate void SettingEnableEnabledDelegate(bool enable);
		public event SettingEnableEnabledDelegate VirtualChannelEnableChanged;
		/// <summary>
		/// Runs the parameterless constructor first so the source selector default is set, then
		/// attaches the shared AudioSettings.
		/// </summary>
		public SurfaceSettings(AudioSettings audioSettings)
			: this()
		{
			this.audioSettings = audioSettings;
		}

		public SurfaceSettings()
		{
			// The default selector mode depends on the mixer version: direct_sel when it is
			// compatible with CALC, a_b otherwise.
			if (SystemHelper.MixerVersion.IsProductCompatible(Product.CALC))
				SourceSelectorMode = SourceSelectorEnum.direct_sel;
			else
				SourceSelectorMode = SourceSelectorEnum.a_b;
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Channel Source Selector Mode")]
		public SourceSelectorEnum SourceSelectorMode { get; set; }


		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Source Selection Permission")]
		public SourceSelectionPermissionEnum SourceSelectionPermission { get; set; } = SourceSelectionPermissionEnum.always;

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Bus Selection Permission")]
		public GenericPermissionEnum BusSelectionPermission { get; set; } = GenericPermissionEnum.allowed;

		private GenericPermissionEnum gainChangePermission = GenericPermissionEnum.allowed;
		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Gain Change Permission")]
		public GenericPermissionEnum GainChangePermission
		{
			get { return gainChangePermission; }
			set
			{
				if (gainChangePermission == value)
					return;
				gainChangePermission = value;
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Display Menu Permission")]
		public GenericPermissionEnum DisplayMenuPermission { get; set; } = GenericPermissionEnum.allowed;

		private AudioSettings audioSettings = null;
		private bool virtualChannelsEnabled = false;
		/// <summary>
		/// Set while the background task is pushing a change; the setter returns at once while it
		/// is true, so assignments made during that window are dropped.
		/// </summary>
		private bool virtualChannelChanging = false;

		[DisplayName("Enable virtual channels")]
		public bool VirtualChannelsEnabled
		{
			get { return audioSettings != null ? audioSettings.VirtualChannelsEnabled : virtualChannelsEnabled; }
			set
			{
				if (virtualChannelChanging)
					return;

				if (audioSettings != null)
				{
					// Before the engine state is loaded, an equal value is still applied, so the
					// surface gets the setting even when it already matches AudioSettings.
					if (audioSettings.VirtualChannelsEnabled == value && AbstractEngine.InstanceStateLoaded)
						return;

					audioSettings.VirtualChannelsEnabled = value;
				}
				else
				{
					if (virtualChannelsEnabled == value)
						return;
				}

				// The local field is updated in both branches because the background task reads
				// it, not AudioSettings.
				virtualChannelsEnabled = value;

				// Not awaited, so the setter returns before the event and the surface call run.
				Task.Run(() =>
				{
					virtualChannelChanging = true;

					if (AbstractEngine.InstanceStateLoaded && !AbstractEngine.Deserializing)
						VirtualChannelEnableChanged?.Invoke(virtualChannelsEnabled);

					SurfaceManager.Instance.InvokeMethod("SetVirtualChannels", virtualChannelsEnabled);

					virtualChannelChanging = false;
				}).ConfigureAwait(false);
			}
		}

		public void CopyFrom(SurfaceSettings surfaceSettings)
		{
			if (surfaceSettings == null)
				return;

			// The selector mode is taken from the source only when the mixer version is compatible
			// with Twelve; otherwise the constructor default stays.
			if (SystemHelper.MixerVersion.IsProductCompatible(Product.Twelve))
				SourceSelectorMode = surfaceSettings.SourceSelectorMode;

			SourceSelectionPermission = surfaceSettings.SourceSelectionPermission;
			BusSelectionPermission = surfaceSettings.BusSelectionPermission;
			GainChangePermission = surfaceSettings.GainChangePermission;
			DisplayMenuPermission = surfaceSettings.DisplayMenuPermission;
			// With AudioSettings attached, the value is re-read from it instead of from the
			// source. The setter then sees its own current value and, once the state is loaded,
			// returns without a call.
			if (audioSettings != null)
				VirtualChannelsEnabled = audioSettings.VirtualChannelsEnabled;
			else
				VirtualChannelsEnabled = surfaceSettings.VirtualChannelsEnabled;
		}

		/// <summary>
		/// True only when all six properties match; for VirtualChannelsEnabled, each side reads its
		/// own AudioSettings when one is attached.
		/// </summary>
		public virtual bool CompareTo(SurfaceSettings surfaceSettings)
		{
			if (surfaceSettings == null)
				return false;
			if (SourceSelectorMode != surfaceSettings.SourceSelectorMode)
				return false;
			if (SourceSelectionPermission != surfaceSettings.SourceSelectionPermission)
				return false;
			if (BusSelectionPermission != surfaceSettings.BusSelectionPermission)
				return false;
			if (GainChangePermission != surfaceSettings.GainChangePermission)
				return false;
			if (DisplayMenuPermission != surfaceSettings.DisplayMenuPermission)
				return false;
			if (VirtualChannelsEnabled != surfaceSettings.VirtualChannelsEnabled)
				return false;

			return true;
		}
	}
}
