/*
 * Draws and drives a slider for audio mixing desks: a rounded track, a dB tick scale, a draggable
 * handle with an optional centred label, and a filled bar that runs from the handle to the far end
 * of the track. Every property setter, value change and resize calls ResizeControl and then
 * Invalidate. ResizeControl recomputes the track, handle, label and bar rectangles and the tick
 * positions, so OnPaint only draws from that cached geometry. Mouse and touch input share one
 * path: a press stores the point, each move goes first to drag handling and then to scroll
 * handling, and release clears the press state. Drag handling turns pixel motion into value steps
 * through SetValue, which clamps to Minimum and Maximum and raises ValueChanged only on a real
 * change. A nested designer hides layout properties that the control does not use.
 */
namespace OxygenControlsLibrary.Controls {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// In vertical direction Minimum sits at the bottom of the track and Maximum at the top. In
    /// horizontal direction Minimum is at the left. The touch events wired in the constructor are
    /// inherited, not declared here.
    /// </summary>
    [Serializable]
    [Designer(typeof(FaderDesigner))]
    [DefaultEvent("ValueChanged")]
    [DefaultProperty("Name")]
    [ToolboxBitmap(typeof(HScrollBar))]
    public class Fader : TouchControl, IParentColor, IBackColor, IAlternativeColor {
        #region Public events
        /// <summary>
        /// Raised from SetValue with the previous and the new value, after clamping, and only when
        /// the value really changes. Handlers run before ResizeControl has moved the handle to the
        /// new value.
        /// </summary>
        public event FaderValueChangedHandler ValueChanged;
        #endregion

        #region Public properties
        [Category("Fader")]
        [Description("Gets or sets the fader direction.")]
        public SliderOrientation Direction {
            get {
                return this.direction;
            }
            // Switching orientation swaps the axis that the track, handle, level bar and tick
            // marks run along, so the whole layout is rebuilt.
            set {
                if (this.direction == value) {
                    return;
                }

                this.direction = value;

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader border size value.")]
        public int Border {
            get {
                return this.border;
            }
            // Negative values are ignored without error, and so are values above half of the
            // current width or height. For a 40×300 control the largest accepted border is 20.
            set {
                if (this.border == value) {
                    return;
                }

                if (value < 0) {
                    return;
                }

                if ((value > this.Height / 2) | (value > this.Width / 2)) {
                    return;
                }

                this.border = value;

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader forecolor alpha value.")]
        public byte AlphaForecolor {
            get {
                return this.alphaForecolor;
            }
            // Sets the alpha of the handle fill while the pointer is not over the control. While
            // hovering, the value is first passed through Helpers.GetHoverAlphaRatio.
            set {
                if (this.alphaForecolor == value) {
                    return;
                }

                this.alphaForecolor = value;

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader thickness value.")]
        public int SliderThickness {
            get {
                return this.sliderThickness;
            }
            // Values below 1 are ignored. The thickness sets the corner size of the track and
            // level bar (one fifth) and of the handle (one half). It is also subtracted from the
            // height or width when drag distance is turned into value steps.
            set {
                if (this.sliderThickness == value) {
                    return;
                }

                if (value < 1) {
                    return;
                }

                this.sliderThickness = value;

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader scale DB minimum value.")]
        public double ScaleDbMinimum {
            get {
                return this.dbMin;
            }
            // Clamped so it never exceeds ScaleDbMaximum: asking for a minimum above the maximum
            // stores the maximum instead.
            set {
                if (this.dbMin == value) {
                    return;
                }

                if (value > this.dbMax) {
                    this.dbMin = this.dbMax;
                } else {
                    this.dbMin = value;
                }

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader scale DB maximum value.")]
        public double ScaleDbMaximum {
            get {
                return this.dbMax;
            }
            // Clamped to at least ScaleDbMinimum. Only a resulting maximum of exactly 0 or 10
            // rebuilds the tick list. Any other value keeps the previous ticks, but ResizeControl
            // still moves them, because every tick is placed relative to dbMax.
            set {
                if (this.dbMax == value) {
                    return;
                }

                if (value < this.dbMin) {
                    this.dbMax = this.dbMin;
                } else {
                    this.dbMax = value;
                }

                // The first tick always sits at the new maximum and the last at MutedB, which
                // ScaleMeter.ToString prints as the infinity sign.
                if (this.dbMax == 0) {
                    this.scaleMeters = new List<ScaleMeter>() {
                                                                  new ScaleMeter(this.dbMax),
                                                                  new ScaleMeter(-5),
                                                                  new ScaleMeter(-10),
                                                                  new ScaleMeter(-20),
                                                                  new ScaleMeter(-30),
                                                                  new ScaleMeter(-40),
                                                                  new ScaleMeter(-50),
                                                                  new ScaleMeter(-60),
                                                                  new ScaleMeter(MutedB)
                                                              };
                } else if (this.dbMax == 10) {
                    // With a +10 maximum the 0 tick takes the place of -5, so both layouts keep
                    // nine ticks.
                    this.scaleMeters = new List<ScaleMeter>() {
                                                                  new ScaleMeter(this.dbMax),
                                                                  new ScaleMeter(0),
                                                                  new ScaleMeter(-10),
                                                                  new ScaleMeter(-20),
                                                                  new ScaleMeter(-30),
                                                                  new ScaleMeter(-40),
                                                                  new ScaleMeter(-50),
                                                                  new ScaleMeter(-60),
                                                                  new ScaleMeter(MutedB)
                                                              };
                }

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader minimum value.")]
        public int Minimum {
            get {
                return this.min;
            }
            // Clamped so it never exceeds Maximum. If both become equal, dragging and scrolling
            // stop, and ResizeControl keeps the previous handle and tick positions. The current
            // value is not re-clamped here, so it is only brought into range by the next SetValue.
            set {
                if (this.min == value) {
                    return;
                }

                if (value > this.max) {
                    this.min = this.max;
                } else {
                    this.min = value;
                }

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader maximum value.")]
        public int Maximum {
            get {
                return this.max;
            }
            // Clamped to at least Minimum. It has the same equal-bounds behaviour as Minimum, and
            // the current value is again left as it is until the next SetValue.
            set {
                if (this.max == value) {
                    return;
                }

                if (value < this.min) {
                    this.max = this.min;
                } else {
                    this.max = value;
                }

                this.ResizeControl();
                this.Invalidate();
            }
        }

        [Category("Fader")]
        [Description("Gets the fader relative high value (zero level).")]
        [Browsable(false)]
        public double HighLevel {
            // With a 0 dB maximum the result is simply Maximum. With a +10 maximum it applies the
            // tick curve from ResizeControl to the offset 0.65 - dbMax: (0.65 - 10) / 144 × 44 /
            // 20 ≈ -0.143, and 10^-0.143 ≈ 0.72, so a 0..100 range gives about 72. Any other
            // maximum falls back to Maximum.
            get {
                if (this.dbMax == 0) {
                    return this.max * 1.0;
                } else if (this.dbMax == 10) {
                    return Math.Pow(10, (0.65 - this.dbMax) / (MutedB * -1) * 44 / 20) * (Math.Abs(this.max - this.min) * 1.0);
                } else {
                    return this.max * 1.0;
                }
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader values.")]
        public virtual int Value {
            get {
                return this.fader;
            }
            // Writes are dropped while a press is active, that is while mouseLocation is not
            // empty, so outside updates cannot move the handle during a drag or touch. Otherwise
            // the value goes through SetValue, which clamps it and raises ValueChanged.
            set {
                if (!this.mouseLocation.IsEmpty) {
                    return;
                }

                this.SetValue(value);
            }
        }

        [Category("Fader")]
        [Description("Gets or sets the fader label value.")]
        public string Label {
            get {
                return this.label;
            }
            set {
                // string.Compare treats null and empty as different, so switching between them
                // still repaints. DrawlLabel draws nothing for either one.
                if (string.Compare(this.label, value) == 0) {
                    return;
                }

                this.label = value;
                this.Invalidate();
            }
        }
        [Category("Fader")]
        [Description("Gets or sets the fader label color.")]
        public Color LabelColor {
            get {
                return this.labelColor;
            }
            // The same colour is also used for the scale's tick lines and numbers in DrawScale,
            // not only for the handle label.
            set {
                if (this.labelColor == value) {
                    return;
                }

                this.labelColor = value;
                this.Invalidate();
            }
        }

        [Category("Design")]
        [Description("Gets or sets the alternative color.")]
        public Color AlternativeColor {
            get {
                return this.BackColor;
            }
            // Stored as BackColor, which DrawBackgroundFader uses to fill the rounded track behind
            // the level bar.
            set {
                if (this.BackColor == value) {
                    return;
                }

                this.BackColor = value;
                this.Invalidate();
            }
        }

        [Category("Design")]
        [Description("Gets or sets the parent button color.")]
        public Color ParentColor {
            get {
                return this.parentColor;
            }
            // Used by OnPaint to clear the whole control surface before anything else is drawn, so
            // it shows wherever the track and handle do not cover.
            set {
                if (this.parentColor == value) {
                    return;
                }

                this.parentColor = value;
                this.Invalidate();
            }
        }

        #endregion  Public properties

        #region Fields

        /// <summary>
        /// Set once the drag path has changed the value, and cleared on release. While it is set,
        /// ScrollMove returns at once, so a gesture that started as a drag never raises scroll
        /// events.
        /// </summary>
        private bool isChanging = false;
        private bool isMouseHover = false;
        /// <summary>
        /// Set once ScrollMove has raised a scroll, and cleared on release. While it is set,
        /// MouseCursorMove returns at once, so a scrolling gesture never drags the value.
        /// </summary>
        private bool isScrolling = false;
        /// <summary>
        /// Holds the press point for the whole gesture. Scroll offsets are always measured from it,
        /// never from the previous move.
        /// </summary>
        private Point scrollPosition = Point.Empty;
        /// <summary>
        /// Holds the last point at which dragging changed the value. Point.Empty means no press is
        /// active, so a press exactly at (0,0) is treated as none.
        /// </summary>
        private Point mouseLocation = Point.Empty;
        /// <summary>
        /// Track rectangle, inset by half a handle length at each end so that the handle's centre
        /// can reach both ends of the range.
        /// </summary>
        private Rectangle toggleArea = Rectangle.Empty;
        /// <summary>
        /// Level bar rectangle, running from the handle's centre to the bottom end of the track
        /// (vertical) or the right end (horizontal).
        /// </summary>
        private Rectangle faderArea = Rectangle.Empty;
        private RectangleF labelArea = Rectangle.Empty;
        /// <summary>
        /// Default tick levels match the default 0 dB maximum. The same levels are rebuilt by
        /// ScaleDbMaximum when it is set back to 0.
        /// </summary>
        private List<ScaleMeter> scaleMeters = new List<ScaleMeter>() {
                                                                          new ScaleMeter(0),
                                                                          new ScaleMeter(-5),
                                                                          new ScaleMeter(-10),
                                                                          new ScaleMeter(-20),
                                                                          new ScaleMeter(-30),
                                                                          new ScaleMeter(-40),
                                                                          new ScaleMeter(-50),
                                                                          new ScaleMeter(-60),
                                                                          new ScaleMeter(MutedB)
                                                                      };
        /// <summary>
        /// Handle size: brick pixels along the track, and the full control size minus both borders
        /// across it.
        /// </summary>
        private Size brickSize = Size.Empty;
        /// <summary>
        /// Handle length along the track in pixels. Half of it is the inset of the track and tick
        /// positions from the control edge.
        /// </summary>
        private int brick = 40;
        /// <summary>
        /// Top-left corner of the handle, set by ResizeControl and used as the origin for drawing
        /// the handle.
        /// </summary>
        private PointF pntBrick = PointF.Empty;
        public static readonly string Infinity = "∞";
        /// <summary>
        /// Lowest scale level. Ticks at or below it print as Infinity, and its magnitude (144)
        /// scales dB offsets in the tick curve.
        /// </summary>
        public static readonly double MutedB = -144.0;

        private SliderOrientation direction = SliderOrientation.Vertical;
        private int border = 2;
        private byte alphaForecolor = 127;
        private int sliderThickness = 10;
        private double dbMin = MutedB;
        private double dbMax = 0;
        private int min = 0;
        private int max = 100;
        private int fader = 0;
        private string label = string.Empty;
        private Color labelColor = Color.Black;
        private Color parentColor = Color.Black;

        #endregion

        #region Ctors

        /// <summary>
        /// Repeats the field defaults and turns on double buffering, so each repaint is drawn
        /// off-screen before it is shown. The touch handlers are attached here and detached again
        /// in Dispose.
        /// </summary>
        public Fader() {
            this.DoubleBuffered = true;

            this.parentColor = Color.Black;
            this.BackColor = Color.Black;
            this.ForeColor = Color.Black;
            this.labelColor = Color.Black;
            this.label = string.Empty;
            this.labelArea = RectangleF.Empty;
            this.scrollPosition = Point.Empty;
            this.mouseLocation = Point.Empty;
            this.toggleArea = Rectangle.Empty;
            this.faderArea = Rectangle.Empty;
            this.brickSize = Size.Empty;
            this.pntBrick = PointF.Empty;
            this.border = 2;
            this.sliderThickness = 10;

            this.TouchDown += this.OnTouchDownHandler;
            this.TouchUp += this.OnTouchUpHandler;
            this.TouchMove += this.OnTouchMoveHandler;
        }
        #endregion

        #region Overrides

        /// <summary>
        /// The hover flag only switches the handle alpha between AlphaForecolor and its hover
        /// ratio. Enter and hover set it, leave clears it, and each change repaints.
        /// </summary>
        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);

            this.isMouseHover = true;
            this.Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);

            this.isMouseHover = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);

            this.isMouseHover = false;
            this.Invalidate();
        }

        /// <summary>
        /// Rebuilds the geometry once the window handle exists, so the first paint uses the current
        /// size and settings.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);

            this.ResizeControl();
            this.Invalidate();
        }

        /// <summary>
        /// Touch presses take the same path as a left mouse press. Null arguments are ignored.
        /// </summary>
        protected void OnTouchDownHandler(object sender, WMTouchEventArgs e) {
            if (e == null) {
                return;
            }

            this.FaderCursorDown(new Point(e.LocationX, e.LocationY));
        }

        /// <summary>
        /// Release passes Point.Empty so that both stored points read as "no press", which ends the
        /// gesture.
        /// </summary>
        protected void OnTouchUpHandler(object sender, WMTouchEventArgs e) {
            if (e == null) {
                return;
            }

            this.FaderCursorUp(Point.Empty);
        }

        protected void OnTouchMoveHandler(object sender, WMTouchEventArgs e) {
            if (e == null) {
                return;
            }

            this.FaderCursorMove(new Point(e.LocationX, e.LocationY));
        }

        /// <summary>
        /// Only the left button drives the fader. Other buttons still reach the base handlers.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Left) {
                return;
            }

            this.FaderCursorDown(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            base.OnMouseUp(e);

            if (e.Button != MouseButtons.Left) {
                return;
            }

            this.FaderCursorUp(Point.Empty);
        }

        /// <summary>
        /// Moves without the left button held are ignored, so merely hovering never changes the
        /// value.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);

            if (e.Button != MouseButtons.Left) {
                return;
            }

            this.FaderCursorMove(e.Location);
        }

        /// <summary>
        /// Paint order sets the stacking: parent colour, then track, scale, level bar with handle,
        /// and the label on top. The rendering settings are changed only between Save and Restore,
        /// so the Graphics object is handed back as it came.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            GraphicsState state = g.Save();
            try {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                g.Clear(this.parentColor);

                this.DrawBackgroundFader(ref g);
                this.DrawScale(ref g);
                this.DrawFader(ref g);
                this.DrawlLabel(ref g);
            } finally {
                if ((g != null) && (state != null)) {
                    g.Restore(state);
                }
            }

            g = null;
            state = null;
        }

        /// <summary>
        /// Every size change rebuilds the geometry, because the track, handle and tick positions
        /// all scale with the control's size.
        /// </summary>
        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            this.ResizeControl();
            this.Invalidate();
        }

        /// <summary>
        /// Unhooks the touch handlers subscribed in the constructor on every call, whatever
        /// disposing is, before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing) {
            this.TouchDown -= this.OnTouchDownHandler;
            this.TouchUp -= this.OnTouchUpHandler;
            this.TouchMove -= this.OnTouchMoveHandler;

            base.Dispose(disposing);
        }
        #endregion

        #region Private

        /// <summary>
        /// This function handles the mouse down events and sets the position of the cursor.
        /// </summary>
        private void FaderCursorDown(Point pt) {
            // A press only records its point. The value does not change until a move, so tapping
            // the control never makes the handle jump.
            this.scrollPosition = pt;
            this.mouseLocation = pt;
        }

        /// <summary>
        /// Upon mouse release, perform actions to end dragging the cursor.
        /// </summary>
        private void FaderCursorUp(Point pt) {
            // Clearing both points ends the gesture and lets outside writes to Value through
            // again. Both lock flags are reset, so the next gesture may become either a drag or a
            // scroll.
            this.scrollPosition = pt;
            this.mouseLocation = pt;

            this.isScrolling = false;
            this.isChanging = false;
            this.Invalidate();
        }

        /// <summary>
        /// Handles the movement of the cursor (with the mouse button pressed down).
        /// </summary>
        private void FaderCursorMove(Point pt) {
            // Order matters here: drag handling runs first, and once it has changed the value its
            // isChanging flag makes the ScrollMove call that follows return at once.
            this.MouseCursorMove(pt);
            this.ScrollMove(pt);
        }

        /// <summary>
        /// Handles the dragging of the cursor.
        /// </summary>
        private void ScrollMove(Point pt) {
            // Needs an active press, a non-empty range and no drag in progress. The coordinate it
            // compares is chosen by direction.
            if (this.scrollPosition.IsEmpty) {
                return;
            }

            if (this.max == this.min) {
                return;
            }

            if (this.isChanging) {
                return;
            }

            int nowPos = this.direction == SliderOrientation.Horizontal ? pt.Y : pt.X;
            int startPos = this.direction == SliderOrientation.Horizontal ? this.scrollPosition.Y : this.scrollPosition.X;
            // Dead zone: moves within 4 pixels of the press point raise nothing. Pressing at 100
            // and moving to 97 is ignored, while moving to 95 goes on.
            if (Math.Abs(nowPos - startPos) <= 4) {
                return;
            }

            // The offset is start minus current, so moving toward smaller coordinates gives a
            // positive value. scrollPosition is not updated, so later offsets keep growing from
            // the original press point.
            this.FaderScrollValue(startPos - nowPos);
            this.isScrolling = true;
        }

        /// <summary>
        /// This function raises the scroll event for the given offset.
        /// </summary>
        private void FaderScrollValue(int value) {
            // Maps the signed offset to a scroll type: above 10 gives LargeIncrement, 1..10 gives
            // SmallIncrement, below -10 gives LargeDecrement, and anything else, including 0,
            // gives SmallDecrement. An offset of 7 gives SmallIncrement, and -15 gives
            // LargeDecrement.
            ScrollEventType scrollCmd = value > 0 ? ScrollEventType.SmallIncrement : ScrollEventType.SmallDecrement;
            if (value > 10) {
                scrollCmd = ScrollEventType.LargeIncrement;
            } else if (value < -10) {
                scrollCmd = ScrollEventType.LargeDecrement;
            }

            // The pixel offset is carried as the event's new value. The fader value itself is not
            // changed on this path.
            this.OnScroll(new ScrollEventArgs(scrollCmd, value));
        }

        /// <summary>
        /// This function handles movements of the mouse.
        /// </summary>
        private void MouseCursorMove(Point pt) {
            // Needs an active press, a non-empty range and no scroll in progress. It reads X in
            // horizontal direction and Y in vertical direction.
            if (this.mouseLocation.IsEmpty) {
                return;
            }

            if (this.max == this.min) {
                return;
            }

            if (this.isScrolling) {
                return;
            }

            int nowMoveValue = this.direction == SliderOrientation.Horizontal ? pt.X : pt.Y;
            int lastMoveValue = this.direction == SliderOrientation.Horizontal ? this.mouseLocation.X : this.mouseLocation.Y;

            if (nowMoveValue == lastMoveValue) {
                return;
            }

            // Turns each coordinate into a step count across the range. Vertical is inverted, so
            // moving up gives larger numbers. With height 400, thickness 10 and range 100: y=195
            // gives (390-195)/390×100 = 50, and y=156 gives 60, so the move adds 10.
            int nowMove = this.direction == SliderOrientation.Horizontal ? (int)(nowMoveValue * 1.0 * Math.Abs(this.max - this.min) / (this.Width - this.sliderThickness)) : (int)((this.Height - this.sliderThickness - (nowMoveValue * 1.0)) / (this.Height - this.sliderThickness) * Math.Abs(this.max - this.min));
            int lastMove = this.direction == SliderOrientation.Horizontal ? (int)(lastMoveValue * 1.0 * Math.Abs(this.max - this.min) / (this.Width - this.sliderThickness)) : (int)((this.Height - this.sliderThickness - (lastMoveValue * 1.0)) / (this.Height - this.sliderThickness) * Math.Abs(this.max - this.min));
            // The cast to int truncates, so small moves can map to the same step. mouseLocation is
            // then left as it is, and the motion builds up until it crosses a whole step.
            if (nowMove == lastMove) {
                return;
            }

            // Only the difference is applied, so the handle moves relative to wherever the press
            // began, not to the pointer's absolute position. SetValue clamps the result at the
            // ends of the range.
            this.SetValue(this.fader + (nowMove - lastMove));
            this.mouseLocation = pt;

            this.ResizeControl();
            this.isChanging = true;
            this.Invalidate();
        }

        /// <summary>
        /// This function handles the setting of the value of the cursor.
        /// </summary>
        private void SetValue(int value) {
            // Clamps before comparing. With Maximum 100, asking for 120 stores 100, and if the
            // value is already 100 nothing happens.
            if (value > this.max) {
                value = this.max;
            }

            if (value < this.min) {
                value = this.min;
            }

            if (this.fader == value) {
                return;
            }

            // The previous value is captured before the assignment so that handlers receive both
            // the old and the new value.
            double prev = this.fader;
            this.fader = value;

            if (this.ValueChanged != null) {
                this.ValueChanged(this, new FaderEventArgs(prev, this.fader));
            }

            this.ResizeControl();
            this.Invalidate();
        }

        private void ResizeControl() {
            // Track geometry: a quarter of the control thick, centred across it, and inset brick/2
            // at each end. A vertical 120×400 control gets a track of (45, 20, 30, 360).
            this.toggleArea = this.direction == SliderOrientation.Horizontal ?
                new Rectangle(this.brick / 2, this.Height * 3 / 8, this.Width - this.brick, this.Height / 4) :
                new Rectangle(this.Width * 3 / 8, this.brick / 2, this.Width / 4, this.Height - this.brick);

            // Size inside the border on both sides. The handle spans this size across the track
            // and brick pixels along it.
            int width = (int)Math.Ceiling(this.Width - (this.border * 2.0));
            int height = (int)Math.Ceiling(this.Height - (this.border * 2.0));

            this.brickSize = (this.direction == SliderOrientation.Horizontal) ? new Size(this.brick, height) : new Size(width, this.brick);

            // With an empty range the divisions below would have a zero divisor, so only the track
            // and handle size are updated. Positions, ticks, label and bar keep their previous
            // values.
            if (this.max == this.min) {
                return;
            }

            int x = this.direction == SliderOrientation.Horizontal ? 0 : this.border;
            int y = this.direction == SliderOrientation.Horizontal ? this.border : 0;

            // The handle position is the value's fraction of the range times the track length,
            // measured from the bottom in vertical direction. Value 50 in 0..100 on a 360 track
            // gives ypos = 360 - 180 = 180.
            int xpos = this.direction == SliderOrientation.Horizontal ? (int)(Math.Max(this.fader - this.min, 0) * 1.0 / Math.Abs(this.max - this.min) * this.toggleArea.Width) : 0;
            if (xpos > this.toggleArea.Width) {
                xpos = this.toggleArea.Width;
            }

            if (this.direction == SliderOrientation.Horizontal && xpos < 0) {
                xpos = 0;
            }

            int ypos = this.direction == SliderOrientation.Horizontal ? 0 : this.toggleArea.Height - (int)(Math.Max(this.fader - this.min, 0) * 1.0 / Math.Abs(this.max - this.min) * this.toggleArea.Height);
            if (ypos > this.toggleArea.Height) {
                ypos = this.toggleArea.Height;
            }

            if (this.direction == SliderOrientation.Vertical && ypos < 0) {
                ypos = 0;
            }

            for (int i = 0; i < this.scaleMeters.Count; i++) {
                // Tick curve: 10^((level - dbMax) / 144 × 44 / 20) × range. With dbMax 0 and range
                // 100: 0 dB gives 100 (top), -20 gives 10^-0.306 ≈ 49.5, and MutedB gives 10^-2.2
                // ≈ 0.63, just above the bottom.
                double value = Math.Pow(10, (this.scaleMeters[i].Value - this.dbMax) / (MutedB * -1) * 44 / 20) * (Math.Abs(this.max - this.min) * 1.0);

                // Ticks use the same fraction-of-range mapping and clamping as the handle, so a
                // tick and a handle at the same value line up.
                int x1pos = this.direction == SliderOrientation.Horizontal ? (int)(Math.Abs(value - this.min) * 1.0 / Math.Abs(this.max - this.min) * this.toggleArea.Width) : 0;
                if (x1pos > this.toggleArea.Width) {
                    x1pos = this.toggleArea.Width;
                }

                if (this.direction == SliderOrientation.Horizontal && x1pos < 0) {
                    x1pos = 0;
                }

                int y1pos = this.direction == SliderOrientation.Horizontal ? 0 : this.toggleArea.Height - (int)(Math.Abs(value - this.min) * 1.0 / Math.Abs(this.max - this.min) * this.toggleArea.Height);
                if (y1pos > this.toggleArea.Height) {
                    y1pos = this.toggleArea.Height;
                }

                if (this.direction == SliderOrientation.Vertical && y1pos < 0) {
                    y1pos = 0;
                }

                // Adding brick/2 turns track-relative offsets into control coordinates, since the
                // track starts brick/2 in from the edge.
                this.scaleMeters[i].SetPoint(new Point(x1pos + this.brick / 2, y1pos + (this.brick / 2)), this.Size, this.direction);
            }

            // The handle's top or left edge sits at the track offset, so its centre lands on the
            // value's track position. With ypos 180, border 2 and brick 40, pntBrick is (2, 180)
            // and the centre is at 200 = 20 + 180.
            this.pntBrick = new PointF(xpos + x, ypos + y);
            // The label box is half a handle long and centred on the handle. For brick 40 and ypos
            // 180 it spans y 190..210.
            this.labelArea = new RectangleF(xpos, ypos + this.brick / 4, this.brickSize.Width + (this.border * 2), this.brickSize.Height - (this.brick / 2));
            // The bar runs from the handle centre to the far end, inset by the border. With height
            // 400, pntBrick.Y 180 and border 2 it starts at y 202 and is 176 tall, ending at 378,
            // two pixels inside the track's bottom at 380.
            this.faderArea = this.direction == SliderOrientation.Horizontal ?
                new Rectangle((int)(this.pntBrick.X + this.border + (this.brick / 2)), (this.Height * 3 / 8) + this.border, (int)(this.Width - this.pntBrick.X - (this.border * 2) - this.brick), (this.Height / 4) - (this.border * 2)) :
                new Rectangle((this.Width * 3 / 8) + this.border, (int)(this.pntBrick.Y + this.border + (this.brick / 2)), (this.Width / 4) - (this.border * 2), (int)(this.Height - this.pntBrick.Y - (this.border * 2) - this.brick));
        }

        private void DrawlLabel(ref Graphics g) {
            if (g is null) {
                return;
            }

            // Nothing is drawn for a null or empty label. When the control is disabled, a lighter
            // shade of the label colour is used.
            if (string.IsNullOrEmpty(this.label)) {
                return;
            }

            using (StringFormat fmt = new StringFormat()) {
                fmt.Alignment = StringAlignment.Center;
                fmt.LineAlignment = StringAlignment.Center;

                Color clr = this.Enabled ? this.labelColor : ControlPaint.Light(this.labelColor);
                using (SolidBrush brsTxt = new SolidBrush(clr)) {
                    g.DrawString(this.label, this.Font, brsTxt, this.labelArea, fmt);
                }
            }
        }

        private void DrawScale(ref Graphics g) {
            if (g is null) {
                return;
            }

            if ((this.scaleMeters == null) || !(this.scaleMeters.Count > 0)) {
                return;
            }

            if (this.Font is null) {
                return;
            }

            // Copies the control font with a Regular style, so the scale numbers are never bold or
            // italic even when the control font is.
            using (Font fnt = new Font(this.Font.FontFamily, this.Font.Size, FontStyle.Regular, this.Font.Unit, this.Font.GdiCharSet)) {
                using (SolidBrush brsTxt = new SolidBrush(this.labelColor)) {
                    using (Pen pen = new Pen(this.labelColor)) {
                        for (int i = 0; i < this.scaleMeters.Count; i++) {
                            g.DrawLine(pen, this.scaleMeters[i].Line1[0], this.scaleMeters[i].Line1[1]);
                            g.DrawLine(pen, this.scaleMeters[i].Line2[0], this.scaleMeters[i].Line2[1]);
                            
                            // Each number is placed at the outer end of the tick's second segment
                            // and raised by the font size, so it sits above that segment.
                            g.DrawString(
                                this.scaleMeters[i].ToString(),
                                fnt,
                                brsTxt,
                                this.scaleMeters[i].Line2[1].X,
                                this.scaleMeters[i].Line2[1].Y - fnt.Size);
                        }
                    }
                }
            }
        }

        private void DrawBackgroundFader(ref Graphics g) {
            if (g is null) {
                return;
            }

            // The corner size is one fifth of the thickness in integer division: thickness 10
            // gives 2-pixel corner arcs. All edges are inset by half the border.
            int radians = this.sliderThickness / 5;

            using (GraphicsPath path = new GraphicsPath()) {
                path.AddArc(new Rectangle(this.toggleArea.X + (this.border / 2), this.toggleArea.Y + (this.border / 2), radians, radians), 180, 90);
                path.AddLine(this.toggleArea.X + (radians / 2), this.toggleArea.Y + (this.border / 2), this.toggleArea.X + this.toggleArea.Width - (radians / 2), this.toggleArea.Y + (this.border / 2));

                path.AddArc(new Rectangle(this.toggleArea.X + this.toggleArea.Width - radians - (this.border / 2), this.toggleArea.Y + (this.border / 2), radians, radians), 270, 90);
                path.AddLine(this.toggleArea.X + this.toggleArea.Width - (this.border / 2), this.toggleArea.Y + (radians / 2), this.toggleArea.X + this.toggleArea.Width - (this.border / 2), this.toggleArea.Y + this.toggleArea.Height - (radians / 2) - (this.border / 2));

                path.AddArc(new Rectangle(this.toggleArea.X + this.toggleArea.Width - radians - (this.border / 2), this.toggleArea.Y + this.toggleArea.Height - radians - (this.border / 2), radians, radians), 0, 90);
                path.AddLine(this.toggleArea.X + this.toggleArea.Width - (radians / 2), this.toggleArea.Y + this.toggleArea.Height - (this.border / 2), this.toggleArea.X + (radians / 2), this.toggleArea.Y + this.toggleArea.Height - (this.border / 2));

                path.AddArc(new Rectangle(this.toggleArea.X + (this.border / 2), this.toggleArea.Y + this.toggleArea.Height - radians - (this.border / 2), radians, radians), 90, 90);
                path.AddLine(this.toggleArea.X + (this.border / 2), this.toggleArea.Y + this.toggleArea.Height - (radians / 2) - (this.border / 2), this.toggleArea.X + (this.border / 2), this.toggleArea.Y + (radians / 2));

                using (SolidBrush brsBack = new SolidBrush(this.BackColor)) {
                    g.FillPath(brsBack, path);
                }
            }
        }

        private void DrawFader(ref Graphics g) {
            if (g is null) {
                return;
            }

            // A half-pixel shift across the track is added to the handle origin.
            float x = this.pntBrick.X + (this.direction == SliderOrientation.Horizontal ? 0 : 0.5f);
            float y = this.pntBrick.Y + (this.direction == SliderOrientation.Horizontal ? 0.5f : 0);

            // An 8-pixel band, centred along the handle's height and as wide as the handle, is cut
            // out of the handle fill further down.
            int thiness1 = 8;
            RectangleF pathThiness = new RectangleF(x, y + (this.brickSize.Height / 2) - (thiness1 / 2), this.brickSize.Width, thiness1);

            int radians = this.sliderThickness / 5;

            // draw the faderArea
            if (this.faderArea.Height > 0 & this.faderArea.Width > 0) {
                // Drawn only while the bar has a positive size. It can be empty or negative when
                // the handle is near the far end of the track. It is filled with opaque ForeColor.
                using (GraphicsPath path = new GraphicsPath()) {
                    path.AddArc(new Rectangle(this.faderArea.X + (this.border / 2), this.faderArea.Y + (this.border / 2), radians, radians), 180, 90);
                    path.AddLine(this.faderArea.X + (radians / 2), this.faderArea.Y + (this.border / 2), this.faderArea.X + this.faderArea.Width - (radians / 2), this.faderArea.Y + (this.border / 2));

                    path.AddArc(new Rectangle(this.faderArea.X + this.faderArea.Width - radians - (this.border / 2), this.faderArea.Y + (this.border / 2), radians, radians), 270, 90);
                    path.AddLine(this.faderArea.X + this.faderArea.Width - (this.border / 2), this.faderArea.Y + (radians / 2), this.faderArea.X + this.faderArea.Width - (this.border / 2), this.faderArea.Y + this.faderArea.Height - (radians / 2) - (this.border / 2));

                    path.AddArc(new Rectangle(this.faderArea.X + this.faderArea.Width - radians - (this.border / 2), this.faderArea.Y + this.faderArea.Height - radians - (this.border / 2), radians, radians), 0, 90);
                    path.AddLine(this.faderArea.X + this.faderArea.Width - (radians / 2), this.faderArea.Y + this.faderArea.Height - (this.border / 2), this.faderArea.X + (radians / 2), this.faderArea.Y + this.faderArea.Height - (this.border / 2));

                    path.AddArc(new Rectangle(this.faderArea.X + (this.border / 2), this.faderArea.Y + this.faderArea.Height - radians - (this.border / 2), radians, radians), 90, 90);
                    path.AddLine(this.faderArea.X + (this.border / 2), this.faderArea.Y + this.faderArea.Height - (radians / 2) - (this.border / 2), this.faderArea.X + (this.border / 2), this.faderArea.Y + (radians / 2));

                    using (SolidBrush brsTxt = new SolidBrush(this.ForeColor)) {
                        g.FillPath(brsTxt, path);
                    }
                }
            }

            // The handle uses a larger corner size of half the thickness: thickness 10 gives 5.
            radians = this.sliderThickness / 2;
            {
                // Clears any clip left on the Graphics so that the whole handle outline and fill
                // can be drawn.
                g.ResetClip();
                using (GraphicsPath path = new GraphicsPath()) {
                    path.AddArc(new RectangleF(x, y, radians, radians), 180, 90);
                    path.AddLine(x + (radians / 2), y, x + this.brickSize.Width - (radians / 2), y);
                    path.AddArc(new RectangleF(x + this.brickSize.Width - radians, y, radians, radians), 270, 90);
                    path.AddLine(x + this.brickSize.Width, y + (radians / 2), x + this.brickSize.Width, y + this.brickSize.Height - (radians / 2));
                    path.AddArc(new RectangleF(x + this.brickSize.Width - radians, y + this.brickSize.Height - radians, radians, radians), 0, 90);
                    path.AddLine(x + this.brickSize.Width - (radians / 2), y + this.brickSize.Height, x + (radians / 2), y + this.brickSize.Height);
                    path.AddArc(new RectangleF(x, y + this.brickSize.Height - radians, radians, radians), 90, 90);
                    path.AddLine(x, y + this.brickSize.Height - (radians / 2), x, y + (radians / 2));
                    path.CloseFigure();

                    using (Region region = new Region(path)) {
                        int alpha = this.isMouseHover ? Helpers.GetHoverAlphaRatio(this.alphaForecolor) : this.alphaForecolor;

                        // The outline width is half the border in integer division, so border 2
                        // gives a 1-pixel pen.
                        using (Pen pen = new Pen(this.ForeColor, this.border / 2)) {
                            g.DrawPath(pen, path);
                        }

                        // Removing the centre band leaves a gap across the middle of the handle
                        // fill, through which the track and bar behind it show.
                        region.Exclude(pathThiness);

                        using (SolidBrush brs = new SolidBrush(Color.FromArgb(alpha, this.ForeColor))) {
                            g.FillRegion(brs, region);
                        }
                    }
                }
            }
        }

        private Color Blend(double amount) {
            byte r = (byte)((this.ForeColor.R * amount) + (this.BackColor.R * (1 - amount)));
            byte g = (byte)((this.ForeColor.G * amount) + (this.BackColor.G * (1 - amount)));
            byte b = (byte)((this.ForeColor.B * amount) + (this.BackColor.B * (1 - amount)));
            return Color.FromArgb(r, g, b);
        }
        #endregion

        #region ScaleMeasure

        /// <summary>
        /// One scale tick: a dB level and two short segments drawn across the track. Line1 and
        /// Line2 always hold exactly two points, which SetPoint overwrites.
        /// </summary>
        private class ScaleMeter {
            public double Value { get; set; }
            public List<Point> Line1 { get; set; }
            public List<Point> Line2 { get; set; }

            public ScaleMeter(double value) {
                this.Value = value;
                this.Line1 = new List<Point>() { Point.Empty, Point.Empty };
                this.Line2 = new List<Point>() { Point.Empty, Point.Empty };
            }

            /// <summary>
            /// Splits the control size across the track into sixths. The first segment covers
            /// 0..1/6 from the tick point, and the second covers 3/6..4/6. For width 120 and pnt.X
            /// 20 this gives x 20..40 and x 80..100.
            /// </summary>
            public void SetPoint(Point pnt, Size bound, SliderOrientation direction) {
                if (direction == SliderOrientation.Horizontal) {
                    int distance = bound.Height / 6;
                    this.Line1[0] = pnt;
                    this.Line1[1] = new Point(pnt.X, pnt.Y + distance);

                    this.Line2[0] = new Point(pnt.X, pnt.Y + (distance * 3));
                    this.Line2[1] = new Point(pnt.X, pnt.Y + (distance * 4));
                } else {
                    int distance = bound.Width / 6;
                    this.Line1[0] = pnt;
                    this.Line1[1] = new Point(pnt.X + distance, pnt.Y);

                    this.Line2[0] = new Point(pnt.X  + (distance * 3), pnt.Y);
                    this.Line2[1] = new Point(pnt.X  + (distance * 4), pnt.Y);
                }
            }

            /// <summary>
            /// Prints the level's magnitude truncated to an integer, so +10 and -10 both print
            /// "10", and -5.5 prints "5".
            /// </summary>
            public override string ToString() {
                if (this.Value <= Fader.MutedB) {
                    return Infinity;
                } 
                
                return ((int)Math.Abs(this.Value)).ToString();
            }
        }
        #endregion
    }

    #region Fader Designer

    /// <summary>
    /// Removes the listed inherited properties from the property grid, so they cannot be set for
    /// this control at design time.
    /// </summary>
    internal class FaderDesigner : ControlDesigner {
        protected override void PostFilterProperties(IDictionary properties) {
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
        }
    }
    #endregion
}
