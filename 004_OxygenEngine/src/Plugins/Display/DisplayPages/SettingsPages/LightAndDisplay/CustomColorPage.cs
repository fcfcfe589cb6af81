/*
 * Lets the user edit one stored custom colour one component at a time. Refresh reads the colour at
 * colorIndex and builds three knobs whose saved values are its red, green and blue bytes. It
 * registers them in slots 1 to 3 and paints the preview. Each knob change re-reads the current
 * colour from Mixer.ColorSettings, replaces only its own component, writes the colour back and
 * repaints the preview panel.
 */
using System;
using System.Drawing;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Edits one of the four custom colours (MixerColor.color_1 … color_4) of Mixer.ColorSettings: red, green and blue
    /// on knobs 1 to 3, shown in the colour preview panel.
    /// </summary>
    public class CustomColorPage : AbstractChannelsStatusPage
    {
        private readonly int colorIndex;

        public CustomColorPage(int colorIndex)
        {
            this.colorIndex = colorIndex;
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.color);
        }

        public override void Refresh()
        {
            Color color = this.Mixer.ColorSettings.GetCustomColor(this.colorIndex);

            // Each lambda rebuilds the colour and keeps the other two components; with c = (10,
            // 20, 30) and v = 200 the red knob yields (200, 20, 30).
            this.ctrlSlot1 = this.CreateComponentKnob(1, "RED", color.R, (c, v) => Color.FromArgb(v, c.G, c.B));
            this.ctrlSlot2 = this.CreateComponentKnob(2, "GREEN", color.G, (c, v) => Color.FromArgb(c.R, v, c.B));
            this.ctrlSlot3 = this.CreateComponentKnob(3, "BLUE", color.B, (c, v) => Color.FromArgb(c.R, c.G, v));

            base.Refresh();

            // The controller table is emptied and refilled after the base refresh, so each refresh
            // leaves exactly these three knobs keyed by slot.
            this.controllers.Clear();
            this.controllers.Add(1, this.ctrlSlot1);
            this.controllers.Add(2, this.ctrlSlot2);
            this.controllers.Add(3, this.ctrlSlot3);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();

            this.ShowPreview(color);
        }

        private KnobWidgetController CreateComponentKnob(int slot, string description, int value, Func<Color, int, Color> change)
        {
            // 0 to 255 is the range of one Color component, so the (int)v passed to Color.FromArgb
            // below stays valid.
            var range = new RangeValue() { MinValue = 0, MaxValue = 255, Step = 5, SavedValue = value };
            return new KnobWidgetController(this.DisplayObserver, KnobWidgetMode.instantValue, range, v =>
            {
                // The colour is read again on every change rather than captured once, so turning
                // the green knob keeps a red value the red knob has just set.
                Color color = change(this.Mixer.ColorSettings.GetCustomColor(this.colorIndex), (int)v);
                this.Mixer.ColorSettings.SetCustomColor(this.colorIndex, color);
                this.ShowPreview(color);
            }, "knob" + slot)
            {
                Units = string.Empty,
                ShowValueSign = false,
                Description = description
            };
        }

        private void ShowPreview(Color color)
        {
            // With no observer there is nothing to paint; the colour has already been stored by
            // the knob callback before this call.
            if (this.DisplayObserver == null)
                return;

            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate("panelColorPreview", "visible", true));
            // ToHtml gives the hex form, for example #C8141E for (200, 20, 30).
            update.Add(DisplayHelper.GetPropertyUpdate("panelColorPreview", "colorBg", ColorTranslator.ToHtml(color)));
            this.DisplayObserver.PageUpdateRequest(update);
        }
    }
}
