/*
 * Connection settings of an IChannel; each kind of channel adds its own.
 */
namespace GalvoRo.ByteCommunication
{
    public interface IChannelSettings
    {
    }
}
