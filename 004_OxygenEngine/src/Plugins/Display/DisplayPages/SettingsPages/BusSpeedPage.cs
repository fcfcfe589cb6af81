/*
 * Rebuilds a polling mode wheel (slot 1) and a delay knob (slot 2) on each Refresh. Both write
 * into the BusSpeedSettings instance read at that moment.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Bus speed settings: polling mode (slot 1) and polling delay (slot 2) of Mixer.BusSpeedSettings.
    /// </summary>
    public class BusSpeedPage : AbstractChannelsStatusPage
    {
        public override void Refresh()
        {
            BusSpeedSettings settings = this.Mixer.BusSpeedSettings;

            // The wheel starts at the current mode, and each chosen position is cast to
            // BusSpeedPollingMode.
            this.ctrlSlot1 = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection,
                (v) => settings.PollingMode = (BusSpeedPollingMode)v, settings.PollingMode, "wheel1")
            {
                UpdateValueInternally = true,
                Description = "POLLING MODE"
            };

            // Declared null first so the lambda can refer to the knob. The lambda stores a
            // confirmed value in DelayValue and then shows that value back on the knob.
            KnobWidgetController delayController = null;
            delayController = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, settings.Delay.Clone(),
                (v) => { settings.DelayValue = v; delayController.UpdateValue(false, v); }, "knob2")
            {
                Units = "msec",
                ShowValueSign = false,
                Description = "DELAY"
            };
            this.ctrlSlot2 = delayController;

            // The slots are filled before base.Refresh, and then only slots 1 and 2 get
            // controllers.
            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }
    }
}
