using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using OxygenProxy;
using OxygenUpdater;
using Xunit;

namespace Oxygen.Tests.Proxy
{
    /// <summary>
    /// Runs alone, after the parallel tests, since other tests use the proxy's fixed ports too.
    /// </summary>
    [CollectionDefinition("Proxy UDP 25002-25003", DisableParallelization = true)]
    public class ProxyUdpCollection
    {
    }

    /// <summary>
    /// The proxy listens on 25003 and answers to 25002 (its fixed ports), both on loopback here.
    /// </summary>
    [Collection("Proxy UDP 25002-25003")]
    public class ProxyUdpTests
    {
        [Fact]
        public void WebApiSetsAMixerPropertyAndHearsOfTheChange()
        {
            TestMixer mixer = new TestMixer();
            using (UdpClient webApi = new UdpClient(new IPEndPoint(IPAddress.Loopback, 25002)))
            {
                webApi.Client.ReceiveTimeout = 5000;
                global::OxygenProxy.OxygenProxy proxy = new global::OxygenProxy.OxygenProxy(mixer);
                try
                {
                    proxy.Initialize("127.0.0.1", new TestPropertyInstance(mixer, Product.o3kplusXLR));
                    proxy.Start(null);

                    Send(webApi, ProxyCommand.Set, "set-1", -6.5);
                    // other proxies (engines of earlier tests) may send to 25002 too: wait for this proxy's notice
                    ProxyBody changed;
                    while ((changed = Receive(webApi).Body.FirstOrDefault(b => b.Command == ".FaderChannels.1.Gain" && Convert.ToDouble(b.Value) == -6.5)) == null) { }
                    Assert.Equal(-6.5, mixer.FaderChannels[1].Gain);
                }
                finally
                {
                    proxy.Dispose();
                }
            }
        }

        private static void Send(UdpClient webApi, ProxyCommand command, string id, object value)
        {
            ProxyMessage message = new ProxyMessage(id, command);
            message.Body.Add(new ProxyBody(".FaderChannels.1.Gain", value));
            byte[] data = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(message));
            webApi.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, 25003));
        }

        private static ProxyMessage Receive(UdpClient webApi)
        {
            IPEndPoint from = null;
            byte[] data = webApi.Receive(ref from);
            return JsonConvert.DeserializeObject<ProxyMessage>(Encoding.Unicode.GetString(data));
        }
    }
}
