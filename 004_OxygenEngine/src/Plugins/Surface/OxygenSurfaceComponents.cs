namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Function codes of the menu and navigation keys of the surface (category surface_other).
    /// </summary>
    public enum OxygenSurfaceComponents
    {
        button_menu_esc = 0x01,
        button_menu_home = 0x02,
        button_menu_left = 0x03,
        button_menu_right = 0x04,
        button_out = 0x05,
        button_in = 0x06,
        button_shift = 0x07,
        button_traffic = 0x08
    }
}
