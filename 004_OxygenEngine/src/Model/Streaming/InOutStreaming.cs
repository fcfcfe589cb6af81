/*
 * Holds the network settings for a streaming link (remote host, output, input and control ports,
 * and mode) together with an enable switch. Setting Enable sends these settings through
 * SurfaceManager and asks the owning entity, if there is one, to apply them. CopyFrom loads the
 * settings without sending them and arms the next Enable assignment so that it always takes
 * effect.
 */
using OxygenEngine.Plugins;

namespace OxygenEngine.Model.Streaming
{
    public class InOutStreaming : AbstractMixerEntity
    {
        private bool enable;

        private IInOutStreamableMixerEntity parent;
        private bool initializing;

        /// <summary>
        /// The parameterless form leaves parent null, so Enable changes reach SurfaceManager only.
        /// </summary>
        public InOutStreaming()
            : this(null)
        {

        }

        public InOutStreaming(IInOutStreamableMixerEntity parent)
        {
            this.parent = parent;
            RemotePc = "localhost";
            OutputPort = 10000;
            InputPort = 10001;
            ControlPort = 10002;
        }

        public void CopyFrom(InOutStreaming settings)
        {
            Name = settings.Name;

            // Without this flag, an Enable assignment of an unchanged value would return early and
            // the copied settings would never be pushed out; Enable itself is not copied.
            initializing = true;

            RemotePc = settings.RemotePc;
            OutputPort = settings.OutputPort;
            InputPort = settings.InputPort;
            ControlPort = settings.ControlPort;
            Mode = settings.Mode;
        }

        public virtual bool CompareTo(InOutStreaming settings)
        {
            if (settings == null)
                return false;

            if (settings.RemotePc != RemotePc)
                return false;

            if (settings.OutputPort != OutputPort)
                return false;

            if (settings.InputPort != InputPort)
                return false;

            if (settings.ControlPort != ControlPort)
                return false;

            if (settings.Mode != Mode)
                return false;

            return true;
        }

        public bool Enable
        {
            get
            {
                return enable;
            }
            set
            {
                if (enable == value && !initializing)
                    return;

                initializing = false;

                enable = value;


                SurfaceManager.Instance.InvokeMethod("SetInOutStreamingSettings", this);
                if (parent != null)
                    parent.ApplyInOutStreaming();
            }
        }
        public StreamingMode Mode { get; set; }
        public string RemotePc { get; set; }
        public int OutputPort { get; set; }
        public int InputPort { get; set; }
        public int ControlPort { get; set; }
    }
}
