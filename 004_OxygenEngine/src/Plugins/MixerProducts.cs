using OxygenUpdater;

namespace OxygenEngine.Plugins
{
    /// <summary>
    /// Product masks of the mixer families, tested against MixerVersion.Product.
    /// </summary>
    public static class MixerProducts
    {
        public const Product XRACK = Product.OTY_OXYGEN_3000D;
        public const Product XRackCompactOrCard = Product.o3kplus;
        public const Product MAX = Product.OTY_OXYGEN_2000D;
    }
}
