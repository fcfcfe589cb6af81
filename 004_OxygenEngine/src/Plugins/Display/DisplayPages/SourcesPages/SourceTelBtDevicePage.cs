/*
 * Device page for a telco source with two wheels: remote control off/on and device type. Both
 * write straight into the source's DeviceSettings when changed. Pressing knob 3 opens the page set
 * in PageKnob3 for the same source. Refresh follows the same sequence as the other source pages:
 * fill the slots, run the base Refresh, rebuild and initialize the controllers dictionary, then
 * call Source.Refresh.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Models;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public class SourceTelBtDevicePage: AbstractGraphSourcePage
    {
        public SourceTelBtDevicePage()
        {
            PageName = "DEVICE";
            ImagePath = EnumHelper.GetDescription(MainMenuImage.telco);
        }

        public override void KnobPress(int index)
        {
            // Knob 3 navigates to PageKnob3, passing the current source as the only entity, and
            // skips the default press handling; with no PageKnob3 set it falls back to the base
            // behaviour.
            if (index == 3 && PageKnob3 != null)
            {
                DisplayObserver.PageChangeRequest(PageKnob3, new IMixerEntity[] { Source });
                return;
            }
            base.KnobPress(index);
        }

        public override void Refresh()
        {
            SourceTelco srcTelco;
            srcTelco = Source as SourceTelco;
            // For a non-telco source Refresh stops here, leaving the controllers dictionary as it
            // was.
            if (srcTelco == null)
                return;


            var ctrl1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, string.Empty);
            ctrl1.UpdateValueInternally = true;
            // Position 0 is "OFF" and 1 is "ON": Enable true starts the wheel at 1, and picking 1
            // sets Enable true while any other position sets it false.
            ctrl1.WheelValues = new List<string>() { "OFF", "ON" };
            ctrl1.UpdateValue(false, srcTelco.DeviceSettings.Enable ? 1: 0);
            ctrl1.SetIntValueDelegate = (int v) =>
            {
                srcTelco.DeviceSettings.Enable = v == 1;
            };

            ctrlSlot1 = ctrl1;
            // The device-type wheel starts at the current DeviceType, and the selected position is
            // cast back to TelcoDeviceType.
            ctrlSlot2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (int v) =>
            {
                srcTelco.DeviceSettings.DeviceType = (TelcoDeviceType)v;

            }, srcTelco.DeviceSettings.DeviceType, "");

           
            (ctrlSlot2 as WheelWidgetController).UpdateValueInternally = true;

            LabelSlot1 = "REMOTE CONTROL";
            LabelSlot2 = "DEVICE";


            base.Refresh();

            {
                // Only slots 1 and 2 are set in this method; slots 3 and 4 enter the dictionary
                // only if they are non-null.
                controllers.Clear();
                if (ctrlSlot1 != null)
                    controllers.Add(1, ctrlSlot1);
                if (ctrlSlot2 != null)
                    controllers.Add(2, ctrlSlot2);
                if (ctrlSlot3 != null)
                    controllers.Add(3, ctrlSlot3);
                if (ctrlSlot4 != null)
                    controllers.Add(4, ctrlSlot4);

                foreach (var c in controllers.Values)
                {
                    c.Initialize();
                }
            }

            Source.Refresh(this);
        }
    }
}
