/*
 * Counts the runs of a TaskManagerAsync loop and the milliseconds they take, until ResetCounters.
 */
using System.Diagnostics;

namespace GalvoRo
{
    /// <summary>
    /// Elapsed time runs from construction, while the iteration totals only cover the time since
    /// the last ResetCounters.
    /// </summary>
    public class TaskStopwatch
    {
        /// <summary>
        /// Started when the object is created and never stopped or restarted, not even by
        /// ResetCounters.
        /// </summary>
        private readonly Stopwatch clock = Stopwatch.StartNew();

        public long TotalMillesecondElapsed { get; private set; }

        public long TotalIterations { get; private set; }

        public long AverageMillisecondElapsed
        {
            // Integer division truncates, so 250 ms over 3 iterations gives 83. With no iterations
            // it returns 0 instead of dividing by zero.
            get { return this.TotalIterations == 0 ? 0 : this.TotalMillesecondElapsed / this.TotalIterations; }
        }

        public long ElapsedMilliseconds
        {
            get { return this.clock.ElapsedMilliseconds; }
        }

        public void AddIteration(long milliseconds)
        {
            this.TotalMillesecondElapsed += milliseconds;
            this.TotalIterations++;
        }

        public void ResetCounters()
        {
            this.TotalMillesecondElapsed = 0;
            this.TotalIterations = 0;
        }
    }
}
