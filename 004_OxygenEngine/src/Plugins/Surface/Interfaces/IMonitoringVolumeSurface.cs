/*
 * Monitoring source surface that also receives volume and mute per single-selection bus, and a cut
 * state with its CutAttLevel per monitoring bus.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMonitoringVolumeSurface : IMonitoringSourceSurface
    {
        void SetMonitoringVolume(BusSingleSelection bus, int volume);
        void SetMonitoringMute(BusSingleSelection bus, bool mute);
        void SetMonitoringCut(BusMonitoring bus, bool value, CutAttLevel cutLevel);
    }
}
