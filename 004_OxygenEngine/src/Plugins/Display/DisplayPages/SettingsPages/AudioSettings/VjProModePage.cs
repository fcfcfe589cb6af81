/*
 * Edits VJ Pro mode settings through four wheels: a control source, two sources and a bus source.
 * Settings, AvailableSources and AvailableBuses are set from outside before Refresh, and Refresh
 * does nothing without the first two. Each wheel starts at the position of the current setting in
 * its list. Moving a wheel calls a setter that maps the index back to the list entry and stores it
 * in Settings. The bus list lives in selectableBuses, which the AvailableBuses setter fills.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;
using OxygenProxy.Logger;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.AudioSettings
{
    public class VjProModePage : AbstractChannelsStatusPage
    {
        private WheelWidgetController ctrlSourceController;
        private WheelWidgetController source1Controller;
        private WheelWidgetController source2Controller;
        private WheelWidgetController busSourceController;

        /// <summary>
        /// Buses offered on the bus wheel, in the order the assigned dictionary enumerates them;
        /// wheel indexes refer to this list.
        /// </summary>
        private List<Bus> selectableBuses;

        public VjProModePage()
        {
            selectableBuses = new List<Bus>();
        }

        public VjProModeSettings Settings { get; set; }
        public List<Source> AvailableSources { get; set; }
        /// <summary>
        /// Write-only: each assignment replaces the list, and null leaves it empty.
        /// </summary>
        public Dictionary<String, Bus> AvailableBuses { set
            {
                selectableBuses.Clear();
                if (value == null) return;
                foreach (var bus in value.Values)
                {
                    if (bus == AbstractEngine.Instance.BusPfl) continue; //SKIP CUE
                    selectableBuses.Add(bus);
                }
            }
        }

        public override void Refresh()
        {
            if (Settings == null) return;
            if (AvailableSources == null) return;

            List<String> sourceNames = new List<String>();
            List<int> disabledIndexes = new List<int>();
            foreach (var source in AvailableSources)
            {
                sourceNames.Add(source.DisplayName);
                // A disabled entry is recorded by its position in sourceNames. For example,
                // sources A enabled, B disabled and C enabled give names A, B, C and disabled
                // index 1. The three source wheels share both lists.
                if (!source.Enabled) disabledIndexes.Add(sourceNames.Count - 1);
            }

            List<String> busNames = new List<String>();
            foreach (var bus in selectableBuses)
            {
                busNames.Add(bus.Name);
            }

            int selIndex = 0;
            // Falls back to 0 when the setting is null or not in the list. The Contains check
            // keeps IndexOf's -1 from reaching the wheel.
            if (Settings.CtrlSource != null) if (AvailableSources.Contains(Settings.CtrlSource)) selIndex = AvailableSources.IndexOf(Settings.CtrlSource);
            ctrlSourceController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelCtrlSource") { Description = "CTRL SOURCE", SetIntValueDelegate = (v) => SetCtrlSource(v), UpdateValueInternally = true, WheelValues = sourceNames, DisabledValues = disabledIndexes };
            ctrlSourceController.UpdateValue(false, selIndex);

            selIndex = 0;
            if (Settings.Source1 != null) if (AvailableSources.Contains(Settings.Source1)) selIndex = AvailableSources.IndexOf(Settings.Source1);
            source1Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelSource1") { Description = "SOURCE 1", SetIntValueDelegate = (v) => SetSource1(v), UpdateValueInternally = true, WheelValues = sourceNames, DisabledValues = disabledIndexes };
            source1Controller.UpdateValue(false, selIndex);

            selIndex = 0;
            if (Settings.Source2 != null) if (AvailableSources.Contains(Settings.Source2)) selIndex = AvailableSources.IndexOf(Settings.Source2);
            source2Controller = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelSource2") { Description = "SOURCE 2", SetIntValueDelegate = (v) => SetSource2(v), UpdateValueInternally = true, WheelValues = sourceNames, DisabledValues = disabledIndexes };
            source2Controller.UpdateValue(false, selIndex);

            selIndex = 0;
            if (Settings.BusSource != null) if (selectableBuses.Contains(Settings.BusSource)) selIndex = selectableBuses.IndexOf(Settings.BusSource);
            // No DisabledValues here, so every bus left after the filter can be picked.
            busSourceController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheelBusSource") { Description = "BUS SOURCE", SetIntValueDelegate = (v) => SetBusSource(v), UpdateValueInternally = true, WheelValues = busNames};
            busSourceController.UpdateValue(false, selIndex);
            
            ctrlSlot1 = ctrlSourceController;
            ctrlSlot2 = source1Controller;
            ctrlSlot3 = source2Controller;
            ctrlSlot4 = busSourceController;

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, ctrlSourceController);
            controllers.Add(2, source1Controller);
            controllers.Add(3, source2Controller);
            controllers.Add(4, busSourceController);

            foreach (var controller in controllers.Values) controller.Initialize();
        }

        /// <summary>
        /// An index outside AvailableSources is ignored and leaves the setting unchanged. The index
        /// is read against the list as it is now, so it matches the wheel only while
        /// AvailableSources is still the list Refresh used.
        /// </summary>
        public void SetCtrlSource(int index)
        {
            if (AvailableSources.Count <= index || index < 0) return;
            Settings.CtrlSource = AvailableSources[index];
        }

        /// <summary>
        /// Same rule as SetCtrlSource, storing into Source1.
        /// </summary>
        public void SetSource1(int index)
        {
            if (AvailableSources.Count <= index || index < 0) return;
            Settings.Source1 = AvailableSources[index];
        }

        public void SetSource2(int index)
        {
            if (AvailableSources.Count <= index || index < 0) return;
            Settings.Source2 = AvailableSources[index];
        }

        /// <summary>
        /// Same bound check, against selectableBuses; with two buses, for example, index 2 is
        /// ignored.
        /// </summary>
        public void SetBusSource(int index)
        {
            if (selectableBuses.Count <= index || index < 0) return;
            Settings.BusSource = selectableBuses[index];
        }
    }
}
