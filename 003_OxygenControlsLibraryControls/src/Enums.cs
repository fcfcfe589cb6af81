/*
 * Enumerations shared by the controls of this library.
 */
namespace OxygenControlsLibrary.Controls
{
    /// <summary>
    /// How a Button shows its PressedColor: Back fills the button with it, Border draws a doubled
    /// border in it; None and NoForeground show it only as the border colour.
    /// </summary>
    public enum PressedMode
    {
        Back,
        Border,
        None,
        NoForeground
    }

    /// <summary>
    /// Axis along which sliders, faders, scales and meters run. Vertical is the default value,
    /// which LinearScale relies on when it clamps its vertical tick positions.
    /// </summary>
    public enum SliderOrientation
    {
        Vertical,
        Horizontal
    }

    /// <summary>
    /// SingleStyle draws the clock dots in a flat colour, BlendStyle with a radial highlight.
    /// </summary>
    public enum ClockStyle
    {
        SingleStyle,
        BlendStyle
    }

    /// <summary>
    /// HHmmss shows hours:minutes with the seconds below; mmssff shows minutes.seconds with the
    /// frames (hundredths) below, which MinutesSecondsFrames names in words.
    /// </summary>
    public enum ClockTimeFormat
    {
        HHmmss,
        mmssff,
        MinutesSecondsFrames = mmssff
    }
}
