/*
 * The same loop as TaskManager on a task: ExecuteDoWork is awaited over and over, with Interval
 * milliseconds between two runs, until Stop is called. With UseDiagnostics, stopWatch counts the
 * runs and the time they take.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GalvoRo.Logger;

namespace GalvoRo
{
    public abstract class TaskManagerAsync : IDisposable
    {
        #region Private members

        private CancellationTokenSource cancellation;
        private Task task;

        #endregion

        #region Public properties

        /// <summary>
        /// Pause between two runs, in milliseconds.
        /// </summary>
        public int Interval { get; set; } = 1;

        public string ThreadName { get; set; } = "TaskManagerAsync";

        /// <summary>
        /// When true, every run is timed in stopWatch.
        /// </summary>
        public bool UseDiagnostics { get; set; }

        #endregion

        #region Protected members

        protected TaskStopwatch stopWatch = new TaskStopwatch();

        #endregion

        #region Public methods

        /// <summary>
        /// Starts the loop; does nothing while it runs.
        /// </summary>
        public virtual void Start(object o)
        {
            if (this.task != null && !this.task.IsCompleted && !this.cancellation.IsCancellationRequested)
                return;

            this.cancellation = new CancellationTokenSource();
            CancellationToken token = this.cancellation.Token;
            this.task = Task.Run(() => this.Run(token));
        }

        public virtual void Stop()
        {
            if (this.cancellation != null)
                this.cancellation.Cancel();
        }

        public virtual void Dispose()
        {
            this.Stop();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// One run of the loop.
        /// </summary>
        protected virtual Task ExecuteDoWork()
        {
            return Task.FromResult(0);
        }

        #endregion

        #region Private methods

        private async Task Run(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                long start = this.stopWatch.ElapsedMilliseconds;
                try
                {
                    await this.ExecuteDoWork();
                }
                catch (Exception e)
                {
                    LoggerEngine.Instance.AppendLog(this.ThreadName + " error: " + e.Message, ENUM_LogType.ERROR);
                }

                if (this.UseDiagnostics)
                    this.stopWatch.AddIteration(this.stopWatch.ElapsedMilliseconds - start);

                try
                {
                    await Task.Delay(Math.Max(this.Interval, 0), token);
                }
                catch (TaskCanceledException)
                {
                    break;
                }
            }
        }

        #endregion
    }
}
