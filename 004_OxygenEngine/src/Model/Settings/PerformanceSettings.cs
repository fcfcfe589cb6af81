/*
 * Holds the mixer's performance options and pushes each change out as soon as a setter sees a new
 * value. Pulsar sending is started or stopped on the shared PulsarSender. Surface limits are
 * passed by method name to SurfaceManager. A display refresh change raises
 * PerformanceSettingsRefreshChanged. The two web surface properties store nothing here: they read
 * and write through the MixerInfo given to the constructor, which is why they carry JsonIgnore.
 * CopyFrom goes through the same setters, so copying causes the same side effects, while CompareTo
 * checks only the four values stored locally.
 */
using System.ComponentModel;
using System.Text.Json.Serialization;
using System.Text.Json;
using QuaraTo;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface.Interfaces;
using static OxygenEngine.Plugins.SystemHelper;
using OxygenProxy;
using OxygenProxy.Models;
using OxygenUpdater;

namespace OxygenEngine.Model.Settings
{
	public class PerformanceSettings
	{
		public delegate void PerformanceSettingsRefreshChangedHandler(RefreshInterval interval);
		public event PerformanceSettingsRefreshChangedHandler PerformanceSettingsRefreshChanged;

		/// <summary>
		/// The display interval defaults to _100 but becomes _80 when the mixer version is
		/// compatible with Twenty_Four. The web surface properties dereference mixerInfo without a
		/// check, so a null here makes them throw NullReferenceException.
		/// </summary>
		public PerformanceSettings(MixerInfo mixerInfo)
		{
			if (SystemHelper.MixerVersion.IsProductCompatible(Product.Twenty_Four))
				displayRefreshInterval = RefreshInterval._80;

			this.mixerInfo = mixerInfo;
		}

		private bool pulsarEnabled = true;
		[DisplayName("Pulsar (network discovery) enabled")]
		public bool PulsarEnabled
		{
			get { return pulsarEnabled; }
			set
			{
				if (pulsarEnabled == value)
					return;

				pulsarEnabled = value;

				// The field change alone does not decide the call: if IsSending already matches
				// the new value, PulsarSender is left alone.
				if (PulsarSender.Instance.IsSending == pulsarEnabled)
					return;

				if (pulsarEnabled)
					PulsarSender.Instance.StartSend();
				else
					PulsarSender.Instance.StopSend();
			}
		}

		private RefreshInterval displayRefreshInterval = RefreshInterval._100;
		[DisplayName("Display refresh interval")]
		[TypeConverter(typeof(EnumDescConverter))]
		public RefreshInterval DisplayRefreshInterval
		{
			get { return displayRefreshInterval; }
			set
			{
				if (displayRefreshInterval == value)
					return;
				displayRefreshInterval = value;
				// Raised only after the field really changes, so setting the same interval twice
				// notifies once; subscribers receive the new interval.
				PerformanceSettingsRefreshChanged?.Invoke(displayRefreshInterval);
			}
		}

		private VuMeterRefreshLimit surfaceVuMeterRefreshLimit = VuMeterRefreshLimit.normal;
		[OxygenIgnore(Product.ADI_2_Pro)]
		[OxygenIgnore(Product.Twenty_Four)]
		[DisplayName("Surface vumeter refresh limiter")]
		[TypeConverter(typeof(EnumDescConverter))]
		public VuMeterRefreshLimit SurfaceVuMeterRefreshLimit
		{
			get { return surfaceVuMeterRefreshLimit; }
			set
			{
				if (surfaceVuMeterRefreshLimit == value)
					return;

				surfaceVuMeterRefreshLimit = value;

				// An unchanged value has already returned above, so the surface is called only for
				// real changes.
				SurfaceManager.Instance.InvokeMethod("SetVuMeterRefreshLimiter", surfaceVuMeterRefreshLimit);
			}
		}

		private ChannelHwFailRestoreSpeed channelHwFailRestoreSpeed;
		[OxygenIgnore(Product.Fire_Face_Pro)]
		[OxygenIgnore(Product.UC_Rev1)]
		[OxygenIgnore(Product.Twenty_Four)]
		[DisplayName("Surface channel HW fail restore speed")]
		[TypeConverter(typeof(EnumDescConverter))]
		public ChannelHwFailRestoreSpeed ChannelHwFailRestoreSpeed
		{
			get { return channelHwFailRestoreSpeed; }
			set
			{
				if (channelHwFailRestoreSpeed == value)
					return;

				channelHwFailRestoreSpeed = value;

				SurfaceManager.Instance.InvokeMethod("SetChannelHwFailRestoreSpeed", channelHwFailRestoreSpeed);
			}
		}

		[JsonIgnore]
		[TypeConverter(typeof(EnumDescConverter))]
		public WebSurfaceMode WebSurfaceDataMode
		{
			get => mixerInfo.WebSurfaceDataMode;
			set => mixerInfo.WebSurfaceDataMode = value;
		}

		[JsonIgnore]
		[TypeConverter(typeof(EnumDescConverter))]
		public RefreshInterval WebSurfacePollingIntervalEnum
		{
			get => mixerInfo.WebSurfacePollingIntervalEnum;
			set => mixerInfo.WebSurfacePollingIntervalEnum = value;
		}

		private MixerInfo mixerInfo;

		/// <summary>
		/// Assigns through the public setters in the listed order, so every changed value triggers
		/// its side effect, and a null source is ignored. The web surface values are not copied
		/// because they live in mixerInfo.
		/// </summary>
		public void CopyFrom(PerformanceSettings settings)
		{
			if (settings == null)
				return;

			PulsarEnabled = settings.PulsarEnabled;

			DisplayRefreshInterval = settings.DisplayRefreshInterval;

			SurfaceVuMeterRefreshLimit = settings.SurfaceVuMeterRefreshLimit;
			ChannelHwFailRestoreSpeed = settings.ChannelHwFailRestoreSpeed;
		}

		/// <summary>
		/// Returns true only when all four locally stored settings match; a null argument gives
		/// false, and the web surface values are not compared.
		/// </summary>
		public virtual bool CompareTo(PerformanceSettings settings)
		{
			if (settings == null)
				return false;
			if (PulsarEnabled != settings.PulsarEnabled)
				return false;
			if (DisplayRefreshInterval != settings.DisplayRefreshInterval)
				return false;
			if (SurfaceVuMeterRefreshLimit != settings.SurfaceVuMeterRefreshLimit)
				return false;
			if (ChannelHwFailRestoreSpeed != settings.ChannelHwFailRestoreSpeed)
				return false;

			return true;
		}
	}
}
