/*
 * Long-backed speed setting whose Description texts differ from member names: slow shows as
 * NORMAL.
 */
using System.ComponentModel;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public enum ChannelHwFailRestoreSpeed : long
    {
        [Description("NORMAL")]
        slow = 0,
        [Description("FAST")]
        fast = 1,
    }
}
