/*
 * Runs the web API's EngineRelay and WebApiServer in process against the shared StartedEngine and
 * sends real HTTP requests to them. Each test instance sets the mixer's web password, picks a free
 * loopback port and starts its own server, which Dispose stops. Send returns the parsed JSON reply
 * even for error statuses, and Login and SetProperty build the Token/Data envelopes that the API
 * expects.
 */
using Newtonsoft.Json.Linq;
using Oxygen.Tests.Engine.Start;
using OxygenEngine.Model;
using OxygenEngine.Plugins;
using OxygenProxy.Common;
using System;
using System.Net;
using System.Net.Sockets;
using WebApi;
using Xunit;

namespace Oxygen.Tests.WebApi
{
    /// <summary>
    /// The web API relay against a started engine: its Mixer served by MixerPropertyInstance through
    /// OxygenProxy on loopback (UDP 25002/25003), as the engine's start joins them.
    /// </summary>
    [Collection("Engine")]
    public class RelayTests : IClassFixture<StartedEngine>, IDisposable
    {
        private const string Password = "4321";

        private readonly StartedEngine e;
        private readonly EngineRelay relay;
        private readonly WebApiServer server;
        private readonly string url;

        public RelayTests(StartedEngine engine)
        {
            this.e = engine;
            // Set for every test instance, so Login always has a known password to match.
            this.e.Mixer.SystemState.WebPassword = Password;

            // Port 0 makes the OS pick a free port, which is released at once for the server to
            // bind.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            WebApiSettings settings = new WebApiSettings() { Port = ((IPEndPoint)free.LocalEndpoint).Port };
            free.Stop();

            // The relay reaches the proxy and engine ports from the default settings on loopback
            // and uses the settings' timeout.
            this.relay = new EngineRelay(new IPEndPoint(IPAddress.Loopback, settings.ProxyPort), new IPEndPoint(IPAddress.Loopback, settings.EnginePort), settings.TimeoutMsec);
            this.server = new WebApiServer(settings, this.relay);
            this.server.Start();
            this.url = string.Format("http://127.0.0.1:{0}/api/", settings.Port);
        }

        public void Dispose()
        {
            this.server.Dispose();
            this.relay.Dispose();
        }

        private JObject Send(string method, string address, string json)
        {
            WebRequest request = WebRequest.Create(this.url + address);
            request.Method = method;
            // A null json sends no body, as for GET.
            if (json != null)
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(json);
                using (var s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }

            try
            {
                using (WebResponse response = request.GetResponse())
                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                    return JObject.Parse(reader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Error statuses throw WebException, and the body is still parsed so callers can
                // check Error and ErrorCode. A failure without any response is not caught.
                using (var reader = new System.IO.StreamReader(ex.Response.GetResponseStream()))
                    return JObject.Parse(reader.ReadToEnd());
            }
        }

        private string Login(string password)
        {
            JObject reply = this.Send("POST", "Login", new JObject(new JProperty("Token", ""), new JProperty("Data", new JObject(new JProperty("Username", UserHelper.Admin), new JProperty("Password", password)))).ToString());
            // A reply with Error set gives null, so a refused login shows up as Assert.Null.
            return (bool)reply["Error"] ? null : (string)reply["Data"]["Token"];
        }

        private JObject SetProperty(string token, string key, JToken value)
        {
            return this.Send("POST", "Property", new JObject(new JProperty("Token", token), new JProperty("Data", new JObject(new JProperty("Command", key), new JProperty("Value", value)))).ToString());
        }

        [Fact]
        public void LoginIsCheckedAgainstTheMixersWebPassword()
        {
            Assert.Null(this.Login("wrong"));
            Assert.Null(this.Login(string.Empty));
            // UserHelper.BackdoorPassword is refused too.
            Assert.Null(this.Login(UserHelper.BackdoorPassword));

            // The token comes back as a positive integer in text form.
            Assert.True(int.Parse(this.Login(Password)) > 0);
        }

        [Fact]
        public void FaderGainSetThroughTheApi_ReachesTheDsp_AndIsReadBack()
        {
            FaderChannel fc = this.e.ResetChannel1();
            fc.Start = true;
            // Drops packets captured earlier, so WaitFor sees only those caused by this request.
            this.e.Peer.Clear();
            string token = this.Login(Password);

            JObject reply = this.SetProperty(token, ".FaderChannels.1.Gain", -20);

            Assert.False((bool)reply["Error"], (string)reply["Message"]);
            Assert.Equal(-20, fc.Gain);
            // The DSP packet carries the gain scaled by 1000, so -20 dB goes out as -20000.
            Assert.NotNull(this.e.Peer.WaitFor(p => p.Command == 2 && p.Category >= (byte)OxygenProtocolCategory.audio_input && p.Category != 0xF0 && p.Data.Count == 1 && p.Data[0] == -20000));
            // Read back with GET, passing the token in the query string.
            Assert.Equal(-20, (double)this.Send("GET", "Property/.FaderChannels.1.Gain?token=" + token, null)["Data"]["Value"]);
        }

        [Fact]
        public void UnknownKeyIsAnsweredWithAnErrorAndChangesNothing()
        {
            // After ResetChannel1 the channel's gain is -10, which the check below relies on.
            FaderChannel fc = this.e.ResetChannel1();
            string token = this.Login(Password);

            JObject reply = this.SetProperty(token, ".FaderChannels.1.NoSuchKey", -30);

            Assert.True((bool)reply["Error"]);
            Assert.Equal(WebApiServer.ErrorEngine, (int)reply["ErrorCode"]);
            // The gain is still -10, so the -30 was not applied, and the web password is
            // unchanged, so nothing else was written either.
            Assert.Equal(-10, fc.Gain);
            Assert.Equal(Password, this.e.Mixer.SystemState.WebPassword);
        }
    }
}
