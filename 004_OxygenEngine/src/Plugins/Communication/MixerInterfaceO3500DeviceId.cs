/*
 * Device IDs for the O3500 mixer interface, numbered in order from 0 to 13 in a long-backed enum,
 * where each Description attribute holds the label shown instead of the member name.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    public enum MixerInterfaceO3500DeviceId : long
    {
        [Description("Master-MCU")]
        master  = 0,

        [Description("Audio1-DSP")]
        dsp1    = 1,

        /// <summary>
        /// The udsp members are labeled MCU in their descriptions, so the display text and the
        /// member names differ.
        /// </summary>
        [Description("Audio1-MCU")]
        udsp1   = 2,

        [Description("Audio2-DSP")]
        dsp2    = 3,

        [Description("Audio2-MCU ")]
        udsp2   = 4,

        [Description("Matrix DSP")]
        dsp_mtx = 5,

        [Description("RTC")]
        rtc     = 6,

        [Description("Channel 1")]
        chan1   = 7,

        [Description("Channel 2")]
        chan2   = 8,

        [Description("Channel 3")]
        chan3   = 9,

        [Description("Channel 4")]
        chan4   = 10,

        [Description("DANTE 1")]
        dante1  = 11,

        [Description("DANTE 2")]
        dante2  = 12,

        [Description("DANTE 3")]
        dante3  = 13,
    }
}
