/*
 * Observer for snapshot button press and release with long flags; having no access modifier makes
 * it internal.
 */
using System;

namespace OxygenEngine.Plugins.Surface.Interfaces.Snapshot
{
    interface ISnapshotSurfaceObserver : ISurfaceObserver, IDisposable
    {
        void SnapshotButtonPress(int snapshotIndex, bool longPress);
        void SnapshotButtonRelease(int snapshotIndex, bool releaseLong);
    }
}
