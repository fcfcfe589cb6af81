/*
 * The Remoter's controller: logs in to the mixer's web API, opens the remote-surface link
 * (WebSocket :26000, with the session token) and drives the mixer through the engine's
 * OxygenRemoteSurfaceClient. The window and the MIDI surfaces (RemoterSurfaceObserver) call its
 * actions; the mixer's state comes back as the events of Client.
 */
using System;
using System.Diagnostics;
using System.Threading;
using GalvoRo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Communication;
using OxygenEngine.Plugins.Surface;
using OxygenProxy.Models;
using OxygenRemoter.Common.MixersModel;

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
        /// Milliseconds that Open waits for the mixer to accept the link.
        /// </summary>
        public int ConnectTimeout { get; set; } = 5000;

        #endregion Properties

        #region Fields

        private IOxygenCommunication communication = null;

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
            Client.Initialize();
            message = string.Empty;
            RaiseAddLog(ENUM_LogType.INFO, "Connected to " + ip);
            return true;
        }

        public void Disconnect()
        {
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
    }
}
