/*
 * Surface that shows custom names of entities, on top of the common surface, dispose and gain
 * contracts.
 */
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenProxy.Models.Interfaces;
using System;

namespace OxygenEngine.Plugins.Sources
{
    public interface IDisplayNameSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetCustomName(ICustomNameEntity entity);
    }
}
