/*
 * Only off (0) and CR to ST (1), with the same numbers and labels as MicTBModeValue.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum OutputTBModeValue : long
    {
        [Description("OFF")]
        off = 0,
        [Description("from CR to ST")]
        on_cr_to_st = 1
    }
}
