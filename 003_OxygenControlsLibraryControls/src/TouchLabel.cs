/*
 * A Label that raises internal TouchDown, TouchMove and TouchUp events from Windows pointer
 * messages. Unlike TouchControl, it passes the coordinates from the message as they are, in screen
 * space, without PointToClient. Move messages are marked handled and not passed on, while press,
 * release and everything else reach the normal Label handling.
 */
using System;
using System.Security.Permissions;
using System.Windows.Forms;

namespace OxygenControlsLibrary.Controls
{
    public class TouchLabel : Label
    {
        const int WM_POINTERUPDATE = 0x0245;
        const int WM_POINTERDOWN = 0x0246;
        const int WM_POINTERUP = 0x0247;
        internal event EventHandler<WMTouchEventArgs> TouchDown;
        internal event EventHandler<WMTouchEventArgs> TouchUp;
        internal event EventHandler<WMTouchEventArgs> TouchMove;

        [SecurityPermissionAttribute(SecurityAction.Demand)]
        public TouchLabel()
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
        /// Position comes from LParam: low 16 bits are x and high 16 bits are y, cast through Int16
        /// so negative coordinates survive.
        /// </summary>
        [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            bool bTouchDown = false;
            switch (m.Msg)
            {
                case WM_POINTERDOWN:
                    {
                        int iX = (Int16)(m.LParam.ToInt64());
                        int iY = (Int16)(m.LParam.ToInt64() >> 16);

                        // LocationX and LocationY here are screen coordinates; a subscriber needs
                        // PointToClient to get positions inside the label.
                        if (TouchDown != null)
                            TouchDown(this, new WMTouchEventArgs() { LocationX = iX, LocationY = iY });
                    }
                    break;
                case WM_POINTERUP:
                    {
                        int iX = (Int16)(m.LParam.ToInt64());
                        int iY = (Int16)(m.LParam.ToInt64() >> 16);

                        if (TouchUp != null)
                            TouchUp(this, new WMTouchEventArgs() { LocationX = iX, LocationY = iY });
                    }
                    break;
                case WM_POINTERUPDATE: // move è interpretato come down nel pc
                    {
                        // Setting this makes the message return 1 below and skips the base
                        // handler.
                        bTouchDown = true;
                        int iX = (Int16)(m.LParam.ToInt64());
                        int iY = (Int16)(m.LParam.ToInt64() >> 16);

                        if (TouchMove != null)
                            TouchMove(this, new WMTouchEventArgs() { LocationX = iX, LocationY = iY });
                    }
                    break;
            }

            // Only the update message bypasses base.WndProc; every other message keeps normal
            // Label behaviour.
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
