/*
 * Surface permission settings, split over two pages by the constructor index. Page 1 has four
 * wheels that write the source selector mode and the source, bus and gain permissions straight
 * into Mixer.SurfaceSettings. Page 2 holds the configuration menu permission and a virtual
 * channels on/off wheel. After base.Refresh, the controllers map is rebuilt from whichever slots
 * are set, and each controller is initialized.
 */
using System.Collections.Generic;
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class SurfaceModePage : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Takes 1 or 2; any other value sets no slots here.
        /// </summary>
        private int pageIndex;

        public SurfaceModePage(int pageIndex)
        {
            this.pageIndex = pageIndex;
        }

        public override void Refresh()
        {
            if (pageIndex == 1)
            {
                ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => Mixer.SurfaceSettings.SourceSelectorMode = (SourceSelectorEnum)v, Mixer.SurfaceSettings.SourceSelectorMode, "wheel2") { UpdateValueInternally = true, Description = "CH. SOURCE SEL. MODE" };
                ctrlSlot2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => Mixer.SurfaceSettings.SourceSelectionPermission = (SourceSelectionPermissionEnum)v, Mixer.SurfaceSettings.SourceSelectionPermission, "wheel2") { UpdateValueInternally = true, Description = "SOURCE SEL." };
                ctrlSlot3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => Mixer.SurfaceSettings.BusSelectionPermission = (GenericPermissionEnum)v, Mixer.SurfaceSettings.BusSelectionPermission, "wheel2") { UpdateValueInternally = true, Description = "BUS SEL." };
                ctrlSlot4 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => Mixer.SurfaceSettings.GainChangePermission = (GenericPermissionEnum)v, Mixer.SurfaceSettings.GainChangePermission, "wheel2") { UpdateValueInternally = true, Description = "GAIN SEL." };
            }
            else if (pageIndex == 2)
            {
                ctrlSlot1 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    GenericPermissionEnum gp = (GenericPermissionEnum)v;
                    // Choosing not_allowed sends a MenuDisplay observer back home before the
                    // permission is stored. An observer of any other type stays where it is.
                    if (gp == GenericPermissionEnum.not_allowed)
                    {
                        (DisplayObserver as MenuDisplay)?.NavigateHome();
                    }
                    Mixer.SurfaceSettings.DisplayMenuPermission = gp;
                }, Mixer.SurfaceSettings.DisplayMenuPermission, "wheel2")
                {
                    // With index 1 on the instant-value path this only shows and logs a warning
                    // and stores nothing. The permission itself is written by the regular delegate
                    // above.
                    SetEnumInstantValueDelegate = (v) =>
                    {
                        if (v == 1)
                        {
                            EngineLogger.ShowMessageAndAddLog(MessageBoxType.Warn, "Configuration will only be possible with web interface");
                        }
                    },
                    UpdateValueInternally = true,
                    RestoreSaveValueOnDispose = false,
                    Description = "CONFIGURATION MENU"
                };
                // Built without a setter. The OFF/ON list maps false to index 0 and true to index
                // 1. The initial value is pushed before SetIntValueDelegate is attached, so that
                // push cannot reach VirtualChannelsEnabled through the delegate.
                ctrlSlot2 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3") { Description = "VIRTUAL CHANNELS", UpdateValueInternally = true, WheelValues = new List<string>() { "OFF", "ON" } };
                ((WheelWidgetController)ctrlSlot2).UpdateValue(false, Mixer.SurfaceSettings.VirtualChannelsEnabled ? 1 : 0);
                ((WheelWidgetController)ctrlSlot2).SetIntValueDelegate = (v) =>
                {
                    // Any value above 0 counts as ON, so index 1 gives true and index 0 gives
                    // false.
                    Mixer.SurfaceSettings.VirtualChannelsEnabled = v > 0;
                };
            }

            base.Refresh();

            controllers.Clear();
            // Null slots are skipped, so keys 1 to 4 exist only for the slots this page actually
            // filled.
            if (ctrlSlot1 != null) controllers.Add(1, ctrlSlot1);
            if (ctrlSlot2 != null) controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            if (ctrlSlot4 != null) controllers.Add(4, ctrlSlot4);

            foreach (var ctrl in controllers.Values) ctrl.Initialize();
        }
    }
}
