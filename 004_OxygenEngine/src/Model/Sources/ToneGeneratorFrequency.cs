/*
 * Lists eight tone-generator frequency choices as long values. The stored numbers are not the
 * hertz figures, which appear only in each Description, so casting a member gives its raw code,
 * not its frequency.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum ToneGeneratorFrequency : long
    {
        [Description("30 Hz")]
        hz_30 = 0x0051EC,
        [Description("100 Hz")]
        hz_100 = 0x011111,
        [Description("400 Hz")]
        hz_400 = 0x044444,
        [Description("1 kHz")]
        khz_1 = 0x0AAAAB,
        [Description("5 kHz")]
        khz_5 = 0x355555,
        [Description("10 kHz")]
        khz_10 = 0x6AAAAB,
        [Description("15 kHz")]
        khz_15 = 0xA00005,
        [Description("20 kHz")]
        khz_20 = 0xD55555
    }
}
