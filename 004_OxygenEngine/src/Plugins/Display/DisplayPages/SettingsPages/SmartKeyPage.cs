/*
 * Edits one smart key's mode and macros, found in the mixer's key settings by the number given at
 * construction. Slot 1 picks the mode. Slot 2 picks the macro in push mode or the on-macro in
 * switch mode, and switch mode adds slot 3 for the off-macro. Macro wheels list NOT SET followed
 * by every mixer macro, so index 0 means no macro and index n means Macros[n - 1]. Changing the
 * mode writes it to the key and rebuilds the page, so the slots and labels follow the new mode.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Models.SmartKeys;
using System;
using System.Collections.Generic;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public class SmartKeyPage : AbstractChannelsStatusPage
    {
        /// <summary>
        /// Stored as text because KeySettings is looked up by string, so key 3 is found under "3".
        /// </summary>
        private string keyIndex;

        private WheelWidgetController macroOnController;
        private WheelWidgetController macroOffController;

        private SmartKeySettings key;

        public SmartKeyPage(int keyIndex)
        {
            this.keyIndex = keyIndex.ToString();
            this.PageName = $"K{keyIndex}";
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.smartkey);
        }

        public override void Refresh()
        {
            // An unknown or null key returns before base.Refresh, so the page is not redrawn.
            if (!Mixer.SmartKeys.KeySettings.ContainsKey(keyIndex))
                return;

            key = Mixer.SmartKeys.KeySettings[keyIndex];

            if (key == null)
                return;

            // Choosing a mode calls SetKeyMode, which rebuilds the whole page.
            var modeController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, (v) => SetKeyMode((SmarKeyMode)v), key.Mode, "wheel1");
            modeController.UpdateValueInternally = true;
            modeController.Description = "MODE";
            modeController.RestoreSaveValueOnDispose = false;
            this.ctrlSlot1 = modeController;

            this.macroOnController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel2");
            this.macroOnController.SetIntValueDelegate = (v) =>
            {
                ((AbstractSmartKeySettings)key).MacroOn = GetMacroFromIndex(v);
            };
            this.macroOnController.UpdateValueInternally = true;
            this.ctrlSlot2 = macroOnController;
            // The computed position is not applied here but after the controllers are initialized
            // at the end of Refresh.
            int valueOn = UpdateMacroWheel(macroOnController, ((AbstractSmartKeySettings)key).MacroOn);

            // Stays 0 in push mode, where there is no off-macro wheel.
            int valueOff = 0;
            if (key.Mode == SmarKeyMode.pushmacro)
            {
                // Push mode clears slot 3 and the off controller, so the map skips slot 3 and the
                // final UpdateValue call skips the off wheel.
                this.ctrlSlot3 = null;
                this.macroOffController = null;
            }
            else if (key.Mode == SmarKeyMode.switchmacro)
            {
                this.macroOffController = new WheelWidgetController(DisplayObserver, WheelWidgetMode.singleSelection, "wheel3");
                this.macroOffController.SetIntValueDelegate = (v) =>
                {
                    ((AbstractSmartKeySettings)key).MacroOff = GetMacroFromIndex(v);
                };
                this.macroOffController.UpdateValueInternally = true;
                this.ctrlSlot3 = macroOffController;
                valueOff = UpdateMacroWheel(macroOffController, ((AbstractSmartKeySettings)key).MacroOff);
            }

            RefreshLabels();

            base.Refresh();

            controllers.Clear();
            controllers.Add(1, ctrlSlot1);
            controllers.Add(2, ctrlSlot2);
            if (ctrlSlot3 != null)
                controllers.Add(3, ctrlSlot3);


            foreach (var c in controllers.Values)
                c.Initialize();


            // Saved macro positions are pushed only after Initialize; the null-conditional covers
            // push mode.
            this.macroOnController.UpdateValue(false, valueOn);
            this.macroOffController?.UpdateValue(false, valueOff);


        }

        private void RefreshLabels()
        {
            if (this.key == null)
                return;

            // Push mode shows a single MACRO label and blanks slot 3, and switch mode labels slots
            // 2 and 3 as on and off.
            if (this.key.Mode == SmarKeyMode.pushmacro)
            {
                LabelSlot2 = "MACRO";
                LabelSlot3 = string.Empty;
            }
            else if (this.key.Mode == SmarKeyMode.switchmacro)
            {
                LabelSlot2 = "MACRO ON";
                LabelSlot3 = "MACRO OFF";
            }
        }


        /// <summary>
        /// Refills the wheel entries and returns the position of the given macro, matched by Guid.
        /// Example: with macros A, B and C and macro B, the entries are NOT SET, A, B, C and the
        /// result is 2. A null macro or a Guid that is not in the list gives 0.
        /// </summary>
        private int UpdateMacroWheel(WheelWidgetController macroController, SmartKeyMacro macro)
        {
            if (macroController == null)
                return 0;

            var selectedMacroIndex = 0;

            macroController.WheelValues = new List<string>();
            macroController.WheelValues.Add("NOT SET");

            var index = 0;
            foreach (var m in Mixer.SmartKeys.Macros)
            {
                index++;
                macroController.WheelValues.Add(m.Name);
                if (macro != null && macro.Guid.Equals(m.Guid))
                    selectedMacroIndex = index;
            }
            return selectedMacroIndex;

        }

        /// <summary>
        /// Reverses UpdateMacroWheel's numbering. An index of 0, or one past the last macro, gives
        /// null; otherwise the result is Macros[v - 1], so wheel index 2 returns the second macro.
        /// </summary>
        private SmartKeyMacro GetMacroFromIndex(int v)
        {
            if (this.key == null)
                return null;

            if (v == 0)
                return null;

            if (v - 1 >= Mixer.SmartKeys.Macros.Count)
                return null;

            return Mixer.SmartKeys.Macros[v - 1];
        }

        private void SetKeyMode(SmarKeyMode mode)
        {
            // The key is updated before Refresh so that the rebuild reads the new mode when
            // setting labels and deciding whether slot 3 exists.
            this.key.Mode = mode;
            LeavePage();
            Refresh();
        }
    }
}
