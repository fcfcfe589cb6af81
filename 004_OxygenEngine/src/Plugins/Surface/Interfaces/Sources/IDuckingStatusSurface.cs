/*
 * Surface showing a source's ducking status from its ducking settings and the owning source.
 */
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Sources
{
    public interface IDuckingStatusSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetDuckingStatus(DuckingSourceSettings settings, Source parent);
    }
}
