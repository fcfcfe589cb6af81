/*
 * Builds the four controls of the studio headphone monitor page and then hands them to the shared
 * monitor refresh. Slot 1 is a knob for the maximum output level. Slots 2 to 4 are wheels for
 * source mode, talkback and link mode. Each wheel casts its selected index to the matching enum
 * and writes it straight onto the headphone bus.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    using Model.Buses;
    using Model.Monitoring;
    using Controllers;

    public class HdpStMonitorPage : MonitorPage
    {
        public override void Refresh()
        {
            // Any missing piece ends the refresh before base.Refresh, so the page keeps whatever
            // controllers it had. The pieces are the monitoring controller, its headphones, the
            // studio controller and the studio headphone bus.
            if (Monitoring == null) return;
            if (Monitoring.HeadPhones == null) return;
            StudioMonitoringController studioMonitoringController = Monitoring as StudioMonitoringController;
            if (studioMonitoringController == null) return;
            BusMonitoringStudioHdp headPhones = studioMonitoringController.StHeadPhones as BusMonitoringStudioHdp;
            if (headPhones == null) return;
            // The knob shows the gain maximum shifted up by 80 on a 0 to 99 scale. For example, a
            // MaxValue of -20 starts the knob at 60. The knob receives a clone of this range
            // rather than the instance itself.
            levOutRange = new Model.RangeValue()
            {
                MinValue = 0,
                MaxValue = 99,
                Step = 1,
                SavedValue = Monitoring.HeadPhones.Gain.MaxValue + 80
            };
            levOutController = new KnobWidgetController(DisplayObserver, KnobWidgetMode.instantValue, levOutRange.Clone(), (v) => { SetGainMax(Monitoring.HeadPhones, v); }, KnobSlot.knobMaxLev.ToString());
            levOutController.Description = "MAX LEV OUT";
            levOutController.Units = "%";
            levOutController.ShowValueSign = false;

            this.modeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                headPhones.StudioHdpsource = (BusMonitoringStudioHdp.StudioHdpMonitoringMode)v;
            },headPhones.StudioHdpsource, WheelSlot.wheel2.ToString()); 
            modeController.UpdateValueInternally = true;
            modeController.Description = "MODE";

            ctrl3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
              ((Monitoring.HeadPhones as BusMonitoringStudio)).TalkBack = (StTalkBackMode)v;
            }, (Monitoring.HeadPhones as BusMonitoringStudio).TalkBack, WheelSlot.wheel3.ToString());
            ctrl3.UpdateValueInternally = true;
            ctrl3.Description = "TALK BACK";

            ctrl4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
            {
                ((Monitoring.HeadPhones as BusMonitoringStudio)).LinkedMode = (StHdpLinkedMode)v;
            }, (Monitoring.HeadPhones as BusMonitoringStudio).LinkedMode, WheelSlot.wheel4.ToString());
            ctrl4.UpdateValueInternally = true;
            ctrl4.Description = "LINK MODE";

            // Runs MonitorPage.Refresh, which puts these controllers into the slots, registers
            // them and initializes them.
            base.Refresh();
        }
    }
}
