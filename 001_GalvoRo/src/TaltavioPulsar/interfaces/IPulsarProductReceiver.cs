/*
 * Product object that receives the address, name and description copied from a packet.
 */
namespace GalvoRo.TaltavioPulsar.interfaces
{
    public interface IPulsarProductReceiver
    {
        string IP { get; set; }
        string ProductName { get; set; }
        string ProductDescription { get; set; }
    }
}
