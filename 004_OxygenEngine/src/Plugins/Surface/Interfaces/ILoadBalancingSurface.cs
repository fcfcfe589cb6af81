/*
 * Declares long-backed VU meter refresh limits, from normal at 0 to slowest at 2, and a surface
 * that receives the chosen limit.
 */
using System;
using System.ComponentModel;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public enum VuMeterRefreshLimit : long
    {
        [Description("NORMAL")]
        normal = 0,
        [Description("SLOW")]
        slow = 1,
        [Description("SLOWEST")]
        slowest = 2
    }

    public interface ILoadBalancingSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetVuMeterRefreshLimiter(VuMeterRefreshLimit limit);
    }
}
