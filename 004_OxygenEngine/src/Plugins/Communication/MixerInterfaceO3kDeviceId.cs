/*
 * Device IDs for the O3k mixer interface, numbered 0 to 9, where each channel ID covers a pair of
 * channels (unlike the O1k set), and a PSU entry follows the channels.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum MixerInterfaceO3kDeviceId : long
    {
        [Description("Master")]
        master =  0,

        [Description("DSP")]
        dsp =  1,

        [Description("UDSP")]
        udsp =  2,

        [Description("RTC")]
        rtc =  3,

        [Description("Channel 1-2")]
        chan12 =  4,

        [Description("Channel 3-4")]
        chan34 =  5,

        [Description("Channel 5-6")]
        chan56 =  6,

        [Description("Channel 7-8")]
        chan78 =  7,

        [Description("Channel 9-10")]
        chan910 =  8,

        [Description("PSU")]
        psu =  9,
    }
}
