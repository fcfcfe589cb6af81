namespace OxygenEngine.Plugins.Display.DisplayPages
{
    /// <summary>
    /// Slot of a wheel widget on a four-slotted page; the name is also the widget's name.
    /// </summary>
    public enum WheelSlot
    {
        wheel1 = 1,
        wheel2 = 2,
        wheel3 = 3,
        wheel4 = 4
    }
}
