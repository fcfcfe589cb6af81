/*
 * Builds the studio guest-headphone monitor page. It requires a studio monitoring controller with
 * a guest headphone bus, then creates a level knob and two wheels for guest source and talkback
 * before handing over to the base refresh. The controller is kept in a field so that SetBusGain,
 * the knob's callback, can write the level back to the bus.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Monitoring;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public class HdpGuestMonitorPage : MonitorPage
    {
        /// <summary>
        /// Set on each refresh that gets past the type check; until then SetBusGain does nothing.
        /// </summary>
        StudioMonitoringController studioCtrl;

        public override void Refresh()
        {
            if (Monitoring == null)
                return;

            if (Monitoring.HeadPhones == null)
                return;

            if (!(Monitoring is StudioMonitoringController))
                return;

            studioCtrl = Monitoring as StudioMonitoringController;

            // Returning here skips building the controllers and skips base.Refresh.
            if (studioCtrl.StHeadPhonesGuest == null)
                return;

            var rGain = studioCtrl.StHeadPhonesGuest.Gain;
            // The display range is the guest bus gain range shifted up by 80, so a gain of -20
            // shows as 60. SetBusGain removes the same offset.
            RangeValue range = new RangeValue()
            {
                Step = rGain.Step, MaxValue = rGain.MaxValue + 80, MinValue = rGain.MinValue + 80, SavedValue = rGain.SavedValue + 80
            };

            // The knob callback is SetBusGain, which writes to the bus and then echoes the
            // displayed value back into this knob.
            levOutController = new KnobWidgetController(
                DisplayObserver, 
                KnobWidgetMode.confirmedValue, 
                range, 
                (v) => SetBusGain(v),
                "knobMaxLev");
            levOutController.Description = "LEV OUT";
            levOutController.Units = "%";
            levOutController.ShowValueSign = false;

            modeController = new WheelWidgetController(
                DisplayObserver, 
                WheelWidgetMode.singleSelection, 
                (v) =>
                {
                    ((Monitoring as StudioMonitoringController).StHeadPhonesGuest as BusMonitoringGuest).GuestSource =
                        (StGuestSource)v;
                }, 
                ((Monitoring as StudioMonitoringController).StHeadPhonesGuest as BusMonitoringGuest).GuestSource,
                "wheel2");

            modeController.UpdateValueInternally = true;
            modeController.Description = "MODE";

            ctrl3 = new WheelWidgetController(
                DisplayObserver, 
                WheelWidgetMode.singleSelection, 
                (v) =>
                {
                    (Monitoring as StudioMonitoringController).StHeadPhonesGuest.TalkBack =
                        (StTalkBackMode) v;
                }, 
                (Monitoring as StudioMonitoringController).StHeadPhonesGuest.TalkBack,
                "wheel3");
            ctrl3.UpdateValueInternally = true;
            ctrl3.Description = "TALK BACK";

            base.Refresh();
        }

        /// <summary>
        /// Converts a displayed level back to bus gain by subtracting 80, so displayed 60 becomes
        /// -20. It then passes the unshifted displayed value to the knob as a non-instant update.
        /// </summary>
        void SetBusGain(double value)
        {
            if (studioCtrl == null)
                return;

            studioCtrl.StHeadPhonesGuest.GainValue = value - 80;
            levOutController.UpdateValue(false, value);
        }
    }
}
