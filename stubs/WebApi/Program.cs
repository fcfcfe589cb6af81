// Stand-in for the mixer's web API server program (not part of this project): starts the HTTP
// listener on <Ip>:<Port> (default 127.0.0.1:5000) and the UDP relay to the engine's OxygenProxy
// (receives on <Ip>:25002, sends to <Ip>:25003, as OxygenProxy.Initialize(ip, ...) sets them). Settings are Name=value arguments, e.g.
//   mono WebApi.exe Ip=127.0.0.1 Port=5000 PasswordKey=.SystemState.WebPassword
using OxygenProxy.Models.SmartKeys;
using System;
using System.Net;
using System.Reflection;
using System.Threading;

namespace WebApi
{
    public class WebApiSettings
    {
        public string Ip { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 5000;
        /// <summary>Port that OxygenProxy sends to (it binds EnginePort).</summary>
        public int ProxyPort { get; set; } = 25002;
        public int EnginePort { get; set; } = 25003;
        public int TimeoutMsec { get; set; } = 2000;

        // API keys of the engine's properties (MixerPropertyInstance / ReflectionHelper paths).
        public string PasswordKey { get; set; } = ".SystemState.WebPassword";
        public string ApiCommandsKey { get; set; } = ".APICommands";
        /// <summary>Keys whose commands api/Help lists by default: the [Path]-tagged sections of the Mixer.</summary>
        public string HelpKeys { get; set; } = ".SurfaceSettings;.AudioSettings;.Sources;.Outputs;.FaderChannels;.MonitoringControlRoom;.MonitoringStudio;.MonitorSettings;.GPIOSettings;.IpSettings;.DateTimeSettings;.AccessCode;.SystemState;.BusSpeedSettings;.VoltageStatus;.ColorSettings;.DisplaySettings;.EnergySavingSettings;.SnapshotSettings;.Devices;.PerformanceSettings";
        public string WebSurfaceStatusKey { get; set; } = ".WebSurfaceStatus";
        public string GPIOStatusKey { get; set; } = ".GPIOSettings.GPIOStatusAPI";
        public string WebSurfacePrefix { get; set; } = ".WebSurfaceEventsController.";
        public string SmartKeysPrefix { get; set; } = ".SmartKeys.";

        /// <summary>
        /// Reads Name=value arguments into the properties of the same name.
        /// </summary>
        public static WebApiSettings Parse(string[] args)
        {
            WebApiSettings s = new WebApiSettings();
            foreach (string arg in args)
            {
                int eq = arg.IndexOf('=');
                PropertyInfo p = eq <= 0 ? null : typeof(WebApiSettings).GetProperty(arg.Substring(0, eq).TrimStart('-'), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null)
                    throw new ArgumentException("Unknown setting " + arg + "; use Name=value with one of: " + string.Join(", ", Array.ConvertAll(typeof(WebApiSettings).GetProperties(), x => x.Name)));

                p.SetValue(s, Convert.ChangeType(arg.Substring(eq + 1), p.PropertyType));
            }
            return s;
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            WebApiSettings settings;
            try
            {
                settings = WebApiSettings.Parse(args);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 2;
            }

            SmartKeysManager.Initialize();

            using (EngineRelay engine = new EngineRelay(new IPEndPoint(IPAddress.Parse(settings.Ip), settings.ProxyPort), new IPEndPoint(IPAddress.Parse(settings.Ip), settings.EnginePort), settings.TimeoutMsec))
            using (WebApiServer server = new WebApiServer(settings, engine))
            {
                server.Start();
                Console.WriteLine("Web API stand-in on http://{0}:{1}/api/ (help: api/Help), engine proxy at {2}:{3}; Ctrl+C ends it.", settings.Ip, settings.Port, settings.Ip, settings.EnginePort);

                ManualResetEvent end = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; end.Set(); };
                end.WaitOne();
            }
            return 0;
        }
    }
}
