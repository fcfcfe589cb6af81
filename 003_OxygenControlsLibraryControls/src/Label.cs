/*
 * The library's text label: a Windows Forms Label, double buffered like the other controls of
 * this library. TouchLabel builds on it.
 */
using System.ComponentModel;
using System.Drawing;

namespace OxygenControlsLibrary.Controls
{
    [ToolboxBitmap(typeof(System.Windows.Forms.Label))]
    [DefaultProperty("Text")]
    public class Label : System.Windows.Forms.Label
    {
        public Label()
            : base()
        {
            this.DoubleBuffered = true;
        }
    }
}
