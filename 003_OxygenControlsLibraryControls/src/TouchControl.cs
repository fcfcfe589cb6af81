/*
 * A user control that turns Windows pointer messages for press, move and release into internal
 * TouchDown, TouchMove and TouchUp events. Each event carries the touch point converted to this
 * control's client coordinates. Press and release still go on to normal processing, while move
 * messages are marked handled and stop here. Only code in the same assembly can subscribe to the
 * events.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls
{
    public class TouchControl : UserControl
    {
        /// <summary>
        /// Standard Win32 pointer message IDs for update (move), down and up.
        /// </summary>
        const int WM_POINTERUPDATE = 0x0245;
        const int WM_POINTERDOWN = 0x0246;
        const int WM_POINTERUP = 0x0247;
        internal event EventHandler<WMTouchEventArgs> TouchDown;
        internal event EventHandler<WMTouchEventArgs> TouchUp;
        internal event EventHandler<WMTouchEventArgs> TouchMove;

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public TouchControl()
            : base()
        {

        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnHandleDestroyed(System.EventArgs e)
        {
            base.OnHandleDestroyed(e);

        }

        /// <summary>
        /// Each case unpacks the position from LParam: low 16 bits are x, high 16 bits are y, both
        /// signed screen coordinates.
        /// </summary>
        [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            bool bTouchDown = false;
            switch (m.Msg)
            {
                case WM_POINTERDOWN:
                    {
                        // The Int16 cast keeps negative screen coordinates: an LParam of
                        // 0xFFF60032 gives x = 50 and y = -10.
                        int iX = (Int16)(unchecked((int)m.LParam.ToInt64()));
                        int iY = (Int16)(unchecked((int)m.LParam.ToInt64()) >> 16);
                        // Converts from screen to this control's client coordinates before raising
                        // the event.
                        Point tmpPoint = PointToClient(new Point(iX, iY));
                        if (TouchDown != null)
                            TouchDown(this, new WMTouchEventArgs() { LocationX = tmpPoint.X, LocationY = tmpPoint.Y });
                    }
                    break;
                case WM_POINTERUP:
                    {
                        int iX = (Int16)(unchecked((int)m.LParam.ToInt64()));
                        int iY = (Int16)(unchecked((int)m.LParam.ToInt64()) >> 16);
                        Point tmpPoint = PointToClient(new Point(iX, iY));
                        if (TouchUp != null)
                            TouchUp(this, new WMTouchEventArgs() { LocationX = tmpPoint.X, LocationY = tmpPoint.Y });
                    }
                    break;
                case WM_POINTERUPDATE:
                    {
                        // Flags the move so the message is marked handled below and not passed to
                        // the base handler.
                        bTouchDown = true;
                        int iX = (Int16)(unchecked((int)m.LParam.ToInt64()));
                        int iY = (Int16)(unchecked((int)m.LParam.ToInt64()) >> 16);
                        Point tmpPoint = PointToClient(new Point(iX, iY));
                        if (TouchMove != null)
                            TouchMove(this, new WMTouchEventArgs() { LocationX = tmpPoint.X, LocationY = tmpPoint.Y });
                    }
                    break;
            }

            // Only pointer updates return 1 without default processing; down, up and all other
            // messages go on to the base handler.
            if (bTouchDown)
            {
                m.Result = new IntPtr(1);
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
