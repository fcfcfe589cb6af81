
/*
 * Receives a ChB button press for one index.
 */
namespace OxygenEngine.Plugins
{
    public interface IChBSurfaceObserver
    {
        void ButtonChBPress(int index);
    }
}
