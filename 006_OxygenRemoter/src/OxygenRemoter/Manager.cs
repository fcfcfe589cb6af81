/*
 * The Remoter's controller: logs in to the mixer's web API, opens the remote-surface link
 * (WebSocket :26000, with the session token) and drives the mixer through the engine's
 * OxygenRemoteSurfaceClient. The window and the MIDI surfaces (RemoterSurfaceObserver) call its
 * actions; the mixer's state comes back as the events of Client, its GPIO state through the web API.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GalvoRo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Midi;
using OxygenProxy.Models;
using OxygenProxy.Models.SmartKeys;
using OxygenProxy.Models.SmartKeys.Commands;
using OxygenProxy.Models.SmartKeys.Devices;
using OxygenRemoter.Common.MixersModel;
using OxygenRemoter.Controls;
using EngineLedState = OxygenEngine.Model.ButtonLedState;

namespace OxygenRemoter
{
    public class Manager : IDisposable
    {
        #region Delegates

        public delegate void AddLogHandler(ENUM_LogType logType, string logLine);

        #endregion Delegates

        #region Events

        public event AddLogHandler AddLog;

        #endregion Events

        #region Properties

        /// <summary>
        /// Web API session of the connected mixer (login token, help page, macros).
        /// </summary>
        public WebRequestAPI Api { get; private set; }

        /// <summary>
        /// Remote-surface link to the mixer; its events carry the mixer's state.
        /// </summary>
        public OxygenRemoteSurfaceClient Client { get; private set; }

        public bool IsConnected
        {
            get { return Client != null && communication != null && communication.Status == SocketStatus.Open; }
        }

        /// <summary>
        /// Milliseconds that Open waits for the mixer to accept the link (the link retries every
        /// 5 seconds).
        /// </summary>
        public int ConnectTimeout { get; set; } = 12000;

        /// <summary>
        /// The panel that shows the mixer's GPIO state; RefreshGPIO fills it.
        /// </summary>
        public IGPIOPanel GPIOPanel { get; set; }

        #endregion Properties

        #region Fields

        private IOxygenCommunication communication = null;
        private readonly List<IMidiSurface> midiSurfaces = new List<IMidiSurface>();
        private RemoterSurfaceObserver surfaceObserver = null;

        #endregion Fields

        #region Connection

        /// <summary>
        /// Logs in through the web API and opens the remote-surface link with the session token;
        /// message tells why it failed.
        /// </summary>
        public bool Connect(string ip, string username, string password, out string message)
        {
            Disconnect();

            WebRequestAPI api = new WebRequestAPI(ip) { Username = username };
            string body = JsonConvert.SerializeObject(new MessageRequestCredentials() { Data = new Credentials() { Username = username, Password = password } });
            MessageResponse reply;
            if (!api.Send("Login", "POST", body, out reply))
            {
                message = reply != null && !string.IsNullOrEmpty(reply.Message) ? reply.Message : "The mixer did not answer the login.";
                RaiseAddLog(ENUM_LogType.ERROR, "Login to " + ip + " failed: " + message);
                return false;
            }

            JToken data = reply.Data == null ? null : JToken.FromObject(reply.Data);
            int token;
            if (data == null || !int.TryParse((string)data["Token"], out token))
            {
                message = "The mixer gave no session token.";
                return false;
            }

            api.Token = token.ToString();
            if (!Open(ip, token, out message)) return false;

            Api = api;
            RefreshGPIO();
            return true;
        }

        /// <summary>
        /// Opens the remote-surface link with a session token; false when the mixer does not
        /// accept it within ConnectTimeout.
        /// </summary>
        public bool Open(string ip, int token, out string message)
        {
            Disconnect();

            OxygenWSClientCommunication comm = new OxygenWSClientCommunication(ip, token);
            comm.Start();

            Stopwatch sw = Stopwatch.StartNew();
            while (comm.Status != SocketStatus.Open && sw.ElapsedMilliseconds < ConnectTimeout)
                Thread.Sleep(50);

            if (comm.Status != SocketStatus.Open)
            {
                comm.Dispose();
                message = "The mixer refused the connection.";
                RaiseAddLog(ENUM_LogType.ERROR, "Connection to " + ip + " refused");
                return false;
            }

            communication = comm;
            Client = new OxygenRemoteSurfaceClient(comm);
            FollowMixer(Client);
            Client.Initialize();
            message = string.Empty;
            RaiseAddLog(ENUM_LogType.INFO, "Connected to " + ip);
            return true;
        }

        public void Disconnect()
        {
            StopMidiSurfaces();
            if (Client != null)
            {
                Client.Dispose();
                RaiseAddLog(ENUM_LogType.INFO, "Disconnected");
            }
            else if (communication != null)
            {
                communication.Dispose();
            }

            Client = null;
            communication = null;
            Api = null;
            if (GPIOPanel != null) GPIOPanel.GPIO = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        private void RaiseAddLog(ENUM_LogType logType, string logLine)
        {
            if (AddLog != null) AddLog(logType, logLine);
        }

        #endregion Connection

        #region Channel strips

        public void OnStartPressed(int channelId) => Client?.ButtonOnStartPress(channelId);

        public void PFLPressed(int channelId) => Client?.ButtonPflPress(channelId);

        public void PgmPressed(int channelId) => Client?.ButtonPgmPress(channelId);

        public void SubPressed(int channelId) => Client?.ButtonSubPress(channelId);

        public void Aux1Pressed(int channelId) => Client?.ButtonAux1Press(channelId);

        public void Aux2Pressed(int channelId) => Client?.ButtonAux2Press(channelId);

        public void EqPressed(int channelId) => Client?.ChannelEqButtonPress(channelId);

        public void ChBPressed(int channelId) => Client?.ChBPress(channelId);

        public void F1Pressed(int channelId) => Client?.ButtonFPress(channelId, 1);

        public void F1Released(int channelId) => Client?.ButtonFReleased(channelId, 1);

        public void FaderLevelChanged(int channelId, double value) => Client?.FaderLevelChanged(channelId, value);

        public void GainValueChanged(int channelId, double value) => Client?.KnobChannelGainValue(channelId, value);

        /// <summary>
        /// The remote-surface protocol has no touch event: a touch needs nothing sent.
        /// </summary>
        public void FaderTouched(int channelId, bool touch)
        {
        }

        #endregion Channel strips

        #region Master section

        public void MultiMeterPressed() => Client?.MultiVumeterButtonPress();

        public void BluetoothPressed() => Client?.BluetoothPress();

        public void TelephonePressed() => Client?.TelephonePress();

        /// <summary>
        /// Smart key K1..K8.
        /// </summary>
        public void KeyboardButtonPressed(int keyIndex) => Client?.SmartKeyPress(keyIndex);

        public void TalkBack(int index, bool pressed)
        {
            if (pressed) Client?.TalkBackButtonPress(index);
            else Client?.TalkBackButtonRelease(index);
        }

        public void Snapshot(int index, bool pressed)
        {
            if (pressed) Client?.ButtonSnapshotPress(index);
            else Client?.ButtonSnapshotRelease(index);
        }

        /// <summary>
        /// A monitoring button (SPK, SEL, PGM, SUB, AUX1, AUX2, EXT1, EXT2) of the studio or the
        /// control room.
        /// </summary>
        public void MonitoringButton(MixerType output, OxygenProtocolOutputFunction3000plusButton button)
        {
            OxygenProtocolIndexOutput index = output == MixerType.Studio ? OxygenProtocolIndexOutput.studio : OxygenProtocolIndexOutput.control_room;
            if (button == OxygenProtocolOutputFunction3000plusButton.button_spk) Client?.MonitoringMutePress(index, button);
            else Client?.MonitoringButtonPress(index, button);
        }

        /// <summary>
        /// Sets a monitoring level (dB) of a speaker or headphone knob.
        /// </summary>
        public void MonitoringGain(MixerType knob, double dbLevel)
        {
            OxygenProtocolIndexOutput index = knob == MixerType.StudioSpeaker || knob == MixerType.StudioHeadphones ? OxygenProtocolIndexOutput.studio : OxygenProtocolIndexOutput.control_room;
            OxygenProtocolOutputFunction function = knob == MixerType.StudioSpeaker || knob == MixerType.ControlRoomSpeaker ? OxygenProtocolOutputFunction.enc_spk_gain_value : OxygenProtocolOutputFunction.enc_hdp_gain_value;
            Client?.MonitoringGainSet(index, function, (int)(dbLevel * 1000));
        }

        #endregion Master section

        #region GPIO

        /// <summary>
        /// Reads the mixer's GPIO status through the web API and hands it to GPIOPanel; false when
        /// the mixer does not give it.
        /// </summary>
        public bool RefreshGPIO()
        {
            MessageResponse reply;
            // A short timeout: the window's timer asks again.
            if (Api == null || !Api.Send("SystemGPIO?token=" + Api.Token, "GET", null, 2000, out reply) || reply.Data == null) return false;

            MixerGPIO gpio = (MixerGPIO)new MixerGPIO().Parse(JToken.FromObject(reply.Data).ToString());
            if (GPIOPanel != null) GPIOPanel.GPIO = gpio;
            return true;
        }

        #endregion GPIO

        #region MIDI surfaces

        /// <summary>
        /// Opens the MIDI surfaces of the settings; their faders and buttons act on the mixer
        /// through RemoterSurfaceObserver.
        /// </summary>
        public void StartMidiSurfaces(IEnumerable<MidiSurface> surfaces)
        {
            StopMidiSurfaces();
            surfaceObserver = new RemoterSurfaceObserver(this);
            foreach (MidiSurface ms in surfaces)
            {
                try
                {
                    IMidiSurface surface = MidiSurfaceFactory.CreateMidiSurface(ms.ToMidiDeviceData());
                    if (surface == null) continue;
                    // Every MIDI surface has Initialize(ISurfaceObserver), not all through an interface.
                    surface.GetType().GetMethod("Initialize", new[] { typeof(ISurfaceObserver) })?.Invoke(surface, new object[] { surfaceObserver });
                    lock (midiSurfaces) midiSurfaces.Add(surface);
                }
                catch (Exception ex)
                {
                    RaiseAddLog(ENUM_LogType.ERROR, "MIDI surface " + ms.DeviceName + " failed: " + ex.Message);
                }
            }
        }

        public void StopMidiSurfaces()
        {
            foreach (IMidiSurface surface in midiSurfaces)
            {
                try { surface.Dispose(); }
                catch { }
            }
            lock (midiSurfaces) midiSurfaces.Clear();
            surfaceObserver?.Dispose();
            surfaceObserver = null;
        }

        /// <summary>
        /// Hands the mixer's state that the client reports to the MIDI surfaces, through the calls
        /// that the engine makes on them.
        /// </summary>
        private void FollowMixer(OxygenRemoteSurfaceClient client)
        {
            client.ButtonOnStartChange += (i, c, s) => ToMidiSurfaces("SetOnStartButtonLed", i, c, s);
            client.ButtonPFLChange += (i, c, s) => ToMidiSurfaces("SetPflLed", i, s == EngineLedState.off ? OxygenEngine.Model.FaderChannelState.off : OxygenEngine.Model.FaderChannelState.on);
            client.ButtonPGMChange += (i, c, s) => ToMidiSurfaces("SetBusButtonLed", i, "PGM", c, s);
            client.ButtonSUBChange += (i, c, s) => ToMidiSurfaces("SetBusButtonLed", i, "SUB", c, s);
            client.ButtonAUX1Change += (i, c, s) => ToMidiSurfaces("SetBusButtonLed", i, "AUX1", c, s);
            client.ButtonAUX2Change += (i, c, s) => ToMidiSurfaces("SetBusButtonLed", i, "AUX2", c, s);
            client.ButtonF1Change += (i, c, s) => ToMidiSurfaces("SetFButtonLed", i, 1, null, s, OxygenEngine.Model.Sources.FModesButton.none);
            client.ButtonCHbChange += (i, c, s) => ToMidiSurfaces("SetChBLed", i, null, s);
            client.FaderLevelChange += (i, db) => ToMidiSurfaces("SetFaderlevel", null, i, db);
            client.ChannelVumeterChange += (i, l, r) => ToMidiSurfaces("SetChannelVumeterLevels", i, l, r);
        }

        /// <summary>
        /// Calls the method on every MIDI surface that has it; SurfaceManager skips the others.
        /// </summary>
        private void ToMidiSurfaces(string method, params object[] args)
        {
            lock (midiSurfaces)
            {
                foreach (IMidiSurface surface in midiSurfaces)
                    SurfaceManager.Instance.InvokeMethod(surface, method, args);
            }
        }

        #endregion MIDI surfaces

        #region Macros

        /// <summary>
        /// The smart-key macros that the mixer holds, or null when it does not answer.
        /// </summary>
        public List<SmartKeyEntityMacro> GetMacros()
        {
            return GetList<SmartKeyEntityMacro>("Macros");
        }

        /// <summary>
        /// The remote devices that the mixer's macro commands can address.
        /// </summary>
        public List<IRemoteDevice> GetRemoteDevices()
        {
            List<SmartKeyEntityRemoteDevice> entities = GetList<SmartKeyEntityRemoteDevice>("RemoteDevices");
            if (entities == null) return new List<IRemoteDevice>();
            return entities.Select(SmartKeysManager.EntityToRemoteDevice).Where(d => d != null).ToList();
        }

        /// <summary>
        /// Adds a command to a macro and saves the macro on the mixer; a macro without Guid is a
        /// new one.
        /// </summary>
        public bool SaveMacroCommand(SmartKeyEntityMacro macro, ISmartKeyCommand command, out string message)
        {
            message = "Not connected.";
            if (Api == null || macro == null || command == null) return false;

            if (macro.Commands == null) macro.Commands = new List<SmartKeyEntityCommand>();
            macro.Commands.Add(SmartKeysManager.SmartKeyCommandToEntity(command));

            MessageResponse reply;
            string body = JsonConvert.SerializeObject(new MessageRequestMacro() { Token = Api.Token, Data = macro });
            bool saved = Api.Send("Macros", "POST", body, out reply);
            message = reply != null ? reply.Message : string.Empty;
            return saved;
        }

        private List<T> GetList<T>(string url)
        {
            MessageResponse reply;
            if (Api == null || !Api.Send(url + "?token=" + Api.Token, "GET", null, out reply)) return null;
            JToken value = reply.Data == null ? null : JToken.FromObject(reply.Data)["Value"];
            return value == null ? null : JsonConvert.DeserializeObject<List<T>>(value.ToString());
        }

        #endregion Macros
    }
}
