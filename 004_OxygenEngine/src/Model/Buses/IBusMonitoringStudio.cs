/*
 * Marker: Studio monitoring bus.
 */
namespace OxygenEngine.Model.Buses
{
    public interface IBusMonitoringStudio
    {
    }
}
