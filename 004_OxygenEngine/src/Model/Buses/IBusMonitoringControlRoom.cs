/*
 * Marker: Control room monitoring bus.
 */
namespace OxygenEngine.Model.Buses
{
    public interface IBusMonitoringControlRoom
    {
    }
}
