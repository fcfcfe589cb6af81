/*
 * Edits the on-air trigger macros of sources that have trigger settings. Refresh fills a source
 * wheel with those sources and two macro wheels with "NOT SET" followed by every macro name, then
 * selects the first source. Choosing a source makes its TriggerSettings entry current and moves
 * the macro wheels to its MacroOn and MacroOff. The macro wheels' callbacks write the macro at the
 * chosen position into the current entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Model.Sources;
using OxygenProxy.Models.SmartKeys;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class OnairTriggerPage : AbstractChannelsStatusPage
    {
        private WheelWidgetController ctrlSource;
        private WheelWidgetController macroOnController;
        private WheelWidgetController macroOffController;
        private TriggerSettings trigger;
        /// <summary>
        /// Maps a source wheel index to its Source; it is filled only for trigger keys that match a
        /// mixer source, so indexes stay contiguous.
        /// </summary>
        private Dictionary<Int32, Source> dicSources = new Dictionary<Int32, Source>();

        public OnairTriggerPage() : base()
        {
            ImagePath = EnumHelper.GetDescription(MainMenuImage.trigger);
        }

        public override void Refresh()
        {
            #region ctrlSource
            ctrlSource = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelectionInstantOnly, "wheel1");
            ctrlSource.UpdateValueInternally = true;
            ctrlSource.Description = "SOURCE";
            ctrlSource.RestoreSaveValueOnDispose = false;
            List<String> wheelValues = new List<String>();
            List<Int32> disableValues = new List<Int32>();

            dicSources.Clear();
            foreach (String triggerKey in Mixer.SmartKeys.TriggerSettings.Keys)
            {
                // Example: keys A, B, C where B matches no source give wheel entries for A and C
                // and the map {0: A, 1: C}.
                Source src = Mixer.Sources.Where(s => s.Guid.Equals(triggerKey)).FirstOrDefault();
                if (src == null) continue;
                wheelValues.Add(src.DisplayName);
                dicSources.Add(wheelValues.Count - 1, src);
            }
            ctrlSource.WheelValues = wheelValues;
            // The disabled list is empty, so no source is disabled.
            ctrlSource.DisabledValues = disableValues;
            ctrlSource.SetIntValueDelegate = new Action<Int32>((v) =>
            {
                SetSource(v);
            });
            ctrlSlot1 = ctrlSource;
            #endregion

            #region macros ctrls
            macroOnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            macroOnController.SetIntValueDelegate = new Action<int>((v) =>
            {
                // Writes only while a source is selected; the index is resolved through
                // GetMacroFromIndex.
                if (trigger != null) trigger.MacroOn = GetMacroFromIndex(v);
            });
            macroOnController.UpdateValueInternally = true;
            ctrlSlot2 = macroOnController;
            RefreshMacroWheel(macroOnController);

            macroOffController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
            macroOffController.SetIntValueDelegate = new Action<int>((v) =>
            {
                if (trigger != null) trigger.MacroOff = GetMacroFromIndex(v);
            });
            macroOffController.UpdateValueInternally = true;
            ctrlSlot3 = macroOffController;
            RefreshMacroWheel(macroOffController);
            #endregion

            LabelSlot2 = "MACRO ON";
            LabelSlot3 = "MACRO OFF";

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, ctrlSlot1);
            controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null) controllers.Add(3, ctrlSlot3);
            foreach (IWidgetController ctrl in controllers.Values) ctrl.Initialize();

            // Runs after the wheels are registered so the macro wheels show the first source's
            // trigger; with no sources, trigger becomes null and both wheels show NOT SET.
            SetSource(0);
        }

        #region getters & setters
        public List<Source> AvailableSources
        {
            get; set;
        }
        #endregion

        #region private logic
        private void SetSource(int v)
        {
            // An index outside the map, or a source whose Guid is no longer a trigger key, clears
            // trigger so the macro callbacks stop writing.
            if (dicSources.ContainsKey(v) && Mixer.SmartKeys.TriggerSettings.ContainsKey(dicSources[v].Guid)) trigger = Mixer.SmartKeys.TriggerSettings[dicSources[v].Guid];
            else trigger = null;
            UpdateMacroWheel(macroOnController, trigger?.MacroOn);
            UpdateMacroWheel(macroOffController, trigger?.MacroOff);
        }

        private void UpdateMacroWheel(WheelWidgetController macroWheel, SmartKeyMacro macro)
        {
            // The wheel index is the macro's list position plus one; a macro missing from
            // Mixer.SmartKeys.Macros gives IndexOf -1, hence 0, NOT SET.
            if (macro == null) macroWheel.UpdateValue(false, 0);
            else macroWheel.UpdateValue(false, Mixer.SmartKeys.Macros.IndexOf(macro) + 1);
        }

        private void RefreshMacroWheel(WheelWidgetController macroController)
        {
            if (macroController == null) return;
            // Index 0 holds the NOT SET entry, which shifts each macro to its list position plus
            // one.
            macroController.WheelValues = new List<string>();
            macroController.WheelValues.Add("NOT SET");
            foreach (SmartKeyMacro mkro in Mixer.SmartKeys.Macros)
            {
                macroController.WheelValues.Add(mkro.Name);
            }
        }

        private SmartKeyMacro GetMacroFromIndex(int v)
        {
            // Index 0, an index past the macro list or no current trigger yields null; otherwise
            // index 3 returns Macros[2], for example.
            if (trigger == null) return null;
            if (v == 0) return null;
            if (v - 1 >= Mixer.SmartKeys.Macros.Count) return null;
            return Mixer.SmartKeys.Macros[v - 1];
        }
        #endregion
    }
}
