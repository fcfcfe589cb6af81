/*
 * Values equal the phase in degrees, 0 and 180. none is another name for deg0.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum PhaseValue : long
    {
        [Description("0°")]
        deg0 = 0,
        [Description("180°")]
        deg180 = 180,
        none = deg0
    }
}
