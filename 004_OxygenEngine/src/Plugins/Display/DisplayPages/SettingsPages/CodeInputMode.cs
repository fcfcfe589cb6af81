/*
 * Three code entry modes; an unset field defaults to input, the zero value.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public enum CodeInputMode
    {
        input,
        editCode1,
        editCode2
    }
}
