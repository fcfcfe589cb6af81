/*
 * Holds the streaming encoder settings of one mixer output and mirrors them into a JSON settings
 * file. Every setter that changes a value calls SaveSettings, which rewrites the whole file with
 * only the keys that apply to the current encoder mode. Monitor mode is not written as itself:
 * SaveSettings substitutes a fixed Icecast server MP3 profile and publishes a stream URL through
 * StreamURL, which notifies the parent output. Initialize must be called to start a one-second
 * timer that polls a status file through LoadStatus, and Dispose stops that timer. CopyFrom and
 * CompareTo let the owning output copy and compare whole settings objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.ComponentModel;
using GalvoRo;
using OxygenProxy.Logger;
using OxygenEngine.Model.Sources;
using System.Timers;
using OxygenEngine.Plugins;

namespace OxygenEngine.Model.Outputs
{
    public class OutputDigitalStreamingOutSettings : AbstractMixerEntity, IStreamingStatus
    {
        /// <summary>
        /// Absolute file paths are used on non-Windows hosts. The constructor swaps them for bare
        /// file names when running on Windows.
        /// </summary>
        string settingsPath = "/tmp/product/encoder.json";
        string statusPath = "/tmp/product/signals_enc.json";

        /// <summary>
        /// The timer is created only by Initialize and is null before that and after Dispose.
        /// Dispose uses that null to tell whether there is anything to stop.
        /// </summary>
        private System.Timers.Timer timerUpdateStatus = null;

        /// <summary>
        /// The owning output. CopyFrom checks its EnabledByEngine, monitor mode changes its
        /// selected bus, and StreamURL changes are reported to it when it implements
        /// IStreamingStatusEntity.
        /// </summary>
        private Output parent = null;

        private EncoderMode mode;
        private bool multicastTxEnable;
        private string multicastHost = string.Empty;
        /// <summary>
        /// The time-to-live is kept in a RangeValue limited to 1–255 in steps of 1. Only its
        /// SavedValue is written to or read from the settings file.
        /// </summary>
        private RangeValue multicastTTL = new RangeValue() { MinValue = 1, MaxValue = 255, Step = 1 };
        private string udpIpAddress = string.Empty;
        private int encoderUdpPort;
        /// <summary>
        /// Three separate bitrate fields are kept, so switching codecs keeps the choice made for
        /// the others. SaveSettings and LoadSettings use whichever one matches the mode, always
        /// under the single EncoderBitMode key.
        /// </summary>
        private StreamingOutBitrateMp3Mp2 encoderBitModeMp3Mp2;
        private StreamingOutBitrateAac encoderBitModeAac;
        private StreamingOutBitrateOpus encoderBitModeOpus;
        private StreamingStereoMonoValue encoderMonoStereo;
        private string iceLocation = string.Empty;
        private int icePort;
        private string iceUser = string.Empty;
        private string icePass = string.Empty;
        private string iceMountPointSource = string.Empty;
        private string iceStreamNameSource = string.Empty;
        private string iceMountPointServer = string.Empty;
        private string iceStreamNameServer = string.Empty;
        private bool tagEnable;
        private string tagTitle = string.Empty;
        private string tagOrg = string.Empty;
        private StreamingOutOpusBandwidth opusBandwidth;
        /// <summary>
        /// Stays empty except in monitor mode. It is recomputed on every SaveSettings and is never
        /// loaded from the file or copied.
        /// </summary>
        private string streamUrl = string.Empty;

        public OutputDigitalStreamingOutSettings(Output parent)
        {
            this.parent = parent;
            // Each instance gets a fresh random identifier. CopyFrom does not copy it, so two
            // settings objects never share a guid.
            this.guid = System.Guid.NewGuid().ToString();

            //Get settings root folder
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // On Windows both files are read and written relative to the current working
                // directory instead of the fixed absolute folder.
                settingsPath = "encoder.json";
                statusPath = "signals_enc.json";
            }


            //Default values
            mode = EncoderMode.off;
            // Defaults are: encoder off, UDP and Icecast ports 8000, 128k for every codec, stereo,
            // TTL 1 and automatic Opus bandwidth. Nothing is written here; the first file write
            // comes from the first changed setter or from CopyFrom.
            encoderUdpPort = 8000;
            encoderBitModeOpus = StreamingOutBitrateOpus._128k;
            encoderBitModeAac = StreamingOutBitrateAac._128k;
            encoderBitModeMp3Mp2 = StreamingOutBitrateMp3Mp2._128k;
            encoderMonoStereo = StreamingStereoMonoValue.stereo;
            multicastTTL.SavedValue = 1;
            icePort = 8000;
            opusBandwidth = StreamingOutOpusBandwidth.auto;
        }

        /// <summary>
        /// Must run once after construction for status polling to happen. System.Timers.Timer
        /// raises Elapsed on a thread-pool thread, so LoadStatus runs every 1000 ms off the
        /// caller's thread.
        /// </summary>
        public void Initialize()
        {
            this.timerUpdateStatus = new System.Timers.Timer(1000);
            this.timerUpdateStatus.Elapsed += TimerUpdateStatus_Elapsed;
            this.timerUpdateStatus.Enabled = true;
        }

        /// <summary>
        /// Stops and releases the polling timer, then clears the field so that a second call does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.timerUpdateStatus != null)
            {
                this.timerUpdateStatus.Enabled = false;
                this.timerUpdateStatus.Dispose();
                this.timerUpdateStatus = null;
            }
        }

        /// <summary>
        /// Takes every persisted setting from another instance, but only while the parent output is
        /// enabled by the engine. Fields are assigned directly, so the file is written once at the
        /// end instead of once per setter, and EvaluateModeChange is not run.
        /// </summary>
        public void CopyFrom(OutputDigitalStreamingOutSettings settings)
        {
            if (settings != null)
            {
                if (parent != null && parent.EnabledByEngine)
                {
                    this.mode = settings.Mode;
                    this.multicastTxEnable = settings.MulticastTxEnable;
                    this.multicastHost = settings.MulticastHost;
                    this.multicastTTL.SavedValue = settings.MulticastTTLValue;
                    this.udpIpAddress = settings.UdpIpAddress;
                    // Ports travel as strings through the public properties. A value that does not
                    // parse as an int leaves the current port unchanged.
                    int newVal = 0;
                    if (int.TryParse(settings.EncoderUdpPort, out newVal))
                        this.encoderUdpPort = newVal;
                    this.encoderBitModeMp3Mp2 = settings.EncoderBitModeMp3Mp2;
                    this.encoderBitModeAac = settings.EncoderBitModeAac;
                    this.encoderBitModeOpus = settings.EncoderBitModeOpus;
                    this.encoderMonoStereo = settings.EncoderMS;
                    this.iceLocation = settings.IceLocation;
                    this.iceUser = settings.IceUser;
                    this.icePass = settings.IcePass;
                    if (int.TryParse(settings.IcePort, out newVal))
                        this.icePort = newVal;
                    this.iceMountPointSource = settings.IceMountPointSource;
                    this.iceStreamNameSource = settings.IceStreamNameSource;
                    this.iceMountPointServer = settings.IceMountPointServer;
                    this.iceStreamNameServer = settings.IceStreamNameServer;
                    this.tagEnable = settings.TagEnable;
                    this.tagTitle = settings.TagTitle;
                    this.tagOrg = settings.TagOrg;
                    this.opusBandwidth = settings.OpusBandwidth;
                }
            }
            // Runs even when nothing was copied (null argument, no parent or a disabled parent).
            // The file and stream URL are therefore always rewritten from the current state.
            SaveSettings();
        }

        /// <summary>
        /// Compares all persisted settings and returns false at the first difference or when the
        /// argument is null. Ports are compared in their string form and the TTL as a double.
        /// StreamURL, IcePortInternal and guid are not part of the comparison.
        /// </summary>
        public bool CompareTo(OutputDigitalStreamingOutSettings settings)
        {
            if (settings == null)
                return false;

            if (this.mode != settings.Mode)
                return false;
            if (this.multicastTxEnable != settings.MulticastTxEnable)
                return false;
            if (this.multicastHost != settings.MulticastHost)
                return false;
            if (this.MulticastTTLValue != settings.MulticastTTLValue)
                return false;
            if (this.udpIpAddress != settings.UdpIpAddress)
                return false;
            if (this.EncoderUdpPort != settings.EncoderUdpPort)
                return false;
            if (this.encoderBitModeMp3Mp2 != settings.EncoderBitModeMp3Mp2)
                return false;
            if (this.encoderBitModeAac != settings.EncoderBitModeAac)
                return false;
            if (this.encoderBitModeOpus != settings.EncoderBitModeOpus)
                return false;
            if (this.encoderMonoStereo != settings.EncoderMS)
                return false;
            if (this.iceLocation != settings.IceLocation)
                return false;
            if (this.iceUser != settings.IceUser)
                return false;
            if (this.icePass != settings.IcePass)
                return false;
            if (this.IcePort != settings.IcePort)
                return false;
            if (this.iceMountPointSource != settings.iceMountPointSource)
                return false;
            if (this.iceStreamNameSource != settings.iceStreamNameSource)
                return false;
            if (this.iceMountPointServer != settings.iceMountPointServer)
                return false;
            if (this.iceStreamNameServer != settings.iceStreamNameServer)
                return false;
            if (this.tagEnable != settings.TagEnable)
                return false;
            if (this.tagTitle != settings.TagTitle)
                return false;
            if (this.tagOrg != settings.TagOrg)
                return false;
            if (this.opusBandwidth != settings.OpusBandwidth)
                return false;

            return true;
        }

        [DisplayName("Encoder mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public EncoderMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                // An unchanged value returns early, so no file write happens. The bus switch in
                // EvaluateModeChange runs before SaveSettings, so the parent already has its new
                // bus when the monitor profile is written.
                if (this.mode == value)
                    return;

                this.mode = value;
                EvaluateModeChange();
                SaveSettings();
            }
        }

        /// <summary>
        /// Acts only on monitor mode, switching the parent output to the bus whose Guid equals the
        /// literal "HDP CRM". If any piece is missing (no engine, no entry for the parent, an empty
        /// list or no such bus), it returns silently and the current bus stays selected.
        /// </summary>
        private void EvaluateModeChange()
        {
            if (this.mode == EncoderMode.monitor)
            {
                if (AbstractEngine.Instance == null)
                    return;

                List<IBusInputEntity> availSelectableBusses = null;
                // TryGetValue stops a parent that has no registered source list from throwing. In
                // that case availSelectableBusses stays null and is never touched.
                if (!AbstractEngine.Instance.AvailableOutputSourceEntities.TryGetValue(this.parent, out availSelectableBusses))
                    return;

                if (availSelectableBusses.Count == 0)
                    return;

                IBusInputEntity hdpbus = availSelectableBusses.FirstOrDefault(x => x.Guid.Equals("HDP CRM"));
                if (hdpbus == null)
                    return;

                //Set HDP BUS
                this.parent.SelectedBus_guid = "HDP CRM";
            }
        }

        [DisplayName("Multicast Tx Enable")]
        [Category("RTP")]
        public bool MulticastTxEnable
        {
            get
            {
                return this.multicastTxEnable;
            }
            set
            {
                if (this.multicastTxEnable == value)
                    return;

                this.multicastTxEnable = value;
                SaveSettings();
            }
        }

        [DisplayName("Multicast Host")]
        [Category("RTP")]
        public string MulticastHost
        {
            get
            {
                return this.multicastHost;
            }
            set
            {
                if (this.multicastHost == value)
                    return;

                this.multicastHost = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Hidden from the property grid and from JSON. Replacing the object does not write the
        /// file; MulticastTTLValue is the persisted front end.
        /// </summary>
        [Browsable(false)]
        [JsonIgnore]
        public RangeValue MulticastTTL
        {
            get
            {
                return this.multicastTTL;
            }
            set
            {
                if (ReferenceEquals(this.multicastTTL, value))
                    return;

                this.multicastTTL = value;
            }
        }

        [DisplayName("Multicast TTL Value")]
        [Category("RTP")]
        [TypeConverter(typeof(MulticastTTLConverter))]
        public double MulticastTTLValue
        {
            get
            {
                return (this.multicastTTL != null) ? this.multicastTTL.SavedValue : 0;
            }
            set
            {
                if (this.multicastTTL == null)
                    return;

                // When InstantSet is false, an equal value is ignored only once the engine state
                // is loaded. Before that, or when InstantSet is true, the value is stored and the
                // file is rewritten even if it is unchanged. Example: with SavedValue 1 and the
                // engine loaded, setting 1 writes nothing and setting 2 writes the file. A null
                // RangeValue makes the getter report 0 and the setter ignore input.
                if(!this.multicastTTL.InstantSet)
                if (this.multicastTTL.SavedValue == value && AbstractEngine.InstanceStateLoaded)
                    return;

                this.multicastTTL.SavedValue = value;
                SaveSettings();
            }
        }

        [DisplayName("UDP Ip Address")]
        [Category("RTP")]
        public string UdpIpAddress
        {
            get
            {
                return this.udpIpAddress;
            }
            set
            {
                if (this.udpIpAddress == value)
                    return;

                this.udpIpAddress = value;
                SaveSettings();
            }
        }

        [DisplayName("UDP Port")]
        [Category("RTP")]
        public string EncoderUdpPort
        {
            get
            {
                // Exposed as a string so the property grid edits it as text.
                return this.encoderUdpPort.ToString();
            }
            set
            {
                // Text that is not a number, such as "80a", is ignored without error. "9000" is
                // stored and saved only if it differs from the current port.
                int intValue = 0;
                if (!int.TryParse(value, out intValue))
                    return;

                if (this.encoderUdpPort == intValue)
                    return;

                this.encoderUdpPort = intValue;
                SaveSettings();
            }
        }

        /// <summary>
        /// Used only when the written mode is an MP3 or MP2 mode. Monitor mode writes 192k in its
        /// place without changing this value.
        /// </summary>
        [DisplayName("Bitrate mode Mp3/Mp2")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingOutBitrateMp3Mp2 EncoderBitModeMp3Mp2
        {
            get
            {
                return encoderBitModeMp3Mp2;
            }
            set
            {
                if (encoderBitModeMp3Mp2 == value)
                    return;

                encoderBitModeMp3Mp2 = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Written only in rtp_aac mode.
        /// </summary>
        [DisplayName("Bitrate mode AAC")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingOutBitrateAac EncoderBitModeAac
        {
            get
            {
                return encoderBitModeAac;
            }
            set
            {
                if (encoderBitModeAac == value)
                    return;

                encoderBitModeAac = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Written in the three Opus modes.
        /// </summary>
        [DisplayName("Bitrate mode Opus")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingOutBitrateOpus EncoderBitModeOpus
        {
            get
            {
                return encoderBitModeOpus;
            }
            set
            {
                if (encoderBitModeOpus == value)
                    return;

                encoderBitModeOpus = value;
                SaveSettings();
            }
        }


        /// <summary>
        /// In monitor mode stereo is written regardless of this value.
        /// </summary>
        [DisplayName("Encoder mono/stereo mode")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingStereoMonoValue EncoderMS
        {
            get
            {
                return encoderMonoStereo;
            }
            set
            {
                if (encoderMonoStereo == value)
                    return;

                encoderMonoStereo = value;
                SaveSettings();
            }
        }


        /// <summary>
        /// Written together with port, user and password, and only in the two Icecast source modes.
        /// </summary>
        [DisplayName("Icecast external server URL")]
        [Category("Icecast-ExternalServerSource")]
        public string IceLocation
        {
            get
            {
                return this.iceLocation;
            }
            set
            {
                if (this.iceLocation == value)
                    return;

                this.iceLocation = value;
                SaveSettings();
            }
        }


        /// <summary>
        /// Shares the EncoderUdpPort key with the UDP port in the file. RTP and Icecast source
        /// modes never both apply, so only one of the two ports is written at a time.
        /// </summary>
        [DisplayName("Icecast external server port")]
        [Category("Icecast-ExternalServerSource")]
        public string IcePort
        {
            get
            {
                return this.icePort.ToString();
            }
            set
            {
                int intValue = 0;
                if (!int.TryParse(value, out intValue))
                    return;

                if (this.icePort == intValue)
                    return;

                this.icePort = intValue;
                SaveSettings();
            }
        }

        [DisplayName("Icecast external server user")]
        [Category("Icecast-ExternalServerSource")]
        public string IceUser
        {
            get
            {
                return this.iceUser;
            }
            set
            {
                if (this.iceUser == value)
                    return;

                this.iceUser = value;
                SaveSettings();
            }
        }

        [DisplayName("Icecast external server password")]
        [Category("Icecast-ExternalServerSource")]
        public string IcePass
        {
            get
            {
                return this.icePass;
            }
            set
            {
                if (this.icePass == value)
                    return;

                this.icePass = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// An empty mount point is written as a fixed default name rather than as an empty string.
        /// </summary>
        [DisplayName("Icecast mount point")]
        [Category("Icecast-ExternalServerSource")]
        public string IceMountPointSource
        {
            get
            {
                return this.iceMountPointSource;
            }
            set
            {
                if (this.iceMountPointSource == value)
                    return;

                this.iceMountPointSource = value;
                SaveSettings();
            }
        }

        [DisplayName("Icecast stream name")]
        [Category("Icecast-ExternalServerSource")]
        public string IceStreamNameSource
        {
            get
            {
                return this.iceStreamNameSource;
            }
            set
            {
                if (this.iceStreamNameSource == value)
                    return;

                this.iceStreamNameSource = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// A read-only display of the fixed internal server port 8000, the same port used in the
        /// monitor stream URL. Assignments are discarded, and the value is neither saved nor
        /// compared.
        /// </summary>
        [DisplayName("Icecast internal server port")]
        [Category("Icecast-InternalServer")]
        [JsonIgnore]
        [ReadOnly(true)]
        public string IcePortInternal
        {
            get
            {
                return "8000";
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Has the same empty-value default as the source mount point. In monitor mode "Monitor" is
        /// written instead.
        /// </summary>
        [DisplayName("Icecast mount point")]
        [Category("Icecast-InternalServer")]
        public string IceMountPointServer
        {
            get
            {
                return this.iceMountPointServer;
            }
            set
            {
                if (this.iceMountPointServer == value)
                    return;

                this.iceMountPointServer = value;
                SaveSettings();
            }
        }

        [DisplayName("Icecast stream name")]
        [Category("Icecast-InternalServer")]
        public string IceStreamNameServer
        {
            get
            {
                return this.iceStreamNameServer;
            }
            set
            {
                if (this.iceStreamNameServer == value)
                    return;

                this.iceStreamNameServer = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Tag fields are written only in the Icecast server modes. Monitor mode always writes tags
        /// as disabled.
        /// </summary>
        [DisplayName("Tag enable")]
        [Category("Icecast-InternalServer")]
        public bool TagEnable
        {
            get
            {
                return this.tagEnable;
            }
            set
            {
                if (this.tagEnable == value)
                    return;

                this.tagEnable = value;
                SaveSettings();
            }
        }

        [DisplayName("Tag title")]
        [Category("Icecast-InternalServer")]
        public string TagTitle
        {
            get
            {
                return this.tagTitle;
            }
            set
            {
                if (this.tagTitle == value)
                    return;

                this.tagTitle = value;
                SaveSettings();
            }
        }

        [DisplayName("Tag organization")]
        [Category("Icecast-InternalServer")]
        public string TagOrg
        {
            get
            {
                return this.tagOrg;
            }
            set
            {
                if (this.tagOrg == value)
                    return;

                this.tagOrg = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Written only in the Opus modes.
        /// </summary>
        [DisplayName("Opus bandwidth")]
        [TypeConverter(typeof(EnumDescConverter))]
        public StreamingOutOpusBandwidth OpusBandwidth
        {
            get
            {
                return this.opusBandwidth;
            }
            set
            {
                if (this.opusBandwidth == value)
                    return;

                this.opusBandwidth = value;
                SaveSettings();
            }
        }

        /// <summary>
        /// Set by SaveSettings on every write. While the engine state is loaded, an unchanged URL
        /// is ignored. Before that, even an equal value is stored, and the parent, if it implements
        /// IStreamingStatusEntity, is asked to raise its streaming status change with this object.
        /// </summary>
        [JsonIgnore]
        [Browsable(false)]
        public string StreamURL
        {
            get
            {
                return this.streamUrl;
            }
            set
            {
                if (this.streamUrl == value)
                    if (AbstractEngine.InstanceStateLoaded)
                        return;

                this.streamUrl = value;

                IStreamingStatusEntity iStreamingStatusEntity = this.parent as IStreamingStatusEntity;
                if (iStreamingStatusEntity != null)
                    iStreamingStatusEntity.FireStreamingStatusChangeEvent(this);
            }
        }

        /// <summary>
        /// Timer callback. After Initialize it runs on a thread-pool thread every second.
        /// </summary>
        void TimerUpdateStatus_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadStatus();
        }

        /// <summary>
        /// Reads the settings file back into the stored settings. A missing file returns quietly.
        /// Read errors and parse errors are logged; because keys are applied one at a time, fields
        /// assigned before a parse error keep their new values.
        /// </summary>
        private void LoadSettings()
        {
            if (!File.Exists(settingsPath))
                return;

            string data = string.Empty;
            try
            {
                using (StreamReader file = new StreamReader(this.settingsPath))
                {
                    data = file.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error reading streaming in settings file: " + ex.Message);
                return;
            }

            try
            {
                JObject parsed = null;
                parsed = JObject.Parse(data);

                // Enum values are stored as integers. The token is converted to int and then cast
                // to the enum, so any integer yields an enum value without error.
                if (parsed.ContainsKey("EncoderMode")) this.mode = (EncoderMode)(long)(int)parsed["EncoderMode"];
                if (parsed.ContainsKey("MulticastTxEnable")) this.multicastTxEnable = (bool)parsed["MulticastTxEnable"];
                if (parsed.ContainsKey("MulticastHost")) this.multicastHost = (string)parsed["MulticastHost"];
                if (parsed.ContainsKey("MulticastTTL")) this.multicastTTL.SavedValue = (int)parsed["MulticastTTL"];
                if (parsed.ContainsKey("UdpIpAddress")) this.udpIpAddress = (string)parsed["UdpIpAddress"];
                if (parsed.ContainsKey("EncoderUdpPort")) { if (this.mode == EncoderMode.icecastSource_Opus || this.mode == EncoderMode.icecastSource_MP3) this.icePort = (int)parsed["EncoderUdpPort"]; else this.encoderUdpPort = (int)parsed["EncoderUdpPort"]; }
                if (parsed.ContainsKey("IceLocation")) this.iceLocation = (string)parsed["IceLocation"];

                // The single EncoderBitMode key is interpreted by the mode read above, so
                // EncoderMode must be applied first. For example, mode rtp_opus sets only the Opus
                // bitrate from the key and leaves MP3 and AAC untouched. Any other mode ignores
                // the key.
                if (parsed.ContainsKey("EncoderBitMode"))
                {
                    if (this.mode == EncoderMode.rtp_mp2 || this.mode == EncoderMode.rtp_mp3 || this.mode == EncoderMode.icecastSource_MP3 || this.mode == EncoderMode.icecastServer_MP3)
                        this.encoderBitModeMp3Mp2 = (StreamingOutBitrateMp3Mp2)(long)(int)parsed["EncoderBitMode"];
                    else if (this.mode == EncoderMode.rtp_opus || this.mode == EncoderMode.icecastSource_Opus || this.mode == EncoderMode.icecastServer_Opus)
                        this.encoderBitModeOpus = (StreamingOutBitrateOpus)(long)(int)parsed["EncoderBitMode"];
                    else if (this.mode == EncoderMode.rtp_aac)
                        this.encoderBitModeAac = (StreamingOutBitrateAac)(long)(int)parsed["EncoderBitMode"];
                }

                if (parsed.ContainsKey("EncoderMS")) this.encoderMonoStereo = (StreamingStereoMonoValue)(long)(int)parsed["EncoderMS"];
                if (parsed.ContainsKey("IceUser")) this.iceUser = (string)parsed["IceUser"];
                if (parsed.ContainsKey("IcePass")) this.icePass = (string)parsed["IcePass"];
                // The file holds one mount point and one stream name; they load into the
                // server-side fields in the Icecast server modes and the source-side fields otherwise.
                if (parsed.ContainsKey("IceMountPoint")) { if (this.mode == EncoderMode.icecastServer_Opus || this.mode == EncoderMode.icecastServer_MP3) this.iceMountPointServer = (string)parsed["IceMountPoint"]; else this.iceMountPointSource = (string)parsed["IceMountPoint"]; }
                if (parsed.ContainsKey("IceStreamName")) { if (this.mode == EncoderMode.icecastServer_Opus || this.mode == EncoderMode.icecastServer_MP3) this.iceStreamNameServer = (string)parsed["IceStreamName"]; else this.iceStreamNameSource = (string)parsed["IceStreamName"]; }
                if (parsed.ContainsKey("TagEnable")) this.tagEnable = (bool)parsed["TagEnable"];
                if (parsed.ContainsKey("TagTitle")) this.tagTitle = (string)parsed["TagTitle"];
                if (parsed.ContainsKey("TagOrg")) this.tagOrg = (string)parsed["TagOrg"];
                if (parsed.ContainsKey("OpusBandwidth")) this.opusBandwidth = (StreamingOutOpusBandwidth)(long)(int)parsed["OpusBandwidth"];

            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Error, "Error deserializing streaming in settings file: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the whole settings file from the current state. Values that monitor mode
        /// overrides are first copied into locals, so the override changes only what is written,
        /// never the stored settings. It also recomputes StreamURL and hands the URL to the surface
        /// manager before writing. Exceptions from opening or writing the file are not caught here
        /// and reach the setter or CopyFrom that called it.
        /// </summary>
        private void SaveSettings()
        {
            EncoderMode mode = this.mode;
            StreamingOutBitrateMp3Mp2 encoderBitModeMp3Mp2 = this.encoderBitModeMp3Mp2;
            StreamingOutBitrateAac encoderBitModeAac = this.encoderBitModeAac;
            StreamingOutBitrateOpus encoderBitModeOpus = this.encoderBitModeOpus;
            StreamingStereoMonoValue encoderMonoStereo = this.encoderMonoStereo;
            // Empty mount points fall back to a fixed default name.
            string iceMountPointSource = (string.IsNullOrEmpty(this.iceMountPointSource)) ? "MIX3000P" : this.iceMountPointSource;
            string iceStreamNameSource = this.iceStreamNameSource;
            string iceMountPointServer = (string.IsNullOrEmpty(this.iceMountPointServer)) ? "MIX3000P" : this.iceMountPointServer;
            string iceStreamNameServer = this.iceStreamNameServer;
            bool tagEnable = this.tagEnable;
            string tagTitle = this.tagTitle;
            string tagOrg = this.tagOrg;
            StreamingOutOpusBandwidth opusBandwidth = this.opusBandwidth;
            string streamUrl = string.Empty;

            // Monitor mode is written as an Icecast server MP3 stream at 192k stereo on mount
            // point "Monitor", with no stream name and tags off. For example, stored settings of
            // mono at 128k still produce 192k and stereo in the file.
            if (this.mode == EncoderMode.monitor)
            {
                mode = EncoderMode.icecastServer_MP3;
                encoderBitModeMp3Mp2 = StreamingOutBitrateMp3Mp2._192k;
                encoderMonoStereo = StreamingStereoMonoValue.stereo;
                iceMountPointServer = "Monitor";
                iceStreamNameServer = string.Empty;
                tagEnable = false;

                // The URL is built from the fixed internal port 8000 and the monitor mount point.
                // Outside monitor mode it stays empty.
                streamUrl = "http://[IP]:8000/" + iceMountPointServer;
            }

            // Assigned through the property, not the field, so that the parent is notified when
            // the URL changes.
            StreamURL = streamUrl;
            // The current URL, empty outside monitor mode, is passed by method name to the surface
            // manager on every save.
            SurfaceManager.Instance.InvokeMethod("SetStreamingMonitorURL", StreamURL);

            string folder = Path.GetDirectoryName(this.settingsPath);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            // A StreamWriter opened on a path truncates the file, so each save fully replaces the
            // previous content.
            using (StreamWriter file = new StreamWriter(this.settingsPath))
            {
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    writer.Formatting = Formatting.Indented;

                    // Keys are written only for the active mode. InputGain, MulticastTxEnable,
                    // EncoderMS and EncoderSamplerate are written in every mode, and booleans are
                    // written as 1 or 0 rather than JSON true or false.
                    writer.WriteStartObject();

                    // The mode written here is the local one, so monitor mode appears in the file
                    // as icecastServer_MP3.
                    writer.WritePropertyName("EncoderMode");
                    writer.WriteValue((int)mode);

                    writer.WritePropertyName("InputGain");
                    writer.WriteValue("0.0");

                    writer.WritePropertyName("MulticastTxEnable");
                    writer.WriteValue((this.multicastTxEnable) ? 1 : 0);

                    // Multicast host, TTL and address apply to the four RTP modes. The TTL is
                    // truncated from its double value to an int.
                    if (mode == EncoderMode.rtp_mp3 || mode == EncoderMode.rtp_opus || mode == EncoderMode.rtp_aac || mode == EncoderMode.rtp_mp2)
                    {
                        writer.WritePropertyName("MulticastHost");
                        writer.WriteValue(this.multicastHost);
                        writer.WritePropertyName("MulticastTTL");
                        writer.WriteValue((int)this.MulticastTTL.SavedValue);
                        writer.WritePropertyName("UdpIpAddress");
                        writer.WriteValue(this.udpIpAddress);
                    }

                    if (mode == EncoderMode.rtp_mp3 || mode == EncoderMode.rtp_opus || mode == EncoderMode.rtp_aac || mode == EncoderMode.rtp_mp2)
                    {
                        writer.WritePropertyName("EncoderUdpPort");
                        writer.WriteValue(this.encoderUdpPort);
                    }

                    if (mode == EncoderMode.rtp_mp3 || mode == EncoderMode.rtp_mp2 || mode == EncoderMode.icecastServer_MP3 || mode == EncoderMode.icecastSource_MP3)
                    {
                        writer.WritePropertyName("EncoderBitMode");
                        writer.WriteValue((int)encoderBitModeMp3Mp2);
                    }
                    else if (mode == EncoderMode.rtp_opus || mode == EncoderMode.icecastServer_Opus || mode == EncoderMode.icecastSource_Opus)
                    {
                        writer.WritePropertyName("EncoderBitMode");
                        writer.WriteValue((int)encoderBitModeOpus);
                    }
                    else if (mode == EncoderMode.rtp_aac)
                    {
                        writer.WritePropertyName("EncoderBitMode");
                        writer.WriteValue((int)encoderBitModeAac);
                    }

                    writer.WritePropertyName("EncoderMS");
                    writer.WriteValue((int)encoderMonoStereo);

                    // Source and server modes use the same IceMountPoint and IceStreamName keys,
                    // each filled from its own pair of fields.
                    if (mode == EncoderMode.icecastSource_Opus || mode == EncoderMode.icecastSource_MP3)
                    {
                        writer.WritePropertyName("IceMountPoint");
                        writer.WriteValue(iceMountPointSource);
                        writer.WritePropertyName("IceStreamName");
                        writer.WriteValue(iceStreamNameSource);
                    }
                    else if (mode == EncoderMode.icecastServer_Opus || mode == EncoderMode.icecastServer_MP3)
                    {
                        writer.WritePropertyName("IceMountPoint");
                        writer.WriteValue(iceMountPointServer);
                        writer.WritePropertyName("IceStreamName");
                        writer.WriteValue(iceStreamNameServer);
                    }

                    if (mode == EncoderMode.icecastSource_Opus || mode == EncoderMode.icecastSource_MP3)
                    {
                        writer.WritePropertyName("IceLocation");
                        writer.WriteValue(this.iceLocation);
                        // The Icecast port is written under EncoderUdpPort. This block and the RTP
                        // port block never run for the same mode.
                        writer.WritePropertyName("EncoderUdpPort");
                        writer.WriteValue(this.icePort);
                        writer.WritePropertyName("IceUser");
                        writer.WriteValue(this.iceUser);
                        writer.WritePropertyName("IcePass");
                        writer.WriteValue(this.icePass);
                    }

                    if (mode == EncoderMode.icecastServer_Opus || mode == EncoderMode.icecastServer_MP3)
                    {
                        writer.WritePropertyName("TagEnable");
                        writer.WriteValue((tagEnable) ? 1 : 0);
                        writer.WritePropertyName("TagTitle");
                        writer.WriteValue(tagTitle);
                        writer.WritePropertyName("TagOrg");
                        writer.WriteValue(tagOrg);
                    }

                    writer.WritePropertyName("EncoderSamplerate");
                    writer.WriteValue(3);

                    if (mode == EncoderMode.icecastServer_Opus || mode == EncoderMode.icecastSource_Opus || mode == EncoderMode.rtp_opus)
                    {
                        writer.WritePropertyName("OpusBandwidth");
                        writer.WriteValue((int)opusBandwidth);
                    }

                    writer.WriteEndObject();
                    // Adds a trailing newline after the closing brace. Flush and Close run before
                    // the using blocks dispose the writers.
                    file.WriteLine();
                    file.Flush();
                    file.Close();
                }
            }

        }

        /// <summary>
        /// Guards against overlapping timer callbacks. If a previous LoadStatus is still running
        /// when the next second elapses, that tick is skipped. Every exit path taken after the flag
        /// is set resets it to false.
        /// </summary>
        bool readingStatus = false;

        /// <summary>
        /// Reads and parses the status file on each tick. A missing file returns quietly, and read
        /// and parse errors are logged as network entries.
        /// </summary>
        private void LoadStatus()
        {
            if (readingStatus)
                return;

            if (!File.Exists(this.statusPath))
                return;

            readingStatus = true;
            string data = string.Empty;
            try
            {
                using (StreamReader file = new StreamReader(this.statusPath))
                {
                    data = file.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Network, "Error reading streaming out status file: " + ex.Message);
                readingStatus = false;
                return;
            }

            // An empty file ends the tick without a log entry.
            if (string.IsNullOrEmpty(data))
            {
                readingStatus = false;
                return;
            }

            try
            {
                JObject parsed = null;
                parsed = JObject.Parse(data);

                SourceConnectionState encoderStatus = SourceConnectionState.offline;
                if (parsed.ContainsKey("encoderStatus"))
                {
                    string _encoderStatus = (string)parsed["encoderStatus"];
                    // Maps the string codes "0", "1" and "2" to offline, connecting and online.
                    // Any other value, or a missing key, leaves offline.
                    if (_encoderStatus == "0") encoderStatus = SourceConnectionState.offline; else if (_encoderStatus == "1") encoderStatus = SourceConnectionState.connecting; else if (_encoderStatus == "2") encoderStatus = SourceConnectionState.online;
                }
            }
            catch (Exception ex)
            {
                EngineLogger.AddLog(ENUM_LogType.Network, "Error deserializing streaming out status file: " + ex.Message);
                readingStatus = false;
                return;
            }

            readingStatus = false;
        }

    }
}
