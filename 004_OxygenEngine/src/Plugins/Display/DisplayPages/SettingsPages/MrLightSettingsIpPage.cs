/*
 * Edits a light device's DeviceIp with four wheels, one per octet from 0 to 255. SetDevice
 * supplies the device, and Refresh rebuilds the wheels and sets them from its current address.
 * When a wheel calls back, SetOctet joins the four saved wheel values into a dotted string and
 * writes it to the device without further checks. KnobPress refreshes the page once no wheel holds
 * an uncommitted value.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class MrLightSettingsIpPage : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Index i holds the text of i, so wheel indexes map straight to octet values.
        /// </summary>
        private List<String> ipValues;
        /// <summary>
        /// MrLightSettingsPage calls SetDevice before switching to this page. While the device is
        /// null the wheels stay at their initial positions and edits are not stored.
        /// </summary>
        private Model.Settings.MrLightRgb.MrLightRgbSettingsDevice device;

        public MrLightSettingsIpPage() : base()
        {
            PageName = "DEVICE IP";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.tcpip);

            ipValues = new List<String>();
            for (int i = 0; i <= 255; i++) ipValues.Add(i.ToString());
        }

        public void SetDevice(Model.Settings.MrLightRgb.MrLightRgbSettingsDevice device)
        {
            this.device = device;
        }

        public override void KnobPress(int index)
        {
            base.KnobPress(index);

            // Refreshes only after all four wheels have committed, so an edit in progress is not
            // reset.
            for (int i = 1; i <= 4; i++)
            {
                if ((this.controllers[i] as WheelWidgetController).SavedValue != (this.controllers[i] as WheelWidgetController).InstantValue) return;
            }

            this.Refresh();
        }

        public override void Refresh()
        {
            LabelSlot1 = "0-255";
            LabelSlot2 = "0-255";
            LabelSlot3 = "0-255";
            LabelSlot4 = "0-255";

            WheelWidgetController wheel1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel1");
            wheel1.UpdateValueInternally = true;
            wheel1.WheelValues = ipValues;
            wheel1.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(1, v);
            });

            WheelWidgetController wheel2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            wheel2.UpdateValueInternally = true;
            wheel2.WheelValues = ipValues;
            wheel2.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(2, v);
            });

            WheelWidgetController wheel3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
            wheel3.UpdateValueInternally = true;
            wheel3.WheelValues = ipValues;
            wheel3.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(3, v);
            });

            WheelWidgetController wheel4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4");
            wheel4.UpdateValueInternally = true;
            wheel4.WheelValues = ipValues;
            wheel4.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(4, v);
            });

            // Slots are filled before base.Refresh and then registered under keys 1 to 4, which
            // KnobPress and SetOctet read.
            ctrlSlot1 = wheel1;
            ctrlSlot2 = wheel2;
            ctrlSlot3 = wheel3;
            ctrlSlot4 = wheel4;

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, ctrlSlot1);
            controllers.Add(2, ctrlSlot2);
            controllers.Add(3, ctrlSlot3);
            controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();

            if (device == null) return;
            String ip = device.DeviceIp;

            String[] ipParts = ip.Split('.');
            // Fewer than four parts leaves the wheels unset; a non-numeric part skips its wheel,
            // and a number such as 42 selects index 42.
            if (ipParts.Length < 4) return;

            for (int i = 1; i <= 4; i++)
            {
                if (!controllers.ContainsKey(i)) continue;
                Int32 an = 0;
                if (!Int32.TryParse(ipParts[i - 1].ToString(), out an)) continue;
                (controllers[i] as WheelWidgetController).UpdateValue(false, an);
            }
        }

        private void SetOctet(Int32 index, Int32 value)
        {
            String ip = string.Empty;
            for (int i = 1; i <= 4; i++)
            {
                if ((this.controllers[i] as WheelWidgetController).SavedValue != (this.controllers[i] as WheelWidgetController).InstantValue) return;
                ip += (i == 1 ? "" : ".") + ipValues[(this.controllers[i] as WheelWidgetController).SavedValue];
            }

            if (device == null) return;
            device.DeviceIp = ip;
        }
    }
}
