/*
 * Six network fields in the order ip1, mask1, gw, ip2, mask2, dns, with values 0 to 5.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    public enum IpInputMode
    {
        ip1,
        mask1,
        gw,
        ip2,
        mask2,
        dns
    }
}
