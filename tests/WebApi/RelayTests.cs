using Newtonsoft.Json.Linq;
using OxygenProxy.Common;
using OxygenProxy.Models.Interfaces;
using OxygenProxy.Models.SmartKeys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using WebApi;
using Xunit;

namespace Oxygen.Tests.WebApi
{
    /// <summary>
    /// The web API relay against 005's real OxygenProxy on loopback (UDP 25002/25003), serving a real
    /// SmartKeysManager and a web password by the keys that ReflectionHelper builds, as the engine serves its Mixer.
    /// </summary>
    public class RelayTests : IDisposable
    {
        private class PropertyInstance : IMixerPropertyInstance
        {
            public Dictionary<string, MixerPropertyInfo> Keys;

            public bool ContainsKey(string key)
            {
                return this.Keys.ContainsKey(key);
            }

            public MixerPropertyInfo Get(string key)
            {
                return this.Keys[key];
            }
        }

        // The two parts of the Mixer that the relay reaches here: its web password and its smart keys.
        public class State
        {
            public string WebPassword { get; set; } = "4321";
        }

        public class Model
        {
            public State SystemState { get; } = new State();

            public SmartKeysManager SmartKeys { get; } = new SmartKeysManager();
        }

        private readonly Model model = new Model();
        private readonly OxygenProxy.OxygenProxy proxy;
        private readonly EngineRelay relay;
        private readonly WebApiServer server;
        private readonly string url;

        public RelayTests()
        {
            this.proxy = new OxygenProxy.OxygenProxy(this.model);
            this.proxy.Initialize("127.0.0.1", new PropertyInstance() { Keys = ReflectionHelper.GetProperties(default(OxygenUpdater.Product), this.model) });
            this.proxy.Start(null);

            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            WebApiSettings settings = new WebApiSettings() { Port = ((IPEndPoint)free.LocalEndpoint).Port };
            free.Stop();

            this.relay = new EngineRelay(new IPEndPoint(IPAddress.Loopback, settings.ProxyPort), new IPEndPoint(IPAddress.Loopback, settings.EnginePort), settings.TimeoutMsec);
            this.server = new WebApiServer(settings, this.relay);
            this.server.Start();
            this.url = string.Format("http://127.0.0.1:{0}/api/", settings.Port);
        }

        public void Dispose()
        {
            this.server.Dispose();
            this.relay.Dispose();
            this.proxy.Dispose();
        }

        private JObject Post(string address, string json)
        {
            WebRequest request = WebRequest.Create(this.url + address);
            request.Method = "POST";
            byte[] data = System.Text.Encoding.UTF8.GetBytes(json);
            using (var s = request.GetRequestStream())
                s.Write(data, 0, data.Length);

            try
            {
                using (WebResponse response = request.GetResponse())
                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    return JObject.Parse(reader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (var reader = new System.IO.StreamReader(ex.Response.GetResponseStream()))
                    return JObject.Parse(reader.ReadToEnd());
            }
        }

        private string Login(string password)
        {
            JObject reply = this.Post("Login", new JObject(new JProperty("Token", ""), new JProperty("Data", new JObject(new JProperty("Username", UserHelper.Admin), new JProperty("Password", password)))).ToString());
            return (bool)reply["Error"] ? null : (string)reply["Data"]["Token"];
        }

        [Fact]
        public void LoginIsCheckedAgainstTheMixersWebPassword()
        {
            Assert.Null(this.Login("wrong"));
            Assert.Null(this.Login(null));
            Assert.Null(this.Login(string.Empty));

            string token = this.Login("4321");
            Assert.True(int.Parse(token) > 0);

            JObject client = this.Post("WebClient", "{\"Token\":\"" + token + "\"}");
            Assert.Equal(int.Parse(token), (int)client["Data"]["index"]);
            Assert.Equal(WebApiServer.ErrorNotLogged, (int)this.Post("WebClient", "{\"Token\":\"99\"}")["ErrorCode"]);
        }

        [Fact]
        public void MacroWrittenThroughTheApiReachesTheModelAndIsReadBack()
        {
            string token = this.Login("4321");

            JObject reply = this.Post("Macros", "{\"Token\":\"" + token + "\",\"Data\":{\"Name\":\"Jingle\",\"Guid\":\"\",\"Commands\":[]}}");

            Assert.False((bool)reply["Error"], (string)reply["Message"]);
            Assert.Equal("Jingle", this.model.SmartKeys.Macros.Single().Name);
            Assert.Equal(this.model.SmartKeys.Macros[0].Guid, (string)reply["Data"]["Value"][0]["Guid"]);
        }

        [Fact]
        public void UnknownKeyIsAnsweredWithAnErrorAndChangesNothing()
        {
            string token = this.Login("4321");

            JObject reply = this.Post("Property", "{\"Token\":\"" + token + "\",\"Data\":{\"Command\":\".SystemState.NoSuchKey\",\"Value\":\"x\"}}");

            Assert.True((bool)reply["Error"]);
            Assert.Equal(WebApiServer.ErrorEngine, (int)reply["ErrorCode"]);
            Assert.Equal("4321", this.model.SystemState.WebPassword);
        }
    }
}
