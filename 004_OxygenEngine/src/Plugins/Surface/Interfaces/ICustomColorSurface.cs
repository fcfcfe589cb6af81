/*
 * Receives color settings; unlike most surfaces here it extends no other interface.
 */
using OxygenEngine.Model.Settings;

namespace OxygenEngine.Plugins.Surface.Interfaces
{
    public interface ICustomColorSurface
    {
        void SetColorSettings(ColorSettings settings);
    }
}
