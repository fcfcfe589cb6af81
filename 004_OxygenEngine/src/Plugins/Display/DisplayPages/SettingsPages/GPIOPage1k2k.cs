/*
 * Shows the GPIO settings of a GPIOSettings1000 as wheel controls on four display pages, picked by
 * the index given at construction: GPI wheels on pages 0 and 1, GPO and guest/studio output wheels
 * on pages 2 and 3. Refresh builds the wheels from the current values, fills up to four slots,
 * enables every slot, refreshes the base, then rebuilds and initializes the numbered controllers
 * map. It then disables slots tied to the Mic4Talkbox and Mic5Talkbox flags and refreshes the base
 * again.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class GPIOPage1k2k : AbstractChannelsStatusPage, INavigablePage, IDisplayPage
    {
        /// <summary>
        /// Fixed for the page's lifetime. Values 0 to 3 select a page; any other value gives a page
        /// with no wheels and all slots enabled.
        /// </summary>
        private int pageIdx;

        // GPI Pages
        private WheelWidgetController gpiTelco1Controller, gpi1Controller, gpi2Controller, gpi3Controller,
            gpi4Controller;

        // GPO Pages
        private WheelWidgetController gpoTelco1Controller, gpo1Controller, gpo2Controller, gpo3Controller,
            gpo4Controller;

        private WheelWidgetController gpoOut3Controller, gpoOut4Controller;


        public GPIOPage1k2k(int pageIdx) : base()
        {
            this.pageIdx = pageIdx;
        }


        public override void Refresh()
        {
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;


            // The as-cast gives null both when no settings exist and when they are of another
            // type. Either case returns before any slot flag, base refresh or controllers map
            // change, so earlier controllers stay registered.
            var gpio1k2k = Mixer.GPIOSettings as GPIOSettings1000;
            if (gpio1k2k == null)
                return;

            if (pageIdx == 0)
            {
                // The setters capture this local settings object, so a later choice writes to the
                // object read during this Refresh even if Mixer.GPIOSettings has since been
                // replaced.
                gpiTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPI1_a = (GPIMode)v; }, gpio1k2k.GPI1_a, "wheel1", "GPI1_a");
                gpiTelco1Controller.UpdateValueInternally = true;

                // Labels do not follow field names. GPI 1 edits GPI2_a, GPI 2 edits GPI2_b and GPI
                // 3 edits GPI1_b, and page 1's GPI 4 edits GPI3_b.
                gpi1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPI2_a = (GPIMode)v; }, gpio1k2k.GPI2_a, "wheel1", "GPI2_a");
                gpi1Controller.UpdateValueInternally = true;

                gpi2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPI2_b = (GPIMode)v; }, gpio1k2k.GPI2_b, "wheel2", "GPI2_b");
                gpi2Controller.UpdateValueInternally = true;

                gpi3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPI1_b = (GPIMode)v; }, gpio1k2k.GPI1_b, "wheel3", "GPI1_b");
                gpi3Controller.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpiTelco1Controller;
                ctrlSlot2 = gpi1Controller;
                ctrlSlot3 = gpi2Controller;
                ctrlSlot4 = gpi3Controller;

                // Ogni wheel deve avere un nome
                gpiTelco1Controller.Description = "GPI TELCO 1";
                gpi1Controller.Description = "GPI 1";
                gpi2Controller.Description = "GPI 2";
                gpi3Controller.Description = "GPI 3";
            }
            else if (pageIdx == 1)
            {
                gpi4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPI3_b = (GPIMode)v; }, gpio1k2k.GPI3_b, "wheel4", "GPI3_b");
                gpi4Controller.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpi4Controller;

                // Ogni wheel deve avere un nome
                gpi4Controller.Description = "GPI 4";
            }
            else if (pageIdx == 2)
            {
                // Outputs are mapped the same way: GPO 1 edits GPO2_a, GPO 2 edits GPO2_b, GPO 3
                // edits GPO3_a, and page 3's GPO 4 edits GPO3_b.
                gpoTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPO1_a = (GPOMode)v; }, gpio1k2k.GPO1_a, "wheel1", "GPO1_a");
                gpoTelco1Controller.UpdateValueInternally = true;

                gpo1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPO2_a = (GPOMode)v; }, gpio1k2k.GPO2_a, "wheel1", "GPO2_a");
                gpo1Controller.UpdateValueInternally = true;

                gpo2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPO2_b = (GPOMode)v; }, gpio1k2k.GPO2_b, "wheel2", "GPO2_b");
                gpo2Controller.UpdateValueInternally = true;

                gpo3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPO3_a = (GPOMode)v; }, gpio1k2k.GPO3_a, "wheel3", "GPO3_a");
                gpo3Controller.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpoTelco1Controller;
                ctrlSlot2 = gpo1Controller;
                ctrlSlot3 = gpo2Controller;
                ctrlSlot4 = gpo3Controller;

                // Ogni wheel deve avere un nome
                gpoTelco1Controller.Description = "GPO TELCO 1";
                gpo1Controller.Description = "GPO 1";
                gpo2Controller.Description = "GPO 2";
                gpo3Controller.Description = "GPO 3";
            }
            else if (pageIdx == 3)
            {
                gpo4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPO3_b = (GPOMode)v; }, gpio1k2k.GPO3_b, "wheel4", "GPO3_b");
                gpo4Controller.UpdateValueInternally = true;

                // OUT 3 edits GPOGuest and OUT 4 edits GPOStudio. With GPO 4 in slot 1, this page
                // fills three slots and slot 4 stays null.
                gpoOut3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPOGuest = (GPOMode)v; }, gpio1k2k.GPOGuest, "wheel1", "GPOGuest");
                gpoOut3Controller.UpdateValueInternally = true;

                gpoOut4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { gpio1k2k.GPOStudio = (GPOMode)v; }, gpio1k2k.GPOStudio, "wheel2", "GPOStudio");
                gpoOut4Controller.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpo4Controller;
                ctrlSlot2 = gpoOut3Controller;
                ctrlSlot3 = gpoOut4Controller;

                // Ogni wheel deve avere un nome
                gpo4Controller.Description = "GPO 4";
                gpoOut3Controller.Description = "OUT 3";
                gpoOut4Controller.Description = "OUT 4";
            }

            // Every slot is re-enabled on each Refresh, so a slot disabled under an earlier
            // talkbox state is enabled again once the flag clears.
            Slot1Enabled = true;
            Slot2Enabled = true;
            Slot3Enabled = true;
            Slot4Enabled = true;

            base.Refresh();
            // The map is cleared and refilled with keys 1 to 4 from the non-null slots. Page 1
            // ends with only key 1 and page 3 with keys 1 to 3.
            controllers.Clear();
            if (ctrlSlot1 != null)
                controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null)
                controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null)
                controllers.Add(4, ctrlSlot4);

            foreach (var ctrl in controllers.Values)
                ctrl.Initialize();

            // Talkbox flags disable the slots tied to them. On page 0 with Mic4Talkbox true and
            // Mic5Talkbox false, slots 2 and 3 (GPI2_a, GPI2_b) turn off and slot 4 (GPI1_b) stays
            // on.
            if (pageIdx == 0)
            {
                Slot2Enabled = !gpio1k2k.Mic4Talkbox;
                Slot3Enabled = !gpio1k2k.Mic4Talkbox;
                Slot4Enabled = !gpio1k2k.Mic5Talkbox;
            }
            else if (pageIdx == 1)
            {
                Slot1Enabled = !gpio1k2k.Mic5Talkbox;
            }
            else if (pageIdx == 2)
            {
                // Mic4Talkbox turns off GPO 1 (GPO2_a) and Mic5Talkbox turns off GPO 2 (GPO2_b).
                // Page 3 has no talkbox dependency, so its slots stay enabled.
                Slot2Enabled = !gpio1k2k.Mic4Talkbox;
                Slot3Enabled = !gpio1k2k.Mic5Talkbox;
            }
            else if (pageIdx == 3)
            {
             
            }

            // The base refresh runs a second time because the enable flags changed after the first
            // call.
            base.Refresh();
        }

    }
}
