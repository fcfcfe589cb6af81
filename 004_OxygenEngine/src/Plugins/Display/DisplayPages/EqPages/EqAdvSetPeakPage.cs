/*
 * Builds the controllers for one eq peak band each time Refresh runs and routes model change
 * notifications back to them. Bands of type EqPeakBandPassSettings get a mode wheel on slot 1;
 * other bands leave slot 1 empty. Frequency is an enum wheel on slot 2, and gain and Q are knobs
 * on slots 3 and 4; these three share a 200 ms apply delay. Each notification acts only when it
 * concerns the band shown.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Eq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;

namespace OxygenEngine.Plugins.Display.DisplayPages.EqPages
{
    /// <summary>
    /// Advanced settings of one peak band of the eq (bass … high): frequency, gain and Q, and the peak or shelving mode of the outer bands.
    /// </summary>
    public class EqAdvSetPeakPage : AbstractGraphSourcePage, IEqPeakPage, IEqPage
    {
        private WheelWidgetController modeController;
        private WheelWidgetController freqController;
        private KnobWidgetController gainController;
        private KnobWidgetController qController;

        /// <summary>
        /// Debounce in milliseconds for frequency, gain and Q, passed to each controller's
        /// ApplyValueDelayMsec.
        /// </summary>
        private int applyValueDelay = 200;

        public EqAdvSetPeakPage()
        {
            this.PageName = "PEAK";
        }

        public EqPeakSettings PeakSettings { get; set; }

        public override void Refresh()
        {
            if (this.PeakSettings == null)
                return;

            // Reset so a band without a mode leaves slot 1 empty instead of keeping a wheel built
            // for an earlier band.
            this.modeController = null;
            if (this.PeakSettings is EqPeakBandPassSettings bandPass)
            {
                // The delegate gets the enum number from the wheel's ToValue, not the position, so
                // the cast to EqBiquadMode is direct.
                this.modeController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => bandPass.Mode = (EqBiquadMode)v, bandPass.Mode, "wheel1")
                {
                    UpdateValueInternally = true,
                    Description = "MODE"
                };
            }

            // Turning previews the frequency through SetEnumInstantValueDelegate after the delay,
            // and confirming writes the same property. Leaving without confirming sends the saved
            // frequency back through the preview delegate, since RestoreSaveValueOnDispose keeps
            // its default.
            this.freqController = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection,
                (v) => this.PeakSettings.Frequency = (EqFreqValue)v, this.PeakSettings.Frequency, "wheel2")
            {
                UpdateValueInternally = true,
                Description = "FREQUENCY",
                ApplyValueDelayMsec = this.applyValueDelay,
                SetEnumInstantValueDelegate = (v) => this.PeakSettings.Frequency = (EqFreqValue)v
            };

            // Confirmed gain goes to GainValue and turning goes to GainInstantValue; Q is given
            // only a confirm delegate.
            this.gainController = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, this.PeakSettings.Gain.Clone(),
                (v) => this.PeakSettings.GainValue = v, (v) => this.PeakSettings.GainInstantValue = v, "knob3")
            {
                ApplyValueDelayMsec = this.applyValueDelay,
                Description = "GAIN"
            };

            this.qController = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, this.PeakSettings.Q.Clone(),
                (v) => this.PeakSettings.QValue = v, "knob4")
            {
                Units = string.Empty,
                ShowValueSign = false,
                ApplyValueDelayMsec = this.applyValueDelay,
                Description = "Q"
            };

            this.ctrlSlot1 = this.modeController;
            this.ctrlSlot2 = this.freqController;
            this.ctrlSlot3 = this.gainController;
            this.ctrlSlot4 = this.qController;

            base.Refresh();

            // Rebuilt after base.Refresh() and keyed by knob number; key 1 exists only with a mode
            // wheel.
            this.controllers.Clear();
            if (this.modeController != null)
                this.controllers.Add(1, this.modeController);
            this.controllers.Add(2, this.freqController);
            this.controllers.Add(3, this.gainController);
            this.controllers.Add(4, this.qController);

            // Pushes each controller's starting state to the display.
            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        public override void SetEqBandGainConfirmed(EqPeakSettings settings)
        {
            // A confirmed gain updates the knob through the saved path; the instant notification
            // below uses the instant path.
            if (settings == this.PeakSettings && this.gainController != null)
                this.gainController.UpdateValue(false, settings.Gain.SavedValue);
        }

        public override void SetEqBandGainInstant(EqPeakSettings settings)
        {
            if (settings == this.PeakSettings && this.gainController != null)
                this.gainController.UpdateValue(true, settings.Gain.InstantValue);
        }

        public override void SetEqBandQ(EqPeakSettings settings)
        {
            if (settings == this.PeakSettings && this.qController != null)
                this.qController.UpdateValue(false, settings.Q.SavedValue);
        }

        public override void SetEqBandFreq(EqPeakSettings settings)
        {
            // Frequency and mode arrive as enum numbers and are turned into wheel positions; a
            // number missing from the enum leaves the wheel as it is.
            if (settings == this.PeakSettings && this.freqController != null)
                this.freqController.UpdateEnumValue(false, (int)settings.Frequency);
        }

        public override void SetEqBandMode(EqPeakSettings settings)
        {
            if (settings == this.PeakSettings && this.modeController != null)
                this.modeController.UpdateEnumValue(false, (int)settings.Mode);
        }
    }
}
