/*
 * Lists telco device kinds with readable labels; numbering starts at 1, so a default value of 0
 * matches no member.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum TelcoDeviceType : long
    {
        [Description("Unknown")]
        unknown = 0x01,
        [Description("Macrotel X1")]
        macrotel_x1 = 0x02,
        [Description("Macrotel X2")]
        macrotel_x2 = 0x03,
        [Description("Boxtel Multimode")]
        boxtel = 0x04
    }
}
