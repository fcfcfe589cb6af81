/*
 * Keeps a wheel's position as two indexes into WheelValues: the instant one moved by Increase and
 * Decrease, and the saved one set on confirmation or from the model. Each change goes to the
 * display observer as property updates. Enum wheels keep a parallel list of enum numbers, so
 * ToValue turns a position into the value the delegates get. A move can be applied later through a
 * one-shot timer that restarts on every turn, and SetValue and Dispose stop it. String builder
 * wheels confirm characters into a text instead of values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace OxygenEngine.Plugins.Display.DisplayPages.Controllers
{
    /// <summary>
    /// Drives a wheel widget of a menu page: a list of values scrolled with a knob and confirmed with its press.
    /// The position shown while turning is the instant value, the confirmed one the saved value.
    /// Enum wheels list the descriptions of the enum and hand the enum's value to the delegates;
    /// string builder wheels compose a text character by character.
    /// </summary>
    public class WheelWidgetController : IWidgetController
    {
        #region Constants

        public const string DeleteCharValue = "<";
        public const string ConfirmStringValue = "OK";
        /// <summary>
        /// Forty characters; the string builder constructor appends "&lt;" and "OK" after them, so
        /// those sit at positions 40 and 41.
        /// </summary>
        private const string BuilderChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 -_.";

        #endregion

        #region Fields

        protected readonly IDisplayObserver displayObserver;
        protected readonly WheelWidgetMode mode;
        /// <summary>
        /// Enum number for each wheel position, in the same order as WheelValues; null on non-enum
        /// wheels, where a position is its own value.
        /// </summary>
        private readonly List<int> enumValues;
        private readonly Action<string> setStringValueDelegate;
        private readonly object timerLock = new object();
        /// <summary>
        /// Pending one-shot apply timer, replaced on every turn; guarded by timerLock because its
        /// callback runs on a thread pool thread.
        /// </summary>
        private Timer applyTimer;
        private string builtString = string.Empty;

        #endregion

        #region Constructors

        public WheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode, string widgetName)
        {
            this.displayObserver = displayObserver;
            this.mode = mode;
            this.WidgetName = widgetName;
            this.WheelValues = new List<string>();
        }

        public WheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode, Action<int> setIntValueDelegate, int currentValue, string widgetName)
            : this(displayObserver, mode, widgetName)
        {
            this.SetIntValueDelegate = setIntValueDelegate;
            // A negative value is clamped to position 0.
            this.SetIndex(currentValue);
        }

        public WheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode, Action<int> setIntValueDelegate, int currentValue, string widgetName, string description)
            : this(displayObserver, mode, setIntValueDelegate, currentValue, widgetName)
        {
            this.Description = description;
        }

        public WheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode, Action<int> setIntValueDelegate, Enum currentValue, string widgetName = "")
            : this(displayObserver, mode, widgetName)
        {
            this.SetIntValueDelegate = setIntValueDelegate;
            this.enumValues = new List<int>();
            // Positions follow the order Enum.GetValues returns, not the numeric gaps of the enum:
            // values 0, 5 and 9 sit at positions 0, 1 and 2.
            foreach (Enum value in Enum.GetValues(currentValue.GetType()))
            {
                this.enumValues.Add(Convert.ToInt32(value));
                this.WheelValues.Add(EnumHelper.GetDescription(value));
            }
            // A current value missing from the enum gives IndexOf -1, which SetIndex turns into
            // position 0.
            this.SetIndex(this.enumValues.IndexOf(Convert.ToInt32(currentValue)));
        }

        public WheelWidgetController(IDisplayObserver displayObserver, WheelWidgetMode mode, Action<int> setIntValueDelegate, Enum currentValue, string widgetName, string description)
            : this(displayObserver, mode, setIntValueDelegate, currentValue, widgetName)
        {
            this.Description = description;
        }

        public WheelWidgetController(IDisplayObserver displayObserver, Action<string> setStringValueDelegate, string currentValue, string widgetName)
            : this(displayObserver, WheelWidgetMode.stringBuilder, widgetName)
        {
            this.setStringValueDelegate = setStringValueDelegate;
            this.builtString = currentValue ?? string.Empty;
            // Forces stringBuilder mode; SavedValue and InstantValue stay 0, so the wheel starts
            // on A.
            this.WheelValues = BuilderChars.Select(c => c.ToString()).ToList();
            this.WheelValues.Add(DeleteCharValue);
            this.WheelValues.Add(ConfirmStringValue);
        }

        #endregion

        #region Properties

        public string WidgetName { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; } = true;

        public List<string> WheelValues { get; set; }

        public List<int> DisabledValues { get; set; }

        /// <summary>When true a confirmed value becomes the saved value at once; else the model reports it back with UpdateValue.</summary>
        public bool UpdateValueInternally { get; set; }

        /// <summary>When true an unconfirmed instant value is taken back when the page is left.</summary>
        public bool RestoreSaveValueOnDispose { get; set; } = true;

        /// <summary>Delay after the last turn before the instant value is applied (0: at once).</summary>
        public int ApplyValueDelayMsec { get; set; }

        public Action<int> SetIntValueDelegate { get; set; }

        /// <summary>Called with the value under the wheel while turning, before it is confirmed.</summary>
        public Action<int> SetEnumInstantValueDelegate { get; set; }

        /// <summary>Checks a value before it is confirmed; a false answer takes the wheel back to the saved value.</summary>
        public Func<int, bool> IntValueValidate { get; set; }

        /// <summary>
        /// SavedValue and InstantValue are wheel positions; enum numbers come only from ToValue.
        /// </summary>
        public int SavedValue { get; protected set; }

        public int InstantValue { get; protected set; }

        public string BuiltString
        {
            get => this.builtString;
            set
            {
                this.builtString = value ?? string.Empty;
                // Every assignment, including the ones from BuildString, pushes the text to the
                // widget at once.
                this.SendUpdate(DisplayHelper.GetPropertyUpdate(this.WidgetName, "textPrimary", this.builtString));
            }
        }

        #endregion

        #region IWidgetController

        public virtual void Initialize()
        {
            // Without an observer nothing is sent; SendUpdate makes the same check for single
            // updates.
            if (this.displayObserver == null)
                return;

            // All properties go in one batched request, and a null DisabledValues is sent as an
            // empty array.
            JArray update = new JArray();
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "values", this.WheelValues.ToArray()));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "disabledValues", (this.DisabledValues ?? new List<int>()).ToArray()));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "savedValue", this.SavedValue));
            update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "instantValue", this.InstantValue));
            if (this.mode == WheelWidgetMode.stringBuilder)
                update.Add(DisplayHelper.GetPropertyUpdate(this.WidgetName, "textPrimary", this.builtString));
            this.displayObserver.PageUpdateRequest(update);
        }

        public void Increase()
        {
            this.Move(1);
        }

        public void Decrease()
        {
            this.Move(-1);
        }

        public virtual void SetValue()
        {
            if (!this.Enabled)
                return;

            // String builder wheels skip the timer, validation and SetIntValueDelegate; the press
            // edits the text or hands it on.
            if (this.mode == WheelWidgetMode.stringBuilder)
            {
                this.BuildString();
                return;
            }

            // Stops a pending delayed apply so it cannot fire after the confirmation.
            this.StopTimer();
            int value = this.ToValue(this.InstantValue);
            // The validator gets the enum number on enum wheels, not the position. A refusal
            // resets and resends the instant position and skips the delegate.
            if (this.IntValueValidate != null && !this.IntValueValidate(value))
            {
                this.InstantValue = this.SavedValue;
                this.SendInstantValue();
                return;
            }

            // The delegate below is called in both cases; only the saved position depends on this
            // flag.
            if (this.UpdateValueInternally)
            {
                this.SavedValue = this.InstantValue;
                this.SendSavedValue();
            }

            this.SetIntValueDelegate?.Invoke(value);
        }

        public virtual void Dispose()
        {
            this.StopTimer();

            // Nothing to undo when restore is off, when nothing moved since the last save, or when
            // the wheel builds text.
            if (!this.RestoreSaveValueOnDispose || this.InstantValue == this.SavedValue || this.mode == WheelWidgetMode.stringBuilder)
                return;

            // Instant-only wheels applied each turn as a real value, so the saved one is applied
            // again through SetIntValueDelegate. Other wheels only previewed, so the preview
            // delegate gets the saved value back.
            this.InstantValue = this.SavedValue;
            if (this.mode == WheelWidgetMode.singleSelectionInstantOnly)
                this.SetIntValueDelegate?.Invoke(this.ToValue(this.SavedValue));
            else
                this.SetEnumInstantValueDelegate?.Invoke(this.ToValue(this.SavedValue));
        }

        #endregion

        #region Public methods

        /// <summary>Sets the wheel to a position, instant only or as the saved value too.</summary>
        public void UpdateValue(bool instant, int index)
        {
            // Takes the index as given, without range or disabled-value checks.
            if (instant)
            {
                this.InstantValue = index;
            }
            else
            {
                // On this path both properties are sent, saved first, then instant.
                this.SavedValue = index;
                this.InstantValue = index;
                this.SendSavedValue();
            }

            this.SendInstantValue();
        }

        public void UpdateValue(bool instant, double index)
        {
            // The cast truncates toward zero: 2.9 becomes position 2.
            this.UpdateValue(instant, (int)index);
        }

        /// <summary>Sets an enum wheel to the position of an enum value.</summary>
        public void UpdateEnumValue(bool instant, int enumValue)
        {
            // On enum wheels the enum number is looked up as a position, and an unknown number
            // (-1) leaves the wheel untouched. Other wheels take the number as the position.
            int index = this.enumValues == null ? enumValue : this.enumValues.IndexOf(enumValue);
            if (index < 0)
                return;

            this.UpdateValue(instant, index);
        }

        #endregion

        #region Protected and private methods

        protected virtual void SendInstantValue()
        {
            this.SendUpdate(DisplayHelper.GetPropertyUpdate(this.WidgetName, "instantValue", this.InstantValue));
        }

        protected virtual void SendSavedValue()
        {
            this.SendUpdate(DisplayHelper.GetPropertyUpdate(this.WidgetName, "savedValue", this.SavedValue));
        }

        protected void SendUpdate(JContainer update)
        {
            if (this.displayObserver != null)
                this.displayObserver.PageUpdateRequest(update);
        }

        private void SetIndex(int index)
        {
            // Clamps negatives, such as IndexOf's -1, to 0, and starts with nothing pending
            // because instant equals saved.
            this.SavedValue = Math.Max(index, 0);
            this.InstantValue = this.SavedValue;
        }

        private int ToValue(int index)
        {
            if (this.enumValues == null)
                return index;

            // A position outside the enum list is passed through unchanged.
            return index >= 0 && index < this.enumValues.Count ? this.enumValues[index] : index;
        }

        private void Move(int direction)
        {
            if (!this.Enabled || this.WheelValues == null || this.WheelValues.Count == 0)
                return;

            // Steps past disabled positions in the turn direction and never wraps. With 5 values,
            // instant 1 and disabled {2, 3}, Increase lands on 4; from 3 with disabled {4},
            // Increase runs off the end and nothing changes.
            int index = this.InstantValue + direction;
            while (index >= 0 && index < this.WheelValues.Count && this.DisabledValues != null && this.DisabledValues.Contains(index))
                index += direction;

            if (index < 0 || index >= this.WheelValues.Count)
                return;

            this.InstantValue = index;
            this.SendInstantValue();

            // Instant-only wheels make each turn the saved value and apply it, with no savedValue
            // update to the display. Other wheels only preview, and only when a preview delegate
            // is set.
            if (this.mode == WheelWidgetMode.singleSelectionInstantOnly)
                this.ApplyLater(() =>
                {
                    // Reads InstantValue when the apply runs, so a delayed apply uses the latest
                    // position rather than the one that scheduled it.
                    this.SavedValue = this.InstantValue;
                    this.SetIntValueDelegate?.Invoke(this.ToValue(this.InstantValue));
                });
            else if (this.SetEnumInstantValueDelegate != null)
                this.ApplyLater(() => this.SetEnumInstantValueDelegate?.Invoke(this.ToValue(this.InstantValue)));
        }

        private void BuildString()
        {
            // InstantValue indexes WheelValues directly. "OK" hands the text on without clearing
            // it, "<" drops the last character ("AB" becomes "A", empty stays empty), and any
            // other entry is appended.
            string selected = this.WheelValues[this.InstantValue];
            if (selected == ConfirmStringValue)
                this.setStringValueDelegate?.Invoke(this.builtString);
            else if (selected == DeleteCharValue)
                this.BuiltString = this.builtString.Length > 0 ? this.builtString.Substring(0, this.builtString.Length - 1) : string.Empty;
            else
                this.BuiltString = this.builtString + selected;
        }

        private void ApplyLater(Action apply)
        {
            // With no delay the apply runs at once on the caller's thread.
            if (this.ApplyValueDelayMsec <= 0)
            {
                apply();
                return;
            }

            lock (this.timerLock)
            {
                // Each turn disposes the previous timer and starts a new one-shot one (period
                // Timeout.Infinite), so only the last turn in a burst applies. With 200 ms, turns
                // at 0, 100 and 150 ms apply once, near 350 ms.
                this.applyTimer?.Dispose();
                this.applyTimer = new Timer(_ =>
                {
                    lock (this.timerLock)
                    {
                        // Clears the timer under the lock but calls apply outside it, so the
                        // delegates do not run while holding timerLock.
                        this.applyTimer?.Dispose();
                        this.applyTimer = null;
                    }
                    apply();
                }, null, this.ApplyValueDelayMsec, Timeout.Infinite);
            }
        }

        private void StopTimer()
        {
            // Uses the same lock as ApplyLater, so replacing a timer and stopping it cannot
            // interleave.
            lock (this.timerLock)
            {
                this.applyTimer?.Dispose();
                this.applyTimer = null;
            }
        }

        #endregion
    }
}
