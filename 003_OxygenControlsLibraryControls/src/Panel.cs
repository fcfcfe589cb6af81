/*
 * Provides a container that passes its colours on to its children and turns horizontal drags into
 * scroll events. Touch input and left-button mouse input both go through the same three private
 * steps. A press stores the start point in scrollPosition. Each move compares the current X with
 * that point and raises OnScroll. A release resets the point to Point.Empty. Setting BackColor or
 * AlternativeColor, or adding a child, pushes the colours into every child that implements the
 * colour interfaces and repaints that child.
 */
namespace OxygenControlsLibrary.Controls
{
    using OxygenControlsLibrary.Attributes;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    [Serializable]
    [ToolboxBitmap(typeof(System.Windows.Forms.Panel))]
    [Designer(typeof(PanelDesigner))]
    [DefaultProperty("Name")]
    public class Panel : TouchControl, IAlternativeColor, IBackColor
    {
        /// <summary>
        /// Start point of the current drag. Point.Empty means no drag is active, so moves are
        /// ignored until a press sets it.
        /// </summary>
        private Point scrollPosition = Point.Empty;

        /// <summary>
        /// Backing field for AlternativeColor. The constructor writes it directly, so no child
        /// refresh runs there.
        /// </summary>
        private Color altColor = Color.Black;
        /// <summary>
        /// Hidden from the property grid. The getter and setter only forward to the base Font.
        /// </summary>
        [Browsable(false)]
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
            }
        }

        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                // Every existing child gets the new colour at once. Children added later get it
                // through OnControlAdded.
                this.RefreshControls();
            }
        }

        public Color AlternativeColor
        {
            get
            {
                return this.altColor;
            }
            set
            {
                this.altColor = value;
                this.RefreshControls();
            }
        }

        [Browsable(false)]
        public AutoScaleMode AutoScaleMode
        {
            get
            {
                return base.AutoScaleMode;
            }
            set
            {
                base.AutoScaleMode = value;
            }
        }

        [Browsable(false)]
        public SizeF AutoScaleDimensions
        {
            get
            {
                return base.AutoScaleDimensions;
            }
            set
            {
                base.AutoScaleDimensions = value;
            }
        }

        public Panel()
        {
            this.DoubleBuffered = true;
            this.AutoScaleMode = AutoScaleMode.None;
            this.TabStop = false;
            // Set on base rather than through the overridden property, so RefreshControls does not
            // run during construction.
            base.BackColor = Color.Black;
            this.altColor = Color.Black;

            // Touch events share the mouse path. Both end in PanelCursorDown, PanelCursorUp and
            // PanelCursorMove.
            this.TouchDown += this.OnTouchDownHandler;
            this.TouchUp += this.OnTouchUpHandler;
            this.TouchMove += this.OnTouchMoveHandler;
        }

        protected void OnTouchDownHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;

            this.PanelCursorDown(new Point(e.LocationX, e.LocationY));
        }

        protected void OnTouchUpHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;

            // The release position is not used. Passing Point.Empty ends the drag.
            this.PanelCursorUp(Point.Empty);
        }

        protected void OnTouchMoveHandler(object sender, WMTouchEventArgs e)
        {
            if (e == null)
                return;

            this.PanelCursorMove(new Point(e.LocationX, e.LocationY));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Left)
                return;

            this.PanelCursorDown(e.Location);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button != MouseButtons.Left)
                return;

            this.PanelCursorUp(Point.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Only moves with the left button held reach the scroll logic, so plain hovering never
            // raises scroll events.
            if (e.Button != MouseButtons.Left)
                return;

            this.PanelCursorMove(e.Location);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);

            if (e == null || e.Control == null)
                return;

            this.RefreshControl(e.Control);
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are detached before base disposal, so touch events no longer call them
            // once disposal starts.
            this.TouchDown -= this.OnTouchDownHandler;
            this.TouchUp -= this.OnTouchUpHandler;
            this.TouchMove -= this.OnTouchMoveHandler;

            base.Dispose(disposing);
        }

        #region Private Methods

        private void PanelCursorDown(Point pt)
        {
            // A press exactly at the origin stores Point.Empty, which PanelCursorMove treats as no
            // drag.
            this.scrollPosition = pt;
        }

        private void PanelCursorUp(Point pt)
        {
            this.scrollPosition = pt;
            this.Invalidate();
        }

        private void PanelCursorMove(Point pt)
        {
            if (this.scrollPosition.IsEmpty)
                return;

            var x1 = pt.X;
            var x2 = this.scrollPosition.X;

            // The start point is not updated while moving, so distance is always measured from the
            // press, and moves of 4 pixels or less raise nothing. Example: after a press at X 100,
            // a move to X 90 gives diff 10 and SmallIncrement. A move to X 85 gives diff 15 and
            // LargeIncrement. A move to X 112 gives diff -12 and LargeDecrement. Diff, which is
            // positive for a leftward drag, becomes the event's new value.
            if (Math.Abs(x1 - x2) > 4)
            {
                var diff = x2 - x1;
                ScrollEventType type = diff > 0 ? (diff > 10) ? ScrollEventType.LargeIncrement : ScrollEventType.SmallIncrement : (diff < -10) ? ScrollEventType.LargeDecrement : ScrollEventType.SmallDecrement;

                this.OnScroll(new ScrollEventArgs(type, diff));
            }
        }

        private void RefreshControls()
        {
            for (var i = 0; i < this.Controls.Count; i++)
            {
                Control control = this.Controls[i];
                if (control is null)
                    continue;

                this.RefreshControl(control);
            }
        }

        private void RefreshControl(Control c)
        {
            if (c == null)
                return;

            // Each interface is checked on its own, so a child that implements several gets every
            // matching colour. IParentColor receives this panel's BackColor.
            if (typeof(IBackColor).IsAssignableFrom(c.GetType()))
                (c as IBackColor).BackColor = this.BackColor;

            if (typeof(IAlternativeColor).IsAssignableFrom(c.GetType()))
                (c as IAlternativeColor).AlternativeColor = this.AlternativeColor;

            if (typeof(IParentColor).IsAssignableFrom(c.GetType()))
                (c as IParentColor).ParentColor = this.BackColor;

            // The child is repainted whichever interfaces matched, including none.
            c.Invalidate();
        }

        #endregion

    }

    /// <summary>
    /// Modify the configuration of the control on design time
    /// </summary>
    public class PanelDesigner : ParentControlDesigner
    {
        protected override void PostFilterProperties(System.Collections.IDictionary properties)
        {
            base.PostFilterProperties(properties);

            // Removing entries here only hides these properties in the designer's property grid.
            // Code can still set them.
            properties.Remove("AutoSize");
            properties.Remove("AutoScaleDimensions");
            properties.Remove("AutoScaleMode");
            properties.Remove("AutoSizeMode");
            properties.Remove("AutoValidate");

            properties.Remove("Font");
            properties.Remove("BorderStyle");
            properties.Remove("Margin");
            properties.Remove("MinimumSize");
            properties.Remove("Padding");
            properties.Remove("Text");
        }
    }
}
