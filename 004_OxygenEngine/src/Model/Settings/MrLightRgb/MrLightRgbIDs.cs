/*
 * Identifiers with display labels. none is 0 and the default. The twelve named IDs follow in
 * declaration order as 1 to 12, so mrl_cr1 is 1, mrl_1 is 5 and mrl_8 is 12. The labels use
 * hyphens in place of underscores and upper case.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Settings.MrLightRgb
{
    public enum MrLightRgbIDs : long
    {
        [Description("NONE")]
        none = 0,
        [Description("MRL-CR1")]
        mrl_cr1 = 1,
        [Description("MRL-CR2")]
        mrl_cr2 = 2,
        [Description("MRL-ST1")]
        mrl_st1 = 3,
        [Description("MRL-ST2")]
        mrl_st2 = 4,
        [Description("MRL-1")]
        mrl_1 = 5,
        [Description("MRL-2")]
        mrl_2 = 6,
        [Description("MRL-3")]
        mrl_3 = 7,
        [Description("MRL-4")]
        mrl_4 = 8,
        [Description("MRL-5")]
        mrl_5 = 9,
        [Description("MRL-6")]
        mrl_6 = 10,
        [Description("MRL-7")]
        mrl_7 = 11,
        [Description("MRL-8")]
        mrl_8 = 12
    }
}
