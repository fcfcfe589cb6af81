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
        WARNING = 0x100
    }
}
