/*
 * Shows the mixer's GPIO settings as wheel controls on a display settings page. The index given at
 * construction picks one of three groups: four GPI modes, four GPO modes, or the studio and guest
 * GPO modes. Each Refresh builds the wheels from the current values in Mixer.GPIOSettings and puts
 * them in up to four slots. It then calls the base refresh, rebuilds the numbered controllers map
 * from the filled slots and initializes each controller. A wheel writes a choice back through a
 * lambda that casts the selected integer to the mode enum.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class GPIOPage : AbstractChannelsStatusPage, INavigablePage, IDisplayPage
    {
        /// <summary>
        /// Fixed for the page's lifetime. 0 gives the GPI wheels, 1 the GPO wheels and 2 the
        /// studio/guest wheels; any other value leaves every slot and the controllers map empty
        /// after Refresh.
        /// </summary>
        private int pageIdx;

        // Page 0: GPI
        private WheelWidgetController gpi1aController, gpi1bController, gpi2aController, gpi2bController;

        // Page 1: GPO
        private WheelWidgetController gpo1aController, gpo1bController, gpo2aController, gpo2bController;

        // Page 2: Guest/Studio
        private WheelWidgetController gpoStudioController, gpoGuestController;

        public GPIOPage(int pageIdx) : base()
        {
            this.pageIdx = pageIdx;
        }


        public override void Refresh()
        {
            // Slots are cleared first, so a page that fills fewer than four, such as page 2,
            // leaves the rest null, and those are skipped when the controllers map is rebuilt.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            // Without settings the method returns before base.Refresh and before the controllers
            // map is cleared, so controllers from a previous Refresh stay registered.
            if (Mixer.GPIOSettings == null)
            {
                return;
            }

            if (pageIdx == 0)
            {
                // Each wheel gets a setter, the current value as its starting selection, a widget
                // name and a key. The setter reads Mixer.GPIOSettings when it runs, so a choice
                // lands on whatever settings object the mixer holds at that moment.
                gpi1aController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPI1_a = (GPIMode)v; }, Mixer.GPIOSettings.GPI1_a, "wheel1", "GPI1_a");
                gpi1aController.UpdateValueInternally = true;

                gpi1bController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPI1_b = (GPIMode)v; }, Mixer.GPIOSettings.GPI1_b, "wheel2", "GPI1_b");
                gpi1bController.UpdateValueInternally = true;

                gpi2aController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPI2_a = (GPIMode)v; }, Mixer.GPIOSettings.GPI2_a, "wheel3", "GPI2_a");
                gpi2aController.UpdateValueInternally = true;

                gpi2bController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPI2_b = (GPIMode)v; }, Mixer.GPIOSettings.GPI2_b, "wheel4", "GPI2_b");
                gpi2bController.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpi1aController;
                ctrlSlot2 = gpi1bController;
                ctrlSlot3 = gpi2aController;
                ctrlSlot4 = gpi2bController;

                // Ogni wheel deve avere un nome
                gpi1aController.Description = "GPI 1A";
                gpi1bController.Description = "GPI 1B";
                gpi2aController.Description = "GPI 2A";
                gpi2bController.Description = "GPI 2B";
            }
            else if (pageIdx == 1)
            {

                gpo1aController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPO1_a = (GPOMode)v; }, Mixer.GPIOSettings.GPO1_a, "wheel1", "GPO1_a");
                gpo1aController.UpdateValueInternally = true;

                gpo1bController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPO1_b = (GPOMode)v; }, Mixer.GPIOSettings.GPO1_b, "wheel2", "GPO1_b");
                gpo1bController.UpdateValueInternally = true;

                gpo2aController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPO2_a = (GPOMode)v; }, Mixer.GPIOSettings.GPO2_a, "wheel3", "GPO2_a");
                gpo2aController.UpdateValueInternally = true;

                gpo2bController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPO2_b = (GPOMode)v; }, Mixer.GPIOSettings.GPO2_b, "wheel4", "GPO2_b");
                gpo2bController.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpo1aController;
                ctrlSlot2 = gpo1bController;
                ctrlSlot3 = gpo2aController;
                ctrlSlot4 = gpo2bController;

                // Ogni wheel deve avere un nome
                gpo1aController.Description = "GPO 1A";
                gpo1bController.Description = "GPO 1B";
                gpo2aController.Description = "GPO 2A";
                gpo2bController.Description = "GPO 2B";
            }
            else if (pageIdx == 2)
            {
                // These two wheels are created without the key string that the GPI and GPO wheels
                // on the other pages receive.
                gpoStudioController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPOStudio = (GPOMode)v; }, Mixer.GPIOSettings.GPOStudio, "wheel1");
                gpoStudioController.UpdateValueInternally = true;


                gpoGuestController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection,
                    (v) => { Mixer.GPIOSettings.GPOGuest = (GPOMode)v; }, Mixer.GPIOSettings.GPOGuest, "wheel2");
                gpoGuestController.UpdateValueInternally = true;

                // Definisci i wheel che vuoi configurare
                ctrlSlot1 = gpoStudioController;
                ctrlSlot2 = gpoGuestController;

                // Ogni wheel deve avere un nome
                gpoStudioController.Description = "STUDIO";
                gpoGuestController.Description = "GUEST";
            }


            base.Refresh();
            // The map is keyed by slot number 1 to 4 and cleared before refilling, so Add never
            // meets a duplicate key. On page 2 it ends with keys 1 and 2 only.
            controllers.Clear();
            if (ctrlSlot1 != null)
                controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null)
                controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null)
                controllers.Add(4, ctrlSlot4);

            // Initialize runs for each registered controller only after all of them are in the
            // map, and again on every Refresh.
            foreach (var ctrl in controllers.Values)
                ctrl.Initialize();
        }

    }
}
