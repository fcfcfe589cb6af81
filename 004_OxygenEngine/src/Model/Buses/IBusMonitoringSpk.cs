/*
 * Marker: Speaker monitoring bus.
 */
namespace OxygenEngine.Model.Buses
{
    public interface IBusMonitoringSpk
    {
    }
}
