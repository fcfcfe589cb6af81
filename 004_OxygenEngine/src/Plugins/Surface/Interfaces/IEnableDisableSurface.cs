/*
 * Surface whose output and input can be enabled or disabled separately, including fader input, and
 * whose fader hysteresis and button caches can be reset.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IEnableDisableSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetOutputEnabled(bool enable);
        void SetInputEnabled(bool enable);
        void SetInputDisabledAndFaderRefresh(bool value);
        void SetFaderInputDisabled(bool value);
        void ResetFaderHisteresysCache();
        void ResetButtonCache();
    }
}
