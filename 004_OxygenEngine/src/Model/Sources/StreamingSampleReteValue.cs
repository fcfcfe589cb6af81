/*
 * Values are indices, not rates: (long)_48k is 3, not 48000. The Description holds the rate shown
 * to the user.
 */
using System.ComponentModel;

namespace OxygenEngine.Model.Sources
{
    public enum StreamingSampleReteValue : long
    {
        [Description("16 kHz")]
        _16k = 0,
        [Description("32 kHz")]
        _32k = 1,
        [Description("44.1 kHz")]
        _44_1k = 2,
        [Description("48 kHz")]
        _48k = 3
    }
}
