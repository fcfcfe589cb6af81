/*
 * Turns knob steps into a value clamped to a RangeValue and keeps the displayed instant value
 * apart from the last confirmed one. Each change is sent to the display as a JArray of property
 * updates through the display observer. In instantValue mode with a positive delay, a one-shot
 * timer guarded by timerLock postpones confirmation, and SetValue and Dispose confirm a still
 * pending value at once. UpdateValue lets the model overwrite the shown value without calling
 * either delegate.
 */
using System;
using System.Globalization;
using System.Threading;
using Newtonsoft.Json.Linq;
using OxygenEngine.Model;

namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{
    /// <summary>
    /// Drives a knob widget of a menu page over a RangeValue: each turn moves the value by one step within its range.
    /// In confirmedValue mode every turn is handed to the confirmed delegate; in instantValue mode every turn goes to
    /// the instant delegate and the confirmed delegate follows after ApplyValueDelayMsec without turns.
    /// The knob's press stays with the page (it may open the slot's page).
    /// </summary>
    public class KnobWidgetController : IWidgetController
    {
        #region Fields

        private readonly IDisplayObserver displayObserver;
        private readonly KnobWidgetMode mode;
        private readonly RangeValue rangeValue;
        private readonly Action<double> setConfirmedValueDelegate;
        private readonly Action<double> setInstantValueDelegate;
        /// <summary>
        /// Guards applyTimer. Both the page's calls and the timer callback, which runs on a
        /// thread-pool thread, replace or clear that field.
        /// </summary>
        private readonly object timerLock = new object();
        private Timer applyTimer;
        /// <summary>
        /// savedValue is the last confirmed value and instantValue the shown one. They differ while
        /// a delayed confirmation is pending, or after UpdateValue was called with instant set to
        /// true.
        /// </summary>
        private double savedValue;
        private double instantValue;

        #endregion

        #region Constructors

        /// <summary>
        /// Without delegates, turns only move the displayed value and savedValue; nothing is
        /// reported outward.
        /// </summary>
        public KnobWidgetController(IDisplayObserver displayObserver, KnobWidgetMode mode, RangeValue rangeValue, string widgetName)
            : this(displayObserver, mode, rangeValue, null, null, widgetName)
        {
        }

        public KnobWidgetController(IDisplayObserver displayObserver, KnobWidgetMode mode, RangeValue rangeValue, Action<double> setConfirmedValueDelegate, string widgetName)
            : this(displayObserver, mode, rangeValue, setConfirmedValueDelegate, null, widgetName)
        {
        }

        public KnobWidgetController(IDisplayObserver displayObserver, KnobWidgetMode mode, RangeValue rangeValue, Action<double> setConfirmedValueDelegate, Action<double> setInstantValueDelegate, string widgetName)
        {
            this.displayObserver = displayObserver;
            this.mode = mode;
            // A null range is replaced by a default RangeValue, so later reads of MinValue,
            // MaxValue and Step never dereference null.
            this.rangeValue = rangeValue ?? new RangeValue();
            this.setConfirmedValueDelegate = setConfirmedValueDelegate;
            this.setInstantValueDelegate = setInstantValueDelegate;
            this.WidgetName = widgetName;
            // Both values start from the range's applied value, so no confirmation is pending at
            // construction.
            this.savedValue = this.rangeValue.ApplyedValue;
            this.instantValue = this.savedValue;
        }

        #endregion

        #region Properties

        public string WidgetName { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; } = true;

        public string Units { get; set; } = "dB";

        public bool UnitsBeforeValue { get; set; }

        public bool ShowValueSign { get; set; } = true;

        public string LeftLabel { get; set; }

        public string RightLabel { get; set; }

        public string MinValueLabel { get; set; }

        public string MaxValueLabel { get; set; }

        /// <summary>Delay after the last turn before the confirmed delegate is called in instantValue mode (0: at once).</summary>
        public int ApplyValueDelayMsec { get; set; }

        public double SavedValue => this.savedValue;

        public double InstantValue => this.instantValue;

        #endregion

        #region IWidgetController

        public void Initialize()
        {
            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "minValue", this.rangeValue.MinValue));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "maxValue", this.rangeValue.MaxValue));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "leftLabel", this.LeftLabel ?? string.Empty));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "rightLabel", this.RightLabel ?? string.Empty));
            // An explicit label wins; otherwise the bound is formatted. For example, a minimum of
            // -60 with the default units gives "-60.0 dB".
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "minValueLabel", this.MinValueLabel ?? this.FormatValue(this.rangeValue.MinValue)));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "maxValueLabel", this.MaxValueLabel ?? this.FormatValue(this.rangeValue.MaxValue)));
            this.AddValue(update);
            this.SendUpdate(update);
        }

        public void Increase()
        {
            this.Move(1);
        }

        public void Decrease()
        {
            this.Move(-1);
        }

        public void SetValue()
        {
            // Confirms now only if a delayed confirmation is waiting. Otherwise nothing happens,
            // because every other path has already confirmed.
            this.ConfirmPending();
        }

        public void Dispose()
        {
            // Disposing flushes a pending timer, so a turn made just before the page goes away
            // still reaches the confirmed delegate.
            this.ConfirmPending();
        }

        #endregion

        #region Public methods

        /// <summary>Shows a value that the model reports, as instant value or as confirmed value.</summary>
        public void UpdateValue(bool instant, double value)
        {
            // An instant report leaves savedValue alone. A timer still pending will confirm
            // whatever instantValue holds when it fires, including a value set here.
            if (!instant)
                this.savedValue = value;

            this.instantValue = value;
            JArray update = new JArray();
            this.AddValue(update);
            this.SendUpdate(update);
        }

        #endregion

        #region Private methods

        private void Move(int direction)
        {
            if (!this.Enabled)
                return;

            // A zero or negative Step falls back to 1. Rounding to six decimals removes binary
            // drift: 0.2 plus a 0.1 step yields 0.30000000000000004, which becomes 0.3. This keeps
            // the equality test and the bounds exact.
            double step = this.rangeValue.Step > 0 ? this.rangeValue.Step : 1;
            double value = Math.Round(this.instantValue + direction * step, 6);
            // Clamps to the range. For example, with a range of -10 to 10, a step of 0.5 and a
            // value of 9.8, the next turn gives 10.3, which is clamped to 10.
            value = Math.Max(this.rangeValue.MinValue, Math.Min(this.rangeValue.MaxValue, value));
            // At a bound the clamped value equals the current one, so no update is sent and no
            // delegate is called.
            if (value == this.instantValue)
                return;

            this.instantValue = value;
            JArray update = new JArray();
            this.AddValue(update);
            this.SendUpdate(update);

            if (this.mode == KnobWidgetMode.instantValue)
                this.setInstantValueDelegate?.Invoke(value);

            // In confirmedValue mode, or with no positive delay, confirmation happens on every
            // turn and no timer is created.
            if (this.mode == KnobWidgetMode.confirmedValue || this.ApplyValueDelayMsec <= 0)
            {
                this.Confirm();
                return;
            }

            lock (this.timerLock)
            {
                // Each turn disposes the previous timer and starts a new one-shot timer (period
                // Timeout.Infinite). Confirmation therefore happens ApplyValueDelayMsec after the
                // last turn, not after the first.
                this.applyTimer?.Dispose();
                this.applyTimer = new Timer(_ =>
                {
                    lock (this.timerLock)
                    {
                        // The callback clears applyTimer under the lock so ConfirmPending no
                        // longer sees it as pending. Confirm then runs outside the lock, so the
                        // delegate does not hold it.
                        this.applyTimer?.Dispose();
                        this.applyTimer = null;
                    }
                    this.Confirm();
                }, null, this.ApplyValueDelayMsec, Timeout.Infinite);
            }
        }

        private void ConfirmPending()
        {
            bool pending;
            lock (this.timerLock)
            {
                // Whether a timer exists is read and the timer cleared under one lock. A later
                // turn then starts from a clean state.
                pending = this.applyTimer != null;
                this.applyTimer?.Dispose();
                this.applyTimer = null;
            }

            if (pending)
                this.Confirm();
        }

        private void Confirm()
        {
            // savedValue is updated before the delegate runs, so SavedValue already shows the new
            // value inside the delegate.
            this.savedValue = this.instantValue;
            this.setConfirmedValueDelegate?.Invoke(this.savedValue);
        }

        private void AddValue(JArray update)
        {
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "value", this.instantValue));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "textPrimary", this.FormatValue(this.instantValue)));
        }

        private string FormatValue(double value)
        {
            // Formats with one decimal in the invariant culture. For example, 3 gives "+3.0 dB"
            // (the sign appears only for values above zero), 0 gives "0.0 dB", and with
            // UnitsBeforeValue the units come first without a space.
            string text = value.ToString("0.0", CultureInfo.InvariantCulture);
            if (this.ShowValueSign && value > 0)
                text = "+" + text;

            if (string.IsNullOrEmpty(this.Units))
                return text;

            return this.UnitsBeforeValue ? this.Units + text : text + " " + this.Units;
        }

        private void SendUpdate(JContainer update)
        {
            // With no observer, updates are dropped while the values and delegates keep working.
            if (this.displayObserver != null)
                this.displayObserver.PageUpdateRequest(update);
        }

        #endregion
    }
}
