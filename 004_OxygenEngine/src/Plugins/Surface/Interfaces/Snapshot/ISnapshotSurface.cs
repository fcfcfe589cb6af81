/*
 * Surface told which snapshot was loaded, by name and button.
 */
using OxygenEngine.Model;
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Snapshot
{
    public interface ISnapshotSurface : ISurface, IDisposable, IGainChangerSurface
    {
        void SetLoadedSnapshot(string name, SnapShotButton button);
    }
}
