/*
 * Models one mixer input channel: it holds the channel's gain, balance/pan, phase, AUX modes,
 * colours, names, EQ, compressor, ducking and plugins, and pushes every change to the audio engine
 * singleton and to the connected surfaces. Property setters are the main path: they update a
 * field, call AbstractEngine.Instance, send a named method through SurfaceManager, and then raise
 * a change event or property notification. Gain sent to the engine always combines the saved or
 * instant gain with the ducking offset, and it is replaced by the muted level while the source is
 * not online. The F1/F2 buttons use integer mode codes that map to ducking, EQ or compressor
 * toggles and LED states. Most setters skip repeated values only once
 * AbstractEngine.InstanceStateLoaded is true, so every assignment made while the state is loading
 * still reaches the engine and surfaces.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy.Attributes;
using OxygenProxy.Logger;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using GalvoRo;
using Newtonsoft.Json;
using OxygenProxy;

namespace OxygenEngine.Model.Sources
{
	/// <summary>
	/// Serialized through JsonDeserializerHelper. Properties marked JsonIgnore are runtime state,
	/// such as meters, GPI/GPO, on-air and snapshot commands, and are not written to configuration.
	/// </summary>
	[JsonConverter(typeof(JsonDeserializerHelper))]
	[PathDisplayMember("Name")]
	public class Source : AbstractMixerEntity, IEqualizableMixerEntity, ICompressibleMixerEntity, IMixerEntity, IVuMeteredMixerEntity, IBusInputEntity, ICustomNameEntity
	{
		[JsonIgnore]
		[Browsable(false)]
		public string SubCategory { get; set; } = string.Empty;
		/// <summary>
		/// Starts offline. Changes go through ConnectionState, which also decides whether the
		/// engine gets the real gain or the muted level.
		/// </summary>
		private SourceConnectionState connectionState;
		/// <summary>
		/// F-button mode codes read by FPress, FRelease and RefreshFButtonStatus: 0 disables the
		/// button, 10 selects ducking, 11 EQ and 17 compressor. Any other code shows an unlit
		/// button with no mode. The base class leaves both at 0.
		/// </summary>
		protected int f1ModeBase = 0;
		protected int f2ModeBase = 0;
		/// <summary>
		/// Offset in dB added to the gain sent to the engine. It is reset to 0 on connection change
		/// and on enable.
		/// </summary>
		private double gainDuckingValue;
		private RangeValue gain;
		private RangeValue balPan;
		private string customName;
		/// <summary>
		/// Highest-priority name for DisplayName while it is non-empty.
		/// </summary>
		private string tempName;
		private MixerColor colorButton;
		protected MixerColor colorFaderBar;
		private PhaseValue phase;
		private bool onAir = false;
		private SourceCategory category = SourceCategory.none;
		private OutputMode auxOutputMode1;
		private OutputMode auxOutputMode2;
		private bool tbRemoteCommand = false;
		protected bool gpiInstantStatus = false;
		/// <summary>
		/// Time of the last GPI edge, taken from MonotonicClock.
		/// </summary>
		private DateTime lastGpiInstantStatusChange = DateTime.MinValue;
		private bool overThreshold = false;
		/// <summary>
		/// Held peak of the post-gain meter, kept by EvaluatePeakLevel.
		/// </summary>
		private double audioPeakLevel = 0;
		/// <summary>
		/// Time the held peak was last replaced. It starts at MinValue, so the first evaluation
		/// always takes the current level.
		/// </summary>
		private DateTime lastPeakLevelDate = DateTime.MinValue;
		private bool gpoStatus = false;
		/// <summary>
		/// Pre-gain meter level at or above which either channel counts as clipping. It is
		/// protected, so subclasses can change the threshold.
		/// </summary>
		protected double clippingLevel = 18;
		private bool clipping = false;

		/// <summary>
		/// Events are raised through null-checked Fire* helpers, so they are safe to leave without
		/// subscribers.
		/// </summary>
		public event EqEditDelegate EqEvent;
		public event ConnectionStateChangeDelegate ConnectionStateChange;
		public event F1StatusChangeDelegate FButtonStatusChange;
		public event ValueChangeDelegate BalPanValueChange;
		public event ValueChangeDelegate GainValueChange;
		public event SourceRequestDelegate OnStartToggleRequestReceived;
		public event AuxModeChangedDelegate AUXModeChanged;
		public event SourceStartRequestDelegate OnStartChangeRequestReceived;
		public event TalkBackRequestReceivedDelegate TalkBackRequestReceived;
		public event SourceOnairStatusDelegate OnairStatusChange;
		public event ColorSettings.ColorEditDelegate ButtonColorEdit;
		public event ColorSettings.ColorEditDelegate FaderColorEdit;

		/// <summary>
		/// The name also becomes the initial custom name and the guid, and the guid names both VU
		/// meters. EQ and compressor start null and are left for subclasses to create. The pre-gain
		/// meter is subscribed for clipping detection, and the ducking settings are subscribed so
		/// that their status changes relight the F buttons.
		/// </summary>
		public Source(string name)
			: base()
		{
			this.enabledByEngine = true;
			this.name = name;
			this.customName = name;
			this.guid = name;
			this.tempName = string.Empty;
			this.gain = new RangeValue() { MinValue = -20, MaxValue = 20, Step = 0.1 };
			this.balPan = new RangeValue() { MinValue = -12, MaxValue = 12, Step = 0.5 };
			this.colorButton = MixerColor.white;
			this.colorFaderBar = MixerColor.red;
			this.Eq = null;
			this.Compressor = null;
			this.Plugins = new List<ExternalPlugin>();
			this.connectionState = SourceConnectionState.offline;
			// The post-gain meter starts at the muted level, so peak and threshold checks begin
			// from silence rather than from 0.
			this.VuMeterPostGain = new VuMeter() { SourceSignalAttached = true, Enable = true, Name = this.guid, LevelL = EngineHelper.MutedBLevel, LevelR = EngineHelper.MutedBLevel };
			this.VuMeterPreGain = new VuMeter() { SourceSignalAttached = true, Enable = true, Name = this.guid };
			this.VuMeterPreGain.VuMeterLevelChange += VuMeter_VuMeterLevelChange;
			this.auxOutputMode1 = OutputMode.Post_fader;
			this.auxOutputMode2 = OutputMode.Post_fader;
			this.gpiInstantStatus = false;
			this.lastGpiInstantStatusChange = DateTime.MinValue;
			this.phase = PhaseValue.deg0;
			this.DuckingSettings = new DuckingSourceSettings() { Parent = this };
			this.DuckingSettings.DuckingStatusChanged += DuckingSettings_DuckingStatusChanged;
			// Category already holds none, so this assignment raises no notification.
			this.Category = SourceCategory.none;

			//Base F values
			this.f1ModeBase = 0;
			this.f2ModeBase = 0;

			// The field starts at 0, so this assignment changes it and raises the AudioPeakLevel
			// notification.
			this.AudioPeakLevel = EngineHelper.MutedBLevel;

			// The default ON-module mode depends on the product compatibility check of the running
			// mixer version.
			if (SystemHelper.MixerVersion.IsProductCompatible((OxygenUpdater.Product)60))
				this.OnModuleMode = SourceOnModuleMode.linked_to_fader;
			else
				this.OnModuleMode = SourceOnModuleMode.level;
		}

		public override string ToString()
		{
			return name + " " + connectionState.ToString();
		}

		/// <summary>
		/// Relights the F buttons before notifying listeners, because one of the buttons may be in
		/// EQ mode.
		/// </summary>
		public void FireEqEvent(bool enable)
		{
			RefreshFButtonsStatus();

			if (EqEvent != null)
				EqEvent(enable);
		}

		/// <summary>
		/// Registers the plugin with the engine only when the engine supports VST. The plugin is
		/// then always appended, even if it is already in the list, and every surface is told.
		/// </summary>
		public void AddExternalPlugin(ExternalPlugin plugin)
		{
			if (AbstractEngine.Instance is IVstEngine)
				(AbstractEngine.Instance as IVstEngine).AddVstPluging(this, plugin);

			Plugins.Add(plugin);

			SurfaceManager.Instance.InvokeMethod("SetSourcePlugin", this, plugin);
		}

		/// <summary>
		/// The engine and the list are updated only when the plugin is present, but the surfaces
		/// are told to remove it in every case.
		/// </summary>
		public void RemoveExternalPlugin(ExternalPlugin plugin)
		{
			if (Plugins.Contains(plugin))
			{
				if (AbstractEngine.Instance is IVstEngine)
					(AbstractEngine.Instance as IVstEngine).RemoveVstPluging(this, plugin);

				Plugins.Remove(plugin);
			}

			SurfaceManager.Instance.InvokeMethod("RemoveSourcePlugin", this, plugin);
		}

		/// <summary>
		/// Full resend to one surface: the channel data first, then the colours and F-button LEDs.
		/// </summary>
		public virtual void Refresh(ISurface surface)
		{
			RefreshSourceData(surface);
			RefreshButtonColors(surface);
		}

		/// <summary>
		/// Sends confirmed saved values rather than instant ones. It also raises GainValueChange,
		/// so local listeners resynchronize together with the surface.
		/// </summary>
		public virtual void RefreshSourceData(ISurface surface)
		{
			//GAIN SLIDER
			SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigGainConfirmed", this, Gain.SavedValue);
			FireGainValueChanged(Gain.SavedValue);
			//BAL/PAN SLIDER
			SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigBalPanConfirmed", this, BalPan.SavedValue);
			//CUSTOM NAME
			SurfaceManager.Instance.InvokeMethod(surface, "SetCustomName", this);
			//PHASE
			if (this is SourceMicMono)
				SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigPhase", this, phase);
			//STEREO MODE
			SurfaceManager.Instance.InvokeMethod(surface, "SetSourceStereoModeStatus", this);
			//AUX1
			SurfaceManager.Instance.InvokeMethod(surface, "SetSourceAux1Mode", this, this.auxOutputMode1);
			//AUX2
			SurfaceManager.Instance.InvokeMethod(surface, "SetSourceAux2Mode", this, this.auxOutputMode2);
			//EQ
			if (this.Eq != null)
				this.Eq.Refresh(surface);
			//COMP
			if (this.Compressor != null)
				this.Compressor.Refresh(surface);
			else
				SurfaceManager.Instance.InvokeMethod(surface, "SetCompressorEnable", null, this);
		}

		/// <summary>
		/// Also relights the F buttons, and those events go to every listener, not only to the
		/// given surface.
		/// </summary>
		public virtual void RefreshButtonColors(ISurface surface)
		{
			//EQ
			if (this.Eq != null)
				this.Eq.RefreshButtonColors(surface);
			//DUCKING
			if (DuckingSettings != null)
				DuckingSettings.Refresh(surface);
			RefreshFButtonsStatus();
		}

		/// <summary>
		/// With no EQ nothing happens. Otherwise the engine applies the EQ first and then the graph
		/// is redrawn on the surfaces.
		/// </summary>
		public void ApplyEq()
		{
			if (this.Eq == null)
				return;
			AbstractEngine.Instance.ApplyEq(this);
			SurfaceManager.Instance.InvokeMethod("RefreshEqGraph", this.Eq, this);
		}

		public void ApplyCompressor()
		{
			if (AbstractEngine.Instance == null)
				return;
			AbstractEngine.Instance.ApplyCompressor(this);
		}

		public void RefreshCompressorGraph()
		{
			SurfaceManager.Instance.InvokeMethod("RefreshCompressorGraph", Compressor, this);
			SurfaceManager.Instance.InvokeMethod("RefreshNoiseGateGraph", Compressor, this);
		}

		/// <summary>
		/// Only engines that implement IExpanderEngine support this. The noise-gate graph is
		/// redrawn from the compressor settings, which carry the expander values.
		/// </summary>
		public void ApplyExpander()
		{
			IExpanderEngine engine = AbstractEngine.Instance as IExpanderEngine;

			if (engine == null)
				return;

			engine.ApplyExpander(this);
			SurfaceManager.Instance.InvokeMethod("RefreshNoiseGateGraph", Compressor, this);
		}

		/// <summary>
		/// The argument is not used; the method only relights the F buttons, so a button in
		/// compressor mode matches the current state.
		/// </summary>
		public void EnableDynComp(bool enable)
		{
			RefreshFButtonsStatus();
		}

		/// <summary>
		/// Copies configuration only, not runtime state such as connection, on-air or meters. Each
		/// property goes through its setter, so the engine and surfaces are updated as values
		/// arrive. The field enabled is written directly, which skips engine enabling.
		/// </summary>
		public virtual void CopyFrom(Source source)
		{
			this.enabled = source.Enabled;
			GainValue = source.GainValue;
			BalPanValue = source.BalPanValue;
			ColorFaderBar = source.ColorFaderBar;
			ColorButton = source.ColorButton;
			AUXOutputMode1 = source.AUXOutputMode1;
			AUXOutputMode2 = source.AUXOutputMode2;
			Phase = source.Phase;
			// A custom name equal to the source's own Name counts as no custom name. Example: with
			// Name "MIC1" and customName "MIC1", CustomName is set to empty, and the setter then
			// replaces the empty value with this source's own Name.
			if (!string.IsNullOrEmpty(source.CustomName) && !source.Name.Equals(source.customName))
				CustomName = source.CustomName;
			else
				CustomName = string.Empty;

			if (this.Eq != null)
				this.Eq.CopyFrom(source.Eq);

			if (this.Compressor != null)
			{
				CompressorSettings comp1 = this.Compressor as CompressorSettings;
				if (comp1 != null && source.CompressorLegacy != null)
					comp1.CopyFrom(source.CompressorLegacy);
				else
					this.Compressor.CopyFrom(source.Compressor);
			}

			// Both lists are copied before changing anything. RemoveExternalPlugin edits Plugins
			// during the loop, and if source is this instance, the copy taken first keeps the
			// plugins so they can be added back.
			var sourcePlugins = source.Plugins.ToList();
			foreach (var pluginItem in Plugins.ToList())
				RemoveExternalPlugin(pluginItem);
			foreach (var pluginItem in sourcePlugins)
				AddExternalPlugin(pluginItem);
			if (source.VuMeterPostGain != null)
				VuMeterPostGain.Enable = source.VuMeterPostGain.Enable;

			DuckingSettings.CopyFrom(source.DuckingSettings);
			OnModuleMode = source.OnModuleMode;
		}

		/// <summary>
		/// Returns true when the configuration matches. Eq, Compressor and the post-gain meter are
		/// compared only when the argument has them. Plugins are compared by count and membership,
		/// so order is ignored.
		/// </summary>
		public virtual bool CompareTo(Source source)
		{
			if (source == null)
				return false;
			if (source.Enabled != this.enabled)
				return false;
			if (source.GainValue != GainValue)
				return false;
			if (source.BalPanValue != BalPanValue)
				return false;
			if (source.Name != Name)
				return false;
			if (source.ColorFaderBar != ColorFaderBar)
				return false;
			if (source.ColorButton != ColorButton)
				return false;
			if (source.AUXOutputMode1 != AUXOutputMode1)
				return false;
			if (source.AUXOutputMode2 != AUXOutputMode2)
				return false;
			if (source.Phase != Phase)
				return false;
			if (source.CustomName != CustomName)
				return false;

			if (source.Eq != null)
			{
				if (this.Eq == null)
					return false;
				if (!this.Eq.CompareTo(source.Eq))
					return false;
			}

			if (source.Compressor != null)
			{
				if (this.Compressor == null)
					return false;
				if (!this.Compressor.CompareTo(source.Compressor))
					return false;
			}

			if (source.Plugins.Count != this.Plugins.Count)
				return false;
			foreach (var pluginItem in source.Plugins)
			{
				if (!this.Plugins.Contains(pluginItem))
					return false;
			}

			if (source.VuMeterPostGain != null)
			{
				if (VuMeterPostGain == null)
					return false;
				if (source.VuMeterPostGain.Enable != VuMeterPostGain.Enable)
					return false;
			}

			if (!DuckingSettings.CompareTo(source.DuckingSettings))
				return false;

			if (this.OnModuleMode != source.OnModuleMode)
				return false;

			return true;
		}

		/// <summary>
		/// Index 1 and index 2 go to the F1 and F2 mode codes. Any other index is ignored.
		/// </summary>
		public void FPress(int buttonIndex)
		{
			if (buttonIndex == 1)
				FButtonPress(f1ModeBase);
			else if (buttonIndex == 2)
				FButtonPress(f2ModeBase);
		}

		public void FRelease(int buttonIndex)
		{
			if (buttonIndex == 1)
				FButtonRelease(f1ModeBase);
			else if (buttonIndex == 2)
				FButtonRelease(f2ModeBase);
		}

		/// <summary>
		/// Called with the global ducking settings. It sets OverThreshold from the combined
		/// post-gain level and keeps a peak hold of 1000 ms.
		/// </summary>
		internal void EvaluatePeakLevel(DuckingGlobalSettings duckingSettings)
		{
			double currentPeakLevel = this.VuMeterPostGain.LevelLR;

			//OVER THRESHOLD
			if (currentPeakLevel >= duckingSettings.Threshold.SavedValue)
				OverThreshold = true;
			else
				OverThreshold = false;

			//UPDATE PEAK-LEVEL
			if (currentPeakLevel > AudioPeakLevel || (MonotonicClock.UtcNow - lastPeakLevelDate).TotalMilliseconds > 1000)
			{
				AudioPeakLevel = currentPeakLevel;
				lastPeakLevelDate = MonotonicClock.UtcNow;
			}
		}

		public void FireOnStartChangeRequest(bool on, bool sentByGPI)
		{
			if (OnStartChangeRequestReceived != null)
				OnStartChangeRequestReceived(on, sentByGPI);
		}

		public void FirePropertychangedNotify()
		{
			NotifyPropertyChanged("DisplayName");
		}

		/// <summary>
		/// Effective enable is the user flag ANDed with enabledByEngine. While the engine has
		/// disabled the source, the setter does nothing at all.
		/// </summary>
		[Browsable(false)]
		[WebMenuUpdate]
		[JsonIgnore]
		public override bool Enabled
		{
			get
			{
				return this.enabled && enabledByEngine;
			}
			set
			{
				if (!this.enabledByEngine)
					return;
				// Before the engine state is loaded, an unchanged value is still applied, so
				// loading a configuration always programs the engine.
				if (this.enabled == value && AbstractEngine.InstanceStateLoaded)
					return;

				this.enabled = value;

				SetEngineEnable(this.enabled);

				SurfaceManager.Instance.InvokeMethod("RefreshChannels", 0);

				if (AbstractEngine.InstanceStateLoaded)
					NotifyPropertyChanged("Enabled");
			}
		}

		/// <summary>
		/// Setting the name also overwrites the custom name, so DisplayName follows a rename unless
		/// a temporary name is set.
		/// </summary>
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				if (base.Name == value && AbstractEngine.InstanceStateLoaded)
					return;

				base.Name = value;
				this.customName = value;

				SurfaceManager.Instance.InvokeMethod("SetCustomName", this);

				if (AbstractEngine.InstanceStateLoaded)
					NotifyPropertyChanged("Name");
			}
		}

		public void ForceNameAndSubCategoryNotifyPropertyChanged()
		{
			NotifyPropertyChanged("Name");
			NotifyPropertyChanged("SubCategory");
		}

		/// <summary>
		/// Rejects a name that another source already displays, logs a warning and keeps the old
		/// value. An empty or null value falls back to Name, so customName is never left empty
		/// after a successful set.
		/// </summary>
		[DisplayName("Custom name")]
		[Order(1)]
		public string CustomName
		{
			get
			{
				return customName;
			}
			set
			{
				if (customName == value && AbstractEngine.InstanceStateLoaded)
					return;

				if (ExistsAnotherSourceWithSameName(value))
				{
					EngineLogger.AddLog(ENUM_LogType.LOG_WARNING, "Cannot set a source custom name equal to another source");
					return;
				}

				customName = value;

				if (string.IsNullOrEmpty(CustomName))
					customName = Name;

				if (AbstractEngine.InstanceStateLoaded)
					NotifyPropertyChanged("DisplayName");
				SurfaceManager.Instance.InvokeMethod("SetCustomName", this);
				SurfaceManager.Instance.InvokeMethod("RefreshChannels", 0);
			}
		}

		/// <summary>
		/// Temporary name that overrides the custom name and Name in DisplayName while it is
		/// non-empty. Its setter does no duplicate-name check.
		/// </summary>
		[Browsable(false)]
		public string TempName
		{
			get
			{
				return tempName;
			}
			set
			{
				if (tempName == value && AbstractEngine.InstanceStateLoaded)
					return;

				tempName = value;

				if (AbstractEngine.InstanceStateLoaded)
					NotifyPropertyChanged("DisplayName");
				SurfaceManager.Instance.InvokeMethod("SetCustomName", this);
				SurfaceManager.Instance.InvokeMethod("RefreshChannels", 0);
			}
		}

		/// <summary>
		/// Priority: tempName, then customName, then Name. Example: tempName "" and customName
		/// "Host" give "Host".
		/// </summary>
		[WebMenuUpdate]
		[JsonIgnore]
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(tempName))
					return tempName;
				if (!string.IsNullOrEmpty(customName))
					return CustomName;
				return Name;
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public bool OnAir
		{
			get
			{
				return onAir;
			}
			// Each real change updates the surfaces and the OnairStatusChange subscribers through
			// EvaluateOnairStatusChange before the property notification is raised.
			set
			{
				if (onAir == value)
					return;

				onAir = value;

				EvaluateOnairStatusChange(onAir);
				NotifyPropertyChanged("OnAir");
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public bool OverThreshold
		{
			get
			{
				return overThreshold;
			}
			set
			{
				if (overThreshold == value)
					return;

				overThreshold = value;
				NotifyPropertyChanged("OverThreshold");
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public double AudioPeakLevel
		{
			get
			{
				return audioPeakLevel;
			}
			set
			{
				if (audioPeakLevel == value)
					return;

				audioPeakLevel = value;
				NotifyPropertyChanged("AudioPeakLevel");
			}
		}
		
		/// <summary>
		/// Set only by subclasses.
		/// </summary>
		[Browsable(false)]
		public bool IsMono { get; protected set; }

		[JsonIgnore]
		[Browsable(false)]
		public SourceCategory Category
		{
			get
			{
				return category;
			}
			set
			{
				if (category == value)
					return;

				category = value;
				NotifyPropertyChanged("Category");
			}
		}

		[Browsable(false)]
		public RangeValue Gain
		{
			get { return gain; }
			set
			{
				if (gain == value)
					return;

				gain = value;
				NotifyPropertyChanged("Gain");
			}
		}

		[JsonIgnore]
		[DisplayName("Gain (dB)")]
        [TypeConverter(typeof(SourceGainConverter))]
		public virtual double GainValue
		{
			get
			{
				if (gain == null)
					return 0;

				return gain.SavedValue;
			}
			set
			{
				if (gain == null)
					return;

				// An unchanged value is still sent if an instant value is pending, so the saved
				// value replaces the live fader position in the engine.
				if (!gain.InstantSet && gain.SavedValue == value && AbstractEngine.InstanceStateLoaded)
					return;

				double newValue = CheckPregainAutoSetWithGain(value);
				gain.SavedValue = newValue;

				SetEngineGain(newValue);

				SurfaceManager.Instance.InvokeMethod("SetSourceConfigGainConfirmed", this, Gain.SavedValue);
				FireGainValueChanged(newValue);
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public virtual double GainInstantValue
		{
			get
			{
				if (gain == null)
					return 0;

				return gain.InstantValue;
			}
			set
			{
				if (gain == null)
					return;

				if (gain.InstantSet && gain.InstantValue == value)
					return;

				double newValue = CheckPregainAutoSetWithGain(value);
				gain.InstantValue = newValue;

				SetEngineGain(newValue);

				SurfaceManager.Instance.InvokeMethod("SetSourceConfigGainInstant", this, Gain.InstantValue);
				FireGainValueChanged(newValue);
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public double GainDuckingValue
		{
			get
			{
				return gainDuckingValue;
			}
			set
			{
				if (gainDuckingValue == value)
					return;

				gainDuckingValue = value;

				if (gain != null)
					SetEngineGain(gain.InstantSet ? gain.InstantValue : gain.SavedValue);
			}
		}

		[Browsable(false)]
		[WcfIgnore]
		public RangeValue BalPan
		{
			get { return balPan; }
			set
			{
				if (balPan == value)
					return;

				balPan = value;
				NotifyPropertyChanged("BalPan");
			}
		}

		[JsonIgnore]
		[TypeConverter(typeof(SourceBalPanConverter))]
		[DisplayName("Bal/pan (dB)")]
		[Category("ADV. SETTINGS")]
		public virtual double BalPanValue
		{
			get
			{
				return BalPan.SavedValue;
			}
			set
			{
				if (!balPan.InstantSet && balPan.SavedValue == value && AbstractEngine.InstanceStateLoaded)
					return;

				BalPan.SavedValue = value;

				//UPDATE ENGINE VALUE
				if (AbstractEngine.Instance != null)
					AbstractEngine.Instance.SetSourceBalPan(this, value, value == BalPan.MaxValue || value == BalPan.MinValue);

				SurfaceManager.Instance.InvokeMethod("SetSourceConfigBalPanConfirmed", this, this.BalPan.SavedValue);
				FireBalPanValueChanged(value);
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public double BalPanInstantValue
		{
			get
			{
				return BalPan.InstantValue;
			}
			// AbstractEngine.Instance is dereferenced here without a null check, so the engine
			// must exist before this setter is used.
			set
			{
				if (balPan.InstantSet && balPan.InstantValue == value)
					return;

				BalPan.InstantValue = value;

				//UPDATE ENGINE VALUE
				AbstractEngine.Instance.SetSourceBalPan(this, value, value == BalPan.MaxValue || value == BalPan.MinValue);

				SurfaceManager.Instance.InvokeMethod("SetSourceConfigBalPanInstant", this, this.BalPan.InstantValue);
				FireBalPanValueChanged(value);
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("AUX-1")]
		[Category("ADV. SETTINGS")]
		public virtual OutputMode AUXOutputMode1
		{
			get
			{
				return auxOutputMode1;
			}
			// Raises AUXModeChanged with the bus id "AUX1". AUXOutputMode2 uses "AUX2".
			set
			{
				if (auxOutputMode1 == value && AbstractEngine.InstanceStateLoaded)
					return;

				auxOutputMode1 = value;

				SurfaceManager.Instance.InvokeMethod("SetSourceAux1Mode", this, auxOutputMode1);
				FireAUXModeChanged("AUX1", auxOutputMode1);
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("AUX-2")]
		[Category("ADV. SETTINGS")]
		public virtual OutputMode AUXOutputMode2
		{
			get
			{
				return auxOutputMode2;
			}
			set
			{
				if (auxOutputMode2 == value && AbstractEngine.InstanceStateLoaded)
					return;

				auxOutputMode2 = value;

				SurfaceManager.Instance.InvokeMethod("SetSourceAux2Mode", this, this.auxOutputMode2);
				FireAUXModeChanged("AUX2", auxOutputMode2);
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Button light")]
		[Category("ADV. SETTINGS")]
		public MixerColor ColorButton
		{
			get { return colorButton; }
			// Only the ButtonColorEdit subscribers react to the change. Surfaces are not called
			// from here.
			set
			{
				if (colorButton == value && AbstractEngine.InstanceStateLoaded)
					return;

				colorButton = value;
				NotifyPropertyChanged("ColorButton");
				if (ButtonColorEdit != null)
					ButtonColorEdit();
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Fader bar light")]
		[Category("ADV. SETTINGS")]
		public virtual MixerColor ColorFaderBar
		{
			get { return colorFaderBar; }
			set
			{
				if (colorFaderBar == value && AbstractEngine.InstanceStateLoaded)
					return;

				colorFaderBar = value;
				NotifyPropertyChanged("ColorFaderBar");
				if (FaderColorEdit != null)
					FaderColorEdit();
			}
		}

		[Browsable(false)]
		[WcfIgnore]
		public List<ExternalPlugin> Plugins { get; private set; }

		[Browsable(false)]
		[JsonIgnore]
		public SourceConnectionState ConnectionState
		{
			get { return connectionState; }
			// On a real change it notifies listeners, clears the ducking offset and resends the
			// gain. Going offline therefore sends the muted level, and coming online sends the
			// plain saved gain. The pre-gain meter runs only while the source is online.
			set
			{
				SourceConnectionState newConState = value;

				if (connectionState == newConState)
					return;

				connectionState = newConState;

				if (ConnectionStateChange != null)
					ConnectionStateChange(connectionState);

				//SET DUCKING TO 0
				this.gainDuckingValue = 0;
				SetEngineGain(GainValue);

				VuMeterPreGain.Enable = connectionState == SourceConnectionState.online;
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public bool GPIInstantStatus
		{
			get { return gpiInstantStatus; }
			// On a real change it records the edge time from the monotonic clock. In the base
			// class only the rising edge, false to true, asks for an on/start toggle.
			set
			{
				if (this.gpiInstantStatus == value)
					return;

				gpiInstantStatus = value;

				GPIStatusChange(gpiInstantStatus);

				lastGpiInstantStatusChange = MonotonicClock.UtcNow;
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public GpioState GPIStatus
		{
			get
			{
				if (this.GPIInstantStatus)
					return GpioState.on;
				return GpioState.off;
			}
		}

		[Browsable(false)]
		[JsonIgnore]
		public bool GPOStatus
		{
			get
			{
				return gpoStatus;
			}
			set
			{
				if (gpoStatus == value)
					return;

				gpoStatus = value;
				NotifyPropertyChanged("GPOStatus");
			}
		}

		/// <summary>
		/// May be null. Every EQ operation in this class checks for null first.
		/// </summary>
		[Path("EQ")]
		public virtual OxygenEngine.Model.Eq.EqSettings Eq { get; set; }

		/// <summary>
		/// Stored under the JSON key "Compressor2". The older key "Compressor" maps to
		/// CompressorLegacy, which CopyFrom reads in preference.
		/// </summary>
		[Path("DYN COMP")]
		[JsonProperty("Compressor2")]
		public virtual ICompressorSettings Compressor { get; set; }

		//DO NOT REMOVE: TO HANDEL CONFIGURATION UPDATE
		[JsonProperty("Compressor")]
		[Browsable(false)]
		public CompressorSettings CompressorLegacy { get; set; }

		[Browsable(false)]
		[WcfIgnore]
		[JsonIgnore]
		public VuMeter VuMeterPostGain { get; private set; }

		[Browsable(false)]
		[WcfIgnore]
		[JsonIgnore]
		public VuMeter VuMeterPreGain { get; private set; }

		[TypeConverter(typeof(EnumDescConverter))]
		[Category("ADV. SETTINGS")]
		public virtual PhaseValue Phase
		{
			get
			{
				return phase;
			}
			set
			{
				if (phase == value && AbstractEngine.InstanceStateLoaded)
					return;

				phase = value;

				//UPDATE ENGINE VALUE
				if (AbstractEngine.Instance != null)
					AbstractEngine.Instance.SetSourcePhase(this, value);

				SurfaceManager.Instance.InvokeMethod("SetSourceConfigPhase", this, phase);
			}
		}

		[Path("DUCKING")]
		public virtual DuckingSourceSettings DuckingSettings { get; set; }

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("ON module")]
		public virtual SourceOnModuleMode OnModuleMode { get; set; }

		/// <summary>
		/// Sources compared by ExistsAnotherSourceWithSameName. When null, no duplicate-name check
		/// is made.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public List<Source> AvailableSources { get; set; }

		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public SnapshotContainer SnapShots { get; set; }

		[JsonIgnore]
		[Browsable(false)]
		public long EqSnapshotLoad
		{
			set
			{
				if (Eq == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.EqSnapShots.ContainsKey(snapShotId))
					return;

				Eq.CopyFrom(SnapShots.EqSnapShots[snapShotId].Eq);
				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Snapshot " + SnapShots.EqSnapShots[snapShotId].Name + " loaded");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public long EqSnapshotSave
		{
			set
			{
				if (Eq == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.EqSnapShots.ContainsKey(snapShotId))
					return;

				//REPLACE EQ SETTING WITH NEW-ONE
				SnapShots.EqSnapShots[snapShotId].Eq.CopyFrom(Eq);
				SnapShots.EqSnapShots[snapShotId].Saved = true;
				SnapShots.SaveEqSnapshot(snapShotId);

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Snapshot " + SnapShots.EqSnapShots[snapShotId].Name + " saved");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public long EqSnapshotDelete
		{
			set
			{
				if (Eq == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.EqSnapShots.ContainsKey(snapShotId))
					return;

				SnapShots.DeleteEqSnapshot(snapShotId);

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, string.Format("Snapshot {0} deleted", snapShotId));
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public bool EqSnapshotReset
		{
			set
			{
				if (Eq == null)
					return;

				Eq.ReinitEq();

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Eq defaults loaded");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public long CompressorSnapshotLoad
		{
			set
			{
				if (Compressor == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.CompressorSnapShots.ContainsKey(snapShotId))
					return;

				Compressor.CopyFrom(SnapShots.CompressorSnapShots[snapShotId].Compressor);
				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Snapshot " + SnapShots.CompressorSnapShots[snapShotId].Name + " loaded");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public long CompressorSnapshotSave
		{
			set
			{
				if (Compressor == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.CompressorSnapShots.ContainsKey(snapShotId))
					return;

				//REPLACE COMPRESSOR SETTING WITH NEW-ONE
				SnapShots.CompressorSnapShots[snapShotId].Compressor.CopyFrom(Compressor);
				SnapShots.CompressorSnapShots[snapShotId].Saved = true;
				SnapShots.SaveCompressorSnapshot(snapShotId);

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Snapshot " + SnapShots.CompressorSnapShots[snapShotId].Name + " saved");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public long CompressorSnapshotDelete
		{
			set
			{
				if (Compressor == null)
					return;

				//CHECK IF SNAPSHOT EXISTS
				int snapShotId = (int)value;
				if (!SnapShots.CompressorSnapShots.ContainsKey(snapShotId))
					return;

				SnapShots.DeleteCompressorSnapshot(snapShotId);

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, string.Format("Snapshot {0} deleted", snapShotId));
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public bool CompressorSnapshotReset
		{
			set
			{
				if (Compressor == null)
					return;

				Compressor.ReinitComp();

				EngineLogger.ShowMessageAndAddLog(MessageBoxType.information, "Dyn. comp defaults loaded");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public string EqLoadedSnapshotName
		{
			get
			{
				if (Eq == null)
					return string.Empty;

				ISnapShotContainer snapshot = SnapShots.GetLoadedSnapshot(Eq);

				if (snapshot == null)
					return string.Empty;

				return snapshot.Name;
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public string CompressorLoadedSnapshotName
		{
			get
			{
				if (Compressor == null)
					return string.Empty;

				ISnapShotContainer snapshot = SnapShots.GetLoadedSnapshot(Compressor);

				if (snapshot == null)
					return string.Empty;

				return snapshot.Name;
			}
		}

		[JsonIgnore]
		[WcfIgnore]
		[Browsable(false)]
		public int F1ModeBase
		{
			get
			{
				return f1ModeBase;
			}
		}

		[JsonIgnore]
		[WcfIgnore]
		[Browsable(false)]
		public int F2ModeBase
		{
			get
			{
				return f2ModeBase;
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public bool TbRemoteCommand
		{
			get
			{
				return tbRemoteCommand;
			}
			set
			{
				tbRemoteCommand = !tbRemoteCommand;

				FireTbRequestReceived(tbRemoteCommand);

				NotifyPropertyChanged("TbRemoteCommand");
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public bool OnAirRemoteCommand
		{
			get
			{
				return onAir;
			}
			set
			{
				FireOnStartToggleRequestReceived();
			}
		}

		/// <summary>
		/// Called from the OnAir setter with the new value. Subclasses can override it to add
		/// behaviour.
		/// </summary>
		protected virtual void EvaluateOnairStatusChange(bool onAir)
		{
			SurfaceManager.Instance.InvokeMethod("SetSourceOnairStatus", this, onAir);
			if (OnairStatusChange != null)
				OnairStatusChange(this);
		}

		protected void FireFButtonStatusChange(int buttonIndex, ButtonLedState ledState, FModesButton buttonMode)
		{
			if (FButtonStatusChange != null)
				FButtonStatusChange(buttonIndex, ledState, buttonMode);
		}

		protected void FireOnStartToggleRequestReceived()
		{
			if (OnStartToggleRequestReceived != null)
				OnStartToggleRequestReceived();
		}

		protected void FireAUXModeChanged(string busId, OutputMode mode)
		{
			if (AUXModeChanged != null)
				AUXModeChanged(busId, mode);
		}

		protected void FireTbRequestReceived(bool on)
		{
			if (TalkBackRequestReceived != null)
				TalkBackRequestReceived(this, on);
		}

		/// <summary>
		/// Base behaviour: a rising GPI edge asks for an on-air toggle, and a falling edge does
		/// nothing. Subclasses may handle it differently.
		/// </summary>
		protected virtual void GPIStatusChange(bool status)
		{
			if (!status)
				return;

			FireOnStartToggleRequestReceived();
		}

		protected void FireBalPanValueChanged(double value)
		{
			if (BalPanValueChange != null)
				BalPanValueChange(value);
		}

		protected void FireGainValueChanged(double value)
		{
			if (GainValueChange != null)
				GainValueChange(value);
		}

		/// <summary>
		/// Does nothing without an engine. Online sources get the value plus the ducking offset;
		/// any other state gets the muted level, whatever value is passed.
		/// </summary>
		public void SetEngineGain(double value)
		{
			if (AbstractEngine.Instance == null)
				return;

			if (this.ConnectionState == SourceConnectionState.online)
				AbstractEngine.Instance.SetSourceGain(this, value + gainDuckingValue, false);
			else
				AbstractEngine.Instance.SetSourceGain(this, EngineHelper.MutedBLevel, false);
		}

		protected void RefreshFButtonsStatus()
		{
			RefreshFButtonStatus(1, f1ModeBase);
			RefreshFButtonStatus(2, f2ModeBase);
		}

		/// <summary>
		/// Maps the mode code and the current feature state to an LED. For ducking, idle is off,
		/// master enabled is dim and master active is on, and any other status sends nothing. EQ
		/// and compressor are on when enabled. A missing ducking or EQ object sends no event at
		/// all.
		/// </summary>
		protected virtual void RefreshFButtonStatus(int buttonIndex, int fMode)
		{
			if (fMode == 0) //DISABLED
				FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.none);
			else if (fMode == 10) //DUCKING
			{
				if (DuckingSettings == null)
					return;

				DuckingStatus duckingStatus = DuckingSettings.Status;
				if (duckingStatus == DuckingStatus.idle)
					FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.ducking);
				else if (duckingStatus == DuckingStatus.ducking_master_enable)
					FireFButtonStatusChange(buttonIndex, ButtonLedState.on_dim, FModesButton.ducking);
				else if (duckingStatus == DuckingStatus.ducking_master_active)
					FireFButtonStatusChange(buttonIndex, ButtonLedState.on, FModesButton.ducking);
			}
			else if (fMode == 11) //EQ
			{
				if (this.Eq == null)
					return;

				if (this.Eq.Enable)
					FireFButtonStatusChange(buttonIndex, ButtonLedState.on, FModesButton.eq);
				else
					FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.eq);
			}
			else if (fMode == 17) //COMP
			{
				// Only CompressorSettings3kPlus has an enable flag read here. Other compressor
				// types always show the button as off.
				CompressorSettings3kPlus comp = this.Compressor as CompressorSettings3kPlus;
				if (comp != null && comp.Compressor != null && comp.Compressor.Enable)
					FireFButtonStatusChange(buttonIndex, ButtonLedState.on, FModesButton.comp);
				else
					FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.comp);
			}
			else
				FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.none);
		}

		/// <summary>
		/// When enabled, clears ducking and re-applies gain, EQ, compressor and expander, since the
		/// engine may not hold them. Phase is sent as none while disabled. Engines implementing
		/// IOxygen3500Engine also get the enable flag.
		/// </summary>
		protected virtual void SetEngineEnable(bool enable)
		{
			if (enabled)
			{
				this.gainDuckingValue = 0;
				SetEngineGain(GainValue);
				ApplyEq();
				ApplyCompressor();
				ApplyExpander();
			}

			if (AbstractEngine.Instance != null)
				AbstractEngine.Instance.SetSourcePhase(this, enabled ? Phase : PhaseValue.none);

			IOxygen3500Engine engine = AbstractEngine.Instance as IOxygen3500Engine;

			if (engine != null)
				engine.SetEntityEnabled(this, enable);
		}

		/// <summary>
		/// Ducking mode toggles only when the master mode is on_f1. Any status other than idle,
		/// including master active, returns to idle. EQ and 3kPlus compressor modes flip their
		/// enable flag, and the resulting LED update comes from their own change handling.
		/// </summary>
		protected virtual void FButtonPress(int fMode)
		{
			if (fMode == 10) //DUCKING
			{
				if (DuckingSettings == null)
					return;

				if (DuckingSettings.MasterMode != DuckingMasterModeValue.on_f1)
					return;

				if (DuckingSettings.Status == DuckingStatus.idle)
					DuckingSettings.Status = DuckingStatus.ducking_master_enable;
				else
					DuckingSettings.Status = DuckingStatus.idle;
			}
			else if (fMode == 11) //EQ
			{
				if (this.Eq == null)
					return;

				this.Eq.Enable = !this.Eq.Enable;
			}
			else if (fMode == 17) //COMP
			{
				CompressorSettings3kPlus comp = this.Compressor as CompressorSettings3kPlus;
				if (comp != null)
				{
					if (comp.Compressor == null)
						return;

					comp.Compressor.Enable = !comp.Compressor.Enable;
				}
			}
		}

		protected virtual void FButtonRelease(int fMode)
		{
		}

		/// <summary>
		/// Hook that lets subclasses adjust a requested gain before it is stored and sent. The base
		/// class returns it unchanged.
		/// </summary>
		protected virtual double CheckPregainAutoSetWithGain(double gainValue)
		{
			return gainValue;
		}

		/// <summary>
		/// Either pre-gain channel at or above clippingLevel counts as clipping. The
		/// non-short-circuit OR still evaluates the state comparison when forceRefresh is set. The
		/// state is sent only on a change or forced refresh, to the given surface, or through the
		/// overload without a surface when none is given.
		/// </summary>
		private void VuMeter_VuMeterLevelChange(VuMeter sender, ISurface surface, double valueL, double valueR, bool forceRefresh)
		{
			bool newClipping = this.VuMeterPreGain.LevelL >= clippingLevel || this.VuMeterPreGain.LevelR >= clippingLevel;
			if ((clipping != newClipping) | forceRefresh)
			{
				clipping = newClipping;
				if (surface == null)
					SurfaceManager.Instance.InvokeMethod("SetVumeterClipping", new object[] { this, clipping });
				else
					SurfaceManager.Instance.InvokeMethod(surface, "SetVumeterClipping", new object[] { this, clipping });
			}
		}

		private void DuckingSettings_DuckingStatusChanged(DuckingStatus status)
		{
			RefreshFButtonsStatus();
		}

		/// <summary>
		/// Case-insensitive match of the DisplayName of other sources, excluding this one. Example:
		/// "mic1" clashes with a source shown as "MIC1". Empty values never clash, so clearing a
		/// name is always allowed.
		/// </summary>
		private bool ExistsAnotherSourceWithSameName(string value)
		{
			if (string.IsNullOrEmpty(value))
				return false;

			if (this.AvailableSources == null)
				return false;

			//IDENTIFY IF ANOTHER SOURCE HAS THE SAME NAME
			return this.AvailableSources.Any((x) => x.DisplayName.ToUpper().Equals(value.ToUpper()) && x != this);
		}

		public delegate void EqEditDelegate(bool enable);
		public delegate void ConnectionStateChangeDelegate(SourceConnectionState state);
		public delegate void F1StatusChangeDelegate(int buttonIndex, ButtonLedState state, FModesButton buttonMode);
		/// <summary>
		/// Also used for GainValueChange, so despite the parameter name it carries gain values too.
		/// </summary>
		public delegate void ValueChangeDelegate(double balPanValue);
		public delegate void SourceRequestDelegate();
		public delegate void SourceStartRequestDelegate(bool on, bool sentByGPI);
		public delegate void AuxModeChangedDelegate(string busId, OutputMode mode);
		public delegate void TalkBackRequestReceivedDelegate(Source sender, bool on);
		public delegate void SourceOnairStatusDelegate(Source sender);
	}
}
