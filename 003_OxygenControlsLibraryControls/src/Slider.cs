/*
 * Draws a row or column of rounded thumbs, one per entry in Values, and lets the left mouse button
 * drag them between Minimum and Maximum. Every property setter and every drag step calls
 * ResizeControl, which turns the values into pixel positions stored in xBrick, yBrick and
 * ptShadowBrick, and then calls Invalidate. OnPaint reads only that cached layout, so the layout
 * must be rebuilt before any repaint that should show new values. A drag runs from OnMouseDown,
 * which picks the thumb, through OnMouseMove, which turns pixel movement into value steps through
 * SetValue, to OnMouseUp, which clears the drag state. SetValue clamps each value and raises
 * ValueChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls
{
	/// <summary>
	/// In Horizontal mode each slider is a row whose thumb moves along X, and the rows are stacked
	/// downward. In Vertical mode each slider is a column whose thumb moves along Y, with Maximum
	/// at the top.
	/// </summary>
	[Serializable]
	[Designer(typeof(SliderDesigner))]
	[ToolboxBitmap(typeof(HScrollBar))]
	[DefaultEvent("ValueChanged")]
	[DefaultProperty("Name")]
	public class Slider : UserControl, IBackColor
	{
		/// <summary>
		/// Index into values of the thumb being dragged, or -1 when no thumb is held.
		/// </summary>
		private int indexBrick = -1;
		/// <summary>
		/// Last pointer position used for drag arithmetic; Point.Empty means no drag, so a press
		/// exactly at (0,0) does not start one.
		/// </summary>
		private Point mouseLocation = Point.Empty;
		/// <summary>
		/// Rectangle that the outline is drawn around; it always covers the whole client area.
		/// </summary>
		private Rectangle toggleArea = Rectangle.Empty;
		/// <summary>
		/// Pixel position of the ShadowOffset level, where every band starts.
		/// </summary>
		private Point ptShadowBrick = Point.Empty;

		/// <summary>
		/// Each thumb is sliderThickness long along its travel and takes a share of the cross
		/// length.
		/// </summary>
		protected Size brickSize = Size.Empty;
		/// <summary>
		/// Top-left corners of the thumbs, in the same order as values; DrawBrickAndShadow draws
		/// nothing unless both lists have the same count.
		/// </summary>
		protected List<int> xBrick = new List<int>();
		protected List<int> yBrick = new List<int>();

		private SliderOrientation direction = SliderOrientation.Vertical;
		private int border = 2;
		private byte alphaForecolor = 127;
		private int gap = 0;
		private int sliderThickness = 10;
		private int min = 0;
		private int max = 100;
		private int[] values = new int[1];
		/// <summary>
		/// Reference level in value units, the shared start of the translucent bands.
		/// </summary>
		private int offset = 0;
		public event SliderValueChangedHandler ValueChanged;

		#region Constructors

		/// <summary>
		/// DoubleBuffered paints into an off-screen buffer, so the full redraw on every drag step
		/// does not flicker.
		/// </summary>
		public Slider()
		{
			DoubleBuffered = true;

			BackColor = Color.Black;
			ForeColor = Color.White;

			indexBrick = -1;
			mouseLocation = Point.Empty;
			toggleArea = Rectangle.Empty;
			brickSize = Size.Empty;
			xBrick = new List<int>();
			yBrick = new List<int>();
			ptShadowBrick = Point.Empty;

			border = 2;
			gap = 0;
			sliderThickness = 10;
		}

		#endregion Constructors

		#region Control definition

		#region Properties

		/// <summary>
		/// Changing the direction swaps which axis carries the value and which axis the sliders
		/// share, so the layout is rebuilt.
		/// </summary>
		[Category("Slider")]
		[Description("Gets or sets the slider direction.")]
		public SliderOrientation Direction
		{
			get
			{
				return direction;
			}
			set
			{
				if (direction == value)
					return;

				direction = value;

				ResizeControl();

				Invalidate();
			}
		}

		[Category("Slider")]
		[Description("Gets or sets the slider border size value.")]
		public int Border
		{
			get
			{
				return border;
			}
			set
			{
				if (border == value)
					return;

				if (value < 0)
					return;

				// The limit is measured against the current size, so a value that a larger control
				// would accept is dropped while the control is still small.
				if (value > Height / 2 | value > Width / 2)
					return;

				border = value;

				ResizeControl();

				Invalidate();
			}
		}

		/// <summary>
		/// Alpha, from 0 to 255, of the ForeColor fill used for the bands; the thumbs themselves
		/// stay opaque.
		/// </summary>
		[Category("Slider")]
		[Description("Gets or sets the slider forecolor alpha value.")]
		public byte AlphaForecolor
		{
			get
			{
				return alphaForecolor;
			}
			set
			{
				if (alphaForecolor == value)
					return;

				alphaForecolor = value;

				ResizeControl();

				Invalidate();
			}
		}

		/// <summary>
		/// Space between neighbouring sliders, limited to a quarter of the width and height.
		/// </summary>
		[Category("Slider")]
		[Description("Gets or sets the slider gap step value.")]
		public int Gap
		{
			get
			{
				return gap;
			}
			set
			{
				if (gap == value)
					return;

				if (value < 0)
					return;

				if (value > Height / 4 | value > Width / 4)
					return;

				gap = value;

				ResizeControl();

				Invalidate();
			}
		}

		[Category("Slider")]
		[Description("Gets or sets the slider thickness value.")]
		public int SliderThickness
		{
			get
			{
				return sliderThickness;
			}
			set
			{
				if (sliderThickness == value)
					return;

				if (value < 1)
					return;

				if (value > Height / 2 | value > Width / 2)
					return;

				sliderThickness = value;

				ResizeControl();

				Invalidate();
			}
		}

		[Category("Slider")]
		[Description("Gets or sets the slider minimum value.")]
		public int Minimum
		{
			get
			{
				return min;
			}
			set
			{
				if (min == value)
					return;

				// A value above Maximum is pulled down to it, so Minimum never exceeds Maximum.
				if (value > max)
					min = max;
				else
					min = value;

				ResizeControl();

				Invalidate();
			}
		}

		[Category("Slider")]
		[Description("Gets or sets the slider maximum value.")]
		public int Maximum
		{
			get
			{
				return max;
			}
			set
			{
				if (max == value)
					return;

				if (value < min)
					max = min;
				else
					max = value;

				ResizeControl();

				Invalidate();
			}
		}

		/// <summary>
		/// The getter returns the stored array itself, not a copy.
		/// </summary>
		[Category("Slider")]
		[Description("Gets or sets the slider values.")]
		public virtual int[] Values
		{
			get
			{
				return values;
			}
			set
			{
				// Assignments are ignored while a drag is in progress, so outside code cannot move
				// a thumb out from under the pointer.
				if (!mouseLocation.IsEmpty)
					return;

				if (value is null)
					return;

				if (values == value)
					return;

				// Starts from a fresh zero-filled array, so each ValueChanged raised by SetValue
				// below reports 0 as the old value.
				values = new int[value.Length];

				for (int i = 0; i < value.Length; i++)
				{
					SetValue(i, value[i]);
				}

				ResizeControl();

				Invalidate();
			}
		}

		/// <summary>
		/// Clamped to the current Minimum and Maximum when it is set.
		/// </summary>
		[Category("Slider")]
		[Description("Gets or sets the slider shadow offset value.")]
		public int ShadowOffset
		{
			get
			{
				return offset;
			}
			set
			{
				if (offset == value)
					return;

				if (value < min)
					offset = min;
				else if (value > max)
					offset = max;
				else
					offset = value;

				ResizeControl();

				Invalidate();
			}
		}

		#endregion Properties

		#region Events

		/// <summary>
		/// Width and Height are valid only once the handle exists, so the layout is computed here
		/// first.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ResizeControl();
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Graphics g = e.Graphics;

			// The quality settings below change the shared Graphics object; the saved state is
			// restored in finally even if drawing throws.
			GraphicsState gs = g.Save();

			try
			{
				g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
				g.InterpolationMode = InterpolationMode.HighQualityBilinear;
				g.CompositingQuality = CompositingQuality.HighQuality;
				g.PixelOffsetMode = PixelOffsetMode.HighQuality;
				g.SmoothingMode = SmoothingMode.AntiAlias;

				if (border > 0)
					DrawBackgroundBorder(ref g);

				DrawBrickAndShadow(ref g);
			}
			finally
			{
				if (!(g is null) && !(gs is null))
					g.Restore(gs);
			}

			g = null;
			gs = null;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			ResizeControl();
			Invalidate();
		}

		/// <summary>
		/// Hit-tests the press against the axis the sliders share and remembers which thumb, if
		/// any, it grabbed.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button != MouseButtons.Left)
				return;

			if (values is null)
				return;

			if (xBrick is null | yBrick is null)
				return;

			// Horizontal sliders are stacked downward, so Y picks the slider; vertical sliders sit
			// side by side, so X picks it.
			List<int> bricks = direction == SliderOrientation.Horizontal ?
				yBrick :
				xBrick;

			if (bricks is null)
				return;

			int location = direction == SliderOrientation.Horizontal ? e.Location.Y : e.Location.X;
			int previous = -1;

			// The first slider covers its own span. Each later one covers the span from the end of
			// the previous thumb to its own end, so a click in a gap selects the next slider. Both
			// ends are exclusive. Example: starts 6 and 69 with width 59 give (6,65) and (65,128),
			// so X=65 selects nothing.
			for (int i = 0; i < bricks.Count; i++)
			{
				int current = bricks[i];

				if (previous < 0)
					previous = current;

				current += direction == SliderOrientation.Horizontal ? brickSize.Height : brickSize.Width;

				if (location > previous & location < current)
				{
					indexBrick = i;
					break;
				}
				else
				{
					previous = current;
				}
			}

			// Recorded even when no thumb was hit; OnMouseMove then stops at its indexBrick check.
			mouseLocation = e.Location;

			bricks = null;
		}

		/// <summary>
		/// Ends any drag. Values are not changed here, because every step was already applied
		/// during the moves.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);

			if (e.Button != MouseButtons.Left)
				return;

			if (values is null)
				return;

			mouseLocation = Point.Empty;
			indexBrick = -1;

			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (e.Button != MouseButtons.Left)
				return;

			if (mouseLocation.IsEmpty)
				return;

			if (values is null)
				return;

			// With a zero range every position maps to the same value, so there is nothing to
			// move.
			if (min == max)
				return;

			if (indexBrick < 0 | indexBrick >= values.Length)
				return;

			int newValue = direction == SliderOrientation.Horizontal ?
				e.Location.X :
				e.Location.Y;

			int oldValue = direction == SliderOrientation.Horizontal ?
				mouseLocation.X :
				mouseLocation.Y;

			if (newValue == oldValue)
				return;

			// Maps the pointer to a value along the travel length (size minus thickness). Example
			// horizontal: Width 210, thickness 10, range 100 gives 2 px per unit, so X=51 maps to
			// 25 and X=52 maps to 26. Vertical inverts Y so that up raises the value.
			int newVal = direction == SliderOrientation.Horizontal ?
				(int)(newValue * 1.0 * Math.Abs(max - min) / (Width - sliderThickness)) :
				(int)(((Height - sliderThickness) - newValue * 1.0) / (Height - sliderThickness) * Math.Abs(max - min));

			int oldVal = direction == SliderOrientation.Horizontal ?
				(int)(oldValue * 1.0 * Math.Abs(max - min) / (Width - sliderThickness)) :
				(int)(((Height - sliderThickness) - oldValue * 1.0) / (Height - sliderThickness) * Math.Abs(max - min));

			// mouseLocation is not updated on this early return, so sub-step moves add up until
			// they cross a whole unit.
			if (newVal == oldVal)
				return;

			// Only the difference between the two positions is applied, so where the thumb was
			// grabbed does not matter; SetValue clamps the sum.
			SetValue(indexBrick, values[indexBrick] + (newVal - oldVal));

			mouseLocation = e.Location;

			ResizeControl();

			Invalidate();
		}

		#endregion Events

		#region Methods

		/// <summary>
		/// The value is clamped to [min, max] first. ValueChanged fires on every call, even when
		/// the stored value does not change.
		/// </summary>
		protected virtual void SetValue(int index, int value)
		{
			if (values is null)
				return;

			if (value < min)
				value = min;
			else if (value > max)
				value = max;

			int val = values[index];

			values[index] = value;

			if (!(ValueChanged is null))
				ValueChanged(
					this,
					new SliderEventArgs(
						index,
						val,
						value));
		}

		/// <summary>
		/// Turns values and offset into pixel positions; drawing and hit-testing depend only on
		/// what it stores.
		/// </summary>
		private void ResizeControl()
		{
			if (values is null || values.Length == 0)
			{
				xBrick = new List<int>();
				yBrick = new List<int>();
				return;
			}

			int n = values.Length;

			toggleArea = direction == SliderOrientation.Horizontal ?
				new Rectangle(0, 0, Width, Height) :
				new Rectangle(0, 0, Width, Height);

			// Each slider's share of the cross length after the border. Example: Width 200, border
			// 2, 3 sliders, gap 4 gives ceil(196/3)=66; the gap term ceil(4*4/3)=6 and 1 more are
			// then subtracted, so each thumb is 59 wide.
			int ws = (int)Math.Ceiling((Width - border * 2.0) / n);
			int hs = (int)Math.Ceiling((Height - border * 2.0) / n);

			brickSize = direction == SliderOrientation.Horizontal ?
				new Size(
				sliderThickness,
				hs - (int)Math.Ceiling(gap * 1.0 / n * (n + 1)) - 1) :
				new Size(
				ws - (int)Math.Ceiling(gap * 1.0 / n * (n + 1)) - 1,
				sliderThickness);


			// With no range the positions cannot be computed, so the previous lists are kept.
			if (max == min)
				return;

			xBrick = new List<int>();
			yBrick = new List<int>();
			ptShadowBrick = Point.Empty;

			int x = direction == SliderOrientation.Horizontal ? 0 : border;
			int y = direction == SliderOrientation.Horizontal ? border : 0;

			// The band reference uses the size minus half the thickness, so it lines up with the
			// middle of a thumb rather than its edge.
			int shX = direction == SliderOrientation.Horizontal ?
				(int)(Math.Max(offset - min, 0) * 1.0 / Math.Abs(max - min) * (Width - sliderThickness / 2)) :
				0;

			if (shX > Width - sliderThickness / 2)
				shX = Width - sliderThickness / 2;

			shX = shX + x + (direction == SliderOrientation.Horizontal ? 0 : gap);

			int shY = direction == SliderOrientation.Horizontal ?
				0 :
				(Height - sliderThickness / 2) - (int)(Math.Max(offset - min, 0) * 1.0 / Math.Abs(max - min) * (Height - sliderThickness / 2));

			if (ptShadowBrick.Y > Height - sliderThickness / 2)
				shY = Height - sliderThickness / 2;

			shY = shY + y + (direction == SliderOrientation.Horizontal ? gap : 0);

			ptShadowBrick = new Point(shX, shY);

			for (int i = 0; i < n; i++)
			{
				int value = values[i];

				int c = 0;

				// Horizontal position along the travel, clamped so that the thumb stays inside the
				// control.
				c = direction == SliderOrientation.Horizontal ?
					(int)(Math.Max(value - min, 0) * 1.0 / Math.Abs(max - min) * (Width - sliderThickness)) :
					0;

				if (c > Width - sliderThickness)
					c = Width - sliderThickness;

				xBrick.Add(c + x + (direction == SliderOrientation.Horizontal ? 0 : gap));

				int r = 0;

				// Vertical position is inverted so that Maximum is at the top. Example: Height
				// 110, thickness 10, range 0..100, value 25 gives 100-25=75.
				r = direction == SliderOrientation.Horizontal ?
					0 :
					(Height - sliderThickness) - (int)(Math.Max(value - min, 0) *
					1.0 / Math.Abs(max - min) *
					(Height - sliderThickness));

				if (r > Height - sliderThickness)
					r = Height - sliderThickness;

				yBrick.Add(r + y + (direction == SliderOrientation.Horizontal ? gap : 0));

				// Moves the cross-axis cursor past this thumb and one gap, ready for the next
				// slider.
				x = direction == SliderOrientation.Horizontal ? 0 : x + brickSize.Width + gap;
				y = direction == SliderOrientation.Horizontal ? y + brickSize.Height + gap : 0;
			}
		}

		/// <summary>
		/// Draws a rounded outline: four quarter arcs with sliderThickness as their diameter,
		/// joined by straight edges. Every coordinate is inset by border/2 so that the full pen
		/// width stays inside the control.
		/// </summary>
		private void DrawBackgroundBorder(ref Graphics g)
		{
			if (g is null)
				return;

			if (!(border > 0))
				return;

			using (Pen p = new Pen(
				ForeColor,
				border))
			{
				g.DrawArc(
					p,
					new Rectangle(
						toggleArea.X + border / 2,
						toggleArea.Y + border / 2,
						sliderThickness,
						sliderThickness),
					180,
					90);

				g.DrawLine(
					p,
					toggleArea.X + sliderThickness / 2, toggleArea.Y + border / 2,
					toggleArea.X + toggleArea.Width - sliderThickness / 2, toggleArea.Y + border / 2);

				g.DrawArc(
					p,
					new Rectangle(
						toggleArea.X + toggleArea.Width - sliderThickness - border / 2,
						toggleArea.Y + border / 2,
						sliderThickness,
						sliderThickness),
					270,
					90);

				g.DrawLine(
					p,
					toggleArea.X + toggleArea.Width - border / 2, toggleArea.Y + sliderThickness / 2,
					toggleArea.X + toggleArea.Width - border / 2, toggleArea.Y + toggleArea.Height - sliderThickness / 2 - border / 2);

				g.DrawArc(
					p,
					new Rectangle(
						toggleArea.X + toggleArea.Width - sliderThickness - border / 2,
						toggleArea.Y + toggleArea.Height - sliderThickness - border / 2,
						sliderThickness,
						sliderThickness),
					0,
					90);

				g.DrawLine(
					p,
					toggleArea.X + toggleArea.Width - sliderThickness / 2, toggleArea.Y + toggleArea.Height - border / 2,
					toggleArea.X + sliderThickness / 2, toggleArea.Y + toggleArea.Height - border / 2);

				g.DrawArc(
					p,
					new Rectangle(
						toggleArea.X + border / 2,
						toggleArea.Y + toggleArea.Height - sliderThickness - border / 2,
						sliderThickness,
						sliderThickness),
					90,
					90);

				g.DrawLine(
					p,
					toggleArea.X + border / 2, toggleArea.Y + toggleArea.Height - sliderThickness / 2 - border / 2,
					toggleArea.X + border / 2, toggleArea.Y + sliderThickness / 2);
			}
		}

		/// <summary>
		/// For each slider, fills the translucent band from the reference point to the thumb first,
		/// then the opaque thumb, so the thumb is always drawn on top.
		/// </summary>
		private void DrawBrickAndShadow(ref Graphics g)
		{
			if (g is null)
				return;

			if (xBrick is null)
				return;

			if (yBrick is null)
				return;

			if (!(xBrick.Count == yBrick.Count))
				return;

			int n = xBrick.Count;

			for (int i = 0; i < n; i++)
			{
				// The half-pixel nudge on the cross axis aligns the anti-aliased fill with whole
				// pixels.
				float x = xBrick[i] + (direction == SliderOrientation.Horizontal ? 0.0f : 0.5f);
				float y = yBrick[i] + (direction == SliderOrientation.Horizontal ? 0.5f : 0.0f);

				float pW = direction == SliderOrientation.Horizontal ?
					0 :
					sliderThickness + 1 + border * 2;

				float pH = direction == SliderOrientation.Horizontal ?
					sliderThickness + 1 + border * 2 :
					0;

				// The band starts at whichever end comes first along the travel axis, the
				// reference point or the thumb, so it works on either side of the reference.
				float currX = direction == SliderOrientation.Horizontal ?
					x >= ptShadowBrick.X ? ptShadowBrick.X + border : x :
					x >= ptShadowBrick.X ? x : ptShadowBrick.X;

				float currY = direction == SliderOrientation.Horizontal ?
					y >= ptShadowBrick.Y ? y : ptShadowBrick.Y :
					y >= ptShadowBrick.Y ? ptShadowBrick.Y + border : y;

				// Band length is the distance to the reference plus half the thumb thickness.
				// Example vertical: reference at Y 105, thumb at Y 50 with thickness 10 gives
				// 55+5=60, from Y 50 to 110.
				float currW = (direction == SliderOrientation.Horizontal ?
					x >= ptShadowBrick.X ? x - ptShadowBrick.X : ptShadowBrick.X - x :
					0.0f) + brickSize.Width -
					(direction == SliderOrientation.Horizontal ?
					pW + brickSize.Width / 2 : 0.0f);

				float currH = (direction == SliderOrientation.Horizontal ?
					0.0f :
					y >= ptShadowBrick.Y ? y - ptShadowBrick.Y : ptShadowBrick.Y - y) + brickSize.Height -
					(direction == SliderOrientation.Horizontal ?
					0.0f :
					pH + brickSize.Height / 2);

				// The band outline uses the same rounded-rectangle shape as the thumb, with corner
				// diameter sliderThickness.
				using (GraphicsPath pathS = new GraphicsPath())
				{
					pathS.AddArc(
						new RectangleF(
							currX,
							currY,
							sliderThickness,
							sliderThickness),
						180,
						90);

					pathS.AddLine(
						currX + sliderThickness / 2, currY,
						currX + currW - sliderThickness / 2, currY);

					pathS.AddArc(
						new RectangleF(
							currX + currW - sliderThickness,
							currY,
							sliderThickness,
							sliderThickness),
						270,
						90);

					pathS.AddLine(
						currX + currW, currY + sliderThickness / 2,
						currX + currW, currY + currH - sliderThickness / 2);

					pathS.AddArc(
						new RectangleF(
							currX + currW - sliderThickness,
							currY + currH - sliderThickness,
							sliderThickness,
							sliderThickness),
						0,
						90);

					pathS.AddLine(
						currX + currW - sliderThickness / 2, currY + currH,
						currX + sliderThickness / 2, currY + currH);

					pathS.AddArc(
						new RectangleF(
							currX,
							currY + currH - sliderThickness,
							sliderThickness,
							sliderThickness),
						90,
						90);

					pathS.AddLine(
						currX, currY + currH - sliderThickness / 2,
						currX, currY + sliderThickness / 2);

					using (SolidBrush sB = new SolidBrush(
						Color.FromArgb(alphaForecolor, ForeColor)))
					{
						g.FillPath(
							sB,
							pathS);
					}
				}

				// The thumb is a rounded rectangle of brickSize at (x, y), filled with fully
				// opaque ForeColor.
				using (GraphicsPath path = new GraphicsPath())
				{
					path.AddArc(
						new RectangleF(
							x,
							y,
							sliderThickness,
							sliderThickness),
						180,
						90);

					path.AddLine(
						x + sliderThickness / 2, y,
						x + brickSize.Width - sliderThickness / 2, y);

					path.AddArc(
						new RectangleF(
							x + brickSize.Width - sliderThickness,
							y,
							sliderThickness,
							sliderThickness),
						270,
						90);

					path.AddLine(
						x + brickSize.Width, y + sliderThickness / 2,
						x + brickSize.Width, y + brickSize.Height - sliderThickness / 2);

					path.AddArc(
						new RectangleF(
							x + brickSize.Width - sliderThickness,
							y + brickSize.Height - sliderThickness,
							sliderThickness,
							sliderThickness),
						0,
						90);

					path.AddLine(
						x + brickSize.Width - sliderThickness / 2, y + brickSize.Height,
						x + sliderThickness / 2, y + brickSize.Height);

					path.AddArc(
						new RectangleF(
							x,
							y + brickSize.Height - sliderThickness,
							sliderThickness,
							sliderThickness),
						90,
						90);

					path.AddLine(
						x, y + brickSize.Height - sliderThickness / 2,
						x, y + sliderThickness / 2);

					using (SolidBrush pB = new SolidBrush(
						ForeColor))
					{
						g.FillPath(
							pB,
							path);
					}
				}
			}
		}

		/// <summary>
		/// Mixes each channel linearly, giving ForeColor at 1 and BackColor at 0. Example: white
		/// over black at 0.5 gives 127 in each channel, because the cast drops the fraction.
		/// </summary>
		private Color Blend(double amount)
		{
			byte r = (byte)(ForeColor.R * amount + BackColor.R * (1 - amount));
			byte g = (byte)(ForeColor.G * amount + BackColor.G * (1 - amount));
			byte b = (byte)(ForeColor.B * amount + BackColor.B * (1 - amount));

			return Color.FromArgb(r, g, b);
		}

		#endregion Methods

		#endregion Control definition
	}

	#region Designers

	/// <summary>
	/// Removes these entries from the property list that the forms designer shows for the control.
	/// </summary>
	internal class SliderDesigner : ControlDesigner
	{
		protected override void PostFilterProperties(System.Collections.IDictionary properties)
		{
			base.PostFilterProperties(properties);

			properties.Remove("AutoSize");
			properties.Remove("AutoSizeMode");
			properties.Remove("AutoScroll");
			properties.Remove("AutoScrollMargin");
			properties.Remove("AutoScrollMinSize");
			properties.Remove("AutoValidate");
			properties.Remove("BackgroundImage");
			properties.Remove("BackgroundImageLayout");
			properties.Remove("BorderStyle");
			properties.Remove("Font");
			properties.Remove("Margin");
			properties.Remove("MinimumSize");
			properties.Remove("Padding");
			properties.Remove("Text");
		}
	}

	/// <summary>
	/// Same filter as SliderDesigner, except that it keeps Font and also hides Values.
	/// </summary>
	internal class SliderFaderDesigner : ControlDesigner
	{
		protected override void PostFilterProperties(System.Collections.IDictionary properties)
		{
			base.PostFilterProperties(properties);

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
			properties.Remove("Padding");
			properties.Remove("Text");
			properties.Remove("Values");
		}
	}

	#endregion Designers
}
