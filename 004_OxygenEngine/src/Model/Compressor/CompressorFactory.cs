/*
 * Chooses which compressor settings object to build for a mixer entity. If the running mixer
 * version is compatible with the Oxyplug product, it returns CompressorSettings; otherwise it
 * returns CompressorSettings3kPlus.
 */
using System.Reflection.Emit;

namespace OxygenEngine.Model.Compressor
{
    public class CompressorFactory
    {
        public static ICompressorSettings CreateCompressorSettings(ICompressibleMixerEntity parent)
        {
            return CompressorFactory.CreateCompressorSettings(parent, true);
        }

        public static ICompressorSettings CreateCompressorSettings(ICompressibleMixerEntity parent, bool withExpander)
        {
            if (Plugins.SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.Oxyplug))
            {
                return new CompressorSettings(parent);
            }
            else
            {
                CompressorSettings3kPlus comp = new CompressorSettings3kPlus(parent);
                // Clearing Expander is the only thing withExpander changes, and only on the 3kPlus
                // branch.
                if(!withExpander) comp.Expander = null;
                return comp;
            } 
        }
    }
}
