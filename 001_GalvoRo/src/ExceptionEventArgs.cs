/*
 * Event data that pairs an exception with a settable Cancel flag, both given at construction.
 */
using System;

namespace GalvoRo
{
    public class ExceptionEventArgs : EventArgs
    {
        public Exception Exception { get; set; }

        public bool Cancel { get; set; }

        public ExceptionEventArgs(Exception ex, bool cancel) : base()
        {
            Exception = ex;
            Cancel = cancel;
        }
    }
}
