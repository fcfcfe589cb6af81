/*
 * Marker of the console's own hardware surfaces (as opposed to web, remote, display or MIDI ones).
 */
namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface IPhysicalOxygenSurface
    {
    }
}
