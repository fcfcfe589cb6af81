/*
 * Publish/subscribe contract in which handlers register per event type T to receive published
 * events.
 */
namespace GalvoRo.EventBusSystem.interfaces
{
    public interface IEventBus
    {
        void Publish(IEvent @event);
        void Subscribe<T>(IEventHandler handler);
        void UnSubscribe<T>(IEventHandler handler) where T : IEvent;
    }
}
