/*
 * Builds a GPIO settings display page that, when the mixer's GPIO settings are a GPIOSettings1000,
 * shows microphone talkbox on/off switches as wheel widgets in up to four control slots. Refresh
 * clears the slots and picks the switches from product compatibility and page index. It then calls
 * the base refresh and rebuilds the controllers collection from the filled slots. Each wheel
 * writes back into the settings object through a delegate, so a toggle changes the live settings.
 * Other settings types fall back to the plain base page.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Model.Settings;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class GPIOMenuPage : AbstractChannelsStatusPage, INavigablePage
    {
        /// <summary>
        /// Chooses which switches this page instance shows. Only values 1 and 2 ever place
        /// controllers.
        /// </summary>
        private int pageIdx;

        private WheelWidgetController mic4Controller;
        private WheelWidgetController mic5Controller;
        private WheelWidgetController mic9Controller;
        private WheelWidgetController mic10Controller;
        public GPIOMenuPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            PageName = "GPIO";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.gpio);
        }

        override public void Refresh()
        {
            // Slots are cleared first so a branch that assigns nothing leaves no controllers from
            // an earlier refresh on screen.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;
            if (Mixer.GPIOSettings == null)return;
            var settings1000 = Mixer.GPIOSettings as GPIOSettings1000;
            // Non-1000 settings, or page 1 on a Pro3000-compatible mixer, get only the base page
            // with all four slots empty.
            if (settings1000 == null || (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OxygenPro3000) && pageIdx == 1))
            {
                base.Refresh();
                return;
            }
            
            // Wheel index 0 is "OFF" and 1 is "ON". UpdateValue seeds the wheel from the current
            // flag, so Mic4Talkbox true selects index 1.
            mic4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelEnable");
            mic4Controller.UpdateValueInternally = true;
            mic4Controller.WheelValues = new List<string> { "OFF", "ON" };
            mic4Controller.UpdateValue(false, settings1000.Mic4Talkbox ? 1 : 0);
            // Any value above zero sets the flag, so selecting index 1 turns the talkbox on and
            // index 0 turns it off.
            mic4Controller.SetIntValueDelegate = v => { settings1000.Mic4Talkbox = v > 0; };
            mic4Controller.Description = "MIC 4 TALKBOX";

            mic5Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelEnable");
            mic5Controller.UpdateValueInternally = true;
            mic5Controller.WheelValues = new List<string> { "OFF", "ON" };
            mic5Controller.UpdateValue(false, settings1000.Mic5Talkbox ? 1 : 0);
            mic5Controller.SetIntValueDelegate = v => { settings1000.Mic5Talkbox = v > 0; };
            mic5Controller.Description = "MIC 5 TALKBOX";

            if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OxygenPro3000))
            {
                if (pageIdx == 1)
                {
                }
                else if (pageIdx == 2)
                {
                    // The mic 9 and 10 switches are built only when the settings are the
                    // GPIOSettings3000plus subtype.
                    if (settings1000 is GPIOSettings3000plus settings3kp)
                    {
                        mic9Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelEnable");
                        mic9Controller.UpdateValueInternally = true;
                        mic9Controller.WheelValues = new List<string> { "OFF", "ON" };
                        mic9Controller.UpdateValue(false, settings3kp.Mic9Talkbox ? 1 : 0);
                        mic9Controller.SetIntValueDelegate = v => { settings3kp.Mic9Talkbox = v > 0; };
                        mic9Controller.Description = "MIC 9 TALKBOX";

                        mic10Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelEnable");
                        mic10Controller.UpdateValueInternally = true;
                        mic10Controller.WheelValues = new List<string> { "OFF", "ON" };
                        mic10Controller.UpdateValue(false, settings3kp.Mic10Talkbox ? 1 : 0);
                        mic10Controller.SetIntValueDelegate = v => { settings3kp.Mic10Talkbox = v > 0; };
                        mic10Controller.Description = "MIC 10 TALKBOX";
                    }

                    ctrlSlot1 = mic4Controller;
                    ctrlSlot2 = mic5Controller;
                    ctrlSlot3 = mic9Controller;
                    ctrlSlot4 = mic10Controller;
                }
            }
            else
            {
                if (pageIdx == 1)
                {
                    // On products that are not Pro3000-compatible, page 1 puts mics 4 and 5 in
                    // slots 3 and 4, and page 2 shows no switches.
                    ctrlSlot3 = mic4Controller;
                    ctrlSlot4 = mic5Controller;
                }
                else if (pageIdx == 2)
                {

                }
            }
            
            base.Refresh();

            // Clearing first matters because slots 1 to 4 are re-added on every refresh. Slots
            // that are still null add no entry, and each added controller is initialized after the
            // base refresh.
            controllers.Clear();
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (var controller in controllers.Values)
                controller.Initialize();
        }
    }
}
