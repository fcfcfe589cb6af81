/*
 * Drives periodic visual updates for two display controls from a UTC timestamp the caller
 * supplies. BlinkButton switches a button's pressed color between a saved color and its back color
 * on a tick pattern chosen by the LED state. CounterClock shows either a mixer time set from
 * outside or the time elapsed since it was started, passed through an interpolator. Neither class
 * has its own timer, so nothing changes unless Blink and Timer are called repeatedly.
 */
using System;
using System.Drawing;
using OxygenControlsLibrary.Controls;
using OxygenEngine.Model;
using GalvoRo.Timing;
using Button = OxygenControlsLibrary.Controls.Button;

namespace OxygenRemoter
{
    public class BlinkButton
    {
        public Button? Button { get; set; }
        public ButtonLedState LedState
        {
            get { return ledState; }
            set
            {
                // Assigning the same state again, or any state while no button is attached, skips
                // ResetValues, so a repeated assignment does not restart the blink cycle.
                if (ledState == value)
                    return;
                if (Button == null)
                    return;

                ledState = value;
                ResetValues();
            }
        }
        public double BlinkInterval { get; set; }
        public bool IsBlinking
        {
            get { return ledState == ButtonLedState.BlinkSlow || ledState == ButtonLedState.BlinkFast; }
        }

        private int max = 0;
        private int count = 0;
        private Color pressedColor = Color.Empty;
        private double dtUtc = 0d;
        private ButtonLedState ledState = ButtonLedState.On;

        public BlinkButton(Button btn)
        {
            Button = btn;
            BlinkInterval = 300d;
            ledState = ButtonLedState.On;
            ResetValues();
        }

        public void Blink(DateTime utc)
        {
            if(Button == null)
                return;

            if (ledState != ButtonLedState.BlinkSlow && ledState != ButtonLedState.BlinkFast)
                return;

            // BlinkInterval is in milliseconds while OA dates count days, so it is divided by
            // 86,400,000 ms per day; the default 300 ms becomes about 0.00000347 days.
            if ((utc.ToOADate() - dtUtc) < (BlinkInterval / 86400000d))
                return;
            
            dtUtc = utc.ToOADate();

            if (max <= 0)
                return;

            // Count runs from 0 to max, and only its last step shows the saved color. BlinkSlow
            // (max 2) shows the back color on ticks 0 and 1 and the saved color on tick 2.
            // BlinkFast (max 1) alternates on every tick. After the last step count becomes max+1
            // and is reset here.
            if (count > max)
                count = 0;

            if (count == max)
                Button.PressedColor = pressedColor;
            else
                Button.PressedColor = Button.BackColor;

            count++;
        }

        private void ResetValues()
        {
            // The saved pressed color is taken from the button at the moment the state changes.
            max = ledState == ButtonLedState.BlinkSlow ? 2 : ledState == ButtonLedState.BlinkFast ? 1 : 0;
            count = 0;
            if (Button != null)
                pressedColor = Button.PressedColor;
            else
                pressedColor = Color.Empty;
            
        }
    }

    public class CounterClock : DigitalTimeClock
    {
        public bool Running
        {
            get { return running; }
            set
            {
                if (running == value)
                    return;
                
                running = value;
                // Starting clears MixerTime and records the start time, so Timer measures elapsed
                // time from this point until MixerTime is given a nonzero value.
                if (value)
                {
                    MixerTime = TimeSpan.Zero;
                    utcStartTime = DateTime.UtcNow;
                    if (interpolator != null)
                        interpolator.Reset();
                }
            }
        }
        public TimeSpan MixerTime { get; set; }

        private DateTime utcStartTime = DateTime.MinValue;
        private Interpolator? interpolator = null;
        private bool running = false;

        public CounterClock()
        {
            TimeFormat = ClockTimeFormat.MinutesSecondsFrames;
            ColorSeconds = Color.Orange;
            ColorTextSeconds = Color.Orange;
            Running = false;
            MixerTime = TimeSpan.Zero;
            interpolator = new Interpolator();
        }

        public void Timer(DateTime utc)
        {
            if (!running)
            {
                Time = MixerTime;
                return;
            }
            if (interpolator == null)
            {
                Time = MixerTime;
                return;
            }
            // Any exception from the interpolation is swallowed, and Time keeps its previous
            // value.
            try
            {
                // A nonzero MixerTime takes precedence over wall-clock time. For example, a clock
                // started 5 s ago with MixerTime still zero passes 5 to the interpolator.
                double totalSeconds = MixerTime == TimeSpan.Zero ? utc.Subtract(utcStartTime).TotalSeconds : MixerTime.TotalSeconds;
                Time = TimeSpan.FromSeconds(interpolator.GetInterpolatedValueForward(totalSeconds));
            }
            catch { }
        }
    }
}
