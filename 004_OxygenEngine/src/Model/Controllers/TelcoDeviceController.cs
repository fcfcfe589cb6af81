/*
 * Polls a telco device over HTTP on the TaskManager schedule and turns its status JSON into ring,
 * hook and online flags. Each flag raises its event only when the value changes. While offline,
 * each tick first pings DeviceIp; a failed status request or an unparsable reply marks the device
 * offline again. Going online sets the fast interval and going offline sets the slow one. Hook
 * posts an answer or end call request and flips the hook flag at once, and polling then pauses for
 * 3 seconds so a status read taken before the device acts does not undo the flip.
 */
using GalvoRo;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model.Sources;
using OxygenProxy.Logger;
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace OxygenEngine.Model.Controllers
{
    public class TelcoDeviceController : TaskManager
    {
        /// <summary>
        /// Polling interval while the device is online; the slow value below applies after it goes
        /// offline.
        /// </summary>
        private const int fastInteval = 500;
        private const int slowInterval = 3000;

        private bool ringInstantValue = false;
        /// <summary>
        /// The setter raises TelcoDeviceRingRequest only on a real change, so repeated polls
        /// reporting the same value stay silent.
        /// </summary>
        public bool RingInstantValue
        {
            get { return this.ringInstantValue; }
            set
            {
                if (this.ringInstantValue == value) return;

                this.ringInstantValue = value;

                TelcoDeviceRingRequest?.Invoke(this.ringInstantValue);
            }
        }

        private bool hookInstantValue = false;
        public bool HookInstantValue
        {
            get { return this.hookInstantValue; }
            set
            {
                if (this.hookInstantValue == value) return;

                this.hookInstantValue = value;

                TelcoDeviceHookRequest?.Invoke(this.hookInstantValue);
            }
        }
        private bool deviceOnline = false;
        /// <summary>
        /// Besides raising TelcoDeviceOnlineChange, a change here retunes the polling interval.
        /// </summary>
        public bool DeviceOnline
        {
            get { return this.deviceOnline; }
            set
            {
                if (this.deviceOnline == value) return;

                this.deviceOnline = value;

                this.TelcoDeviceOnlineChange?.Invoke(this.deviceOnline);

                if (this.deviceOnline) this.Interval = TelcoDeviceController.fastInteval;
                else this.Interval = TelcoDeviceController.slowInterval;
            }
        }

        private HttpClient client;

        /// <summary>
        /// Time of the last Hook call. ExecuteDoWork skips polling for 3 seconds after it, and the
        /// default value leaves polling unblocked before the first Hook.
        /// </summary>
        private DateTime lastUserCommand;

        private TelcoDeviceSettings settings;

        public event TelcoDeviceStatusDelegate TelcoDeviceRingRequest;
        public event TelcoDeviceStatusDelegate TelcoDeviceHookRequest;
        public event TelcoDeviceStatusDelegate TelcoDeviceOnlineChange;

        public TelcoDeviceController(TelcoDeviceSettings settings)
        {
            this.settings = settings;

            this.settings.EnableChange += Settings_EnableChange;

            // A single client is reused for every ping-free request: the hook post and the status
            // get.
            this.client = new HttpClient();

            // Starts at the fast interval even though the device is not yet known to be online;
            // the first offline transition switches to the slow one.
            this.Interval = TelcoDeviceController.fastInteval;
        }

        #region Request methods
        /// <summary>
        /// async void, so callers cannot await it and failures only reach the log. The URL ends
        /// with endcall when the hook flag is currently true and with answercall otherwise.
        /// </summary>
        public async void Hook()
        {
            if (this.settings == null) return;
            if (!this.settings.Enable) return;
            if (this.client == null) return;

            string url = "http://" + this.settings.DeviceIp + "/api/call/";
            if (this.HookInstantValue) url += "endcall";
            else url += "answercall";

            // Stamped before the flag flips, so the next polls cannot overwrite the optimistic
            // value for 3 seconds.
            this.lastUserCommand = MonotonicClock.UtcNow;

            // The flag flips before the request is sent and is not reverted if the request fails;
            // the next poll after the pause corrects it.
            this.HookInstantValue = !this.HookInstantValue;

            try
            {
                HttpResponseMessage response = await this.client.PostAsync(url, null);
                if (!response.IsSuccessStatusCode) throw new Exception("device returned NACK");
            }
            catch (Exception e)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, $"Error sending telco device hook request to {this.settings.DeviceIp} : {e.Message}");
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Start and Stop are each called only when the task is not already in the requested state.
        /// </summary>
        private void Settings_EnableChange()
        {
            if (this.settings == null) return;

            if (this.settings.Enable)
            {
                if (this.IsActive) return;
                this.Start(null);
            }
            else
            {
                if (!this.IsActive) return;
                this.Stop();
            }
        }

        #endregion

        #region TaskManager related methods

        protected override void ExecuteDoWork(object o)
        {
            // A tick within 3 seconds of a user command does nothing.
            if ((MonotonicClock.UtcNow - this.lastUserCommand).TotalSeconds < 3) return;

            Task t = this.GetStatus();
            // Blocks this tick until the status request completes, so the tick ends only after the
            // flags are updated.
            t.GetAwaiter().GetResult();
        }

        #endregion

        #region Private methods

        private async Task GetStatus()
        {
            if (this.settings == null) return;
            if (!this.settings.Enable) return;

            if (!this.DeviceOnline)
            {
                //ping della board
                if (this.settings.DeviceIp == "0.0.0.0") return;
                // Ping with a 500 timeout; an exception counts as no reply. On success the device
                // is marked online and the same tick goes on to request status.
                using (Ping ping = new Ping())
                {
                    PingReply reply = null;
                    try
                    {
                        reply = await ping.SendPingAsync(this.settings.DeviceIp, 500);
                    }
                    catch { }

                    if (reply != null && reply.Status == IPStatus.Success) this.DeviceOnline = true;
                    else return;
                }
                    
            }

            string url = "http://" + this.settings.DeviceIp + "/api/setting/info";
            string response = string.Empty;

            JObject resp;

            try
            {
                response = await this.client.GetStringAsync(url);
                resp = JObject.Parse(response);
            }
            catch
            {
                // Any fetch or parse failure marks the device offline, which slows the interval
                // and makes the next tick ping first.
                this.DeviceOnline = false;
                return;
            }

            // A reply without status GET_INFO_ACK leaves all flags unchanged.
            if (!resp.ContainsKey("status")) return;
            if (!((string)resp["status"]).Equals("GET_INFO_ACK")) return;

            try
            {
                if (resp.ContainsKey("infos"))
                {
                    // Ringing is true if any of the POTS_PSTN, BT_CALL or VOIP ring values is "1".
                    // Without infos, a top-level ring boolean is used, and with neither the flag
                    // is false. A missing nested key makes the indexer chain throw, and the catch
                    // below keeps any flag already set.
                    if (((string)resp["infos"]["POTS_PSTN"]["PHONE_STATUS_RING"]["value"]).Equals("1") || ((string)resp["infos"]["BT_CALL"]["BT_CALL_STATUS_RING"]["value"]).Equals("1") || ((string)resp["infos"]["VOIP"]["VOIP_STATUS_RING"]["value"]).Equals("1"))
                        this.RingInstantValue = true;
                    else
                        this.RingInstantValue = false;
                }
                else if(resp.ContainsKey("ring"))
                    this.RingInstantValue = (bool)resp["ring"];
                else
                    this.RingInstantValue = false;

                if (resp.ContainsKey("infos"))
                {
                    // Hook can be true only while not ringing. For example, VOIP ring "1" with
                    // POTS hook "1" gives ring true and hook false.
                    if (!this.RingInstantValue && (((string)resp["infos"]["POTS_PSTN"]["PHONE_STATUS_HOOK"]["value"]).Equals("1") || ((string)resp["infos"]["BT_CALL"]["BT_CALL_STATUS_HOOK"]["value"]).Equals("1") || ((string)resp["infos"]["VOIP"]["VOIP_STATUS_HOOK"]["value"]).Equals("1")))
                        this.HookInstantValue = true;
                    else
                        this.HookInstantValue = false;
                }
                else if (resp.ContainsKey("hook"))
                    this.HookInstantValue = (bool)resp["hook"];
                else
                    this.HookInstantValue = false;
            }
            catch { }
        }

        #endregion

        #region TelcoDevice Callback Delegate and arg definition

        /// <summary>
        /// Delegate used to emit telco device status events
        /// </summary>
        public delegate void TelcoDeviceStatusDelegate(bool ringValue);

        #endregion
    }
}
