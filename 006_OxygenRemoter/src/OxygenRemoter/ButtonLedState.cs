namespace OxygenRemoter
{
    /// <summary>
    /// Led state of a Remoter button: steady on, or blinking slowly or fast (BlinkButton), and
    /// the green blink that Monitor reports while no blinking led is attached.
    /// </summary>
    public enum ButtonLedState
    {
        Off,
        On,
        BlinkSlow,
        BlinkFast,
        GREEN_BLINK
    }
}
