/*
 * Surface shown the current and remote mixer versions and the update state, passed in a parameter
 * named percentage.
 */
using OxygenEngine.Model.Settings;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ISystemUpdateSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetCurrentVersion(MixerVersion version);
        void SetRemoteVersion(MixerVersion version);
        void SetUpdateState(UpdateState percentage);
    }
}
