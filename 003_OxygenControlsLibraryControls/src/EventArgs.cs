/*
 * Carries the previous and new values of a slider, knob or fader change to event handlers. Each
 * type takes its values in the constructor and keeps them in private setters, so they stay as
 * given.
 */
using System;

namespace OxygenControlsLibrary.Controls {
    /// <summary>
    /// Index is carried along with the integer old and new values.
    /// </summary>
    public class SliderEventArgs : EventArgs {
        public int Index { get; private set; }
        public int NewValue { get; private set; }
        public int OldValue { get; private set; }

        public SliderEventArgs(int index, int oldValue, int newValue) {
            Index = index;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class KnobEventArgs : EventArgs {
        public double NewValue { get; private set; }
        public double OldValue { get; private set; }

        /// <summary>
        /// The constructor takes the old value first and the new value second, the same order as
        /// FaderEventArgs.
        /// </summary>
        public KnobEventArgs(double oldValue, double newValue) {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }

    public class FaderEventArgs : EventArgs {
        public double NewValue { get; private set; }
        public double OldValue { get; private set; }

        public FaderEventArgs(double oldValue, double newValue) {
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
