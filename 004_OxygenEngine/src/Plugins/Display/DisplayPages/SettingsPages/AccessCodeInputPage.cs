/*
 * Builds four digit wheels on every Refresh and checks the code each time a wheel sets its value.
 * The mode sets the starting digits and what a finished code does. In input mode, a code equal to
 * code 1 or code 2 calls CorrectCodeInserted and opens the page stored by Initialize with its
 * entities. In the edit modes, the digits are written straight into Code1 or Code2. Initialize
 * must be called before the code is entered, or a right code opens nothing.
 */
using System.Collections.Generic;
using System.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenProxy.Models.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    /// <summary>
    /// Four digit wheels for the access code. In input mode the page stands in front of a protected page
    /// (MenuDisplay.CheckCode) and opens it once the digits make code 1 or code 2; in the edit modes it sets code 1 or code 2.
    /// </summary>
    public class AccessCodeInputPage : AbstractDynamicFourSlottedMenuPage
    {
        #region Fields

        private readonly CodeInputMode mode;
        /// <summary>
        /// The index equals the digit, so a wheel's saved position is also its digit: position 7
        /// reads "7".
        /// </summary>
        private readonly List<string> digitValues = Enumerable.Range(0, 10).Select(d => d.ToString()).ToList();
        private IDisplayPage requestedPage;
        private IMixerEntity[] requestedEntities;

        #endregion

        public AccessCodeInputPage(CodeInputMode mode)
        {
            this.mode = mode;
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.code);
        }

        /// <summary>Keeps the page that asked for the code, to open it once the code is right.</summary>
        public void Initialize(IDisplayPage page, IMixerEntity[] mixerEntities)
        {
            this.requestedPage = page;
            this.requestedEntities = mixerEntities;
        }

        public override void Refresh()
        {
            // Input mode always starts the wheels at 0000 and never shows a stored code.
            string code = this.mode == CodeInputMode.editCode1 ? this.Mixer.AccessCode.Code1 :
                          this.mode == CodeInputMode.editCode2 ? this.Mixer.AccessCode.Code2 : "0000";

            // The slot controllers are set before base.Refresh and the controller table is rebuilt
            // after it, so each refresh replaces all four wheels.
            this.ctrlSlot1 = this.CreateDigitWheel(1, code);
            this.ctrlSlot2 = this.CreateDigitWheel(2, code);
            this.ctrlSlot3 = this.CreateDigitWheel(3, code);
            this.ctrlSlot4 = this.CreateDigitWheel(4, code);

            base.Refresh();

            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);
            this.controllers.Add(3, this.ctrlSlot3);
            this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        #region Private methods

        private WheelWidgetController CreateDigitWheel(int slot, string code)
        {
            // Slot n reads the n-th character of the code: for "4711", slot 3 gets 1. A null or
            // short code, or a non-digit character, leaves the digit at 0, since TryParse writes 0
            // when it fails.
            int digit = 0;
            if (code != null && code.Length >= slot)
                int.TryParse(code.Substring(slot - 1, 1), out digit);

            var wheel = new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, "wheel" + slot)
            {
                WheelValues = this.digitValues,
                UpdateValueInternally = true,
                RestoreSaveValueOnDispose = false,
                Description = "DIGIT " + slot,
                SetIntValueDelegate = (v) => this.CodeChanged()
            };
            wheel.UpdateValue(false, digit);
            return wheel;
        }

        private void CodeChanged()
        {
            string code = string.Empty;
            foreach (var controller in this.controllers.Values.Cast<WheelWidgetController>())
            {
                // The code is not taken while any wheel's instant value differs from its saved
                // one. The digits are joined in the order the controllers enumerate.
                if (controller.SavedValue != controller.InstantValue)
                    return;

                code += this.digitValues[controller.SavedValue];
            }

            if (this.mode == CodeInputMode.editCode1)
            {
                this.Mixer.AccessCode.Code1 = code;
            }
            else if (this.mode == CodeInputMode.editCode2)
            {
                this.Mixer.AccessCode.Code2 = code;
            }
            else if (code == this.Mixer.AccessCode.Code1 || code == this.Mixer.AccessCode.Code2)
            {
                this.Mixer.AccessCode.CorrectCodeInserted();
                if (this.requestedPage != null && this.DisplayObserver != null)
                    this.DisplayObserver.PageChangeRequest(this.requestedPage, false, this.requestedEntities);
            }
        }

        #endregion
    }
}
