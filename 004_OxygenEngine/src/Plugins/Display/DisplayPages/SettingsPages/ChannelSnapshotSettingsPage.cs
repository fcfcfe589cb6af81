/*
 * Shows what a snapshot recall covers as OFF/ON wheels. pageIdx 1 and 2 fill all four slots, and
 * any other pageIdx fills only slot 1 with the output setting. Each wheel writes its bool straight
 * into the SnapshotSettings read at Refresh, through the setter lambda given to CreateSwitch.
 */
using System;
using System.Collections.Generic;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// What a channel snapshot recalls (Mixer.SnapshotSettings), four OFF/ON wheels a page over three pages.
    /// </summary>
    public class ChannelSnapshotSettingsPage : AbstractChannelsStatusPage
    {
        private readonly int pageIdx;

        public ChannelSnapshotSettingsPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.settings);
        }

        public override void Refresh()
        {
            SnapshotSettings settings = this.Mixer.SnapshotSettings;

            // Each lambda captures settings, so a later wheel change still writes into this
            // instance.
            if (this.pageIdx == 1)
            {
                this.ctrlSlot1 = this.CreateSwitch(1, "ENABLE", settings.Enable, v => settings.Enable = v);
                this.ctrlSlot2 = this.CreateSwitch(2, "BUS ASSIGN", settings.BusAssignment, v => settings.BusAssignment = v);
                this.ctrlSlot3 = this.CreateSwitch(3, "FADER LEVEL", settings.FaderLevel, v => settings.FaderLevel = v);
                this.ctrlSlot4 = this.CreateSwitch(4, "PRE MIC LEVEL", settings.PreMicLevel, v => settings.PreMicLevel = v);
            }
            else if (this.pageIdx == 2)
            {
                this.ctrlSlot1 = this.CreateSwitch(1, "CHANNEL ON/OFF", settings.ChannelOnOff, v => settings.ChannelOnOff = v);
                this.ctrlSlot2 = this.CreateSwitch(2, "EQ PRESET", settings.EqPreset, v => settings.EqPreset = v);
                this.ctrlSlot3 = this.CreateSwitch(3, "DYN PRESET", settings.DynPreset, v => settings.DynPreset = v);
                this.ctrlSlot4 = this.CreateSwitch(4, "MONITOR", settings.MonitorSettings, v => settings.MonitorSettings = v);
            }
            else
            {
                // Every pageIdx other than 1 and 2, such as 3, lands here.
                this.ctrlSlot1 = this.CreateSwitch(1, "OUTPUTS", settings.OutputSettings, v => settings.OutputSettings = v);
            }

            base.Refresh();

            this.controllers.Clear();
            // Only non-null slots get a controller, so an empty slot has no knob action.
            if (this.ctrlSlot1 != null) this.controllers.Add(1, this.ctrlSlot1);
            if (this.ctrlSlot2 != null) this.controllers.Add(2, this.ctrlSlot2);
            if (this.ctrlSlot3 != null) this.controllers.Add(3, this.ctrlSlot3);
            if (this.ctrlSlot4 != null) this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        /// <summary>
        /// Wraps one bool in a two-position wheel, with OFF at position 0 and ON at position 1.
        /// </summary>
        private WheelWidgetController CreateSwitch(int slot, string description, bool value, Action<bool> set)
        {
            var controller = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel" + slot)
            {
                WheelValues = new List<string>() { "OFF", "ON" },
                UpdateValueInternally = true,
                Description = description,
                SetIntValueDelegate = v => set(v > 0)
            };
            // Starts the wheel on the current setting: true puts it at position 1.
            controller.UpdateValue(false, value ? 1 : 0);
            return controller;
        }
    }
}
