/*
 * Marker of the objects that can change a gain (surfaces, display pages, the mixer itself); passed
 * as the sender of gain changes so the change is not echoed back to its origin.
 */
namespace OxygenEngine.Plugins
{
    public interface IGainChangerSurface
    {
    }
}
