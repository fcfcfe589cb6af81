using GalvoRo;

namespace OxygenEngine.Plugins.Surface
{
    /// <summary>
    /// Log channels of the surfaces, given to EngineLogger.AddLog as its log type.
    /// </summary>
    public static class LOG_CODE
    {
        public const ENUM_LogType ENGINE_SURFACE = ENUM_LogType.DEBUG;
        public const ENUM_LogType SURFACE_HARDWARE = ENUM_LogType.WARNING;
        public const ENUM_LogType SURFACE_TEST = ENUM_LogType.DEBUG_VERBOSE;
        public const ENUM_LogType OXYGEN_PROTOCOL = ENUM_LogType.TCPIP;
    }
}
