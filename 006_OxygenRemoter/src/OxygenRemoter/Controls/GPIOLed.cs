/*
 * Draws a round status led whose fill colour follows one on/off flag. Setting LedOn or either
 * colour repaints the control, and the paint reads all three fields.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace OxygenRemoter.Controls
{
    /// <summary>
    /// Round status led of the GPIO panels: LedOnColor when on, LedOffColor when off.
    /// </summary>
    public class GPIOLed : Control
    {
        #region Fields

        /// <summary>
        /// Starts off, so a new led is drawn in LedOffColor, gray by default.
        /// </summary>
        private bool ledOn = false;
        private Color ledOnColor = Color.White;
        private Color ledOffColor = Color.Gray;

        #endregion Fields

        #region Properties

        [Category("Led")]
        public bool LedOn
        {
            get { return ledOn; }
            set
            {
                // An unchanged state returns early and skips the repaint, while the colour setters
                // repaint on every set.
                if (ledOn == value) return;
                ledOn = value;
                this.Invalidate();
            }
        }

        [Category("Led")]
        public Color LedOnColor
        {
            get { return ledOnColor; }
            set { ledOnColor = value; this.Invalidate(); }
        }

        [Category("Led")]
        public Color LedOffColor
        {
            get { return ledOffColor; }
            set { ledOffColor = value; this.Invalidate(); }
        }

        #endregion Properties

        #region Constructors

        public GPIOLed()
        {
            // Double buffering avoids flicker when the led repaints.
            this.DoubleBuffered = true;
            this.Size = new Size(16, 16);
        }

        #endregion Constructors

        #region Methods

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Anti-aliasing smooths the circle's edge.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The diameter is the shorter side minus 4 pixels, centred in the control; the default
            // 16 × 16 gives a 12-pixel circle at (2, 2).
            int d = System.Math.Min(this.Width, this.Height) - 4;
            using (SolidBrush b = new SolidBrush(ledOn ? ledOnColor : ledOffColor))
            {
                e.Graphics.FillEllipse(b, (this.Width - d) / 2, (this.Height - d) / 2, d, d);
            }
        }

        #endregion Methods
    }
}
