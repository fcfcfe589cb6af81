/*
 * Server side of the Easy protocol: exposes its Easy instance and sends text to a client.
 */
using System.Threading.Tasks;

namespace GalvoRo.Protocols.Easy
{
    public interface IEasyServer
    {
        Easy Protocol { get; }
        Task SendPacketAsync(IEasyClient client, string message);
    }   
}
