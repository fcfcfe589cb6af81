/*
 * Connects a Launch Control XL MIDI controller to the engine in both directions. InitializeMidi
 * builds the device, hooks its events, resets it and selects template 0. Initialize stores the
 * observer, and both must run before input arrives because the handlers call the observer
 * directly. Incoming events are mapped from surface ids to engine channel ids by base-class
 * helpers and passed on as dB fader gains, encoder values, and arrow and effect-button presses.
 * Outgoing LED calls map engine ids back to 1-based surface ids, drop unmapped or out-of-range
 * channels, and set button brightness or encoder colour.
 */
using System;
using System.Drawing;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Attributes;
using MidiDevices.Devices.LaunchControl;
using MidiDevices.InterfaceWrapper;

namespace OxygenEngine.Plugins.Surface
{
    [SurfaceDeviceName("Launch Control XL")]
    public class LaunchControlXLSurface : AbstractExternalSurface, ITripleEncoderSurface, 
        IBasicSurface, IInputSurface, ISurface, IDisposable, IGainChangerSurface, IBusSelectSurface,
        IMidiSurface, IExternalSurface
    {
        #region Private

        /// <summary>
        /// Set by Initialize through an as-cast, so it is null when the supplied observer does not
        /// implement ITripleEncoderSurfaceObserver; every event handler calls through it.
        /// </summary>
        private ITripleEncoderSurfaceObserver observer;
        #endregion

        /// <summary>Surface Specific, API use.</summary>
        private LaunchControlXLDevice device;
        private readonly MidiDeviceData deviceData;

        /// <summary>
        /// Fixes the base class's surfaceChannelCount at eight channel strips; the device itself is
        /// created later in InitializeMidi.
        /// </summary>
        public LaunchControlXLSurface(MidiDeviceData devData)
        {
            this.surfaceChannelCount = 8;
            this.deviceData = devData;
        }

        public void InitializeMidi(
            string deviceName,
            IMidiInterface midiInterface)
        {
            // A construction failure is rethrown as a plain Exception whose message is prefixed
            // with the device class name.
            try {
                device = new LaunchControlXLDevice(midiInterface, deviceName);
            }
            catch (Exception e) {
                throw new Exception("LaunchControlXLDevice " + e.Message);
            }

            device.ButtonPressed += Device_ButtonPressed;
            device.ControlChanged += Device_ControlChanged;

            device.DoubleBuffered = true;

            // Reset and template 0 are applied at every initialisation, giving the surface a fixed
            // starting layout.
            device.Reset();
            device.SetTemplate(0, true);
        }

        public void Initialize(ISurfaceObserver observer)
        {
            this.observer = observer as ITripleEncoderSurfaceObserver;
        }

        /// <summary>
        /// Maps e.ID through the surface-to-engine lookup before switching, but the Up and Left
        /// cases test the raw e.ID instead. Fader values arrive as MIDI and EngineHelper turns them
        /// into dB; the three rotary rows pass the raw value unchanged. Unlisted control types are
        /// ignored.
        /// </summary>
        private void Device_ControlChanged(object sender, ButtonPressEventArgs e)
        {
            int surfaceId = GetEngineChannelIdFromSurfaceId(e.ID);
            switch (e.Type) {
                case ControlType.Fader:
                    observer.FaderLevelChange(surfaceId, EngineHelper.GetGaindBFromFaderMidiValue(e.Value));
                    break;
                case ControlType.RotaryA:
                    observer.EncoderAChange(surfaceId, e.Value);
                    break;
                case ControlType.RotaryB:
                    observer.EncoderBChange(surfaceId, e.Value);
                    break;
                case ControlType.RotaryC:
                    observer.EncoderCChange(surfaceId, e.Value);
                    break;
                case ControlType.Up:
                    // One control type carries both vertical arrows: ID 0 means up, ID 1 means
                    // down, and any other ID does nothing.
                    if (e.ID == 0) {
                        observer.ButtonUpPress();
                    }
                    else if (e.ID == 1) {
                        observer.ButtonDownPress();
                    }
                    break;
                case ControlType.Left:
                    // Likewise, ID 0 is left and ID 1 is right.
                    if (e.ID == 0) {
                        observer.ButtonLeftPress();
                    }
                    else if (e.ID == 1) {
                        observer.ButtonRightPress();
                    }
                    break;
            }
        }

        /// <summary>
        /// Takes a 1-based surface channel and switches off that strip's on/off and PFL buttons and
        /// its three encoder LEDs; surface channel 1 touches index 0 of each control array.
        /// </summary>
        protected override void ResetChannel(int surfaceChannelId) 
        {
            SetButtonLed(device.OnOffControls[surfaceChannelId - 1], ButtonBrightness.Off);
            SetButtonLed(device.PflControls[surfaceChannelId - 1], ButtonBrightness.Off);
            SetEncoderLed(device.RotaryAControls[surfaceChannelId - 1], LedColor.Off);
            SetEncoderLed(device.RotaryBControls[surfaceChannelId - 1], LedColor.Off);
            SetEncoderLed(device.RotaryCControls[surfaceChannelId - 1], LedColor.Off);
        }

        /// <summary>
        /// Start and Pfl presses are converted to engine channel ids. The Effect row sends global
        /// presses by position (0 device, 1 mute, 2 solo, 3 record), the same indexes SetDeviceLed
        /// to SetRecordLed light. Other types and IDs are ignored.
        /// </summary>
        private void Device_ButtonPressed(object sender, ButtonPressEventArgs e)
        {
            switch (e.Type) {
                case ControlType.Start:
                    observer.ButtonOnStartPress(GetEngineChannelIdFromSurfaceId(e.ID));
                    break;
                case ControlType.Pfl:
                    observer.ButtonPflPress(GetEngineChannelIdFromSurfaceId(e.ID));
                    break;
                case ControlType.Effect:
                    switch (e.ID) {
                        case 0:
                            observer.ButtonDevicePress();
                            break;
                        case 1:
                            observer.ButtonMutePress();
                            break;
                        case 2:
                            observer.ButtonSoloPress();
                            break;
                        case 3:
                            observer.ButtonRecordPress();
                            break;
                    }
                    break;
           }
        }

        #region ISurface Implementation

        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            // The out parameter overwrites channelIndex with the 1-based surface id; engine
            // channels that are not on this surface end the call here.
            if(!TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex)) 
            {
                return;
            }
            
            if (device == null) {
                return;
            }

            // Only the upper bound is tested; the array index is channelIndex - 1.
            if (channelIndex - 1 >= device.OnOffControls.Length) {
                return;
            }

            // Brightness follows onByFaderValue only, and value is ignored: off gives Off,
            // warm_under or warm_over gives Weak, and any other state gives Dominant. For example,
            // warm_over lights the button weakly.
            ButtonBrightness brightness = ButtonBrightness.Dominant;
            if (onByFaderValue == FaderChannelState.off) {
                brightness = ButtonBrightness.Off;
            } else if (
                onByFaderValue == FaderChannelState.warm_under || 
                onByFaderValue == FaderChannelState.warm_over)
            {
                brightness = ButtonBrightness.Weak;
            }

            SetButtonLed(device.OnOffControls[channelIndex - 1], brightness);
        }

        /// <summary>
        /// Colour is ignored; ButtonLedState.off turns the button off, and every other state,
        /// blinking included, lights it fully.
        /// </summary>
        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        {
            if(!TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex)) 
            {
                return;
            }
            
            if (device == null) {
                return;
            }

            if (channelIndex - 1 >= device.OnOffControls.Length) {
                return;
            }

            ButtonBrightness brightness = ButtonBrightness.Dominant;
            if (value == ButtonLedState.off) {
                brightness = ButtonBrightness.Off;
            }

            SetButtonLed(device.OnOffControls[channelIndex - 1], brightness);
        }

        /// <summary>
        /// This surface drives no fader LEDs; the call does nothing.
        /// </summary>
        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
        }

        public void SetFaderLedColor(int channelIndex, Color color)
        {
        }

        /// <summary>
        /// Uses the same mapping and bounds checks as SetOnStartLed but only tells off apart from
        /// any other state.
        /// </summary>
        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if(!TryGetSurfaceChannelIdFromEngineId(channelIndex, out channelIndex)) 
            {
                return;
            }

            if (device == null) {
                return;
            }

            if (channelIndex - 1 >= device.PflControls.Length) {
                return;
            }

            ButtonBrightness brightness = ButtonBrightness.Dominant;
            if (value == FaderChannelState.off) {
                brightness = ButtonBrightness.Off;
            }

            SetButtonLed(device.PflControls[channelIndex - 1], brightness);
        }

        /// <summary>
        /// Any non-zero value lights the Effect button at index 0, which Device_ButtonPressed
        /// reports as the device button; the next three setters do the same for indexes 1 to 3.
        /// </summary>
        public void SetDeviceLed(int value)
        {
            SetButtonLed(device.EffectControls[0], value == 0 ? ButtonBrightness.Off : ButtonBrightness.Dominant);
        }

        public void SetMuteLed(int value)
        {
            SetButtonLed(device.EffectControls[1], value == 0 ? ButtonBrightness.Off : ButtonBrightness.Dominant);
        }

        public void SetSoloLed(int value)
        {
            SetButtonLed(device.EffectControls[2], value == 0 ? ButtonBrightness.Off : ButtonBrightness.Dominant);
        }

        public void SetRecordLed(int value)
        {
            SetButtonLed(device.EffectControls[3], value == 0 ? ButtonBrightness.Off : ButtonBrightness.Dominant);
        }

        /// <summary>
        /// Each bus owns one encoder row: PGM uses rotary A, SUB rotary B and AUX1 rotary C, and
        /// any other Guid changes nothing. On gives green, off turns the LED off, and every other
        /// state shows yellow. For example, SUB on surface channel 3 in a warm state sets
        /// RotaryBControls[2] to yellow.
        /// </summary>
        public void SetBusLed(Int32 id, Bus bus, Source src, FaderChannelState value)
        {
            if(!TryGetSurfaceChannelIdFromEngineId(id, out id)) 
            {
                return;
            }

            if (device == null) {
                return;
            }

            LedColor lc;
            if (value == FaderChannelState.off) {
                lc = LedColor.Off;
            } else if (value == FaderChannelState.on) {
                lc = LedColor.Green;
            } else {
                lc = LedColor.Yellow;
            }

            // String == is an ordinal comparison, so the Guid's case must match exactly.
            if (bus.Guid == "PGM") {
                if (id - 1 >= device.RotaryAControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryAControls[id - 1], lc);
            } else if (bus.Guid == "SUB") {
                if (id - 1 >= device.RotaryBControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryBControls[id - 1], lc);
            } else if (bus.Guid == "AUX1") {
                if (id - 1 >= device.RotaryCControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryCControls[id - 1], lc);
            }  
        }

        /// <summary>
        /// Same row selection as SetBusLed, keyed by a bus id string and limited to two looks: off
        /// turns the LED off and every other state is green. The colour argument is ignored, and an
        /// unmapped id returns before any LED is touched.
        /// </summary>
        public void SetBusButtonLed(int id, string busId, Color color, ButtonLedState ledState)
        {
            LedColor lc = LedColor.Green;
            if (ledState == ButtonLedState.off) {
                lc = LedColor.Off;
            }
           
            if(!TryGetSurfaceChannelIdFromEngineId(id, out id)) 
            {
                return;
            }

            if (busId == "PGM") {
                if (id - 1 >= device.RotaryAControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryAControls[id - 1], lc);
            } else if (busId == "SUB") {
                if (id - 1 >= device.RotaryBControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryBControls[id - 1], lc);
            } else if (busId == "AUX1") {
                if (id - 1 >= device.RotaryCControls.Length) {
                    return;
                }
                SetEncoderLed(device.RotaryCControls[id - 1], lc);
            }
        }

        #endregion

        /// <summary>
        /// Empty override; this class keeps no timing state.
        /// </summary>
        public override void ResetTimes()
        { }

        /// <summary>
        /// Releases the device only if InitializeMidi created it.
        /// </summary>
        public override void Dispose()
        {
            if (device != null) {
                device.Dispose();
            }
            
        }

        public MidiDeviceData DeviceData => deviceData;

        /// <summary>
        /// SetBrightness takes two brightness values. Start buttons get the requested value first
        /// and Off second, and all other buttons get the reverse, so each kind lights through a
        /// different slot while the other stays off.
        /// </summary>
        private void SetButtonLed(LaunchControlXLControl button, ButtonBrightness value)
        {
            if (device == null) {
                return;
            }

            if (button.ButtonType == ControlType.Start) {
                button.SetBrightness(value, ButtonBrightness.Off);
            } else {
                button.SetBrightness(ButtonBrightness.Off, value);
            }
        }

        /// <summary>
        /// Does nothing while no device exists; otherwise it passes the colour to the encoder's
        /// LED.
        /// </summary>
        private void SetEncoderLed(LaunchControlXLControl encoder, LedColor value)
        {
            if (device == null) {
                return;
            }
            encoder.SetRotaryEncoderLed(value);
        }
    }
}
