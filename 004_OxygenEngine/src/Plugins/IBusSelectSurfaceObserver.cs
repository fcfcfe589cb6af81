/*
 * Adds bus button presses to the basic observer: PGM, SUB, AUX1 and AUX2 by channel id. PGM and
 * SUB also have overloads that name the sending ISurface.
 */
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Communication;

namespace OxygenEngine.Plugins
{
    public interface IBusSelectSurfaceObserver : IBasicSurfaceObserver
    {
        void ButtonPgmPress(int channelId);
        void ButtonSubPress(int channelId);
        void ButtonAux1Press(int channelId);
        void ButtonAux2Press(int channelId);

        void ButtonPgmPress(ISurface sender, int channelId);
        void ButtonSubPress(ISurface sender, int channelId);
    }
}
