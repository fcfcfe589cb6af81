/*
 * An event that an IEventBus publishes to its handlers.
 */
namespace GalvoRo.EventBusSystem.interfaces
{
    public interface IEvent
    {
    }
}
