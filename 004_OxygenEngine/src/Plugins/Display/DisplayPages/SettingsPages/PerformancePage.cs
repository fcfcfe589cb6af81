/*
 * Builds the wheel controllers for one of two performance settings screens, chosen by the page
 * number given at construction. Page 1 edits the pulsar switch and the display refresh interval,
 * plus a third setting that depends on which product the mixer version is compatible with. Page 2
 * edits the dashboard mode and polling interval stored on the mixer info. Each wheel writes
 * straight back to the mixer through its delegate. Refresh assigns the slot fields first, then
 * runs base.Refresh, then rebuilds the controllers map from those slots and initializes each
 * entry.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class PerformancePage : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Selects which screen Refresh builds; only the values 1 and 2 assign controllers.
        /// </summary>
        private int page;

        public PerformancePage(int page)
        {
            this.PageName = "PERFORMANCE";
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.software);
            this.page = page;
        }

        public override void Refresh()
        {
            if (this.page == 1)
            {
                // Pulsar is a two-entry list wheel, so index 0 is OFF and index 1 is ON.
                var pulsar = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelEnable");
                pulsar.UpdateValueInternally = true;
                pulsar.WheelValues = new List<string>()
                {
                    "OFF",
                    "ON"
                };
                // The stored boolean is turned into that index (true gives 1), and the delegate
                // below turns any value above 0 back into true.
                pulsar.UpdateValue(false, Mixer.PerformanceSettings.PulsarEnabled ? 1 : 0);
                pulsar.SetIntValueDelegate = (v) =>
                {
                    Mixer.PerformanceSettings.PulsarEnabled = v > 0;
                };
                pulsar.Description = "PULSAR";

                // This constructor overload takes the setter delegate and the current enum value
                // instead of a string list, and the selected value is cast back to
                // RefreshInterval.
                var refreshTimeout = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    Mixer.PerformanceSettings.DisplayRefreshInterval = (RefreshInterval)v;
                }, Mixer.PerformanceSettings.DisplayRefreshInterval, "wheelTimeout");
                refreshTimeout.UpdateValueInternally = true;
                refreshTimeout.Description = "DISPLAY REFRESH";

                // Slot 3 is cleared first, so a mixer matching neither product check leaves the
                // third knob empty and the controllers map skips it.
                this.ctrlSlot3 = null;
                // The cef check is made before xwavelan, so a version compatible with both gets
                // the surface VU meter limit.
                if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.cef))
                {
                    this.ctrlSlot3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                    {
                        Mixer.PerformanceSettings.SurfaceVuMeterRefreshLimit = (VuMeterRefreshLimit)v;
                    }, Mixer.PerformanceSettings.SurfaceVuMeterRefreshLimit, "wheelTimeout")
                    {
                        UpdateValueInternally = true,
                        Description = "SURFACE VUMETER REFRESH"
                    };
                }
                else if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.xwavelan))
                {
                    this.ctrlSlot3 = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                    {
                        Mixer.PerformanceSettings.ChannelHwFailRestoreSpeed = (ChannelHwFailRestoreSpeed)v;
                    }, Mixer.PerformanceSettings.ChannelHwFailRestoreSpeed, "wheelTimeout")
                    {
                        UpdateValueInternally = true,
                        Description = "CHANNEL HW FAIL RESTORE SPEED"
                    };
                }


                this.ctrlSlot1 = pulsar;
                this.ctrlSlot2 = refreshTimeout;
            }
            else if (this.page == 2)
            {
                // Page 2 settings are read from and written to the mixer info rather than
                // PerformanceSettings.
                var mode = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    Mixer.SystemState.MixerInfo.WebSurfaceDataMode = (OxygenProxy.Models.WebSurfaceMode)v;
                }, Mixer.SystemState.MixerInfo.WebSurfaceDataMode, "wheelTimeout");
                mode.UpdateValueInternally = true;
                mode.Description = "DASHBOARD MODE";

                var refreshTimeout = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) =>
                {
                    Mixer.SystemState.MixerInfo.WebSurfacePollingIntervalEnum = (RefreshInterval)v;
                }, Mixer.SystemState.MixerInfo.WebSurfacePollingIntervalEnum, "wheelTimeout");
                refreshTimeout.UpdateValueInternally = true;
                refreshTimeout.Description = "DASHBOARD REFRESH";


                this.ctrlSlot1 = mode;
                this.ctrlSlot2 = refreshTimeout;
            }

            // base.Refresh runs after all slot fields are assigned and before the controllers map
            // is rebuilt.
            base.Refresh();

            // The map is cleared and refilled, keyed by knob number, and slot 3 is added only when
            // a product-specific wheel was created.
            controllers.Clear();
            controllers.Add(1, ctrlSlot1);
            controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                controllers.Add(3, ctrlSlot3);

            // Initialize runs on every registered wheel only after the map is complete.
            foreach (var c in controllers.Values)
                c.Initialize();
        }
    }
}
