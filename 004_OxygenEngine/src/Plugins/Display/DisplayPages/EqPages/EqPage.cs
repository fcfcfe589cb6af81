/*
 * Shows gain knobs for the bass, mid and high bands of a fader channel's active source and keeps
 * them in step with the model. Each Refresh builds new knobs and records them in a band-to-knob
 * map. The gain notifications use that map to find the knob of the band that changed. Pressing
 * knob 4 opens PageKnob4 for the same source.
 */
using System.Collections.Generic;
using OxygenEngine.Model;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;

namespace OxygenEngine.Plugins.Display.DisplayPages.EqPages
{
    /// <summary>
    /// Eq of a fader channel's active source, opened from the channel (MenuDisplay.NavigateChannelEq):
    /// gain of the bass, mid and high bands on slots 1 to 3, the advanced eq pages on slot 4.
    /// </summary>
    public class EqPage : AbstractGraphSourcePage, IFaderChannelPage, IEqPage
    {
        private FaderChannel faderChannel;
        /// <summary>
        /// Band to knob, refilled on every Refresh; notifications for bands not in it are ignored.
        /// </summary>
        private readonly Dictionary<EqPeakSettings, KnobWidgetController> gainControllers = new Dictionary<EqPeakSettings, KnobWidgetController>();

        public EqPage()
        {
            this.PageName = "EQ";
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.eq);
        }

        public FaderChannel FaderChannel
        {
            get => this.faderChannel;
            set
            {
                this.faderChannel = value;
                // Source is taken from the active source at the moment the channel is set. A null
                // channel leaves no source, and Refresh then does nothing.
                this.Source = value?.ActiveSource;
            }
        }

        public List<Source> AvailableSources { get; set; }

        public override void KnobPress(int index)
        {
            // Falls back to the base handling when PageKnob4 or the observer is missing.
            if (index == 4 && this.PageKnob4 != null && this.DisplayObserver != null)
                this.DisplayObserver.PageChangeRequest(this.PageKnob4, this.Source);
            else
                base.KnobPress(index);
        }

        public override void Refresh()
        {
            if (this.Source == null || this.Source.Eq == null)
                return;

            // Cleared first so knobs from an earlier refresh stop receiving gain notifications.
            this.gainControllers.Clear();
            this.ctrlSlot1 = this.CreateGainController(this.Source.Eq.BassBand, "knob1", "BASS");
            this.ctrlSlot2 = this.CreateGainController(this.Source.Eq.MidBand, "knob2", "MID");
            this.ctrlSlot3 = this.CreateGainController(this.Source.Eq.HighBand, "knob3", "HIGH");

            base.Refresh();

            // Only knobs 1 to 3 are registered; knob 4 is handled in KnobPress.
            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);
            this.controllers.Add(3, this.ctrlSlot3);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        public override void SetEqBandGainConfirmed(EqPeakSettings settings)
        {
            if (this.gainControllers.TryGetValue(settings, out var controller))
                controller.UpdateValue(false, settings.Gain.SavedValue);
        }

        public override void SetEqBandGainInstant(EqPeakSettings settings)
        {
            if (this.gainControllers.TryGetValue(settings, out var controller))
                controller.UpdateValue(true, settings.Gain.InstantValue);
        }

        private KnobWidgetController CreateGainController(EqPeakSettings band, string widgetName, string description)
        {
            // Confirmed gain goes to GainValue and turning goes to GainInstantValue, each after a
            // 200 ms delay.
            var controller = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, band.Gain.Clone(),
                (v) => band.GainValue = v, (v) => band.GainInstantValue = v, widgetName)
            {
                ApplyValueDelayMsec = 200,
                Description = description
            };
            // The indexer replaces an earlier knob for the same band instead of throwing.
            this.gainControllers[band] = controller;
            return controller;
        }
    }
}
