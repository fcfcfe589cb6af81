/*
 * Runs the Easy protocol server on its fixed TCP port 93 with client hooks that accept every
 * command, then talks to it over loopback in plain ASCII lines. Ask writes one command and reads
 * until an expected marker arrives. The tests check the help and unknown-command replies, and that
 * the server closes a connection once the client stops sending.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GalvoRo;
using GalvoRo.Protocols.Easy;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    /// <summary>
    /// Both tests bind port 93, and xUnit runs the tests of one collection one after another, so
    /// they never compete for the port.
    /// </summary>
    [Collection("Easy TCP 93")]
    public class EasyTests
    {
        private class TestClient : EasyClient
        {
            /// <summary>
            /// Every hook reports success, and Log discards its messages.
            /// </summary>
            protected override bool ExecuteUnsubscribe(IEasyCommand cmd) { return true; }
            protected override bool ExecuteSubscribe(IEasyCommand cmd) { return true; }
            protected override bool ExecuteSet(IEasyCommand cmd) { return true; }
            protected override bool ExecuteGet(IEasyCommand cmd, out Dictionary<string, string> value)
            {
                value = new Dictionary<string, string>();
                return true;
            }
            protected override bool IsValidCommand(IEasyCommand cmd) { return true; }
            protected override bool IsClosePending(List<IEasyCommand> cmds) { return false; }
            protected override void Log(ENUM_LogType log, string message, bool persistent) { }
        }

        private class TestServer : EasyServerCommunication
        {
            protected override void Log(ENUM_LogType log, string message) { }
            protected override IEasyClient CreateClient() { return new TestClient(); }
        }

        /// <summary>
        /// Reads until the accumulated reply contains until, the peer closes (Read returns 0), or a
        /// 5 s read times out with an IOException. The result may hold text past the marker.
        /// </summary>
        private static string Ask(NetworkStream stream, string command, string until)
        {
            byte[] data = Encoding.ASCII.GetBytes(command);
            stream.Write(data, 0, data.Length);
            StringBuilder reply = new StringBuilder();
            byte[] buffer = new byte[8192];
            stream.ReadTimeout = 5000;
            while (!reply.ToString().Contains(until))
            {
                int len = stream.Read(buffer, 0, buffer.Length);
                if (len <= 0)
                    break;
                reply.Append(Encoding.ASCII.GetString(buffer, 0, len));
            }
            return reply.ToString();
        }

        [Fact]
        public void ServerAnswersCommandsOverLoopback()
        {
            using (TestServer server = new TestServer())
            {
                server.Start(null);
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", 93);
                    NetworkStream stream = client.GetStream();

                    // Reading up to CODES consumes the help text before the next command is sent,
                    // so the error reply below is read on its own.
                    string help = Ask(stream, "HELP?\r\n", "CODES");
                    Assert.StartsWith("EASY PROTOCOL", help);
                    Assert.Contains("HELP [?]", help);

                    string error = Ask(stream, "NOSUCHCOMMAND?\r\n", "\r\n");
                    Assert.Equal("ERR 404 [UNKNOWN COMMAND/S ERROR]\r\n", error);
                }
            }
        }

        [Fact]
        public void ServerClosesTheConnectionThatTheClientEnds()
        {
            using (TestServer server = new TestServer())
            {
                server.Start(null);
                using (TcpClient client = new TcpClient())
                {
                    client.Connect("127.0.0.1", 93);
                    NetworkStream stream = client.GetStream();
                    Ask(stream, "HELP?\r\n", "CODES");

                    // Answered well before the server's first connection check, 5 s after its start.
                    stream.ReadTimeout = 2000;
                    // Closing only the send side tells the server the client is done. A Read
                    // returning 0 means the server closed its side, and if that does not happen
                    // the 2 s timeout fails the test.
                    client.Client.Shutdown(SocketShutdown.Send);
                    Assert.Equal(0, stream.Read(new byte[16], 0, 16));
                }
            }
        }
    }
}
