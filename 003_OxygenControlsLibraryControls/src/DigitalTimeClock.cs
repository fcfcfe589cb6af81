/*
 * Hosts a TimeClock instance inside a double-buffered user control, as DigitalDateTimeClock hosts
 * a DateTimeClock, and exposes its settings as designer properties in the Clock category. Each
 * property forwards to that instance and calls Invalidate, so the next OnPaint hands the paint
 * Graphics to it. While the field is null, getters return fixed defaults and setters do nothing.
 * OnResize and OnFontChanged keep the instance's size and font in step with the control, and
 * Dispose releases it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls
{
	[Serializable]
	[Designer(typeof(DigitalDateTimeClockDesigner))]
	[ToolboxBitmap(typeof(Timer))]
	[DefaultProperty("Name")]
	public class DigitalTimeClock : UserControl, IBackColor
	{

		#region Clock
		[Category("Clock"), Description("Gets or sets the clock style.")]
		public ClockStyle ClockStyle
		{
			get
			{
				if (tc == null)
					return ClockStyle.SingleStyle;
				return tc.ClockStyle;
			}
			set
			{
				if (tc == null)
					return;
				tc.ClockStyle = value;
				Invalidate();
			}
		}

		[Editor(typeof(FileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Category("Clock"), Description("Gets or sets the clock image path.")]
		public string ImagePath
		{
			get
			{
				if (tc == null)
					return string.Empty;
				return tc.ImagePath;
			}
			set
			{
				if (tc == null)
					return;
				tc.ImagePath = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets whether the clock image is visible.")]
		public bool ImageVisible
		{
			get
			{
				if (tc == null)
					return false;
				return tc.ImageVisible;
			}
			set
			{
				if (tc == null)
					return;
				tc.ImageVisible = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock text time color.")]
		public Color ColorTextTime
		{
			get
			{
				if (tc == null)
					return Color.White;
				return tc.ColorTextTime;
			}
			set
			{
				if (tc == null)
					return;
				tc.ColorTextTime = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock text seconds color.")]
		public Color ColorTextSeconds
		{
			get
			{
				if (tc == null)
					return Color.White;
				return tc.ColorTextSeconds;
			}
			set
			{
				if (tc == null)
					return;
				tc.ColorTextSeconds = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock seconds.")]
		public Color ColorSeconds
		{
			get
			{
				if (tc == null)
					return Color.Yellow;
				return tc.ColorSeconds;
			}
			set
			{
				if (tc == null)
					return;
				tc.ColorSeconds = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock five seconds.")]
		public Color ColorFiveSeconds
		{
			get
			{
				if (tc == null)
					return Color.White;
				return tc.ColorFiveSeconds;
			}
			set
			{
				if (tc == null)
					return;
				tc.ColorFiveSeconds = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock time value.")]
		public TimeSpan Time
		{
			get
			{
				if (tc == null)
					return TimeSpan.Zero;
				return tc.Time;
			}
			set
			{
				if (tc == null)
					return;
				tc.Time = value;
				Invalidate();
			}
		}

		[Category("Clock"), Description("Gets or sets the clock time format.")]
		public ClockTimeFormat TimeFormat
		{
			get
			{
				if (tc == null)
					return ClockTimeFormat.HHmmss;
				return tc.TimeFormat;
			}
			set
			{
				if (tc == null)
					return;
				tc.TimeFormat = value;
				Invalidate();
			}
		}
		#endregion Clock

		private TimeClock tc = null;

		public DigitalTimeClock()
		{
			BackColor = Color.Black;
			this.DoubleBuffered = true;
			// As in DigitalDateTimeClock, the instance measures text with a Graphics of this
			// control and takes the control's font family and style at a fixed 10 points.
			tc = new TimeClock(this.CreateGraphics());
			tc.Font = new Font(Font.Name, 10f, Font.Style);
			tc.Resize(Size);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			if (tc == null)
				return;
			tc.Font = new Font(Font.Name, 10f, Font.Style);
			tc.Resize(Size);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (tc == null)
				return;
			tc.Paint(e.Graphics);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if (tc == null)
				return;
			tc.Resize(Size);
			this.Invalidate();
		}

		protected override void Dispose(bool disposing)
		{
			if (tc != null)
			{
				tc.Dispose();
				tc = null;
			}
			base.Dispose(disposing);
		}
	}
}
