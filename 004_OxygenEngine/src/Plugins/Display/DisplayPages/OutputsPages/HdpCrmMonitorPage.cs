/*
 * Builds the control-room headphone monitor page. It only proceeds when the monitoring controller
 * and its headphone bus are of the control-room types, then creates a max-level knob and two
 * selection wheels and lets the base page finish the refresh. Each control's callback writes
 * straight back to the monitoring model.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Monitoring;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public class HdpCrmMonitorPage : MonitorPage
    {
        public override void Refresh()
        {
            // If any check below fails, the method returns before the controllers are rebuilt and
            // before base.Refresh runs.
            if (Monitoring == null)
                return;

            if (Monitoring.HeadPhones == null)
                return;

            if (!(Monitoring is ControlRoomMonitoringController))
                return;

            var monitoring = Monitoring as ControlRoomMonitoringController;

            var bus = monitoring.CrHeadPhones;
            if (!(bus is BusMonitoringControlRoomHdp))
                return;

            var crHdp = bus as BusMonitoringControlRoomHdp;

            // The knob range is the headphone bus's max-level-out range shifted up by 80, so a
            // bound of -80 shows as 0 and a bound of 0 shows as 80. The starting position comes
            // from the gain range's maximum, shifted the same way.
            levOutRange = new RangeValue()
            {
                MinValue = Monitoring.HeadPhones.MaxLevOut.MinValue + 80,
                MaxValue = Monitoring.HeadPhones.MaxLevOut.MaxValue + 80,
                Step = 1,
                SavedValue = Monitoring.HeadPhones.Gain.MaxValue + 80
            };

            levOutController = new KnobWidgetController(
                DisplayObserver,
                KnobWidgetMode.instantValue,
                levOutRange.Clone(),
                (v) => SetGainMax(Monitoring.HeadPhones, v),
                "knobMaxLev");
            levOutController.Units = "%";
            levOutController.Description = "MAX LEV OUT";
            levOutController.ShowValueSign = false;

            // The mode wheel starts at the bus's current mode and casts the selected index back to
            // BusMonitoringMode.
            modeController = new WheelWidgetController(
                DisplayObserver,
                WheelWidgetMode.singleSelection,
                (v) => { crHdp.ModeCrmHdp = (BusMonitoringMode)v; },
                crHdp.ModeCrmHdp,
                "wheel2");

            modeController.UpdateValueInternally = true;
            modeController.Description = "MODE";


            // The talkback wheel reads and writes TalkBack on the headphone bus cast to
            // BusMonitoringControlRoom, not on crHdp.
            ctrl3 = new WheelWidgetController(
                DisplayObserver,
                WheelWidgetMode.singleSelection,
                (v) => { (Monitoring.HeadPhones as BusMonitoringControlRoom).TalkBack = (CrTalkBackMode)v; },
                (Monitoring.HeadPhones as BusMonitoringControlRoom).TalkBack,
                "wheel3");
            ctrl3.UpdateValueInternally = true;
            ctrl3.Description = "TALK BACK";

            base.Refresh();
        }
    }
}
