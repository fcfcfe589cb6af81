/*
 * Hosts a DateTimeClock instance inside a double-buffered user control and exposes its settings as
 * designer properties in the Clock category. Each property forwards to that instance and calls
 * Invalidate, so the next OnPaint hands the paint Graphics to it. While the field is null, getters
 * return fixed defaults and setters do nothing. The constructor creates the instance after
 * InitializeComponent, and OnResize and OnFontChanged keep its size and font in step with the
 * control. Dispose releases the container and then the instance, clearing the field so later
 * property calls fall back to defaults.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace OxygenControlsLibrary.Controls
{
	[Serializable]
	[Designer(typeof(DigitalDateTimeClockDesigner))]
	[ToolboxBitmap(typeof(Timer))]
	[DefaultProperty("Name")]
	public class DigitalDateTimeClock : UserControl, IBackColor
	{

		#region Clock
		[Category("Clock"), Description("Gets or sets the clock style.")]
		public ClockStyle ClockStyle 
		{
			get
			{
				// The field is null after DeInit, so every getter in this region checks it and
				// returns a fixed default instead of throwing.
				if (dc == null)
					return ClockStyle.SingleStyle;
				return dc.ClockStyle; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ClockStyle = value; 
				// Setters only invalidate, so the new value appears on the next OnPaint rather
				// than being drawn here.
				Invalidate();
			}
		}

		[Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Clock"), Description("Gets or sets the clock image path.")]
		public string ImagePath 
		{
			get
			{
				if (dc == null)
					return string.Empty;
				return dc.ImagePath; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ImagePath = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets whether the clock image is visible.")]
		public bool ImageVisible 
		{
			get 
			{
				if (dc == null)
					return false;
				return dc.ImageVisible; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ImageVisible = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock text time color.")]
		public Color ColorTextTime 
		{
			get
			{
				if (dc == null)
					return Color.White;
				return dc.ColorTextTime; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ColorTextTime = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock text date color.")]
		public Color ColorTextDate 
		{
			get
			{
				if (dc == null)
					return Color.White;
				return dc.ColorTextDate; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ColorTextDate = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock seconds.")]
		public Color ColorSeconds 
		{
			get
			{
				if (dc == null)
					return Color.White;
				return dc.ColorSeconds; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ColorSeconds = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock five seconds.")]
		public Color ColorFiveSeconds 
		{
			get
			{
				if (dc == null)
					return Color.Yellow;
				return dc.ColorFiveSeconds; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ColorFiveSeconds = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock datetime value.")]
		public DateTime Datetime 
		{
			get
			{
				// With no instance this returns the current time, so two reads can give different
				// values.
				if (dc == null)
					return DateTime.Now;
				return dc.Datetime; 
			}
			set
			{
				if (dc == null)
					return;
				dc.Datetime = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock long time pattern.")]
		public string LongTimePattern 
		{
			get
			{
				if (dc == null)
					return "HH:mm:ss";
				return dc.LongTimePattern; 
			}
			set
			{
				if (dc == null)
					return;
				dc.LongTimePattern = value; 
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock short date pattern.")]
		public string ShortDatePattern 
		{
			get
			{
				if (dc == null)
					return "MM/dd/yyyy";
				return dc.ShortDatePattern; 
			}
			set
			{
				if (dc == null)
					return;
				dc.ShortDatePattern = value; 
				Invalidate();
			}
		}
		#endregion Clock

		private DateTimeClock dc = null;
		private System.ComponentModel.IContainer components = null;

		public DigitalDateTimeClock()
		{
			InitializeComponent();
			BackColor = Color.Black;
			this.DoubleBuffered = true;
			// The instance gets a Graphics made by CreateGraphics during construction, before the
			// control has ever painted.
			dc = new DateTimeClock(this.CreateGraphics());
            // Only the font family and style follow the control; the size is fixed at 10 points,
            // so changing Font.Size does not change the clock text size.
            dc.Font = new System.Drawing.Font(Font.Name, 10f, Font.Style);
			dc.Resize(Size);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (dc == null)
				return;
			// Uses the same fixed 10-point size as the constructor, so a font change here keeps
			// the clock text size unchanged.
			dc.Font = new Font(Font.Name, 10f, Font.Style);
		}
	
		protected override void OnPaint(PaintEventArgs e)
		{
			if (dc == null)
				return;
			// base.OnPaint is not called, so handlers attached to this control's Paint event are
			// not raised.
			dc.Paint(e.Graphics);
		}
	
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			if (dc == null)
				return;
			// Resizing comes before Invalidate so the repaint uses the new Size.
			dc.Resize(Size);
			this.Invalidate();
		}

		private void DeInit()
		{
			if (dc == null)
				return;
			dc.Dispose();
			// Clearing the field means a second DeInit returns early, and property calls fall back
			// to their defaults.
			dc = null;
		}
	
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// DeInit runs whether disposing is true or false, so the instance is released on both
			// disposal paths.
			DeInit();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
	}
}
