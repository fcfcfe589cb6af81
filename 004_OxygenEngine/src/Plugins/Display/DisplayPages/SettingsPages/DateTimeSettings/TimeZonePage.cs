/*
 * Chooses the time zone from the settings' TimeZones list on one wheel. Every knob acts as knob 1
 * on that wheel, and a press rebuilds the page. The stored TimeZone value is a position in that
 * list, so the list order must stay stable.
 */
using GalvoRo.Timing;
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public class TimeZonePage : AbstractDateTimePage
    {
        public TimeZonePage()
        {
            TemplateName = "menu-global-config-timezone";
        }

        public override void KnobPress(int index)
        {
            // Forced to 1 because the controller map holds only key 1. The Refresh that follows
            // rebuilds the wheel from the current list.
            base.KnobPress(1);
            Refresh();
        }

        public override void KnobLeft(int index)
        {
            base.KnobLeft(1);
        }

        public override void KnobRight(int index)
        {
            base.KnobRight(1);
        }

        public override void Refresh()
        {
            WheelWidgetController wheelController = null;

            wheelController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelTZ");
            wheelController.UpdateValueInternally = true;
            wheelController.WheelValues = new List<string>();
            // Display names are added in list order, so wheel position v corresponds to
            // TimeZones[v].
            foreach (TimeZoneEntry entry in Mixer.DateTimeSettings.TimeZones) wheelController.WheelValues.Add(entry.DisplayName);
            wheelController.SetIntValueDelegate = (int v) =>
            {
                // Stores the list position, not the entry itself.
                Mixer.DateTimeSettings.TimeZone = v;
            };

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, wheelController);
            

            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();
            // Moves the wheel to the stored position after initialization.
            wheelController.UpdateValue(false, Mixer.DateTimeSettings.TimeZone);

            RefreshTime();
        }
    }
}
