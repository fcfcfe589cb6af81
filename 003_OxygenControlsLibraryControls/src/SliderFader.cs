/*
 * Draws a single-valued slider with a text label centred on its thumb, on top of the base Slider's
 * own painting. The label rectangle is cached in labelArea by ResizeControls, which reads the
 * thumb's position and size from the base class. Resizing, moving the mouse and setting Value all
 * refresh that rectangle, and the label is drawn from it on paint.
 */
namespace OxygenControlsLibrary.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Linq;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using Axel.Tools;
    using Axel.Widgets;
    using static OxygenControlsLibrary.Core.UniGrid;

    /// <summary>
    /// This class represents a standard slider fader control.
    /// </summary>
    [Serializable()]
    [ToolboxBitmap(typeof(HScrollBar))]
    [Designer(typeof(SliderFaderDesigner))]
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Name")]
    public class SliderFader : Slider
    {
        /// <summary>
        /// Set only by ResizeControls. It stays empty until the thumb geometry is available, so no
        /// label is visible before then.
        /// </summary>
        private RectangleF labelArea = RectangleF.Empty;
        private string label = string.Empty;
        private Color labelColor = Color.Black;

        /// <summary>
        /// Gets or sets the fader label value.
        /// </summary>
        [Category("Fader")]
        [Description("Gets or sets the fader label value.")]
        public string Label
        {
            get { return label; }
            set
            {
                // Setting the same text again skips the repaint.
                if (string.Compare(label, value) == 0) return;
                label = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the fader label color.
        /// </summary>
        [Category("Fader")]
        [Description("Gets or sets the fader label color.")]
        public Color LabelColor
        {
            get { return labelColor; }
            set
            {
                if (labelColor == value) return;
                labelColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the fader value.
        /// </summary>
        [Category("Fader")]
        [Description("Gets or sets the fader value.")]
        public int Value
        {
            get { return Values[0]; }
            set
            {
                // An unset or empty Values array makes the setter do nothing.
                if (Values == null || Values.Length < 1) return;
                if (Values[0] == value) return;
                // Values is replaced with a new one-element array rather than changed in place, so
                // the base class receives a fresh array through its setter.
                Values = new[] { value };
                // Recomputes labelArea so the label follows the moved thumb.
                ResizeControls();
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SliderFader()
        {
            // Starts with exactly one value at Minimum, which ResizeControls requires.
            Values = new[] { Minimum };
            labelColor = Color.Black;
            label = string.Empty;
            labelArea = RectangleF.Empty;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The quality settings below are restored in the finally block, so they never stay on
            // the shared Graphics after painting.
            GraphicsState oldState = g.Save();
            try
            {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                // Drawn after base.OnPaint, so the label sits on top of the thumb.
                DrawlLabel(ref g);
            }
            finally
            {
                if (g != null && oldState != null) g.Restore(oldState);
            }
            g = null;
            oldState = null;

        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeControls();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Dragging can move the thumb, so the label area is recomputed and repainted on every
            // mouse move.
            ResizeControls();
            Invalidate();
        }

        private void DrawlLabel(ref Graphics g)
        {
            if (g == null) return;
            if (string.IsNullOrEmpty(label)) return;
            using (StringFormat drawFormatCenter = new StringFormat())
            {
                drawFormatCenter.Alignment = StringAlignment.Center;
                drawFormatCenter.LineAlignment = StringAlignment.Center;
                // A disabled control shows a lighter shade of the label colour instead of hiding
                // the label.
                Color _color = Enabled ? labelColor : ControlPaint.Light(labelColor);
                using (SolidBrush drawBrush = new SolidBrush(_color))
                {
                    g.DrawString(label, Font, drawBrush, labelArea, drawFormatCenter);
                }
            }
        }

        private void ResizeControls()
        {
            if (xBrick == null) return;
            if (yBrick == null) return;
            if (xBrick.Count != yBrick.Count) return;
            int _count = xBrick.Count;
            // Positions only one label, so any state other than exactly one brick leaves labelArea
            // unchanged.
            if (_count != 1) return;
            // The half-pixel offset applies across the thumb: to x when vertical and to y when
            // horizontal.
            float x = xBrick[0] + (Direction == SliderOrientation.Horizontal ? 0 : 0.5f);
            float y = yBrick[0] + (Direction == SliderOrientation.Horizontal ? 0.5f : 0);
            // The rectangle is inset by a quarter of SliderThickness at the top and is half of it
            // shorter. For example, with SliderThickness 8 it starts 2 below the brick and is 4
            // shorter.
            labelArea = new RectangleF(x, y + (SliderThickness / 4), brickSize.Width, brickSize.Height - (SliderThickness / 2));
        }
    }
}
