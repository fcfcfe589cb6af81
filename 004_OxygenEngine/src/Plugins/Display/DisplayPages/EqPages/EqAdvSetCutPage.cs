/*
 * Shows the cut filter settings as two wheels, one for the enable mode and one for the frequency.
 * Each wheel writes its choice straight into CutSettings and then pushes the stored value back to
 * itself. Refresh must run only after CutSettings has been assigned, since every step reads it. It
 * fills the slots and labels, lets the base page refresh, rebuilds the controllers map,
 * initializes the wheels, calls CutSettings.Refresh with this page and finally pushes both current
 * values to the wheels again.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenEngine.Plugins.Display.DisplayPages.SourcesPages;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.EqPages
{
    public class EqAdvSetCutPage : AbstractGraphSourcePage, IEqCutPage, IEqPage
    {
        WheelWidgetController enableController;
        WheelWidgetController freqController;

        /// <summary>
        /// Milliseconds given to the frequency wheel as ApplyValueDelayMsec; the enable wheel is
        /// given no delay.
        /// </summary>
        int applyValueDelay = 200;

        public EqAdvSetCutPage()
        {
            PageName = "CUT";
        }

        public EqCutSettings CutSettings { get; set; }

        public override void Refresh()
        {
            enableController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
            (v) =>
            {
                CutSettings.EnableMode = (EqCutEnableMode)v;
                enableController.UpdateEnumValue(false, (int)CutSettings.EnableMode);
            }, CutSettings.EnableMode, "wheel1");

            freqController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
            (v) =>
            {
                CutSettings.Frequency = (EqFreqValue)v;
                freqController.UpdateEnumValue(false, (int)CutSettings.Frequency);
            }, CutSettings.Frequency, "wheel2");
            // Instant-value path for the frequency wheel: it makes the same write as the regular
            // delegate but pushes the value back with true instead of false.
            freqController.SetEnumInstantValueDelegate = (v) =>
            {
                CutSettings.Frequency = (EqFreqValue)v;
                freqController.UpdateEnumValue(true, (int)CutSettings.Frequency);
            };
            freqController.ApplyValueDelayMsec = applyValueDelay;

            ctrlSlot1 = enableController;
            ctrlSlot2 = freqController;

            LabelSlot1 = "ENABLE";
            LabelSlot2 = "FREQUENCY";

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, enableController);
            controllers.Add(2, freqController);

            foreach (IWidgetController controller in controllers.Values) controller.Initialize();

            CutSettings.Refresh(this);

            enableController.UpdateEnumValue(false, (int)CutSettings.EnableMode);
            freqController.UpdateEnumValue(false, (int)CutSettings.Frequency);
        }

        /// <summary>
        /// Both overrides are empty, so calls to them change nothing on this page.
        /// </summary>
        public override void SetEqCutEnable(EqCutSettings settings)
        {
        }

        public override void SetEqCutFreq(EqCutSettings settings)
        {
        }
    }
}
