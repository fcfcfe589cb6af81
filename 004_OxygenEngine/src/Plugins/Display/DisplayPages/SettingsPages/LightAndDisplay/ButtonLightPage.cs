/*
 * Rebuilds the controls for one page of surface button lights from Mixer.ColorSettings on each
 * Refresh. Page 1 gets four colour wheels, page 2 gets two dimmer knobs, and any other page gets
 * no controls. Each control writes its value straight into the ColorSettings read at Refresh, and
 * only filled slots get controllers.
 */
using System;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Button lights of the surface (Mixer.ColorSettings): page 1 the colours of the menu, smart key, headphone and speaker
    /// buttons, page 2 the button and fader dimmers (and the custom colours), page 3 leads to the source button lights.
    /// </summary>
    public class ButtonLightPage : AbstractChannelsStatusPage
    {
        private readonly int pageIdx;

        public ButtonLightPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
        }

        public override void Refresh()
        {
            ColorSettings colors = this.Mixer.ColorSettings;
            // The slots are cleared first so a page that fills fewer of them keeps no controls
            // from an earlier refresh, and page 3 ends with none.
            this.ctrlSlot1 = null;
            this.ctrlSlot2 = null;
            this.ctrlSlot3 = null;
            this.ctrlSlot4 = null;

            if (this.pageIdx == 1)
            {
                // Each wheel gets a setter lambda, so one helper serves all four colour
                // properties.
                this.ctrlSlot1 = this.CreateColorWheel(1, "MENU", colors.MenuColor, v => colors.MenuColor = v);
                this.ctrlSlot2 = this.CreateColorWheel(2, "SMART KEY", colors.SmartKeyColor, v => colors.SmartKeyColor = v);
                this.ctrlSlot3 = this.CreateColorWheel(3, "HDP", colors.HdpColor, v => colors.HdpColor = v);
                this.ctrlSlot4 = this.CreateColorWheel(4, "SPK", colors.SpkColor, v => colors.SpkColor = v);
            }
            else if (this.pageIdx == 2)
            {
                // Declared null first so the lambda can refer to its own knob. A confirmed value
                // goes to ButtonDimmerValue and is then shown back on the knob.
                KnobWidgetController buttonDimmer = null;
                buttonDimmer = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, colors.ButtonDimmer.Clone(),
                    v => { colors.ButtonDimmerValue = v; buttonDimmer.UpdateValue(false, v); }, "knob1")
                { Units = string.Empty, ShowValueSign = false, Description = "BUTTON DIMMER" };

                // The fader dimmer on slot 2 follows the same pattern and writes FaderDimmerValue.
                KnobWidgetController faderDimmer = null;
                faderDimmer = new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.confirmedValue, colors.FaderDimmer.Clone(),
                    v => { colors.FaderDimmerValue = v; faderDimmer.UpdateValue(false, v); }, "knob2")
                { Units = string.Empty, ShowValueSign = false, Description = "FADER DIMMER" };

                this.ctrlSlot1 = buttonDimmer;
                this.ctrlSlot2 = faderDimmer;
            }

            // The slots are filled before base.Refresh, and the controllers are registered and
            // initialised after it.
            base.Refresh();

            this.controllers.Clear();
            if (this.ctrlSlot1 != null) this.controllers.Add(1, this.ctrlSlot1);
            if (this.ctrlSlot2 != null) this.controllers.Add(2, this.ctrlSlot2);
            if (this.ctrlSlot3 != null) this.controllers.Add(3, this.ctrlSlot3);
            if (this.ctrlSlot4 != null) this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        private WheelWidgetController CreateColorWheel(int slot, string description, MixerColor color, Action<MixerColor> set)
        {
            // The wheel starts at the current colour, and each chosen position is cast to
            // MixerColor before the setter runs.
            return new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, v => set((MixerColor)v), color, "wheel" + slot)
            {
                UpdateValueInternally = true,
                Description = description
            };
        }
    }
}
