/*
 * Streaming role: client is 0 and so the default, server is 1.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Streaming
{
    public enum StreamingMode : long
    {
        [Description("Client")]
        client = 0x00,
        [Description("Server")]
        server = 0x01
    }
}
