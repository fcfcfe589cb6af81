/*
 * Builds the wheel controls for one of eight GPIO settings screens on a 3000plus mixer and binds
 * each wheel to one GPI or GPO mode property. The index given at construction picks the screen:
 * 0–3 cover the first board's inputs and outputs, and 4–7 repeat that layout for the board2
 * properties. Refresh rebuilds the controllers on every call and fills up to four slots. It then
 * registers and initializes those controllers, greys out slots whose channel is taken by a talkbox
 * microphone, and refreshes the base page again.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Each instance shows a single screen. The controller fields are shared across indexes, so the
    /// same field holds a first-board control on index 0 and its board2 counterpart on index 4. A
    /// field is only set on the indexes that use it.
    /// </summary>
    public class GPIOPage3kplus : AbstractChannelsStatusPage, INavigablePage
    {
        /// <summary>
        /// Fixed at construction. Values 0–7 select a screen, and any other value leaves every slot
        /// empty.
        /// </summary>
        private int pageIdx;
        // Page index 0
        private WheelWidgetController gpiTelco1Controller;
        private WheelWidgetController gpi1Controller;
        private WheelWidgetController gpi2Controller;
        private WheelWidgetController gpi3Controller;
        // Page index 1
        private WheelWidgetController gpi4Controller;
        // Page index 2
        private WheelWidgetController gpoTelco1Controller;
        private WheelWidgetController gpo1Controller;
        private WheelWidgetController gpo2Controller;
        private WheelWidgetController gpo3Controller;
        // Page index 3
        private WheelWidgetController gpo4Controller;
        private WheelWidgetController gpoOut3Controller;
        private WheelWidgetController gpoOut4Controller;
        public GPIOPage3kplus(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Slots are cleared first so that a screen with fewer controls, or a settings object
            // of another type, never keeps controllers from an earlier call.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;
            GPIOSettings gpioSettingsInstance = Mixer.GPIOSettings;
            // If the mixer's GPIO settings are not the 3000plus kind, the method returns here with
            // all slots null, without calling base.Refresh or touching controllers.
            if (!(gpioSettingsInstance is GPIOSettings3000plus gpio3kp))
                return;

            if (pageIdx == 0)
            {
                // Each lambda captures gpio3kp, the settings object read at the start of this
                // call, and writes the wheel value back cast to the mode enum. If
                // Mixer.GPIOSettings is later replaced, these wheels keep writing to the old
                // object until the next Refresh. A numeric cast to an enum does not check the
                // value against the defined modes.
                gpiTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI1_a = (GPIMode)v;
                }, gpio3kp.GPI1_a, "wheel1", "GPI1_a");
                gpiTelco1Controller.UpdateValueInternally = true;
                gpi1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI2_a = (GPIMode)v;
                }, gpio3kp.GPI2_a, "wheel1", "GPI2_a");
                gpi1Controller.UpdateValueInternally = true;
                gpi2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI2_b = (GPIMode)v;
                }, gpio3kp.GPI2_b, "wheel2", "GPI2_b");
                gpi2Controller.UpdateValueInternally = true;
                gpi3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI1_b = (GPIMode)v;
                }, gpio3kp.GPI1_b, "wheel3", "GPI1_b");
                gpi3Controller.UpdateValueInternally = true;
                // Slot order on screen follows these assignments, not the field names. Slot 1 is
                // TELCO 1 backed by GPI1_a, slot 2 is GPI2_a, slot 3 is GPI2_b and slot 4 is
                // GPI1_b.
                ctrlSlot1 = gpiTelco1Controller;
                ctrlSlot2 = gpi1Controller;
                ctrlSlot3 = gpi2Controller;
                ctrlSlot4 = gpi3Controller;
                gpiTelco1Controller.Description = "GPI TELCO 1";
                gpi1Controller.Description = "GPI 1";
                gpi2Controller.Description = "GPI 2";
                gpi3Controller.Description = "GPI 3";
            }
            else if (pageIdx == 1)
            {
                // Only slot 1 is filled here. Slots 2–4 stay null and are left out of controllers
                // below.
                gpi4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI3_b = (GPIMode)v;
                }, gpio3kp.GPI3_b, "wheel4", "GPI3_b");
                gpi4Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpi4Controller;
                gpi4Controller.Description = "GPI 4";
            }
            else if (pageIdx == 2)
            {
                gpoTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO1_a = (GPOMode)v;
                }, gpio3kp.GPO1_a, "wheel1", "GPO1_a");
                gpoTelco1Controller.UpdateValueInternally = true;
                gpo1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO2_a = (GPOMode)v;
                }, gpio3kp.GPO2_a, "wheel1", "GPO2_a");
                gpo1Controller.UpdateValueInternally = true;
                gpo2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO2_b = (GPOMode)v;
                }, gpio3kp.GPO2_b, "wheel2", "GPO2_b");
                gpo2Controller.UpdateValueInternally = true;
                gpo3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO3_a = (GPOMode)v;
                }, gpio3kp.GPO3_a, "wheel3", "GPO3_a");
                gpo3Controller.UpdateValueInternally = true;
                // Same layout as index 0, for outputs: TELCO 1 from GPO1_a, then GPO2_a, GPO2_b
                // and GPO3_a.
                ctrlSlot1 = gpoTelco1Controller;
                ctrlSlot2 = gpo1Controller;
                ctrlSlot3 = gpo2Controller;
                ctrlSlot4 = gpo3Controller;
                gpoTelco1Controller.Description = "GPO TELCO 1";
                gpo1Controller.Description = "GPO 1";
                gpo2Controller.Description = "GPO 2";
                gpo3Controller.Description = "GPO 3";
            }
            else if (pageIdx == 3)
            {
                // Three slots: GPO3_b, then the guest and studio outputs labelled OUT 3 and OUT 4.
                // Slot 4 stays null.
                gpo4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO3_b = (GPOMode)v;
                }, gpio3kp.GPO3_b, "wheel4", "GPO3_b");
                gpo4Controller.UpdateValueInternally = true;
                gpoOut3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPOGuest = (GPOMode)v;
                }, gpio3kp.GPOGuest, "wheel1", "GPOGuest");
                gpoOut3Controller.UpdateValueInternally = true;
                gpoOut4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPOStudio = (GPOMode)v;
                }, gpio3kp.GPOStudio, "wheel2", "GPOStudio");
                gpoOut4Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpo4Controller;
                ctrlSlot2 = gpoOut3Controller;
                ctrlSlot3 = gpoOut4Controller;
                gpo4Controller.Description = "GPO 4";
                gpoOut3Controller.Description = "OUT 3";
                gpoOut4Controller.Description = "OUT 4";
            }
            else if (pageIdx == 4)
            {
                // Indexes 4–7 mirror 0–3 field for field, but bind the _board2 properties and
                // label the telco and output slots TELCO 2, OUT 7 and OUT 8.
                gpiTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI1_a_board2 = (GPIMode)v;
                }, gpio3kp.GPI1_a_board2, "wheel1", "GPI1_a_board2");
                gpiTelco1Controller.UpdateValueInternally = true;
                gpi1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI2_a_board2 = (GPIMode)v;
                }, gpio3kp.GPI2_a_board2, "wheel1", "GPI2_a_board2");
                gpi1Controller.UpdateValueInternally = true;
                gpi2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI2_b_board2 = (GPIMode)v;
                }, gpio3kp.GPI2_b_board2, "wheel2", "GPI2_b_board2");
                gpi2Controller.UpdateValueInternally = true;
                gpi3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI1_b_board2 = (GPIMode)v;
                }, gpio3kp.GPI1_b_board2, "wheel3", "GPI1_b_board2");
                gpi3Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpiTelco1Controller;
                ctrlSlot2 = gpi1Controller;
                ctrlSlot3 = gpi2Controller;
                ctrlSlot4 = gpi3Controller;
                gpiTelco1Controller.Description = "GPI TELCO 2";
                gpi1Controller.Description = "GPI 1";
                gpi2Controller.Description = "GPI 2";
                gpi3Controller.Description = "GPI 3";
            }
            else if (pageIdx == 5)
            {
                gpi4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPI3_b_board2 = (GPIMode)v;
                }, gpio3kp.GPI3_b_board2, "wheel4", "GPI3_b_board2");
                gpi4Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpi4Controller;
                gpi4Controller.Description = "GPI 4";
            }
            else if (pageIdx == 6)
            {
                gpoTelco1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO1_a_board2 = (GPOMode)v;
                }, gpio3kp.GPO1_a_board2, "wheel1", "GPO1_a_board2");
                gpoTelco1Controller.UpdateValueInternally = true;
                gpo1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO2_a_board2 = (GPOMode)v;
                }, gpio3kp.GPO2_a_board2, "wheel1", "GPO2_a_board2");
                gpo1Controller.UpdateValueInternally = true;
                gpo2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO2_b_board2 = (GPOMode)v;
                }, gpio3kp.GPO2_b_board2, "wheel2", "GPO2_b_board2");
                gpo2Controller.UpdateValueInternally = true;
                gpo3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO3_a_board2 = (GPOMode)v;
                }, gpio3kp.GPO3_a_board2, "wheel3", "GPO3_a_board2");
                gpo3Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpoTelco1Controller;
                ctrlSlot2 = gpo1Controller;
                ctrlSlot3 = gpo2Controller;
                ctrlSlot4 = gpo3Controller;
                gpoTelco1Controller.Description = "GPO TELCO 2";
                gpo1Controller.Description = "GPO 1";
                gpo2Controller.Description = "GPO 2";
                gpo3Controller.Description = "GPO 3";
            }
            else if (pageIdx == 7)
            {
                gpo4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPO3_b_board2 = (GPOMode)v;
                }, gpio3kp.GPO3_b_board2, "wheel4", "GPO3_b_board2");
                gpo4Controller.UpdateValueInternally = true;
                gpoOut3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPOGuest_board2 = (GPOMode)v;
                }, gpio3kp.GPOGuest_board2, "wheel1", "GPOGuest_board2");
                gpoOut3Controller.UpdateValueInternally = true;
                gpoOut4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, v =>
                {
                    gpio3kp.GPOStudio_board2 = (GPOMode)v;
                }, gpio3kp.GPOStudio_board2, "wheel2", "GPOStudio_board2");
                gpoOut4Controller.UpdateValueInternally = true;
                ctrlSlot1 = gpo4Controller;
                ctrlSlot2 = gpoOut3Controller;
                ctrlSlot3 = gpoOut4Controller;
                gpo4Controller.Description = "GPO 4";
                gpoOut3Controller.Description = "OUT 7";
                gpoOut4Controller.Description = "OUT 8";
            }


            // All four slots are enabled before the first base refresh, including empty ones. The
            // talkbox checks below then disable individual slots.
            Slot1Enabled = true;
            Slot2Enabled = true;
            Slot3Enabled = true;
            Slot4Enabled = true;

            
            base.Refresh();

            
            // add active widget controllers to the screen
            controllers.Clear();
            // Keys 1–4 are slot numbers, and only filled slots are added. Index 3 yields keys 1–3,
            // and index 1 yields only key 1.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            // initialize all widget controllers
            foreach (var c in controllers.Values)
                c.Initialize();

            // A slot is disabled when the talkbox flag for its mic is set. For example, on index 0
            // with Mic4Talkbox true and Mic5Talkbox false, slots 2 and 3 are disabled while slots
            // 1 and 4 stay enabled. Indexes 3 and 7 have no such rule.
            if (pageIdx == 0)
            {
                Slot2Enabled = !gpio3kp.Mic4Talkbox;
                Slot3Enabled = !gpio3kp.Mic4Talkbox;
                Slot4Enabled = !gpio3kp.Mic5Talkbox;
            }
            else if (pageIdx == 1)
            {
                Slot1Enabled = !gpio3kp.Mic5Talkbox;
            }
            else if (pageIdx == 2)
            {
                Slot2Enabled = !gpio3kp.Mic4Talkbox;
                Slot3Enabled = !gpio3kp.Mic5Talkbox;
            }
            else if (pageIdx == 3)
            {
            }
            else if (pageIdx == 4)
            {
                // Board2 screens use Mic9Talkbox in place of Mic4Talkbox and Mic10Talkbox in place
                // of Mic5Talkbox, slot for slot.
                Slot2Enabled = !gpio3kp.Mic9Talkbox;
                Slot3Enabled = !gpio3kp.Mic9Talkbox;
                Slot4Enabled = !gpio3kp.Mic10Talkbox;
            }
            else if (pageIdx == 5)
            {
                Slot1Enabled = !gpio3kp.Mic10Talkbox;
            }
            else if (pageIdx == 6)
            {
                Slot2Enabled = !gpio3kp.Mic9Talkbox;
                Slot3Enabled = !gpio3kp.Mic10Talkbox;
            }
            else if (pageIdx == 7)
            {
            }

            // This second base refresh runs after the talkbox rules, so the base page is called
            // with the final enabled flags and the rebuilt controllers.
            base.Refresh();

        }
    }
}
