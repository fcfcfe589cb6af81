/*
 * Adapts a MIDI Mix controller to the engine's surface interfaces with eight channel strips. Calls
 * go in this order: construct with the device descriptor, call Initialize to store the observer,
 * then call InitializeMidi to open the device and subscribe to its events. Incoming fader, encoder
 * and button events are mapped from surface channel ids to engine ids and forwarded to the
 * observer. LED setters go the other way: engine ids are mapped to surface ids, and engine
 * channels outside this surface are ignored. The event handlers use the observer without checking
 * it, so Initialize must receive an ITripleEncoderSurfaceObserver before any event arrives.
 */
using System;
using MidiDevices.Devices.AkaiMidiMix;
using MidiDevices.InterfaceWrapper;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins.Surface.Attributes;
using OxygenEngine.Plugins.Surface.Interfaces;

namespace OxygenEngine.Plugins.Surface.Midi
{
    /// <summary>
    /// MidiSurfaceFactory picks this class when a device name contains this text.
    /// </summary>
    [SurfaceDeviceName("MIDI Mix")]
    public class MidiMixSurface : AbstractExternalSurface, IGainChangerSurface, IMidiSurface, IExternalSurface
    {
        private ITripleEncoderSurfaceObserver observer;
        private MidiMixDevice device;
        private MidiDevices.InterfaceWrapper.MidiDeviceData deviceData;

        public MidiMixSurface(MidiDevices.InterfaceWrapper.MidiDeviceData devData)
        {
            this.surfaceChannelCount = 8;
            this.deviceData = devData;

        }

        public void Initialize(ISurfaceObserver observer)
        {
            // The as cast leaves the field null if the observer does not implement the
            // triple-encoder interface.
            this.observer = observer as ITripleEncoderSurfaceObserver;
        }

        public void InitializeMidi(string deviceName, IMidiInterface midiInterface)
        {
            // If the device cannot be opened, the error is rethrown as a new Exception carrying
            // only the original message with a class prefix, and no events are subscribed.
            try
            {
                this.device = new MidiMixDevice(midiInterface, deviceName);
            }
            catch (Exception ex)
            {
                throw new Exception("MidiMixSurface " + ex.Message);
            }

            // The handlers are attached only after the device exists, so no events reach the
            // observer before InitializeMidi succeeds.
            this.device.ButtonMutePressed += Device_ButtonMutePressed;
            this.device.ButtonRecPressed += Device_ButtonRecPressed;
            this.device.EncAChange += Device_EncAChange;
            this.device.EncBChange += Device_EncBChange;
            this.device.EncCChange += Device_EncCChange;
            this.device.FaderChange += Device_FaderChange;

        }

        /// <summary>
        /// The engine's on-start state is shown on the Mute button LED. Any state other than off
        /// lights it red.
        /// </summary>
        public void SetOnStartButtonLed(int channelIndex, System.Drawing.Color color, ButtonLedState value)
        {
            // channelIndex is replaced by the surface channel id. The call returns early when the
            // engine channel does not map to this surface.
            if (!this.TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex)) return;

            if (this.device == null) return;

            MidiMixButtonLed buttonState = MidiMixButtonLed.Red;
            if (value == ButtonLedState.off)
                buttonState = MidiMixButtonLed.off;
            this.device.SetMuteButtonLed(channelIndex, buttonState);
        }

        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {

        }

        /// <summary>
        /// PFL state is shown on the Rec button LED: off clears it, and any other state lights it
        /// red.
        /// </summary>
        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if (!this.TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex)) return;
            if (this.device == null) return;

            MidiMixButtonLed buttonState = MidiMixButtonLed.Red;
            if (value == FaderChannelState.off)
                buttonState = MidiMixButtonLed.off;
            this.device.SetRecButtonLed(channelIndex, buttonState);
        }


        /// <summary>
        /// Turns off both button LEDs of one surface channel. It expects InitializeMidi to have
        /// created the device.
        /// </summary>
        protected override void ResetChannel(int surfaceChannelId)
        {
            this.device.SetMuteButtonLed(surfaceChannelId, MidiMixButtonLed.off);
            this.device.SetRecButtonLed(surfaceChannelId, MidiMixButtonLed.off);
        }

        public override void ResetTimes()
        {
        }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {

        }

        public void SetFaderLedColor(int channelIndex, System.Drawing.Color color)
        {

        }

        public override void Dispose()
        {
            if (this.device != null)
            this.device.Dispose();
        }

        /// <summary>
        /// Returns the descriptor passed to the constructor.
        /// </summary>
        public MidiDeviceData DeviceData
        {
            get
            {
                return this.deviceData;
            }
        }

        /// <summary>
        /// Converts the raw MIDI fader value to a dB gain before passing it to the observer.
        /// </summary>
        private void Device_FaderChange(MidiMixControl control, int channelId, int value)
        {
            ((IBasicSurfaceObserver)(this.observer)).FaderLevelChange(this.GetEngineChannelIdFromSurfaceId(channelId), EngineHelper.GetGaindBFromFaderMidiValue(value));
        }

        private void Device_EncAChange(MidiMixControl control, int channelId, int value)
        {
            this.observer.EncoderAChange(this.GetEngineChannelIdFromSurfaceId(channelId), value);
        }

        private void Device_EncBChange(MidiMixControl control, int channelId, int value)
        {
            this.observer.EncoderBChange(this.GetEngineChannelIdFromSurfaceId(channelId), value);
        }

        private void Device_EncCChange(MidiMixControl control, int channelId, int value)
        {
            this.observer.EncoderCChange(this.GetEngineChannelIdFromSurfaceId(channelId), value);
        }

        /// <summary>
        /// A Rec press is reported as a PFL press, and a Mute press is reported as an on-start
        /// press.
        /// </summary>
        private void Device_ButtonRecPressed(MidiMixButton button, int channelId, int value)
        {
            ((IBasicSurfaceObserver)this.observer).ButtonPflPress(this.GetEngineChannelIdFromSurfaceId(channelId));
        }

        private void Device_ButtonMutePressed(MidiMixButton button, int channelId, int value)
        {
            ((IBasicSurfaceObserver)this.observer).ButtonOnStartPress(this.GetEngineChannelIdFromSurfaceId(channelId));
        }
    }
}
