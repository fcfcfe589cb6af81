/*
 * The four monitoring outputs, numbered implicitly from 0 in declaration order.
 */
namespace OxygenEngine.Plugins.Surface
{
    public enum MonitoringOutput
    {
		control_room_headphones,
		control_room_speaker,
		studio_headphones,
		studio_speaker,
    }
}
