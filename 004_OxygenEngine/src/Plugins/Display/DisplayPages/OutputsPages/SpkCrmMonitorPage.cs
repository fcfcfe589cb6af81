/*
 * Control-room speaker variant of the monitor page. Refresh builds four controllers: a maximum
 * output level knob and wheels for control-room speaker mode, cut/attenuate level and talkback
 * mode. It then hands over to MonitorPage.Refresh. It does nothing unless Monitoring is a
 * ControlRoomMonitoringController with a speaker whose CrSpeaker is a BusMonitoringControlRoomSpk.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Buses;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.OutputsPages
{
    public class SpkCrmMonitorPage : MonitorPage
    {
        public override void Refresh()
        {
            if (Monitoring == null)
                return;

            if (Monitoring.Speaker == null)
                return;

            var ctrl = Monitoring as Model.Monitoring.ControlRoomMonitoringController;
            if (ctrl == null)
                return;

            BusMonitoringControlRoom busControlRoom = ctrl.CrSpeaker;

            BusMonitoringControlRoomSpk crSpk = busControlRoom as BusMonitoringControlRoomSpk;
            if (crSpk == null)
                return;

            // Init controllers
            levOutRange = new RangeValue()
            {
                MinValue = 0,
                MaxValue = 99,
                Step = 1,
                SavedValue = Monitoring.Speaker.Gain.MaxValue + 80
            };

            // The knob uses a 0 to 99 range in steps of 1 and starts at the speaker gain's
            // MaxValue plus 80; for example, a MaxValue of -20 starts it at 60. Turns go to
            // SetGainMax with the speaker.
            levOutController = new KnobWidgetController(DisplayObserver,
                KnobWidgetMode.instantValue,
                levOutRange.Clone(),
                v => SetGainMax(Monitoring.Speaker, v),
                "knobMaxLev")
            {
                Description = "MAX LEV OUT",
                Units = "%",
                ShowValueSign = false
            };

            // The wheel index is cast directly to SpeakerCrMonitoringMode and written to the
            // control-room speaker bus.
            modeController = new WheelWidgetController(DisplayObserver,
                WheelWidgetMode.singleSelection,
                new Action<int>((v) =>
                {
                    crSpk.CrSpkMode = (SpeakerCrMonitoringMode)v;
                }),
                crSpk.CrSpkMode,
                "wheel2")
            {
                UpdateValueInternally = true,
                Description = "MODE"
            };

            ctrl3 = new WheelWidgetController(DisplayObserver,
                WheelWidgetMode.singleSelection,
                new Action<int>((v) =>
                {
                    Monitoring.Speaker.CutLevel = (CutAttLevel)v;
                }),
                Monitoring.Speaker.CutLevel,
                "wheel3")
            {
                UpdateValueInternally = true,
                Description = "CUT-ATT-MODE"
            };

            // Talkback is read and written through Monitoring.Speaker cast to
            // BusMonitoringControlRoom, not through crSpk.
            ctrl4 = new WheelWidgetController(DisplayObserver,
                WheelWidgetMode.singleSelection,
                new Action<int>((v) =>
                {
                    (Monitoring.Speaker as BusMonitoringControlRoom).TalkBack = (CrTalkBackMode)v;
                }),
                (Monitoring.Speaker as BusMonitoringControlRoom).TalkBack,
                "wheel4")
            {
                UpdateValueInternally = true,
                Description = "TALK BACK"
            };

            // Called last, after all four controllers are assigned.
            base.Refresh();
        }
    }
}
