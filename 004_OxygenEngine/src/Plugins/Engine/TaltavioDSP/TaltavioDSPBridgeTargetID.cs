/*
 * Target IDs start at 1, so the default zero value matches no named member.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public enum TaltavioDSPBridgeTargetID
    {
        [Description("OXYGEN 3000D")]
        o3kD = 1,
        [Description("OXYGEN 1000D/2000D")]
        o1kD = 2,
        [Description("OXYGEN 3000+")]
        o3500D = 3
    }
}
