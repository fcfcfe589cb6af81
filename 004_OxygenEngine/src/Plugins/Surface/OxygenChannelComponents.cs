namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Function codes of the keys of a channel strip (category surface_channel).
    /// </summary>
    public enum OxygenChannelComponents
    {
        button_set = 0x01,
        button_PGM = 0x02,
        button_PST = 0x03,
        button_allocA = 0x04,
        button_allocB = 0x05,
        button_allocC = 0x06,
        button_cue = 0x07,
        button_displ = 0x08,
        button_open = 0x09,
        button_source = 0x0A
    }
}
