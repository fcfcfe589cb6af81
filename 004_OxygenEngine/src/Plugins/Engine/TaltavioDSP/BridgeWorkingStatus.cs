/*
 * Bridge status values 0 to 3; each member carries a Description attribute holding readable text.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public enum BridgeWorkingStatus
    {
        [Description("Not ready")]
        not_ready = 0,

        [Description("Ready")]
        ready = 1,

        [Description("Ready no surfaces")]
        ready_no_surfaces = 2,

        [Description("Emergency")]
        emergency = 3
    }
}
