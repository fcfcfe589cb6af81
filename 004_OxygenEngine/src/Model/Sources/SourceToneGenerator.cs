/*
 * Models the tone generator source: it hides EQ, ducking, compressor, AUX output modes, phase and
 * pan from property grids, JSON and WCF, and exposes a tone frequency and a stereo mode instead.
 * Frequency changes are sent straight to the engine when it is an IOxygenEngine. The stereo mode
 * is applied by moving the base pan value to centre, full left or full right.
 */
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;

namespace OxygenEngine.Model.Sources
{
    public class SourceToneGenerator : Source
    {
        private ToneGeneratorFrequency frequency;
        private ToneStereoModeValue stereoMode;

        public SourceToneGenerator(string name) : base(name)
        {
            SubCategory = "TONE GENERATOR";
            frequency = ToneGeneratorFrequency.khz_1;
            stereoMode = ToneStereoModeValue.stereo;

            // Gain runs from -12 to 12 in steps of 0.1, replacing the base range.
            Gain = new RangeValue() { MinValue = -12.0, MaxValue = 12.0, Step = 0.1 };
            Category = SourceCategory.none;
        }

        /// <summary>
        /// These overrides only add attributes that hide the base settings; get and set still pass
        /// straight through to the base.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        [WcfIgnore]
        public override EqSettings Eq
        {
            get => base.Eq;
            set => base.Eq = value;
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        [WcfIgnore]
        public override DuckingSourceSettings DuckingSettings
        {
            get => base.DuckingSettings;
            set => base.DuckingSettings = value;
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        [WcfIgnore]
        public override ICompressorSettings Compressor
        {
            get => base.Compressor;
            set => base.Compressor = value;
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        [WcfIgnore]
        public override OutputMode AUXOutputMode1
        {
            get => base.AUXOutputMode1;
            set => base.AUXOutputMode1 = value;
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        [WcfIgnore]
        public override OutputMode AUXOutputMode2
        {
            get => base.AUXOutputMode2;
            set => base.AUXOutputMode2 = value;
        }

        [Newtonsoft.Json.JsonIgnore]
        public override double GainValue
        {
            get => base.GainValue;
            set => base.GainValue = value;
        }

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        public ToneGeneratorFrequency Frequency
        {
            get { return frequency; }
            set
            {
                // Equal values are ignored only after the engine has loaded its state; before that
                // every set goes through, so loading reapplies even the default value.
                if (frequency == value && AbstractEngine.InstanceStateLoaded) return;
                frequency = value;
                // Other engine types keep the value locally and are sent nothing.
                if (AbstractEngine.Instance is IOxygenEngine)
                    ((IOxygenEngine)AbstractEngine.Instance).SetToneGeneratorFrequency(frequency);
            }
        }

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        [System.ComponentModel.DisplayName("Mode")]
        public ToneStereoModeValue StereoMode
        {
            get { return stereoMode; }
            set
            {
                if (stereoMode == value && AbstractEngine.InstanceStateLoaded) return;
                stereoMode = value;
                // For example, only_l sets the pan to BalPan.MinValue; any mode other than the
                // three listed leaves the pan as it is.
                if (stereoMode == ToneStereoModeValue.stereo) BalPanValue = 0;
                else if (stereoMode == ToneStereoModeValue.only_l) BalPanValue = BalPan.MinValue;
                else if (stereoMode == ToneStereoModeValue.only_r) BalPanValue = BalPan.MaxValue;
            }
        }

        [System.ComponentModel.Browsable(false)]
        [Newtonsoft.Json.JsonIgnore]
        public override PhaseValue Phase
        {
            get => base.Phase;
            set => base.Phase = value;
        }

        /// <summary>
        /// Hidden from grids, JSON and WCF; in this class StereoMode is what writes it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.Browsable(false)]
        [WcfIgnore]
        public override double BalPanValue
        {
            get
            {
                return base.BalPanValue;
            }
            set
            {
                base.BalPanValue = value;
            }
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);

            if (!(source is SourceToneGenerator)) return;

            // Copied through the setters, so the frequency reaches the engine and the stereo mode
            // moves the pan.
            Frequency = ((SourceToneGenerator)source).Frequency;
            StereoMode = ((SourceToneGenerator)source).StereoMode;
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;

            if (!(source is SourceToneGenerator)) return false;

            if (Frequency != ((SourceToneGenerator)source).Frequency) return false;
            if (StereoMode != ((SourceToneGenerator)source).StereoMode) return false;


            return true;
        }
    }
}
