/*
 * Represents an output that carries web streaming settings and a streaming status. Applying the
 * settings hands this output to the running engine, but only when that engine supports streaming.
 * Copy, compare and clone extend the base output behaviour to cover the settings. After CopyFrom,
 * the next status assignment always reaches the surface manager.
 */
using OxygenEngine.Model.Buses;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenProxy;
using OxygenProxy.Models.Interfaces;
using System;
using System.ComponentModel;

namespace OxygenEngine.Model.Outputs
{
    public class OutputWebStreamable : Output, IWebStreamableMixerEntity
    {
        /// <summary>
        /// Set by CopyFrom so that the next StreamingStatus assignment notifies even when the value
        /// is unchanged. That assignment clears it again.
        /// </summary>
        bool initializing;
        StreamingStatus streamingStatus = StreamingStatus.disconnected;

        [Path("STREAM SETTINGS")]
        public WebStreaming WebStreamingSettings { get; set; }

        [Browsable(false), WcfIgnore]
        public StreamingStatus StreamingStatus
        {
            get { return streamingStatus; }
            set
            {
                if (streamingStatus == value && !initializing) return;

                initializing = false;
                streamingStatus = value;
                SurfaceManager.Instance.InvokeMethod("SetWebStreamingStatus", streamingStatus);
            }
        }

        public OutputWebStreamable(string name) : base(name)
        {

        }

        public void ApplyWebStreaming()
        {
            if (WebStreamingSettings == null)
                return;

            if (AbstractEngine.Instance == null)
                return;

            // An engine that does not implement IStreamingEngine ignores the call.
            if (AbstractEngine.Instance is IStreamingEngine eng)
                eng.ApplyWebStreaming(this);
        }

        public override void CopyFrom(Output settingsOutput)
        {
            base.CopyFrom(settingsOutput);
            var streamInput = settingsOutput as OutputWebStreamable;
            if (streamInput == null)
                return;

            initializing = true;

            // Settings are created here only when the source has them. If both sides are null, the
            // settings stay null.
            if (WebStreamingSettings == null && streamInput.WebStreamingSettings != null)
                WebStreamingSettings = new WebStreaming();

            if (WebStreamingSettings != null)
                WebStreamingSettings.CopyFrom(streamInput.WebStreamingSettings);
        }

        public override bool CompareTo(Output output)
        {
            if (output == null)
                return false;

            if (!base.CompareTo(output))
                return false;

            var streamOutput = output as OutputWebStreamable;

            if (streamOutput == null)
                return false;

            // When this output has no settings, any web-streamable output whose base compares
            // equal is a match.
            if (WebStreamingSettings != null)
                return WebStreamingSettings.CompareTo(streamOutput.WebStreamingSettings);

            return true;
        }

        public override Output Clone()
        {
            // Identity fields are copied directly. CopyFrom then copies the rest, including the
            // streaming settings.
            var newOutput = new OutputWebStreamable(name);
            newOutput.id = id;
            newOutput.handle = handle;
            newOutput.selectedBus_guid = selectedBus_guid;

            newOutput.CopyFrom(this);

            return newOutput;
        }
    }
}
