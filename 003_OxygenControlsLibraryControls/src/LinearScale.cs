/*
 * Keeps nine ScaleLines ticks for -60 to 20 and lays them out across the control. ResizeControl
 * computes each tick's position and stores it in the tick, and painting only draws those stored
 * points. Layout must therefore run before a repaint whenever the size, orientation or handle
 * changes, so each of those handlers calls ResizeControl and then Invalidate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace OxygenControlsLibrary.Controls {
    public partial class LinearScale : UserControl {

        #region Properties

        [Category("Fader")]
        [Description("Gets or sets the linear scale direction.")]
        public SliderOrientation Direction {
            get => direction;
            // An unchanged value skips layout and repaint. Otherwise positions are recomputed
            // before invalidating, because OnPaint reads only the stored points.
            set {
                if (direction == value)
                    return;

                direction = value;

                ResizeControl();

                Invalidate();
            }
        }

        #endregion

        // INIT SCALE -60 to 20 steps of 10
        List<ScaleLines> scaleMeters = new List<ScaleLines>() { new ScaleLines(-60), new ScaleLines(-50), new ScaleLines(-40), new ScaleLines(-30), new ScaleLines(-20), new ScaleLines(-10), new ScaleLines(0), new ScaleLines(10), new ScaleLines(20) };

        #region Fields

        private SliderOrientation direction = SliderOrientation.Horizontal;

        #endregion

        public LinearScale() {
            // Double buffering avoids flicker from the full clear and redraw on each paint.
            DoubleBuffered = true;
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);

            // Layout depends on the control's final size, so it runs once the window handle exists
            // as well as on every resize.
            ResizeControl();

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            Graphics graphics = e.Graphics;
            // The quality settings below are undone in the finally block, so the Graphics returns
            // to its prior state after drawing.
            GraphicsState canvas = graphics.Save();

            try {
                graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                graphics.InterpolationMode = InterpolationMode.HighQualityBilinear;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                graphics.Clear(BackColor);

                DrawScale(ref graphics);
            }
            finally {
                if (graphics != null && canvas != null)
                    graphics.Restore(canvas);
            }
            graphics = null;
            canvas = null;
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            ResizeControl();

            Invalidate();
        }

        private void ResizeControl() {

            if (scaleMeters == null || !(scaleMeters.Count > 0))
                return;

            // Ticks are spread evenly between 10-pixel margins along the main axis: Width 180
            // gives part 160/8 = 20, placing ticks at x 10, 30, ..., 170.
            int padding = 10;
            double part = direction == SliderOrientation.Horizontal ? ((Width - (padding * 2)) * 1.0) / (scaleMeters.Count - 1) : ((Height - (padding * 2)) * 1.0) / (scaleMeters.Count - 1);

            for (int i = 0; i < scaleMeters.Count; i++) {
                var _part = part * i + padding;

                int x = direction == SliderOrientation.Horizontal ? (int)_part : 0;

                if (x > Width)
                    x = Width;

                // If the control is narrower than both margins, part goes negative and any
                // negative x is clamped to 0.
                if (direction == SliderOrientation.Horizontal && x < 0)
                    x = 0;

                // Vertical layout counts up from the bottom, so -60 sits lowest: Height 180 puts
                // the ticks at y 170 down to 10.
                int y = direction == SliderOrientation.Horizontal ? 0 : Height - (int)_part;

                if (y > Height)
                    y = Height;

                if (direction == default(SliderOrientation) && y < 0)
                    y = 0;

                scaleMeters[i].SetPoint(new Point(x, y), Size, direction);
            }
        }

        private void DrawScale(ref Graphics g) {
            if (g == null)
                return;

            if (scaleMeters == null || !(scaleMeters.Count > 0))
                return;

            if (Font == null)
                return;

            using (StringFormat format = new StringFormat()) {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;

                using (SolidBrush sbBrush = new SolidBrush(ForeColor)) {
                    using (Pen pen = new Pen(ForeColor)) {

                        for (int i = 0; i < scaleMeters.Count; i++) {
                            g.DrawLine(pen, scaleMeters[i].Line1[0], scaleMeters[i].Line1[1]);
                            g.DrawLine(pen, scaleMeters[i].Line2[0], scaleMeters[i].Line2[1]);
                            // Each label is centred on its anchor, shifted up by 1.5 times the
                            // font size minus 1. With Font.Size 8 that shift is 11, so in vertical
                            // layout (anchor 12 below the tick) the label is centred 1 pixel below
                            // its tick, between the edge lines.
                            g.DrawString(scaleMeters[i].ToString(), this.Font, sbBrush, scaleMeters[i].Text.X, scaleMeters[i].Text.Y - this.Font.Size * 1.5F + 1, format);
                        }
                    }
                }
            }
        }
    }
}
