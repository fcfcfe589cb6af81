/*
 * Draws a horizontal or vertical scroll bar made of an optional rounded border around the whole
 * client area and a filled rounded bar. The bar's length and position follow the value range.
 * ResizeControl turns Minimum, Maximum, BarSize, Border, Gap and the single entry in Values into
 * the fields toggleArea, brickSize and brickLocation. OnPaint only reads those fields, so a change
 * to the value, bar size or control size must be followed by ResizeControl before painting.
 * SetValue caps incoming values at Minimum plus the span minus the bar size.
 */
using OxygenControlsLibrary.Attributes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls
{
    [Serializable]
    [ToolboxBitmap(typeof(System.Windows.Forms.HScrollBar))]
    [Designer(typeof(ScrollDesigner))]
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Name")]
    public class Scroll : Slider
    {
      /// <summary>
      /// Area the border is drawn in. ResizeControl sets it to the whole client rectangle in both
      /// orientations.
      /// </summary>
      private Rectangle toggleArea = Rectangle.Empty;
      /// <summary>
      /// Top-left corner of the bar. It stays empty until ResizeControl computes it, and DrawBrick
      /// draws nothing until then.
      /// </summary>
      private Point brickLocation = Point.Empty;
      /// <summary>
      /// Set once ResizeControl has computed brickLocation.
      /// </summary>
      private bool brickPlaced = false;
      /// <summary>
      /// Bar length in value units. The BarSize setter keeps it between 0 and the span of Maximum
      /// and Minimum.
      /// </summary>
      private int barSize = 10;
      
      #region Design time properties

      /// <summary>
      /// Gets or sets the fader label value
      /// </summary>
      [Category("Scroll")]
      [Description("Gets or sets the fader label value.")]
      public int BarSize
      {
        get { return this.barSize; }
        set
        {
          // The equality check uses the unclamped value, so a value that clamps to the current
          // size still reruns the layout.
          if (this.barSize == value)
            return;

          var diff = Math.Abs(this.Maximum - this.Minimum);

          if (value < 0)
            value = 0;

          // Example: with Minimum 0 and Maximum 100, a value of 150 is stored as 100 and a value
          // of -5 as 0.
          if (value > diff)
            value = diff;

          this.barSize = value;
          this.ResizeControl();
          this.Invalidate();
        }
      }

      /// <summary>
      /// Gets or sets the fader value.
      /// </summary>
      [Category("Scroll")]
      [Description("Gets or sets the fader value.")]
      public int Value
      {
        get { return this.Values[0]; }
        set
        {
          if (this.Values == null || this.Values.Length < 1)
            return;

          if (this.Values[0] == value)
            return;

          // Values is replaced by a new single-element array rather than written in place.
          // ResizeControl then moves the bar before the repaint that the Values setter requested.
          this.Values = new int[] { value };
          this.ResizeControl();
        }
      }

      #endregion design time properties

      public Scroll() : base()
      {
        // Values needs one entry before any layout runs, because Value and ResizeControl read
        // Values[0].
        this.Values = new int[] { this.Minimum };
        this.barSize = 10;
        this.toggleArea = Rectangle.Empty;
        this.brickLocation = Point.Empty;
      }

      #region Overloading

      /// <summary>
      /// Handles OnPaint event
      /// </summary>
      /// <param name="e">Arguments</param>
      protected override void OnPaint(PaintEventArgs e)
      {
        Graphics g = e.Graphics;
        // The state is restored in finally, so the quality settings below do not carry over to
        // later painting on the same Graphics.
        System.Drawing.Drawing2D.GraphicsState state = g.Save();

        try
        {
          // preferred settings
          g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
          g.InterpolationMode = InterpolationMode.HighQualityBilinear;
          g.CompositingQuality = CompositingQuality.HighQuality;
          g.PixelOffsetMode = PixelOffsetMode.HighQuality;
          g.SmoothingMode = SmoothingMode.AntiAlias;

          // The border pass is skipped when Border is 0. The 2 passed to both calls is the corner
          // diameter in pixels.
          if (this.Border > 0)
            this.DrawBackgroundBorder(ref g, 2);
          this.DrawBrick(ref g, 2);
        }
        finally
        {
          if (g != null && state != null)
            g.Restore(state);
        }

        g = null;
        state = null;
      }

      /// <summary>
      /// Handles Onresize event
      /// </summary>
      /// <param name="e"></param>
      protected override void OnResize(EventArgs e)
      {
        base.OnResize(e);
        this.ResizeControl();
      }

      /// <summary>
      /// Handles the OnMouseMove event
      /// </summary>
      /// <param name="e">Arguments</param>
      protected override void OnMouseMove(MouseEventArgs e)
      {
        base.OnMouseMove(e);
        // Geometry is recomputed and the control repainted on every mouse move, with or without a
        // button, so the bar follows any value change made during the move.
        this.ResizeControl();
        this.Invalidate();
      }

      /// <summary>
      /// Sets the specific value index
      /// </summary>
      /// <param name="index">Index</param>
      /// <param name="value">Value</param>
      protected override void SetValue(int index, int value)
      {
        // Only index 0 is accepted, because the scroll bar holds a single value.
        if (index != 0)
          return;

        if (this.Maximum == this.Minimum)
          return;

        // The largest value allowed is Minimum plus the span minus the bar size. Example: Minimum 0, Maximum
        // 100 and bar size 10 give 90, so 95 is stored as 90. A bar as long as the range leaves no
        // room, and every value is then ignored.
        var diff = Math.Abs(this.Maximum - this.Minimum) - this.barSize;

        if (diff <= 0)
          return;

        // Values below Minimum are dropped rather than raised to it.
        if (value < this.Minimum)
          return;

        if (value > this.Minimum + diff)
          value = this.Minimum + diff;

        base.SetValue(index, value);
      }

      #endregion overloading

      #region Private Methods

      private void ResizeControl()
      {
        if (this.Values == null || this.Values.Length == 0)
          return;

        // Both orientations use the whole client rectangle as the border area.
        this.toggleArea = (this.Direction == SliderOrientation.Horizontal) ? new Rectangle(0, 0, this.Width, this.Height) : new Rectangle(0, 0, this.Width, this.Height);

        // Inner width and height exclude the border on both sides. Example: Width 200 and Border 2
        // give w 196.
        int w = (int)Math.Ceiling(this.Width - (this.Border * 2d));
        int h = (int)Math.Ceiling(this.Height - (this.Border * 2d));

        // With an empty range, the border area is updated but the bar keeps its earlier size and
        // position. Returning here also avoids dividing by zero below.
        if (this.Maximum == this.Minimum)
          return;

        var diff = Math.Abs(this.Maximum - this.Minimum);

        // The bar's length is its share of the range applied to the inner length. Its thickness is
        // the inner size less the gap on both sides. Example: w 196, bar size 10 and range 100
        // give a bar 19 pixels long after truncation.
        this.brickSize = (this.Direction == SliderOrientation.Horizontal) ? new Size((int)(w * 1d * this.barSize / diff), h - (int)Math.Ceiling((this.Gap * 2d)) - 1) : new Size(w - (int)Math.Ceiling((this.Gap * 2d)) - 1, (int)(h * 1d * this.barSize / diff));

        this.brickLocation = Point.Empty;

        int offsetX = (this.Direction == SliderOrientation.Horizontal) ? 0 : this.Border;
        int offsetY = (this.Direction == SliderOrientation.Horizontal) ? this.Border : 0;

        var val = this.Values[0];
        int posX = 0;
        // Horizontal position is the value's fraction of the range times the full width. Example:
        // Minimum 0, Maximum 100, value 45 and Width 200 give X 90.
        posX = (this.Direction == SliderOrientation.Horizontal) ? (int)(Math.Max(val - this.Minimum, 0) * 1d / (Math.Abs(this.Maximum - this.Minimum)) * this.Width) : 0;
        if (posX > this.Width)
          posX = this.Width;

        int posY = 0;
        // Vertical position is measured up from the bottom, so Minimum places the bar at the
        // bottom edge.
        posY = (this.Direction == SliderOrientation.Horizontal) ? 0 : this.Height - this.brickSize.Height - (int)(Math.Max(val - this.Minimum, 0) * 1d / (Math.Abs(this.Maximum - this.Minimum)) * this.Height);
        if (posY > this.Height)
          posY = this.Height;

        // On the cross axis the bar is offset by Border plus Gap. On the main axis only the
        // computed position applies.
        this.brickLocation = new Point(posX + offsetX + ((this.Direction == SliderOrientation.Horizontal) ? 0 : this.Gap), posY + offsetY + ((this.Direction == SliderOrientation.Horizontal) ? this.Gap : 0));
        this.brickPlaced = true;
      }

      private void DrawBackgroundBorder(ref Graphics g, int size)
      {
        if (g == null)
          return;

        if (this.Border <= 0)
          return;

        // The pen is as wide as Border, and coordinates are inset by half of it so the stroke
        // stays inside toggleArea. The outline is drawn clockwise from the top-left corner as four
        // quarter arcs joined by four lines.
        using (Pen borderPen = new Pen(this.ForeColor, this.Border))
        {
          g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.Border / 2, this.toggleArea.Y + this.Border / 2, size, size), 180, 90);
          g.DrawLine(borderPen, this.toggleArea.X + size / 2, this.toggleArea.Y + this.Border / 2, this.toggleArea.X + this.toggleArea.Width - size / 2, this.toggleArea.Y + this.Border / 2);
          g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.toggleArea.Width - size - this.Border / 2, this.toggleArea.Y + this.Border / 2, size, size), 270, 90);
          g.DrawLine(borderPen, this.toggleArea.X + this.toggleArea.Width - this.Border / 2, this.toggleArea.Y + size / 2, this.toggleArea.X + this.toggleArea.Width - this.Border / 2, this.toggleArea.Y + this.toggleArea.Height - size / 2 - this.Border / 2);
          g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.toggleArea.Width - size - this.Border / 2, this.toggleArea.Y + this.toggleArea.Height - size - this.Border / 2, size, size), 0, 90);
          g.DrawLine(borderPen, this.toggleArea.X + this.toggleArea.Width - size / 2, this.toggleArea.Y + this.toggleArea.Height - this.Border / 2, this.toggleArea.X + size / 2, this.toggleArea.Y + this.toggleArea.Height - this.Border / 2);
          g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.Border / 2, this.toggleArea.Y + this.toggleArea.Height - size - this.Border / 2, size, size), 90, 90);
          g.DrawLine(borderPen, this.toggleArea.X + this.Border / 2, this.toggleArea.Y + this.toggleArea.Height - size / 2 - this.Border / 2, this.toggleArea.X + this.Border / 2, this.toggleArea.Y + size / 2);
        }
      }

      private void DrawBrick(ref Graphics g, int size)
      {
        if (g == null)
          return;

        // Nothing is drawn until ResizeControl has placed the bar.
        if (!this.brickPlaced)
          return;

        // A half-pixel shift is applied across the bar's thickness only: on Y for horizontal bars
        // and on X for vertical ones.
        float posX = this.brickLocation.X + (this.Direction == SliderOrientation.Horizontal ? 0f : 0.5f);
        float posY = this.brickLocation.Y + (this.Direction == SliderOrientation.Horizontal ? 0.5f : 0f);

        using (var path = new GraphicsPath())
        {
          // Upper corner
          path.AddArc(new RectangleF(posX, posY, size, size), 180, 90);
          // size is an int, so size / 2 is integer division. With the 2 passed from OnPaint, each
          // straight edge starts 1 pixel in from the corner.
          path.AddLine(posX + size / 2, posY, posX + brickSize.Width - size / 2, posY);
          path.AddArc(new RectangleF(posX + brickSize.Width - size, posY, size, size), 270, 90);
          path.AddLine(posX + brickSize.Width, posY + size / 2, posX + brickSize.Width, posY + brickSize.Height - size / 2);
          path.AddArc(new RectangleF(posX + brickSize.Width - size, posY + brickSize.Height - size, size, size), 0, 90);
          path.AddLine(posX + brickSize.Width - size / 2, posY + brickSize.Height, posX + size / 2, posY + brickSize.Height);
          path.AddArc(new RectangleF(posX, posY + brickSize.Height - size, size, size), 90, 90);
          path.AddLine(posX, posY + brickSize.Height - size / 2, posX, posY + size / 2);

          // The bar is filled rather than outlined, in ForeColor, the same colour as the border.
          using (SolidBrush brick = new SolidBrush(this.ForeColor))
          {
            g.FillPath(brick, path);
          }
        }
      }

      #endregion private methods
    }

    /// <summary>
    /// Modify the configuration of the control on design time
    /// </summary>
    internal class ScrollDesigner : ControlDesigner
    {
      protected override void PostFilterProperties(System.Collections.IDictionary properties)
      {
        base.PostFilterProperties(properties);

        // These entries are only hidden from the property grid. Values is hidden while Value
        // exposes its single entry.
        properties.Remove("AlphaForecolor");
        properties.Remove("AutoSize");
        properties.Remove("AutoSizeMode");

        properties.Remove("AutoScroll");
        properties.Remove("AutoScrollMargin");
        properties.Remove("AutoScrollMinSize");

        properties.Remove("AutoValidate");
        properties.Remove("BackgroundImage");
        properties.Remove("BackgroundImageLayout");
        properties.Remove("BorderStyle");

        properties.Remove("Margin");
        properties.Remove("MinimumSize");
        properties.Remove("ShadowOffset");
        properties.Remove("SliderThickness");

        properties.Remove("Padding");
        properties.Remove("Text");
        properties.Remove("Values");
      }
    }
}
