/*
 * Marker: Monitoring bus.
 */
namespace OxygenEngine.Model.Buses
{
    public interface IBusMonitoring
    {
    }
}
