/*
 * Mono microphone input source holding studio and control-room settings (speaker cut, on-air
 * light, private mic, talkback mode) and the F1 and F2 button modes. Each settings setter stores
 * the value and pushes it to all surfaces through SurfaceManager. TbMic also sends the value to
 * the engine, while SpkCut and OnairLight raise their own events. F1Mode and F2Mode copy their
 * numeric value into the base f1ModeBase and f2ModeBase fields, which the F-button press and LED
 * overrides receive as fMode: mode 2 toggles and shows the compressor, and mode 1 shows talkback.
 * CopyFrom and CompareTo extend the base versions with these settings.
 */
using System;
using System.ComponentModel;
using Newtonsoft.Json;
using OxygenEngine.Model.Settings.MrLightRgb;
using OxygenEngine.Plugins;
using OxygenProxy;

namespace OxygenEngine.Model.Sources
{
    [Path("MIC/MONO")]
    public class SourceMicMono : Source
    {
        /// <summary>
        /// Backing fields for the settings; their starting values are set in the constructor.
        /// </summary>
        StudioControlRoomValue spkCut;
        StudioControlRoomValue onairLight;
        bool privateMic;
        MicTBModeValue micTbMode;

        [Path("Mr Light RGB")]
        [Browsable(false)]
        public virtual MrLightRgbSettingsSource MrLight { get; set; } = new MrLightRgbSettingsSource();

        public event InputChangeDelegate CutOffChanged;
        public event InputChangeDelegate OnairLightChanged;

        /// <summary>
        /// The F1Mode and F2Mode setters also copy these values into the base integer fields, so
        /// changing a mode changes which F-button branch runs.
        /// </summary>
        protected F1ModesMicMono f1Mode;
        protected F1ModesMicMono f2Mode;

        public SourceMicMono(string name) : base(name)
        {
            this.SubCategory = "MONO";
            this.IsMono = true;

            spkCut = StudioControlRoomValue.off;
            onairLight = StudioControlRoomValue.off;
            privateMic = false;
            micTbMode = MicTBModeValue.on_st_to_cr;

            this.colorFaderBar = MixerColor.red;
            this.ConnectionState = SourceConnectionState.online;

            // Assigned through the setters rather than the fields so that f1ModeBase and
            // f2ModeBase are set and the button LEDs refresh. A setter returns early only when the
            // value already matches.
            F1Mode = F1ModesMicMono.compressor;
            F2Mode = F1ModesMicMono.eq;
        }

        public override void RefreshSourceData(Plugins.ISurface surface)
        {
            base.RefreshSourceData(surface);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceEnabled", this, enabled);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigSpkCut", this, spkCut);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigOnairLight", this, onairLight);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigPrivateMic", this, privateMic);
            SurfaceManager.Instance.InvokeMethod(surface, "SetSourceConfigMicTbMode", this, micTbMode);
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Spk-cut")]
        public StudioControlRoomValue SpkCut
        {
            get => spkCut;
            set
            {
                // The shortcut only applies once engine state is loaded; while loading, writing an
                // equal value still reaches the surfaces and raises CutOffChanged.
                if (spkCut == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                spkCut = value;
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigSpkCut", this, spkCut);
                CutOffChanged?.Invoke();
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("Onair light")]
        public StudioControlRoomValue OnairLight
        {
            get => onairLight;
            set
            {
                if (onairLight == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                onairLight = value;
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigOnairLight", this, onairLight);
                FireOnairLightChangedEvent();
            }
        }

        [DisplayName("Private mic")]
        public bool PrivateMic
        {
            get => privateMic;
            set
            {
                if (privateMic == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                privateMic = value;
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigPrivateMic", this, privateMic);
            }
        }

        [DisplayName("TB mic")]
        [TypeConverter(typeof(EnumDescConverter))]
        public virtual MicTBModeValue TbMic
        {
            get => micTbMode;
            set
            {
                if (micTbMode == value && OxygenEngine.Plugins.AbstractEngine.InstanceStateLoaded) return;
                micTbMode = value;
                // The engine is updated before the surfaces; when no engine instance exists, only
                // the surfaces are told.
                AbstractEngine.Instance?.SetSourceMicTbMode(this, micTbMode);
                SurfaceManager.Instance.InvokeMethod("SetSourceConfigMicTbMode", this, micTbMode);
            }
        }

        [JsonIgnore]
        [WcfIgnore]
        public MonoSingleChannelMode MonoMode { get; set; }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F1 mode")]
        [Category("ADV. SETTINGS")]
        public virtual F1ModesMicMono F1Mode
        {
            get => f1Mode;
            set
            {
                // Unlike the settings setters, this check ignores load state, so writing an equal
                // mode never refreshes the buttons.
                if (f1Mode == value) return;
                f1Mode = value;
                f1ModeBase = (int)f1Mode;
                RefreshFButtonsStatus();
            }
        }

        [TypeConverter(typeof(EnumDescConverter))]
        [DisplayName("F2 mode")]
        [Category("ADV. SETTINGS")]
        public virtual F1ModesMicMono F2Mode
        {
            get => f2Mode;
            set
            {
                if (f2Mode == value) return;
                f2Mode = value;
                f2ModeBase = (int)f2Mode;
                RefreshFButtonsStatus();
            }
        }

        public void SetExternalGPIStatus(bool on)
        {
        }

        public void FireOnairLightChangedEvent()
        {
            OnairLightChanged?.Invoke();
        }

        protected override void FButtonPress(int fMode)
        {
            // F mode 2 flips the compressor enable flag; without a compressor the press does
            // nothing.
            if (fMode == 2)
            {
                if (Compressor == null) return;
                Compressor.Enable = !Compressor.Enable;
            }
            else
                base.FButtonPress(fMode);
        }

        public override void CopyFrom(Source source)
        {
            base.CopyFrom(source);
            // The base copies the shared fields first; when the other source is not a mono mic,
            // the copy stops there.
            var src = source as SourceMicMono;
            if (src == null) return;

            // The values go through the setters, so every change reaches the engine, the surfaces
            // and the events, just as an edit would.
            SpkCut = src.SpkCut;
            OnairLight = src.OnairLight;
            PrivateMic = src.PrivateMic;
            TbMic = src.TbMic;
            F1Mode = src.F1Mode;
            F2Mode = src.F2Mode;
            // The light settings are copied into the existing MrLight object rather than replacing
            // it.
            MrLight.CopyFrom(src.MrLight);
        }

        public override bool CompareTo(Source source)
        {
            if (!base.CompareTo(source)) return false;
            else
            {
                var src = source as SourceMicMono;
                // A source of any other type never compares equal, even when the base fields
                // match.
                if (src == null) return false;
                else if (SpkCut != src.SpkCut) return false;
                else if (OnairLight != src.OnairLight) return false;
                else if (PrivateMic != src.PrivateMic) return false;
                else if (TbMic != src.TbMic) return false;
                else if (F1Mode != src.F1Mode) return false;
                else if (F2Mode != src.F2Mode) return false;
                else return true;
            }   
        }

        protected override void RefreshFButtonStatus(int buttonIndex, int fMode)
        {
            // Mode 2 reports the compressor state as on or off; without a compressor no LED update
            // is sent.
            if (fMode == 2)
            {
                if (Compressor == null) return;
                if (Compressor.Enable)
                    FireFButtonStatusChange(buttonIndex, ButtonLedState.on, FModesButton.comp);
                else
                    FireFButtonStatusChange(buttonIndex, ButtonLedState.off, FModesButton.comp);
            }
            else
            if (fMode == 1)
                FireFButtonStatusChange(buttonIndex, TbRemoteCommand ? ButtonLedState.on : ButtonLedState.selected, FModesButton.tb);
            else
                base.RefreshFButtonStatus(buttonIndex, fMode);

        }
    }
}
