using OxygenEngine.Model.Surface;

namespace OxygenEngine.Plugins
{
    public interface IChBSurfaceObserver
    {
        void ButtonChBPress(int index);
    }
}
