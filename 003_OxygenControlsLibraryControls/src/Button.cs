/*
 * Draws a rounded, bordered button whose fill and border colours depend on PressedMode, hover
 * state and whether PressedColor matches BackColor, with either the background image or centred
 * text on top. Mouse input (left button only) and touch events feed the same three handlers. A
 * press records scrollPosition, and a move more than 4 pixels sideways from it sets isScrolling
 * and raises a scroll with the distance. A release clears both. While isScrolling is set, Click is
 * swallowed, so a swipe is not also taken as a click. toggleArea, the whole client rectangle, is
 * recomputed on handle creation and on every resize, and every drawing method uses it as its
 * frame; ButtonDesigner hides layout and image properties from the designer grid.
 */
namespace OxygenControlsLibrary.Controls;

using TaltavioLibrary;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static TaltavioLibrary.Win32.Functions;
using static TaltavioLibrary.Win32.Structures;

/// <summary>
/// touch supporting button
/// </summary>
[Serializable]
[Designer(typeof(ButtonDesigner)), DefaultEvent(nameof(Button.Click)), DefaultProperty(nameof(Button.Name)),
 ToolboxBitmap(typeof(System.Windows.Forms.Button))]
public class Button : TouchControl, IParentColor
{
	/// <summary>
	/// Changing the mode only repaints; DrawButton reads it when choosing the fill colour, the
	/// border colour and the border width.
	/// </summary>
	[Category(nameof(Button)), Description("Gets or sets the button pressed mode.")]
	public PressedMode PressedMode
	{
		get => this.mode;
		set
		{
			if (this.mode == value)
				return;
			this.mode = value;
			this.Invalidate();
		}
	}

	/// <summary>
	/// Out-of-range values are ignored without error. The accepted range is 0 up to half the
	/// smaller side, e.g. 0 to 12 for the default 90x25 size, because DrawButton insets the outline
	/// by Border/2 and in Border mode draws it at twice this width.
	/// </summary>
	[Category(nameof(Button)), Description("Gets or sets the button border size value.")]
	public int Border
	{
		get => this.border;
		set
		{
			if (this.border == value)
				return;
			if (value < 0)
				return;
			if (value > this.Height / 2 | value > this.Width / 2)
				return;
			this.border = value;
			this.ResizeControl();
			this.Invalidate();
		}
	}

	/// <summary>
	/// Used as the fill in Back mode and as the border colour, except when it equals BackColor, in
	/// which case hover lightening and ForeColor take over.
	/// </summary>
	[Category(nameof(Button)), Description("Gets or sets the pressed button color.")]
	public Color PressedColor
	{
		get => this.pressedColor;
		set
		{
			if (this.pressedColor == value)
				return;
			this.pressedColor = value;
			this.Invalidate();
		}
	}

	/// <summary>
	/// Diameter in pixels of each rounded corner arc; zero or negative values are ignored and the
	/// old value stays.
	/// </summary>
	[Category(nameof(Button)), Description("Gets or sets the button thickness value.")]
	public int Thickness
	{
		get => this.thickness;
		set
		{
			if (this.thickness == value)
				return;
			if (value <= 0)
				return;
			this.thickness = value;
			this.ResizeControl();
			this.Invalidate();
		}
	}

	[Category(nameof(Button)), Description("Gets or sets the button text value.")]
	[EditorBrowsable(EditorBrowsableState.Always), Browsable(true),
	 DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
	 Bindable(true)]
	public override string Text
	{
		get => base.Text;
		set
		{
			if (base.Text == value)
				return;
			base.Text = value;
			this.Invalidate();
		}
	}

	/// <summary>
	/// Painted over the whole control before the rounded shape, so it is the colour that shows in
	/// the corners outside the arcs.
	/// </summary>
	[Category("Design"), Description("Gets or sets the parent button color.")]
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

	/// <summary>
	/// Always the full client rectangle at the origin; ResizeControl keeps it current and all
	/// drawing is laid out against it.
	/// </summary>
	private Rectangle toggleArea = Rectangle.Empty;
	/// <summary>
	/// Point where the current press started, or Point.Empty when no press is active; moves measure
	/// their distance from here, not from the previous move.
	/// </summary>
	private Point scrollPosition = Point.Empty;
	private bool isMouseHover = false;
	/// <summary>
	/// Set once a drag passes the 4-pixel threshold and cleared only on release; OnClick checks it
	/// to drop clicks during a swipe.
	/// </summary>
	private bool isScrolling = false;
	private PressedMode mode = PressedMode.Back;
	private int border = 2;
	private Color pressedColor = Color.White;
	private int thickness = 5;
	private Color parentColor = Color.Black;

	public Button()
	{
		// OnPaint clears and redraws the entire surface each time, so double buffering keeps that
		// from flickering.
		this.DoubleBuffered = true;
		this.ParentColor = Color.Black;
		this.BackColor = Color.Black;
		this.ForeColor = Color.Black;
		this.Size = new Size(90, 25);
		this.toggleArea = Rectangle.Empty;
		this.border = 2;
		this.thickness = 5;
		// Touch and mouse input are routed into the same ButtonCursor methods, so both kinds of
		// input behave alike.
		this.TouchDown += this.OnTouchDownHandler;
		this.TouchUp += this.OnTouchUpHandler;
		this.TouchMove += this.OnTouchMoveHandler;

	}

	protected override void OnMouseHover(EventArgs e)
	{
		base.OnMouseHover(e);
		this.isMouseHover = true;
		this.Invalidate();
	}

	protected override void OnMouseEnter(EventArgs e)
	{
		base.OnMouseEnter(e);
		// A disabled button does not take the hover highlight when the pointer enters.
		this.isMouseHover = this.Enabled;
		this.Invalidate();
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		base.OnMouseLeave(e);
		this.isMouseHover = false;
		this.Invalidate();
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		base.OnHandleCreated(e);
		this.ResizeControl();
		this.Invalidate();
	}

	protected override void OnTextChanged(EventArgs eventArgs)
	{
		base.OnTextChanged(eventArgs);
		this.Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		var g = e.Graphics;
		// The quality settings below change the shared Graphics, so its state is saved here and
		// restored in finally even if drawing throws.
		var state = g.Save();
		try
		{
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
			g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			// The rounded fill leaves the corners uncovered, and they keep this colour.
			g.Clear(this.parentColor);
			this.DrawButton(ref g);
			// An image, when set, replaces the text entirely.
			if (this.BackgroundImage is not null)
				this.DrawImage(ref g);
			else
				this.DrawText(ref g);
		}
		finally
		{
			if (g is not null & state is not null)
				g.Restore(state);
		}
		g = null;
		state = null;
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		this.ResizeControl();
		this.Invalidate();
	}

	protected override void OnClick(EventArgs e)
	{
		// Swallows Click while a swipe is recorded; the flag is reset only by ButtonCursorUp.
		if (this.isScrolling)
			return;
		base.OnClick(e);
	}

	protected void OnTouchDownHandler(object sender, WMTouchEventArgs e)
	{
		if (e == null)
			return;
		this.ButtonCursorDown(new Point(e.LocationX, e.LocationY));
	}

	protected void OnTouchUpHandler(object sender, WMTouchEventArgs e)
	{
		if (e == null)
			return;
		// The release position is not needed; Point.Empty marks that no press is active, which
		// stops ButtonCursorMove from scrolling.
		this.ButtonCursorUp(Point.Empty);
	}

	protected void OnTouchMoveHandler(object sender, WMTouchEventArgs e)
	{
		if (e == null)
			return;
		this.ButtonCursorMove(new Point(e.LocationX, e.LocationY));
	}

	protected override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button != MouseButtons.Left)
			return;
		this.ButtonCursorDown(e.Location);
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button != MouseButtons.Left)
			return;
		this.ButtonCursorUp(Point.Empty);
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		// Moves with no left button held are hovering rather than dragging and are ignored.
		if (e.Button != MouseButtons.Left)
			return;
		this.ButtonCursorMove(e.Location);
	}

	private void ButtonCursorDown(Point pt)
	{
		this.scrollPosition = pt;
	}

	private void ButtonCursorUp(Point pt)
	{
		this.scrollPosition = pt;
		this.isScrolling = false;
		this.Invalidate();
	}

	private void ButtonCursorMove(Point pt)
	{
		//control opened with touch down.
		//move to control region means scrolling so left or right touchpoints each other far from max limit.
		if (this.scrollPosition.IsEmpty)
			return;
		// Only horizontal distance counts. A press exactly at (0,0) equals Point.Empty, so the
		// moves that follow it are treated as having no press.
		int xc = pt.X;
		int xs = this.scrollPosition.X;
		// Moves of 4 pixels or less from the press point count as jitter, so a slightly shaky tap
		// still ends as a click.
		if (Math.Abs(xc - xs) <= 4)
			return;
		this.isScrolling = true;
		// value is positive when the pointer moves left. Press at x=50 and move to x=38: 12 is
		// over 10, so LargeIncrement with 12. Moving to x=44 gives 6 and SmallIncrement, and
		// moving to x=58 gives -8 and SmallDecrement. scrollPosition is not updated, so each event
		// carries the total distance from the press.
		int value = (xs - xc);
		var type = value > 0 ? (value > 10 ? ScrollEventType.LargeIncrement : ScrollEventType.SmallIncrement) :
		value < -10 ? ScrollEventType.LargeDecrement : ScrollEventType.SmallDecrement;
		// Raised once for every move event beyond the threshold, so a single swipe produces a
		// series of scroll events.
		this.OnScroll(new ScrollEventArgs(type, value));
	}

	private void ResizeControl()
	{
		// DrawButton, DrawImage and DrawText all lay out against this rectangle.
		this.toggleArea = new Rectangle(0, 0, this.Width, this.Height);
	}

	private void DrawButton(ref Graphics g)
	{
		if (g is null)
			return;
		// The fill path runs clockwise from the top-left corner, alternating corner arcs of
		// Thickness diameter with straight edges, and is inset by Border/2 on every side.
		using (var path = new System.Drawing.Drawing2D.GraphicsPath())
		{
			path.AddArc(new Rectangle(this.toggleArea.X + this.border / 2, this.toggleArea.Y + this.border / 2,
			this.thickness, this.thickness), 180, 90);
			path.AddLine(this.toggleArea.X + this.thickness / 2, this.toggleArea.Y + this.border / 2,
			this.toggleArea.X + this.toggleArea.Width - this.thickness / 2, this.toggleArea.Y + this.border / 2);
			path.AddArc(new Rectangle(this.toggleArea.X + this.toggleArea.Width - this.thickness - this.border / 2,
			this.toggleArea.Y + this.border / 2, this.thickness, this.thickness), 270, 90);
			path.AddLine(this.toggleArea.X + this.toggleArea.Width - this.border / 2, this.toggleArea.Y + this.thickness / 2,
			this.toggleArea.X + this.toggleArea.Width - this.border / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.thickness / 2 - this.border / 2);
			path.AddArc(new Rectangle(this.toggleArea.X + this.toggleArea.Width - this.thickness - this.border / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.thickness - this.border / 2, this.thickness, this.thickness),
			0, 90);
			path.AddLine(this.toggleArea.X + this.toggleArea.Width - this.thickness / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.border / 2, this.toggleArea.X + this.thickness / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.border / 2);
			path.AddArc(new Rectangle(this.toggleArea.X + this.border / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.thickness - this.border / 2, this.thickness, this.thickness),
			90, 90);
			path.AddLine(this.toggleArea.X + this.border / 2,
			this.toggleArea.Y + this.toggleArea.Height - this.thickness / 2 - this.border / 2, this.toggleArea.X + this.border / 2,
			this.toggleArea.Y + this.thickness / 2);
			// In Back mode with a PressedColor different from BackColor, the fill is always
			// PressedColor; with the defaults that is White on a Black back. Otherwise hover
			// lightens BackColor and no hover uses BackColor as is.
			Color backgroundColor =
				!this.pressedColor.Equals(this.BackColor) && this.mode == PressedMode.Back ?
				this.pressedColor : this.isMouseHover ? ControlPaint.Light(this.BackColor) : this.BackColor;
			using (var backgroundBrush = new SolidBrush(backgroundColor))
			{
				g.FillPath(backgroundBrush, path);
			}
		}
		if (this.border > 0)
		{
			// Back mode uses a darkened PressedColor. Border mode uses PressedColor, or ForeColor
			// when PressedColor equals BackColor, so the border still stands out from the fill.
			Color borderColor = this.mode == PressedMode.Back ?
			ControlPaint.Dark(this.pressedColor) : this.pressedColor.Equals(this.BackColor) ?
			this.ForeColor : this.pressedColor;
			// In Border mode with a distinct PressedColor the pen is doubled, e.g. Border 2
			// becomes a 4-pixel pen, and the offsets below use this width so the thicker stroke
			// moves inward.
			int borderSize = this.mode == PressedMode.Border && !this.pressedColor.Equals(this.BackColor) ?
			this.border * 2 : this.border;
			// The outline is drawn as separate arcs and lines instead of reusing the fill path,
			// because its inset follows borderSize, which can differ from Border.
			using (var borderPen = new Pen(borderColor, borderSize))
			{
				g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + borderSize / 2,
				this.toggleArea.Y + borderSize / 2, this.thickness, this.thickness), 180, 90);
				g.DrawLine(borderPen, this.toggleArea.X + this.thickness / 2, this.toggleArea.Y + borderSize / 2,
				this.toggleArea.X + this.toggleArea.Width - this.thickness / 2, this.toggleArea.Y + borderSize / 2);
				g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.toggleArea.Width - this.thickness - borderSize / 2,
				this.toggleArea.Y + borderSize / 2, this.thickness, this.thickness), 270, 90);
				g.DrawLine(borderPen, this.toggleArea.X + this.toggleArea.Width - borderSize / 2, this.toggleArea.Y + this.thickness / 2,
				this.toggleArea.X + this.toggleArea.Width - borderSize / 2,
				this.toggleArea.Y + this.toggleArea.Height - this.thickness / 2 - borderSize / 2);
				g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + this.toggleArea.Width - this.thickness - borderSize / 2,
				this.toggleArea.Y + this.toggleArea.Height - this.thickness - borderSize / 2, this.thickness, this.thickness), 0, 90);
				g.DrawLine(borderPen, this.toggleArea.X + this.toggleArea.Width - this.thickness / 2,
				this.toggleArea.Y + this.toggleArea.Height - borderSize / 2, this.toggleArea.X + this.thickness / 2,
				this.toggleArea.Y + this.toggleArea.Height - borderSize / 2);
				g.DrawArc(borderPen, new Rectangle(this.toggleArea.X + borderSize / 2,
				this.toggleArea.Y + this.toggleArea.Height - this.thickness - borderSize / 2, this.thickness, this.thickness), 90, 90);
				g.DrawLine(borderPen, this.toggleArea.X + borderSize / 2,
				this.toggleArea.Y + this.toggleArea.Height - this.thickness / 2 - borderSize / 2, this.toggleArea.X + borderSize / 2,
				this.toggleArea.Y + this.thickness / 2);
			}
		}
	}

	private void DrawImage(ref Graphics g)
	{
		if (g is null)
			return;
		if (!this.Enabled)
			return;
		if (this.BackgroundImage is null)
			return;
		// Only Center, Tile and Zoom are handled separately; any other layout stretches the image
		// over toggleArea.
		if (this.BackgroundImageLayout == ImageLayout.Center)
		{
			// Centres the image at its natural size; e.g. a 16x16 image on 90x25 lands at (37,4).
			// An image larger than the button gets negative offsets and is cut off on both sides.
			var size = this.BackgroundImage.Size;
			g.DrawImage(this.BackgroundImage, (this.toggleArea.Width - size.Width) / 2,
			(this.toggleArea.Height - size.Height) / 2);
		}
		else if (this.BackgroundImageLayout == ImageLayout.Tile)
		{
			// Draws the image once at its own size from the top-left corner of toggleArea.
			g.DrawImageUnscaled(this.BackgroundImage, this.toggleArea);
		}
		else if (this.BackgroundImageLayout == ImageLayout.Zoom)
		{
			// Natural size from the top-left corner, clipped to toggleArea.
			g.DrawImageUnscaledAndClipped(this.BackgroundImage, this.toggleArea);
		}
		else
		{
			g.DrawImage(this.BackgroundImage, this.toggleArea);
		}
	}

	private void DrawText(ref Graphics g)
	{
		if (g is null)
			return;
		if (string.IsNullOrEmpty(this.Text))
			return;
		var foreColor = this.Enabled ? this.ForeColor : ControlPaint.Light(this.ForeColor);
		using (var foreBrush = new SolidBrush(foreColor))
		{
			using (var textFormat = new StringFormat())
			{
				// Text is centred horizontally and vertically within the whole button.
				textFormat.Alignment = StringAlignment.Center;
				textFormat.LineAlignment = StringAlignment.Center;
				g.DrawString(this.Text, this.Font, foreBrush, this.toggleArea, textFormat);
			}
		}
	}
}

/// <summary>
/// button designer for touch capabilities control
/// </summary>
internal class ButtonDesigner : System.Windows.Forms.Design.ControlDesigner
{
	/// <summary>
	/// Removes the auto-size, scrolling, padding, margin, border style and background image entries
	/// from what the designer's property grid shows for this button.
	/// </summary>
	protected override void PostFilterProperties(System.Collections.IDictionary properties)
	{
		base.PostFilterProperties(properties);
		properties.Remove("AllowDrop");
		properties.Remove("AutoSize");
		properties.Remove("AutoScroll");
		properties.Remove("AutoScrollMargin");
		properties.Remove("AutoScrollMinSize");
		properties.Remove("AutoSizeMode");
		properties.Remove("AutoValidate");
		properties.Remove("BackgroundImage");
		properties.Remove("BackgroundImageLayout");
		properties.Remove("BorderStyle");
		properties.Remove("Margin");
		properties.Remove("MinimumSize");
		properties.Remove("Padding");
	}
}
