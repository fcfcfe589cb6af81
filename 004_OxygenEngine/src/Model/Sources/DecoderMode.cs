/*
 * Labeled decoder choices whose numbers are fixed and out of declaration order. Enum.GetValues
 * therefore lists them as off, rtp_mp3, rtp_opus, icecast, rtp_aac, rtp_mp2.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum DecoderMode : long
    {
        [Description("OFF")]
        off = 0,
        [Description("Icecast")]
        icecast = 5,
        [Description("RTP-Mp3")]
        rtp_mp3 = 3,
        [Description("RTP-Opus")]
        rtp_opus = 4,
        [Description("RTP-AAC")]
        rtp_aac = 13,
        [Description("RTP-Mp2")]
        rtp_mp2 = 14
    }
}
