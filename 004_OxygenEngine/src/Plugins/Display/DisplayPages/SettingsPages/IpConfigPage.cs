/*
 * Shows and edits the mixer's IP settings for one of two addresses on a four-slot menu page.
 * Refresh first calls SystemHelper.GetNetworkConfiguration with Mixer.IpSettings, then sends
 * label, panel and image updates to the display observer. For the first address it also shows DHCP
 * and gateway and wires a DHCP wheel into slot 1; for the second it hides those and disables slot
 * 1. KnobPress routes knobs 2–4 to other pages. Any other knob goes to the base handler, after
 * which the settings are applied with SystemHelper.SetNetworkConfiguration and the page is
 * redrawn.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class IpConfigPage : AbstractFourSlottedMenuPage, IpPage
    {
        /// <summary>
        /// Chosen once in the constructor. address1 selects Address1 and adds DHCP and gateway; any
        /// other mode shows Address2.
        /// </summary>
        private IpConfigMode configMode;
        public IpConfigPage(IpConfigMode mode)
        {
            TemplateName = "menu-global-config-ip-address";
            configMode = mode;
            ImagePath = EnumHelper.GetDescription(MainMenuImage.tcpip);
        }

        public override void KnobPress(int index)
        {
            // With DHCP on, the first-address screen ignores knobs 2–4, matching the panels
            // Refresh disables in that state. For example, knob 3 does nothing instead of opening
            // PageKnob3.
            if (index >=2 && index <=4 && Mixer.IpSettings.DHCP == true &&
                configMode == IpConfigMode.address1)
                return;
            // Knobs 2–4 only request a page change and return, so they neither apply network
            // settings nor redraw this page. With no observer they do nothing.
            if(index == 2)
            {
                if (DisplayObserver != null)
                    DisplayObserver.PageChangeRequest(this.PageKnob2);
                return;
            }
            if(index == 3)
            {
                if (DisplayObserver != null)
                    DisplayObserver.PageChangeRequest(this.PageKnob3);
                return;
            }
            if (index == 4)
            {
                if (DisplayObserver != null)
                    DisplayObserver.PageChangeRequest(this.PageKnob4);
                return;
            }

            // Remaining knobs, including knob 1, which holds the DHCP wheel on the first-address
            // screen, reach the base handler. The settings are then written to the system before
            // Refresh reads them back.
            base.KnobPress(index);
            SystemHelper.SetNetworkConfiguration(Mixer.IpSettings);
            this.Refresh();
        }
        public override void Refresh()
        {
            // Called with Mixer.IpSettings before any label is built, so every value shown comes
            // from that object after this call.
            SystemHelper.GetNetworkConfiguration(Mixer.IpSettings);
            JArray updates = new JArray();

            updates.Add(DisplayHelper.GetPropertyUpdate("lblIP", "textPrimary", 
                configMode == IpConfigMode.address1? Mixer.IpSettings.Address1.IP : Mixer.IpSettings.Address2.IP));
            updates.Add(DisplayHelper.GetPropertyUpdate("lblMask", "textPrimary",
                configMode == IpConfigMode.address1 ? Mixer.IpSettings.Address1.Mask : Mixer.IpSettings.Address2.Mask));

            if (configMode == IpConfigMode.address1)
            {
                updates.Add(DisplayHelper.GetPropertyUpdate("lblDhcpEnabled", "textPrimary",
                Mixer.IpSettings.DHCP == true ? "ON" : "OFF"));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblGateway", "textPrimary",
                Mixer.IpSettings.Gateway));
            }
            else
            {
                // The second-address screen has no DHCP or gateway, so those labels and two more
                // are hidden.
                updates.Add(DisplayHelper.GetPropertyUpdate("lblDhcpEnabled", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("lblGateway", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("taltavioLabel_3", "visible", 0));
                updates.Add(DisplayHelper.GetPropertyUpdate("taltavioLabel_9", "visible", 0));
            }
            if(DisplayObserver!= null)
                DisplayObserver.PageUpdateRequest(updates);
            if(configMode == IpConfigMode.address1)
            {
                JArray textUpdates = new JArray();
                // Panels 2–4 are disabled (0) while DHCP is on and enabled (1) when it is off, in
                // line with the guard in KnobPress.
                textUpdates.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection2", "enabled", Mixer.IpSettings.DHCP == true ? 0 : 1));
                textUpdates.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection3", "enabled", Mixer.IpSettings.DHCP == true ? 0 : 1));
                textUpdates.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection4", "enabled", Mixer.IpSettings.DHCP == true ? 0 : 1));
                if (DisplayObserver != null)
                    DisplayObserver.PageUpdateRequest(textUpdates);
                // A new DHCP wheel is built on every refresh, with OFF at index 0 and ON at index
                // 1, so DHCP true selects 1.
                WheelWidgetController dhcpController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelDhcp");
                dhcpController.UpdateValueInternally = true;
                dhcpController.WheelValues = new List<string>() { "OFF", "ON" };
                dhcpController.UpdateValue(false, Mixer.IpSettings.DHCP == true ? 1 : 0);
                dhcpController.SetIntValueDelegate = v => SetDHCP(v);
                base.Refresh();
                // Controllers are replaced after base.Refresh, leaving only the DHCP wheel under
                // key 1.
                controllers.Clear();
                controllers.Add(1, dhcpController);
                foreach (var c in controllers.Values)
                    c.Initialize();
            }
            else
            {
                base.Refresh();
                JArray forceTextUpdates = new JArray();
                // These are sent after base.Refresh: slot 1 is disabled, and slot 4's image is
                // hidden and its text set to empty.
                JObject eableSlotUpdate = DisplayHelper.GetPropertyUpdate("pnlBgSelection1", "enabled", 0);
                JObject imageHiddenUpdate = DisplayHelper.GetPropertyUpdate("imgSelection4", "visible", 0);
                JObject textUpdate = DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", "");

                forceTextUpdates.Add(eableSlotUpdate);
                forceTextUpdates.Add(imageHiddenUpdate);
                forceTextUpdates.Add(textUpdate);

                if (DisplayObserver != null)
                    DisplayObserver.PageUpdateRequest(forceTextUpdates);
            }
            JArray imageUpdates = new JArray();
            // Only slots with a non-empty image path get an imagePath update. The array is still
            // sent when it is empty.
            if (!string.IsNullOrEmpty(this.ImageSlot1))
                imageUpdates.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "imagePath", this.ImageSlot1));
            if (!string.IsNullOrEmpty(this.ImageSlot2))
                imageUpdates.Add(DisplayHelper.GetPropertyUpdate("imgSelection2", "imagePath", this.ImageSlot2));
            if (!string.IsNullOrEmpty(this.ImageSlot3))
                imageUpdates.Add(DisplayHelper.GetPropertyUpdate("imgSelection3", "imagePath", this.ImageSlot3));
            if (!string.IsNullOrEmpty(this.ImageSlot4))
                imageUpdates.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "imagePath", this.ImageSlot4));

            if (DisplayObserver != null)
                DisplayObserver.PageUpdateRequest(imageUpdates);
        }

        private void SetDHCP(int value)
        {
            // Any positive wheel value means on: 1 gives true, and 0 or a negative value gives
            // false.
            bool intvalue = (value <= 0) ? false : true;
            // Unchanged values are not written back. SetDHCP only changes Mixer.IpSettings; the
            // system call happens in KnobPress.
            if (intvalue == Mixer.IpSettings.DHCP)
                return;
            Mixer.IpSettings.DHCP = intvalue;
        }
    }
}
