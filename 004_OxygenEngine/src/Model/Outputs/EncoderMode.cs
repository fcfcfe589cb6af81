using OxygenProxy;
using OxygenUpdater;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    /// <summary>
    /// Encoder Mode
    /// </summary>
    public enum EncoderMode : long
    {
        /// <summary>
        /// Disabled
        /// </summary>
        [Description("OFF")]
        off = 0,
        /// <summary>
        /// RTP MP3
        /// </summary>
        [Description("RTP-Mp3")]
        rtp_mp3 = 3,
        /// <summary>
        /// RTP Opus
        /// </summary>
        [Description("RTP-Opus")]
        rtp_opus = 4,
        /// <summary>
        /// RTP AAC
        /// </summary>
        [Description("RTP-AAC")]
        rtp_aac = 13,
        /// <summary>
        /// RTP MP2
        /// </summary>
        [Description("RTP-Mp2")]
        rtp_mp2 = 14,
        /// <summary>
        /// Source connecting to an external server
        /// </summary>
        [Description("Icecast-ExternalServerSource-MP3")]
        icecastSource_MP3 = 5,
        /// <summary>
        /// Source connecting to an external server
        /// </summary>
        [Description("Icecast-ExternalServerSource-Opus")]
        icecastSource_Opus = 6,
        /// <summary>
        /// Built-in server
        /// </summary>
        [Description("Icecast-InternalServer-MP3")]
        icecastServer_MP3 = 10,
        /// <summary>
        /// Built-in server
        /// </summary>
        [Description("Icecast-InternalServer-Opus")]
        icecastServer_Opus = 11,
        /// <summary>
        /// Monitor the output
        /// </summary>
        [Description("Monitor")]
        monitor = 100,
    }
}
