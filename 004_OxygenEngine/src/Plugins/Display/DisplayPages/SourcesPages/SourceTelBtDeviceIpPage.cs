/*
 * Edits the four octets of a telco source's device IP with four wheels, each listing "0" to "255".
 * Refresh builds the wheels, keys them 1–4 in the controllers dictionary and sets each wheel from
 * the dotted DeviceSettings.DeviceIp string. When a wheel reports a value, SetOctet rebuilds the
 * whole address from all four wheels' saved positions and writes it back. It does so only when no
 * wheel has a pending instant value. KnobPress re-runs Refresh under the same condition.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceTelBtDeviceIpPage: AbstractGraphSourcePage
    {
        /// <summary>
        /// Holds "0" through "255", so a wheel position equals the octet it shows: position 192
        /// displays "192".
        /// </summary>
        List<string> ipValues;
        public SourceTelBtDeviceIpPage()
        {
            PageName = "DEVICE IP";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.tcpip);
            this.ipValues = new List<string>();
            for (int k = 0; k <= 255; k++)
            {
                ipValues.Add(k.ToString());
            }
        }

        /// <summary>
        /// After the base handling, Refresh runs only if every wheel's instant value equals its
        /// saved one; while any wheel has an unconfirmed change, the press does not rebuild the
        /// wheels.
        /// </summary>
        public override void KnobPress(int index)
        {
            base.KnobPress(index);

            for (int k = 1; k <= 4; k++)
            {
                // Relies on Refresh having added keys 1 to 4; the cast result is used without a
                // null check.
                var ctrl1 = controllers[k] as WheelWidgetController;
                if (ctrl1.SavedValue != ctrl1.InstantValue)
                    return;
            }

            Refresh();
        }

        public override void Refresh()
        {
            LabelSlot1 = "0-255";
            LabelSlot2 = "0-255";
            LabelSlot3 = "0-255";
            LabelSlot4 = "0-255";


            var ctrl1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel1");
            ctrl1.UpdateValueInternally = true;
            ctrl1.WheelValues = ipValues;
            // Every wheel's delegate leads to SetOctet, which rebuilds the address from all four
            // wheels rather than from the single changed value.
            ctrl1.SetIntValueDelegate = (int v) =>
            {
                SetOctet(1, v);
            };

            var ctrl2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            ctrl2.UpdateValueInternally = true;
            ctrl2.WheelValues = ipValues;

            ctrl2.SetIntValueDelegate = (int v) =>
            {
                SetOctet(2, v);
            };

            var ctrl3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
            ctrl3.UpdateValueInternally = true;
            ctrl3.WheelValues = ipValues;

            ctrl3.SetIntValueDelegate = (int v) =>
            {
                SetOctet(3, v);
            };

            var ctrl4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4");
            ctrl4.UpdateValueInternally = true;
            ctrl4.WheelValues = ipValues;

            ctrl4.SetIntValueDelegate = (int v) =>
            {
                SetOctet(4, v);
            };

            ctrlSlot1 = ctrl1;
            ctrlSlot2 = ctrl2;
            ctrlSlot3 = ctrl3;
            ctrlSlot4 = ctrl4;

            base.Refresh();

            {
                controllers.Clear();
                // Unlike the other pages, all four slots are always filled here, so keys 1–4 are
                // always present.
                controllers.Add(1, ctrlSlot1);
                controllers.Add(2, ctrlSlot2);
                controllers.Add(3, ctrlSlot3);
                controllers.Add(4, ctrlSlot4);

                foreach (var c in controllers.Values)
                {
                    c.Initialize();
                }
            }

            SourceTelco srcTelco;
            srcTelco = Source as SourceTelco;
            if (srcTelco == null)
                return;
            if (srcTelco.DeviceSettings == null)
                return;
            var ip = srcTelco.DeviceSettings.DeviceIp;
            string[] ips = ip.Split('.');
            if (ips.Length < 4)
                return;
            for (int i = 1; i <= 4; i++)
            {
                if (!controllers.ContainsKey(i))
                    continue;
                int id = 0;
                if (!int.TryParse(ips[i - 1].ToString(), out id))
                    continue;
                (controllers[i] as WheelWidgetController).UpdateValue(false, id);
            }
        }

        private void SetOctet(int index, int value)
        {
            string newIp = string.Empty;
            for (int i = 1; i <= 4; i++)
            {
                var ctrl = controllers[i] as WheelWidgetController;
                if (ctrl.SavedValue != ctrl.InstantValue)
                    return;
                
                newIp += (i == 1 ? "" : ".") + ipValues[ctrl.SavedValue];
            }

            SourceTelco srcTelco;
            srcTelco = Source as SourceTelco;
            if (srcTelco == null)
                return;
            if (srcTelco.DeviceSettings == null)
                return;
            // The address is stored only for a telco source that has DeviceSettings; otherwise the
            // rebuilt string is discarded.
            srcTelco.DeviceSettings.DeviceIp = newIp;
        }
    }
}
