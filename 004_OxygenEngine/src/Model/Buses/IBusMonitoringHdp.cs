/*
 * Marker: Headphone monitoring bus.
 */
namespace OxygenEngine.Model.Buses
{
    public interface IBusMonitoringHdp
    {
    }
}
