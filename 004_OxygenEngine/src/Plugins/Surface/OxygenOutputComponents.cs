namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Function codes of the keys of the output section (category surface_output).
    /// </summary>
    public enum OxygenOutputComponents
    {
        button_blu = 0x01,
        button_live = 0x02,
        button_red = 0x03,
        button_black = 0x04,
        button_blue = 0x05,
        button_green = 0x06,
        button_white = 0x07,
        button_yellow = 0x08
    }
}
