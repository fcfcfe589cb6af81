/*
 * Stress-test intensity levels ordered from none (0) to extreme (4), each with a Description
 * display label.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum StressMode : long
    {
        [Description("No stress")]
        none = 0,

        [Description("Low stress")]
        low = 1,

        [Description("Medium stress")]
        mid = 2,

        [Description("High stress")]
        high = 3,

        [Description("Extreme stress")]
        extreme = 4
    }
}
