/*
 * Groups contained ISurface instances and accepts the Mixer they work with.
 */
using OxygenEngine.Model;
using System.Collections.Generic;

namespace OxygenEngine.Plugins
{
    public interface IContainerSurface
    {
        void SetMixer(Mixer mixer);
        List<ISurface> ContainedSurfaces { get; }
    }
}
