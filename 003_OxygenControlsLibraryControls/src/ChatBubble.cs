/*
 * Paints one chat message as a speech bubble: a smaller sender line with the local time, above a
 * rounded rectangle holding the message text. Write stores the text and picks the side: messages
 * with a sender sit in the left half, messages without one in the right half. ResizeAreas derives
 * the bubble size and both text rectangles from the parent's size and the message's line count.
 * With no parent it returns early, the areas stay empty and nothing is painted. Create builds the
 * outline with only the chosen corners rounded.
 */
namespace OxygenControlsLibrary.Controls;

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using static TaltavioLibrary.Win32.Functions;
using static TaltavioLibrary.Win32.Structures;

public class ChatBubble : Panel
{
	/// <summary>
	/// Bit flags, combined with | and tested with &amp;.
	/// </summary>
	private enum RectangleCorners
	{
		None = 0, //not rounded
		TopLeft = 1, //top left round
		TopRight = 2, //top right round
		BottomLeft = 4, //bottom left round
		BottomRight = 8, //bottom right round
		All = TopLeft | TopRight | BottomLeft | BottomRight
	}

	[Browsable(false)]
	public string Guid { get; set; }

	private bool alignLeft = false;
	private Font senderFont = null;
	private Rectangle senderArea = Rectangle.Empty;
	private Rectangle messageArea = Rectangle.Empty;
	private RectangleCorners corners = RectangleCorners.All;
	private string sender = string.Empty;
	private string message = string.Empty;

	public ChatBubble(string guid)
	{
		this.Guid = guid;
	}

	~ChatBubble()
	{
		this.DisposeFont();
	}

	protected override void Dispose(bool disposing)
	{
		this.DisposeFont();
		base.Dispose(disposing);
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		this.DisposeFont();
		// The sender line uses a font 2 points smaller than Font; it is recreated whenever the
		// handle is created and is disposed with the control.
		this.senderFont = new Font(this.Font.FontFamily,
		this.Font.Size - 2, this.Font.Style);
		base.OnHandleCreated(e);
	}

	protected override void OnResize(EventArgs e)
	{
		base.OnResize(e);
		this.ResizeAreas();
	}

	protected override void OnPaintBackground(PaintEventArgs e)
	{
		if (this.messageArea.IsEmpty)
			return;
		// Clears to the parent's colour so that only the rounded message area shows BackColor; the
		// sender line sits on the parent background.
		if (this.Parent is not null)
			e.Graphics.Clear(this.Parent.BackColor);
		using (var backgroundBrush = new SolidBrush(this.BackColor))
		{
			using (var path = Create(this.messageArea, 5, this.corners))
			{
				using (var region = new Region(path))
				{
					e.Graphics.FillRegion(backgroundBrush, region);
				}
			}
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		if (this.senderArea.IsEmpty)
			return;
		if (this.messageArea.IsEmpty)
			return;
		using (var foreBrush = new SolidBrush(this.ForeColor))
		{
			e.Graphics.DrawString(this.sender, this.senderFont, foreBrush, this.senderArea);
			using (var format = new StringFormat())
			{
				format.LineAlignment = StringAlignment.Center;
				e.Graphics.DrawString(this.message, this.Font, foreBrush, this.messageArea, format);
			}
		}
	}

	public void Write(string sender, string message, DateTime utc)
	{
		StringBuilder builder = new StringBuilder();
		builder.Append(sender);
		if (builder.Length > 0)
			builder.Append(",");
		// The sender line becomes "sender," followed by the local long time, or just the time when
		// sender is empty; the newline that AppendLine adds is stripped on the next line.
		builder.AppendLine(utc.ToLocalTime().ToLongTimeString());
		this.sender = builder.ToString().Replace(Environment.NewLine, "");
		builder = new StringBuilder().Append(message);
		this.message = builder.ToString();
		this.alignLeft = string.IsNullOrEmpty(sender) ? false : true;
		this.ResizeAreas();
	}

	private void ResizeAreas()
	{
		Size size = Size.Empty;
		if (this.Parent is not null)
			size = this.Parent.Size;
		if (size.IsEmpty)
			return;
		// Allows 22 pixels per message line plus one extra line for the sender. A one-line message
		// gives 2 x 22 = 44, and the message area starts 14 pixels down and is 30 high.
		int newLinesCount = this.message.Split(new[] { Environment.NewLine }, StringSplitOptions.None).Length + 1;
		int space = 0x1A; //26
		int height = 22 * newLinesCount;
		this.corners = RectangleCorners.BottomLeft | RectangleCorners.BottomRight;
		if (!this.alignLeft)
		{
			// With a parent 400 wide, each area is (400-26)/2-6 = 181 wide. Right-side bubbles
			// start at x=187 and left-side ones at x=13, and the outer top corner stays square.
			this.senderArea = new Rectangle((size.Width - space) / 2, 0,
			(size.Width - space) / 2 - 6, height);
			this.messageArea = new Rectangle((size.Width - space) / 2, 14,
			(size.Width - space) / 2 - 6, height - 14);
			this.corners |= RectangleCorners.TopLeft;
		}
		else
		{
			this.senderArea = new Rectangle(space / 2, 0,
			(size.Width - space) / 2 - 6, height);
			this.messageArea = new Rectangle(space / 2, 14,
			(size.Width - space) / 2 - 6, height - 14);
			this.corners |= RectangleCorners.TopRight;
		}
		// The bubble is 32 pixels narrower than the parent (368 for 400). When Chat resizes it to
		// width minus 26, OnResize runs this again and the width settles here.
		this.Size = new Size(size.Width - space - 6, height);
		this.Invalidate();
	}

	private void DisposeFont()
	{
		if (this.senderFont is not null)
			this.senderFont.Dispose();
		this.senderFont = null;
	}

	private GraphicsPath Create(Rectangle rect, int radius, RectangleCorners corners)
	{
		return Create(rect.X, rect.Y, rect.Width, rect.Height, radius, corners);
	}

	private GraphicsPath Create(int x, int y, int width, int height, int radius, RectangleCorners corners)
	{
		// Each corner gets either a quarter arc of diameter 2*radius or, when its flag is off, two
		// lines meeting at the square corner, so the path stays continuous clockwise from the
		// top-left.
		int right = x + width; //x+width
		int bottom = y + height; //y+height
		int xRight = right - radius;
		int yBottom = bottom - radius;
		int xLeft = x + radius; //lx
		int yTop = y + radius; //ty
		int diameter = radius * 2; //diameter
		int xRightArc = right - diameter;
		int yBottomArc = bottom - diameter;
		GraphicsPath g = new GraphicsPath();
		g.StartFigure();
		if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
		{
			g.AddArc(x, y, diameter, diameter, 180, 90);
		}
		else
		{
			g.AddLine(x, yTop, x, y);
			g.AddLine(x, y, xLeft, y);
		}
		g.AddLine(xLeft, y, xRight, y);
		if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
		{
			g.AddArc(xRightArc, y, diameter, diameter, 270, 90);
		}
		else
		{
			g.AddLine(xRight, y, right, y);
			g.AddLine(right, y, right, yTop);
		}
		g.AddLine(right, yTop, right, yBottom);
		if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
		{
			g.AddArc(xRightArc, yBottomArc, diameter, diameter, 0, 90);
		}
		else
		{
			g.AddLine(right, yBottom, right, bottom);
			g.AddLine(right, bottom, xRight, bottom);
		}
		g.AddLine(xRight, bottom, xLeft, bottom);
		if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
		{
			g.AddArc(x, yBottomArc, diameter, diameter, 90, 90);
		}
		else
		{
			g.AddLine(xLeft, bottom, x, bottom);
			g.AddLine(x, bottom, x, yBottom);
		}
		g.AddLine(x, yBottom, x, yTop);
		g.CloseFigure();
		return g;
	}
}
