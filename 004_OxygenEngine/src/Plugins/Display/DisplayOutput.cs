/*
 * Three display outputs; an unset field defaults to surface_lcd, the zero value.
 */
namespace OxygenEngine.Plugins.Display
{
    public enum DisplayOutput
    {
        surface_lcd,
        hdmi_out,
        local_usb
    }

}
