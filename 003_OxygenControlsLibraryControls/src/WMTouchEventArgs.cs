/*
 * Carries the point of a Windows pointer message, as raised by TouchControl (client
 * coordinates) and TouchLabel (screen coordinates).
 */
using System;

namespace OxygenControlsLibrary.Controls
{
    public class WMTouchEventArgs : EventArgs
    {
        public int LocationX { get; set; }
        public int LocationY { get; set; }
    }
}
