/*
 * Streaming server kinds, Shoutcast as 0 and Icecast as 1, with labels.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Streaming
{
    public enum StreamType : long
    {
        [Description("Shoutcast")]
        shoutcast = 0x00,
        [Description("Icecast")]
        icecast = 0x01
    }
}
