/*
 * Connects an X-TOUCH COMPACT over MIDI to the engine. InitializeMidi creates the device, hooks
 * its callbacks and resets it. Initialize builds the fader-touch table and stores the observer,
 * which each callback casts to the interface its event needs. Sliders become dB fader changes,
 * touch sensors update the table that holds back outgoing fader moves, and V-pots turn absolute
 * values into left or right steps against cached values. Buttons are decoded by note range, and
 * LED setters address a button as a row start plus a 1-based channel offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using OxygenEngine.Model;
using OxygenEngine.Model.Sources;
using OxygenEngine.Plugins;
using OxygenEngine.Plugins.Surface;
using OxygenEngine.Plugins.Surface.Interfaces;
using OxygenEngine.Plugins.Surface.Attributes;
using MidiDevices.Devices;
using MidiDevices.Devices.LaunchControl;
using MidiDevices.InterfaceWrapper;

namespace OxygenEngine.Plugins.Surface
{
    [SurfaceDeviceName("X-TOUCH COMPACT")]
    public class XTouchCompactSurface : AbstractExternalSurface, IBusSelectSurface, 
        IBasicSurface, IInputSurface, ISurface, IDisposable, IGainChangerSurface,
        IFaderBasicSurface, IMidiSurface, IExternalSurface
    {
        /// <summary>Surface Specific, API use.</summary>
        private ISurfaceObserver observer;
        /// <summary>
        /// Null until InitializeMidi succeeds; the setters return early while it is null.
        /// </summary>
        private XTouchCompactDevice device;
        private readonly MidiDeviceData deviceData;

        /// <summary>
        /// Keys 1 to 9, created in Initialize and null before it. An entry is true while that fader
        /// is touched, which makes SetFaderlevel skip the channel.
        /// </summary>
        private Dictionary<Int32, Boolean> touchedFaders;

        /// <summary>
        /// Last raw value of each of the four menu V-pots (the tops of V-pots 2, 4, 6 and 8), used
        /// to tell turn direction.
        /// </summary>
        private List<int> knobCache = new List<int>() { 0, 0, 0, 0 };
        /// <summary>
        /// Last raw value of each of the eight channel V-pots, slot 0 for channel 1, used to tell
        /// turn direction.
        /// </summary>
        private List<int> gainKnobCache = new List<int>() { 0, 0, 0, 0, 0, 0, 0, 0 };

        public XTouchCompactSurface(MidiDeviceData devData)
        {
            // Eight channel strips; the device is created later in InitializeMidi.
            this.surfaceChannelCount = 8;
            this.deviceData = devData;
        }

        public void InitializeMidi(
            string deviceName,
            IMidiInterface midiInterface)
        {
            // A construction failure is rethrown with the device class name prefixed to the
            // message.
            try {
                device = new XTouchCompactDevice(midiInterface, deviceName);
            }
            catch (Exception e) {
                throw new Exception("XTouchCompactDevice " + e.Message);
            }

            device.ButtonPressed += Device_ButtonPressed;
            device.ControlChanged += Device_ControlChanged;
            device.Reset();
        }

        public void Initialize(ISurfaceObserver observer)
        {
            touchedFaders = new Dictionary<int, Boolean>();
            // Nine entries, keys 1 to 9, all starting untouched; touch events with other keys are
            // not stored.
            for (Int32 i = 1; i <= 9; i++) {
                touchedFaders.Add(i, false);
            }

            this.observer = observer;
        }

        protected override void ResetChannel(int surfaceChannelId) 
        {
            int index = surfaceChannelId - 1;

            // Rows at notes 16, 24, 32 and 40 are the PGM, SUB, AUX1 and on/start buttons, so this
            // clears one strip's four buttons; surface channel 2 clears notes 17, 25, 33 and 41.
            device.SetButtonLed((XTouchButton)(16 + index), XTouchButtonLedValue.Off);
            device.SetButtonLed((XTouchButton)(24 + index), XTouchButtonLedValue.Off);
            device.SetButtonLed((XTouchButton)(32 + index), XTouchButtonLedValue.Off);
            device.SetButtonLed((XTouchButton)(40 + index), XTouchButtonLedValue.Off);

            // Reset VPOT Display
            device.SendKnobLedValue((XTouchKnobLed)(26 + index), XTouchKnobLedValue.Off);
            // Control 1 + index is the control SetFaderlevel addresses for this channel number, so
            // that control is sent the value 0.
            device.SendControlChange((XTouchControl)(1 + index), 0);
        }

        #region ISurface implementation

        /// <summary>
        /// The bus Guid picks a button row, falling back to Encoder_1 when none matches, and the
        /// 1-based id is added unmapped. Priv flashes, off turns the LED off, and anything else is
        /// steady on. For example, SUB with id 3 gives SUB_1 + 2, which is note 26 if SUB_1 is note
        /// 24 as Device_ButtonPressed assumes.
        /// </summary>
        public void SetBusLed(Int32 id, Bus bus, Source src, FaderChannelState value)
        {
            if (device == null) {
                return;
            }

            XTouchButton button = XTouchButton.Encoder_1;
            if (bus.Guid.Equals("PGM"))
                button = XTouchButton.PGM_1;
            else if (bus.Guid.Equals("SUB"))
                button = XTouchButton.SUB_1;
            if (bus.Guid.Equals("AUX1"))
                button = XTouchButton.AUX1_1;

            XTouchButtonLedValue val = XTouchButtonLedValue.On;
            if (value == FaderChannelState.priv)
                val = XTouchButtonLedValue.Flash;
            else if (value == FaderChannelState.off)
                val = XTouchButtonLedValue.Off;

            device.SetButtonLed((XTouchButton)((int)button + id - 1), val);
        }

        /// <summary>
        /// Same row and offset arithmetic as SetBusLed, keyed by a bus id string: blink and
        /// blink_fast both flash, off turns the LED off, other states are steady on, and colour is
        /// ignored.
        /// </summary>
        public void SetBusButtonLed(Int32 id, String busId, Color color, ButtonLedState ledState)
        {
            if (device == null) {
                return;
            }

            XTouchButton button = XTouchButton.Encoder_1;
            if (busId.Equals("PGM"))
                button = XTouchButton.PGM_1;
            else if (busId.Equals("SUB"))
                button = XTouchButton.SUB_1;
            if (busId.Equals("AUX1"))
                button = XTouchButton.AUX1_1;

            XTouchButtonLedValue val = XTouchButtonLedValue.On;
            if (
                ledState == ButtonLedState.blink || 
                ledState == ButtonLedState.blink_fast
            ) {
                val = XTouchButtonLedValue.Flash;
            }
            else if (ledState == ButtonLedState.off)
            {
                val = XTouchButtonLedValue.Off;
            }

            device.SetButtonLed((XTouchButton)((int)button + id - 1), val);
        }

        /// <summary>
        /// Sends an engine gain in dB back to the fader as a MIDI value, using channelIndex
        /// directly as the control number; sender is not used.
        /// </summary>
        public void SetFaderlevel(IGainChangerSurface sender, Int32 channelIndex, Double value)
        {
            if (device == null) {
                return;
            }

            // A touched fader is left alone so an engine update does not move it under the user's
            // hand; channels with no touch entry are always sent.
            if (touchedFaders.ContainsKey(channelIndex) && touchedFaders[channelIndex])
                return;

            device.SendControlChange(
                (XTouchControl)channelIndex, 
                EngineHelper.GetFaderMidiValueFromdB(value));
        }

        public void SetOnStartLed(int channelIndex, Source src, FaderChannelState value, FaderChannelState onByFaderValue)
        {
            if (device == null) {
                return;
            }

            // Only onByFaderValue matters. Any state whose integer value shares a bit with the
            // mask 28 flashes, and this test runs before the check for off, which turns the LED
            // off; all other states are steady on. Channel 1 lights OnStart_1.
            XTouchButtonLedValue val = XTouchButtonLedValue.On;
            if (
                ((Int32)onByFaderValue & 28) > 0
            ) {
                val = XTouchButtonLedValue.Flash;
            }
            else if (onByFaderValue == FaderChannelState.off)
            {
                val = XTouchButtonLedValue.Off;
            }

            device.SetButtonLed(
                (XTouchButton)((int)XTouchButton.OnStart_1 + channelIndex - 1), 
                val);
        }

        public void SetFaderLed(int channelIndex, Source src, FaderChannelState value)
        {
        }

        public void SetFaderLedColor(int channelIndex, Color color)
        {
        }

        /// <summary>
        /// Only checks for a device; this surface sets no PFL LED.
        /// </summary>
        public void SetPflLed(int channelIndex, FaderChannelState value)
        {
            if (device == null) {
                return;
            }
        }

        /// <summary>
        /// Empty override; this class keeps no timing state.
        /// </summary>
        public override void ResetTimes()
        { }

        public override void Dispose()
        {
            if (device != null) {
                device.Dispose();
            }
            
        }

        public MidiDeviceData DeviceData => deviceData;

        #endregion

        #region Callbacks

        /// <summary>
        /// Decodes each control range into an observer call, casting the observer to the interface
        /// that call belongs to.
        /// </summary>
        private void Device_ControlChanged(object sender, XTouchControl control, int value)
        {
            // Slider numbers serve as channel numbers, the same numbering SetFaderlevel sends
            // back.
            if (control >= XTouchControl.Slider_1 && control <= XTouchControl.Slider_8) {
                (observer as IBasicSurfaceObserver).FaderLevelChange((int)control, EngineHelper.GetGaindBFromFaderMidiValue(value));
            } else if (control >= XTouchControl.Touch_1 && control <= XTouchControl.Touch_9) {
                // Subtracting 100 gives the key used in touchedFaders and passed to FaderTouched;
                // any value above 0 means touched, and 0 means released.
                int index = (int)control - (int)100;
                Boolean touch = value > 0 ? true : false;
                
                // Keys outside 1 to 9 are not stored, but the touch is still reported to the
                // observer.
                if (touchedFaders.ContainsKey(index))
                    touchedFaders[index] = touch;

                (observer as ITouchFadersSurfaceObserver).FaderTouched(index, touch);
            } else if (control >= XTouchControl.Vpot_1 && control <= XTouchControl.Vpot_8) {
                // 1-based channel number, so Vpot_1 gives 1.
                int index = (int)control - (int)XTouchControl.Vpot_1 + 1;
                bool right = false;
                
                // Make sure it is past bounds in either direction.
                if (value > gainKnobCache[index - 1] || value == 127) {
                    // A value above the cached one, or one stuck at 127, counts as a right turn;
                    // an equal or lower value counts as left. With 64 cached, 65 steps right, 63
                    // or 64 step left, and 127 after 127 still steps right.
                    right = true;
                }
                // The value is cached only after the comparison, so the next event is judged
                // against this one.
                gainKnobCache[index - 1] = value;

                // The observer must implement IKnobChannelSurfaceObserver for these calls.
                if (right) {
                    (observer as IKnobChannelSurfaceObserver).KnobChannelGainRight(index);
                } else {
                    (observer as IKnobChannelSurfaceObserver).KnobChannelGainLeft(index);
                }

            } else if (control >= XTouchControl.Vpot_1_top && control <= XTouchControl.Vpot_8_top) {
                // Only the tops of V-pots 2, 4, 6 and 8 act as menu knobs, mapped to slots 0 to 3;
                // the others return at once without updating knobCache.
                int index = 0;
                bool right = false;

                if (control == XTouchControl.Vpot_2_top) {
                    index = 0;
                } else if (control == XTouchControl.Vpot_4_top) {
                    index = 1;
                } else if (control == XTouchControl.Vpot_6_top) {
                    index = 2;
                } else if (control == XTouchControl.Vpot_8_top) {
                    index = 3;
                } else {
                    return;
                }
                
                // Make sure it is past bounds in either direction.
                if (value > knobCache[index] || value == 127) {
                    // Same direction rule as the channel V-pots, judged against knobCache.
                    right = true;
                }
                knobCache[index] = value;
                

                // Menu knobs are reported 1-based, so the top of V-pot 2 becomes knob 1.
                if (right) {
                    (observer as IMenuNavigatorSurfaceObserver).KnobRight(index + 1);
                } else {
                    (observer as IMenuNavigatorSurfaceObserver).KnobLeft(index + 1);
                }
            }
        }

        /// <summary>
        /// Each row subtracts its starting note and adds 1 to give a 1-based channel, so AUX1_3 at
        /// note 34 becomes 34 - 32 + 1 = 3. Below the encoders, odd buttons 1, 3, 5 and 7 press
        /// menu knobs 1 to 4, the same knobs the V-pot tops 2, 4, 6 and 8 turn. Even buttons 0, 2,
        /// 4 and 6 send home, left, right and escape.
        /// </summary>
        private void Device_ButtonPressed(object sender, XTouchButton button, int value)
        {
            // Notes 0-7 are the V-Pot Push Encoder buttons
            // Notes 8-15 are the buttons below the V-Pot Push Encoders
            // Notes 16-23 | 24-31 | 32-39 are the PGM | SUB | AUX1 buttons
            // Notes 40-47 are the On|Start buttons for each channel

            if (button >= XTouchButton.PGM_1 && button <= XTouchButton.PGM_8) {
                (observer as IBusSelectSurfaceObserver).ButtonPgmPress((int)button - 16 + 1);
            }
            else if (button >= XTouchButton.SUB_1 && button <= XTouchButton.SUB_8) {
                (observer as IBusSelectSurfaceObserver).ButtonSubPress((int)button - 24 + 1);
            }
            else if (button >= XTouchButton.AUX1_1 && button <= XTouchButton.AUX1_8) {
                (observer as IBusSelectSurfaceObserver).ButtonAux1Press((int)button - 32 + 1);
            }
            else if (button >= XTouchButton.OnStart_1 && button <= XTouchButton.OnStart_8) {
                (observer as IBasicSurfaceObserver).ButtonOnStartPress((int)button - 40 + 1);
            }
            else if (button >= XTouchButton.Encoder_1 && button <= XTouchButton.Encoder_8) {
                // These are the push encoders (not used by Apulse.)

            }
            else if (button >= XTouchButton.Button_0 && button <= XTouchButton.Button_7) {
                // These are the buttons below the push encoders.

                if (button == XTouchButton.Button_1) {
                    (observer as IMenuNavigatorSurfaceObserver).KnobPress(1);
                }
                else if (button == XTouchButton.Button_3) {
                    (observer as IMenuNavigatorSurfaceObserver).KnobPress(2);
                }
                else if (button == XTouchButton.Button_5) {
                    (observer as IMenuNavigatorSurfaceObserver).KnobPress(3);
                }
                else if (button == XTouchButton.Button_7) {
                    (observer as IMenuNavigatorSurfaceObserver).KnobPress(4);
                }
                else if (button == XTouchButton.Button_0) {
                    (observer as IMenuNavigatorSurfaceObserver).ButtonMenuHomePress();
                }
                else if (button == XTouchButton.Button_2) {
                    (observer as IMenuNavigatorSurfaceObserver).ButtonMenuLeftPress();
                }
                else if (button == XTouchButton.Button_4) {
                    (observer as IMenuNavigatorSurfaceObserver).ButtonMenuRightPress();
                }
                else if (button == XTouchButton.Button_6) {
                    (observer as IMenuNavigatorSurfaceObserver).ButtonMenuEscPress();
                }
            }
        }

        #endregion

        public void SetOnStartButtonLed(int channelIndex, Color color, ButtonLedState value)
        {
            // Not used, the on/start LED is lit directly
            // in SetOnStartLed.
        }
    }
}
