/*
 * Declares stream connection states, a status that exposes its stream URL, and entities that raise
 * an event when that status changes.
 */
using OxygenEngine.Plugins;
using OxygenProxy;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using System.ComponentModel;

namespace OxygenEngine.Model
{
    /// <summary>
    /// Description gives each state's display label; the values run 0 to 3 without gaps.
    /// </summary>
    public enum StreamingStatus
    {
        [Description("Disconnected")]
        disconnected = 0,
        [Description("Connecting")]
        conecting = 1,
        [Description("Connected")]
        connected = 2,
        [Description("Timeout")]
        timeout = 3
    }

    public interface IStreamingStatus
    {
        string StreamURL { get; }
    }

    public interface IStreamingStatusEntity
    {
        void FireStreamingStatusChangeEvent(IStreamingStatus status);
    }
}
