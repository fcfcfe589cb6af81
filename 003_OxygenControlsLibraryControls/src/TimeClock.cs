/*
 * Draws an analogue-style clock face onto a Graphics: a ring of dots every 30 degrees, an inner
 * ring of dots for the elapsed seconds, a large two-pair digital readout with a smaller pair below
 * it, and an optional image above the digits. Resize must run before Paint. It turns the target
 * rectangle into centre, radii, font sizes and text rectangles that all drawing methods read from
 * shared fields. Paint only reads that state, so a new size or Font takes effect on the next
 * Resize. The instance owns the Graphics given to its constructor, the Font set on it and the
 * loaded image, and DeInit releases them all.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms.Design;
using System.ComponentModel;

using System.Drawing;

namespace OxygenControlsLibrary.Controls
{
    public class TimeClock : IDisposable
    {

        /// <summary>
        /// Used only for text measuring in Resize; DeInit disposes it, so the caller hands
        /// ownership of this Graphics to the clock.
        /// </summary>
        private Graphics objGraphics;

        /// <summary>
        /// Spacing and dot radii in pixels, all derived from the centre in Resize; RADIUS_SECONDS
        /// is always 0.9 of RADIUS_FIVE_SECONDS.
        /// </summary>
        private double STEP_SEPARATOR;
        private double RADIUS_FIVE_SECONDS;
        private double RADIUS_SECONDS;
        /// <summary>
        /// Distances from the centre to the outer ring of 30-degree dots and to the inner ring of
        /// second dots.
        /// </summary>
        private double _radiusFiveSeconds;
        private double _radiusSeconds;
        private float _centerX;
        private float _centerY;
        /// <summary>
        /// Font sizes derived from the outer ring radius, used by FontCalculate to build the two
        /// digit fonts.
        /// </summary>
        private float _TextTimeHeight;
        private float _TextSecondsHeight;
        /// <summary>
        /// Text rectangles for the two big digit pairs, the separator and the small pair; sf
        /// right-aligns text, so each rectangle's right edge decides where its digit ends.
        /// </summary>
        private Rectangle _rectDigit1;
        private Rectangle _rectDigit2;
        private Rectangle _rectDigitDP;
        private Rectangle _rectDigit3;
        private Rectangle _rectDigit4;
        private Rectangle _rectDigitSec1;
        private Rectangle _rectDigitSec2;
        private Font _fontTextTime;
        private Font _fontTextSeconds;

        private Image _image = null;
        /// <summary>
        /// Box reserved for the image above the digits; DrawImage uses only its Y and Height plus
        /// the fitted size, and centres the image horizontally on the clock.
        /// </summary>
        private Rectangle _rectImage;
        private Size _imageSize;
        private StringFormat sf;
        private string _imagePath = "";

        private ClockStyle _style = ClockStyle.SingleStyle;

        public ClockStyle ClockStyle
        {
            get { return _style; }
            set { _style = value; }
        }


        /// <summary>
        /// Setting the path tries to load the file at once through ChangeImage; a missing or
        /// unreadable file leaves the current image in place without raising an error.
        /// </summary>
        [EditorAttribute(typeof(ComponentEditorForm), typeof(System.Drawing.Design.UITypeEditor))]

        [Browsable(false)]
        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
                ChangeImage();
            }
        }

        private bool _ImageVisible = true;
        /// <summary>
        /// Only gates drawing and loading: an ImagePath set while this is false is not loaded, and
        /// turning it true later does not reload it.
        /// </summary>
        public bool ImageVisible
        {
            get
            {
                return _ImageVisible;
            }
            set
            {
                _ImageVisible = value;
            }
        }

        private Color _colorTextTime = Color.White;
        public Color ColorTextTime
        {
            get
            {
                return _colorTextTime;
            }
            set
            {
                _colorTextTime = value;
            }
        }

        Color _colorTextSeconds = Color.White;
        public Color ColorTextSeconds
        {
            get
            {
                return _colorTextSeconds;
            }
            set
            {
                _colorTextSeconds = value;
            }
        }

        Color _ColorSeconds = Color.Yellow;
        public Color ColorSeconds
        {
            get
            {
                return _ColorSeconds;
            }
            set
            {
                _ColorSeconds = value;
            }
        }


        Color _ColorFiveSeconds = Color.White;
        public Color ColorFiveSeconds
        {
            get
            {
                return _ColorFiveSeconds;
            }
            set
            {
                _ColorFiveSeconds = value;
            }
        }

        private Font _Font;

        public Font Font
        {
            get
            {
                return _Font;
            }
            set
            {
                // The clock owns the Font it is given and disposes the previous one on
                // replacement, so a caller must not keep using a Font it has replaced.
                if (_Font != null)
                    _Font.Dispose();
                _Font = value;
                FontCalculate();
            }
        }

        private TimeSpan _TimeSpan;

        /// <summary>
        /// Only the Seconds component drives the dot ring; the digits use Hours, Minutes, Seconds
        /// or Milliseconds depending on TimeFormat.
        /// </summary>
        public TimeSpan Time
        {
            get { return _TimeSpan; }
            set { _TimeSpan = value; }
        }


        private ClockTimeFormat _TimeFormat = ClockTimeFormat.HHmmss;

        public ClockTimeFormat TimeFormat
        {
            get { return _TimeFormat; }
            set { _TimeFormat = value; }
        }

        /// <summary>
        /// Keeps g for measuring and builds the shared StringFormat: vertically centred and
        /// right-aligned, so digits line up against the right edge of their rectangles.
        /// </summary>
        public TimeClock(Graphics g)
        {
            this.objGraphics = g;
            this._TimeFormat = ClockTimeFormat.HHmmss;

            sf = new StringFormat();
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Far;
            sf.FormatFlags = StringFormatFlags.FitBlackBox;
            sf.FormatFlags = StringFormatFlags.NoClip;
        }

        /// <summary>
        /// Releases the same resources as Dispose when the object is collected without being
        /// disposed.
        /// </summary>
        ~TimeClock()
        {
            DeInit();
        }

        /// <summary>
        /// Draws with the given Graphics, not the stored one, so it can paint onto any surface once
        /// Resize has laid out the face.
        /// </summary>
        public void Paint(Graphics g)
        {
            if (g == null)
                return;
            // Saving and restoring in finally means the quality settings changed below never leak
            // back to the caller, even if drawing throws.
            GraphicsState st = g.Save();
            try
            {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

                // Draw order sets the layering: outer dots, then second dots, then digits, and the
                // image last on top.
                DrawFiveSeconds(g);
                DrawTime(g);
                DrawTextTime(g);
                DrawImage(g);
            }
            finally
            {
                if (g != null)
                {
                    if (st != null)
                        g.Restore(st);
                }
            }
            g = null;
            st = null;
        }

        /// <summary>
        /// Lays out everything from a rectangle. For example, at location (0,0) and size 300x400
        /// the centre is (150,200) and STEP_SEPARATOR is about 0.86. The width is the smaller half,
        /// so the first branch gives a dot radius of 5 and a ring radius of 150 - 7.5 = 142.5. The
        /// second dot radius is 4.5 and the inner ring radius is 142.5 - 10 = 132.5.
        /// </summary>
        public void Resize(Point objLocation, Size objSize)
        {
            if (this.objGraphics == null)
                return;
            _centerX = objLocation.X + (float)objSize.Width / 2;
            _centerY = objLocation.Y + (float)objSize.Height / 2;
            STEP_SEPARATOR = (_centerX - objLocation.X) / 175f;
            // Picks the smaller half side so the outer ring fits inside the shorter side;
            // the 1.5-dot margin keeps whole dots inside the rectangle.
            if (_centerX - objLocation.X < _centerY - objLocation.Y)
            {
                RADIUS_FIVE_SECONDS = (_centerX - objLocation.X) / 30f;
                _radiusFiveSeconds = _centerX - objLocation.X - 1.5 * RADIUS_FIVE_SECONDS;
            }
            else
            {
                RADIUS_FIVE_SECONDS = (_centerY - objLocation.Y) / 34f;
                _radiusFiveSeconds = _centerY - objLocation.Y - 1.5 * RADIUS_FIVE_SECONDS;
            }
            RADIUS_SECONDS = RADIUS_FIVE_SECONDS * 0.9;

            _radiusSeconds = _radiusFiveSeconds - 2 * RADIUS_FIVE_SECONDS;

            // Digit sizes follow the ring radius: with a radius of 142.5 the time text is about
            // 63.3 and the small pair 47.5. Bold fonts are trimmed slightly because they render
            // wider.
            _TextTimeHeight = (float)_radiusFiveSeconds * 4 / 9 + (_Font != null && (_Font.Style & FontStyle.Bold) > 0 ? -0.75f : 0);
            _TextSecondsHeight = (float)_radiusFiveSeconds * 2 / 6 + (_Font != null && (_Font.Style & FontStyle.Bold) > 0 ? -0.25f : 0);

            // Image box from the 30-degree point on the inner ring. With an inner radius of 132.5
            // and dot radius 5: x is about 35, width 61, height 109, and y lands about 51 px from
            // the top, which places the box above the digits.
            int x = (int)(_centerX - _radiusSeconds * Math.Cos(AngleToRadius(30)));
            int y;
            float width = Convert.ToSingle((_radiusSeconds) * Math.Sin(AngleToRadius(30)) - RADIUS_FIVE_SECONDS);
            float height = Convert.ToSingle((_radiusSeconds) * Math.Cos(AngleToRadius(30)) - RADIUS_FIVE_SECONDS);
            _rectImage = new Rectangle(x, (int)(_centerY + height - 2 * _radiusSeconds + RADIUS_FIVE_SECONDS + STEP_SEPARATOR * 2),
                                         (int)width, (int)height);
            // Runs after the box is recomputed so a loaded image is refitted to the new size.
            ResizeImage();

            // Rebuilds the digit fonts from the heights just computed; all measurements below
            // depend on these fonts.
            FontCalculate();
            // Separator rectangle sized to the measured ":" and centred exactly on the clock
            // centre.
            SizeF szDP = _fontTextTime != null ? objGraphics.MeasureString(":", _fontTextTime) : objSize;
            y = (int)(_centerY - (float)szDP.Height / 2);
            x = (int)(_centerX - (float)szDP.Width / 2);
            _rectDigitDP = new Rectangle(x, y, (int)szDP.Width, (int)szDP.Height);

            SizeF szDigit = _fontTextTime != null ? objGraphics.MeasureString("0", _fontTextTime) : objSize;
            y = (int)(_centerY - (float)szDigit.Height / 2);
            // Inner digits sit either side of the centre, overlapping the separator by a twelfth
            // or an eighth of its width. The outer digits sit half a digit further out plus
            // STEP_SEPARATOR, so the pairs read as HH:MM with tight spacing.
            x = (int)(_centerX - (float)szDigit.Width + szDP.Width / 12);
            _rectDigit2 = new Rectangle(x, y, (int)szDigit.Width, (int)szDigit.Height);
            x = (int)(_centerX - (float)szDP.Width / 8);
            _rectDigit3 = new Rectangle(x, y, (int)szDigit.Width, (int)szDigit.Height);

            x = (int)(_centerX - 1.5f * (float)szDigit.Width + szDP.Width / 12);
            _rectDigit1 = new Rectangle((int)(x - STEP_SEPARATOR), y, (int)szDigit.Width, (int)szDigit.Height);
            x = (int)(_centerX + (float)szDigit.Width / 2 - szDP.Width / 12);
            _rectDigit4 = new Rectangle((int)(x + STEP_SEPARATOR), y, (int)szDigit.Width, (int)szDigit.Height);

            // Small pair is placed below the main digits and split roughly around the centre, with
            // the second digit nudged right by STEP_SEPARATOR.
            SizeF szDigitSeconds = _fontTextSeconds != null ? objGraphics.MeasureString("0", _fontTextSeconds) : objSize;
            y = (int)(_centerY + (float)szDigitSeconds.Height / 2 - _TextSecondsHeight / 2);
            x = (int)(_centerX - (float)szDigitSeconds.Width * 3 / 4);
            _rectDigitSec1 = new Rectangle(x, y, (int)szDigitSeconds.Width, (int)szDigitSeconds.Height);
            x = (int)(_centerX - (float)szDigitSeconds.Width / 4);
            _rectDigitSec2 = new Rectangle((int)(x + STEP_SEPARATOR), y, (int)szDigitSeconds.Width, (int)szDigitSeconds.Height);
        }

        /// <summary>
        /// Convenience form for a clock that fills a surface from its top-left corner.
        /// </summary>
        public void Resize(Size objSize)
        {
            Resize(new Point(0, 0), objSize);
        }

        public void Dispose()
        {
            DeInit();
        }


        /// <summary>
        /// Shared by Dispose and the finalizer; every exception is swallowed so cleanup never
        /// throws. References are nulled where set, which makes a second call skip the image,
        /// Graphics and StringFormat.
        /// </summary>
        private void DeInit()
        {
            try
            {
                if (_image != null)
                {
                    _image.Dispose();
                    _image = null;
                }
                if (objGraphics != null)
                {
                    objGraphics.Dispose();
                    objGraphics = null;
                }
                if (sf != null)
                {
                    sf.Dispose();
                    sf = null;
                }
                if (_Font != null)
                    _Font.Dispose();
                if (_fontTextTime != null)
                    _fontTextTime.Dispose();
                if (_fontTextSeconds != null)
                    _fontTextSeconds.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the big and small fonts from the current Font's family, style and unit at the
        /// heights from Resize. When a height is not positive (Resize not yet run), the Font itself
        /// is used unchanged.
        /// </summary>
        private void FontCalculate()
        {
            if (_Font == null)
                return;
            if (_TextTimeHeight > 0)
            {
                if (_fontTextTime != null && _fontTextTime != _Font)
                    _fontTextTime.Dispose();
                _fontTextTime = new Font(_Font.FontFamily, _TextTimeHeight, _Font.Style, _Font.Unit, _Font.GdiCharSet);
            }
            else
            {
                _fontTextTime = _Font;
            }
            if (_TextSecondsHeight > 0)
            {
                if (_fontTextSeconds != null && _fontTextSeconds != _Font)
                    _fontTextSeconds.Dispose();
                _fontTextSeconds = new Font(_Font.FontFamily, _TextSecondsHeight, _Font.Style, _Font.Unit, _Font.GdiCharSet);
            }
            else
            {
                _fontTextSeconds = _Font;
            }
        }

        /// <summary>
        /// Loads only when images are visible and the file exists; on success the image is fitted
        /// to the current box at once.
        /// </summary>
        private void ChangeImage()
        {
            if (_ImageVisible == false)
                return;
            if (File.Exists(_imagePath) == false)
                return;
            try
            {
                _image = Image.FromFile(_imagePath);
                ResizeImage();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Fits the image inside _rectImage while keeping its aspect ratio, scaling up or down. For
        /// example, a 200x100 image in a 61x109 box has ratio 2 &gt; 0.56, so it fills the width:
        /// 61 x 30 (integer division).
        /// </summary>
        private void ResizeImage()
        {
            if (_image == null)
                return;
            if (_image.Height > _image.Width) //image più alta che larga
            {
                if (((double)_image.Width / _image.Height) > ((double)_rectImage.Width / _rectImage.Height))
                {
                    _imageSize = new Size(_rectImage.Width, _rectImage.Width * _image.Height / _image.Width); //solo restringere (riempire la width)
                }
                else
                {
                    _imageSize = new Size(_rectImage.Height * _image.Width / _image.Height, _rectImage.Height);
                }
            }
            else
            {
                if (((double)_image.Width / _image.Height) > ((double)_rectImage.Width / _rectImage.Height))
                {
                    _imageSize = new Size(_rectImage.Width, _rectImage.Width * _image.Height / _image.Width); //solo restringere (riempire la width)
                }
                else
                {
                    _imageSize = new Size(_rectImage.Height * _image.Width / _image.Height, _rectImage.Height);
                }
            }
        }

        /// <summary>
        /// Fills a circle with a radial gradient from col at the rim to a white centre. A white rim
        /// uses a transparent centre instead, so the highlight still shows.
        /// </summary>
        private void DrawBlendCircle(ref Graphics g, Color col, Rectangle rect)
        {
            using (GraphicsPath myPath = new GraphicsPath())
            {
                myPath.AddEllipse(rect);
                using (PathGradientBrush myPathGradientBrush = new PathGradientBrush(myPath))
                {
                    myPathGradientBrush.SurroundColors = new Color[] { col };
                    if (col == Color.White)
                    {
                        myPathGradientBrush.CenterColor = Color.Transparent;
                    }
                    else
                    {
                        myPathGradientBrush.CenterColor = Color.White;
                    }

                    // Moving the gradient centre to one third from the top-left gives the dot a
                    // lit, spherical look.
                    myPathGradientBrush.CenterPoint = new Point((int)(rect.Left + (rect.Width / 3.0)), (int)(rect.Top + (rect.Height / 3.0)));
                    g.FillEllipse(myPathGradientBrush, rect);
                }
                myPath.Reset();
            }
        }

        /// <summary>
        /// Outer ring of dots at 30-degree steps; angle 0 points right (3 o'clock) and, with screen
        /// y growing downward, angles increase clockwise.
        /// </summary>
        private void DrawFiveSeconds(Graphics g)
        {
            Rectangle r;
            double angle = AngleToRadius(30);
            for (int i = 0; i <= 360; i += 30)
            {
                r = new Rectangle((int)(_centerX + _radiusFiveSeconds * Math.Cos(AngleToRadius(i)) - RADIUS_FIVE_SECONDS),
                    (int)(_centerY + _radiusFiveSeconds * Math.Sin(AngleToRadius(i)) - RADIUS_FIVE_SECONDS),
                    (int)(2 * RADIUS_FIVE_SECONDS),
                    (int)(RADIUS_FIVE_SECONDS * 2)
                    );
                // Any style other than the two handled here draws no dots.
                if (_style == ClockStyle.SingleStyle)
                {
                    using (SolidBrush sBrush = new SolidBrush(_ColorFiveSeconds))
                    {
                        g.FillEllipse(sBrush, r);
                    }
                }
                else if (_style == ClockStyle.BlendStyle)
                {
                    DrawBlendCircle(ref g, _ColorFiveSeconds, r);
                }
            }
        }

        /// <summary>
        /// Draws Seconds + 1 dots, starting at 12 o'clock (angle -90) and going clockwise 6 degrees
        /// per second. At 15 seconds, i runs 0..90, giving 16 dots with the last at 3 o'clock. At 0
        /// seconds a single dot marks the top.
        /// </summary>
        private void DrawTime(Graphics g)
        {
            int seconds = _TimeSpan.Seconds;

            Rectangle r;
            double angle;
            for (int i = 0; i <= seconds * 6; i += 6)
            {
                angle = AngleToRadius(i - 90);
                // Each second dot is 1.5 times RADIUS_SECONDS across, smaller than the outer dots,
                // and centred on the inner ring.
                r = new Rectangle((int)(_centerX + _radiusSeconds * Math.Cos(angle) - RADIUS_SECONDS * 3 / 4),
                    (int)(_centerY + _radiusSeconds * Math.Sin(angle) - RADIUS_SECONDS * 3 / 4),
                    (int)(RADIUS_SECONDS * 3 / 2),
                    (int)(RADIUS_SECONDS * 3 / 2)
                    );
                if (_style == ClockStyle.SingleStyle)
                {
                    using (SolidBrush sBrush = new SolidBrush(_ColorSeconds))
                    {
                        g.FillEllipse(sBrush, r);
                    }
                }
                else if (_style == ClockStyle.BlendStyle)
                {
                    DrawBlendCircle(ref g, _ColorSeconds, r);
                }
            }

        }

        /// <summary>
        /// Each two-digit value is split into single characters, one per fixed rectangle, so digits
        /// stay in place as their glyph widths change.
        /// </summary>
        private void DrawTextTime(Graphics g)
        {
            if (_fontTextTime == null)
                return;
            using (SolidBrush sBrush = new SolidBrush(_colorTextTime))
            {
                // HHmmss shows H:M with seconds below, mmssff shows M.S with hundredths below,
                // and any other format shows no separator and zeros.
                string sDP = _TimeFormat == ClockTimeFormat.HHmmss ? ":" : _TimeFormat == ClockTimeFormat.mmssff ? "." : string.Empty;
                if (!string.IsNullOrEmpty(sDP)) g.DrawString(sDP, _fontTextTime, sBrush, _rectDigitDP, sf);

                // Example in HHmmss: 1:05:42 gives "01" and "05" in the big digits and "42" in the
                // small pair.
                int iData = _TimeFormat == ClockTimeFormat.HHmmss ? _TimeSpan.Hours : _TimeFormat == ClockTimeFormat.mmssff ? _TimeSpan.Minutes : 0;

                string s = string.Format("{0:d2}", iData);
                string stmpData = s.Substring(0, 1);
                g.DrawString(stmpData, _fontTextTime, sBrush, _rectDigit1, sf);
                stmpData = s.Substring(1, 1);
                g.DrawString(stmpData, _fontTextTime, sBrush, _rectDigit2, sf);

                iData = _TimeFormat == ClockTimeFormat.HHmmss ? _TimeSpan.Minutes : _TimeFormat == ClockTimeFormat.mmssff ? _TimeSpan.Seconds : 0;
                s = string.Format("{0:d2}", iData);
                stmpData = s.Substring(0, 1);
                g.DrawString(stmpData, _fontTextTime, sBrush, _rectDigit3, sf);
                stmpData = s.Substring(1, 1);
                g.DrawString(stmpData, _fontTextTime, sBrush, _rectDigit4, sf);
            }
            // The small pair uses its own font and colour and is skipped when that font has not
            // been built. In mmssff it shows hundredths: 420 ms gives "42" and 50 ms gives "05".
            if (_fontTextSeconds == null)
                return;
            using (SolidBrush sBrush = new SolidBrush(_colorTextSeconds))
            {
                int iData = _TimeFormat == ClockTimeFormat.HHmmss ? _TimeSpan.Seconds : _TimeFormat == ClockTimeFormat.mmssff ? _TimeSpan.Milliseconds / 10 : 0;
                string s = string.Format("{0:d2}", iData);
                string stmpData = s.Substring(0, 1);
                g.DrawString(stmpData, _fontTextSeconds, sBrush, _rectDigitSec1, sf);
                stmpData = s.Substring(1, 1);
                g.DrawString(stmpData, _fontTextSeconds, sBrush, _rectDigitSec2, sf);
            }
        }

        /// <summary>
        /// Draws nothing until an image has been loaded through ImagePath and while ImageVisible is
        /// true.
        /// </summary>
        private void DrawImage(Graphics g)
        {
            if (_ImageVisible == false)
                return;
            if (_image != null)
            {
                // Centres the fitted size horizontally on the clock centre and vertically within
                // the image box.
                g.DrawImage(_image, new RectangleF(Convert.ToSingle(_centerX - _imageSize.Width / 2.0), Convert.ToSingle(_rectImage.Y + _rectImage.Height / 2.0 - _imageSize.Height / 2.0), _imageSize.Width, _imageSize.Height));
            }
        }

        /// <summary>
        /// Converts degrees to radians: 30 gives pi/6, and 180 gives pi.
        /// </summary>
        private double AngleToRadius(double angle)
        {
            return (angle * 2) * Math.PI / 360;
        }
    }
}
