/*
 * Internal constant factors named for button and fader colors: 1.5 and 2.
 */
namespace OxygenEngine.Plugins.Surface
{
    internal static class OxygenWebSurfaceGlobal
    {
        public const double ButtonColorAmplyfier = 1.5D;
        public const double FaderColorAmplyfier = 2D;
    }
}
