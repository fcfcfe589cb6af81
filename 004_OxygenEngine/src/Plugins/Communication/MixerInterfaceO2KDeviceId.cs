/*
 * Numbers the hardware units of the O2K mixer interface as long values, from the DSP at 1 to the
 * SD card at 12. Each Description attribute holds the unit's readable name, and the channel groups
 * A to D stand for channels 1-4 through 13-16 in steps of four.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Communication
{
    /// <summary>
    /// The long underlying type lets a 64-bit id be cast straight to a member. A value outside 1 to
    /// 12 still casts but matches no member.
    /// </summary>
    public enum MixerInterfaceO2KDeviceId : long
    {
        [Description("DSP")]
        DSP = 1,

        [Description("Display processor")]
        DisplayProcessor = 2,

        [Description("Fader left")]
        FaderLeft = 3,

        [Description("Fader master center")]
        FaderMasterCenter = 4,

        /// <summary>
        /// Code refers to this member by its name as written (FaderRigth); the readable name comes
        /// from the Description.
        /// </summary>
        [Description("Fader right")]
        FaderRigth = 5,

        [Description("Channel 1-4")]
        ChGroupA = 6,

        [Description("Channel 5-8")]
        ChGroupB = 7,

        [Description("Channel 9-12")]
        ChGroupC = 8,

        [Description("Channel 13-16")]
        ChGroupD = 9,

        [Description("MIDI port")]
        MidiPort = 10,

        [Description("S unit")]
        SUnit = 11,

        [Description("SD card")]
        SdCard = 12,
    }
}
