/*
 * Callback through which an event bus hands a published event to a subscriber.
 */
namespace GalvoRo.EventBusSystem.interfaces
{
    public interface IEventHandler
    {
        void EventBusReceived(IEvent @event);
    }
}
