/*
 * Holds a snapshot number and name as an IDataBundle.
 */
using OxygenEngine.Plugins.Display.DisplayPages.Interfaces;

namespace OxygenEngine.Plugins.Display.DisplayPages.SettingsPages
{
    class SnapshotDataBundle : IDataBundle
    {
        public int SnapshotNumber { get; set; }

        public string SnapshotName { get; set; }
    }
}
