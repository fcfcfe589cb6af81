namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Status a surface board reports in its hardware status packets: 0 stops the traffic towards the
    /// board until it recovers, 1 means it works again.
    /// </summary>
    public enum HardwareCommunicationStatus
    {
        error = 0,
        ok = 1,
        unrecoverable = 2
    }
}
