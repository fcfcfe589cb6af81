/*
 * Index of an entity in the DSP's big matrix: mono (one index) or stereo (left and right index).
 */
namespace OxygenEngine.Plugins.Engine.TaltavioDSP
{
    public interface IMaxtriIndex
    {
    }
}
