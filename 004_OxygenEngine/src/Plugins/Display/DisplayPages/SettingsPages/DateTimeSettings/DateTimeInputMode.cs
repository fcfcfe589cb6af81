/*
 * Switches between date and time; an unset field defaults to date, the zero value.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages.DateTimeSettings
{
    public enum DateTimeInputMode
    {
        date,
        time
    }
}
