/*
 * System stress levels from none (0) to 4 that combine low or high CPU load with optional memory
 * load, and each Description holds the label.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum SystemStressMode : long
    {
        [Description("No stress")]
        none = 0,

        [Description("Low cpu stress")]
        low_cpu = 1,

        [Description("High cpu stress")]
        high_cpu = 2,

        [Description("Low cpu + mem stress")]
        low_cpu_mem = 3,

        [Description("High cpu + mem stress")]
        high_cpu_mem = 4
    }
}
