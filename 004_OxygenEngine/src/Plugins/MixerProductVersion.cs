/*
 * Product and hardware configuration of the running mixer (read through SystemHelper.MixerVersion):
 * the product flag, the channel count and the audio / Dante boards fitted.
 */
using OxygenUpdater;

namespace OxygenEngine.Plugins
{
    public class MixerProductVersion
    {
        public Product Product { get; set; }

        public int ChannelCount { get; set; }

        public int AudioBoardsCount { get; set; }

        public int DanteBoardsCount { get; set; }

        /// <summary>
        /// True when the running product is one of the given product flags
        /// </summary>
        public bool IsProductCompatible(Product product)
        {
            return (Product & product) != 0;
        }
    }
}
