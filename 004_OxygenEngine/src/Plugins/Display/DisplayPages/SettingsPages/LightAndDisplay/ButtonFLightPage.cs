/*
 * Shows one button colour wheel per source, four sources a page. Refresh picks the page's sources
 * and builds a wheel for each that writes the chosen colour straight into Source.ColorButton. It
 * registers controllers only for the slots it filled.
 */
using System.Linq;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.LightAndDisplay
{
    /// <summary>
    /// Button light colour (Source.ColorButton) of the sources of the mixer, four sources a page.
    /// </summary>
    public class ButtonFLightPage : AbstractChannelsStatusPage
    {
        private readonly int pageIdx;

        public ButtonFLightPage(int pageIdx)
        {
            this.pageIdx = pageIdx;
            this.PageName = "BUTTON LIGHT";
            this.ImagePath = EnumHelper.GetDescription(MainMenuImage.button_light);
        }

        public override void Refresh()
        {
            // Empty sources are removed before paging, and page n takes items (n-1)*4 to
            // (n-1)*4+3. For example, pageIdx 3 skips 8 sources and shows sources 9 to 12.
            Source[] sources = this.Mixer.Sources.Where(s => !(s is SourceEmpty)).Skip((this.pageIdx - 1) * 4).Take(4).ToArray();

            // A last page with fewer than four sources leaves the remaining slots null, and those
            // slots get no controller.
            this.ctrlSlot1 = sources.Length > 0 ? this.CreateColorWheel(1, sources[0]) : null;
            this.ctrlSlot2 = sources.Length > 1 ? this.CreateColorWheel(2, sources[1]) : null;
            this.ctrlSlot3 = sources.Length > 2 ? this.CreateColorWheel(3, sources[2]) : null;
            this.ctrlSlot4 = sources.Length > 3 ? this.CreateColorWheel(4, sources[3]) : null;

            base.Refresh();

            this.controllers.Clear();
            if (this.ctrlSlot1 != null) this.controllers.Add(1, this.ctrlSlot1);
            if (this.ctrlSlot2 != null) this.controllers.Add(2, this.ctrlSlot2);
            if (this.ctrlSlot3 != null) this.controllers.Add(3, this.ctrlSlot3);
            if (this.ctrlSlot4 != null) this.controllers.Add(4, this.ctrlSlot4);

            foreach (IWidgetController controller in this.controllers.Values)
                controller.Initialize();
        }

        private WheelWidgetController CreateColorWheel(int slot, Source source)
        {
            // The wheel starts at the source's colour and casts each chosen position to
            // MixerColor. Its label is the source's display name.
            return new WheelWidgetController(this.DisplayObserver, WheelWidgetMode.singleSelection, v => source.ColorButton = (MixerColor)v, source.ColorButton, "wheel" + slot)
            {
                UpdateValueInternally = true,
                Description = source.DisplayName
            };
        }
    }
}
