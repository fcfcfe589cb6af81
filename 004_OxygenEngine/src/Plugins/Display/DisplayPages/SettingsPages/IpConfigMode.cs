/*
 * Switches between address1 and address2; address1 is the zero default.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public enum IpConfigMode
    {
        address1,
        address2
    }
}
