/*
 * Base for menu pages with four knob slots. It stores per-slot enabled flags, labels, images and
 * target pages, and routes knob events. Assigning PageKnobN copies that page's name and image into
 * the slot's label and image, and assigning null clears them. A knob press either asks the
 * observer to change to the slot's page or calls SetValue on the matching entry of the controllers
 * dictionary. Turning a knob left or right calls Decrease or Increase on that entry. Leaving the
 * page disposes the controllers.
 */
using System;
using System.Collections.Generic;
using OxygenEngine.Model;
using OxygenEngine.Plugins.Display.DisplayPages.Controllers;

namespace OxygenEngine.Plugins.Display.DisplayPages
{
  public abstract class AbstractFourSlottedMenuPage : AbstractNavigablePage, IFourSlottedDisplayPage, IMenuKnobActionDisplayPage
  {
    /// <summary>
    /// Slots start enabled. A false flag stops KnobPress from navigating to that slot's page and
    /// disables its panels and widgets in the dynamic page's Refresh.
    /// </summary>
    public bool Slot1Enabled { get; set; } = true;
    public bool Slot2Enabled { get; set; } = true;
    public bool Slot3Enabled { get; set; } = true;
    public bool Slot4Enabled { get; set; } = true;

    public virtual string LabelSlot1 { get; set; }
    public virtual string LabelSlot2 { get; set; }
    public virtual string LabelSlot3 { get; set; }
    public virtual string LabelSlot4 { get; set; }

    public virtual string ImageSlot1 { get; set; }
    public virtual string ImageSlot2 { get; set; }
    public virtual string ImageSlot3 { get; set; }
    public virtual string ImageSlot4 { get; set; }

    private IDisplayPage pageKnob1;
    private IDisplayPage pageKnob2;
    private IDisplayPage pageKnob3;
    private IDisplayPage pageKnob4;

    /// <summary>
    /// The setter overwrites LabelSlot1 and ImageSlot1, so a custom label set earlier is lost;
    /// assign the page first and the label after it. Null sets both to empty strings.
    /// </summary>
    public virtual IDisplayPage PageKnob1
    {
      get => this.pageKnob1;
      set
      {
        this.pageKnob1 = value;
        if (value != null)
        {
          this.LabelSlot1 = this.pageKnob1.PageName;
          this.ImageSlot1 = this.PageKnob1.ImagePath;
        }
        else
        {
          this.LabelSlot1 = string.Empty;
          this.ImageSlot1 = string.Empty;
        }
      }
    }

    /// <summary>
    /// Same coupling as PageKnob1, but for the slot 2 label and image.
    /// </summary>
    public virtual IDisplayPage PageKnob2
    {
      get => this.pageKnob2;
      set
      {
        this.pageKnob2 = value;
        if (value != null)
        {
          this.LabelSlot2 = this.pageKnob2.PageName;
          this.ImageSlot2 = this.PageKnob2.ImagePath;
        }
        else
        {
          this.LabelSlot2 = string.Empty;
          this.ImageSlot2 = string.Empty;
        }

      }
    }

    public virtual IDisplayPage PageKnob3
    {
      get => this.pageKnob3;
      set
      {
        this.pageKnob3 = value;
        if (value != null)
        {
          this.LabelSlot3 = this.pageKnob3.PageName;
          this.ImageSlot3 = this.PageKnob3.ImagePath;
        }
        else
        {
          this.LabelSlot3 = string.Empty;
          this.ImageSlot3 = string.Empty;
        }
      }
    }

    public virtual IDisplayPage PageKnob4
    {
      get => this.pageKnob4;
      set
      {
        this.pageKnob4 = value;
        if (value != null)
        {
          this.LabelSlot4 = this.pageKnob4.PageName;
          this.ImageSlot4 = this.PageKnob4.ImagePath;
        }
        else
        {
          this.LabelSlot4 = string.Empty;
          this.ImageSlot4 = string.Empty;
        }
      }
    }

    /// <summary>
    /// Holds the indexes of knobs that are currently pressed. KnobPress checks Contains before
    /// adding, so each index appears at most once.
    /// </summary>
    protected List<int> pressedKnobs = new List<int>();

    /// <summary>
    /// Maps a knob index to its controller for turns and presses. An index with no entry makes
    /// those events do nothing.
    /// </summary>
    protected Dictionary<int, IWidgetController> controllers = new Dictionary<int, IWidgetController>();

    public virtual void KnobLeft(int index)
    {
      if (!this.controllers.TryGetValue(index, out var controller))
        return;

      controller.Decrease();
    }

    public virtual void KnobPress(int index)
    {
      // With no observer attached, the press returns before it is even recorded in pressedKnobs.
      if (this.DisplayObserver == null)
        return;

      if (!this.pressedKnobs.Contains(index))
        this.pressedKnobs.Add(index);

      // Navigation takes priority over the controller. For example, index 2 with PageKnob2 set but
      // Slot2Enabled false skips navigation and falls through to controllers[2], if that entry
      // exists.
      if (index == 1 && this.PageKnob1 != null && this.Slot1Enabled)
        this.DisplayObserver.PageChangeRequest(PageKnob1);
      else if (index == 2 && this.PageKnob2 != null && this.Slot2Enabled)
        this.DisplayObserver.PageChangeRequest(PageKnob2);
      else if (index == 3 && this.PageKnob3 != null && this.Slot3Enabled)
        this.DisplayObserver.PageChangeRequest(PageKnob3);
      else if (index == 4 && this.PageKnob4 != null && this.Slot4Enabled)
        this.DisplayObserver.PageChangeRequest(PageKnob4);
      else if (this.controllers.TryGetValue(index, out var controller))
        controller.SetValue();
    }

    public virtual void KnobLongPress(int index)
    {
    }

    public virtual void KnobRelease(int index) {
      // Releasing a knob that was never recorded as pressed changes nothing.
      if (this.pressedKnobs.Contains(index)) this.pressedKnobs.Remove(index);
    }

    public virtual void KnobRight(int index)
    {
      if (!this.controllers.TryGetValue(index, out var controller))
        return;

      controller.Increase();
    }

    /// <summary>
    /// Leaving the page disposes every controller, but the dictionary keeps its entries.
    /// </summary>
    public override void LeavePage()
    {
      this.Dispose();
    }

    public virtual void Dispose()
    {
      // The check covers a subclass that has set the dictionary to null.
      if (this.controllers != null)
      {
        foreach (var i in this.controllers.Values)
          i.Dispose();
      }
    }
  }
}
