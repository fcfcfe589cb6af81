/*
 * Draws a date and time clock face onto a Graphics, the drawing engine of DigitalDateTimeClock and
 * the sibling of TimeClock: the same ring of dots every 30 degrees and inner ring of dots for the
 * elapsed seconds, with the time written by LongTimePattern across the centre, the date written by
 * ShortDatePattern below it and an optional image above. Resize must run before Paint: it turns
 * the size into centre, radii, fonts and text rectangles, which Paint only reads. The instance
 * owns the Graphics given to its constructor, the Font set on it and the loaded image, and Dispose
 * releases them all.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;

namespace OxygenControlsLibrary.Controls
{
    public class DateTimeClock : IDisposable
    {
        #region Fields

        /// <summary>
        /// Used only for text measuring in Resize.
        /// </summary>
        private Graphics objGraphics;
        private StringFormat sf;

        private float centerX;
        private float centerY;
        private double radiusDot;
        private double radiusFiveSeconds;
        private double radiusSeconds;
        private Rectangle rectTime;
        private Rectangle rectDate;
        private Rectangle rectImage;
        private Font fontTime;
        private Font fontDate;
        private Font font;
        private Image image = null;
        private string imagePath = string.Empty;

        #endregion

        #region Properties

        public ClockStyle ClockStyle { get; set; } = ClockStyle.SingleStyle;

        /// <summary>
        /// Setting the path loads the file at once; a missing or unreadable file keeps the current
        /// image.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return this.imagePath;
            }
            set
            {
                this.imagePath = value;
                this.ChangeImage();
            }
        }

        public bool ImageVisible { get; set; } = true;

        public Color ColorTextTime { get; set; } = Color.White;

        public Color ColorTextDate { get; set; } = Color.White;

        public Color ColorSeconds { get; set; } = Color.White;

        public Color ColorFiveSeconds { get; set; } = Color.Yellow;

        /// <summary>
        /// The time shown; its Second drives the inner ring of dots.
        /// </summary>
        public DateTime Datetime { get; set; } = DateTime.Now;

        public string LongTimePattern { get; set; } = "HH:mm:ss";

        public string ShortDatePattern { get; set; } = "MM/dd/yyyy";

        /// <summary>
        /// Only its family and style are used; the text sizes follow the clock size. The clock owns
        /// the Font it is given and disposes the previous one.
        /// </summary>
        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                if (this.font != null && this.font != value)
                    this.font.Dispose();
                this.font = value;
                this.FontCalculate();
            }
        }

        #endregion

        public DateTimeClock(Graphics g)
        {
            this.objGraphics = g;
            this.sf = new StringFormat();
            this.sf.Alignment = StringAlignment.Center;
            this.sf.LineAlignment = StringAlignment.Center;
            this.sf.FormatFlags = StringFormatFlags.NoClip;
        }

        ~DateTimeClock()
        {
            this.DeInit();
        }

        public void Dispose()
        {
            this.DeInit();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lays the face out in a rectangle of the given size at the origin, with the same radii as
        /// TimeClock: for 300x400 the outer ring has radius 142.5 and dots of radius 5.
        /// </summary>
        public void Resize(Size objSize)
        {
            if (this.objGraphics == null)
                return;
            this.centerX = objSize.Width / 2f;
            this.centerY = objSize.Height / 2f;
            if (this.centerX < this.centerY)
            {
                this.radiusDot = this.centerX / 30f;
                this.radiusFiveSeconds = this.centerX - 1.5 * this.radiusDot;
            }
            else
            {
                this.radiusDot = this.centerY / 34f;
                this.radiusFiveSeconds = this.centerY - 1.5 * this.radiusDot;
            }
            this.radiusSeconds = this.radiusFiveSeconds - 2 * this.radiusDot;

            this.FontCalculate();

            // The time takes the middle band of the inner ring, the date the band below it and the
            // image the band above it; each band is as wide as the inner ring allows.
            int width = (int)(this.radiusSeconds * 1.6);
            int timeHeight = (int)(this.radiusSeconds * 0.4);
            int bandHeight = (int)(this.radiusSeconds * 0.3);
            int x = (int)(this.centerX - width / 2f);
            this.rectTime = new Rectangle(x, (int)(this.centerY - timeHeight / 2f), width, timeHeight);
            this.rectDate = new Rectangle(x, this.rectTime.Bottom, width, bandHeight);
            this.rectImage = new Rectangle(x + width / 4, this.rectTime.Top - bandHeight, width / 2, bandHeight);
        }

        public void Paint(Graphics g)
        {
            if (g == null)
                return;
            GraphicsState st = g.Save();
            try
            {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                this.DrawFiveSeconds(g);
                this.DrawSeconds(g);
                this.DrawText(g);
                this.DrawImage(g);
            }
            finally
            {
                g.Restore(st);
            }
        }

        #region Private

        private void DeInit()
        {
            try
            {
                if (this.image != null)
                {
                    this.image.Dispose();
                    this.image = null;
                }
                if (this.objGraphics != null)
                {
                    this.objGraphics.Dispose();
                    this.objGraphics = null;
                }
                if (this.sf != null)
                {
                    this.sf.Dispose();
                    this.sf = null;
                }
                if (this.fontTime != null)
                {
                    this.fontTime.Dispose();
                    this.fontTime = null;
                }
                if (this.fontDate != null)
                {
                    this.fontDate.Dispose();
                    this.fontDate = null;
                }
                if (this.font != null)
                {
                    this.font.Dispose();
                    this.font = null;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the time and date fonts from the Font's family and style, sized to the inner
        /// ring; before the first Resize there is nothing to size them to.
        /// </summary>
        private void FontCalculate()
        {
            if (this.font == null || this.radiusSeconds <= 0)
                return;
            if (this.fontTime != null)
                this.fontTime.Dispose();
            if (this.fontDate != null)
                this.fontDate.Dispose();
            this.fontTime = new Font(this.font.FontFamily, (float)this.radiusSeconds / 5f, this.font.Style, GraphicsUnit.Pixel);
            this.fontDate = new Font(this.font.FontFamily, (float)this.radiusSeconds / 9f, this.font.Style, GraphicsUnit.Pixel);
        }

        private void ChangeImage()
        {
            if (!this.ImageVisible)
                return;
            if (!File.Exists(this.imagePath))
                return;
            try
            {
                Image loaded = Image.FromFile(this.imagePath);
                if (this.image != null)
                    this.image.Dispose();
                this.image = loaded;
            }
            catch
            {
            }
        }

        private void FillDot(Graphics g, Color col, RectangleF rect)
        {
            if (this.ClockStyle == ClockStyle.SingleStyle)
            {
                using (SolidBrush brush = new SolidBrush(col))
                {
                    g.FillEllipse(brush, rect);
                }
            }
            else if (this.ClockStyle == ClockStyle.BlendStyle)
            {
                // Radial gradient from the colour at the rim to a white centre set a third in from
                // the top left, for a lit look; a white rim uses a transparent centre.
                using (GraphicsPath path = new GraphicsPath())
                {
                    path.AddEllipse(rect);
                    using (PathGradientBrush brush = new PathGradientBrush(path))
                    {
                        brush.SurroundColors = new Color[] { col };
                        brush.CenterColor = col == Color.White ? Color.Transparent : Color.White;
                        brush.CenterPoint = new PointF(rect.Left + rect.Width / 3f, rect.Top + rect.Height / 3f);
                        g.FillEllipse(brush, rect);
                    }
                }
            }
        }

        /// <summary>
        /// Twelve dots every 30 degrees on the outer ring.
        /// </summary>
        private void DrawFiveSeconds(Graphics g)
        {
            for (int i = 0; i < 360; i += 30)
            {
                double angle = i * Math.PI / 180;
                this.FillDot(g, this.ColorFiveSeconds, new RectangleF(
                    (float)(this.centerX + this.radiusFiveSeconds * Math.Cos(angle) - this.radiusDot),
                    (float)(this.centerY + this.radiusFiveSeconds * Math.Sin(angle) - this.radiusDot),
                    (float)(2 * this.radiusDot), (float)(2 * this.radiusDot)));
            }
        }

        /// <summary>
        /// Second + 1 dots on the inner ring, clockwise from 12 o'clock at 6 degrees a second.
        /// </summary>
        private void DrawSeconds(Graphics g)
        {
            float size = (float)(this.radiusDot * 0.9 * 1.5);
            for (int i = 0; i <= this.Datetime.Second * 6; i += 6)
            {
                double angle = (i - 90) * Math.PI / 180;
                this.FillDot(g, this.ColorSeconds, new RectangleF(
                    (float)(this.centerX + this.radiusSeconds * Math.Cos(angle) - size / 2),
                    (float)(this.centerY + this.radiusSeconds * Math.Sin(angle) - size / 2),
                    size, size));
            }
        }

        private void DrawText(Graphics g)
        {
            if (this.fontTime == null || this.fontDate == null)
                return;
            using (SolidBrush brush = new SolidBrush(this.ColorTextTime))
            {
                g.DrawString(this.Datetime.ToString(this.LongTimePattern), this.fontTime, brush, this.rectTime, this.sf);
            }
            using (SolidBrush brush = new SolidBrush(this.ColorTextDate))
            {
                g.DrawString(this.Datetime.ToString(this.ShortDatePattern), this.fontDate, brush, this.rectDate, this.sf);
            }
        }

        /// <summary>
        /// Fits the image into its band, keeping its aspect ratio, centred on the clock.
        /// </summary>
        private void DrawImage(Graphics g)
        {
            if (!this.ImageVisible || this.image == null)
                return;
            if (this.rectImage.Width <= 0 || this.rectImage.Height <= 0)
                return;
            float scale = Math.Min((float)this.rectImage.Width / this.image.Width, (float)this.rectImage.Height / this.image.Height);
            float width = this.image.Width * scale;
            float height = this.image.Height * scale;
            g.DrawImage(this.image, new RectangleF(this.centerX - width / 2, this.rectImage.Y + (this.rectImage.Height - height) / 2, width, height));
        }

        #endregion
    }
}
