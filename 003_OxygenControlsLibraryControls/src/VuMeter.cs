/*
 * Draws a level meter from a Vu model: a row or column of Bricks equal bricks, from Minimum at the
 * bottom (or left) to Maximum at the top (or right). Each brick covers an equal share of the range
 * and is lit while Value lies above its lower end. Lit bricks take ValueColor, or ThresholdColor
 * from the brick at Threshold upward when Threshold is above Minimum. The brick that holds Peak is
 * drawn in PeakColor while Peak is above Minimum. Unlit bricks are drawn in their colour at
 * Brightness alpha, so 0 leaves them dark. Every property forwards to the model, which clamps the
 * values, and repaints.
 */
namespace OxygenControlsLibrary.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    [Serializable]
    [Designer(typeof(SliderDesigner))]
    [ToolboxBitmap(typeof(ProgressBar))]
    [DefaultProperty("Name")]
    public class VuMeter : UserControl, IBackColor
    {
        /// <summary>
        /// Pixels between neighbouring bricks.
        /// </summary>
        private const int BrickGap = 1;

        private readonly Vu vu = new Vu();

        #region Public properties

        [Category("VuMeter"), Description("Gets or sets the vu meter direction.")]
        public SliderOrientation Direction
        {
            get => this.vu.Direction;
            set
            {
                if (this.vu.Direction == value)
                    return;
                this.vu.Direction = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the alpha of the unlit bricks.")]
        public byte Brightness
        {
            get => this.vu.Brightness;
            set
            {
                if (this.vu.Brightness == value)
                    return;
                this.vu.Brightness = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the number of bricks.")]
        public int Bricks
        {
            get => this.vu.Bricks;
            set
            {
                if (this.vu.Bricks == value)
                    return;
                this.vu.Bricks = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter minimum value.")]
        public int Minimum
        {
            get => this.vu.Minimum;
            set
            {
                if (this.vu.Minimum == value)
                    return;
                this.vu.Minimum = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter maximum value.")]
        public int Maximum
        {
            get => this.vu.Maximum;
            set
            {
                if (this.vu.Maximum == value)
                    return;
                this.vu.Maximum = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter value.")]
        public int Value
        {
            get => this.vu.Value;
            set
            {
                if (this.vu.Value == value)
                    return;
                this.vu.Value = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter value color.")]
        public Color ValueColor
        {
            get => this.vu.ValueColor;
            set
            {
                if (this.vu.ValueColor == value)
                    return;
                this.vu.ValueColor = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter peak value.")]
        public int Peak
        {
            get => this.vu.Peak;
            set
            {
                if (this.vu.Peak == value)
                    return;
                this.vu.Peak = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter peak color.")]
        public Color PeakColor
        {
            get => this.vu.PeakColor;
            set
            {
                if (this.vu.PeakColor == value)
                    return;
                this.vu.PeakColor = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter threshold value.")]
        public int Threshold
        {
            get => this.vu.Threshold;
            set
            {
                if (this.vu.Threshold == value)
                    return;
                this.vu.Threshold = value;
                this.Invalidate();
            }
        }

        [Category("VuMeter"), Description("Gets or sets the vu meter threshold color.")]
        public Color ThresholdColor
        {
            get => this.vu.ThresholdColor;
            set
            {
                if (this.vu.ThresholdColor == value)
                    return;
                this.vu.ThresholdColor = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Kept in the model as well, which paints the space around the bricks with it.
        /// </summary>
        public override Color BackColor
        {
            get => base.BackColor;
            set
            {
                base.BackColor = value;
                this.vu.BackColor = value;
                this.Invalidate();
            }
        }

        #endregion

        public VuMeter()
        {
            this.DoubleBuffered = true;
            this.BackColor = Color.Black;
            this.Size = new Size(10, 100);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.Clear(this.vu.BackColor);
            this.DrawBricks(e.Graphics);
        }

        /// <summary>
        /// With 10 bricks over 0..100 on a 10x100 vertical meter each brick is 9.1 pixels high;
        /// Value 50 lights the five bottom bricks (lower ends 0 to 40).
        /// </summary>
        private void DrawBricks(Graphics g)
        {
            int n = this.vu.Bricks;
            double range = this.vu.Maximum - this.vu.Minimum;
            if (range <= 0)
                return;
            bool vertical = this.vu.Direction == SliderOrientation.Vertical;
            int length = vertical ? this.Height : this.Width;
            float brick = (length - BrickGap * (n - 1)) / (float)n;
            if (brick <= 0)
                return;
            for (int i = 0; i < n; i++)
            {
                double low = this.vu.Minimum + range * i / n;
                double high = this.vu.Minimum + range * (i + 1) / n;
                bool lit = this.vu.Value > low;
                bool peak = this.vu.Peak > this.vu.Minimum && this.vu.Peak > low && this.vu.Peak <= high;
                Color color = peak ? this.vu.PeakColor :
                    this.vu.Threshold > this.vu.Minimum && low >= this.vu.Threshold ? this.vu.ThresholdColor : this.vu.ValueColor;
                if (!lit && !peak)
                {
                    if (this.vu.Brightness == 0)
                        continue;
                    color = Color.FromArgb(this.vu.Brightness, color);
                }
                float offset = i * (brick + BrickGap);
                RectangleF rect = vertical ?
                    new RectangleF(0, this.Height - offset - brick, this.Width, brick) :
                    new RectangleF(offset, 0, brick, this.Height);
                using (SolidBrush brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, rect);
                }
            }
        }
    }
}
