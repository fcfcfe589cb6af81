/*
 * Holds the state a web control surface reads. This covers channels keyed by fader channel id, bus
 * meters keyed by bus name, studio and control-room counters, fixed sets of snapshot, smart-key
 * and talkback buttons, monitoring outputs and buttons, and date and time formats. Most setters
 * are internal, so code in this assembly updates the state while outside readers can only read it.
 * Colors are kept as Color values excluded from JSON and are exposed as HTML color strings through
 * EngineHelper.GetColorWeb. Each source's flags are also packed into one integer bitmap.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Settings;
using OxygenProxy.Models;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace OxygenEngine.Plugins.Surface
{
    public class OxygenWebSurfaceStatus
    {
        public WebSurfaceMode WebSurfaceMode { get; set; } = WebSurfaceMode.Normal;


        /// <summary>
        /// Entries are added and removed only through AddChannel and RemoveChannel.
        /// </summary>
        public Dictionary<int, OxygenWebSurfaceStatusChannel> Channels { get; private set; } = new Dictionary<int, OxygenWebSurfaceStatusChannel>();

        /// <summary>
        /// The constructor fills this with the standard buses: PGM, SUB, AUX1, AUX2, EXT and PFL.
        /// </summary>
        public Dictionary<string, OxygenWebSurfaceStatusVuMeter> BusVumeters { get; internal set; } = new Dictionary<string, OxygenWebSurfaceStatusVuMeter>();
        public string MultiFunctionVumeterBus { get; internal set; } = string.Empty;

        public OxygenWebSurfaceStatusCounter CounterControlRoom { get; internal set; } = new OxygenWebSurfaceStatusCounter();
        public OxygenWebSurfaceStatusCounter CounterStudio { get; internal set; } = new OxygenWebSurfaceStatusCounter();

        public Dictionary<int, OxygenWebSurfaceStatusButton> SnapshotButtons { get; internal set; } = new Dictionary<int, OxygenWebSurfaceStatusButton>();
        public Dictionary<int, OxygenWebSurfaceStatusButton> SmartKeyButtons { get; internal set; } = new Dictionary<int, OxygenWebSurfaceStatusButton>();
        public Dictionary<int, OxygenWebSurfaceStatusButton> TalkBackButtons { get; internal set; } = new Dictionary<int, OxygenWebSurfaceStatusButton>();

        public Dictionary<MonitoringOutput, OxygenWebSurfaceStatusMonitoringOutput> MonitoringOutputs { get; set; } = new Dictionary<MonitoringOutput, OxygenWebSurfaceStatusMonitoringOutput>();
        public OxygenWebSurfaceMonitoringButtons MonitoringControlRoomButtons { get; internal set; } = new OxygenWebSurfaceMonitoringButtons();
        public OxygenWebSurfaceMonitoringButtons MonitoringStudioButtons { get; internal set; } = new OxygenWebSurfaceMonitoringButtons();

        public OxygenWebSurfaceStatusMasterMiscButtons MasterMiscButtons { get; internal set; } = new OxygenWebSurfaceStatusMasterMiscButtons();

        public DateFormat CurrentDateFormat { get; set; } = DateFormat.dd_mm_yyyy;
        public TimeFormat CurrentTimeFormat { get; set; } = TimeFormat.h24;

        /// <summary>
        /// Button dictionaries are keyed from 1: four snapshot buttons, eight smart keys and four
        /// talkback buttons.
        /// </summary>
        public OxygenWebSurfaceStatus()
        {
            // Add buttons
            for (int i = 1; i <= 4; i++)
                SnapshotButtons.Add(i, new OxygenWebSurfaceStatusButton());
            for (int i = 1; i <= 8; i++)
                SmartKeyButtons.Add(i, new OxygenWebSurfaceStatusButton());
            for (int i = 1; i <= 4; i++)
                TalkBackButtons.Add(i, new OxygenWebSurfaceStatusButton());

            // Add standard busVumeters
            BusVumeters.Add("PGM", new OxygenWebSurfaceStatusVuMeter());
            BusVumeters.Add("SUB", new OxygenWebSurfaceStatusVuMeter());
            BusVumeters.Add("AUX1", new OxygenWebSurfaceStatusVuMeter());
            BusVumeters.Add("AUX2", new OxygenWebSurfaceStatusVuMeter());
            BusVumeters.Add("EXT", new OxygenWebSurfaceStatusVuMeter());
            BusVumeters.Add("PFL", new OxygenWebSurfaceStatusVuMeter());

            // LogoDate is taken from the monotonic clock when the object is built.
            LogoDate = MonotonicClock.UtcNow;

            // Mixers compatible with OXYGEN_VISIO_MK2 poll every 250 ms, and all others poll every
            // 450 ms.
            if (SystemHelper.MixerVersion.IsProductCompatible(OxygenUpdater.Product.OXYGEN_VISIO_MK2))
                this.WebSurfacePollingIntervalMsec = 250;
            else
                this.WebSurfacePollingIntervalMsec = 450;
        }

        public int WebSurfacePollingIntervalMsec { get; set; }

        /// <summary>
        /// Adds an empty status for the channel's ID. A channel already present keeps its existing
        /// status.
        /// </summary>
        public void AddChannel(FaderChannel channel)
        {
            if (!Channels.ContainsKey(channel.ID))
                Channels.Add(channel.ID, new OxygenWebSurfaceStatusChannel());
        }

        /// <summary>
        /// Returns false and sets channel to null when the id is not present.
        /// </summary>
        public bool GetChannel(int channelId, out OxygenWebSurfaceStatusChannel channel)
        {
            channel = null;
            return Channels.TryGetValue(channelId, out channel);
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemoveChannel(int channelId)
        {
            if (Channels.ContainsKey(channelId)) Channels.Remove(channelId);
        }

        /// <summary>
        /// The maximum channel level reported to clients comes from EngineHelper.DbMaxValue.
        /// </summary>
        public double ChannelMaxLevel
        {
            get
            {
                return EngineHelper.DbMaxValue;
            }
        }

        public DateTime LogoDate { get; internal set; }

        public string CurrentDate { get; internal set; }

        public string CurrentTime { get; internal set; }

        /// <summary>
        /// Creates an empty entry the first time an output is requested, so a read can also add to
        /// MonitoringOutputs.
        /// </summary>
        public OxygenWebSurfaceStatusMonitoringOutput GetMonitoringOutput(MonitoringOutput output)
        {
            if (!MonitoringOutputs.ContainsKey(output))
                MonitoringOutputs.Add(output, new OxygenWebSurfaceStatusMonitoringOutput());

            return MonitoringOutputs[output];
        }

    }


    /// <summary>
    /// These buttons are public fields rather than properties, so any code can replace them.
    /// </summary>
    public class OxygenWebSurfaceStatusMasterMiscButtons
    {
        public OxygenWebSurfaceStatusButton BtButton = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton TelButton = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton VuMeterButton = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton OutputButton = new OxygenWebSurfaceStatusButton();
    }

    public class OxygenWebSurfaceStatusVuMeter
    {
        public double LevelL { get; internal set; }
        public double LevelR { get; internal set; }
    }
    public class OxygenWebSurfaceStatusChannelSource
    {
        public double Gain { get; internal set; }
        public double Preamp { get; internal set; }
        public string SourceName { get; internal set; } = string.Empty;
        public string SourceNameA { get; internal set; } = string.Empty;
        public string SourceNameB { get; internal set; } = string.Empty;
        public bool Mono { get; internal set; }
        public bool Stereo { get; internal set; }
        public bool Left { get; internal set; }
        public bool Left_neg { get; internal set; }
        public bool Right { get; internal set; }
        public bool Right_neg { get; internal set; }
        public bool Plus48 { get; internal set; }
        public bool PhaseInv { get; internal set; }
        public bool Spk_CRoom { get; internal set; }
        public bool Spk_Studio { get; internal set; }
        public bool Aux1 { get; internal set; }
        public bool Aux2 { get; internal set; }
        public bool Star_CRoom { get; internal set; }
        public bool Star_Studio { get; internal set; }
        public bool Dyn_comp { get; internal set; }
        public bool Ducking { get; internal set; }
        public bool Eq { get; internal set; }
        public bool AutoMix { get; internal set; }
        public bool SourceA { get; internal set; }
        public bool SourceB { get; internal set; }
        public bool Clip { get; internal set; }

        /// <summary>
        /// Packs each flag into one bit, from bit 0 for Mono up to bit 20 for Clip. For example,
        /// Stereo, Plus48 and Eq together give 2 + 64 + 65536 = 65602. The value is excluded from
        /// JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public int LedStatusBitMap
        {
            get
            {
                int result = 0;
                if (this.Mono) result++;
                if (this.Stereo) result += 2;
                if (this.Left) result += 4;
                if (this.Left_neg) result += 8;
                if (this.Right) result += 16;
                if (this.Right_neg) result += 32;
                if (this.Plus48) result += 64;
                if (this.PhaseInv) result += 128;
                if (this.Spk_CRoom) result += 256;
                if (this.Spk_Studio) result += 512;
                if (this.Aux1) result += 1024;
                if (this.Aux2) result += 2048;
                if (this.Star_CRoom) result += 4096;
                if (this.Star_Studio) result += 8192;
                if (this.Dyn_comp) result += 16384;
                if (this.Ducking) result += 32768;
                if (this.Eq) result += 65536;
                if (this.AutoMix) result += 131072;
                if (this.SourceA) result += 262144;
                if (this.SourceB) result += 524288;
                if (this.Clip) result += 1048576;

                return result;
            }
        }


        public OxygenWebSurfaceStatusVuMeter VuMeter { get; internal set; } = new OxygenWebSurfaceStatusVuMeter();
    }
    public class OxygenWebSurfaceStatusChannel
    {

        /// <summary>
        /// Adjusts FaderColor with GetColorWeb using 2.0, then rebuilds the color from its ARGB
        /// value. A color built from ARGB has no known name, so ColorTranslator.ToHtml returns a
        /// #RRGGBB string instead of a color name.
        /// </summary>
        public string FaderColorWeb { get { return ColorTranslator.ToHtml(Color.FromArgb(EngineHelper.GetColorWeb(this.FaderColor, 2.0).ToArgb())); } }


        public OxygenWebSurfaceStatusChannelSource SourceStatus { get; internal set; } = new OxygenWebSurfaceStatusChannelSource();

        public OxygenWebSurfaceStatusButton Set { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton ChB { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton F1 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton F2 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton EQ { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton PGM { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton SUB { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton AUX1 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton AUX2 { get; internal set; } = new OxygenWebSurfaceStatusButton();

        // Status params
        public double FaderLevel { get; internal set; } = EngineHelper.MutedBLevel;

        /// <summary>
        /// Excluded from JSON, so web clients get the color only through FaderColorWeb.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public Color FaderColor { get; internal set; } = System.Drawing.Color.Black;
        public OxygenWebSurfaceStatusButton OnStart { get; internal set; } = new OxygenWebSurfaceStatusButton(); // MUTE
        public OxygenWebSurfaceStatusButton PFL { get; internal set; } = new OxygenWebSurfaceStatusButton(); // REC

    }

    /// <summary>
    /// Holds a counter's running flag and its display text.
    /// </summary>
    public class OxygenWebSurfaceStatusCounter
    {
        public bool Running { get; internal set; }
        public string TimeString { get; internal set; } = string.Empty;
    }
    /// <summary>
    /// LedColor is excluded from JSON, and LedColorWeb gives it as a #RRGGBB string after
    /// GetColorWeb adjusts it using 1.5.
    /// </summary>
    public class OxygenWebSurfaceStatusButton
    {
        public ButtonLedState LedState { get; internal set; }

        [Newtonsoft.Json.JsonIgnore]
        public Color LedColor { get; internal set; } = System.Drawing.Color.Black;

        public string LedColorWeb { get { return ColorTranslator.ToHtml(Color.FromArgb(EngineHelper.GetColorWeb(this.LedColor, 1.5).ToArgb())); } }
    }

    /// <summary>
    /// Mute, Cut and Volume have public setters, but Input can be set only inside this assembly.
    /// </summary>
    public class OxygenWebSurfaceStatusMonitoringOutput
    {
        public bool Mute { get; set; }
        public bool Cut { get; set; }
        public double Volume { get; set; }
        public string Input { get; internal set; }
    }
    /// <summary>
    /// Holds one set of monitoring buttons for a room; the status keeps one set for the control
    /// room and one for the studio.
    /// </summary>
    public class OxygenWebSurfaceMonitoringButtons
    {
        public OxygenWebSurfaceStatusButton PGM { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton SUB { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton AUX1 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton AUX2 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton EXT1 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton EXT2 { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton SPK { get; internal set; } = new OxygenWebSurfaceStatusButton();
        public OxygenWebSurfaceStatusButton SEL { get; internal set; } = new OxygenWebSurfaceStatusButton();

    }
}
