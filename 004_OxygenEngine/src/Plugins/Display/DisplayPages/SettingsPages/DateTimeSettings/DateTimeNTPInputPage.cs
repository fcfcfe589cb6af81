/*
 * Edits the NTP server IPv4 address on four wheels of 0 to 255, one per octet. Each wheel's
 * callback rebuilds the whole dotted address from all four wheels' saved values and stores it in
 * the settings, but only when no wheel is still uncommitted. Refresh rebuilds the wheels and loads
 * them from the stored address. KnobPress re-runs Refresh once all four wheels are committed,
 * reloading them from what was stored.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public class DateTimeNTPInputPage : AbstractDateTimePage
    {
        /// <summary>
        /// 256 entries in which position equals octet value, so a wheel index can be used and
        /// parsed back directly. All four wheels share this one list.
        /// </summary>
        List<string> ipValues;

        public DateTimeNTPInputPage()
        {
            ipValues = new List<string>();
            TemplateName = "menu-global-config-datetime";
            for (int i = 0; i <= 255; i++) ipValues.Add(i.ToString());
        }

        public override void KnobPress(int index)
        {
            // The base page handles the press first. If any wheel still differs between saved and
            // instant value, no refresh happens.
            base.KnobPress(index);
            for (int i = 1; i <= 4; i++)
            {
                if ((controllers[i] as WheelWidgetController).SavedValue != (controllers[i] as WheelWidgetController).InstantValue) return;
            }

            Refresh();
        }

        public override void Refresh()
        {
            JArray arr = new JArray();
            
            arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", "0-255"));
            arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", "0-255"));
            arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection3", "textPrimary", "0-255"));
            arr.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", "0-255"));

            if (DisplayObserver != null) DisplayObserver.PageUpdateRequest(arr);
            
            WheelWidgetController wheelCtrlOct1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,  "wheel1");
            wheelCtrlOct1.UpdateValueInternally = true;
            wheelCtrlOct1.WheelValues = ipValues;
            wheelCtrlOct1.SetIntValueDelegate = (int v) =>
            {
                SetOctet(1, v);
            };

            WheelWidgetController wheelCtrlOct2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            wheelCtrlOct2.UpdateValueInternally = true;
            wheelCtrlOct2.WheelValues = ipValues;
            wheelCtrlOct2.SetIntValueDelegate = (int v) =>
            {
                SetOctet(2, v);
            };

            WheelWidgetController wheelCtrlOct3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
            wheelCtrlOct3.UpdateValueInternally = true;
            wheelCtrlOct3.WheelValues = ipValues;
            wheelCtrlOct3.SetIntValueDelegate = (int v) =>
            {
                SetOctet(3, v);
            };

            WheelWidgetController wheelCtrlOct4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4");
            wheelCtrlOct4.UpdateValueInternally = true;
            wheelCtrlOct4.WheelValues = ipValues;
            wheelCtrlOct4.SetIntValueDelegate = (int v) =>
            {
                SetOctet(4, v);
            };

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, wheelCtrlOct1);
            controllers.Add(2, wheelCtrlOct2);
            controllers.Add(3, wheelCtrlOct3);
            controllers.Add(4, wheelCtrlOct4);

            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();

            // Split into dot-separated parts. With fewer than four parts the wheels stay at their
            // initialized positions; parts beyond the fourth are ignored.
            string[] splittedIp = Mixer.DateTimeSettings.NTPAddress.Split('.');

            if (splittedIp.Length < 4) return;

            for (int i = 1; i <= 4; i++)
            {
                if (!controllers.ContainsKey(i)) continue;

                int octet = 0;

                // A part that is not an integer leaves that one wheel untouched while the others
                // are still loaded.
                if (!int.TryParse(splittedIp[i - 1].ToString(), out octet)) continue;

                (controllers[i] as WheelWidgetController).UpdateValue(false, octet);
            }

            // Ends by updating the shared time display of the date-time page.
            RefreshTime();
        }

        private void SetOctet(int index, int value)
        {
            // The address is rebuilt from all four wheels' SavedValue rather than from the
            // arguments, joined with dots, with none before the first octet.
            string ip = string.Empty;

            for (int i = 1; i <= 4; i++)
            {
                // Returning here leaves NTPAddress unchanged, so a half-edited address is never
                // stored.
                if ((controllers[i] as WheelWidgetController).SavedValue != (controllers[i] as WheelWidgetController).InstantValue) return;
                ip += (i == 1 ? "" : ".") + ipValues[(controllers[i] as WheelWidgetController).SavedValue];
            }

            Mixer.DateTimeSettings.NTPAddress = ip;
        }
    }
}
