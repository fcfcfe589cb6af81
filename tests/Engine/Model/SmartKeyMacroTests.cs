/*
 * Runs a smart-key macro end to end over loopback sockets and checks how command parameters are
 * turned into bytes. The macro test binds a TCP listener and a UDP socket to free ports and
 * registers devices that point at them. It then assigns the macro to key 1 and fires it by setting
 * KeyExecute. Background reader threads stamp each arrival against one shared stopwatch, and the
 * test compares the gap with the macro's delay.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using OxygenEngine.Model.SmartKeys.CommandSenders;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using Xunit;

namespace Oxygen.Tests.Engine.Model
{
    [Collection(EngineModelCollection.Name)]
    public class SmartKeyMacroTests : ModelSetup
    {
        [Fact]
        public void MacroSendsItsTcpAndUdpCommandsInOrderKeepingTheDelay()
        {
            // Port 0 lets the operating system pick a free port, and the ports it chose are read
            // back from the local endpoints when the devices are built.
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            try
            {
                var tcpDevice = new NetworkRemoteDevice("PLAYOUT", "127.0.0.1", (uint)((IPEndPoint)tcp.LocalEndpoint).Port);
                var udpDevice = new NetworkRemoteDevice("LIGHTS", "127.0.0.1", (uint)((IPEndPoint)udp.Client.LocalEndPoint).Port);
                // The parameters are quoted, so the text on the wire is the bare word, and the 400
                // ms delay between the two sends is what the timing assertion measures.
                var macro = new SmartKeyMacro
                {
                    Name = "ON AIR",
                    Commands = new List<ISmartKeyCommand>
                    {
                        new TcpCommand { Parameters = "\"START\"", Device = tcpDevice },
                        new DelayCommand { DelayMsec = 400 },
                        new UdpCommand { Parameters = "\"GO\"", Device = udpDevice }
                    }
                };
                SmartKeysManager keys = this.Mixer.SmartKeys;
                keys.TargetDevices.Add(tcpDevice);
                keys.TargetDevices.Add(udpDevice);
                keys.Macros.Add(macro);
                var key = new SmartKeySettings(true) { Index = 1, Mode = SmarKeyMode.pushmacro };
                key.MacroOn = macro;
                // Key settings are keyed by the index as text, the same string written to
                // KeyExecute below.
                keys.KeySettings.Add("1", key);

                Stopwatch clock = Stopwatch.StartNew();
                long tcpAt = -1, udpAt = -1;
                string tcpText = null, udpText = null;
                var tcpReader = new Thread(() =>
                {
                    using (TcpClient client = tcp.AcceptTcpClient())
                    {
                        // Only the first read is taken, of up to 16 bytes.
                        var buffer = new byte[16];
                        int read = client.GetStream().Read(buffer, 0, buffer.Length);
                        tcpAt = clock.ElapsedMilliseconds;
                        tcpText = Encoding.UTF8.GetString(buffer, 0, read);
                    }
                });
                var udpReader = new Thread(() =>
                {
                    IPEndPoint from = null;
                    byte[] data = udp.Receive(ref from);
                    udpAt = clock.ElapsedMilliseconds;
                    udpText = Encoding.UTF8.GetString(data);
                });
                // Background threads cannot keep the test process alive if a socket never receives
                // anything.
                tcpReader.IsBackground = udpReader.IsBackground = true;
                tcpReader.Start();
                udpReader.Start();

                keys.KeyExecute = "1";

                // Each reader gets up to 5 s; the && skips the second Join if the first one
                // already timed out.
                Assert.True(tcpReader.Join(5000) && udpReader.Join(5000));
                Assert.Equal("START", tcpText);
                Assert.Equal("GO", udpText);
                // Accepts a gap of 300 to 4000 ms between the two arrivals, around the 400 ms
                // delay.
                Assert.InRange(udpAt - tcpAt, 300, 4000);
            }
            finally
            {
                tcp.Stop();
                udp.Close();
            }
        }

        [Fact]
        public void CommandTextTakesZeroXHexWordsAndQuotedCommas()
        {
            using (var sender = new UdpCommandSender())
            {
                // Parameters are split on commas: 0x02 and 0DH are read as hex bytes and the
                // quoted part is kept byte for byte, comma included. Text with none of these forms
                // is encoded as plain UTF-8.
                Assert.Equal(new byte[] { 0x02, (byte)'a', (byte)',', (byte)'b', 0x0D }, sender.ParseCommand("0x02,\"a,b\",0DH"));
                Assert.Equal(Encoding.UTF8.GetBytes("SHOW 1"), sender.ParseCommand("SHOW 1"));
            }
        }
    }
}
