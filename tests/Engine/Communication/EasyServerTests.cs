/*
 * Starts the Easy server over a mixer and its surface observer, connects a TCP client, sends a
 * QUIT query and reads until the server ends the stream. The collected reply must contain Bye.
 */
using System.Net.Sockets;
using System.Text;
using OxygenEngine.Model;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using Xunit;

namespace Oxygen.Tests.Engine.Communication
{
    /// <summary>
    /// The engine's Easy server (TCP 93, fixed by the library, hence the shared collection): QUIT is
    /// answered and, being an IQuitMixerCommand, closes the client's connection.
    /// </summary>
    [Collection("Easy TCP 93")]
    public class EasyServerTests
    {
        [Fact]
        public void QuitIsAnsweredAndClosesTheConnection()
        {
            // The using blocks dispose in reverse order: server, then observer, then mixer.
            using (Mixer mixer = new Mixer())
            using (SurfaceObserver observer = new SurfaceObserver(mixer))
            using (OxygenEasyServerCommunication server = new OxygenEasyServerCommunication(observer, null))
            {
                server.Start(null);
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", 93);
                    NetworkStream stream = client.GetStream();
                    // The timeout makes a server that never answers or closes fail the read
                    // instead of hanging the test.
                    stream.ReadTimeout = 5000;
                    byte[] quit = Encoding.ASCII.GetBytes("QUIT?\r\n");
                    stream.Write(quit, 0, quit.Length);

                    StringBuilder reply = new StringBuilder();
                    byte[] buffer = new byte[1024];
                    int len;
                    // Read returns 0 only when the server closes the connection, so reaching the
                    // assertion shows the close. The reply may arrive in several pieces, hence the
                    // appending.
                    while ((len = stream.Read(buffer, 0, buffer.Length)) > 0)
                        reply.Append(Encoding.ASCII.GetString(buffer, 0, len));

                    Assert.Contains("Bye", reply.ToString());
                }
            }
        }
    }
}
