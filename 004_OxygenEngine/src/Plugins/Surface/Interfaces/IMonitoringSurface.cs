/*
 * Input surface driving monitoring LEDs: bus input selection LEDs per monitoring ID, speaker cut,
 * mute and selection flags, and talkback LEDs by index.
 */
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IMonitoringSurface : IInputSurface
    {
        void SetMonitoringBusLed(BusMonitoring bus, string monitoringId, IBusInputEntity busInput, ButtonLedState ledState);
        void SetMonitoringSpkLed(BusMonitoring bus, string monitoringId, bool cut, bool mute, bool speakerSelected);
        void SetMonitoringTbLed(int tbIndex, ButtonLedState ledState);
    }
}
