/*
 * Models a microphone automix source whose settings are pushed to the running engine whenever they
 * change. Sixteen enable flags map by position onto the input list given to the constructor: ten
 * mic slots, then six DanteMono slots. Each flag change records the flag in AutomixEnabledMics and
 * goes through RefreshAutomixSource. Each of the nine RangeValue parameters has a saved and an
 * instant wrapper, and their setters call the expander, final-compressor or autogain Refresh
 * helper, which reach AbstractEngine.Instance only when it implements IAutomixEngine. CopyFrom and
 * CompareTo cover the flags, the saved values, the autogain speed and both automix F modes.
 */
using Newtonsoft.Json;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenUpdater;
using System.Collections.Generic;
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
	/// <summary>
	/// Extends SourceMicMono with automix state; the inherited mono-mic settings are handled by the
	/// base calls at the start of CopyFrom and CompareTo, before the automix part.
	/// </summary>
	public class SourceMicAutoMix : SourceMicMono
	{
		/// <summary>
		/// Backing fields for the sixteen enable flags. mic1 to mic10 pair with automixList indexes
		/// 0 to 9, and danteMono1 to danteMono6 pair with indexes 10 to 15, so DanteMono3Enable,
		/// for example, drives automixList[12].
		/// </summary>
		private bool mic1Enable = false;
		private bool mic2Enable = false;
		private bool mic3Enable = false;
		private bool mic4Enable = false;
		private bool mic5Enable = false;
		private bool mic6Enable = false;
		private bool mic7Enable = false;
		private bool mic8Enable = false;
		private bool mic9Enable = false;
		private bool mic10Enable = false;
		private bool danteMono1Enable = false;
		private bool danteMono2Enable = false;
		private bool danteMono3Enable = false;
		private bool danteMono4Enable = false;
		private bool danteMono5Enable = false;
		private bool danteMono6Enable = false;

		/// <summary>
		/// Inputs supplied by the constructor, where position alone gives each flag its input. A
		/// list shorter than sixteen leaves the higher flags stored but never pushed to an input or
		/// the engine.
		/// </summary>
		private List<ISourceAutoMixInput> automixList;
		/// <summary>
		/// Automix F-button modes. The constructor writes ducking and none straight to these
		/// fields, bypassing the property setters, so RefreshFButtonStatus does not run at
		/// construction.
		/// </summary>
		private F1ModesAutomix f1ModeAutomix;
		private F1ModesAutomix f2ModeAutomix;
		/// <summary>
		/// Autogain speed, normal by default, forwarded through RefreshAutomixAutogain when set via
		/// AutogainSpeed.
		/// </summary>
		private OxygenProtocolAutogainSpeed autogainSpeed;


		/// <summary>
		/// Last enable state written for each input, keyed by the input object. An entry appears
		/// only when a flag setter reaches an index that exists in automixList, later writes
		/// overwrite it through the indexer, and this class never removes entries. Only this class
		/// can replace the dictionary.
		/// </summary>
		[WcfIgnore]
		[JsonIgnore]
		[Browsable(false)]
		public Dictionary<ISourceAutoMixInput, bool> AutomixEnabledMics { get; private set; } = new Dictionary<ISourceAutoMixInput, bool>();
		/// <summary>
		/// Builds the source with default parameters. Each RangeValue created here sets that
		/// parameter's range, step and matching saved and instant start values. None of the Refresh
		/// helpers is called during construction.
		/// </summary>
		public SourceMicAutoMix(string name,List<ISourceAutoMixInput>  automixList) : base(name)
		{
			// The automixList reference is stored as given, with no copy and no null check; the
			// flag setters test it for null before use.
			SubCategory = "MIC AUTOMIX";
			this.automixList = automixList;
			// Idle mic attenuation runs from 0 to 12 in steps of 1, starts at 6 and feeds the
			// expander, as do the two attenuation speeds below (1 to 10, default 5).
			MicOffAtt = new RangeValue()
			{
				MinValue = 0,
				MaxValue = 12,
				Step = 1,
				SavedValue = 6,
				InstantValue = 6
			};

			AttAttackSpeed = new RangeValue()
			{
				MinValue = 1,
				MaxValue = 10,
				Step = 1,
				SavedValue = 5,
				InstantValue = 5
			};

			AttRelSpeed = new RangeValue()
			{
				MinValue = 1,
				MaxValue = 10,
				Step = 1,
				SavedValue = 5,
				InstantValue = 5
			};

			// Compression threshold runs from -12 to 6 in steps of 0.1, which gives (6 - (-12)) /
			// 0.1 = 180 steps and 181 positions, starting at 0. It is the only parameter that
			// feeds both the final compressor and autogain.
			CompThreshold = new RangeValue()
			{
				MinValue = -12,
				MaxValue = 6,
				Step = 0.1,
				SavedValue = 0,
				InstantValue = 0
			};

			// Autogain limits: by default up to 12 of a possible 18 gain and up to 15 of 18
			// attenuation, both in whole steps.
			AutogainMaxGain = new RangeValue()
			{
				MinValue = 0,
				MaxValue = 18,
				Step = 1,
				SavedValue = 12,
				InstantValue = 12
			};

			AutogainMaxAttenuation = new RangeValue()
			{
				MinValue = 0,
				MaxValue = 18,
				Step = 1,
				SavedValue = 15,
				InstantValue = 15
			};

			// Compression ratio runs from 1 to 5 in steps of 0.1 with a default of 2. The
			// compressor attack and release speeds that follow use the same 1 to 10, default 5
			// scale as the attenuation speeds.
			CompRatio = new RangeValue()
			{
				MinValue = 1,
				MaxValue = 5,
				Step = 0.1,
				SavedValue = 2,
				InstantValue = 2
			};

			CompAttackSpeed = new RangeValue()
			{
				MinValue = 1,
				MaxValue = 10,
				Step = 1,
				SavedValue = 5,
				InstantValue = 5
			};

			CompReleaseSpeed = new RangeValue()
			{
				MinValue = 1,
				MaxValue = 10,
				Step = 1,
				SavedValue = 5,
				InstantValue = 5
			};

			// Written straight to the fields, so the inherited f1ModeBase and f2ModeBase are not
			// updated here.
			f1ModeAutomix = F1ModesAutomix.ducking;
			f2ModeAutomix = F1ModesAutomix.none;
			autogainSpeed = OxygenProtocolAutogainSpeed.normal;
		}

		/// <summary>
		/// Copies another source's settings into this one. The base part is copied for any Source,
		/// and the automix part only when the source is a SourceMicAutoMix. Flags, AutogainSpeed
		/// and the F modes go through their setters and may push changes one at a time. The nine
		/// parameters write SavedValue directly, bypassing their Value setters, and are pushed
		/// together by the three Refresh calls at the end. Instant values are not copied.
		/// </summary>
		public override void CopyFrom(Source source)
		{
			base.CopyFrom(source);

			SourceMicAutoMix s = source as SourceMicAutoMix;
			// A plain Source stops here after the base copy, and the automix settings stay as they
			// were.
			if (s == null) return;

			// Each flag setter can run SetAutomixSource plus an autogain and an expander refresh
			// for its own input, so copying sixteen changed flags can mean up to sixteen rounds of
			// engine calls.
			Mic1Enable = s.Mic1Enable;
			Mic2Enable = s.Mic2Enable;
			Mic3Enable = s.Mic3Enable;
			Mic4Enable = s.Mic4Enable;
			Mic5Enable = s.Mic5Enable;
			Mic6Enable = s.Mic6Enable;
			Mic7Enable = s.Mic7Enable;
			Mic8Enable = s.Mic8Enable;
			Mic9Enable = s.Mic9Enable;
			Mic10Enable = s.Mic10Enable;

			DanteMono1Enable = s.DanteMono1Enable;
			DanteMono2Enable = s.DanteMono2Enable;
			DanteMono3Enable = s.DanteMono3Enable;
			DanteMono4Enable = s.DanteMono4Enable;
			DanteMono5Enable = s.DanteMono5Enable;
			DanteMono6Enable = s.DanteMono6Enable;

			// Reads the source's saved value through its wrapper, which yields 0 when the source's
			// RangeValue is null.
			MicOffAtt.SavedValue = s.MicOffAttValue;


			AttAttackSpeed.SavedValue = s.AttAttackSpeedValue;
			AttRelSpeed.SavedValue = s.AttRelSpeedValue;
			CompRatio.SavedValue = s.CompRatioValue;
			CompThreshold.SavedValue = s.CompThresholdValue;

			// Goes through the setter, so autogain is refreshed here if the speed differs or state
			// is not yet loaded, and once more by the call below.
			AutogainSpeed = s.AutogainSpeed;
			AutogainMaxGain.SavedValue = s.AutogainMaxGainValue;
			AutogainMaxAttenuation.SavedValue = s.AutogainMaxAttenuationValue;

			CompAttackSpeed.SavedValue = s.CompAttackSpeedValue;
			CompReleaseSpeed.SavedValue = s.CompReleaseSpeedValue;

			// The setters update the base F-mode ints and refresh the F button status only when
			// the mode actually changes.
			F1ModeAutomix = s.F1ModeAutomix;
			F2ModeAutomix = s.F2ModeAutomix;

			// These three calls push every directly written SavedValue to the engine; without them
			// the engine would keep the old parameters until some other setter ran.
			RefreshAutomixExpander();
			RefreshAutomixFinalCompressor();
			RefreshAutomixAutogain();
		}

		/// <summary>
		/// Returns true only when src is a SourceMicAutoMix, the base comparison agrees, and every
		/// enable flag, saved parameter value, the autogain speed and both automix F modes match.
		/// Doubles are compared with ==, so they must be exactly equal: 0.1 and 0.1000000001
		/// differ. Instant values and AutomixEnabledMics are not compared.
		/// </summary>
		public override bool CompareTo(Source src)
		{
			if (src == null) return false;
			SourceMicAutoMix s = src as SourceMicAutoMix;
			if (s == null) return false;

			SourceMicAutoMix p = src as SourceMicAutoMix;
			if (p == null) return false;

			if (!base.CompareTo(s)) return false;
			if (!(Mic1Enable == s.Mic1Enable)) return false;
			if (!(Mic2Enable == s.Mic2Enable)) return false;
			if (!(Mic3Enable == s.Mic3Enable)) return false;
			if (!(Mic4Enable == s.Mic4Enable)) return false;
			if (!(Mic5Enable == s.Mic5Enable)) return false;
			if (!(Mic6Enable == s.Mic6Enable)) return false;
			if (!(Mic7Enable == s.Mic7Enable)) return false;
			if (!(Mic8Enable == s.Mic8Enable)) return false;
			if (!(Mic9Enable == s.Mic9Enable)) return false;
			if (!(Mic10Enable == s.Mic10Enable)) return false;

			if (!(DanteMono1Enable == s.DanteMono1Enable)) return false;
			if (!(DanteMono2Enable == s.DanteMono2Enable)) return false;
			if (!(DanteMono3Enable == s.DanteMono3Enable)) return false;
			if (!(DanteMono4Enable == s.DanteMono4Enable)) return false;
			if (!(DanteMono5Enable == s.DanteMono5Enable)) return false;
			if (!(DanteMono6Enable == s.DanteMono6Enable)) return false;


			if (!(MicOffAttValue == s.MicOffAttValue)) return false;


			if (!(AttAttackSpeedValue == s.AttAttackSpeedValue)) return false;
			if (!(AttRelSpeedValue == s.AttRelSpeedValue)) return false;
			if (!(CompRatioValue == s.CompRatioValue)) return false;
			if (!(CompThresholdValue == s.CompThresholdValue)) return false;

			// Values read through the wrappers come back as 0 for a null RangeValue, so two
			// sources that both lack a parameter compare equal on it.
			if (!(AutogainSpeed == s.AutogainSpeed)) return false;
			if (!(AutogainMaxGainValue == s.AutogainMaxGainValue)) return false;
			if (!(AutogainMaxAttenuationValue == s.AutogainMaxAttenuationValue)) return false;

			if (!(CompAttackSpeedValue == s.CompAttackSpeedValue)) return false;
			if (!(CompReleaseSpeedValue == s.CompReleaseSpeedValue)) return false;

			if (!(F1ModeAutomix == s.F1ModeAutomix)) return false;
			if (!(F2ModeAutomix == s.F2ModeAutomix)) return false;

			return true;
		}

		public override double GainValue {
			get => base.GainValue;
			set => base.GainValue = value;
		}
		/// <summary>
		/// Eq, TbMic and the base F1Mode and F2Mode are overridden only to add JsonIgnore,
		/// Browsable(false) and WcfIgnore. This hides them from Newtonsoft.Json and the property
		/// grid, while get and set still pass straight to the base.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public override OxygenEngine.Model.Eq.EqSettings Eq {
			get => base.Eq;
			set => base.Eq = value;
		}

		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public override MicTBModeValue TbMic {
			get => base.TbMic;
			set => base.TbMic = value;
		}


		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public override F1ModesMicMono F1Mode {
			get => base.F1Mode;
			set => base.F1Mode = value;
		}

		[JsonIgnore]
		[Browsable(false)]
		[WcfIgnore]
		public override F1ModesMicMono F2Mode {
			get => base.F2Mode;
			set => base.F2Mode = value;
		}

		/// <summary>
		/// Automix F1 mode, shown under ADV. SETTINGS in place of the hidden base F1Mode. Setting
		/// it stores the enum, writes its integer value into the inherited f1ModeBase field and
		/// calls RefreshFButtonStatus for button 1.
		/// </summary>
		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("F1 mode")]
		[Category("ADV. SETTINGS")]

		public F1ModesAutomix F1ModeAutomix
		{
			get
			{
				return f1ModeAutomix;
			}
			set
			{
				// Unlike the flag setters, this check ignores InstanceStateLoaded, so assigning
				// the current mode again never refreshes the button.
				if (f1ModeAutomix == value) return;

				f1ModeAutomix = value;
				// The cast keeps the base int in step with the automix enum, and that int is what
				// RefreshFButtonStatus receives.
				f1ModeBase = (int)f1ModeAutomix;

				RefreshFButtonStatus(1, f1ModeBase);

			}
		}

		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("F2 mode")]
		[Category("ADV. SETTINGS")]
		public F1ModesAutomix F2ModeAutomix
		{
			get
			{
				return f2ModeAutomix;
			}
			set
			{
				// Same steps as F1ModeAutomix, applied to button 2 and f2ModeBase.
				if (f2ModeAutomix == value) return;

				f2ModeAutomix = value;
				f2ModeBase = (int)f2ModeAutomix;

				RefreshFButtonStatus(2, f2ModeBase);

			}
		}


		/// <summary>
		/// Returns the constructor's list object itself, typed as IEnumerable, and is hidden from
		/// JSON and the property grid.
		/// </summary>
		[WcfIgnore]
		[JsonIgnore]
		[Browsable(false)]
		public IEnumerable<ISourceAutoMixInput> AutomixList
		{
			get
			{
				return automixList;
			}
		}

		/// <summary>
		/// The flags carry no JsonIgnore, so Newtonsoft.Json serializes each one by name, unlike
		/// the AutomixEnabledMics dictionary built from them.
		/// </summary>
		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 1 Enable")]
		public bool Mic1Enable
		{
			get
			{
				return mic1Enable;
			}
			set
			{
				// An equal value is skipped only once AbstractEngine.InstanceStateLoaded is true.
				// Before that, every assignment is stored and pushed, even false over false, so
				// loading state resends all flags.
				if (mic1Enable == value && AbstractEngine.InstanceStateLoaded) return;

				mic1Enable = value;

				// With no inputs the flag is still kept, so it counts in CopyFrom and CompareTo
				// but reaches no input or engine. Mic2Enable to DanteMono6Enable use Count <=
				// index, which is the same bound.
				if (automixList == null || automixList.Count == 0) return;

				// Recorded before RefreshAutomixSource, so the dictionary already holds the new
				// state while the refresh runs.
				AutomixEnabledMics[automixList[0]] = value;
				RefreshAutomixSource(automixList[0], value);
			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 2 Enable")]
		public bool Mic2Enable
		{
			get
			{
				return mic2Enable;
			}
			set
			{
				if (mic2Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic2Enable = value;
				if (automixList == null || automixList.Count <= 1) return;
				AutomixEnabledMics[automixList[1]] = value;

				RefreshAutomixSource(automixList[1], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 3 Enable")]
		public bool Mic3Enable
		{
			get
			{
				return mic3Enable;
			}
			set
			{
				if (mic3Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic3Enable = value;
				if (automixList == null || automixList.Count <= 2) return;
				AutomixEnabledMics[automixList[2]] = value;

				RefreshAutomixSource(automixList[2], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 4 Enable")]
		public bool Mic4Enable
		{
			get
			{
				return mic4Enable;
			}
			set
			{
				if (mic4Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic4Enable = value;
				if (automixList == null || automixList.Count <= 3) return;
				AutomixEnabledMics[automixList[3]] = value;
				RefreshAutomixSource(automixList[3], value);
			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 5 Enable")]
		public bool Mic5Enable
		{
			get
			{
				return mic5Enable;
			}
			set
			{
				if (mic5Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic5Enable = value;
				if (automixList == null || automixList.Count <= 4) return;
				AutomixEnabledMics[automixList[4]] = value;
				RefreshAutomixSource(automixList[4], value);

			}

		}

		/// <summary>
		/// Mic6Enable to Mic10Enable and the six DanteMono flags carry OxygenIgnore for two Product
		/// values; Mic1Enable to Mic5Enable do not.
		/// </summary>
		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 6 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool Mic6Enable
		{
			get
			{
				return mic6Enable;
			}
			set
			{
				if (mic6Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic6Enable = value;
				if (automixList == null || automixList.Count <= 5) return;
				AutomixEnabledMics[automixList[5]] = value;
				RefreshAutomixSource(automixList[5], value);
			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 7 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool Mic7Enable
		{
			get
			{
				return mic7Enable;
			}
			set
			{
				if (mic7Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic7Enable = value;
				if (automixList == null || automixList.Count <= 6) return;
				AutomixEnabledMics[automixList[6]] = value;
				RefreshAutomixSource(automixList[6], value);

			}
		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 8 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool Mic8Enable
		{
			get
			{
				return mic8Enable;
			}
			set
			{
				if (mic8Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic8Enable = value;
				if (automixList == null || automixList.Count <= 7) return;
				AutomixEnabledMics[automixList[7]] = value;
				RefreshAutomixSource(automixList[7], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 9 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool Mic9Enable
		{
			get
			{
				return mic9Enable;
			}
			set
			{
				if (mic9Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic9Enable = value;
				if (automixList == null || automixList.Count <= 8) return;
				AutomixEnabledMics[automixList[8]] = value;
				RefreshAutomixSource(automixList[8], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("MIC 10 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool Mic10Enable
		{
			get
			{
				return mic10Enable;
			}
			set
			{
				if (mic10Enable == value && AbstractEngine.InstanceStateLoaded) return;
				mic10Enable = value;
				if (automixList == null || automixList.Count <= 9) return;
				AutomixEnabledMics[automixList[9]] = value;
				RefreshAutomixSource(automixList[9], value);

			}

		}

		/// <summary>
		/// The DanteMono flags continue the index sequence after the ten mics, so DanteMono1Enable
		/// uses index 10 and needs at least eleven inputs.
		/// </summary>
		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 1 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono1Enable
		{
			get
			{
				return danteMono1Enable;
			}
			set
			{
				if (danteMono1Enable == value && AbstractEngine.InstanceStateLoaded) return;

				danteMono1Enable = value;
				if (automixList == null || automixList.Count <= 10) return;

				AutomixEnabledMics[automixList[10]] = value;
				RefreshAutomixSource(automixList[10], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 2 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono2Enable
		{
			get
			{
				return danteMono2Enable;
			}
			set
			{
				if (danteMono2Enable == value && AbstractEngine.InstanceStateLoaded) return;
				danteMono2Enable = value;
				if (automixList == null || automixList.Count <= 11) return;
				AutomixEnabledMics[automixList[11]] = value;
				RefreshAutomixSource(automixList[11], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 3 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono3Enable
		{
			get
			{
				return danteMono3Enable;
			}
			set
			{
				if (danteMono3Enable == value && AbstractEngine.InstanceStateLoaded) return;

				danteMono3Enable = value;
				if (automixList == null || automixList.Count <= 12) return;
				AutomixEnabledMics[automixList[12]] = value;
				RefreshAutomixSource(automixList[12], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 4 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono4Enable
		{
			get
			{
				return danteMono4Enable;
			}
			set
			{
				if (danteMono4Enable == value && AbstractEngine.InstanceStateLoaded) return;

				danteMono4Enable = value;
				if (automixList == null || automixList.Count <= 13) return;

				AutomixEnabledMics[automixList[13]] = value;
				RefreshAutomixSource(automixList[13], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 5 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono5Enable
		{
			get
			{
				return danteMono5Enable;
			}
			set
			{
				if (danteMono5Enable == value && AbstractEngine.InstanceStateLoaded) return;

				danteMono5Enable = value;
				if (automixList == null || automixList.Count <= 14) return;
				AutomixEnabledMics[automixList[14]] = value;
				RefreshAutomixSource(automixList[14], value);

			}

		}

		[Category("AUTOMIX SETTINGS")]
		[DisplayName("DANTE MONO 6 Enable")]
		[OxygenIgnore(Product.PocketMicHS)]
		[OxygenIgnore(Product.Rotor)]

		public bool DanteMono6Enable
		{
			get
			{
				return danteMono6Enable;
			}
			set
			{
				if (danteMono6Enable == value && AbstractEngine.InstanceStateLoaded) return;

				danteMono6Enable = value;
				if (automixList == null || automixList.Count <= 15) return;
				AutomixEnabledMics[automixList[15]] = value;
				RefreshAutomixSource(automixList[15], value);

			}


		}


		/// <summary>
		/// Holds both the saved and the instant idle attenuation. The RangeValue has no JsonIgnore,
		/// so it is what JSON stores, while the double wrappers below are ignored by JSON.
		/// </summary>
		[WcfIgnore]
		[Browsable(false)]
		public RangeValue MicOffAtt { get; set; }

		/// <summary>
		/// Saved idle attenuation. The getter yields 0 and the setter does nothing when MicOffAtt
		/// is null. Otherwise the setter skips only when InstantSet is false and the value is
		/// unchanged, so with InstantSet true every write refreshes the expander, called with a
		/// null input.
		/// </summary>
		[JsonIgnore]
		[TypeConverter(typeof(MicOffAttConverter))]
		[DisplayName("Idle mic attenuation")]
		[Category("AUTOMIX SETTINGS")]
		public double MicOffAttValue
		{
			get
			{
				if (MicOffAtt == null) return 0;
				return MicOffAtt.SavedValue;
			}
			set
			{
				if (MicOffAtt == null) return;
				if (!MicOffAtt.InstantSet && MicOffAtt.SavedValue == value) return;
				MicOffAtt.SavedValue = value;
				RefreshAutomixExpander();
			}
		}

		/// <summary>
		/// Instant counterpart: it writes InstantValue instead of SavedValue, and its skip test is
		/// reversed, so a repeated value is ignored only while InstantSet is true. Every parameter
		/// below follows this same saved and instant pair pattern.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		public double MicOffAttValueInstant
		{
			get
			{
				if (MicOffAtt == null) return 0;
				return MicOffAtt.InstantValue;
			}
			set
			{
				if (MicOffAtt == null) return;
				if (MicOffAtt.InstantSet && MicOffAtt.InstantValue == value) return;
				MicOffAtt.InstantValue = value;
				RefreshAutomixExpander();
			}
		}

		/// <summary>
		/// The attack and release speeds of the attenuation both refresh the expander, like idle
		/// attenuation.
		/// </summary>
		[WcfIgnore]
		[Browsable(false)]
		public RangeValue AttAttackSpeed { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(AttAttackSpeedConverter))]
		[DisplayName("Attenuation attack speed")]
		[Category("AUTOMIX SETTINGS")]
		public double AttAttackSpeedValue
		{
			get
			{
				if (AttAttackSpeed == null) return 0;
				return AttAttackSpeed.SavedValue;
			}
			set
			{
				if (AttAttackSpeed == null) return;
				if (!AttAttackSpeed.InstantSet && AttAttackSpeed.SavedValue == value) return;
				AttAttackSpeed.SavedValue = value;
				RefreshAutomixExpander();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double AttAttackSpeedValueInstant
		{
			get
			{
				if (AttAttackSpeed == null) return 0;
				return AttAttackSpeed.InstantValue;
			}
			set
			{
				if (AttAttackSpeed == null) return;
				if (AttAttackSpeed.InstantSet && AttAttackSpeed.InstantValue == value) return;
				AttAttackSpeed.InstantValue = value;
				RefreshAutomixExpander();
			}
		}

		[WcfIgnore]
		[Browsable(false)]
		public RangeValue AttRelSpeed { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(ExpansionRatioConverter))]
		[DisplayName("Attenuation release speed")]
		[Category("AUTOMIX SETTINGS")]
		public double AttRelSpeedValue
		{
			get
			{
				if (AttRelSpeed == null) return 0;
				return AttRelSpeed.SavedValue;
			}
			set
			{
				if (AttRelSpeed == null) return;
				if (!AttRelSpeed.InstantSet && AttRelSpeed.SavedValue == value) return;
				AttRelSpeed.SavedValue = value;
				RefreshAutomixExpander();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double AttRelSpeedValueInstant
		{
			get
			{
				if (AttRelSpeed == null) return 0;
				return AttRelSpeed.InstantValue;
			}
			set
			{
				if (AttRelSpeed == null) return;
				if (AttRelSpeed.InstantSet && AttRelSpeed.InstantValue == value) return;
				AttRelSpeed.InstantValue = value;
				RefreshAutomixExpander();
			}
		}

		/// <summary>
		/// Threshold feeds two stages: both of its wrappers refresh the final compressor first and
		/// autogain second.
		/// </summary>
		[WcfIgnore]
		[Browsable(false)]
		public RangeValue CompThreshold { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(CompThresholdConverter))]
		[DisplayName("Compression threshold")]
		[Category("AUTOMIX SETTINGS")]
		public double CompThresholdValue
		{
			get
			{
				if (CompThreshold == null) return 0;
				return CompThreshold.SavedValue;
			}
			set
			{
				if (CompThreshold == null) return;
				if (!CompThreshold.InstantSet && CompThreshold.SavedValue == value) return;
				CompThreshold.SavedValue = value;
				RefreshAutomixFinalCompressor();
				RefreshAutomixAutogain();
			}
		}

		/// <summary>
		/// Instant wrapper for CompThreshold; it drives the same RangeValue and refreshes the same
		/// two stages.
		/// </summary>
		[JsonIgnore]
		[Browsable(false)]
		public double CompCompressionThresholdValueInstant
		{
			get
			{
				if (CompThreshold == null) return 0;
				return CompThreshold.InstantValue;
			}
			set
			{
				if (CompThreshold == null) return;
				if (CompThreshold.InstantSet && CompThreshold.InstantValue == value) return;
				CompThreshold.InstantValue = value;
				RefreshAutomixFinalCompressor();
				RefreshAutomixAutogain();
			}
		}

		/// <summary>
		/// Ratio, attack speed and release speed each refresh only the final compressor.
		/// </summary>
		[WcfIgnore]
		[Browsable(false)]
		public RangeValue CompRatio { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(CompRatioConverter))]
		[DisplayName("Compression ratio")]
		[Category("AUTOMIX SETTINGS")]
		public double CompRatioValue
		{
			get
			{
				if (CompRatio == null) return 0;
				return CompRatio.SavedValue;
			}
			set
			{
				if (CompRatio == null) return;
				if (!CompRatio.InstantSet && CompRatio.SavedValue == value) return;
				CompRatio.SavedValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double CompRatioValueInstant
		{
			get
			{
				if (CompRatio == null) return 0;
				return CompRatio.InstantValue;
			}
			set
			{
				if (CompRatio == null) return;
				if (CompRatio.InstantSet && CompRatio.InstantValue == value) return;
				CompRatio.InstantValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		[WcfIgnore]
		[Browsable(false)]
		public RangeValue CompAttackSpeed { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(CompAttackSpeedConverter))]
		[DisplayName("Compression attack speed")]
		[Category("AUTOMIX SETTINGS")]
		public double CompAttackSpeedValue
		{
			get
			{
				if (CompAttackSpeed == null) return 0;
				return CompAttackSpeed.SavedValue;
			}
			set
			{
				if (CompAttackSpeed == null) return;
				if (!CompAttackSpeed.InstantSet && CompAttackSpeed.SavedValue == value) return;
				CompAttackSpeed.SavedValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double CompAttackSpeedValueInstant
		{
			get
			{
				if (CompAttackSpeed == null) return 0;
				return CompAttackSpeed.InstantValue;
			}
			set
			{
				if (CompAttackSpeed == null) return;
				if (CompAttackSpeed.InstantSet && CompAttackSpeed.InstantValue == value) return;
				CompAttackSpeed.InstantValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		[WcfIgnore]
		[Browsable(false)]
		public RangeValue CompReleaseSpeed { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(CompReleaseTimeConverter))]
		[DisplayName("Compression release speed")]
		[Category("AUTOMIX SETTINGS")]
		public double CompReleaseSpeedValue
		{
			get
			{
				if (CompReleaseSpeed == null) return 0;
				return CompReleaseSpeed.SavedValue;
			}
			set
			{
				if (CompReleaseSpeed == null) return;
				if (!CompReleaseSpeed.InstantSet && CompReleaseSpeed.SavedValue == value) return;
				CompReleaseSpeed.SavedValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double CompReleaseSpeedValueInstant
		{
			get
			{
				if (CompReleaseSpeed == null) return 0;
				return CompReleaseSpeed.InstantValue;
			}
			set
			{
				if (CompReleaseSpeed == null) return;
				if (CompReleaseSpeed.InstantSet && CompReleaseSpeed.InstantValue == value) return;
				CompReleaseSpeed.InstantValue = value;
				RefreshAutomixFinalCompressor();
			}
		}

		/// <summary>
		/// A plain enum with no instant variant. Like the flags, it skips an equal value only after
		/// state is loaded, and any other write resends the autogain settings.
		/// </summary>
		[TypeConverter(typeof(EnumDescConverter))]
		[DisplayName("Autogain speed")]
		[Category("AUTOMIX SETTINGS")]
		public OxygenProtocolAutogainSpeed AutogainSpeed
		{
			get
			{
				return autogainSpeed;
			}
			set
			{
				if (autogainSpeed == value && AbstractEngine.InstanceStateLoaded) return;
				autogainSpeed = value;
				RefreshAutomixAutogain();
			}
		}

		/// <summary>
		/// Maximum gain and maximum attenuation for autogain; both wrappers of each call
		/// RefreshAutomixAutogain only.
		/// </summary>
		[WcfIgnore]
		[Browsable(false)]
		public RangeValue AutogainMaxGain { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(AutogainMaxGainConverter))]
		[DisplayName("Autogain max gain")]
		[Category("AUTOMIX SETTINGS")]
		public double AutogainMaxGainValue
		{
			get
			{
				if (AutogainMaxGain == null) return 0;
				return AutogainMaxGain.SavedValue;
			}
			set
			{
				if (AutogainMaxGain == null) return;
				if (!AutogainMaxGain.InstantSet && AutogainMaxGain.SavedValue == value) return;
				AutogainMaxGain.SavedValue = value;
				RefreshAutomixAutogain();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double AutogainMaxGainValueInstant
		{
			get
			{
				if (AutogainMaxGain == null) return 0;
				return AutogainMaxGain.InstantValue;
			}
			set
			{
				if (AutogainMaxGain == null) return;
				if (AutogainMaxGain.InstantSet && AutogainMaxGain.InstantValue == value) return;
				AutogainMaxGain.InstantValue = value;
				RefreshAutomixAutogain();
			}
		}

		[WcfIgnore]
		[Browsable(false)]
		public RangeValue AutogainMaxAttenuation { get; set; }

		[JsonIgnore]
		[TypeConverter(typeof(AutogainMaxAttenuationConverter))]
		[DisplayName("Autogain max attenuation")]
		[Category("AUTOMIX SETTINGS")]
		public double AutogainMaxAttenuationValue
		{
			get
			{
				if (AutogainMaxAttenuation == null) return 0;
				return AutogainMaxAttenuation.SavedValue;
			}
			set
			{
				if (AutogainMaxAttenuation == null) return;
				if (!AutogainMaxAttenuation.InstantSet && AutogainMaxAttenuation.SavedValue == value) return;
				AutogainMaxAttenuation.SavedValue = value;
				RefreshAutomixAutogain();
			}
		}

		[JsonIgnore]
		[Browsable(false)]
		public double AutogainMaxAttenuationValueInstant
		{
			get
			{
				if (AutogainMaxAttenuation == null) return 0;
				return AutogainMaxAttenuation.InstantValue;
			}
			set
			{
				if (AutogainMaxAttenuation == null) return;
				if (AutogainMaxAttenuation.InstantSet && AutogainMaxAttenuation.InstantValue == value) return;
				AutogainMaxAttenuation.InstantValue = value;
				RefreshAutomixAutogain();
			}
		}

		/// <summary>
		/// Pushes one input's enable change in a fixed order. The engine is told first, when it
		/// implements IAutomixEngine. Then autogain is refreshed for this source, the input's
		/// AutoMixEnabled is set, and finally the expander is refreshed for that input alone.
		/// AutoMixEnabled is set even when no automix engine is present.
		/// </summary>
		private void RefreshAutomixSource(ISourceAutoMixInput s, bool on)
		{
			// AbstractEngine.Instance is read on every call; if it is not an IAutomixEngine, the
			// engine calls in this method are skipped.
			IAutomixEngine inst = AbstractEngine.Instance as IAutomixEngine;

			if (inst != null)
				inst.SetAutomixSource(s, on);

			RefreshAutomixAutogain();
			// Set after the engine calls, so SetAutomixSource and the autogain refresh run while
			// the input still holds its previous AutoMixEnabled value.
			s.AutoMixEnabled = on;

			RefreshAutomixExpander(s);
		}

		/// <summary>
		/// Expander refresh with a null input, used by the parameter setters and by CopyFrom.
		/// </summary>
		private void RefreshAutomixExpander()
		{
			RefreshAutomixExpander(null);
		}

		/// <summary>
		/// Passes this source and the optional input to SetAutomixExpander; without an
		/// IAutomixEngine nothing happens.
		/// </summary>
		private void RefreshAutomixExpander(ISourceAutoMixInput input)
		{
			IAutomixEngine inst = AbstractEngine.Instance as IAutomixEngine;

			if (inst != null)
				inst.SetAutomixExpander(this, input);
		}

		/// <summary>
		/// Hands the whole source to SetAutomixAutogain rather than single values, so one call
		/// covers the speed, both limits and the threshold.
		/// </summary>
		private void RefreshAutomixAutogain()
		{
			IAutomixEngine inst = AbstractEngine.Instance as IAutomixEngine;

			if (inst != null)
				inst.SetAutomixAutogain(this);
		}

		/// <summary>
		/// Same pattern for the final compressor: the whole source goes to
		/// SetAutomixFinalCompressor, covering threshold, ratio and both speeds at once.
		/// </summary>
		private void RefreshAutomixFinalCompressor()
		{
			IAutomixEngine inst = AbstractEngine.Instance as IAutomixEngine;

			if (inst != null)
				inst.SetAutomixFinalCompressor(this);
		}

	}
}
