namespace OxygenProxy.Common
{
    /// <summary>
    /// Where a configuration is saved to or restored from.
    /// </summary>
    public enum ConfigSaveLocation
    {
        usb,
        sd,
        usd
    }
}
