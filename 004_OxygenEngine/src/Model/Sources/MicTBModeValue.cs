/*
 * Three labeled TB modes: off 0, CR to ST 1, ST to CR 2. OutputTBModeValue shares the first two.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum MicTBModeValue : long
    {
        [Description("OFF")]
        off = 0,
        [Description("from CR to ST")]
        on_cr_to_st = 1,
        [Description("from ST to CR")]
        on_st_to_cr = 2,
    }
}
