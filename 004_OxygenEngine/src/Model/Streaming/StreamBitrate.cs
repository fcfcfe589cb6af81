/*
 * Stream bitrate choices whose numeric values equal their labels, so casting k128 to long gives
 * 128 directly.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Streaming
{
    public enum StreamBitrate : long
    {
        [Description("56")]
        k56 = 56,
        [Description("64")]
        k64 = 64,
        [Description("96")]
        k96 = 96,
        [Description("128")]
        k128 = 128,
        [Description("160")]
        k160 = 160,
        [Description("192")]
        k192 = 192
    }
}
