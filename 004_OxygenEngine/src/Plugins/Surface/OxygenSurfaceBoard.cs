/*
 * Board identifiers as single bits from 1 to 64, so boards can be combined; all_micros adds the
 * seven up to 127, extender at 128 lies outside it, and any is 0. Without a Flags attribute, a
 * combination other than 127 prints as a plain number.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Surface
{
    public enum OxygenSurfaceBoard
    {
        [Description("channel any")]
        any = 0,
        [Description("channel board 1")]
        channelBoard_1 = 1,
        [Description("channel board 2")]
        channelBoard_2 = 2,
        [Description("channel board 3")]
        channelBoard_3 = 4,
        [Description("channel board 4")]
        channelBoard_4 = 8,
        [Description("channel board 5")]
        channelBoard_5 = 16,
        [Description("master board")]
        master = 32,
        [Description("uDsp")]
        uDsp = 64,
        [Description("all micros")]
        all_micros = channelBoard_1 + channelBoard_2 + channelBoard_3 + channelBoard_4 + channelBoard_5 + master + uDsp,
        extender = 128
    }
}
