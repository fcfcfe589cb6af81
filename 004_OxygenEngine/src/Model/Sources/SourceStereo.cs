/*
 * Stereo input source that stores the stereo mode, hides the inherited phase setting, and maps F1
 * and F2 modes directly onto f1ModeBase and f2ModeBase. On Oxygen700 products, gain replaces EQ.
 * Changing the stereo mode re-sends the current gain to the engine and signals the surfaces.
 * Enabling also sets Bluetooth stereo mode on engines that implement IOxygen3500Engine, and
 * disabling mutes the channel.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Sources;
using OxygenProxy;

namespace OxygenEngine.Model.Sources
{
    [Path("STEREO")]
    public class SourceStereo : Source, ISourceStereo
    {
        /// <summary>
        /// Public backing field for StereoMode; writing it directly skips the engine and surface
        /// updates done by the setter.
        /// </summary>
        public SourceStereoModeValue stereoMode;

        public SourceStereo(string name) : base(name)
        {
            this.SubCategory = "STEREO";
            stereoMode = SourceStereoModeValue.stereo;

            this.colorFaderBar = MixerColor.green;
            this.ConnectionState = SourceConnectionState.online;

            // The starting F1 mode depends on the mixer product: gain on Oxygen700, disabled
            // otherwise.
            if (OxygenEngine.Plugins.SystemHelper.MixerVersion.Product.HasFlag(OxygenUpdater.Product.Oxygen700))
                f1ModeBase = (int)F1ModesDefault.gain; //Force Gain (Phase Invert) for 700
            else
                f1ModeBase = (int)F1ModesDefault.disabled; //on 3000 disabled
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Mode")]
        public SourceStereoModeValue StereoMode
        {
            get => stereoMode;
            set
            {
                // The shortcut only applies once engine state is loaded; while loading, an equal
                // value is still re-sent.
                if (stereoMode == value && AbstractEngine.InstanceStateLoaded) return;
                stereoMode = value;
                // The current gain is re-sent after the mode is stored. The surfaces are only told
                // the status changed, with no value passed.
                AbstractEngine.Instance?.SetSourceGain(this, GainValue, true);
                SurfaceManager.Instance.InvokeMethod("SetSourceStereoModeStatus", this);
            }
        }

        [Browsable(false)]
        [JsonIgnore]
        public override PhaseValue Phase { get => base.Phase; set => base.Phase = value; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F1 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesDefault F1Mode
        {
            // There is no separate field; the mode is read back by casting the shared integer.
            get => (F1ModesDefault)f1ModeBase;
            set
            {
                if (f1ModeBase == (int)value) return;

                // On Oxygen700, choosing EQ stores gain, so reading F1Mode afterwards returns gain
                // rather than EQ.
                if (value == F1ModesDefault.eq && OxygenEngine.Plugins.SystemHelper.MixerVersion.Product.HasFlag(OxygenUpdater.Product.Oxygen700))
                    f1ModeBase = (int)F1ModesDefault.gain; //EQ on 700 = Gain
                else
                    f1ModeBase = (int)value;

                // Only button 1 is refreshed after a change.
                RefreshFButtonStatus(1, f1ModeBase);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F2 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesDefault F2Mode
        {
            get => (F1ModesDefault)f2ModeBase;
            set
            {
                if (f2ModeBase == (int)value) return;

                if (value == F1ModesDefault.eq && OxygenEngine.Plugins.SystemHelper.MixerVersion.Product.HasFlag(OxygenUpdater.Product.Oxygen700))
                    f2ModeBase = (int)F1ModesDefault.gain; //EQ on 700 = Gain
                else
                    f2ModeBase = (int)value;

                // Only button 2 is refreshed after a change.
                RefreshFButtonStatus(2, f2ModeBase);
            }
        }

        

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            SourceStereo src = source as SourceStereo;
            if (src == null) return;

            // The values go through the setters, so the mode is re-sent to the engine and the 700
            // EQ substitution applies again.
            StereoMode = src.StereoMode;
            F1Mode = src.F1Mode;
            F2Mode = src.F2Mode;
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            else
            {
                SourceStereo src = source as SourceStereo;
                if (src == null) return false;
                else if (StereoMode != src.StereoMode) return false;
                else if (F1Mode != src.F1Mode) return false;
                else if (F2Mode != src.F2Mode) return false;
                else return true;
            }
        }

        protected override void SetEngineEnable(bool enable)
        {
            base.SetEngineEnable(enable);
            // Bluetooth stereo mode is set only when enabling and only on an engine implementing
            // IOxygen3500Engine.
            if (enable && AbstractEngine.Instance is IOxygen3500Engine source)
                source.SetBluetoothMode(this, InputModeBluetooth_Stereo.stereo);

            // Disabling also forces the engine gain to the muted level after the base disable.
            if (!enable) SetEngineGain(EngineHelper.MutedBLevel);
        }
    }
}
