/*
 * Draws a rounded, themable drop-down selector and hosts a list box inside a tool-strip pop-up
 * that opens below the control. The list box holds the items, data source, display member and
 * selection, and most properties pass straight through to it; the control keeps only its own copy
 * of the selected index and its text. Mouse clicks on the control toggle IsDroppedDown, which
 * shows or closes the pop-up, and a click on a list item copies the selection back and closes the
 * pop-up. Painting clears to the parent color and then draws the filled rounded shape, its border,
 * the chevron and the text, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls {
    /// <summary>
    /// The designer attribute hides several layout and appearance properties from the property
    /// grid, and the default event is SelectedIndexChanged.
    /// </summary>
    [Serializable, Designer(typeof(ComboBoxDesigner)), ToolboxBitmap(typeof(System.Windows.Forms.ComboBox)), DefaultEvent("SelectedIndexChanged"), DefaultProperty("Name")]
    public class ComboBox : UserControl, IParentColor, IBackColor, IAlternativeColor {
        /// <summary>
        /// Holds the items, binding and selection; it is created in the constructor and set to null
        /// only by Dispose, so every accessor checks it for null.
        /// </summary>
        private ListBox? _listBox;
        /// <summary>
        /// Wraps the list box so that it can sit inside the tool-strip pop-up.
        /// </summary>
        private ToolStripControlHost? _controlHost;
        private ToolStripDropDown? _popupControl;
        /// <summary>
        /// Recomputed by ResizeControl; toggleArea covers the whole control and is the outline that
        /// DrawCombo traces.
        /// </summary>
        private Rectangle toggleArea = Rectangle.Empty;
        private Rectangle textArea = Rectangle.Empty;
        /// <summary>
        /// Stays true when the pop-up closes itself on a click over the control, so that mouse down
        /// reads it and closes the control instead of reopening the list.
        /// </summary>
        private bool comboClicked = false;
        private bool _isDroppedDown = false;
        private bool isMouseHover = false;
        private int _maxDropDownItems = 8;
        /// <summary>
        /// The control's own copy of the selection, changed only through the SelectedIndex setter;
        /// -1 means nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;
        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDownList;
        /// <summary>
        /// OnMouseDown tests clicks against this rectangle in screen coordinates when the style is
        /// not DropDownList.
        /// </summary>
        private Rectangle rectBtn = new(0, 0, 1, 1);

        [Category("Behavior"), Description("Occurs when dropped down changed.")]
        public event EventHandler? DroppedDown;

        [Category("Behavior"), Description("Occurs when selected index changed.")]
        public event EventHandler? SelectedIndexChanged;

        [Category("Behavior"), Description("Occurs when selected item changed.")]
        public event EventHandler? SelectedItemChanged;

        [Category("Behavior"), Description("Occurs when data source changed.")]
        public event EventHandler? DataSourceChanged;

        [Category("Behavior"), Description("Occurs when display member changed.")]
        public event EventHandler? DisplayMemberChanged;

        [Category("ComboBox"), Description("Gets or sets the combo border size value.")]
        public int Border {
            get {
                return border;
            }
            // Rejects negative values and values above half the height or width; at the default 90
            // by 25 size the largest accepted value is 12.
            set {
                if (border == value) return;
                if (value < 0) return;
                if (value > Height / 2 | value > Width / 2) return;

                border = value;

                ResizeControl();
                Invalidate();
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo thickness value.")]
        public int Thickness {
            get {
                return thickness;
            }
            set {
                if (thickness == value) return;
                if (value < 0) return;

                thickness = value;

                ResizeControl();
                Invalidate();
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo text value.")]
        [EditorBrowsable(EditorBrowsableState.Always), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), Bindable(true)]
        public override string? Text {
            get {
                return base.Text;
            }
            set {
                if (Text == value) return;
                base.Text = value;
                Invalidate();
            }
        }

        [Category("ComboBox"), Description("Gets or sets whether the combo is dropped down."), Browsable(true)]
        public bool IsDroppedDown {
            get {
                return _isDroppedDown;
            }
            set {
                if (_isDroppedDown && !value) {
                    if (_popupControl!.IsDropDown) {
                        comboClicked = false;
                        _popupControl!.Close();
                    }
                }

                _isDroppedDown = value;

                if (_listBox == null) return;

                if (_isDroppedDown) {
                    _listBox.DropDown(Width, Height, _maxDropDownItems);
                    // The host has AutoSize turned off, so its width must be copied from the list
                    // box each time the list drops down.
                    _controlHost!.Control!.Width = _listBox.Width;
                    _popupControl!.Show(this, CalculateDropPosition(), ToolStripDropDownDirection.BelowRight);
                }

                Invalidate();

                if (_isDroppedDown) OnDroppedDown(this, EventArgs.Empty);
            }
        }

        [Category("ComboBox"), Description("Gets the combo items."), Browsable(false)]
        public IList? Items {
            get {
                if (_listBox == null) return Array.Empty<string>();
                return _listBox.Items;
            }
        }

        [Category("ComboBox"), Description("Gets or sets the maximum combo drop down items."), Browsable(true)]
        public int MaxDropDownItems {
            get {
                return _maxDropDownItems;
            }
            set {
                _maxDropDownItems = value;
            }
        }

        [AttributeProvider(typeof(IListSource)), DefaultValue(null), RefreshProperties(RefreshProperties.Repaint), Category("ComboBox"), Description("Gets or sets the combo data source."), Browsable(true)]
        public object? DataSource {
            get {
                if (_listBox == null) return null;
                return _listBox.DataSource;
            }
            // After the source is bound the first row is selected; if the new source is empty the
            // selection is cleared to -1 and the text emptied.
            set {
                if (_listBox == null) return;
                _listBox.DataSource = value;
                SelectedIndex = 0;
                if ((_listBox.Items == null || _listBox.Items.Count == 0) && _selectedIndex != -1) {
                    _selectedIndex = -1;
                    Text = string.Empty;
                    OnSelectedIndexChanged(this, EventArgs.Empty);
                }
                OnDataSourceChanged(this, EventArgs.Empty);
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo data source display member."), Browsable(true)]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design")]
        [DefaultValue("")]
        public string? DisplayMember {
            get {
                if (_listBox == null) return string.Empty;
                return _listBox.DisplayMember;
            }
            set {
                if (_listBox == null) return;
                _listBox.DisplayMember = value;
                OnDisplayMemberChanged(this, EventArgs.Empty);
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo data source tooltip member."), Browsable(true)]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design")]
        [DefaultValue("")]
        public string? TooltipMember {
            get {
                if (_listBox == null) return string.Empty;
                return _listBox.TooltipMember;
            }
            set {
                if (_listBox == null) return;
                _listBox.TooltipMember = value;
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo selected item index."), Browsable(false)]
        public int SelectedIndex {
            get {
                return _selectedIndex;
            }
            // Ignored when the list is missing or empty, when the value is outside -1 to Count -
            // 1, or when a data source is bound and the value is -1. Otherwise it updates the list
            // box, the stored index and Text, then raises SelectedIndexChanged.
            set {
                if (_listBox == null) return;
                if (_listBox.Items == null) return;
                if (_listBox.Items.Count == 0) return;
                if (DataSource != null && value == -1) return;

                if (value <= _listBox.Items.Count - 1 && value >= -1) {
                    _listBox.SelectedIndex = value;
                    _selectedIndex = value;
                    Text = _listBox.GetItemText(_listBox.SelectedIndex);
                    OnSelectedIndexChanged(this, EventArgs.Empty);
                }
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo drop down style."), Browsable(true)]
        public ComboBoxStyle DropDownStyle {
            get {
                return _dropDownStyle;
            }
            set {
                _dropDownStyle = value;
                Invalidate(true);
            }
        }

        [Category("ComboBox"), Description("Gets or sets the combo selected item."), Browsable(false)]
        public object? SelectedItem {
            get {
                if (_listBox == null) return null;
                return _listBox.SelectedItem;
            }
            // The item is looked up through the list box, and the index it reports is then run
            // through the SelectedIndex rules, so an item that is not found gives -1.
            set {
                if (_listBox == null) return;
                _listBox.SelectedItem = value;
                SelectedIndex = _listBox.SelectedIndex;
            }
        }

        [Category("Design"), Description("Gets or sets the alternative color.")]
        public Color AlternativeColor {
            get {
                return BackColor;
            }
            set {
                if (BackColor == value) return;
                BackColor = value;
                Invalidate();
            }
        }

        private int border = 2;
        private int thickness = 5;
        private Color parentColor = Color.Black;

        [Category("Design"), Description("Gets or sets the parent button color.")]
        public Color ParentColor {
            get {
                return parentColor;
            }
            set {
                if (parentColor == value) return;
                parentColor = value;
                Invalidate();
            }
        }

        /// <summary>
        /// The pop-up sizes itself to the host, and the list box fills the host; the handlers wired
        /// here are removed again in Dispose.
        /// </summary>
        public ComboBox() {
            DoubleBuffered = true;
            parentColor = Color.Black;
            BackColor = Color.Black;
            ForeColor = Color.Black;
            Size = new Size(90, 25);
            toggleArea = Rectangle.Empty;
            textArea = Rectangle.Empty;
            border = 2;
            thickness = 5;
            _listBox = new ListBox();
            _controlHost = new ToolStripControlHost(_listBox) {
                Padding = new Padding(0),
                Margin = new Padding(0),
                AutoSize = false
            };
            _popupControl = new ToolStripDropDown {
                Padding = new Padding(0),
                Margin = new Padding(0),
                AutoSize = true,
                DropShadowEnabled = false
            };
            _popupControl.Items.Add(_controlHost);

            _listBox.Dock = DockStyle.Fill;
            _listBox.MouseClick += new MouseEventHandler(ListBox_MouseClick);
            _listBox.DisplayMemberChanged += new EventHandler(ListBox_DisplayMemberChanged);
            _listBox.DataSourceChanged += new EventHandler(ListBox_DataSourceChanged);
            _popupControl.Closed += new ToolStripDropDownClosedEventHandler(PopupControl_Closed);
        }

        /// <summary>
        /// The size is known once the handle exists, so the text and toggle areas are recomputed
        /// here.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            ResizeControl();
            Invalidate();
        }

        protected override void OnTextChanged(EventArgs eventArgs) {
            base.OnTextChanged(eventArgs);
            Invalidate();
        }

        /// <summary>
        /// The graphics state is saved and restored in finally, so the quality settings changed
        /// here stay within this paint. The chevron and text are drawn after the body so that the
        /// fill does not cover them.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            GraphicsState state = g.Save();

            try {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.Clear(parentColor);

                DrawCombo(ref g);
                DrawMenu(ref g);
                DrawText(ref g);
            } finally {
                if (g != null && state != null) g.Restore(state);
            }

            g = null!;
            state = null!;
        }

        protected override void OnResize(EventArgs e) {
            base.OnResize(e);

            ResizeControl();
            Invalidate();
        }

        protected override void OnBackColorChanged(EventArgs e) {
            // Keeps the pop-up list the same color as the control.
            if (_listBox != null) _listBox.BackColor = BackColor;
            base.OnBackColorChanged(e);
        }

        protected override void OnFontChanged(EventArgs e) {
            if (_listBox != null) _listBox.Font = Font;
            base.OnFontChanged(e);
        }

        /// <summary>
        /// Unhooks the handlers and disposes the list box, host and pop-up, then sets them to null
        /// so that later property reads return empty values rather than touching disposed objects.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (_listBox != null) {
                _listBox.MouseClick -= new MouseEventHandler(ListBox_MouseClick);
                _listBox.DisplayMemberChanged -= new EventHandler(ListBox_DisplayMemberChanged);
                _listBox.DataSourceChanged -= new EventHandler(ListBox_DataSourceChanged);
                _listBox.Dispose();
                _listBox = null;
            }
            if (_controlHost != null) {
                _controlHost.Dispose();
                _controlHost = null;
            }
            if (_popupControl != null) {
                _popupControl.Closed -= new ToolStripDropDownClosedEventHandler(PopupControl_Closed);
                _popupControl.Dispose();
                _popupControl = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// In DropDownList style any click toggles the list; otherwise only clicks inside rectBtn
        /// do. If the pop-up closed itself on this same click, comboClicked is still true and the
        /// click closes the control rather than reopening it.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e) {
            Focus();
            base.OnMouseDown(e);

            if (RectangleToScreen(rectBtn).Contains(MousePosition) || DropDownStyle == ComboBoxStyle.DropDownList) {
                if (IsDroppedDown | comboClicked) {
                    comboClicked = false;
                    IsDroppedDown = false;
                } else {
                    comboClicked = true;
                    IsDroppedDown = true;
                }
            }
        }

        /// <summary>
        /// Hover and enter both set the flag that DrawCombo reads to lighten the fill; leave clears
        /// it.
        /// </summary>
        protected override void OnMouseHover(EventArgs e) {
            base.OnMouseHover(e);
            isMouseHover = true;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e) {
            base.OnMouseEnter(e);
            isMouseHover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e) {
            base.OnMouseLeave(e);
            isMouseHover = false;
            Invalidate();
        }

        /// <summary>
        /// Raised only when the list opens, not when it closes.
        /// </summary>
        public virtual void OnDroppedDown(object sender, EventArgs e) {
            if (DroppedDown != null) DroppedDown(this, e);
        }

        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e) {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        protected virtual void OnSelectedItemChanged(object sender, EventArgs e) {
            if (SelectedItemChanged != null) SelectedItemChanged(sender, e);
        }

        protected virtual void OnDataSourceChanged(object sender, EventArgs e) {
            if (DataSourceChanged != null) DataSourceChanged(sender, e);
        }

        protected virtual void OnDisplayMemberChanged(object sender, EventArgs e) {
            if (DisplayMemberChanged != null) DisplayMemberChanged(sender, e);
        }

        /// <summary>
        /// Clicks on empty space, with nothing selected, are ignored. SelectedItemChanged is raised
        /// only from this handler, so a selection set in code does not raise it.
        /// </summary>
        private void ListBox_MouseClick(object? sender, MouseEventArgs e) {
            if (_listBox == null || _listBox.Items == null) return;
            if (_listBox.Items.Count == 0) return;
            if (_listBox.SelectedIndex < 0) return;

            SelectedIndex = _listBox.SelectedIndex;

            if (DropDownStyle == ComboBoxStyle.DropDownList) {
                Invalidate(true);
            }

            IsDroppedDown = false;
            OnSelectedItemChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both handlers refresh Text from the list box so that the shown text follows rebinding or
        /// a new display member.
        /// </summary>
        private void ListBox_DisplayMemberChanged(object? sender, EventArgs e) {
            if (_listBox == null) return;
            Text = _listBox.GetItemText(_listBox.SelectedIndex);
        }

        private void ListBox_DataSourceChanged(object? sender, EventArgs e) {
            if (_listBox == null) return;
            Text = _listBox.GetItemText(_listBox.SelectedIndex);
        }

        /// <summary>
        /// Sets the field rather than the property so that Close is not called again and
        /// DroppedDown is not raised; the flag then matches the pop-up.
        /// </summary>
        private void PopupControl_Closed(object? sender, ToolStripDropDownClosedEventArgs e) {
            _isDroppedDown = false;
            comboClicked = comboClicked && e.CloseReason == ToolStripDropDownCloseReason.AppClicked && ClientRectangle.Contains(PointToClient(MousePosition)) && (RectangleToScreen(rectBtn).Contains(MousePosition) || DropDownStyle == ComboBoxStyle.DropDownList);

            Invalidate(true);
        }

        /// <summary>
        /// Opens below the control unless that would pass the bottom of the primary screen's
        /// working area. For example, with the top at screen Y 900, a height of 25 and a host 120
        /// high, 900 + 25 + 120 = 1045 exceeds a 1000-pixel area, so Y becomes -127 and the list
        /// opens above.
        /// </summary>
        private Point CalculateDropPosition() {
            var p = new Point(0, Height);

            if (PointToScreen(new Point(0, 0)).Y + Height + _controlHost!.Height > Screen.PrimaryScreen!.WorkingArea.Height) {
                p.Y = -_controlHost.Height - 7;
            }

            return p;
        }

        private void ResizeControl() {
            toggleArea = new Rectangle(0, 0, Width, Height);
            // With 90 by 25 and border 2 this gives (2, 2, 73, 23), which leaves the right 15
            // pixels for the chevron.
            textArea = new Rectangle(border, border, Width - border - 15, Height - border);
        }

        /// <summary>
        /// Traces four corner arcs of diameter thickness joined by straight edges, all inset by
        /// half the border, so that the pen stroke stays inside the control. The path is filled
        /// with BackColor, lightened while hovered, and the same outline is then stroked in a
        /// darker shade.
        /// </summary>
        private void DrawCombo(ref Graphics g) {
            if (g == null) return;

            //Draw control shapes
            using (var gp = new GraphicsPath()) {
                gp.AddArc(new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 180, 90);
                gp.AddLine(toggleArea.X + (thickness / 2), toggleArea.Y + (border / 2), toggleArea.X + toggleArea.Width - (thickness / 2), toggleArea.Y + (border / 2));
                gp.AddArc(new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 270, 90);
                gp.AddLine(toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + (thickness / 2), toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + toggleArea.Height - (thickness / 2) - (border / 2));
                gp.AddArc(new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 0, 90);
                gp.AddLine(toggleArea.X + toggleArea.Width - (thickness / 2), toggleArea.Y + toggleArea.Height - (border / 2), toggleArea.X + (thickness / 2), toggleArea.Y + toggleArea.Height - (border / 2));
                gp.AddArc(new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 90, 90);
                gp.AddLine(toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - (thickness / 2) - (border / 2), toggleArea.X + (border / 2), toggleArea.Y + (thickness / 2));

                var c = isMouseHover
                 ? ControlPaint.Light(BackColor)
                 : BackColor;

                using var sb = new SolidBrush(c);
                g.FillPath(sb, gp);
            }

            //Draw control border
            if (border > 0) {
                using var p = new Pen(ControlPaint.Dark(BackColor), border);
                g.DrawArc(p, new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 180, 90);
                g.DrawLine(p, toggleArea.X + (thickness / 2), toggleArea.Y + (border / 2), toggleArea.X + toggleArea.Width - (thickness / 2), toggleArea.Y + (border / 2));
                g.DrawArc(p, new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 270, 90);
                g.DrawLine(p, toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + (thickness / 2), toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + toggleArea.Height - (thickness / 2) - (border / 2));
                g.DrawArc(p, new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 0, 90);
                g.DrawLine(p, toggleArea.X + toggleArea.Width - (thickness / 2), toggleArea.Y + toggleArea.Height - (border / 2), toggleArea.X + (thickness / 2), toggleArea.Y + toggleArea.Height - (border / 2));
                g.DrawArc(p, new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 90, 90);
                g.DrawLine(p, toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - (thickness / 2) - (border / 2), toggleArea.X + (border / 2), toggleArea.Y + (thickness / 2));
            }
        }

        /// <summary>
        /// Two strokes form a down-pointing chevron; at 90 by 25 they run from (76, 10) to (80, 15)
        /// to (84, 10).
        /// </summary>
        private void DrawMenu(ref Graphics g) {
            if (g == null) return;

            using var p = new Pen(ControlPaint.Dark(BackColor), border);
            g.DrawLine(p, Width - 14, (Height / 2) - 2, Width - 10, (Height / 2) + 3);
            g.DrawLine(p, Width - 10, (Height / 2) + 3, Width - 6, (Height / 2) - 2);
        }

        /// <summary>
        /// The text is left-aligned and centred vertically in textArea, and is drawn lighter when
        /// the control is disabled.
        /// </summary>
        private void DrawText(ref Graphics g) {
            if (g == null) return;
            if (string.IsNullOrEmpty(Text)) return;

            var c = Enabled
                ? ForeColor
                : ControlPaint.Light(ForeColor);

            using var sb = new SolidBrush(c);
            using StringFormat sf = new();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;
            g.DrawString(Text, Font, sb, textArea, sf);
        }
    }

    /// <summary>
    /// Removes sizing, margin, padding, border and background-image properties from what the
    /// designer shows for this control.
    /// </summary>
    internal class ComboBoxDesigner : ControlDesigner {
        protected override void PostFilterProperties(IDictionary? properties) {
            base.PostFilterProperties(properties);
            properties!.Remove("AutoSize");
            properties!.Remove("AutoSizeMode");
            properties!.Remove("AutoValidate");
            properties!.Remove("BackgroundImage");
            properties!.Remove("BackgroundImageLayout");
            properties!.Remove("BorderStyle");
            properties!.Remove("Margin");
            properties!.Remove("MinimumSize");
            properties!.Remove("Padding");
        }
    }
}
