/*
 * Small drawing and window helpers shared by the controls. ShowScrollBar is the managed form of
 * the Win32 call of the same name: it finds the control behind the handle and shows or hides its
 * horizontal, vertical or both scroll bars.
 */
using System;
using System.Windows.Forms;

namespace OxygenControlsLibrary.Controls
{
    public static class Helpers
    {
        #region Scroll bar identifiers

        public const int SB_HORZ = 0;
        public const int SB_VERT = 1;
        public const int SB_BOTH = 3;

        #endregion

        /// <summary>
        /// Alpha used while the pointer is over a control: halfway from the given alpha to fully
        /// opaque, so 127 becomes 191 and 255 stays 255.
        /// </summary>
        public static int GetHoverAlphaRatio(int alpha)
        {
            return alpha + (255 - alpha) / 2;
        }

        /// <summary>
        /// Returns false when the handle belongs to no scrollable control of this process.
        /// </summary>
        public static bool ShowScrollBar(IntPtr hWnd, int wBar, bool bShow)
        {
            if (!(Control.FromHandle(hWnd) is ScrollableControl control))
                return false;

            // As with the Win32 call, an auto-scrolling control brings its bars back on its next
            // layout when its content needs them.
            if (wBar == SB_HORZ || wBar == SB_BOTH)
                control.HorizontalScroll.Visible = bShow;
            if (wBar == SB_VERT || wBar == SB_BOTH)
                control.VerticalScroll.Visible = bShow;
            return true;
        }
    }
}
