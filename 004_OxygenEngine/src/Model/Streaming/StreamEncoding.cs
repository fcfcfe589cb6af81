/*
 * Stream encoding choices MP3, AAC and OGG, numbered 0 to 2, each with a label.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Streaming
{
    public enum StreamEncoding : long
    {
        [Description("MP3")]
        mp3 = 0x00,
        [Description("AAC")]
        aac = 0x01,
        [Description("OGG")]
        ogg = 0x02
    }
}
