/*
 * Adds a cancellable wrapper around HttpWebRequest's async response call and two screen helpers:
 * one tests whether a rectangle touches any monitor, the other reads the working area of a
 * control's screen.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using System.Windows.Forms;

namespace OxygenRemoter {
    public static class Extensions{
        public static async Task<HttpWebResponse> GetResponseAsync(this HttpWebRequest request, CancellationToken ct) {
            // Cancelling the token aborts the request; the registration is disposed when the
            // method exits, so a later cancel no longer affects it.
            using (ct.Register(() => request.Abort(), useSynchronizationContext: false)) {
                try {
                    var response = await request.GetResponseAsync();
                    return (HttpWebResponse)response;
                }
                catch (WebException ex) {
                    // An abort surfaces as WebException. It becomes OperationCanceledException
                    // only when this token was cancelled; other web errors are rethrown unchanged.
                    if (ct.IsCancellationRequested) {
                        // the WebException will be available as Exception.InnerException
                        throw new OperationCanceledException(ex.Message, ex, ct);
                    }
                    throw;
                }
            }
        }
    }

    public static class Forms {
        /// <summary>
        /// Verifica se la finestra corrente e' visibile nel rettangolo passato come parametro.
        /// </summary>
        /// <param name="rect">Rettangolo di riferimento.</param>
        /// <returns>Risultato della riceca.</returns>
        public static bool IsWindowVisible(Rectangle rect) {
            foreach (Screen s in Screen.AllScreens) {
                // Any overlap with one screen, even a single pixel, counts as visible.
                if (s.Bounds.IntersectsWith(rect))
                    return true;
            }
            return false;
        }

        public static bool GetScreenWorkingArea(Control ctrl, out Size sz) {
            sz = Size.Empty;

            if (ctrl == null)
                return false;

            Screen screen = Screen.FromControl(ctrl);
            if (screen == null)
                return false;

            // WorkingArea leaves out taskbars and docked toolbars on the screen that shows most of
            // the control.
            sz = screen.WorkingArea.Size;
            screen = null;

            return true;
        }

    }
}
