/*
 * The product that a plain Pulsar sender announces (category none).
 */
using GalvoRo.TaltavioPulsar.attributes;
using GalvoRo.TaltavioPulsar.interfaces;
using QuaraTo;

namespace GalvoRo.TaltavioPulsar.products
{
    [ProductCategory(ProductCategory.none)]
    public class PulsarSenderProduct : PulsarPacket, IPulsarProductReceiver
    {
        public string IP
        {
            get { return this.Ip; }
            set { this.Ip = value; }
        }
    }
}
