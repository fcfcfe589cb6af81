/*
 * Two labeled play modes. parallel is 0, so it is the default value.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum JingleMachinePlayMode : long
    {
        [Description("Parallel")]
        parallel = 0,
        [Description("Exclusive")]
        exclusive = 1,
    }
}
