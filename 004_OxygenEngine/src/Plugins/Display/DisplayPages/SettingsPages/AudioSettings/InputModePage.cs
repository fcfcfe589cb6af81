/*
 * Shows the input mode settings for the mic and line inputs and the Dante switch, split over two
 * pages chosen by the index given to the constructor: page 1 carries MIC5 and LINE1 to LINE3, page
 * 2 carries LINE4, LINE5 and DANTE. Refresh builds wheel controllers for the chosen page, each
 * seeded from Mixer.AudioSettings and writing back through a small Set method. It registers them
 * by slot and then hands the page to Mixer.AudioSettings.Refresh. The public
 * IInputModeConfigSurface methods go the other way, moving a controller to a given value, and skip
 * any controller this page never built.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage : AbstractChannelsStatusPage, IInputModeConfigSurface
    {
        /// <summary>
        /// Fixed for the life of the page; only 1 and 2 build controllers, and any other value
        /// leaves every slot empty.
        /// </summary>
        int pageIdx;

        /// <summary>
        /// Each controller field is set only by the Refresh branch of its own page, so on the other
        /// page it stays null and the matching SetInputMode method returns at once.
        /// </summary>
        WheelWidgetController mic5Controller;
        WheelWidgetController line1Controller;
        WheelWidgetController line2Controller;
        WheelWidgetController line3Controller;
        WheelWidgetController line4Controller;
        WheelWidgetController line5Controller;
        WheelWidgetController danteController;

        public InputModePage(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            // Slots are cleared first so that only controllers built in this call are registered
            // below.
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
                // The wheel passes the chosen entry as a number; the Set method casts it back to
                // the enum type of that input.
                mic5Controller = new WheelWidgetController(DisplayObserver,WheelWidgetMode.singleSelection, (v) =>
                {
                    SetMic5((int)v);
                }, (Enum)Mixer.AudioSettings.Mic5Mode, "wheel1");

                line1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine1((int)v);
                }, (Enum)Mixer.AudioSettings.Line1Mode, "wheel2");

                line2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine2((int)v);
                }, (Enum)Mixer.AudioSettings.Line2Mode, "wheel3");

                line3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine3((int)v);
                }, (Enum)Mixer.AudioSettings.Line3Mode, "wheel4");


                ctrlSlot1 = mic5Controller;
                ctrlSlot2 = line1Controller;
                ctrlSlot3 = line2Controller;
                ctrlSlot4 = line3Controller;

                mic5Controller.Description = "MIC5 MODE";
                line1Controller.Description = "LINE1 MODE";
                line2Controller.Description = "LINE2 MODE";
                line3Controller.Description = "LINE3 MODE";
            }
            else if (pageIdx == 2)
            {
                line4Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine4((int)v);
                }, (Enum)Mixer.AudioSettings.Line4Mode, "wheel1");

                line5Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine5((int)v);
                }, (Enum)Mixer.AudioSettings.Line5Mode, "wheel2");

                // This wheel gets no enum to list, so its two entries are set by hand: index 0 is
                // OFF and index 1 is ON.
                danteController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                danteController.WheelValues = new List<String>() { "OFF", "ON" };

                danteController.SetIntValueDelegate = (v) =>
                {
                    SetDanteMode((int)v);
                };

                ctrlSlot1 = line4Controller;
                ctrlSlot2 = line5Controller;
                ctrlSlot3 = danteController;

                line4Controller.Description = "LINE4 MODE";
                line5Controller.Description = "LINE5 MODE";
                danteController.Description = "DANTE MODE";
            }

            base.Refresh();

            controllers.Clear();

            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (IWidgetController controller in controllers.Values)
            {
                controller.Initialize();
            }

            // Called last, once the controllers exist and are initialised, so any call back into
            // the IInputModeConfigSurface methods reaches live controllers instead of returning
            // early on null.
            Mixer.AudioSettings.Refresh(this);
        }

        /// <summary>
        /// Turns the wheel index into the flag: 0 gives false and any value above 0 gives true, so
        /// choosing ON (index 1) sets DanteMode to true.
        /// </summary>
        void SetDanteMode(int v)
        {
            Mixer.AudioSettings.DanteMode = v > 0;
        }

        void SetLine5(int v)
        {
            Mixer.AudioSettings.Line5Mode = (InputModeStereo_2Telco)v;
        }

        void SetLine4(int v) 
        {
            Mixer.AudioSettings.Line4Mode = (InputModeStereo_2Telco)v;
        }

        void SetLine3(int v)
        {
            Mixer.AudioSettings.Line3Mode = (InputModeStereo3_2Mono)v;
        }

        void SetLine2(int v)
        {
            Mixer.AudioSettings.Line2Mode = (InputModeStereo2_2Mono)v;
        }

        void SetLine1(int v)
        {
            Mixer.AudioSettings.Line1Mode = (InputModeStereo_2Mono)v;
        }

        void SetMic5(int v)
        {
            Mixer.AudioSettings.Mic5Mode = (InputModeMic_Telco)v;
        }

        /// <summary>
        /// Moves the MIC5 wheel to the given mode by its number; returns without effect on page 2,
        /// where this wheel is never built.
        /// </summary>
        public void SetInputModeMic5(InputModeMic_Telco value)
        {
            if (mic5Controller == null) return;

            mic5Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine1(InputModeStereo_2Mono value)
        {
            if (line1Controller == null) return;

            line1Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine2(InputModeStereo_2Mono value)
        {
            if (line2Controller == null) return;

            line2Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine3(InputModeStereo_2Mono value)
        {
            if (line3Controller == null) return;

            line3Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine4(InputModeStereo_2Telco value)
        {
            if (line4Controller == null) return;

            line4Controller.UpdateEnumValue(false, (int)value);
        }

        public void SetInputModeLine5(InputModeStereo_2Telco value)
        {
            if (line5Controller == null) return;

            line5Controller.UpdateEnumValue(false, (int)value);
        }

        /// <summary>
        /// Maps the flag back to the wheel index, true to 1 (ON) and false to 0 (OFF), the reverse
        /// of SetDanteMode.
        /// </summary>
        public void SetInputModeDante(bool value)
        {
            if (danteController == null) return;

            danteController.UpdateValue(false, value ? 1 : 0);
        }
    }
}
