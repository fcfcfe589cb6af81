/*
 * Works out how far one control turn should move a setting, and speeds up during bursts of quick
 * calls. One shared instance keeps the time of the last call and a run count, so every call both
 * reads and updates that state.
 */
namespace OxygenEngine.Plugins.Surface
{
    public class SurfaceHelper
    {
        private static SurfaceHelper instance;
        public static SurfaceHelper Instance
        {
            get
            {
                if (instance == null)
                    instance = new SurfaceHelper();
                return instance;
            }
        }

        /// <summary>
        /// Starts at MinValue, so the first call always falls outside the 200 ms window and resets
        /// the count.
        /// </summary>
        private System.DateTime lastValueChange = System.DateTime.MinValue;
        private int valueChangeCounter = 0;

        /// <summary>
        /// Determine the optimal step size based on range and timing
        /// if more than 3 changes follow each other within 200ms, multip = 4
        /// if additionally the last change was less than 50ms ago, multip = 8
        /// otherwise multip = 1
        /// the result never exceeds range / 40 (rounded down to a multiple of minStep)
        /// </summary>
        public decimal CalcStep(decimal minStep, decimal minValue, decimal maxValue)
        {
            int multip = 1;

            decimal range = (maxValue - minValue);
            decimal step = (range / 40);
            // Caps the step at a fortieth of the range, rounded down to a multiple of minStep. For
            // example, minStep 0.1 over 0 to 100 gives a cap of 2.5.
            if (step < minStep)
                step = minStep;
            else
                step -= (step % minStep);

            System.DateTime now = GalvoRo.MonotonicClock.UtcNow;
            if ((now - lastValueChange).TotalMilliseconds < 200)
            {
                valueChangeCounter++;
                // This is reached only from the fifth call in an unbroken run of gaps under 200
                // ms, because the call that starts the run resets the count to zero.
                if (valueChangeCounter > 3)
                {
                    multip = 4;
                    if ((now - lastValueChange).TotalMilliseconds < 50)
                        multip *= 2;
                }
            }
            else
            {
                valueChangeCounter = 0;
            }

            lastValueChange = now;

            // With a cap of 2.5 and multip 8, minStep 0.1 gives 0.8, while minStep 0.5 gives 4,
            // which is cut to 2.5.
            decimal sss = minStep * multip;
            if (sss > step)
                sss = step;

            return sss;
        }
    }


}
