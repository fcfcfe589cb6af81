using OxygenUpdater;

namespace OxygenEngine.Plugins
{
    /// <summary>
    /// Product masks of the mixer families, tested against MixerVersion.Product.
    /// </summary>
    public static class MixerProducts
    {
        public const Product XRACK = Product.OTY_OXYGEN_3000D;
        public const Product XRackCompactOrCard = Product.o3kplus | Product.o3kplus_mk2 | Product.o3kplusXLR | Product.o3kplusDigital;
        public const Product MAX = Product.OTY_OXYGEN_2000D | Product.o2k | Product.o2KD;
    }
}
