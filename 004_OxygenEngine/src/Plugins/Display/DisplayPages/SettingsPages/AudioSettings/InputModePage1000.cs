/*
 * Shows the input mode settings of a mixer with LINE1 to LINE3 and, on a compatible product,
 * DANTE1, all on page 1. Refresh builds a wheel controller per input seeded from
 * Mixer.AudioSettings and registers the non-null slots by number. It initialises them and then
 * hands the page to Mixer.AudioSettings.Refresh as its IInputModeConfigSurface. Changes on a wheel
 * go through the private Set methods into the settings, and the public interface methods move the
 * wheels to given values.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces.Settings;
using System;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class InputModePage1000 : AbstractChannelsStatusPage, IInputModeConfigSurface
    {
        /// <summary>
        /// Only 1 builds controllers; any other value leaves all four slots null, so the page
        /// registers nothing.
        /// </summary>
        int pageIdx;

        WheelWidgetController line1Controller;
        WheelWidgetController line2Controller;
        WheelWidgetController line3Controller;
        WheelWidgetController dante1Controller;

        public InputModePage1000(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            ctrlSlot1 = null;
            ctrlSlot2 = null;
            ctrlSlot3 = null;
            ctrlSlot4 = null;

            if (pageIdx == 1)
            {
                line1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine1((int)v);
                }, (Enum)Mixer.AudioSettings.Line1Mode_1k2k, "wheel2");

                line2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine2((int)v);
                }, (Enum)Mixer.AudioSettings.Line2Mode, "wheel3");

                line3Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    SetLine3((int)v);
                }, (Enum)Mixer.AudioSettings.Line3Mode, "wheel4");

                // The DANTE1 wheel is built only when the mixer version reports compatibility with
                // Oxygen8888plus. Otherwise it is not built here, slot 4 is left out below and its
                // description is not set.
                if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.Oxygen8888plus))
                    dante1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                    {
                        SetDante1((int)v);
                    }, (Enum)Mixer.AudioSettings.Dante1Mode, "wheel4");


                ctrlSlot1 = line1Controller;
                ctrlSlot2 = line2Controller;
                ctrlSlot3 = line3Controller;
                ctrlSlot4 = dante1Controller;

                line1Controller.Description = "LINE1 MODE";
                line2Controller.Description = "LINE2 MODE";
                line3Controller.Description = "LINE3 MODE";
                if (dante1Controller!=null) dante1Controller.Description = "DANTE1 MODE";
            }

            base.Refresh();

            controllers.Clear();

            // Null slots are skipped, so on a mixer without DANTE1 the page holds three
            // controllers keyed 1 to 3.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (IWidgetController controller in controllers.Values)
            {
                controller.Initialize();
            }

            // Runs after the controllers are initialised, so any call back through the interface
            // methods finds them built.
            Mixer.AudioSettings.Refresh(this);
        }

        void SetLine1(int v)
        {
            Mixer.AudioSettings.Line1Mode_1k2k = (InputModeStereo1_2Mono_2Telco_2Mic)v;
        }

        void SetLine2(int v)
        {
            Mixer.AudioSettings.Line2Mode = (InputModeStereo2_2Mono)v;
        }

        void SetLine3(int v)
        {
            Mixer.AudioSettings.Line3Mode = (InputModeStereo3_2Mono)v;
        }

        void SetDante1(int v)
        {
            Mixer.AudioSettings.Dante1Mode = (InputModeDante_2Telco)v;
        }



        public void SetInputModeMic5(InputModeMic_Telco value)
        {
            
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
 
        }

        /// <summary>
        /// Drives the DANTE1 wheel by the value's number and returns without effect when that wheel
        /// was not built.
        /// </summary>
        public void SetInputModeLine5(InputModeStereo_2Telco value)
        {
            if (dante1Controller == null) return;

            dante1Controller.UpdateValue(false, (int)value);
        }

        public void SetInputModeDante(bool value)
        {
        }
    }
}
