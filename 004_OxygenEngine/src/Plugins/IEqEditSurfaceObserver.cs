/*
 * Receives presses of the EQ enable and EQ cut enable controls.
 */
using OxygenEngine.Model.Eq;

namespace OxygenEngine.Plugins
{
    public interface IEqEditSurfaceObserver : ISurfaceObserver
    {
        void EqEnablePress(EqSettings eq);
        void EqCutEnablePress(EqCutSettings cutSettings);
    }
}
