/*
 * Surface whose per-channel EQ button LED reflects both whether EQ is enabled and whether the EQ
 * page is showing.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins
{
    public interface IEqChannelSurface : ISurface, IGainChangerSurface
    {
        void SetEqButtonLed(int channelId, Source src, bool eqEnable, bool eqPageShowing);
    }
}
