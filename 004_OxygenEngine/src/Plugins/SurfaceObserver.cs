/*
 * The engine's central controller. Every surface (physical, remote, web, MIDI), the Easy commands and
 * the remote-surface server call it: channel buttons, faders and knobs go to the fader channels of the
 * Mixer, monitoring buttons and knobs to the monitoring buses, snapshot, smart-key, F and Bluetooth/phone
 * buttons to their model objects, menu keys to the menu display of the DisplayManager. Refresh* push the
 * model's state to one surface. It is also the engine's observer: source and output lists, VU levels,
 * GPI and voltage status reported by the DSP engine are handed on to the model.
 */
using GalvoRo;
using OxygenEngine.Model;
using OxygenEngine.Model.Compressor;
using OxygenEngine.Model.Eq;
using OxygenEngine.Model.Monitoring;
using OxygenEngine.Model.Outputs;
using OxygenEngine.Model.Settings;
using OxygenEngine.Model.Sources;
using OxygenEngine.Model.Status;
using OxygenEngine.Model.Streaming;
using OxygenEngine.Plugins.Display;
using OxygenEngine.Plugins.Engine.Interfaces;
using OxygenEngine.Plugins.Sources;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Plugins.Surface.Interfaces.Snapshot;
using OxygenProxy;
using OxygenProxy.Logger;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;

namespace OxygenEngine.Plugins
{
    /// <summary>
    /// Surface commands arrive through the interface methods, and most are dropped while
    /// BlockInputCommands is set. The rest reach the model through private helpers that resolve a
    /// fader channel, a bus or a monitoring target. State goes back to surfaces only through
    /// SurfaceManager.InvokeMethod by method name, to one surface or, with a null surface, to all
    /// of them. The observer keeps little state of its own: the per-room speaker or headphone
    /// selection that decides which monitoring bus the keys and leds act on, the four talkback key
    /// states sent to the mixer as a whole list, and the snapshot button saved by a long press.
    /// Fader moves from surfaces and fader gains raised by the mixer follow the same path: the
    /// channel's Gain is set, then SetFaderlevel goes to every surface with the originator as its
    /// first argument.
    /// </summary>
    public class SurfaceObserver : ISurfaceObserver, IBasicSurfaceObserver, IBusSelectSurfaceObserver, IChBSurfaceObserver,
        IEqChannelSurfaceObserver, IMenuNavigatorSurfaceObserver, ITouchFadersSurfaceObserver, ITripleEncoderSurfaceObserver,
        IKnobChannelSurfaceObserver, IMonitoringSurfaceObserver, IMultifunctionVuMeterSurfaceObserver, ISmartKeySurfaceObserver,
        ITelBtSurfaceObserver, ISnapshotSurfaceObserver, IF1SurfaceObserver, IJingleMachineSurfaceObserver, IEqEditSurfaceObserver,
        ICompressorEditSurfaceObserver, IWebStreamingEditSurfacObserver, IInOutStreamingEditSurfacObserver,
        ISourceOutputSelectSurfaceObserver, IEngineObserver
    {
        #region members

        /// <summary>
        /// Ids handed to SetMonitoringBusLed and SetMonitoringSpkLed to tell the control room leds
        /// from the studio ones; RefreshMonitoringLeds picks the studio id only for the Mixer's
        /// studio controller.
        /// </summary>
        private const string MonitoringIdControlRoom = "CRM";
        private const string MonitoringIdStudio = "ST";

        /// <summary>
        /// Pressed state of talkback keys 1 to 4, kept at index key-1; SetTalkBack sends a copy of
        /// the whole list to the mixer and RefreshMaster lights the leds from it.
        /// </summary>
        private readonly List<bool> talkBackButtons = new List<bool>() { false, false, false, false };
        /// <summary>
        /// Per monitoring room, true when the input, speaker and led handling acts on the speaker
        /// bus and false for the headphones; only the two rooms filled in by the constructor have
        /// an entry, so a lookup for any other room throws.
        /// </summary>
        private readonly Dictionary<MonitoringController, bool> speakerSelected = new Dictionary<MonitoringController, bool>();
        /// <summary>
        /// Snapshot button whose long press already saved, or -1 for none; SnapshotButtonRelease
        /// reads and clears it, so the release after a saving press neither saves again nor loads.
        /// </summary>
        private int snapshotSavedByLongPress = -1;

        #endregion

        #region constructors

        public SurfaceObserver(Mixer mixer)
        {
            this.Mixer = mixer;
            // Dispose detaches these same two handlers; while they stay attached the mixer keeps
            // this observer reachable and keeps calling it.
            this.Mixer.MixerFaderGainChange += this.Mixer_MixerFaderGainChange;
            this.Mixer.SystemState.RemoteSurfaceClientRemoveRequest += this.SystemState_RemoteSurfaceClientRemoveRequest;

            // Both rooms start on the speaker bus, so the monitoring keys act on the speakers
            // until a speaker key is toggled.
            this.speakerSelected[mixer.MonitoringControlRoom] = true;
            this.speakerSelected[mixer.MonitoringStudio] = true;
        }

        #endregion

        #region properties

        public Mixer Mixer { get; private set; }

        /// <summary>
        /// Displays of the console; the menu keys go to its menu display
        /// </summary>
        public DisplayManager DisplayManager { get; set; }

        /// <summary>
        /// When set, GetChannel returns null and most button, knob and menu handlers return early,
        /// so surface input is ignored; refreshes, engine updates, the audio matrix, EQ and
        /// compressor toggles, bus outputs and fader gains raised by the mixer are not gated by it.
        /// </summary>
        public bool BlockInputCommands { get; set; }

        /// <summary>
        /// Reads false without a DisplayManager, and a value set then is dropped.
        /// </summary>
        public bool MenuOnHdmiOut
        {
            get { return this.DisplayManager != null && this.DisplayManager.MenuOnHdmiOut; }
            set
            {
                if (this.DisplayManager != null)
                    this.DisplayManager.MenuOnHdmiOut = value;
            }
        }

        /// <summary>
        /// Null until a DisplayManager is set; each menu key handler checks this before navigating.
        /// </summary>
        private INavigableDisplay Menu
        {
            get { return this.DisplayManager != null ? this.DisplayManager.Menu : null; }
        }

        #endregion

        #region refresh

        /// <summary>
        /// Push the state of one fader channel to a surface
        /// </summary>
        public void RefreshChannel(ISurface surface, int channelId)
        {
            FaderChannel fc;
            // An unknown id sends nothing; the lookup bypasses GetChannel, so refreshes still go
            // out while BlockInputCommands is set.
            if (!this.Mixer.FaderChannels.TryGetValue(channelId, out fc))
                return;

            // Order sent to the surface: the RefreshChannel notification with the id, then the
            // channel's own state through fc.Refresh, then the fader position with the Mixer
            // passed as the gain changer.
            SurfaceManager.Instance.InvokeMethod(surface, "RefreshChannel", channelId);
            fc.Refresh(surface);
            SurfaceManager.Instance.InvokeMethod(surface, "SetFaderlevel", this.Mixer, channelId, fc.Gain);
        }

        public void RefreshChannels(ISurface surface)
        {
            // Only channels that aren't VjPro are counted for the surface, while the loop below
            // refreshes every channel id, VjPro ones included.
            int count = this.Mixer.FaderChannels.Values.Count(fc => !fc.IsVjPro);
            SurfaceManager.Instance.InvokeMethod(surface, "RefreshChannels", count);

            // The keys are copied first, so the dictionary isn't enumerated while RefreshChannel
            // runs.
            foreach (int id in this.Mixer.FaderChannels.Keys.ToList())
                this.RefreshChannel(surface, id);
        }

        /// <summary>
        /// Push the master section (monitoring, snapshots, smart keys, system state) to a surface
        /// </summary>
        public void RefreshMaster(ISurface surface)
        {
            // Each room refreshes itself first; its button leds then follow the bus currently
            // selected in speakerSelected.
            this.Mixer.MonitoringControlRoom.Refresh(surface);
            this.Mixer.MonitoringStudio.Refresh(surface);
            this.RefreshMonitoringLeds(surface, this.Mixer.MonitoringControlRoom);
            this.RefreshMonitoringLeds(surface, this.Mixer.MonitoringStudio);

            // Talkback leds are numbered from 1 on the surface: list index 0 is led 1.
            for (int i = 0; i < this.talkBackButtons.Count; i++)
                SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringTbLed", i + 1, this.talkBackButtons[i] ? ButtonLedState.on : ButtonLedState.off);

            SurfaceManager.Instance.InvokeMethod(surface, "SetProgramVumeter", this.Mixer.PgmVuMeterEntity);
            SurfaceManager.Instance.InvokeMethod(surface, "SetMultifunctionVumeterBus", this.Mixer.MultiFunctionVuMeterEntityObject);

            this.Mixer.Snapshots.Refresh(surface);
            this.Mixer.SmartKeyController.Refresh(surface);
            this.Mixer.SystemState.Refresh(surface);
            this.Mixer.VoltageStatus.Refresh(surface);
        }

        public void FullSurfaceRefresh(ISurface surface)
        {
            // Channels go first, then the master section.
            this.RefreshChannels(surface);
            this.RefreshMaster(surface);
        }

        #endregion

        #region ISurfaceObserver

        public void ResetFaderCache()
        {
            // Runs over a copy of the channel values.
            foreach (FaderChannel fc in this.Mixer.FaderChannels.Values.ToList())
                fc.ClearCache();
        }

        public void SetTestPacket(TestModeConfigurationChange config)
        {
            EngineLogger.AddLog(ENUM_LogType.LOG_INFO, "Surface test mode configuration: " + config);
        }

        public void GetOnAirTimeSpan(StudioControlRoomValue st_crValue, out bool running, out TimeSpan retTs)
        {
            this.Mixer.GetOnAirTimeSpan(st_crValue, out running, out retTs);
        }

        public void Dispose()
        {
            // Removing the same method groups that the constructor added detaches exactly those
            // handlers.
            this.Mixer.MixerFaderGainChange -= this.Mixer_MixerFaderGainChange;
            this.Mixer.SystemState.RemoteSurfaceClientRemoveRequest -= this.SystemState_RemoteSurfaceClientRemoveRequest;
        }

        #endregion

        #region channel buttons and faders

        /// <summary>
        /// Toggle: reads the current Start and hands its inverse to the forced overload, which sets
        /// it; both look the channel up through GetChannel, so an unknown id or blocked input does
        /// nothing.
        /// </summary>
        public void ButtonOnStartPress(int channelId)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc != null)
                this.ButtonOnStartPress(channelId, !fc.Start);
        }

        public void ButtonOnStartPress(int channelId, bool forcedState)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc != null)
                fc.Start = forcedState;
        }

        public void ButtonPflPress(int channelId)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc != null)
                this.ButtonPflPress(channelId, !fc.Pfl);
        }

        public void ButtonPflPress(int channelId, bool forcedState)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc != null)
                fc.Pfl = forcedState;
        }

        /// <summary>
        /// PGM, SUB and AUX keys toggle the channel's membership of the bus with that id; the
        /// forcedState overloads set the membership directly.
        /// </summary>
        public void ButtonPgmPress(int channelId)
        {
            this.ToggleBus(channelId, "PGM");
        }

        public void ButtonPgmPress(ISurface sender, int channelId)
        {
            this.ToggleBus(channelId, "PGM");
        }

        public void ButtonPgmPress(ISurface sender, int channelId, bool forcedState)
        {
            this.SetBus(channelId, "PGM", forcedState);
        }

        public void ButtonSubPress(int channelId)
        {
            this.ToggleBus(channelId, "SUB");
        }

        public void ButtonSubPress(ISurface sender, int channelId)
        {
            this.ToggleBus(channelId, "SUB");
        }

        public void ButtonSubPress(ISurface sender, int channelId, bool forcedState)
        {
            this.SetBus(channelId, "SUB", forcedState);
        }

        public void ButtonAux1Press(int channelId)
        {
            this.ToggleBus(channelId, "AUX1");
        }

        public void ButtonAux2Press(int channelId)
        {
            this.ToggleBus(channelId, "AUX2");
        }

        /// <summary>
        /// busId must be a key of Mixer.Buses; SetBus ignores a null or unknown id.
        /// </summary>
        public void ButtonAuxPress(int channelId, string busId, bool forcedState)
        {
            this.SetBus(channelId, busId, forcedState);
        }

        /// <summary>
        /// The index is a fader channel id; the ChB flag it toggles decides which slot StepSource
        /// changes.
        /// </summary>
        public void ButtonChBPress(int index)
        {
            FaderChannel fc = this.GetChannel(index);
            if (fc != null)
                this.ButtonChBPress(index, !fc.ChB);
        }

        public void ButtonChBPress(int index, bool forcedState)
        {
            FaderChannel fc = this.GetChannel(index);
            if (fc != null)
                fc.ChB = forcedState;
        }

        /// <summary>
        /// Without a sender the Mixer stands as the originator of the change.
        /// </summary>
        public void FaderLevelChange(int channelId, double value)
        {
            this.FaderLevelChange(this.Mixer, channelId, value);
        }

        /// <summary>
        /// A fader moved on a surface: the channel takes the level and the other surfaces follow it
        /// </summary>
        public void FaderLevelChange(IGainChangerSurface sender, int channelId, double value)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc == null)
                return;

            // The new gain goes to the model first, then to the surfaces.
            fc.Gain = value;
            // This is the InvokeMethod overload without a target: sender, id and value are the
            // arguments, and surfaces without a SetFaderlevel method of that shape are skipped.
            SurfaceManager.Instance.InvokeMethod("SetFaderlevel", sender, channelId, value);
        }

        public void FaderTouched(int channelId, bool touch)
        {
        }

        /// <summary>
        /// F keys act on the channel's active source; a channel without one does nothing.
        /// </summary>
        public void ButtonFPress(ISurface sender, int chIndex, int buttonIndex)
        {
            FaderChannel fc = this.GetChannel(chIndex);
            if (fc != null && fc.ActiveSource != null)
                fc.ActiveSource.FPress(buttonIndex);
        }

        public void ButtonFRelease(int chIndex, int buttonIndex)
        {
            FaderChannel fc = this.GetChannel(chIndex);
            if (fc != null && fc.ActiveSource != null)
                fc.ActiveSource.FRelease(buttonIndex);
        }

        /// <summary>
        /// Opens the channel's EQ page on the menu display.
        /// </summary>
        public void ChannelEqButtonPress(int channelIndex)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateChannelEq(channelIndex);
        }

        #endregion

        #region channel knob

        public void KnobChannelGainLeft(int index)
        {
            this.StepSourceGain(index, -1);
        }

        public void KnobChannelGainRight(int index)
        {
            this.StepSourceGain(index, 1);
        }

        /// <summary>
        /// sourceSelction switches the knob between stepping through sources and stepping the
        /// active source's input gain.
        /// </summary>
        public void KnobChannelGainLeft(ISurface sender, int index, bool sourceSelction)
        {
            if (sourceSelction)
                this.StepSource(index, -1);
            else
                this.StepSourceGain(index, -1);
        }

        public void KnobChannelGainRight(ISurface sender, int index, bool sourceSelction)
        {
            if (sourceSelction)
                this.StepSource(index, 1);
            else
                this.StepSourceGain(index, 1);
        }

        /// <summary>
        /// Shows the active source's gain in a popup without changing it.
        /// </summary>
        public void KnobChannelGainPress(int chIndex)
        {
            FaderChannel fc = this.GetChannel(chIndex);
            if (fc != null && fc.ActiveSource != null && fc.ActiveSource.Gain != null)
                EnginePopup.ShowPopupWidget(fc.ActiveSource.DisplayName, fc.ActiveSource.Gain, null);
        }

        public void KnobChannelGainChange(int chIndex, double gain)
        {
            FaderChannel fc = this.GetChannel(chIndex);
            if (fc == null || fc.ActiveSource == null || fc.ActiveSource.Gain == null)
                return;

            RangeValue range = fc.ActiveSource.Gain;
            // Clamped to the range: with a range of -20 to 20, a request of 25 sets 20 and one of
            // -30 sets -20.
            fc.ActiveSource.GainValue = Math.Max(range.MinValue, Math.Min(range.MaxValue, gain));
        }

        #endregion

        #region menu navigation

        /// <summary>
        /// Each menu key is forwarded to the menu display only when one exists and input isn't
        /// blocked.
        /// </summary>
        public void ButtonMenuHomePress()
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateHome();
        }

        public void ButtonMenuLeftPress()
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateLeft();
        }

        public void ButtonMenuRightPress()
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateRight();
        }

        public void ButtonMenuEscPress()
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateBack();
        }

        public void KnobPress(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.KnobPress(index);
        }

        public void KnobLongPress(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.KnobLongPress(index);
        }

        public void KnobRelease(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.KnobRelease(index);
        }

        public void KnobLeft(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.KnobLeft(index);
        }

        public void KnobRight(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.KnobRight(index);
        }

        public void ButtonSetPress(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateChannelSet(index);
        }

        /// <summary>
        /// A long press on the EQ key opens the channel's compressor page.
        /// </summary>
        public void ButtonEqLongPress(int index)
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateChannelCompressor(index);
        }

        public void ButtonOutputPress()
        {
            if (this.Menu != null && !this.BlockInputCommands)
                this.Menu.NavigateOutput();
        }

        #endregion

        #region monitoring

        /// <summary>
        /// Control room input keys select by bus Guid or Name on whichever bus, speaker or
        /// headphones, is currently selected for the room.
        /// </summary>
        public void ButtonMonitoringCrmPgmPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "PGM");
        }

        public void ButtonMonitoringCrmSubPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "SUB");
        }

        public void ButtonMonitoringCrmAux1Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "AUX1");
        }

        public void ButtonMonitoringCrmAux2Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "AUX2");
        }

        public void ButtonMonitoringCrmExtPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "EXT");
        }

        public void ButtonMonitoringCrmExt1Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "EXT1");
        }

        public void ButtonMonitoringCrmExt2Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringControlRoom, "EXT2");
        }

        /// <summary>
        /// Switches the room's input keys between the speaker and headphone bus and relights its
        /// leds.
        /// </summary>
        public void ButtonMonitoringCrmSpkPress()
        {
            this.ToggleSpeakerSelected(this.Mixer.MonitoringControlRoom);
        }

        public void ButtonMonitoringStPgmPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "PGM");
        }

        public void ButtonMonitoringStSubPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "SUB");
        }

        public void ButtonMonitoringStAux1Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "AUX1");
        }

        public void ButtonMonitoringStAux2Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "AUX2");
        }

        public void ButtonMonitoringStExtPress()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "EXT");
        }

        public void ButtonMonitoringStExt1Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "EXT1");
        }

        public void ButtonMonitoringStExt2Press()
        {
            this.SelectMonitoringInput(this.Mixer.MonitoringStudio, "EXT2");
        }

        public void ButtonMonitoringStSpkPress()
        {
            this.ToggleSpeakerSelected(this.Mixer.MonitoringStudio);
        }

        /// <summary>
        /// Talkback keys are momentary: the press turns the key on, the release turns it off.
        /// </summary>
        public void ButtonMonitoringTbPress(int tbIndex)
        {
            this.SetTalkBack(tbIndex, true);
        }

        public void ButtonMonitoringTbRelease(int tbIndex)
        {
            this.SetTalkBack(tbIndex, false);
        }

        /// <summary>
        /// Knob turns step the room's headphone or speaker gain by one Gain.Step; a press cuts or
        /// mutes the bus, and the Set variants take an absolute knob position.
        /// </summary>
        public void KnobMonitoringCrmHdpGainLeft()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringControlRoom.HeadPhones, -1);
        }

        public void KnobMonitoringCrmHdpGainRight()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringControlRoom.HeadPhones, 1);
        }

        public void KnobMonitoringCrmHdpGainPress(bool longPress)
        {
            this.CutMonitoring(this.Mixer.MonitoringControlRoom, this.Mixer.MonitoringControlRoom.HeadPhones, longPress);
        }

        public void KnobMonitoringCrmHdpGainSet(int value)
        {
            this.SetMonitoringGain(this.Mixer.MonitoringControlRoom.HeadPhones, value);
        }

        public void KnobMonitoringCrmSpkGainLeft()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringControlRoom.Speaker, -1);
        }

        public void KnobMonitoringCrmSpkGainRight()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringControlRoom.Speaker, 1);
        }

        public void KnobMonitoringCrmSpkGainPress(bool longPress)
        {
            this.CutMonitoring(this.Mixer.MonitoringControlRoom, this.Mixer.MonitoringControlRoom.Speaker, longPress);
        }

        public void KnobMonitoringCrmSpkGainSet(int value)
        {
            this.SetMonitoringGain(this.Mixer.MonitoringControlRoom.Speaker, value);
        }

        public void KnobMonitoringStHdpGainLeft()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringStudio.HeadPhones, -1);
        }

        public void KnobMonitoringStHdpGainRight()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringStudio.HeadPhones, 1);
        }

        public void KnobMonitoringStHdpGainPress(bool longPress)
        {
            this.CutMonitoring(this.Mixer.MonitoringStudio, this.Mixer.MonitoringStudio.HeadPhones, longPress);
        }

        public void KnobMonitoringStHdpGainSet(int value)
        {
            this.SetMonitoringGain(this.Mixer.MonitoringStudio.HeadPhones, value);
        }

        public void KnobMonitoringStSpkGainLeft()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringStudio.Speaker, -1);
        }

        public void KnobMonitoringStSpkGainRight()
        {
            this.StepMonitoringGain(this.Mixer.MonitoringStudio.Speaker, 1);
        }

        public void KnobMonitoringStSpkGainPress(bool longPress)
        {
            this.CutMonitoring(this.Mixer.MonitoringStudio, this.Mixer.MonitoringStudio.Speaker, longPress);
        }

        public void KnobMonitoringStSpkGainSet(int value)
        {
            this.SetMonitoringGain(this.Mixer.MonitoringStudio.Speaker, value);
        }

        /// <summary>
        /// Cycle the multifunction VU meter through the control room selection and the mix buses
        /// </summary>
        public void MultifunctionVuMeterButtonPress()
        {
            if (this.BlockInputCommands)
                return;

            // The leading null entry stands for the control room selection; the PFL bus is left
            // out of the cycle.
            List<IVuMeteredMixerEntity> entities = new List<IVuMeteredMixerEntity>() { null };
            entities.AddRange(this.Mixer.Buses.Values.Where(b => b.Guid != this.Mixer.BusPflGuid));

            // Cycles through the list: with null, A and B and B current, index 2 gives (2+1)%3 =
            // 0, back to null; an entity not in the list gives index -1 and so also null.
            int index = entities.IndexOf(this.Mixer.MultiFunctionVuMeterEntity);
            this.Mixer.MultiFunctionVuMeterEntity = entities[(index + 1) % entities.Count];
        }

        #endregion

        #region snapshots, smart keys, telephone, bluetooth

        /// <summary>
        /// A long press stores the current channels in the snapshot of the button
        /// </summary>
        public void SnapshotButtonPress(int snapshotIndex, bool longPress)
        {
            // Only long presses act on press; short presses are handled on release.
            if (this.BlockInputCommands || !longPress)
                return;

            // Recorded before saving, so the matching release returns early.
            this.snapshotSavedByLongPress = snapshotIndex;
            this.SaveSnapshotOfButton(snapshotIndex);
        }

        /// <summary>
        /// A short press loads the snapshot of the button; a long one (not yet handled on press) stores it
        /// </summary>
        public void SnapshotButtonRelease(int snapshotIndex, bool releaseLong)
        {
            // The marker is cleared on every release, whether or not this button saved.
            bool saved = this.snapshotSavedByLongPress == snapshotIndex;
            this.snapshotSavedByLongPress = -1;
            if (this.BlockInputCommands || saved)
                return;

            // A surface that reports the long press only on release saves here instead.
            if (releaseLong)
            {
                this.SaveSnapshotOfButton(snapshotIndex);
                return;
            }

            // The button number is cast to SnapShotButton; a negative result means no snapshot
            // holds this button.
            int index = this.Mixer.Snapshots.GetSnapshotIndexFromButton((SnapShotButton)snapshotIndex);
            if (index < 0)
            {
                EngineLogger.ShowMessageAndAddLog(MessageBoxType.WARNING, "Snapshot is empty");
                return;
            }

            // Loads with the Mixer as the gain changer and without forceAll.
            this.SnapshotLoad(index, false, this.Mixer);
        }

        public void SnapshotLoad(int index, bool forceAll, IGainChangerSurface sender)
        {
            this.Mixer.LoadSnapshotFaderChannels(index, forceAll, sender);
        }

        public void SmartKeyPress(int keyIndex)
        {
            // The key index goes to the macro lookup as its decimal text: key 3 becomes "3".
            if (!this.BlockInputCommands)
                this.Mixer.SmartKeyController.ExecuteKeyMacro(keyIndex.ToString());
        }

        /// <summary>
        /// Both Bluetooth keys are dropped while input is blocked or when the mixer has no
        /// Bluetooth source.
        /// </summary>
        public void BluetoothPress()
        {
            if (!this.BlockInputCommands && this.Mixer.SourceBluetooth != null)
                this.Mixer.SourceBluetooth.BtPress();
        }

        public void BluetoothLongPress()
        {
            if (!this.BlockInputCommands && this.Mixer.SourceBluetooth != null)
                this.Mixer.SourceBluetooth.BtLongPress();
        }

        public void TelephonePress()
        {
            SourceTelephone phone = this.Mixer.SourceTelephone;
            // Needs unblocked input, a telephone source and a running engine.
            if (this.BlockInputCommands || phone == null || AbstractEngine.Instance == null)
                return;

            // Toggles the hook: the engine is asked for the inverse of the current Hook state.
            AbstractEngine.Instance.SetTelephone(TelephoneCommand.hook, phone, !phone.Hook);
        }

        #endregion

        #region audio matrix

        /// <summary>
        /// Send the whole audio matrix again
        /// </summary>
        public void SetAudioMatrixCross()
        {
            // Needs a running engine; each source and output pair is re-sent with the value the
            // engine reports for it, so 8 sources and 4 outputs make 32 calls.
            if (AbstractEngine.Instance == null)
                return;

            foreach (Source source in this.Mixer.Sources)
            {
                foreach (Output output in this.Mixer.Outputs)
                    AbstractEngine.Instance.SetAudioMatrixCross(source, output, AbstractEngine.Instance.GetAudioMatrixCross(source, output));
            }
        }

        public void SetAudioMatrixCross(string source, string output, double value)
        {
            // Source and output are found by Guid; an unknown one or a missing engine leaves the
            // matrix untouched.
            Source s = this.Mixer.Sources.FirstOrDefault(x => x.Guid == source);
            Output o = this.Mixer.Outputs.FirstOrDefault(x => x.Guid == output);
            if (s != null && o != null && AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetAudioMatrixCross(s, o, value);
        }

        public double GetAudioMatrixCross(string source, string output)
        {
            Source s = this.Mixer.Sources.FirstOrDefault(x => x.Guid == source);
            Output o = this.Mixer.Outputs.FirstOrDefault(x => x.Guid == output);
            // Unknown pairs, or no engine, read as muted.
            if (s == null || o == null || AbstractEngine.Instance == null)
                return EngineHelper.MutedBLevel;

            return AbstractEngine.Instance.GetAudioMatrixCross(s, o);
        }

        #endregion

        #region edit pages, sources and outputs

        public void EqEnablePress(EqSettings eq)
        {
            if (eq != null)
                eq.Enable = !eq.Enable;
        }

        public void EqCutEnablePress(EqCutSettings cutSettings)
        {
            // Any mode other than off turns the cut off; off turns it always on.
            if (cutSettings != null)
                cutSettings.EnableMode = cutSettings.EnableMode == EqCutEnableMode.off ? EqCutEnableMode.always_on : EqCutEnableMode.off;
        }

        public void CompressorEnablePress(CompressorSettings comp)
        {
            if (comp != null)
                comp.Enable = !comp.Enable;
        }

        public void WebStreamingStartPress(WebStreaming settings)
        {
        }

        public void InOutStreamingStartPress(InOutStreaming settings)
        {
        }

        public void ChannelSourceAChanged(int channelID, Source source)
        {
            // Goes through GetChannel, so a blocked or unknown channel keeps its source.
            FaderChannel fc = this.GetChannel(channelID);
            if (fc != null)
                fc.SelectedSourceASet(source, false);
        }

        public void BusOutputChanged(string busID, Output output)
        {
            // The bus is looked up by Guid first among the mixer's buses, then among the buses
            // offered for single selection.
            IBusInputEntity bus = this.Mixer.Buses.Values.FirstOrDefault(b => b.Guid == busID) as IBusInputEntity
                ?? this.Mixer.AvailableBusesSingleSelection.FirstOrDefault(b => b.Guid == busID);
            if (bus != null && output != null && AbstractEngine.Instance != null)
                AbstractEngine.Instance.SetBusOutput(bus, output);
        }

        #endregion

        #region triple encoder and jingle machine (no engine of these products is built here)

        public void EncoderAChange(int channelId, double value)
        {
        }

        public void EncoderBChange(int channelId, double value)
        {
        }

        public void EncoderCChange(int channelId, double value)
        {
        }

        public void ButtonUpPress()
        {
        }

        public void ButtonDownPress()
        {
        }

        public void ButtonLeftPress()
        {
        }

        public void ButtonRightPress()
        {
        }

        public void ButtonDevicePress()
        {
        }

        public void ButtonMutePress()
        {
        }

        public void ButtonSoloPress()
        {
        }

        public void ButtonRecordPress()
        {
        }

        public void JingleSelected(int index, string path)
        {
        }

        public void JinglePlayPress(int index)
        {
        }

        public void JinglePlayModeChange(JingleMachinePlayMode mode)
        {
        }

        #endregion

        #region remote surface clients

        /// <summary>
        /// A remote surface connects with the token of its web API session (a client slot index)
        /// </summary>
        public void RemoteSurfaceClientConnecting(EndPoint ep, int index, CancelEventArgs e)
        {
            // Only slot indexes 1 to MaxConnections-1 are accepted; 0, negatives and larger ones
            // cancel the connection.
            if (index <= 0 || index >= WebSocketConnection.MaxConnections)
            {
                e.Cancel = true;
                return;
            }

            // Connect, activity and disconnect all lock the client list itself, so their changes
            // to it don't interleave.
            lock (this.Mixer.SystemState.RemoteSurfaceClients)
            {
                List<WebSocketConnection> clients = this.Mixer.SystemState.RemoteSurfaceClients;
                // A reconnect on the same index replaces the old entry, leaving at most one entry
                // per index.
                clients.RemoveAll(c => c.Index == index);
                // The address is the IP of an IPEndPoint, otherwise the endpoint's text; the
                // connect time is kept as a UTC OLE Automation date, the same form
                // RemoteSurfaceClientActivity updates.
                clients.Add(new WebSocketConnection()
                {
                    Index = index,
                    IpAddress = (ep as IPEndPoint) != null ? (ep as IPEndPoint).Address.ToString() : ep.ToString(),
                    LastReceivedPacketDate = DateTime.UtcNow.ToOADate()
                });
            }
        }

        public void RemoteSurfaceClientDisconnect(EndPoint ep, int index)
        {
            // Entries are matched by index only; an index not in the list changes nothing.
            lock (this.Mixer.SystemState.RemoteSurfaceClients)
                this.Mixer.SystemState.RemoteSurfaceClients.RemoveAll(c => c.Index == index);
        }

        /// <summary>
        /// A packet from a remote surface: refused once its client was removed from the list
        /// </summary>
        public void RemoteSurfaceClientActivity(EndPoint ep, int index, CancelEventArgs e)
        {
            lock (this.Mixer.SystemState.RemoteSurfaceClients)
            {
                // An index missing from the list cancels the packet, so a client dropped by a
                // remove request is refused on its next packet; a known client gets its
                // last-packet time updated.
                WebSocketConnection client = this.Mixer.SystemState.RemoteSurfaceClients.FirstOrDefault(c => c.Index == index);
                if (client == null)
                    e.Cancel = true;
                else
                    client.LastReceivedPacketDate = DateTime.UtcNow.ToOADate();
            }
        }

        private void SystemState_RemoteSurfaceClientRemoveRequest(int index)
        {
            // The remove request carries only an index, so null stands for the endpoint.
            this.RemoteSurfaceClientDisconnect(null, index);
        }

        #endregion

        #region IEngineObserver

        public void VUmeterLevelChangePostGain(IVuMeteredMixerEntity entity, double valueL, double valueR)
        {
            // This and VUmeterLevelChange both write the post-gain meter, and only the latter can
            // force a refresh; a null entity is dropped in SetLevels.
            SetLevels(entity != null ? entity.VuMeterPostGain : null, valueL, valueR, false);
        }

        public void VUmeterLevelChange(IVuMeteredMixerEntity entity, double valueL, double valueR, bool forceRefresh)
        {
            SetLevels(entity != null ? entity.VuMeterPostGain : null, valueL, valueR, forceRefresh);
        }

        public void VUmeterLevelChangePreGain(IVuMeteredMixerEntity entity, double valueL, double valueR)
        {
            // Pre-gain levels go to the entity's separate pre-gain meter.
            SetLevels(entity != null ? entity.VuMeterPreGain : null, valueL, valueR, false);
        }

        public void StreamingWebStatusUpdate(IWebStreamableMixerEntity entity, StreamingStatus status)
        {
        }

        public void StreamingInOutStatusUpdate(IInOutStreamableMixerEntity entity, StreamingStatus status)
        {
        }

        public void SourcesListUpdate(List<Source> sources)
        {
            this.Mixer.UpdateSources(sources);
        }

        public void OutputsListUpdate(List<Output> outputs)
        {
            this.Mixer.UpdateOutputs(outputs);
        }

        public void GPIStatusUpdate(List<bool> statusList)
        {
            // GPI states are dropped when the mixer has no GPIO controller.
            if (this.Mixer.GPIOController != null)
                this.Mixer.GPIOController.GPIStatusUpdate(statusList);
        }

        public void VoltageStatusUpdate(VoltageStatus voltageStatus)
        {
            // A null status is ignored.
            if (voltageStatus != null)
                this.Mixer.VoltageStatus.UpdateVoltage(voltageStatus);
        }

        #endregion

        #region helpers

        private FaderChannel GetChannel(int channelId)
        {
            // This single check gates the channel commands: the result is null while input is
            // blocked or when the id isn't a fader channel, so callers only test for null.
            if (this.BlockInputCommands)
                return null;

            FaderChannel fc;
            return this.Mixer.FaderChannels.TryGetValue(channelId, out fc) ? fc : null;
        }

        private void ToggleBus(int channelId, string busId)
        {
            FaderChannel fc = this.GetChannel(channelId);
            // Reads the current membership and sets the inverse through SetBus, which looks the
            // channel up again.
            if (fc != null)
                this.SetBus(channelId, busId, !fc.IsBusEnable(busId));
        }

        private void SetBus(int channelId, string busId, bool enable)
        {
            FaderChannel fc = this.GetChannel(channelId);
            Bus bus;
            // Needs the channel, a non-null bus id and a bus of that id in Mixer.Buses; otherwise
            // nothing changes.
            if (fc != null && busId != null && this.Mixer.Buses.TryGetValue(busId, out bus))
                fc.SetBusEnable(bus, enable);
        }

        private void StepSourceGain(int channelId, int direction)
        {
            FaderChannel fc = this.GetChannel(channelId);
            if (fc == null || fc.ActiveSource == null || fc.ActiveSource.Gain == null)
                return;

            RangeValue range = fc.ActiveSource.Gain;
            // A step of zero or less falls back to 1.
            double step = range.Step > 0 ? range.Step : 1;
            // Steps from SavedValue and clamps: SavedValue 3, Step 0.5 and direction -1 give 2.5,
            // and at MinValue a further left step stays at MinValue. The popup then shows the
            // result.
            fc.ActiveSource.GainValue = Math.Max(range.MinValue, Math.Min(range.MaxValue, range.SavedValue + direction * step));
            EnginePopup.ShowPopupWidget(fc.ActiveSource.DisplayName, fc.ActiveSource.Gain, null);
        }

        /// <summary>
        /// Select the next or previous enabled source on the active slot of a channel
        /// </summary>
        private void StepSource(int channelId, int direction)
        {
            FaderChannel fc = this.GetChannel(channelId);
            // Changing the source needs the channel's assign permission.
            if (fc == null || !fc.CheckSourceAssignPermission())
                return;

            // Only enabled sources take part, in Mixer.Sources order.
            List<Source> sources = this.Mixer.Sources.Where(s => s.Enabled).ToList();
            if (sources.Count == 0)
                return;

            int index = sources.IndexOf(fc.ActiveSource);
            // Adding Count keeps the value non-negative before the modulo: with 3 sources, left
            // from index 0 gives (0-1+3)%3 = 2 and right from 2 gives 0. An active source not in
            // the list has index -1, so right picks the first source.
            Source next = sources[(index + direction + sources.Count) % sources.Count];
            // With channel B active the new source goes to slot B, otherwise to slot A.
            if (fc.ChB)
                fc.SelectedSourceBSet(next, false);
            else
                fc.SelectedSourceASet(next, false);
        }

        private BusMonitoring GetSelectionTarget(MonitoringController room)
        {
            // The speaker bus is used while it is selected or when the room has no headphone bus.
            return this.speakerSelected[room] || room.HeadPhones == null ? room.Speaker : room.HeadPhones;
        }

        private void SelectMonitoringInput(MonitoringController room, string inputName)
        {
            BusMonitoring bus = this.GetSelectionTarget(room);
            if (this.BlockInputCommands || bus == null)
                return;

            // The input may match by Guid or by Name, such as "PGM"; no match leaves the selection
            // as it is.
            IBusInputEntity input = bus.SelectableSources.FirstOrDefault(s => s.Guid == inputName || s.Name == inputName);
            if (input == null)
                return;

            bus.DefaultSource = input;
            // A null surface relights the leds on every registered surface.
            this.RefreshMonitoringLeds(null, room);
        }

        private void ToggleSpeakerSelected(MonitoringController room)
        {
            if (this.BlockInputCommands)
                return;

            this.speakerSelected[room] = !this.speakerSelected[room];
            this.RefreshMonitoringLeds(null, room);
        }

        private void StepMonitoringGain(BusMonitoring bus, int direction)
        {
            if (this.BlockInputCommands || bus == null || bus.Gain == null)
                return;

            // Adds or subtracts one Gain.Step from the current value and clamps to the gain range.
            bus.GainValue = Math.Max(bus.Gain.MinValue, Math.Min(bus.Gain.MaxValue, bus.GainValue + direction * bus.Gain.Step));
        }

        /// <summary>
        /// Set a monitoring volume from a knob position (0..99, 80 = 0 dB)
        /// </summary>
        private void SetMonitoringGain(BusMonitoring bus, int value)
        {
            if (this.BlockInputCommands || bus == null || bus.Gain == null)
                return;

            // Position 80 maps to 0, 90 to +10 and 20 to -60, each then clamped to the bus range.
            bus.GainValue = Math.Max(bus.Gain.MinValue, Math.Min(bus.Gain.MaxValue, value - 80.0));
        }

        /// <summary>
        /// A knob press cuts (attenuates) the bus, a long press mutes it
        /// </summary>
        private void CutMonitoring(MonitoringController room, BusMonitoring bus, bool longPress)
        {
            if (this.BlockInputCommands || bus == null)
                return;

            if (longPress)
                bus.Mute = !bus.Mute;
            else
                bus.Cut = !bus.Cut;

            // Leds follow on all surfaces, since the speaker led shows cut and mute.
            this.RefreshMonitoringLeds(null, room);
        }

        private void SetTalkBack(int tbIndex, bool on)
        {
            // tbIndex is 1-based; values outside 1 to 4 are ignored.
            if (this.BlockInputCommands || tbIndex < 1 || tbIndex > this.talkBackButtons.Count)
                return;

            this.talkBackButtons[tbIndex - 1] = on;
            // The mixer gets a copy, so later key changes don't alter the list it was handed.
            this.Mixer.SetMonitoringTB_SurfaceCommand(this.talkBackButtons.ToList());
        }

        /// <summary>
        /// Leds of a room's monitoring buttons: the selection of the bus they act on, and the speaker key
        /// </summary>
        private void RefreshMonitoringLeds(ISurface surface, MonitoringController room)
        {
            BusMonitoring bus = this.GetSelectionTarget(room);
            if (bus == null)
                return;

            // Any room other than the studio controller is labelled as control room.
            string id = room == this.Mixer.MonitoringStudio ? MonitoringIdStudio : MonitoringIdControlRoom;
            foreach (IBusInputEntity input in bus.SelectableSources)
            {
                // Only the input equal to the bus's DefaultSource is sent as on; every other
                // selectable input is sent as off.
                ButtonLedState state = input == bus.DefaultSource ? ButtonLedState.on : ButtonLedState.off;
                SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringBusLed", bus, id, input, state);
            }

            // The speaker led carries cut, mute and whether the speaker is the selected bus.
            SurfaceManager.Instance.InvokeMethod(surface, "SetMonitoringSpkLed", bus, id, bus.Cut, bus.Mute, this.speakerSelected[room]);
        }

        private void SaveSnapshotOfButton(int button)
        {
            // Saves into the snapshot already assigned to this button; with none, the button
            // number itself is the index. Button 3 assigned to snapshot 7 saves 7, an unassigned
            // button 3 saves 3.
            int index = this.Mixer.Snapshots.FaderChannelSnapShots
                .Where(kv => kv.Value.SnapShotButton == (SnapShotButton)button).Select(kv => kv.Key).DefaultIfEmpty(button).First();

            this.Mixer.SaveSnapshotFaderChannels(index);
        }

        private static void SetLevels(VuMeter meter, double valueL, double valueR, bool forceRefresh)
        {
            if (meter == null)
                return;

            meter.LevelL = valueL;
            meter.LevelR = valueR;
            // Both sides are written before the refresh, which gets forceRefresh as given.
            meter.Refresh(forceRefresh);
        }

        /// <summary>
        /// Fader levels set by the model (snapshot load) go to the channel and move the faders of the surfaces
        /// </summary>
        private void Mixer_MixerFaderGainChange(IGainChangerSurface sender, int id, double gain)
        {
            // Same path as a surface fader move but not gated by BlockInputCommands, so a snapshot
            // load still moves the channel and faders while input is blocked.
            FaderChannel fc;
            if (!this.Mixer.FaderChannels.TryGetValue(id, out fc))
                return;

            fc.Gain = gain;
            // The mixer's sender goes along unchanged as the first argument of each surface's
            // SetFaderlevel.
            SurfaceManager.Instance.InvokeMethod("SetFaderlevel", sender, id, gain);
        }

        #endregion
    }
}
