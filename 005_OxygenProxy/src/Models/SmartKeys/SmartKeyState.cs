namespace OxygenProxy.Models.SmartKeys
{
    /// <summary>
    /// State of a smart key: no macro set, off, active (pulse or continuous), or failed.
    /// </summary>
    public enum SmartKeyState
    {
        not_set,
        off,
        Off,
        ActivePulse,
        ActiveContinuous,
        Error
    }
}
