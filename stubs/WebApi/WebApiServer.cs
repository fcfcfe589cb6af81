// Stand-in for the mixer's web API server (HTTP, port 5000), which is not part of this project.
// Written from its callers: the Remoter's WebRequestAPI (http://<ip>:5000/api/<url>, JSON bodies,
// MessageResponse replies), 005's MessageRequest*/MessageResponse* shapes, Credentials, WebClient,
// WebSurfaceEvent, APIMethods, MixerGPIO and the smart-key entities, and the engine properties that OxygenProxy
// reaches (Mixer.APICommands, WebSurfaceStatus, WebSurfaceEventsController, SmartKeys, SystemState,
// GPIOSettings.GPIOStatusAPI).
// Every answer comes from the engine through EngineRelay; the server keeps only the login sessions.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenProxy.Common;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Devices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace WebApi
{
    public class WebApiServer : IDisposable
    {
        #region Error codes

        public const int ErrorBadRequest = 1;
        public const int ErrorNotLogged = 2;
        public const int ErrorLoginRefused = 3;
        public const int ErrorEngine = 4;
        public const int ErrorNotFound = 5;

        #endregion

        #region Fields

        private delegate MessageResponse RouteHandler(HttpListenerRequest request, string argument, string body);

        private class Route
        {
            public APIMethods Help;
            public RouteHandler Handler;
            public bool Anonymous;
        }

        private static readonly JsonSerializerSettings AutoTypes = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };

        private readonly WebApiSettings settings;
        private readonly EngineRelay engine;
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Route> routes = new List<Route>();
        // Session token -> user; the token is the index of a WebClient slot (1..MaxConnections-1), which
        // the Remoter hands to the engine's remote-surface server as its int token.
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();

        #endregion

        #region Constructor

        public WebApiServer(WebApiSettings settings, EngineRelay engine)
        {
            this.settings = settings;
            this.engine = engine;

            this.AddRoute("GET", "Help", "", "Lists the web API methods and the engine's API commands (keys=a|b filters them)", this.GetHelp, true);
            this.AddRoute("POST", "Login", "", "MessageRequestCredentials: checks the mixer's user and password, returns the token", this.PostLogin, true);
            this.AddRoute("POST", "Logout", "", "MessageRequest: ends the session of the token", this.PostLogout, false);
            this.AddRoute("POST", "WebClient", "", "MessageRequestWebClient: registers the client, returns its index", this.PostWebClient, false);
            this.AddRoute("GET", "Property", "{key}", "Reads a mixer property by API key", this.GetProperty, false);
            this.AddRoute("POST", "Property", "", "MessageRequest, Data {Command: key, Value}: writes a mixer property, returns its new value", this.PostProperty, false);
            this.AddRoute("GET", "WebSurface", "", "Web surface status", this.GetWebSurface, false);
            this.AddRoute("POST", "WebSurface", "{control}", "MessageRequestWebSurface: web surface event (ChannelFader, ChannelButtonPGM...)", this.PostWebSurface, false);
            this.AddRoute("GET", "SystemGPIO", "", "GPIO status of the mixer (MixerGPIO)", this.GetSystemGPIO, false);
            this.AddRoute("GET", "Macros", "", "Smart-key macros", this.GetMacros, false);
            this.AddRoute("POST", "Macros", "", "MessageRequestMacro: adds (empty Guid) or edits a macro", this.PostMacro, false);
            this.AddRoute("DELETE", "Macros", "", "MessageRequestGuid: deletes a macro", this.DeleteMacro, false);
            this.AddRoute("GET", "RemoteDevices", "", "Smart-key remote devices", this.GetRemoteDevices, false);
            this.AddRoute("POST", "RemoteDevices", "", "MessageRequestRemoteDevice: adds (empty Guid) or edits a remote device", this.PostRemoteDevice, false);
            this.AddRoute("DELETE", "RemoteDevices", "", "MessageRequestGuid: deletes a remote device", this.DeleteRemoteDevice, false);
            this.AddRoute("GET", "RemoteDeviceTypes", "", "Remote device types and the commands each one takes", this.GetRemoteDeviceTypes, false);
            this.AddRoute("GET", "SmartKeys", "", "Smart-key settings", this.GetSmartKeys, false);
            this.AddRoute("POST", "SmartKeys", "", "MessageRequestSmartKey: edits a smart key", this.PostSmartKey, false);

            this.listener.Prefixes.Add(string.Format("http://{0}:{1}/", settings.Ip, settings.Port));
        }

        #endregion

        #region Public

        public void Start()
        {
            this.listener.Start();
            this.listener.BeginGetContext(this.OnContext, null);
        }

        public void Dispose()
        {
            try { this.listener.Close(); } catch { }
        }

        #endregion

        #region HTTP

        private void AddRoute(string method, string controller, string argument, string description, RouteHandler handler, bool anonymous)
        {
            string url = string.Format("http://{0}:{1}/api/{2}{3}", this.settings.Ip, this.settings.Port, controller, string.IsNullOrEmpty(argument) ? string.Empty : "/" + argument);
            this.routes.Add(new Route()
            {
                Help = new APIMethods() { Controller = controller, Action = argument, Description = description, Method = method, Url = url },
                Handler = handler,
                Anonymous = anonymous
            });
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = this.listener.EndGetContext(ar);
                this.listener.BeginGetContext(this.OnContext, null);
            }
            catch (Exception)
            {
                return;
            }

            MessageResponse reply;
            int status = 200;
            try
            {
                reply = this.Dispatch(context.Request, ref status);
            }
            catch (Exception ex)
            {
                reply = Error(ErrorBadRequest, ex.Message);
                status = 400;
            }

            try
            {
                byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = data.Length;
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Reply failed: " + ex.Message);
            }
        }

        private MessageResponse Dispatch(HttpListenerRequest request, ref int status)
        {
            // /api/<Controller>[/<argument>]
            string path = request.Url.AbsolutePath.Trim('/');
            if (!path.StartsWith("api/", StringComparison.OrdinalIgnoreCase) && string.Compare(path, "api", true) != 0)
            {
                status = 404;
                return Error(ErrorNotFound, "Unknown address " + request.Url.AbsolutePath);
            }

            string rest = path.Length > 4 ? path.Substring(4) : string.Empty;
            int slash = rest.IndexOf('/');
            string controller = slash < 0 ? rest : rest.Substring(0, slash);
            string argument = slash < 0 ? string.Empty : Uri.UnescapeDataString(rest.Substring(slash + 1));

            Route route = this.routes.FirstOrDefault(r => string.Compare(r.Help.Controller, controller, true) == 0 && string.Compare(r.Help.Method, request.HttpMethod, true) == 0);
            if (route == null)
            {
                status = 404;
                return Error(ErrorNotFound, string.Format("No method {0} api/{1}; see api/Help", request.HttpMethod, controller));
            }

            string body = string.Empty;
            if (request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
            }

            if (!route.Anonymous && !this.IsLogged(GetToken(request, body)))
            {
                status = 401;
                return Error(ErrorNotLogged, "Not logged in: log in with api/Login and send the token");
            }

            Console.WriteLine("{0} {1}", request.HttpMethod, request.Url.PathAndQuery);
            return route.Handler(request, argument, body);
        }

        /// <summary>
        /// The token travels in the MessageRequest body, or (for GET) in the query or a Token header.
        /// </summary>
        private static string GetToken(HttpListenerRequest request, string body)
        {
            string token = request.QueryString["token"] ?? request.Headers["Token"];
            if (!string.IsNullOrEmpty(token) || string.IsNullOrWhiteSpace(body))
                return token;

            MessageRequest r = JsonConvert.DeserializeObject<MessageRequest>(body);
            return r == null ? null : r.Token;
        }

        private bool IsLogged(string token)
        {
            if (string.IsNullOrEmpty(token))
                return false;

            lock (this.sessions)
                return this.sessions.ContainsKey(token);
        }

        private static MessageResponse Error(int code, string message)
        {
            return MessageResponse.Reply(null, true, code, message);
        }

        private static T ParseBody<T>(string body) where T : MessageRequest
        {
            T request = string.IsNullOrWhiteSpace(body) ? null : JsonConvert.DeserializeObject<T>(body);
            if (request == null)
                throw new ArgumentException("The request has no body");
            return request;
        }

        #endregion

        #region Engine

        private MessageResponse Read(string key)
        {
            object value;
            if (!this.engine.TryGet(key, out value))
                return Error(ErrorEngine, "The engine gave no value for " + key + " (unknown or unreadable key, or engine not running)");

            return MessageResponse.Reply(new GenericData(value));
        }

        /// <summary>
        /// Writes a key, then reads it back: the engine answers the read only when the key exists.
        /// </summary>
        private MessageResponse Write(string key, object value)
        {
            this.engine.Set(key, value);
            return this.Read(key);
        }

        /// <summary>
        /// Writes a key that has no getter (an action of the engine's model); the engine answers nothing.
        /// </summary>
        private MessageResponse Command(string key, object value)
        {
            this.engine.Set(key, value);
            return MessageResponse.Reply(null);
        }

        private string ReadString(string key)
        {
            object value;
            if (!this.engine.TryGet(key, out value) || value == null)
                return null;
            return value.ToString();
        }

        #endregion

        #region Routes

        private MessageResponse GetHelp(HttpListenerRequest request, string argument, string body)
        {
            string keys = request.QueryString["keys"] ?? this.settings.HelpKeys;
            this.engine.Set(this.settings.ApiCommandsKey, keys);
            string commands = this.ReadString(this.settings.ApiCommandsKey);

            return MessageResponse.Reply(new GenericData(new
            {
                Methods = this.routes.Select(r => r.Help).ToList(),
                Commands = string.IsNullOrEmpty(commands) ? null : JToken.Parse(commands)
            }));
        }

        private MessageResponse PostLogin(HttpListenerRequest request, string argument, string body)
        {
            Credentials c = ParseBody<MessageRequestCredentials>(body).Data;
            if (c == null || string.IsNullOrEmpty(c.Username))
                return Error(ErrorBadRequest, "Username missing");

            // The mixer's own web user and password, read from the engine; the backdoor password opens nothing.
            string password = this.ReadString(this.settings.PasswordKey);
            if (password == null)
                return Error(ErrorEngine, "The engine did not give the web password");

            if (c.IsBackdoor || string.CompareOrdinal(c.Username, UserHelper.Admin) != 0 || string.CompareOrdinal(c.Password ?? string.Empty, password) != 0)
                return new MessageResponseCredentials(null, true, ErrorLoginRefused, "Wrong username or password");

            string token = null;
            lock (this.sessions)
            {
                for (int i = 1; i < OxygenProxy.WebSocketConnection.MaxConnections && token == null; i++)
                {
                    if (!this.sessions.ContainsKey(i.ToString()))
                        token = i.ToString();
                }

                if (token == null)
                    return new MessageResponseCredentials(null, true, ErrorLoginRefused, "Too many sessions");

                this.sessions.Add(token, c.Username);
            }

            Credentials reply = new Credentials() { Username = c.Username, Token = token, TimeStamp = DateTime.UtcNow.ToOADate() };
            return new MessageResponseCredentials(reply);
        }

        private MessageResponse PostLogout(HttpListenerRequest request, string argument, string body)
        {
            string token = GetToken(request, body);
            lock (this.sessions)
                this.sessions.Remove(token);
            return MessageResponse.Reply(null);
        }

        private MessageResponse PostWebClient(HttpListenerRequest request, string argument, string body)
        {
            return new MessageResponseWebClient(new OxygenProxy.Models.WebClient() { Index = int.Parse(GetToken(request, body)) });
        }

        private MessageResponse GetProperty(HttpListenerRequest request, string argument, string body)
        {
            string key = string.IsNullOrEmpty(argument) ? request.QueryString["key"] : argument;
            if (string.IsNullOrEmpty(key))
                return Error(ErrorBadRequest, "Key missing");

            return this.Read(key);
        }

        private MessageResponse PostProperty(HttpListenerRequest request, string argument, string body)
        {
            MessageRequest r = ParseBody<MessageRequest>(body);
            JObject data = r.Data as JObject;
            string key = data == null ? null : (string)data["Command"];
            if (string.IsNullOrEmpty(key))
                return Error(ErrorBadRequest, "Data must be {\"Command\": key, \"Value\": value}");

            return this.Write(key, data["Value"]);
        }

        private MessageResponse GetWebSurface(HttpListenerRequest request, string argument, string body)
        {
            return this.Read(this.settings.WebSurfaceStatusKey);
        }

        private MessageResponse PostWebSurface(HttpListenerRequest request, string argument, string body)
        {
            WebSurfaceEvent e = ParseBody<MessageRequestWebSurface>(body).Data;
            if (e == null || string.IsNullOrEmpty(argument))
                return Error(ErrorBadRequest, "Use api/WebSurface/<control> with Data {EventType, Value, Index}");

            // OxygenWebSurface's setters take the event as JSON text.
            return this.Write(this.settings.WebSurfacePrefix + argument, JsonConvert.SerializeObject(e));
        }

        private MessageResponse GetSystemGPIO(HttpListenerRequest request, string argument, string body)
        {
            // The engine's GPIO controller writes the status as JSON; it is empty until a GPIO first changes.
            string status = this.ReadString(this.settings.GPIOStatusKey);
            if (status == null)
                return Error(ErrorEngine, "The engine gave no GPIO status");

            return new MessageResponseSystemGPIO(status.Length == 0 ? new MixerGPIO() : (MixerGPIO)new MixerGPIO().Parse(status));
        }

        private MessageResponse GetMacros(HttpListenerRequest request, string argument, string body)
        {
            string list = this.ReadString(this.settings.SmartKeysPrefix + "MacrosList");
            if (list == null)
                return Error(ErrorEngine, "The engine gave no macros");

            List<SmartKeyMacro> macros = SmartKeyMacro.ParseList(list) ?? new List<SmartKeyMacro>();
            return MessageResponse.Reply(new GenericData(macros.Select(m => new SmartKeyEntityMacro(m)).ToList()));
        }

        private MessageResponse PostMacro(HttpListenerRequest request, string argument, string body)
        {
            SmartKeyEntityMacro e = ParseBody<MessageRequestMacro>(body).Data;
            if (e == null)
                return Error(ErrorBadRequest, "Macro missing");

            string json = JsonConvert.SerializeObject(e.ToSmartKeyMacro(), AutoTypes);
            this.engine.Set(this.settings.SmartKeysPrefix + (string.IsNullOrEmpty(e.Guid) ? "MacrosAdd" : "MacrosEdit"), json);
            return this.GetMacros(request, argument, body);
        }

        private MessageResponse DeleteMacro(HttpListenerRequest request, string argument, string body)
        {
            this.engine.Set(this.settings.SmartKeysPrefix + "MacrosDeleteByGuid", ParseBody<MessageRequestGuid>(body).Data);
            return this.GetMacros(request, argument, body);
        }

        private MessageResponse GetRemoteDevices(HttpListenerRequest request, string argument, string body)
        {
            string list = this.ReadString(this.settings.SmartKeysPrefix + "DevicesList");
            if (list == null)
                return Error(ErrorEngine, "The engine gave no remote devices");

            List<IRemoteDevice> devices = JsonConvert.DeserializeObject<List<IRemoteDevice>>(list, AutoTypes) ?? new List<IRemoteDevice>();
            return MessageResponse.Reply(new GenericData(devices.Select(d => SmartKeysManager.RemoteDeviceToEntity(d)).ToList()));
        }

        private MessageResponse PostRemoteDevice(HttpListenerRequest request, string argument, string body)
        {
            SmartKeyEntityRemoteDevice e = ParseBody<MessageRequestRemoteDevice>(body).Data;
            IRemoteDevice device = SmartKeysManager.EntityToRemoteDevice(e);
            if (device == null)
                return Error(ErrorBadRequest, "Unknown remote device type");

            string json = JsonConvert.SerializeObject(device, typeof(IRemoteDevice), AutoTypes);
            this.engine.Set(this.settings.SmartKeysPrefix + (string.IsNullOrEmpty(e.Guid) ? "DevicesAdd" : "DevicesEdit"), json);
            return this.GetRemoteDevices(request, argument, body);
        }

        private MessageResponse DeleteRemoteDevice(HttpListenerRequest request, string argument, string body)
        {
            this.engine.Set(this.settings.SmartKeysPrefix + "DevicesDeleteByGuid", ParseBody<MessageRequestGuid>(body).Data);
            return this.GetRemoteDevices(request, argument, body);
        }

        private MessageResponse GetRemoteDeviceTypes(HttpListenerRequest request, string argument, string body)
        {
            string list = this.ReadString(this.settings.SmartKeysPrefix + "DeviceTypesList");
            if (list == null)
                return Error(ErrorEngine, "The engine gave no device types");

            return MessageResponse.Reply(new GenericData(JToken.Parse(list)));
        }

        private MessageResponse GetSmartKeys(HttpListenerRequest request, string argument, string body)
        {
            string list = this.ReadString(this.settings.SmartKeysPrefix + "KeySettingsList");
            if (list == null)
                return Error(ErrorEngine, "The engine gave no smart keys");

            return new MessageResponseSmartKeys(JsonConvert.DeserializeObject<Dictionary<string, SmartKeySettings>>(list, AutoTypes));
        }

        private MessageResponse PostSmartKey(HttpListenerRequest request, string argument, string body)
        {
            KeyData k = ParseBody<MessageRequestSmartKey>(body).Data;
            if (k == null)
                return Error(ErrorBadRequest, "Smart key missing");

            this.engine.Set(this.settings.SmartKeysPrefix + "KeySettingsEdit", k.ToString());
            return this.GetSmartKeys(request, argument, body);
        }

        #endregion
    }
}
