/*
 * Shows one of two settings screens for a single light device. Page 1 has an on/off CONTROL wheel
 * and two default colour wheels; page 2 has a default effect wheel. The constructor looks the
 * device up by id in the controller's settings, and the callbacks of the wheels that Refresh
 * builds write choices straight back to the device. Knob 2 hands the device to an
 * MrLightSettingsIpPage and switches to it.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Model.Controllers;
using System.ComponentModel;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class MrLightSettingsPage : AbstractChannelsStatusPage
    {
        private MrLightRgbSettingsDevice device;
        private MrLightRgbController controller;
        /// <summary>
        /// 1 selects the control and colour wheels, 2 the effect wheel; any other value builds no
        /// wheels here.
        /// </summary>
        private Int32 pageIndex;

        public MrLightSettingsPage(Int32 pageIndex, MrLightRgbController controller, MrLightRgbIDs devId)
        {
            this.controller = controller;
            // With a null controller or an unknown id, device stays null, PageName is not set here
            // and Refresh returns at once.
            if (controller != null && controller.Settings.Devices.TryGetValue(devId, out device)) PageName = device.Id.GetDescription();
            ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light);
            this.pageIndex = pageIndex;
        }

        public override void KnobPress(int index)
        {
            // The IP page gets this page's device just before the switch; other knobs, or knob 2
            // without an IP page, go to the base handling.
            if (index == 2 && PageKnob2 is MrLightSettingsIpPage ipPage)
            {
                ipPage.SetDevice(device);
                DisplayObserver.PageChangeRequest(PageKnob2);
            }
            else base.KnobPress(index);
        }

        public override void Refresh()
        {
            if (device == null) return;

            if (pageIndex == 1)
            {
                WheelWidgetController ctrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, String.Empty);
                ctrl.UpdateValueInternally = true;
                // Index 0 is OFF and 1 is ON, matching the bool written back; a toggle calls
                // Refresh so the page is rebuilt from the new state.
                ctrl.WheelValues = new List<String>() { "OFF", "ON" };
                ctrl.UpdateValue(false, device.DeviceEnabled ? 1 : 0);
                ctrl.SetIntValueDelegate = new Action<int>((v) => {
                    device.DeviceEnabled = (v == 1);
                    this.Refresh();
                });
                ctrl.Description = "CONTROL";
                ctrlSlot1 = ctrl;

                WheelWidgetController color1Ctrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, String.Empty);
                color1Ctrl.UpdateValueInternally = true;
                color1Ctrl.Description = "DEFAULT COLOR 1";
                ctrlSlot3 = color1Ctrl;
                // Wheel entries are the colour Guids in AvailableColors order; if Color1Id is not
                // among them, IndexOf yields -1 and the wheel receives that.
                color1Ctrl.WheelValues = device.AvailableColors.Values.Select(x => x.Guid).ToList();
                color1Ctrl.UpdateValue(false, color1Ctrl.WheelValues.IndexOf(device.Color1Id));

                color1Ctrl.SetIntValueDelegate = new Action<int>((v) =>
                {
                    device.Color1Id = color1Ctrl.WheelValues[v];
                });

                WheelWidgetController color2Ctrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, String.Empty);
                color2Ctrl.UpdateValueInternally = true;
                color2Ctrl.Description = "DEFAULT COLOR 2";
                ctrlSlot4 = color2Ctrl;
                color2Ctrl.WheelValues = device.AvailableColors.Values.Select(x => x.Guid).ToList();
                color2Ctrl.UpdateValue(false, color2Ctrl.WheelValues.IndexOf(device.Color2Id));

                color2Ctrl.SetIntValueDelegate = new Action<int>((v) =>
                {
                    device.Color2Id = color2Ctrl.WheelValues[v];
                });
            }
            else if (pageIndex == 2)
            {
                WheelWidgetController effCtrl = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, String.Empty);
                effCtrl.UpdateValueInternally = true;
                effCtrl.Description = "DEFAULT EFFECT";
                ctrlSlot1 = effCtrl;
                effCtrl.WheelValues = device.AvailableEffects.Values.Select(x => x.Name).ToList();
                // The current EffectId is looked up in AvailableEffects to find the name to
                // preselect; an unknown id leaves the wheel unpositioned.
                if (device.AvailableEffects.TryGetValue(device.EffectId, out MrLightRgbEffect effect)) effCtrl.UpdateValue(false, effCtrl.WheelValues.IndexOf(effect.Name));

                effCtrl.SetIntValueDelegate = new Action<int>((v) =>
                {
                    // Stores the selected wheel index as text, e.g. picking the third name stores
                    // "2".
                    device.EffectId = v.ToString();
                });
            }

            base.Refresh();

            controllers.Clear();
            // Only slots holding a controller are registered, so keys appear only for slots that
            // are set.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);
            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();
        }
    }
}
