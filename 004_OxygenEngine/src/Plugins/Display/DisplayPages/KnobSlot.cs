namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// Slot of a knob widget on a four-slotted page.
    /// </summary>
    public enum KnobSlot
    {
        knobMaxLev = 1
    }
}
