namespace OxygenProxy.Logger
{
    /// <summary>
    /// Subsystems whose debug lines EngineLogger tags with their code.
    /// </summary>
    public enum LOG_CODE
    {
        ENGINE_SURFACE,
        SURFACE_HARDWARE,
        SURFACE_TEST,
        OXYGEN_PROTOCOL
    }
}
