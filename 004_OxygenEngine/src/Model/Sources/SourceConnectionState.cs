/*
 * Connection states with display text, numbered by position: offline 0, which is the default,
 * connecting 1 and online 2.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum SourceConnectionState
    {
        [Description("Offline")]
        offline,
        [Description("Connecting...")]
        connecting,
        [Description("Online")]
        online
    }
}
