/*
 * Implements many surface observer interfaces on one class so that control-surface input reaches
 * the application's Manager. Each handled event first returns if BlockInputCommands is set or the
 * manager is null, then calls one Manager method with the channel or key index. Events this
 * application does not use have empty bodies. Overloads that take a sender forward to their
 * simpler forms. Setting BlockInputCommands drops all forwarded input until it is cleared again.
 */
using System;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Interfaces.Channel;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Interfaces.TriplePlugin;
using OxygenEngine.Services.Remote;
using OxygenRemoterCore.Controls.Buttons;
using OxygenRemoterCore.Presentation;
using MidiDevices.InterfaceWrapper;

namespace OxygenRemoter
{
    public class RemoterSurfaceObserver : IBusSelectSurfaceObserver, IBasicSurfaceObserver, ISurfaceObserver, IDisposable,
        IKnobChannelSurfaceObserver, IEqChannelSurfaceObserver, IChBSurfaceObserver, ITouchFadersSurfaceObserver,
        IMultifunctionVuMeterSurfaceObserver, IF1SurfaceObserver, ITelBtSurfaceObserver, ISmartKeySurfaceObserver,
        ITripleEncoderSurfaceObserver
    {
        /// <summary>
        /// Remoter application
        /// </summary>
        private Manager manager;

        /// <summary>
        /// The manager may be null, in which case every forwarding method does nothing rather than
        /// throw.
        /// </summary>
        public RemoterSurfaceObserver(Manager manager)
        {
            this.manager = manager;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// The block flag is tested before the manager, so blocked input is discarded whether or
        /// not a manager is present.
        /// </summary>
        public void ButtonAux1Press(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.Aux1Pressed(channelId);
        }

        public void ButtonAux2Press(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.Aux2Pressed(channelId);
        }

        public void ButtonOnStartPress(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.OnStartPressed(channelId);
        }

        /// <summary>
        /// Makes the same Manager call as the one-argument form, passing only the channel.
        /// </summary>
        public void ButtonOnStartPress(int channelId, bool forcedState)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.OnStartPressed(channelId);
        }

        public void ButtonPflPress(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.PFLPressed(channelId);
        }

        public void ButtonPflPress(int channelId, bool forcedState)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.PFLPressed(channelId);
        }

        public void ButtonPgmPress(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.PgmPressed(channelId);
        }

        /// <summary>
        /// The sender is ignored. Delegating keeps the block and null checks in the single-argument
        /// method.
        /// </summary>
        public void ButtonPgmPress(ISurface sender, int channelId)
        {
            this.ButtonPgmPress(channelId);
        }

        public void ButtonSubPress(int channelId)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.SubPressed(channelId);
        }

        public void ButtonSubPress(ISurface sender, int channelId) => this.ButtonSubPress(channelId);

        /// <summary>
        /// The level is passed on unchanged, with no scaling or clamping here.
        /// </summary>
        public void FaderLevelChange(int channelId, double value)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.FaderLevelChanged(channelId, value);
        }

        public void FaderLevelChange(IGainChangerSurface sender, int channelId, double value)
        {
            this.FaderLevelChange(channelId, value);
        }

        public void ResetFaderCache()
        {
        }

        public void SetTestPacket(TestModeConfigurationChange config)
        {
        }

        public void ChannelEqButtonPress(int channelIndex)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.EqPressed(channelIndex);
        }

        public void ButtonChBPress(int index)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.ChBPressed(index);
        }

        public void FaderTouched(int channelId, bool touch)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.FaderTouched(channelId, touch);
        }

        public void MultifunctionVuMeterButtonPress()
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.MultiMeterPressed();
        }

        /// <summary>
        /// Only index reaches the Manager; buttonIndex is not passed on. Every button on a given
        /// index therefore produces the same F1Pressed call, and ButtonFRelease below behaves the
        /// same way.
        /// </summary>
        public void ButtonFPress(ISurface sender, int index, int buttonIndex)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.F1Pressed(index);
        }

        public void ButtonFRelease(int index, int buttonIndex)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.F1Released(index);
        }

        public void BluetoothPress()
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.BluetoothPressed();
        }

        public void BluetoothLongPress()
        {
        }

        public void TelephonePress()
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.TelephonePressed();
        }

        public void SmartKeyPress(int keyIndex)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.KeyboardButtonPressed(keyIndex);
        }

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

        /// <summary>
        /// An auto-property that defaults to false, so input flows from construction until it is
        /// set. Only the forwarding methods check it.
        /// </summary>
        public bool BlockInputCommands { get; set; }

        public void KnobChannelGainLeft(int index)
        {
        }

        public void KnobChannelGainRight(int index)
        {
        }

        public void KnobChannelGainPress(int chIndex)
        {
        }

        public void KnobChannelGainLeft(ISurface surface, int index, bool sourceSelction)
        {
        }

        public void KnobChannelGainRight(ISurface surface, int index, bool sourceSelction)
        {
        }

        /// <summary>
        /// Of the knob events, only the gain change is forwarded; the left, right and press events
        /// have empty bodies.
        /// </summary>
        public void KnobChannelGainChange(int chIndex, double gain)
        {
            if (BlockInputCommands) return;
            if (manager == null) return;
            manager.GainValueChanged(chIndex, gain);
        }

        /// <summary>
        /// Always reports running as false and a zero TimeSpan, whatever st_crValue is.
        /// </summary>
        public void GetOnAirTimeSpan(StudioControlRoomValue st_crValue, out Boolean running, out TimeSpan retTs)
        {
            running = false;
            retTs = new TimeSpan();
        }

    }
}
