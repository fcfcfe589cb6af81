/*
 * Selects an eq, compressor or noise_gate graph; eq is the zero default.
 */
namespace OxygenEngine.Plugins.Display.DisplayPages.SourcesPages
{
    public enum GraphPageMode
    {
        eq,
        compressor,
        noise_gate
    }
}
