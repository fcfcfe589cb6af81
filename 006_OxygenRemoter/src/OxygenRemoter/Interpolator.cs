using System;
using System.Diagnostics;

namespace OxygenRemoter
{
    /// <summary>
    /// Turns a value that arrives now and then (a counter in seconds read from the mixer) into one
    /// that advances smoothly with the local clock between the updates and never goes backwards.
    /// </summary>
    public class Interpolator
    {
        #region Fields

        private readonly Stopwatch clock = new Stopwatch();
        private double lastInput = double.NaN;
        private double lastOutput = double.NaN;

        #endregion Fields

        #region Methods

        public void Reset()
        {
            lastInput = double.NaN;
            lastOutput = double.NaN;
            clock.Reset();
        }

        /// <summary>
        /// A new input restarts the local clock from that value; between inputs the result grows
        /// by the time elapsed since the last one. The result is never lower than the previous
        /// result unless the input itself went back (a counter reset).
        /// </summary>
        public double GetInterpolatedValueForward(double value)
        {
            if (double.IsNaN(lastInput) || value != lastInput)
            {
                bool wentBack = !double.IsNaN(lastInput) && value < lastInput;
                lastInput = value;
                clock.Restart();
                if (wentBack) lastOutput = double.NaN;
            }

            double result = lastInput + clock.Elapsed.TotalSeconds;
            if (!double.IsNaN(lastOutput) && result < lastOutput) result = lastOutput;
            lastOutput = result;
            return result;
        }

        #endregion Methods
    }
}
