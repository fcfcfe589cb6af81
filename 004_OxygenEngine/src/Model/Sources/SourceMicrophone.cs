/*
 * Full microphone input that adds phantom power, preamp gain and an auto-mix flag to the mono mic
 * source. Preamp is a RangeValue with separate saved and instant values. PreampValue and
 * PreampInstantValue both go through SetPreampValueEngine, which mutes the channel, briefly takes
 * it off air, applies the pre-gain and compressor, then restores gain and on-air.
 * CheckPregainAutoSetWithGain moves gain beyond ±10 into the preamp in 6 dB steps.
 * Microphone-specific F1 and F2 mode enums replace the inherited ones, and F modes 2, 15 and 16
 * map to the compressor and expander toggles and LEDs.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using OxygenUpdater;

namespace OxygenEngine.Model.Sources
{
    public class SourceMicrophone : SourceMicMono, ISourceAutoMixInput, IMixerEntity
    {
        bool plus48enable;
        F1ModesMicrophone f1ModeMicrophone;
        F1ModesMicrophone f2ModeMicrophone;
        bool autoMixEnabled = false;

        public SourceMicrophone(string name) : base(name)
        {
            this.SubCategory = "MICROPHONE";

            this.plus48enable = false;

            // The preamp runs from 0 to 57 in steps of 3 and starts at 30; the converter lists and
            // reports this range.
            Preamp = new RangeValue() { MinValue = 0, MaxValue = 57, Step = 3, SavedValue = 30, InstantValue = 30 };

            f1ModeMicrophone = F1ModesMicrophone.compressor;
            f2ModeMicrophone = F1ModesMicrophone.eq;

            this.clippingLevel = 12.5;
        }

        public override void RefreshSourceData(ISurface surface)
        {
            base.RefreshSourceData(surface);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigPlus48Enable", this, plus48enable);
            // Surfaces receive the saved preamp value, not the instant one.
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigPreampConfirmed", this, Preamp.SavedValue);
            SurfaceManager.Instance.InvokeMethod(surface, "SetAutoMixEnabled", this, autoMixEnabled);
        }

        [DisplayName("Phantom 48V")]
        public virtual bool Plus48Enable
        {
            get => plus48enable;
            set
            {
                if (plus48enable == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                plus48enable = value;
                // The order is engine first, then surfaces, then the property-changed event; with
                // no engine instance only the last two run.
                AbstractEngine.Instance?.SetSourcePlus48Enable(this, plus48enable);
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigPlus48Enable", this, plus48enable);
                NotifyPropertyChanged(nameof(Plus48Enable));
            }
        }

        [Browsable(false)]
        public virtual RangeValue Preamp { get; set; }

        [DisplayName("Preamp auto set with gain")]
        [Category("ADV. SETTINGS")]
        public virtual bool AutoPreWithGain { get; set; } = true;

        [JsonIgnore]
        [TypeConverter(typeof(SourceMicrophonePreampConverter))]
        [DisplayName("Preamp (dB)")]
        public virtual double PreampValue
        {
            get => Preamp.SavedValue;
            set
            {
                // The write is skipped only when InstantSet is false, the saved value already
                // matches and engine state is loaded; otherwise the value goes through the full
                // engine sequence.
                if (!Preamp.InstantSet && Preamp.SavedValue == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;

                Preamp.SavedValue = value;
                SetPreampValueEngine(value);

                //If has status change, send it!
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigPreampConfirmed", this, Preamp.SavedValue);
            }
        }

        [DisplayName("Preamp auto set when onair")]
        [Category("ADV. SETTINGS")]
        [OxygenIgnore(Product.Oxygen3000)]
        public virtual bool AutoPre { get; set; }

        [Browsable(false)]
        [JsonIgnore]
        public double PreampInstantValue
        {
            get => Preamp.InstantValue;
            set
            {
                // The condition is the reverse of the saved-value setter: an equal value is
                // ignored only while InstantSet is true, and load state is not checked.
                if (Preamp.InstantSet && Preamp.InstantValue == value) return;

                Preamp.InstantValue = value;
                SetPreampValueEngine(value);

                //If has status change, send it!
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigPreampInstant", this, Preamp.InstantValue);
            }
        }

        /// <summary>
        /// The inherited mono modes are hidden and not serialized; F1ModeMicrophone and
        /// F2ModeMicrophone drive f1ModeBase and f2ModeBase instead.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        [WcfIgnore]
        public override F1ModesMicMono F1Mode { get => base.F1Mode; set => base.F1Mode = value; }

        [JsonIgnore]
        [Browsable(false)]
        [WcfIgnore]
        public override F1ModesMicMono F2Mode { get => base.F2Mode; set => base.F2Mode = value; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F1 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesMicrophone F1ModeMicrophone
        {
            get => f1ModeMicrophone;
            set
            {
                if (f1ModeMicrophone == value) return;
                f1ModeMicrophone = value;
                f1ModeBase = (int)f1ModeMicrophone;
                // Only button 1 is refreshed, using the new numeric mode.
                RefreshFButtonStatus(1, f1ModeBase);
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F2 mode")]
        [Category("ADV. SETTINGS")]
        public F1ModesMicrophone F2ModeMicrophone
        {
            get => f2ModeMicrophone;
            set
            {
                if (f2ModeMicrophone == value) return;
                f2ModeMicrophone = value;
                f2ModeBase = (int)f2ModeMicrophone;
                RefreshFButtonStatus(2, f2ModeBase);
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        [Browsable(false)]
        public bool AutoMixEnabled
        {
            get => autoMixEnabled;
            set
            {
                // There is no load-state check, so setting an equal value never re-sends it to the
                // surfaces.
                if (autoMixEnabled == value) return;

                autoMixEnabled = value;

                SurfaceManager.Instance.InvokeMethod("SetAutoMixEnabled", this, autoMixEnabled);
            }
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);

            var src = source as SourceMicrophone;
            if (src == null) return;

            // Waits 50 ms scaled by LoadDelayMultiplier before the preamp is applied; for example,
            // a multiplier of 2 gives 100 ms.
            OxygenEngine.Plugins.SystemHelper.Sleep((int)(50 * OxygenEngine.Plugins.SystemHelper.LoadDelayMultiplier));

            // Each value goes through its setter, so the preamp and phantom changes reach the
            // engine and the surfaces.
            PreampValue = src.PreampValue;
            Plus48Enable = src.Plus48Enable;
            AutoPre = src.AutoPre;
            AutoPreWithGain = src.AutoPreWithGain;
            F1ModeMicrophone = src.F1ModeMicrophone;
            F2ModeMicrophone = src.F2ModeMicrophone;
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            else
            {
                var src = source as SourceMicrophone;
                if (src == null) return false;
                else if (PreampValue != src.PreampValue) return false;
                else if (Plus48Enable != src.Plus48Enable) return false;
                else if (AutoPre != src.AutoPre) return false;
                else if (AutoPreWithGain != src.AutoPreWithGain) return false;
                else if (F1ModeMicrophone != src.F1ModeMicrophone) return false;
                else if (F2ModeMicrophone != src.F2ModeMicrophone) return false;
                else return true;
            }   
        }

        protected override void SetEngineEnable(bool enable)
        {
            base.SetEngineEnable(enable);

            // Skipped during deserialization. Disabling sends a pre-gain of 0 and phantom off
            // without changing Preamp or plus48enable, so enabling again restores the stored
            // values.
            if (AbstractEngine.Instance != null && !AbstractEngine.Deserializing)
            {
                AbstractEngine.Instance.SetSourcePreGain(this, enable ? Preamp.ApplyedValue : 0);
                AbstractEngine.Instance.SetSourcePlus48Enable(this, enable ? plus48enable : false);
            }
            // The surfaces are told the enabled state even when the engine call was skipped.
            SurfaceManager.Instance.InvokeMethod("SetSourceEnabled", this, enable);
        }

        protected override void EvaluateOnairStatusChange(bool onAir)
        {
            base.EvaluateOnairStatusChange(onAir);

            // When going on air with AutoPre, the applied pre-gain is re-sent after 100 ms on a
            // background task. The task is not awaited, so this method returns at once.
            if (onAir && AutoPre)
            {
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(100);
                    if (AbstractEngine.Instance != null)
                        AbstractEngine.Instance.SetSourcePreGain(this, Preamp.ApplyedValue);
                });
            }
        }

        /// <summary>
        /// Returns the gain left after moving any part beyond ±10 into the preamp. Example: gain 22
        /// and preamp 30 give preamp 36 with gain 16, then preamp 42 with gain 10; the loop stops
        /// because 10 is not above 10, so the preamp is set to 42 and 10 is returned. When
        /// AutoPreWithGain is off, the gain comes back unchanged and the preamp is left alone.
        /// </summary>
        protected override double CheckPregainAutoSetWithGain(double gainValue)
        {
            double inGain = gainValue;
            if (!AutoPreWithGain) return inGain;

            //Pregain manual setting if Gain > +-10
            double pg_Adjust;
            double pre_Gain = PreampValue;
            while (inGain > 10 || inGain < -10)
            {
                // The step direction comes from the original gainValue. Each pass moves inGain 6
                // toward zero, and the loop exits within ±10, so the sign never flips.
                if (gainValue > 10) pg_Adjust = 6;
                else if (gainValue < -10) pg_Adjust = -6;
                else return inGain;

                //Aplies the max or min limit
                if (pre_Gain + pg_Adjust > Preamp.MaxValue)
                {
                    // Clamps the step to the headroom left. Example: preamp 54 and gain 15 give a
                    // step of 3, so preamp is 57 and gain is 12; the next step is 0, so the loop
                    // breaks and 12 is returned.
                    pg_Adjust = Preamp.MaxValue - pre_Gain;
                }
                else if (pre_Gain + pg_Adjust < Preamp.MinValue)
                {
                    pg_Adjust = Preamp.MinValue - pre_Gain;
                }

                //Pregain Exception
                if (pg_Adjust == 0)
                {
                    //Ajust can't apply, exit while
                    break;
                }

                //Aplies pre-gain and re-evaluates gain errors
                pre_Gain = pre_Gain + pg_Adjust;
                inGain = inGain - pg_Adjust;
            }

            // Written through the setter, so a changed value runs the full mute and re-air
            // sequence; an unchanged value returns early once state is loaded.
            PreampValue = pre_Gain;

            return inGain;
        }

        protected override void FButtonPress(int fMode)
        {
            // Mode 16 toggles the top-level compressor. Mode 2 toggles the inner compressor of
            // 3kPlus settings, or the top-level one otherwise. Mode 15 toggles the expander, but
            // only for 3kPlus settings.
            if (fMode == 16)
            {
                if (Compressor == null) return;
                Compressor.Enable = !Compressor.Enable;
            }
            else
            if (fMode == 2)
            {
                var cparams = Compressor as CompressorSettings3kPlus;
                if (cparams != null)
                {
                    if (cparams.Compressor == null) return;
                    cparams.Compressor.Enable = !cparams.Compressor.Enable;
                }
                else
                if (Compressor != null)
                    Compressor.Enable = !Compressor.Enable;
            }
            else
            if (fMode == 15)
            {
                var cparams = Compressor as CompressorSettings3kPlus;
                if (cparams == null) return;
                if (cparams.Expander == null) return;
                cparams.Expander.Enable = !cparams.Expander.Enable;
            }
            else
                base.FButtonPress(fMode);
        }

        protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
        {
            // The LED logic mirrors the press mapping, and all three modes report as the
            // compressor button. Without compressor settings no LED update is sent.
            if (fMode == 2 || fMode == 15 || fMode == 16)
            {
                if (Compressor == null) return;
                var state = ButtonLedState.off;

                if (fMode == 16)
                {
                    if ((Compressor != null) && Compressor.Enable)
                        state = ButtonLedState.on;
                }
                else if (fMode == 2)
                {
                    var cparams = Compressor as CompressorSettings3kPlus;
                    if (cparams != null)
                    {
                        if (cparams.Compressor != null && cparams.Compressor.Enable)
                            state = ButtonLedState.on;
                    }
                    else if ((Compressor != null) && Compressor.Enable)
                        state = ButtonLedState.on;
                }
                else if (fMode == 15)
                {
                    var cparams = Compressor as CompressorSettings3kPlus;
                    if (cparams != null && cparams.Expander != null && cparams.Expander.Enable)
                        state = ButtonLedState.on;
                }

                FireFButtonStatusChange(buttonIndex, state, FModesButton.comp);
            }
            else
                base.RefreshFButtonStatus(buttonIndex, fMode);
        }

        /// <summary>
        /// Applies a pre-gain change to the engine with as little audible disturbance as possible.
        /// It mutes first, stops an on-air channel and waits 70 ms, sets the pre-gain, re-applies a
        /// 3kPlus inner compressor, restores the gain read before the change, then waits 50 ms and
        /// restarts. The sleeps block the calling thread for about 120 ms while on air.
        /// </summary>
        private void SetPreampValueEngine(double preampVal)
        {
            SetEngineGain(EngineHelper.MutedBLevel);
            var gain = this.GainValue;
            var onair = this.OnAir;

            if (onair)
            {
                FireOnStartChangeRequest(false, false);
                SystemHelper.Sleep(70);
            }

            if (AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetSourcePreGain(this, preampVal);

            // The compressor is re-applied only for 3kPlus settings that have an inner compressor.
            var comp = Compressor as CompressorSettings3kPlus;
            if (comp != null && comp.Compressor != null)
                ApplyCompressor();

            SetEngineGain(gain);

            if (onair)
            {
                SystemHelper.Sleep(50);
                FireOnStartChangeRequest(true, false);
            }
        }
    }
}
