/*
 * Receives the bytes that an IByteChannel sends and receives, for logging.
 */
namespace GalvoRo.ByteCommunication
{
    public abstract class ByteLogger
    {
    }
}
