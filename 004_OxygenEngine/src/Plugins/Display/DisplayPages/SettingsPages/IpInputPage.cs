/*
 * Edits one IPv4 value of the mixer's network settings with four wheels, one per octet from 0 to
 * 255; the IpInputMode given at construction picks the value. Refresh loads the current
 * configuration into Mixer.IpSettings, shows the related address details in labels, rebuilds the
 * wheels and sets them to the stored value. When a wheel calls back, SetOctet rebuilds the whole
 * address from the four saved wheel values. It drops IP or mask changes that
 * SystemHelper.CheckSameSubnet flags between the two addresses, stores any other change and raises
 * a flag. KnobPress applies the flagged settings once no wheel holds an uncommitted value, then
 * refreshes.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class IpInputPage : AbstractFourSlottedMenuPage, IpPage
    {
        /// <summary>
        /// Selects the address, mask, gateway or DNS entry the wheels edit, and which address block
        /// the labels show.
        /// </summary>
        private IpInputMode ipInput;
        /// <summary>
        /// Octet strings 0 to 255 in order, so a wheel index equals the octet value: index 192
        /// holds "192".
        /// </summary>
        private List<string> ipValues;
        /// <summary>
        /// Set by SetOctet after an accepted change, and cleared by KnobPress when it pushes
        /// Mixer.IpSettings to the system.
        /// </summary>
        private Boolean setNetworkConfiguration = false;

        public IpInputPage(IpInputMode ipInput) : base()
        {
            TemplateName = "menu-global-config-ip-input";
            this.ipInput = ipInput;

            ipValues = new List<string>();
            for (int i = 0; i <= 255; i++) ipValues.Add(i.ToString());

            ImagePath = EnumHelper.GetDescription(MainMenuImage.tcpip);
        }

        public override void KnobPress(int index)
        {
            base.KnobPress(index);

            // A wheel whose instant value differs from its saved one is still being edited, so
            // nothing is applied until all four match.
            for (int i = 1; i <= 4; i++)
            {
                if ((this.controllers[i] as WheelWidgetController).SavedValue != (this.controllers[i] as WheelWidgetController).InstantValue) return;
            }

            if (setNetworkConfiguration)
            {
                setNetworkConfiguration = false;
                SystemHelper.SetNetworkConfiguration(Mixer.IpSettings);
                // Rereads the configuration through SystemHelper, so the page shows what was just
                // applied.
                this.Refresh();
            }
        }

        public override void Refresh()
        {
            // Loads Mixer.IpSettings before anything else, so labels and wheels start from the
            // configuration SystemHelper returns.
            SystemHelper.GetNetworkConfiguration(Mixer.IpSettings);

            JArray updates = new JArray();
            // Modes for address 1, gateway and DNS show address 1 with the DHCP state and gateway.
            // The ip2 and mask2 modes show address 2 and hide the DHCP, gateway and two other
            // labels.
            if (ipInput == IpInputMode.ip1 || ipInput == IpInputMode.mask1 || ipInput == IpInputMode.gw || ipInput == IpInputMode.dns)
            {
                updates.Add(DisplayHelper.GetPropertyUpdate("lblIP", "textPrimary", Mixer.IpSettings.Address1.IP));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblMask", "textPrimary", Mixer.IpSettings.Address1.Mask));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblDhcpEnabled", "textPrimary", (Mixer.IpSettings.DHCP ? "ON" : "OFF") ));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblGateway", "textPrimary", Mixer.IpSettings.Gateway ));
            }
            else
            {
                updates.Add(DisplayHelper.GetPropertyUpdate("lblIP", "textPrimary", Mixer.IpSettings.Address2.IP));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblMask", "textPrimary", Mixer.IpSettings.Address2.Mask));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblDhcpEnabled", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblGateway", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("axelLabel_3", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("axelLabel_9", "visible", 0));
            }
            if (DisplayObserver != null) DisplayObserver.PageUpdateRequest(updates);


            // Each wheel reports to SetOctet with its slot number, and none restores its saved
            // value on dispose.
            WheelWidgetController wheel1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel1");
            wheel1.UpdateValueInternally = true;
            wheel1.WheelValues = ipValues;
            wheel1.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(1, v);
            });
            wheel1.RestoreSaveValueOnDispose = false;

            WheelWidgetController wheel2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            wheel2.UpdateValueInternally = true;
            wheel2.WheelValues = ipValues;
            wheel2.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(2, v);
            });
            wheel2.RestoreSaveValueOnDispose = false;

            WheelWidgetController wheel3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
            wheel3.UpdateValueInternally = true;
            wheel3.WheelValues = ipValues;
            wheel3.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(3, v);
            });
            wheel3.RestoreSaveValueOnDispose = false;

            WheelWidgetController wheel4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel4");
            wheel4.UpdateValueInternally = true;
            wheel4.WheelValues = ipValues;
            wheel4.SetIntValueDelegate = new Action<int>((v) => {
                SetOctet(4, v);
            });
            wheel4.RestoreSaveValueOnDispose = false;

            // The base refresh runs before the controllers dictionary is replaced, so keys 1 to 4
            // end up holding these wheels, which KnobPress and SetOctet read by key.
            base.Refresh();

            controllers.Clear();
            controllers.Add(1, wheel1);
            controllers.Add(2, wheel2);
            controllers.Add(3, wheel3);
            controllers.Add(4, wheel4);
            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();

            // Fallback for a mode with no matching branch, which sets all four wheels to 0.
            String ip = "0.0.0.0";
            if (ipInput == IpInputMode.ip1) ip = Mixer.IpSettings.Address1.IP;
            else if (ipInput == IpInputMode.ip2) ip = Mixer.IpSettings.Address2.IP;
            else if (ipInput == IpInputMode.mask1) ip = Mixer.IpSettings.Address1.Mask;
            else if (ipInput == IpInputMode.mask2) ip = Mixer.IpSettings.Address2.Mask;
            else if (ipInput == IpInputMode.gw) ip = Mixer.IpSettings.Gateway;
            else if (ipInput == IpInputMode.dns) ip = Mixer.IpSettings.DNS;

            String[] ipParts = ip.Split('.');
            // An address with fewer than four dot-separated parts leaves the wheels at their
            // initialized positions; parts past the fourth are ignored.
            if (ipParts.Length < 4) return;

            for (int i = 1; i <= 4; i++)
            {
                if (!controllers.ContainsKey(i)) continue;
                Int32 an = 0;
                // A non-numeric part skips only its wheel; otherwise the number is the wheel
                // index, so "10" selects index 10.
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

            // In address and mask modes the candidate takes the place of its own field in the
            // subnet check between address 1 and address 2. When CheckSameSubnet returns true the
            // change is dropped and the flag is left as it was.
            if (ipInput == IpInputMode.ip1)
            {
                if (SystemHelper.CheckSameSubnet(ip, Mixer.IpSettings.Address1.Mask, Mixer.IpSettings.Address2.IP, Mixer.IpSettings.Address2.Mask)) return;
                Mixer.IpSettings.Address1.IP = ip;
                setNetworkConfiguration = true;
            }
            else if (ipInput == IpInputMode.ip2)
            {
                if (SystemHelper.CheckSameSubnet(Mixer.IpSettings.Address1.IP, Mixer.IpSettings.Address1.Mask, ip, Mixer.IpSettings.Address2.Mask)) return;
                Mixer.IpSettings.Address2.IP = ip;
                setNetworkConfiguration = true;
            }
            else if (ipInput == IpInputMode.mask1)
            {
                if (SystemHelper.CheckSameSubnet(Mixer.IpSettings.Address1.IP, ip, Mixer.IpSettings.Address2.IP, Mixer.IpSettings.Address2.Mask)) return;
                Mixer.IpSettings.Address1.Mask = ip;
                setNetworkConfiguration = true;
            }
            else if (ipInput == IpInputMode.mask2)
            {
                if (SystemHelper.CheckSameSubnet(Mixer.IpSettings.Address1.IP, Mixer.IpSettings.Address1.Mask, Mixer.IpSettings.Address2.IP, ip)) return;
                Mixer.IpSettings.Address2.Mask = ip;
                setNetworkConfiguration = true;
            }
            else if (ipInput == IpInputMode.gw)
            {
                // Gateway and DNS are stored without a subnet check.
                Mixer.IpSettings.Gateway = ip;
                setNetworkConfiguration = true;
            }
            else if (ipInput == IpInputMode.dns)
            {
                Mixer.IpSettings.DNS = ip;
                setNetworkConfiguration = true;
            }
        }
    }
}
