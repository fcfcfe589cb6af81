/*
 * Runs ExecuteDoWork over and over on a named thread of its own, waiting Interval milliseconds
 * between two runs, until Stop is called or Cancel is set. IsBusy is true while a run is in
 * progress; an exception from a run is logged and the loop goes on.
 */
using System;
using System.Threading;
using GalvoRo.Logger;

namespace GalvoRo
{
    public abstract class TaskManager : IDisposable
    {
        #region Private members

        private Thread thread;
        private CancellationTokenSource cancellation;

        #endregion

        #region Public properties

        /// <summary>
        /// Pause between two runs, in milliseconds.
        /// </summary>
        public int Interval { get; set; } = 1;

        public string ThreadName { get; set; } = "TaskManager";

        public bool IsBackground { get; set; } = true;

        /// <summary>
        /// True while the loop thread is alive.
        /// </summary>
        public bool IsActive
        {
            get { return this.thread != null && this.thread.IsAlive; }
        }

        /// <summary>
        /// True while ExecuteDoWork runs.
        /// </summary>
        public bool IsBusy { get; set; }

        /// <summary>
        /// True once the loop has been asked to end; setting it to true asks the loop to end after the current run.
        /// </summary>
        public bool Cancel
        {
            get { return this.cancellation != null && this.cancellation.IsCancellationRequested; }
            set
            {
                if (value && this.cancellation != null)
                    this.cancellation.Cancel();
            }
        }

        #endregion

        #region Public methods

        public void Start()
        {
            this.Start(null);
        }

        /// <summary>
        /// Starts the loop; o is handed to every ExecuteDoWork call. Does nothing while the loop runs.
        /// </summary>
        public virtual void Start(object o)
        {
            if (this.IsActive && !this.Cancel)
                return;

            CancellationTokenSource run = new CancellationTokenSource();
            this.cancellation = run;
            this.thread = new Thread(() => this.Run(o, run.Token));
            this.thread.Name = this.ThreadName;
            this.thread.IsBackground = this.IsBackground;
            this.thread.Start();
        }

        /// <summary>
        /// Ends the loop and waits for the current run to finish (when not called from the loop itself).
        /// </summary>
        public virtual void Stop()
        {
            this.Cancel = true;

            Thread t = this.thread;
            if (t != null && t != Thread.CurrentThread && t.IsAlive)
                t.Join(2000);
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
        protected virtual void ExecuteDoWork(object o)
        {
        }

        #endregion

        #region Private methods

        private void Run(object o, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                this.IsBusy = true;
                try
                {
                    this.ExecuteDoWork(o);
                }
                catch (Exception e)
                {
                    LoggerEngine.Instance.AppendLog(this.ThreadName + " error: " + e.Message, ENUM_LogType.ERROR);
                }
                finally
                {
                    this.IsBusy = false;
                }

                if (token.IsCancellationRequested)
                    break;

                token.WaitHandle.WaitOne(Math.Max(this.Interval, 0));
            }
        }

        #endregion
    }
}
