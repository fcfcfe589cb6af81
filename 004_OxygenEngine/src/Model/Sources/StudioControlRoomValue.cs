/*
 * Four labeled choices. st_cr is 3, which numerically equals st | cr (1 | 2).
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum StudioControlRoomValue : long
    {
        [Description("OFF")]
        off = 0,
        [Description("ST")]
        st = 1,
        [Description("CR")]
        cr = 2,
        [Description("CR+ST")]
        st_cr = 3
    }
}
