/*
 * Holds the web streaming settings of a mixer entity and tells the surfaces and the owning entity
 * when streaming should be applied. Only the Enable setter has side effects: it sends the whole
 * object to the surfaces through SetWebStreamingSettings and, when a parent is set, calls its
 * ApplyWebStreaming. The other setters only store values, so edits to them are passed on at the
 * next Enable notification. CopyFrom relies on the initializing flag and on assigning Enable last,
 * so that a full copy ends in exactly one notification carrying every copied value.
 */
using OxygenEngine.Plugins;

namespace OxygenEngine.Model.Streaming
{
    public class WebStreaming : AbstractMixerEntity
    {
        /// <summary>
        /// Null when the parameterless constructor is used; then Enable only notifies the surfaces.
        /// </summary>
        private IWebStreamableMixerEntity parent;

        private bool enable;
        private StreamType type;
        private StreamEncoding encoding;
        private StreamBitrate bitrate;
        private string targetServerUrl;
        private int port;
        private string password;
        private string streamName;
        private string streamGenre;
        private string streamUrl;
        private string icecastMountPoint;

        /// <summary>
        /// Set by CopyFrom and cleared by the Enable setter; while it is true, Enable notifies even
        /// if its value does not change.
        /// </summary>
        private bool initializing = false;

        public WebStreaming()
            : this(null)
        {
        }

        public WebStreaming(IWebStreamableMixerEntity parent)
        {
            this.parent = parent;

            // Defaults used when no settings are copied in: shoutcast, mp3 at k128, localhost on
            // port 8000, and empty text fields.
            type = StreamType.shoutcast;
            encoding = StreamEncoding.mp3;
            bitrate = StreamBitrate.k128;
            targetServerUrl = "localhost";
            port = 8000;
            password = string.Empty;
            streamName = string.Empty;
            streamGenre = string.Empty;
            streamUrl = string.Empty;
            icecastMountPoint = string.Empty;
        }

        public void CopyFrom(WebStreaming streamingSettings)
        {
            if (streamingSettings == null)
                return;

            // Forces the final Enable assignment to notify, so copied settings are applied even
            // when the enabled state matches the current one.
            initializing = true;

            StreamType = streamingSettings.StreamType;
            Encoding = streamingSettings.Encoding;
            Bitrate = streamingSettings.Bitrate;
            TargetServerUrl = streamingSettings.TargetServerUrl;
            Port = streamingSettings.Port;
            Password = streamingSettings.Password;
            StreamName = streamingSettings.StreamName;
            StreamGenre = streamingSettings.StreamGenre;
            StreamUrl = streamingSettings.StreamUrl;
            IcecastMountPoint = streamingSettings.IcecastMountPoint;
            // Must stay last, because it triggers the notification; any field assigned after it
            // would be missing from what the surfaces and the parent receive.
            Enable = streamingSettings.Enable;
        }

        /// <summary>
        /// Compares every setting, including Enable and Password. Strings use ==, which compares
        /// their contents ordinally, and a null argument counts as different.
        /// </summary>
        public virtual bool CompareTo(WebStreaming streamingSettings)
        {
            if (streamingSettings == null)
                return false;

            if (StreamType != streamingSettings.StreamType)
                return false;
            if (Encoding != streamingSettings.Encoding)
                return false;
            if (Bitrate != streamingSettings.Bitrate)
                return false;
            if (TargetServerUrl != streamingSettings.TargetServerUrl)
                return false;
            if (Port != streamingSettings.Port)
                return false;
            if (Password != streamingSettings.Password)
                return false;
            if (StreamName != streamingSettings.StreamName)
                return false;
            if (StreamGenre != streamingSettings.StreamGenre)
                return false;
            if (StreamUrl != streamingSettings.StreamUrl)
                return false;
            if (IcecastMountPoint != streamingSettings.IcecastMountPoint)
                return false;
            if (Enable != streamingSettings.Enable)
                return false;

            return true;
        }

        public bool Enable
        {
            get { return enable; }
            set
            {
                // Outside CopyFrom, assigning the current value again does nothing.
                if (enable == value && !initializing)
                    return;

                // Cleared before the calls so the flag cannot keep forcing later assignments.
                initializing = false;
                enable = value;
                SurfaceManager.Instance.InvokeMethod("SetWebStreamingSettings", this);

                if(parent != null)
                    parent.ApplyWebStreaming();
            }
        }

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        public StreamType StreamType
        {
            get { return type; }
            set
            {
                // The equality guards in this and the following setters only skip the store; none
                // of them notifies, so changing one of these settings alone does not apply
                // streaming.
                if (type == value)
                    return;
                type = value;
            }
        }

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        public StreamEncoding Encoding
        {
            get { return encoding; }
            set
            {
                if (encoding == value)
                    return;
                encoding = value;
            }
        }

        [System.ComponentModel.TypeConverter(typeof(EnumDescConverter))]
        public StreamBitrate Bitrate
        {
            get { return bitrate; }
            set
            {
                if (bitrate == value)
                    return;
                bitrate = value;
            }
        }

        public string TargetServerUrl
        {
            get { return targetServerUrl; }
            set
            {
                // Null is accepted and stored, and CompareTo treats two nulls as equal.
                if (targetServerUrl == value)
                    return;
                targetServerUrl = value;
            }
        }

        public int Port
        {
            get { return port; }
            set
            {
                if (port == value)
                    return;
                // No range check is made; any int is stored as given.
                port = value;
            }
        }
        
        public string Password
        {
            get { return password; }
            set
            {
                if (password == value)
                    return;
                password = value;
            }
        }

        public string StreamName
        {
            get { return streamName; }
            set
            {
                if (streamName == value)
                    return;
                streamName = value;
            }
        }

        public string StreamGenre
        {
            get { return streamGenre; }
            set
            {
                if (streamGenre == value)
                    return;
                streamGenre = value;
            }
        }

        public string StreamUrl
        {
            get { return streamUrl; }
            set
            {
                if (streamUrl == value)
                    return;
                streamUrl = value;
            }
        }

        public string IcecastMountPoint
        {
            get { return icecastMountPoint; }
            set
            {
                if (icecastMountPoint == value)
                    return;
                // Stored whatever the StreamType is; nothing here checks the two against each
                // other.
                icecastMountPoint = value;
            }
        }
    }
}
