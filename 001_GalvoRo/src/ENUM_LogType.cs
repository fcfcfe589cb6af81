/*
 * Log categories. The main members take distinct single-bit values from 0x01 to 0x100, with NONE
 * as 0, and each carries a Description text. Because the enum has no [Flags] attribute, a
 * combination such as ERROR | EXCEPTION (0x02 | 0x10 = 0x12) is not a named member and prints as
 * its number.
 */
namespace GalvoRo
{
    public enum ENUM_LogType
    {
        //https://docs.microsoft.com/it-it/dotnet/api/system.diagnostics.tracelevel?view=net-5.0        
        [System.ComponentModel.Description("NONE")]
        NONE = 0x00,
        [System.ComponentModel.Description("INFO")]
        INFO = 0x01,
        [System.ComponentModel.Description("ERROR")]
        ERROR = 0x02,        
        [System.ComponentModel.Description("RECEIVED")]
        RECEIVED = 0x04,
        [System.ComponentModel.Description("SENT")]
        SENT = 0x08,
        [System.ComponentModel.Description("EXCEPTION")]
        EXCEPTION = 0x10,
        [System.ComponentModel.Description("TCPIP")]
        TCPIP = 0x20,
        [System.ComponentModel.Description("DEBUG")]
        DEBUG = 0x40,
        [System.ComponentModel.Description("DEBUG VERBOSE")]
        DEBUG_VERBOSE = 0x80,
        [System.ComponentModel.Description("WARNING")]
        WARNING = 0x100,

        #region Aliases (other spellings used by the callers)

        /// <summary>
        /// Aliases are plain equal values, so Enum.IsDefined accepts them. Enum.ToString on a
        /// shared value may return any of the names that carry it, and the aliases have no
        /// Description attribute of their own.
        /// </summary>
        Info = INFO,
        info = INFO,
        INFORMATION = INFO,
        Information = INFO,
        L_INFO = INFO,
        LOG_INFO = INFO,
        MESSAGE = INFO,
        Local = INFO,
        LOG_2 = INFO,
        system_info = INFO,
        system_report = INFO,
        Systems = INFO,
        SmartKeys = INFO,
        MrLightRgbController = INFO,
        CIM = INFO,
        Error = ERROR,
        error = ERROR,
        ERROR_ = ERROR,
        ERROR_SYSTEM = ERROR,
        L_ERROR = ERROR,
        LOG_ERROR = ERROR,
        LOG_SYSTEM = ERROR,
        Critical = ERROR,
        Exception = EXCEPTION,
        Network = TCPIP,
        connection = TCPIP,
        L_ENGINE_UDP = TCPIP,
        Debug = DEBUG,
        debug = DEBUG,
        DBG = DEBUG,
        DEBUG_INFO = DEBUG,
        L_DEBUG = DEBUG,
        LOG_DEBUG = DEBUG,
        Log_Debug = DEBUG,
        log_debug = DEBUG,
        LOG_COMMAND = DEBUG,
        InputOutput = DEBUG,
        EventDiagnostics = DEBUG,
        NMinusOneControllerEval = DEBUG,
        statistics = DEBUG,
        /// <summary>
        /// TRACE and its variants map to DEBUG_VERBOSE (0x80), not to DEBUG.
        /// </summary>
        TRACE = DEBUG_VERBOSE,
        Trace = DEBUG_VERBOSE,
        LOG_TRACE = DEBUG_VERBOSE,
        L_VERBOSE = DEBUG_VERBOSE,
        verbose = DEBUG_VERBOSE,
        Warning = WARNING,
        L_WARN = WARNING,
        LOG_WARN = WARNING,
        LOG_WARNING = WARNING,

        #endregion
    }
}
