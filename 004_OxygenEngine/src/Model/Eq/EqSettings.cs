/*
 * Holds an equalizer for its parent mixer entity: seven filter sections (low cut, five peak or
 * shelving bands, high cut), an on state and a lock mode. InitEq builds the sections and also
 * registers them in BandSettings under their property names, and copying and comparing pair
 * sections by those names. Every change of the on state goes through SetEqEnable, which notifies a
 * Source parent, sets the surface LED and asks the parent to apply the EQ. EqMode locked_off and
 * locked_on force that state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenProxy;

namespace OxygenEngine.Model.Eq
{
	public class EqSettings : AbstractMixerEntity
	{
		#region members
		/// <summary>
		/// May be null, as with the parameterless constructor; SetEqEnable checks it before each
		/// notification.
		/// </summary>
		private IEqualizableMixerEntity parent;
		private bool enable;
		private EqMode eqMode;
		#endregion

		#region properties
		[Browsable(false)]
		public bool Enable
		{
			get
			{
				return this.enable;
			}

			// An unchanged value is skipped only once the engine state is loaded; before that,
			// repeating the same value still runs SetEqEnable and its notifications.
			set
			{
				//bug #3610 EQ in MODE2 exits when a parallel procedure has equ.icon LED ON
				if (this.enable == value && AbstractEngine.InstanceStateLoaded)
					return;

				// Writes are dropped unless EqMode's underlying value is 0; locked_off and
				// locked_on set the state through EvaluateEqMode instead.
				if ((ulong)this.EqMode != 0)
					return;

				this.SetEqEnable(value);
			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Mode")]
		public EqMode EqMode
		{
			get
			{
				return this.eqMode;
			}

			set
			{
				// Setting the same mode does nothing. A new mode is stored first so that
				// EvaluateEqMode reads it.
				if (this.eqMode == value)
					return;
				this.eqMode = value;
				this.EvaluateEqMode();
			}
		}

		/// <summary>
		/// Keyed by band property name; JsonIgnore keeps it out of serialization, and the same
		/// objects are also reachable through the band properties.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		public Dictionary<string, IEqBiQuadSettings> BandSettings
		{
			get;
			set;
		}

		[Path("LOW CUT")]
		public EqCutSettings LowCutFilter
		{
			get;
			private set;
		}

		[Path("BASS")]
		public EqPeakSettings BassBand
		{
			get;
			private set;
		}

		[Path("BASS MID")]
		public EqPeakSettings BassMidBand
		{
			get;
			private set;
		}

		[Path("MID")]
		public EqPeakSettings MidBand
		{
			get;
			private set;
		}

		[Path("MID HIGH")]
		public EqPeakSettings MidHighBand
		{
			get;
			private set;
		}

		[Path("HIGH")]
		public EqPeakSettings HighBand
		{
			get;
			private set;
		}

		[Path("HIGH CUT")]
		public EqCutSettings HighCutFilter
		{
			get;
			private set;
		}

		#endregion

		#region constructors

		/// <summary>
		/// Without a parent the bands get a null parent, and SetEqEnable only updates the LED.
		/// </summary>
		public EqSettings() : this(null)
		{ }

		public EqSettings(IEqualizableMixerEntity parent)
		{
			this.parent = parent;
			this.InitEq();
		}
		#endregion

		/// <summary>
		/// InitEq rebuilds every band with defaults and resets the mode to unlocked but leaves the
		/// enable field; re-applying that field then refreshes the LED and the parent.
		/// </summary>
		public void ReinitEq()
		{
			this.InitEq();
			this.SetEqEnable(this.enable);
		}

		public void CopyFrom(EqSettings eq)
		{
			if (eq == null)
				return;
			// Sections missing from the source keep their current settings.
			foreach (var entry in this.BandSettings)
			{
				if (!eq.BandSettings.ContainsKey(entry.Key))
					continue;
				entry.Value.CopyFrom(eq.BandSettings[entry.Key]);
			}
			// Mode is copied before Enable, so Enable is written under the copied mode. A non-zero
			// mode drops the write, while a newly set locked_off or locked_on forces the state.
			this.EqMode = eq.EqMode;
			this.Enable = eq.Enable;
		}

		public bool CompareTo(EqSettings eq)
		{
			return this.CompareTo(eq, true);
		}

		public bool CompareTo(EqSettings eq, bool checkEnable)
		{
			if (eq == null)
				return false;
			// Sections absent from eq are skipped rather than counted as differences.
			foreach (var entry in this.BandSettings)
			{
				IEqBiQuadSettings current;
				if (!eq.BandSettings.TryGetValue(entry.Key, out current))
					continue;
				if (!entry.Value.CompareTo(current))
					return false;
			}
			if (this.EqMode != eq.EqMode)
				return false;
			// With checkEnable false, only bands and mode are compared.
			if (checkEnable && this.Enable != eq.Enable)
				return false;
			return true;
		}

		public void Refresh(ISurface surface)
		{
			// Redraws the graph, then the LED, then each band. BandSettings has a public setter
			// and may have been set to null.
			SurfaceManager.Instance.InvokeMethod(surface, "RefreshEqGraph", new object[] { this, this.parent });
			this.RefreshButtonColors(surface);
			if (this.BandSettings == null)
				return;
			foreach (var keyValuePair in this.BandSettings)
				keyValuePair.Value.Refresh(surface);
		}

		public void RefreshButtonColors(ISurface surface)
		{
			SurfaceManager.Instance.InvokeMethod(surface, "SetEqEnableLed", new object[] { this, this.Enable });
		}

		#region private methods
		private void EvaluateEqMode()
		{
			// Unlocked and any other mode leave the current state untouched.
			if (this.EqMode == EqMode.locked_off)
				this.SetEqEnable(false);
			else if (this.EqMode == EqMode.locked_on)
				this.SetEqEnable(true);
		}

		private void SetEqEnable(bool eqEnable)
		{
			// The field is set before any notification, so handlers that read Enable see the new
			// state.
			this.enable = eqEnable;

			if (this.parent != null)
			{
				if (this.parent is Sources.Source)
					(this.parent as Sources.Source).FireEqEvent(this.enable);
			}

			SurfaceManager.Instance.InvokeMethod("SetEqEnableLed", new object[] { this, this.enable });
			// ApplyEq runs last, after the event and the LED update.
			if (this.parent != null)
				this.parent.ApplyEq();
		}

		private void InitEq()
		{
			// Writes the field directly, so neither EvaluateEqMode nor the enable logic runs
			// during init.
			this.eqMode = EqMode.unlocked;
			this.BandSettings = new Dictionary<string, IEqBiQuadSettings>();

			this.LowCutFilter = new EqCutSettings(this.parent)
			{
				Name = nameof(this.LowCutFilter),
				EnableMode = EqCutEnableMode.off,
				Frequency = EqFreqValue.hz80,
				BandPassMode = EqBandPassMode.highPass
			};

			// BassBand and HighBand are EqPeakBandPassSettings set up as shelving sections; the
			// other three peak bands get only a name and a frequency.
			this.BassBand = new EqPeakBandPassSettings(this.parent)
			{
				Name = nameof(this.BassBand),
				Frequency = EqFreqValue.hz100,
				Mode = EqBiquadMode.shelving,
				BandPassMode = EqBandPassMode.lowPass
			};

			this.BassMidBand = new EqPeakSettings(this.parent)
			{
				Name = nameof(this.BassMidBand),
				Frequency = EqFreqValue.hz500
			};

			this.MidBand = new EqPeakSettings(this.parent)
			{
				Name = nameof(this.MidBand),
				Frequency = EqFreqValue.khz1
			};

			this.MidHighBand = new EqPeakSettings(this.parent)
			{
				Name = nameof(this.MidHighBand),
				Frequency = EqFreqValue.khz5
			};

			this.HighBand = new EqPeakBandPassSettings(this.parent)
			{
				Name = nameof(this.HighBand),
				Frequency = EqFreqValue.khz10,
				Mode = EqBiquadMode.shelving,
				BandPassMode = EqBandPassMode.highPass
			};

			this.HighCutFilter = new EqCutSettings(this.parent)
			{
				Name = nameof(this.HighCutFilter),
				EnableMode = EqCutEnableMode.off,
				Frequency = EqFreqValue.khz16,
				BandPassMode = EqBandPassMode.lowPass
			};

			// Keys repeat the names given to each section; Dictionary.Add throws on a repeated
			// key, and each name appears once here.
			this.BandSettings.Add(nameof(this.LowCutFilter), this.LowCutFilter);
			this.BandSettings.Add(nameof(this.BassBand), this.BassBand);
			this.BandSettings.Add(nameof(this.BassMidBand), this.BassMidBand);
			this.BandSettings.Add(nameof(this.MidBand), this.MidBand);
			this.BandSettings.Add(nameof(this.MidHighBand), this.MidHighBand);
			this.BandSettings.Add(nameof(this.HighBand), this.HighBand);
			this.BandSettings.Add(nameof(this.HighCutFilter), this.HighCutFilter);
		}
		#endregion
	}
}
