/*
 * Draws and drives a rotary knob: a round body in BackColor on ParentColor, a dim track arc of 270
 * degrees from the lower left (Minimum) clockwise to the lower right (Maximum), the value arc over
 * it in ForeColor and a pointer from the centre to the value. Mouse and touch input share one
 * path, as in Fader: a press stores the point, each move turns the vertical motion into a value
 * step through SetValue (up raises the value, the whole range over twice the control height), and
 * release clears the press. SetValue clamps to Minimum and Maximum and raises ValueChanged only on
 * a real change.
 */
namespace OxygenControlsLibrary.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    [Serializable]
    [Designer(typeof(FaderDesigner))]
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Name")]
    [ToolboxBitmap(typeof(TrackBar))]
    public class Knob : TouchControl, IParentColor, IBackColor
    {
        #region Public events

        /// <summary>
        /// Raised from SetValue with the previous and the new value, after clamping, and only when
        /// the value really changes.
        /// </summary>
        public event KnobValueChangedHandler ValueChanged;

        #endregion

        #region Public properties

        [Category("Knob")]
        [Description("Gets or sets the knob border size value.")]
        public int Border
        {
            get => this.border;
            set
            {
                if (this.border == value)
                    return;
                if (value < 0)
                    return;
                if (value > this.Height / 4 | value > this.Width / 4)
                    return;
                this.border = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Clamped so it never exceeds Maximum; the value is brought into range by the next
        /// SetValue, as in Fader.
        /// </summary>
        [Category("Knob")]
        [Description("Gets or sets the knob minimum value.")]
        public double Minimum
        {
            get => this.min;
            set
            {
                if (this.min == value)
                    return;
                this.min = value > this.max ? this.max : value;
                this.Invalidate();
            }
        }

        [Category("Knob")]
        [Description("Gets or sets the knob maximum value.")]
        public double Maximum
        {
            get => this.max;
            set
            {
                if (this.max == value)
                    return;
                this.max = value < this.min ? this.min : value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Writes are dropped while a press is active, so outside updates cannot turn the knob
        /// under the pointer; otherwise the value goes through SetValue.
        /// </summary>
        [Category("Knob")]
        [Description("Gets or sets the knob value.")]
        public virtual double Value
        {
            get => this.knob;
            set
            {
                if (!this.mouseLocation.IsEmpty)
                    return;
                this.SetValue(value);
            }
        }

        [Category("Design")]
        [Description("Gets or sets the parent color.")]
        public Color ParentColor
        {
            get => this.parentColor;
            set
            {
                if (this.parentColor == value)
                    return;
                this.parentColor = value;
                this.Invalidate();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Last point at which a drag changed the value; Point.Empty means no press is active.
        /// </summary>
        private Point mouseLocation = Point.Empty;
        /// <summary>
        /// Angle of Minimum and the sweep up to Maximum, in degrees clockwise from 3 o'clock.
        /// </summary>
        private const float StartAngle = 135f;
        private const float SweepAngle = 270f;
        private int border = 2;
        private double min = 0;
        private double max = 100;
        private double knob = 0;
        private Color parentColor = Color.Black;

        #endregion

        public Knob()
        {
            this.DoubleBuffered = true;
            this.parentColor = Color.Black;
            this.BackColor = Color.Black;
            this.ForeColor = Color.White;
            this.Size = new Size(60, 60);

            this.TouchDown += this.OnTouchDownHandler;
            this.TouchUp += this.OnTouchUpHandler;
            this.TouchMove += this.OnTouchMoveHandler;
        }

        #region Overrides

        protected void OnTouchDownHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;
            this.KnobCursorDown(new Point(e.LocationX, e.LocationY));
        }

        protected void OnTouchUpHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;
            this.KnobCursorUp();
        }

        protected void OnTouchMoveHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;
            this.KnobCursorMove(new Point(e.LocationX, e.LocationY));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            this.KnobCursorDown(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Left)
                return;
            this.KnobCursorUp();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left)
                return;
            this.KnobCursorMove(e.Location);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            GraphicsState state = g.Save();
            try
            {
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(this.parentColor);
                this.DrawKnob(g);
            }
            finally
            {
                g.Restore(state);
            }
        }

        protected override void Dispose(bool disposing)
        {
            this.TouchDown -= this.OnTouchDownHandler;
            this.TouchUp -= this.OnTouchUpHandler;
            this.TouchMove -= this.OnTouchMoveHandler;
            base.Dispose(disposing);
        }

        #endregion

        #region Private

        private void KnobCursorDown(Point pt)
        {
            this.mouseLocation = pt;
        }

        private void KnobCursorUp()
        {
            this.mouseLocation = Point.Empty;
            this.Invalidate();
        }

        /// <summary>
        /// Range 0..100 on a 60 pixel knob: moving up 12 pixels adds 10.
        /// </summary>
        private void KnobCursorMove(Point pt)
        {
            if (this.mouseLocation.IsEmpty)
                return;
            if (this.max == this.min || this.Height <= 0)
                return;
            int delta = this.mouseLocation.Y - pt.Y;
            if (delta == 0)
                return;
            this.SetValue(this.knob + delta * (this.max - this.min) / (this.Height * 2.0));
            this.mouseLocation = pt;
        }

        private void SetValue(double value)
        {
            if (value > this.max)
                value = this.max;
            if (value < this.min)
                value = this.min;
            if (this.knob == value)
                return;
            double prev = this.knob;
            this.knob = value;
            this.ValueChanged?.Invoke(this, new KnobEventArgs(prev, this.knob));
            this.Invalidate();
        }

        private void DrawKnob(Graphics g)
        {
            // The body is the largest circle that fits, less the track width on every side.
            int track = Math.Max(this.border * 2, 2);
            float size = Math.Min(this.Width, this.Height) - track * 2;
            if (size <= 0)
                return;
            RectangleF body = new RectangleF((this.Width - size) / 2f, (this.Height - size) / 2f, size, size);
            RectangleF ring = RectangleF.Inflate(body, track / 2f, track / 2f);
            float fraction = this.max == this.min ? 0f : (float)((this.knob - this.min) / (this.max - this.min));
            float angle = StartAngle + SweepAngle * fraction;
            Color fore = this.Enabled ? this.ForeColor : ControlPaint.Light(this.ForeColor);

            using (SolidBrush brush = new SolidBrush(this.BackColor))
            {
                g.FillEllipse(brush, body);
            }
            using (Pen pen = new Pen(ControlPaint.Dark(fore), track))
            {
                g.DrawArc(pen, ring, StartAngle, SweepAngle);
            }
            using (Pen pen = new Pen(fore, track))
            {
                if (fraction > 0)
                    g.DrawArc(pen, ring, StartAngle, SweepAngle * fraction);
                double radians = angle * Math.PI / 180;
                PointF center = new PointF(body.X + size / 2f, body.Y + size / 2f);
                g.DrawLine(pen, center.X + (float)(size / 6 * Math.Cos(radians)), center.Y + (float)(size / 6 * Math.Sin(radians)),
                    center.X + (float)(size / 2 * Math.Cos(radians)), center.Y + (float)(size / 2 * Math.Sin(radians)));
            }
        }

        #endregion
    }
}
