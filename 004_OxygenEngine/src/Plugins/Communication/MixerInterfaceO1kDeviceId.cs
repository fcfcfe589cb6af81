/*
 * Maps each O1k mixer-interface device to a fixed long ID, and its Description attribute supplies
 * the display name.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum MixerInterfaceO1kDeviceId : long
    {
        [Description("Master")]
        master =  0,

        [Description("DSP")]
        dsp =  1,

        [Description("UDSP")]
        udsp =  2,

        [Description("RTC")]
        rtc =  3,

        [Description("Channel 1")]
        chan1 = 4,

        [Description("Channel 2")]
        chan2 = 5,
    }
}
