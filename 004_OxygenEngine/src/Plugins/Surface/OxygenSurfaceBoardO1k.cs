/*
 * Board identifiers for another layout that are not single bits: 1 OR 6 gives 7, the uDsp value,
 * so boards cannot be told apart once combined; all_micros is 127.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Surface
{
    public enum OxygenSurfaceBoardO1k
    {
        [Description("channel any")]
        any = 0,
        [Description("channel board 1")]
        channelBoard_1 = 1,
        [Description("channel board 2")]
        channelBoard_2 = 2,
        [Description("master board")]
        master = 6,
        [Description("uDsp")]
        uDsp = 7,
        [Description("all micros")]
        all_micros = 127
    }
}
