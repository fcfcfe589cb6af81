/*
 * Holds the state for one pending double click: ids, the time of the first click and a deferred
 * single-click action.
 */
using System;

namespace OxygenEngine.Plugins.Surface
{
    public class DoubleClickCacheEntry
    {
        public Int32 FunctionId { get; set; }
        public Int32 ChannelId { get; set; }
        public DateTime FirstClickDate { get; set; } = DateTime.MinValue;
        public Action SingleClickAction { get; set; }
    }
}
