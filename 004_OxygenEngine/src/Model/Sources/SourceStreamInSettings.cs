/*
 * Keeps one streamed input's decoder settings in memory, mirrors them into a JSON settings file,
 * and copies a decoder status file onto the owning source's connection state. Each public setter
 * changes its field only when the value differs and then rewrites the whole settings file through
 * SaveSettings, so the file follows the latest state. CopyFrom assigns many fields at once and
 * saves once. Initialize starts a one-second timer whose ticks call LoadStatus, which reads the
 * status file and sets the parent's ConnectionState. Dispose stops that timer.
 */
using GalvoRo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using OxygenProxy.Logger;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Timers;

namespace OxygenEngine.Model.Sources
{
    public class SourceStreamInSettings : AbstractMixerEntity
    {
        /// <summary>
        /// Created in Initialize and cleared in Dispose. While it is null, no status polling
        /// happens.
        /// </summary>
        Timer timerUpdateStatus;
        Source parent;
        /// <summary>
        /// Both paths are readonly but can still be reassigned in the constructor, which is what
        /// the Windows branch does.
        /// </summary>
        readonly string settingsPath = "/tmp/product/decoder.json";
        readonly string statusPath = "/tmp/product/signals_dec.json";

        DecoderMode mode = DecoderMode.off;
        string decoderLocation = string.Empty;
        /// <summary>
        /// The delay ranges from 100 to 10000 in steps of 1 and starts at 3000. SaveSettings writes
        /// its ApplyedValue, while CopyFrom, CompareTo and DecoderDelayValue work on SavedValue.
        /// </summary>
        RangeValue decoderDelay = new RangeValue() { MinValue = 100, MaxValue = 10000, Step = 1, SavedValue = 3000 };
        //RTP
        bool multicastRxEnable = false;
        string multicastHost = string.Empty;
        /// <summary>
        /// Kept as an int here; the DecoderUdpPort property exposes it as a string.
        /// </summary>
        int decoderUdpPort = 5000;
        StreamingStereoMonoValue decoderMS = StreamingStereoMonoValue.stereo;
        StreamingSampleReteValue decoderSampleRate = StreamingSampleReteValue._48k;

        public SourceStreamInSettings() : this(null)
        {
        }
        public SourceStreamInSettings(Source parent)
        {
            // Each instance gets a new identifier, so an instance filled through CopyFrom keeps
            // its own.
            guid = System.Guid.NewGuid().ToString();
            this.parent = parent;
            // On Windows the files are bare relative names, so they are read and written in the
            // process's current directory.
            if(Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                settingsPath = "decoder.json";
                statusPath = "signals_dec.json";
            }
            // A null parent is accepted, as the parameterless constructor needs. The state starts
            // offline until a status poll reports otherwise.
            if (parent != null)
                parent.ConnectionState = SourceConnectionState.offline;
            mode = DecoderMode.off;
            decoderUdpPort = 5000;
            decoderSampleRate = StreamingSampleReteValue._48k;
            decoderMS = StreamingStereoMonoValue.stereo;
            multicastHost = string.Empty;
        }
        /// <summary>
        /// Polling starts only here, not in the constructor. Each one-second tick runs on a
        /// thread-pool thread.
        /// </summary>
        public void Initialize()
        {
            //timer status
            timerUpdateStatus = new Timer(1000);
            timerUpdateStatus.Elapsed += TimerUpdateStatus_Elapsed;
            timerUpdateStatus.Enabled = true;
        }
        /// <summary>
        /// Stops polling. Because the field is nulled, a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (timerUpdateStatus != null)
            {
                timerUpdateStatus.Enabled = false;
                timerUpdateStatus.Dispose();
                timerUpdateStatus = null;
            }
        }
        /// <summary>
        /// Writes the fields directly rather than through the setters, so the file is rewritten
        /// once at the end instead of once per field. A null argument changes nothing but still
        /// rewrites the file. The port arrives as a string and is left unchanged if it does not
        /// parse.
        /// </summary>
        public void CopyFrom(SourceStreamInSettings settings)
        {
            if (settings != null)
            {
                mode = settings.Mode;
                decoderLocation = settings.DecoderLocation;
                DecoderDelay.SavedValue = settings.DecoderDelay.SavedValue;
                multicastRxEnable = settings.MulticastRxEnable;
                multicastHost = settings.MulticastHost;
                int i = 0;
                if (int.TryParse(settings.DecoderUdpPort, out i))
                    decoderUdpPort = i;
                decoderMS = settings.DecoderMS;
                decoderSampleRate = settings.DecoderSampleRate;
            }
            SaveSettings();
        }
        /// <summary>
        /// Returns true only when every setting matches; a null argument gives false. The delay is
        /// compared by its saved value, not by RangeValue instance.
        /// </summary>
        public bool CompareTo(SourceStreamInSettings settings)
        {
            if (settings == null) return false;
            if (mode != settings.Mode) return false;
            if (decoderLocation != settings.DecoderLocation) return false;
            if (DecoderDelayValue != settings.DecoderDelayValue) return false;
            if (multicastRxEnable != settings.MulticastRxEnable) return false;
            if (multicastHost != settings.MulticastHost) return false;
            if (decoderUdpPort != settings.decoderUdpPort) return false;
            if (decoderMS != settings.DecoderMS) return false;
            if (decoderSampleRate != settings.DecoderSampleRate) return false;
            if (DecoderUdpPort != settings.DecoderUdpPort) return false;
            return true;
        }
        [DisplayName("Decoder mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public DecoderMode Mode
        {
            get { return mode; }
            set
            {
                // The equality guard stops repeated assignments of the same mode from rewriting
                // the file. The other setters use the same guard.
                if (mode == value) return;
                mode = value;
                SaveSettings();
            }
        }
        [Browsable(false)]
        [JsonIgnore]
        public RangeValue DecoderDelay
        {
            get { return decoderDelay; }
            set
            {
                // Replacing the RangeValue object does not write the file. Only the setters that
                // call SaveSettings, and CopyFrom, do that.
                if (decoderDelay == value) return;
                decoderDelay = value;
            }
        }
        [DisplayName("Buffer Delay")]
        [TypeConverter(typeof(SourceDecoderDelayConverter))]
        public virtual Double DecoderDelayValue
        {
            get
            {
                // With no RangeValue, the delay reads as 0 and writes are ignored.
                return decoderDelay == null ? 0 : decoderDelay.SavedValue;
            }
            set
            {
                if (decoderDelay == null) return;
                // An unchanged value is skipped only when the RangeValue is not in instant mode
                // and the engine state has finished loading. Otherwise the value is stored and the
                // file rewritten even when equal; for example, setting 3000 over 3000 before the
                // state is loaded still saves.
                if (!decoderDelay.InstantSet && decoderDelay.SavedValue == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded)
                    return;
                decoderDelay.SavedValue = value;
                SaveSettings();
            }
        }
        [DisplayName("Streaming URL")]
        [Category("Icecast")]
        public string DecoderLocation
        {
            get { return decoderLocation; }
            set
            {
                if (decoderLocation == value) return;
                decoderLocation = value;
                SaveSettings();
            }
        }
        [DisplayName("Multicast Rx Enable")]
        [Category("RTP")]
        public bool MulticastRxEnable
        {
            get { return multicastRxEnable; }
            set
            {
                if (multicastRxEnable == value) return;
                multicastRxEnable = value;
                SaveSettings();
            }
        }
        [DisplayName("Multicast Host")]
        [Category("RTP")]
        public string MulticastHost
        {
            get { return multicastHost; }
            set
            {
                if (multicastHost == value) return;
                multicastHost = value;
                SaveSettings();
            }
        }
        [DisplayName("Decoder UDP Port")]
        [Category("RTP")]
        public string DecoderUdpPort
        {
            get { return decoderUdpPort.ToString(); }
            set
            {
                int i = 0;
                // Text that is not an integer is dropped silently. "abc" leaves the port at 5000
                // and writes nothing, while "5004" stores 5004 and saves.
                if (!int.TryParse(value, out i))
                    return;
                if (decoderUdpPort == i) return;
                decoderUdpPort = i;
                SaveSettings();
            }
        }
        [DisplayName("Decoder mono/stereo mode")]
        [Category("RTP")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingStereoMonoValue DecoderMS
        {
            get { return decoderMS; }
            set
            {
                if (decoderMS == value) return;
                decoderMS = value;
                SaveSettings();
            }
        }
        [DisplayName("Decoder sample rate")]
        [Category("RTP")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingSampleReteValue DecoderSampleRate
        {
            get { return decoderSampleRate; }
            set
            {
                if (decoderSampleRate == value) return;
                decoderSampleRate = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Ticks can overlap a previous read that is still running, and LoadStatus guards against
        /// that.
        /// </summary>
        void TimerUpdateStatus_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadStatus();
        }
        void LoadSettings()
        {
            if (!File.Exists(settingsPath))
                return;
            string json = string.Empty;
            try
            {
                using (StreamReader sr = new StreamReader(settingsPath))
                {
                    json = sr.ReadToEnd();
                }
            }
            catch (Exception err)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error reading streaming in settings file: " + err.Message);
                return;
            }
            if (string.IsNullOrEmpty(json))
                return;
            try
            {
                JObject jRoot = null;
                jRoot = JObject.Parse(json);
                if (jRoot.ContainsKey("DecoderMode"))
                    mode = (DecoderMode)(long)(int)jRoot["DecoderMode"];
                if (jRoot.ContainsKey("DecoderLocation"))
                    decoderLocation = (string)jRoot["DecoderLocation"];
                if (jRoot.ContainsKey("DecoderDelay"))
                    decoderDelay.SavedValue = (int)jRoot["DecoderDelay"];
                if (jRoot.ContainsKey("MulticastRxEnable"))
                    multicastRxEnable = (bool)jRoot["MulticastRxEnable"];
                if (jRoot.ContainsKey("MulticastHost"))
                    multicastHost = (string)jRoot["MulticastHost"];
                if (jRoot.ContainsKey("DecoderUdpPort"))
                    decoderUdpPort = (int)jRoot["DecoderUdpPort"];
                if (jRoot.ContainsKey("DecoderMS"))
                    decoderMS = (StreamingStereoMonoValue)(long)(int)jRoot["DecoderMS"];
                if (jRoot.ContainsKey("DecoderSampleRate"))
                    decoderSampleRate = (StreamingSampleReteValue)(long)(int)jRoot["DecoderSampleRate"];
            }
            catch (Exception err)
            {
                EngineLogger.AddLog(ENUM_LogType.ERROR, "Error deserializing streaming in settings file: " + err.Message);
            }

        }
        /// <summary>
        /// Rebuilds the whole settings file on each call, overwriting what was there. OutputSource
        /// and OutputGain are always written as 0 and -10. Nothing here catches an IO failure, so
        /// it reaches the caller of the setter that triggered the save. A missing folder is created.
        /// </summary>
        void SaveSettings()
        {
            string folder = Path.GetDirectoryName(settingsPath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            using (StreamWriter file = new StreamWriter(settingsPath))
            {
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                    writer.WriteStartObject();
                    writer.WritePropertyName("OutputSource");
                    writer.WriteValue(0);
                    writer.WritePropertyName("OutputGain");
                    writer.WriteValue(-10);
                    writer.WritePropertyName("DecoderMode");
                    // Enums are written as their integer values, not their names.
                    writer.WriteValue((int)(long)mode);
                    writer.WritePropertyName("DecoderDelay");
                    // Writes the applied value, not the saved value that DecoderDelayValue
                    // exposes.
                    writer.WriteValue(decoderDelay.ApplyedValue);
                    // Only the keys of the active mode are written. The four RTP modes get the RTP
                    // block, icecast gets the URL, and any other mode gets only the common keys.
                    if (mode == DecoderMode.rtp_opus || mode == DecoderMode.rtp_mp3 || mode == DecoderMode.rtp_mp2 || mode == DecoderMode.rtp_aac)
                    {
                        writer.WritePropertyName("DecoderSampleRate");
                        // Opus always writes sample rate 0, whatever decoderSampleRate holds.
                        if (mode == DecoderMode.rtp_opus)
                            writer.WriteValue(0);
                        else
                            writer.WriteValue((int)(long)decoderSampleRate);
                        writer.WritePropertyName("DecoderUdpPort");
                        writer.WriteValue(decoderUdpPort);
                        writer.WritePropertyName("DecoderMS");
                        writer.WriteValue((int)(long)decoderMS);
                        writer.WritePropertyName("MulticastRxEnable");
                        // The flag is written as the number 1 or 0, not as a JSON boolean.
                        writer.WriteValue(multicastRxEnable ? 1:0);
                        writer.WritePropertyName("MulticastHost");
                        writer.WriteValue(multicastHost);
                    }
                    else if (mode == DecoderMode.icecast)
                    {
                        writer.WritePropertyName("DecoderLocation");
                        writer.WriteValue(decoderLocation);
                    }
                    writer.WriteEndObject();
                    file.WriteLine();
                    file.Flush();
                    file.Close();
                }
            }
        }
        /// <summary>
        /// Set while a status read is in progress, so an overlapping timer tick returns at once
        /// instead of reading the file again.
        /// </summary>
        bool readingStatus = false;
        void LoadStatus()
        {
            if (readingStatus)
                return;
            // With a debugger attached, the file is not read and the source is reported online.
            if (Debugger.IsAttached)
            {
                parent.ConnectionState = SourceConnectionState.online;
            }
            else
            {
                // A missing status file leaves the connection state as it was.
                if (!File.Exists(statusPath))
                    return;
                readingStatus = true;
                string json = string.Empty;
                try
                {
                    using (StreamReader sr = new StreamReader(statusPath))
                    {
                        json = sr.ReadToEnd();
                    }
                }
                catch (Exception err)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR_SYSTEM, "Error reading streaming in status file: " + err.Message);
                    // Every exit after the flag is set must clear it, or every later tick would
                    // return early and polling would stop for good.
                    readingStatus = false;
                    return;
                }
                try
                {
                    JObject jRoot = null;
                    jRoot = JObject.Parse(json);
                    if (jRoot.ContainsKey("decoderStatus"))
                    {
                        string strStatus = (string)jRoot["decoderStatus"];
                        // The status is matched as text: "0" means offline, "1" connecting and "2"
                        // online. Any other value, or a missing key, leaves the state unchanged.
                        if (strStatus == "0")
                            parent.ConnectionState = SourceConnectionState.offline;
                        else if (strStatus == "1")
                            parent.ConnectionState = SourceConnectionState.connecting;
                        else if (strStatus == "2")
                            parent.ConnectionState = SourceConnectionState.online;
                    }
                }
                catch (Exception err)
                {
                    EngineLogger.AddLog(ENUM_LogType.ERROR_SYSTEM, "Error deserializing streaming in status file: " + err.Message);
                    readingStatus = false;
                    return;
                }
                readingStatus = false;
            }
        }
    }
}
