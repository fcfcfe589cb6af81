/*
 * Selects the NTP server kind on a single enum-backed wheel. Every press and turn is forwarded as
 * knob 1, so any knob drives that wheel. After a press, if the kind is ip_ntp_server and a
 * right-hand page is linked, the display moves there, otherwise the page refreshes.
 */
using OxygenEngine.Model.Settings;
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public class DateTimeNTPServerPage : AbstractDateTimePage
    {
        public DateTimeNTPServerPage()
        {
            TemplateName = "menu-global-config-timezone";
        }

        public override void KnobPress(int index)
        {
            // Forced to 1 because the controller map holds only key 1.
            base.KnobPress(1);

            if(Mixer.DateTimeSettings.NTPServer == DateTimeSettingsNTPServer.ip_ntp_server && DisplayObserver != null && PageRight != null)
            {
                DisplayObserver.PageChangeRequest(PageRight);
            }
            else Refresh();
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

            wheelController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
            {
                // The wheel position is cast straight to the enum, and the wheel is later
                // positioned with the reverse cast, so position and enum value must agree.
                Mixer.DateTimeSettings.NTPServer = (DateTimeSettingsNTPServer)v;
            }, (Enum)Mixer.DateTimeSettings.NTPServer, "wheelTZ");
            wheelController.UpdateValueInternally = true;

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, wheelController);
            
            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();
            // Shows the stored server kind after initialization.
            wheelController.UpdateValue(false, (int)Mixer.DateTimeSettings.NTPServer);

            RefreshTime();
        }
    }
}
