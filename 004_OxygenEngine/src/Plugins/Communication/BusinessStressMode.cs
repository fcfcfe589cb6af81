/*
 * Five stress levels, from none (0, and so the default) through low and high continuous to low and
 * high impulsive.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum BusinessStressMode : long
    {
        [Description("No stress")]
        none = 0x00,
        [Description("Low continuous")]
        low_cont = 0x01,
        [Description("High continuous")]
        high_cont = 0x02,
        [Description("Low impulsive")]
        low_impuls = 0x03,
        [Description("High impulsive")]
        high_impuls = 0x04
    }
}
