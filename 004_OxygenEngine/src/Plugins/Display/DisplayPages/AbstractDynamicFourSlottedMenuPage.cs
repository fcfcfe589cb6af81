/*
 * Turns the slot data of a four-slot menu page into one batch of widget property updates and hands
 * that batch to the display observer on each refresh. base.Refresh runs first and sends its own
 * batch with the menu path and page counter. Then, for each slot, it sets image visibility and
 * path, chooses the label text, and clears the custom-name label. It also sets panel enabled
 * states and picks either a knob or a wheel widget from the slot controller's runtime type.
 * Refresh reads only the ctrlSlot fields, while knob turns and presses in the base class go
 * through its separate controllers dictionary.
 */
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;
using OxygenUpdater;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
  public abstract class AbstractDynamicFourSlottedMenuPage : AbstractFourSlottedMenuPage
  {
    /// <summary>
    /// Optional controller for each slot. Null means neither the knob nor the wheel widget is
    /// shown, and the label falls back to LabelSlot. Refresh overwrites the controller's WidgetName
    /// and Enabled on every call.
    /// </summary>
    protected IWidgetController ctrlSlot1;
    protected IWidgetController ctrlSlot2;
    protected IWidgetController ctrlSlot3;
    protected IWidgetController ctrlSlot4;

    public AbstractDynamicFourSlottedMenuPage()
    {
      // Every widget id used in Refresh, such as imgSelection1 or pnlBgSelection1, is addressed in
      // this template.
      this.TemplateName = "menu-main";
    }

    public override void Refresh()
    {
      // The base batch is sent before this one, so this batch's updates are applied after the path
      // and counter labels.
      base.Refresh();

      JArray jarrUpdate = new JArray();


      // Resize is turned off for the four selection images only when the mixer version is
      // X32-compatible; on other versions no resize update is sent at all.
      if (SystemHelper.MixerVersion.IsProductCompatible(Product.X32)) {
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "setResizeEnable", 0));
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection2", "setResizeEnable", 0));
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection3", "setResizeEnable", 0));
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "setResizeEnable", 0));
      }

      // Image slot 1

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "visible", this.PageKnob1 != null || !string.IsNullOrEmpty(this.ImageSlot1) ? 1 : 0));

      // The image is visible when the slot has a target page or an image. A new path is only sent
      // when ImageSlot1 is non-empty. For example, a PageKnob1 whose ImagePath is empty gives
      // visible 1 but sends no imagePath, so the widget keeps whatever path it had.
      if (!string.IsNullOrEmpty(this.ImageSlot1))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection1", "imagePath", this.ImageSlot1));

      // A controller's non-empty Description wins over LabelSlot1. A null or empty LabelSlot1 is
      // sent as an empty string, so the label is always overwritten.
      if (this.ctrlSlot1 != null && !string.IsNullOrEmpty(this.ctrlSlot1.Description))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", this.ctrlSlot1.Description));
      else
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection1", "textPrimary", string.IsNullOrEmpty(this.LabelSlot1) ? string.Empty : this.LabelSlot1));

      // Image slot 2

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection2", "visible", this.PageKnob2 != null || !string.IsNullOrEmpty(this.ImageSlot2) ? 1 : 0));

      if (!string.IsNullOrEmpty(this.ImageSlot2))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection2", "imagePath", this.ImageSlot2));

      // Same label rule as slot 1: a non-empty controller Description wins, otherwise LabelSlot2
      // or an empty string.
      if (this.ctrlSlot2 != null && !string.IsNullOrEmpty(this.ctrlSlot2.Description))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", this.ctrlSlot2.Description));
      else
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection2", "textPrimary", string.IsNullOrEmpty(this.LabelSlot2) ? string.Empty : this.LabelSlot2));

      // Image slot 3

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection3", "visible", this.PageKnob3 != null || !string.IsNullOrEmpty(this.ImageSlot3) ? 1 : 0));

      if (!string.IsNullOrEmpty(this.ImageSlot3))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection3", "imagePath", this.ImageSlot3));

      if (this.ctrlSlot3 != null && !string.IsNullOrEmpty(this.ctrlSlot3.Description))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection3", "textPrimary", this.ctrlSlot3.Description));
      else
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection3", "textPrimary", string.IsNullOrEmpty(this.LabelSlot3) ? string.Empty : this.LabelSlot3));

      // Image slot 4

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "visible", this.PageKnob4 != null || !string.IsNullOrEmpty(this.ImageSlot4) ? 1 : 0));

      if (!string.IsNullOrEmpty(this.ImageSlot4))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("imgSelection4", "imagePath", this.ImageSlot4));

      if (this.ctrlSlot4 != null && !string.IsNullOrEmpty(this.ctrlSlot4.Description))
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", this.ctrlSlot4.Description));
      else
        jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblSelection4", "textPrimary", string.IsNullOrEmpty(this.LabelSlot4) ? string.Empty : this.LabelSlot4));

      // Reset custom name labels

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblCustomName1", "textPrimary", string.Empty));
      // These labels are cleared on every refresh. Subclasses such as MainMenuOutputsPage and
      // MainMenuRootPage write them again after calling base.Refresh.
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblCustomName2", "textPrimary", string.Empty));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblCustomName3", "textPrimary", string.Empty));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("lblCustomName4", "textPrimary", string.Empty));


      // Enabled values
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection1", "enabled", this.Slot1Enabled ? 1 : 0));
      // The background panel and the selection panel of a slot get the same flag, sent as 1 or 0.
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection2", "enabled", this.Slot2Enabled ? 1 : 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection3", "enabled", this.Slot3Enabled ? 1 : 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlBgSelection4", "enabled", this.Slot4Enabled ? 1 : 0));

      // The selection panels repeat the slot flags, so both panel layers of a slot are enabled or
      // disabled together.
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlSelection1", "enabled", this.Slot1Enabled ? 1 : 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlSelection2", "enabled", this.Slot2Enabled ? 1 : 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlSelection3", "enabled", this.Slot3Enabled ? 1 : 0));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("pnlSelection4", "enabled", this.Slot4Enabled ? 1 : 0));

      // Preview panel

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("panelColorPreview", "visible", false));

      // Handle wheels knobs

      bool wheel1 = false, wheel2 = false, wheel3 = false, wheel4 = false;
      // These flags record which widget each slot shows. A slot whose controller is null or of
      // another type leaves both false, so both its widgets are hidden.
      bool knob1 = false, knob2 = false, knob3 = false, knob4 = false;

      // The wheel test runs first, so a controller matching both types is treated as a wheel.
      if (this.ctrlSlot1 is WheelWidgetController)
      {
        // WidgetName is rewritten on every refresh to the id of the widget shown for that slot,
        // e.g. a knob controller in slot 3 gets "knob3".
        this.ctrlSlot1.WidgetName = "wheel1";
        wheel1 = true;
      }
      else if (this.ctrlSlot1 is KnobWidgetController)
      {
        this.ctrlSlot1.WidgetName = "knob1";
        knob1 = true;
      }


      if (this.ctrlSlot2 is WheelWidgetController)
      {
        this.ctrlSlot2.WidgetName = "wheel2";
        wheel2 = true;
      }
      else if (this.ctrlSlot2 is KnobWidgetController)
      {
        this.ctrlSlot2.WidgetName = "knob2";
        knob2 = true;
      }


      if (this.ctrlSlot3 is WheelWidgetController)
      {
        this.ctrlSlot3.WidgetName = "wheel3";
        wheel3 = true;
      }
      else if (this.ctrlSlot3 is KnobWidgetController)
      {
        this.ctrlSlot3.WidgetName = "knob3";
        knob3 = true;
      }

      if (this.ctrlSlot4 is WheelWidgetController)
      {
        this.ctrlSlot4.WidgetName = "wheel4";
        wheel4 = true;
      }
      else if (this.ctrlSlot4 is KnobWidgetController)
      {
        this.ctrlSlot4.WidgetName = "knob4";
        knob4 = true;
      }

      // Handle visible
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob1", "visible", knob1));
      // Both widget kinds get an explicit visibility, so the one not chosen for a slot is hidden.
      // These values are booleans, not the 1/0 used above.
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob2", "visible", knob2));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob3", "visible", knob3));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob4", "visible", knob4));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel1", "visible", wheel1));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel2", "visible", wheel2));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel3", "visible", wheel3));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel4", "visible", wheel4));

      // Handle enabled

      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob1", "enabled", this.Slot1Enabled));
      // Enabled is sent to both the knob and the wheel of a slot, whichever one is visible.
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob2", "enabled", this.Slot2Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob3", "enabled", this.Slot3Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("knob4", "enabled", this.Slot4Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel1", "enabled", this.Slot1Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel2", "enabled", this.Slot2Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel3", "enabled", this.Slot3Enabled));
      jarrUpdate.Add(DisplayHelper.GetPropertyUpdate("wheel4", "enabled", this.Slot4Enabled));

      // The controller's own Enabled mirrors the slot flag; empty slots are skipped.
      if (this.ctrlSlot1 != null)
        this.ctrlSlot1.Enabled = this.Slot1Enabled;

      if (this.ctrlSlot2 != null)
        this.ctrlSlot2.Enabled = this.Slot2Enabled;

      if (this.ctrlSlot3 != null)
        this.ctrlSlot3.Enabled = this.Slot3Enabled;

      if (this.ctrlSlot4 != null)
        this.ctrlSlot4.Enabled = this.Slot4Enabled;

      // Without an observer the batch is built and then dropped.
      if (this.DisplayObserver != null)
        this.DisplayObserver.PageUpdateRequest(jarrUpdate);
    }
  }
}
