/*
 * Checks the TaskManager loop through a subclass that counts runs and throws on its second run.
 * The loop should keep calling ExecuteDoWork after that exception, make no more calls once
 * stopped, and resume after a second Start.
 */
using System;
using System.Threading;
using GalvoRo;
using Xunit;

namespace Oxygen.Tests.GalvoRo
{
    public class TaskManagerTests
    {
        private class CountingLoop : TaskManager
        {
            /// <summary>
            /// A field, not a property, so Interlocked can take it by ref; the loop thread writes
            /// it while the test thread reads it.
            /// </summary>
            public int Runs;

            protected override void ExecuteDoWork(object o)
            {
                Interlocked.Increment(ref this.Runs);
                // Only the second run fails, so reaching five runs shows the exception did not end
                // the loop.
                if (this.Runs == 2)
                    throw new InvalidOperationException("one failing run");
            }
        }

        [Fact]
        public void LoopRunsAndStops()
        {
            CountingLoop loop = new CountingLoop { Interval = 5, ThreadName = "test loop" };
            loop.Start();

            // If five runs never come, the wait ends after 5 seconds and the assertion below
            // reports it.
            SpinWait.SpinUntil(() => loop.Runs >= 5, 5000);
            Assert.True(loop.Runs >= 5, "a failing run must not end the loop");
            Assert.True(loop.IsActive);

            loop.Stop();
            Assert.False(loop.IsActive);
            int runs = loop.Runs;
            // A run still going after Stop would change the count during this 50 ms pause.
            Thread.Sleep(50);
            Assert.Equal(runs, loop.Runs);

            loop.Start();
            // SpinUntil returns false on timeout, so a loop that fails to restart fails this
            // assertion.
            Assert.True(SpinWait.SpinUntil(() => loop.Runs > runs, 5000), "the loop must start again after Stop");
            loop.Stop();
            Assert.False(loop.IsActive);
        }
    }
}
