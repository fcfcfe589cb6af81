/*
 * Draws and drives a scrolling list over any IList. DataSource stores the list, finds the
 * DisplayMember property by reflection on the list's generic element type, and caches each item's
 * display text, which OnPaint then draws row by row. _currentIndex marks the first visible item
 * and _maxItems the rows that fit. ChangeCurrentIndex clamps the first visible item, sets the
 * arrow flags and moves the scroll thumb; painting, hit-testing and GetItemRectangle all read
 * those shared fields. When items lie above or below, arrow rows take the top and bottom rows, so
 * item rows shift down by one while the up arrow shows. DropDown resizes the control for a given
 * row height and row count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace OxygenControlsLibrary.Controls
{
    /// <summary>
    /// ListBoxDesigner below hides layout and background entries from the designer's property grid;
    /// SelectedIndexChanged is the event the designer opens by default.
    /// </summary>
    [Serializable]
    [Designer(typeof(ListBoxDesigner))]
    [ToolboxBitmap(typeof(System.Windows.Forms.ListBox))]
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Name")]
    public class ListBox : UserControl, IParentColor, IBackColor
    {
        /// <summary>
        /// Reflected property read from each item for its tooltip; null when TooltipMember is empty
        /// or cannot be found, and then items show no tooltip.
        /// </summary>
        PropertyInfo tooltipProperty = null;
        /// <summary>
        /// Estimated pixel width of the widest display text, never less than Width at the time it
        /// was computed; -1 until FillDisplayValues has run. DropDown widens the control to it.
        /// </summary>
        int displayItemsWidth = -1;
        /// <summary>
        /// Display text for each item, in list order. Painting and text matching read this cache,
        /// so it stays stale after the bound list changes until FillDisplayValues or Refresh runs.
        /// </summary>
        List<string> _displayItems = null;
        PropertyInfo displayProperty = null;
        string _displayMember = string.Empty;
        string _toolTipMember = string.Empty;
        /// <summary>
        /// Row height in pixels, shared by item rows and arrow rows; DropDown replaces it.
        /// </summary>
        int itemHeight = 25;
        /// <summary>
        /// Scroll thumb, recomputed by ScrollRectangle; empty when every item fits.
        /// </summary>
        Rectangle scrollRectangle = Rectangle.Empty;
        /// <summary>
        /// Shows the thumb while the pointer is over the control and after a wheel turn or an arrow
        /// click.
        /// </summary>
        bool scrollVisible = false;
        Rectangle toggleArea = Rectangle.Empty;
        Rectangle arrowUpArea = Rectangle.Empty;
        Rectangle arrowDownArea = Rectangle.Empty;
        /// <summary>
        /// Highlighted item; -1 means none. OnMouseMove writes this field directly to clear it.
        /// </summary>
        int _selectedIndex = -1;
        /// <summary>
        /// Index of the first item shown; ChangeCurrentIndex keeps it between 0 and Count -
        /// _maxItems.
        /// </summary>
        int _currentIndex = 0;
        /// <summary>
        /// Rows that fit in the control, counting the rows that arrows use.
        /// </summary>
        int _maxItems = 0;
        bool arrowUpHover = false;
        bool arrowDownHover = false;
        /// <summary>
        /// True when items lie above (arrowUp) or below (arrowDown) the visible range; each arrow
        /// that shows takes one row.
        /// </summary>
        bool arrowUp = false;
        bool arrowDown = false;

        #region Public Properties
        /// <summary>
        /// Pen width of the outline and inset of the arrow and item rows.
        /// </summary>
        int border = 2;
        Color highlightColor = Color.White;
        /// <summary>
        /// Diameter in pixels of each rounded corner arc of the outline.
        /// </summary>
        int thickness = 5;
        /// <summary>
        /// Colour used to clear the control before drawing; it shows outside the rounded corners.
        /// </summary>
        Color parentColor = Color.Black;
        #endregion

        #region Public Events
        [Category("Behavior"), Description("Occurs when selected index changed.")]
        public event EventHandler SelectedIndexChanged;

        [Category("Behavior"), Description("Occurs when data source changed.")]
        public event EventHandler DataSourceChanged;

        [Category("Behavior"), Description("Occurs when display member changed.")]
        public event EventHandler DisplayMemberChanged;
        #endregion

        /// <summary>
        /// Negative values and values above half the height or width are ignored and the old value
        /// is kept. A change re-lays out the arrow areas, since they are inset by the border.
        /// </summary>
        [Category("ListBox")]
        [Description("Gets or sets the listbox border size value.")]
        public int Border { get { return border; } set { if (border == value) return; if (value < 0) return; if (value > Height / 2 | value > Width / 2) return; border = value; ResizeControl(); Invalidate(); } }

        [Category("ListBox")]
        [Description("Gets or sets the item selected color.")]
        public Color HighlightColor { get { return highlightColor; } set { if (highlightColor == value) return; highlightColor = value; Invalidate(); } }

        /// <summary>
        /// Negative values are ignored; any other value is accepted, however large.
        /// </summary>
        [Category("ListBox")]
        [Description("Gets or sets the listbox thickness value.")]
        public int Thickness { get { return thickness; } set { if (thickness == value) return; if (value < 0) return; thickness = value; ResizeControl(); Invalidate(); } }

        /// <summary>
        /// Returns the bound list itself, not a copy; before binding it is the empty string array
        /// made by the constructor.
        /// </summary>
        [Category("ListBox")]
        [Description("Gets the combo items.")]
        [Browsable(false)]
        public IList Items { get { return _items; } }

        /// <summary>
        /// Anything that is not an IList binds as null and leaves the control empty. Exceptions in
        /// the setup steps are swallowed, so the selection reset and the change event still follow.
        /// </summary>
        [AttributeProvider(typeof(IListSource))]
        [DefaultValue(null)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Category("ListBox")]
        [Description("Gets or sets the combo data source.")]
        [Browsable(true)]
        public object DataSource
        {
            get { if (_items == null) return null; return _items; }

            set
            {
                try
                {
                    _items = value as IList;
                    // _maxItems comes from the current Height. When the list overflows, one row is
                    // given up for an arrow. Example: Height 150 and itemHeight 25 give 6, which
                    // drops to 5 for ten items.
                    _maxItems = Height / itemHeight;
                    if (_items != null && _items.Count > _maxItems && _maxItems > 1) _maxItems--;
                    // Scrolls so the previously selected item becomes the first row, as far as the
                    // clamp allows; with no selection (-1) the list starts at the top.
                    ChangeCurrentIndex(_selectedIndex);
                    ScrollRectangle();
                    // The display property has to be found before the texts are filled, because
                    // FillDisplayValues reads it.
                    CalculateDisplayProperty();
                    CalculateToolTipProperty();
                    FillDisplayValues();
                }
                catch { }
                // Selects the first item. The setter ignores this for an empty or null list and
                // otherwise raises SelectedIndexChanged, since the selection is cleared first.
                _selectedIndex = -1;
                SelectedIndex = 0;
                Invalidate();
                OnDataSourceChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design")]
        [Category("ListBox")]
        [Description("Gets or sets the combo data source display member.")]
        [Browsable(true)]
        public string DisplayMember
        {

            get { return _displayMember; }

            set
            {

                // String.Compare here is culture-sensitive and case-sensitive, so a name that
                // differs only in case counts as a change.
                if (String.Compare(_displayMember, value) == 0) return;

                _displayMember = value;
                // Finds the property before rebuilding the cached texts. DisplayMemberChanged
                // fires even when the name matches no property; items then fall back to ToString.
                CalculateDisplayProperty();
                FillDisplayValues();
                OnDisplayMemberChanged(this, EventArgs.Empty);
            }
        }

        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design", typeof(UITypeEditor))]
        [TypeConverter("System.Windows.Forms.Design.DataMemberFieldConverter, System.Design")]
        [Category("ComboBox")]
        [Description("Gets or sets the combo data source tooltip member.")]
        [Browsable(true)]
        public string TooltipMember
        {

            get { return _toolTipMember; }

            set
            {

                if (String.Compare(_toolTipMember, value) == 0) return;

                _toolTipMember = value;
                // Only the property is looked up here, against the list bound at this moment; item
                // tooltips are read later, on mouse move.
                CalculateToolTipProperty();
            }
        }

        [Category("ListBox")]
        [Description("Gets or sets the listbox selected item index.")]
        [Browsable(false)]
        public int SelectedIndex
        {

            get { return _selectedIndex; }

            set
            {
                if (_items == null) return;

                if (_items.Count == 0) return;

                // DataSource returns _items, which is non-null at this point, so -1 is always
                // refused and accepted values run from 0 to Count - 1.
                if (DataSource != null)
                    if (value == -1) return;

                if (value <= _items.Count - 1 && value >= -1)
                {

                    // Assigning the current index raises no event and skips the repaint.
                    if (_selectedIndex == value) return;

                    _selectedIndex = value;

                    OnSelectedIndexChanged(this, EventArgs.Empty);
                    Invalidate();
                }

            }

        }

        [Category("ListBox")]
        [Description("Gets or sets the listbox selected item.")]
        [Browsable(false)]
        public object SelectedItem
        {

            get
            {

                if (_items == null) return null;

                // Out-of-range indexes, -1 included, give null instead of throwing.
                if (_selectedIndex < 0 | _selectedIndex >= _items.Count) return null;

                return _items[_selectedIndex];
            }

            set
            {

                if (value == null) return;

                bool result = false;

                if (_items != null)
                {
                    for (int i = 0; i < _items.Count; i++)
                    {
                        // Both sides are typed object, so == is reference equality; an equal but
                        // separate instance falls through to the text match below.
                        if (!(_items[i] == value)) continue;

                        SelectedIndex = i;
                        
                        result = true;

                        break;
                    }
                }

                if (result)
                {
                    return;
                }

                // Fallback: selects the first item whose cached display text equals
                // value.ToString(), so a plain string can pick an item by its shown text. If
                // nothing matches, the selection is left unchanged.
                string strvalue = value.ToString();

                if (_displayItems != null)
                {
                    for (int i = 0; i < _displayItems.Count; i++)
                    {
                        if (String.Compare(_displayItems[i], strvalue) != 0) continue;

                        SelectedIndex = i;
                        
                        result = true;
                        
                        return;
                    }
                }
            }

        }

        [Category("Design")]
        [Description("Gets or sets the parent button color.")]
        public Color ParentColor { get { return parentColor; } set { if (parentColor == value) return; parentColor = value; Invalidate(); } }

        /// <summary>
        /// Starts with an empty string array and one visible row. The arrow areas and the thumb
        /// stay empty until ResizeControl runs once the handle exists.
        /// </summary>
        public ListBox()
        {
            DoubleBuffered = true;
            _items = new string[0];
            toolTip = new ToolTip();
            parentColor = Color.Black;
            BackColor = Color.Black;
            ForeColor = Color.Black;
            Size = new Size(90, 25);
            toggleArea = Rectangle.Empty;
            arrowUpArea = Rectangle.Empty;
            arrowDownArea = Rectangle.Empty;
            border = 2;
            thickness = 5;
            _maxItems = 1;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The size is settled once the handle exists, so the arrow areas and the thumb are
            // laid out here before the first paint.
            ResizeControl();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            // The saved state lets finally undo the quality settings below, even if drawing
            // throws.
            GraphicsState state = g.Save();
            try
            {
                g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;
                g.CompositingQuality = CompositingQuality.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.SmoothingMode = SmoothingMode.AntiAlias;

                // Clearing with parentColor fills the corners left outside the rounded outline.
                g.Clear(parentColor);

                // Order matters: the background shape first, then arrows and thumb, then the item
                // text on top.
                DrawListBox(ref g);
                DrawArrows(ref g);
                DrawScroll(ref g);
                DrawItems(ref g);

            }
            finally
            {
                if (g != null && state != null) g.Restore(state);
            }

            g = null;
            state = null;
        }

        protected override void OnResize(EventArgs e)
        {

            base.OnResize(e);
            ResizeControl();
            Invalidate();

        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Scrolls half a page per wheel event, whatever Delta's size, and upward when Delta is
            // positive. Example: _maxItems 6 and _currentIndex 4 give 1 going up and 7 going down;
            // ChangeCurrentIndex then clamps 7 to Count - 6.
            int iIndex = e.Delta > 0 ? _currentIndex - _maxItems / 2 : _currentIndex + _maxItems / 2;
            ChangeCurrentIndex(iIndex);

            scrollVisible = true;
            Invalidate(true);

        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears the tooltip and hides the thumb once the pointer leaves.
            if (toolTip != null) toolTip.SetToolTip(this, null);
            scrollVisible = false;
            Invalidate(true);

        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            scrollVisible = true;
            Invalidate(true);

        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Highlight and arrow hover are cleared on every move and rebuilt from the pointer
            // position. The field is cleared without going through the setter, so assigning
            // SelectedIndex below raises SelectedIndexChanged on each move over an item, not only
            // when the item changes. Moving off all items leaves -1 and raises no event.
            _selectedIndex = -1;
            arrowUpHover = false;
            arrowDownHover = false;

            if (_items == null) return;

            Point p = PointToClient(MousePosition);

            // Rows taken by arrows. Visible indexes run from _currentIndex to _currentIndex +
            // _maxItems - extra inclusive, the same range DrawItems paints. Example: _maxItems 5
            // with both arrows and _currentIndex 3 checks indexes 3 to 6.
            int extra = arrowUp & arrowDown ? 2 : arrowUp | arrowDown ? 1 : 0;
            for (int i = _currentIndex; i <= _maxItems + _currentIndex - extra; i++)
            {
                if (GetItemRectangle(i).Contains(p))
                {
                    SelectedIndex = i;
                    string sTooltipText = GetToolTipFromItem(_items[i]);
                    if (toolTip != null) toolTip.SetToolTip(this, sTooltipText);
                    // Returning here skips the repaint below; the SelectedIndex setter repaints
                    // when the index changed.
                    return;
                }
            }

            if (toolTip != null) toolTip.SetToolTip(this, null);

            // Arrow hover is tested only when no item row is under the pointer.
            arrowUpHover = arrowUpArea.Contains(p);
            arrowDownHover = arrowDownArea.Contains(p);

            Invalidate(true);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            if (_items == null) return;
            if (e.Button != MouseButtons.Left) return;

            Point p = PointToClient(MousePosition);

            // Near the top one click moves two rows. For _currentIndex 2, the extra decrement
            // gives 1 and the call sets 0, which hides the up arrow. Lower down, each click moves
            // one row.
            if (arrowUpArea.Contains(p))
            {
                if (_currentIndex <= 2) _currentIndex--;
                ChangeCurrentIndex(_currentIndex - 1);
                scrollVisible = true;
            }
            else
                if (arrowDownArea.Contains(p))
            {
                // From the top the first click moves 0 to 2. Moving to 1 would bring up the up
                // arrow, which pushes item 1 back into the same row it held before.
                // ChangeCurrentIndex still clamps the result.
                if (_currentIndex == 0) _currentIndex++;
                ChangeCurrentIndex(_currentIndex + 1);
                scrollVisible = true;
            }
            else
            {
                // A click anywhere else hides the thumb without a repaint; the thumb disappears on
                // the next paint.
                scrollVisible = false;
                return;
            }

            Invalidate(true);

        }

        protected override void Dispose(bool disposing)
        {
            if (toolTip != null) toolTip.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sizes the control to show up to maxItems rows of iHeight pixels, widening to the
        /// estimated text width when that exceeds width. Unlike DataSource, it sets _maxItems
        /// directly and reserves no arrow row. Height is min(Count, maxItems) × iHeight + 3, plus
        /// one more row when items overflow; with no items it is 25.
        /// </summary>
        public void DropDown(int width, int iHeight, int maxItems)
        {
            if (_items == null) return;

            _maxItems = maxItems;

            ChangeCurrentIndex(_selectedIndex);

            Width = displayItemsWidth > width ? displayItemsWidth : width;

            itemHeight = iHeight;

            if (_items.Count > 0)
            {
                // This local only sizes the height; the field of the same name is not touched.
                bool scrollVisible = _items.Count > _maxItems;
                int widthSum = 0;
                int iter = 0;
                int widthMax = 0;
                int heightMax = 0;
                // widthSum adds up item heights and widthMax keeps the sum for the first maxItems
                // items. Example: 10 items, iHeight 20 and maxItems 5 give 100, so Height is 100 +
                // 3 + 20 = 123; with 3 items it is 60 + 3 = 63.
                foreach (object o in _items)
                {
                    if (heightMax < iHeight) heightMax = iHeight;
                    widthSum += iHeight;
                    if (iter <= maxItems - 1)
                    {
                        widthMax = widthSum;
                    }
                    iter++;
                }

                if (widthMax > heightMax) Height = widthMax + 3 + (scrollVisible ? iHeight : 0);
                else Height = heightMax + 3 + (scrollVisible ? iHeight : 0);
            }
            else
            {
                Height = 25;
            }
            // Setting Width or Height re-lays out through OnResize only when the value changes,
            // and the Width change came before itemHeight was updated, so the arrow areas are
            // rebuilt here with the new row height.
            ResizeControl();

            Refresh();
        }

        /// <summary>
        /// Maps an item index to its row: the offset from the first visible item, plus one when the
        /// up arrow takes the top row. Example: _currentIndex 4 with the up arrow showing puts
        /// index 6 in row 3, at y = 3 × itemHeight. A negative row, or a row at or beyond the item
        /// count, gives Rectangle.Empty.
        /// </summary>
        public Rectangle GetItemRectangle(int index)
        {
            Rectangle r = Rectangle.Empty;

            if (_items == null) return r;

            int i = index - _currentIndex;
            i = i + (arrowUp ? 1 : 0);

            if (i < 0 | i >= _items.Count) return r;

            r = new Rectangle(border, itemHeight * i, Width - border, itemHeight);

            return r;
        }

        /// <summary>
        /// Reads the cached text, as it stood at the last FillDisplayValues. Indexes outside the
        /// cache give an empty string, which DrawItems relies on for rows past the last item.
        /// </summary>
        public string GetItemText(int index)
        {
            if (_displayItems == null) return string.Empty;

            if (index < 0 | index >= _displayItems.Count) return string.Empty;

            return _displayItems[index];
        }

        /// <summary>
        /// Rebuilds the cached texts before the immediate repaint, so Refresh picks up items added
        /// to or changed in the bound list.
        /// </summary>
        public override void Refresh()
        {
            FillDisplayValues();
            base.Refresh();
        }

        /// <summary>
        /// Removes the item and inserts it at to in the shortened list, so it ends up at index to.
        /// Example: A, B, C, D with from 0 and to 2 becomes B, C, A, D. Out-of-range indexes and
        /// null items leave the list unchanged. The list must allow RemoveAt and Insert; a
        /// fixed-size list such as an array throws NotSupportedException.
        /// </summary>
        public void MoveItem(int from, int to)
        {
            if (_items == null) return;

            if (from < 0 | from > _items.Count - 1 | to < 0 | to > _items.Count - 1) return;

            object item = _items[from];

            if (item == null) return;

            _items.RemoveAt(from);

            _items.Insert(to, item);

            // Selects the moved item; Refresh then rebuilds the texts whose order changed.
            SelectedIndex = to;

            Refresh();
        }

        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedIndexChanged != null) SelectedIndexChanged(sender, e);
        }

        protected virtual void OnDataSourceChanged(object sender, EventArgs e)
        {
            if (DataSourceChanged != null) DataSourceChanged(sender, e);
        }

        protected virtual void OnDisplayMemberChanged(object sender, EventArgs e)
        {
            if (DisplayMemberChanged != null) DisplayMemberChanged(sender, e);
        }

        /// <summary>
        /// One tooltip whose text is swapped as the pointer moves between items.
        /// </summary>
        private ToolTip toolTip;

        /// <summary>
        /// Bound list; null when DataSource was given something that is not an IList.
        /// </summary>
        private IList _items;

        /// <summary>
        /// A missing property, a null item, a null value or a reflection failure all give an empty
        /// string.
        /// </summary>
        private string GetToolTipFromItem(object item)
        {

            string result = string.Empty;

            if (tooltipProperty == null) return result;

            if (item == null) return result;

            try
            {
                object value = tooltipProperty.GetValue(item);

                if (value == null) return result;

                result = value.ToString();
            }
            catch
            {
                result = string.Empty;
            }

            return result;

        }

        /// <summary>
        /// Places a 3-pixel thumb just inside the right border. Each possible first-row position
        /// gets an equal slice of the height: count = Count - _maxItems + 1 positions and thumb
        /// height Height / count. Example: Height 150, 10 items, _maxItems 5 and border 2 give
        /// count 6 and height 25. _currentIndex 3 puts the top at 78; 5 would give 128, which is
        /// pulled back to 150 - 25 - 3 = 122.
        /// </summary>
        private void ScrollRectangle()
        {
            if (_items == null || !(_items.Count > _maxItems))
            {
                scrollRectangle = Rectangle.Empty;
            }
            else
            {
                int count = _items.Count - _maxItems + 1;
                int height = count > 0 ? Height / count : Height;
                int pos = height * _currentIndex + border + 1;

                if (pos >= Height - height) pos = Height - height - border - 1;

                scrollRectangle = new Rectangle(Width - border - 4, pos, 3, height);
            }
        }

        /// <summary>
        /// Clamps the first visible item to 0 through Count - _maxItems, then sets the arrow flags
        /// and moves the thumb. The upper clamp comes first, so a list shorter than _maxItems ends
        /// at 0. Example: 10 items, _maxItems 5 and a request for 8 give 5, which shows the up
        /// arrow but not the down arrow.
        /// </summary>
        private void ChangeCurrentIndex(int value)
        {
            if (_items == null) return;

            _currentIndex = value;
            if (_currentIndex > _items.Count - _maxItems) _currentIndex = _items.Count - _maxItems;
            if (_currentIndex < 0) _currentIndex = 0;

            arrowDown = _currentIndex < _items.Count - _maxItems;
            arrowUp = _currentIndex > 0;

            ScrollRectangle();

        }

        /// <summary>
        /// Rebuilds the layout from the current size, border and itemHeight: the outline fills the
        /// client area, and the arrow rows sit at the top and bottom, inset by border. It must run
        /// again whenever any of those change.
        /// </summary>
        private void ResizeControl()
        {

            toggleArea = new Rectangle(0, 0, Width, Height);

            arrowUpArea = new Rectangle(border, border, Width - border, itemHeight);
            arrowDownArea = new Rectangle(border, Height - itemHeight - border, Width - border, itemHeight);

            ScrollRectangle();

        }

        /// <summary>
        /// Builds a rounded rectangle from four corner arcs of diameter thickness joined by
        /// straight edges, inset by half the border so the pen, centred on the path, stays inside
        /// the control. The shape is filled with BackColor and then outlined piece by piece in a
        /// darker shade of it; a border of 0 leaves only the fill.
        /// </summary>
        private void DrawListBox(ref Graphics g)
        {
            if (g == null) return;

            using (GraphicsPath path = new GraphicsPath())
            {

                path.AddArc(new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 180, 90);
                path.AddLine(toggleArea.X + thickness / 2, toggleArea.Y + (border / 2), toggleArea.X + toggleArea.Width - thickness / 2, toggleArea.Y + (border / 2));
                path.AddArc(new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + (border / 2), thickness, thickness), 270, 90);
                path.AddLine(toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + (thickness / 2), toggleArea.X + toggleArea.Width - (border / 2), toggleArea.Y + toggleArea.Height - thickness / 2 - (border / 2));
                path.AddArc(new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 0, 90);
                path.AddLine(toggleArea.X + toggleArea.Width - thickness / 2, toggleArea.Y + toggleArea.Height - (border / 2), toggleArea.X + thickness / 2, toggleArea.Y + toggleArea.Height - (border / 2));
                path.AddArc(new Rectangle(toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - thickness - (border / 2), thickness, thickness), 90, 90);
                path.AddLine(toggleArea.X + (border / 2), toggleArea.Y + toggleArea.Height - (thickness / 2) - (border / 2), toggleArea.X + (border / 2), toggleArea.Y + (thickness / 2));

                using (SolidBrush b = new SolidBrush(BackColor))
                {
                    g.FillPath(b, path);
                }
            }

            if (border > 0) using (Pen p = new Pen(ControlPaint.Dark(BackColor), border))
                {

                    g.DrawArc(p, new Rectangle(toggleArea.X + border / 2, toggleArea.Y + border / 2, thickness, thickness), 180, 90);
                    g.DrawLine(p, toggleArea.X + thickness / 2, toggleArea.Y + border / 2, toggleArea.X + toggleArea.Width - thickness / 2, toggleArea.Y + border / 2);
                    g.DrawArc(p, new Rectangle(toggleArea.X + toggleArea.Width - thickness - border / 2, toggleArea.Y + border / 2, thickness, thickness), 270, 90);
                    g.DrawLine(p, toggleArea.X + toggleArea.Width - border / 2, toggleArea.Y + thickness / 2, toggleArea.X + toggleArea.Width - border / 2, toggleArea.Y + toggleArea.Height - thickness / 2 - border / 2);
                    g.DrawArc(p, new Rectangle(toggleArea.X + toggleArea.Width - thickness - (border / 2), toggleArea.Y + toggleArea.Height - thickness - border / 2, thickness, thickness), 0, 90);
                    g.DrawLine(p, toggleArea.X + toggleArea.Width - thickness / 2, toggleArea.Y + toggleArea.Height - border / 2, toggleArea.X + thickness / 2, toggleArea.Y + toggleArea.Height - border / 2);
                    g.DrawArc(p, new Rectangle(toggleArea.X + border / 2, toggleArea.Y + toggleArea.Height - thickness - border / 2, thickness, thickness), 90, 90);
                    g.DrawLine(p, toggleArea.X + border / 2, toggleArea.Y + toggleArea.Height - thickness / 2 - border / 2, toggleArea.X + border / 2, toggleArea.Y + thickness / 2);

                }

        }

        /// <summary>
        /// Draws a chevron for each visible arrow, 8 pixels wide and 5 high, centred in its row,
        /// with a pen as wide as the border; a hovered arrow uses HighlightColor.
        /// </summary>
        private void DrawArrows(ref Graphics g)
        {
            if (g == null) return;
            if (_items == null) return;

            if (arrowUp)
                using (Pen p = new Pen(arrowUpHover ? highlightColor : ForeColor, border))
                {
                    g.DrawLine(p, arrowUpArea.X + arrowUpArea.Width / 2 - 4, arrowUpArea.Y + arrowUpArea.Height / 2 + 3, arrowUpArea.X + arrowUpArea.Width / 2, arrowUpArea.Y + arrowUpArea.Height / 2 - 2);
                    g.DrawLine(p, arrowUpArea.X + arrowUpArea.Width / 2, arrowUpArea.Y + arrowUpArea.Height / 2 - 2, arrowUpArea.X + arrowUpArea.Width / 2 + 4, arrowUpArea.Y + arrowUpArea.Height / 2 + 3);

                }


            if (arrowDown)
                using (Pen p = new Pen(arrowDownHover ? highlightColor : ForeColor, border))
                {
                    g.DrawLine(p, arrowDownArea.X + arrowDownArea.Width / 2 - 4, arrowDownArea.Y + arrowDownArea.Height / 2 - 2, arrowDownArea.X + arrowDownArea.Width / 2, arrowDownArea.Y + arrowDownArea.Height / 2 + 3);
                    g.DrawLine(p, arrowDownArea.X + arrowDownArea.Width / 2, arrowDownArea.Y + arrowDownArea.Height / 2 + 3, arrowDownArea.X + arrowDownArea.Width / 2 + 4, arrowDownArea.Y + arrowDownArea.Height / 2 - 2);

                }
        }

        /// <summary>
        /// The thumb is drawn only while scrollVisible is set and ScrollRectangle produced a
        /// non-empty box, which happens when items overflow.
        /// </summary>
        private void DrawScroll(ref Graphics g)
        {
            if (g == null) return;

            if (!scrollVisible) return;

            if (scrollRectangle.IsEmpty | scrollRectangle.Width <= 0 | scrollRectangle.Height <= 0) return;

            using (SolidBrush b = new SolidBrush(ForeColor))
            {
                g.FillRectangle(b, scrollRectangle);
            }

        }

        /// <summary>
        /// Paints the visible rows, starting one row down when the up arrow shows. It draws
        /// _maxItems - extra + 1 rows from _currentIndex: with _maxItems 5 and both arrows, that is
        /// items 3 to 6 for _currentIndex 3, matching the hit-test range in OnMouseMove.
        /// </summary>
        private void DrawItems(ref Graphics g)
        {
            if (g == null) return;

            if (_displayItems == null) return;

            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;

                int extra = arrowUp & arrowDown ? 2 : arrowUp | arrowDown ? 1 : 0;
                int yPos = arrowUp ? itemHeight : 0;
                for (int i = _currentIndex; i <= _maxItems + _currentIndex - extra; i++)
                {

                    string sItem = GetItemText(i);
                    // Text colour, despite the variable name: HighlightColor for the highlighted
                    // item, ForeColor for the rest, and a lighter ForeColor for every item when
                    // the control is disabled.
                    Color backColor = Enabled ? i == _selectedIndex ? highlightColor : ForeColor : ControlPaint.Light(ForeColor);

                    using (SolidBrush b = new SolidBrush(backColor))
                    {
                        g.DrawString(sItem, Font, b, new Rectangle(border, yPos, Width - border, itemHeight), format);
                    }
                    yPos += itemHeight;

                }
            }

        }

        /// <summary>
        /// Estimates text width from character classes instead of measuring it. With px the font
        /// size in pixels, each punctuation, separator or whitespace character adds px - 11, each
        /// uppercase letter px - 4, and any other character px - 6, each floored at 0. Example: 9
        /// pt at 96 DPI gives px 12, so "Ab c" sums 8 + 6 + 1 + 6 = 21. The result is the widest
        /// text or Width, whichever is larger.
        /// </summary>
        private void CalculateDisplayValuesWidth()
        {

            displayItemsWidth = Width;

            if (_displayItems == null || !_displayItems.Any()) return;

            if (Font == null) return;

            // The screen's DPI, which Control.DeviceDpi gives on .NET but Mono's Windows Forms lacks.
            float dpi;
            using (Graphics screen = Graphics.FromHwnd(IntPtr.Zero))
                dpi = Font.SizeInPoints * screen.DpiY / 72;

            int widthMax = 0;

            foreach (string d in _displayItems)
            {

                int widthSum = 0;

                if (string.IsNullOrEmpty(d)) continue;

                string s = d;
                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    if (char.IsPunctuation(c) || char.IsSeparator(c) || char.IsWhiteSpace(c))
                    {
                        widthSum += (int)(dpi >= 11 ? dpi - 11 : 0);
                    }
                    else if (char.IsLetter(c))
                    {
                        if (char.IsUpper(c)) widthSum += (int)(dpi >= 4 ? dpi - 4 : 0);
                        else widthSum += (int)(dpi >= 6 ? dpi - 6 : 0);
                    }
                    else widthSum += (int)(dpi >= 6 ? dpi - 6 : 0);
                }

                if (widthSum > widthMax) widthMax = widthSum;

            }

            if (displayItemsWidth < widthMax) displayItemsWidth = widthMax;

        }

        /// <summary>
        /// Looks the member up on the first generic argument of the list's type, such as T for
        /// List&lt;T&gt;. An array has no generic arguments, so the indexing throws, the catch
        /// leaves null, and items show through ToString.
        /// </summary>
        private void CalculateDisplayProperty()
        {
            displayProperty = null;

            if (_items == null) return;

            if (string.IsNullOrEmpty(_displayMember)) return;

            try
            {
                displayProperty = _items.GetType().GetGenericArguments()[0].GetProperty(_displayMember);
            }
            catch
            {

                displayProperty = null;

            }
        }

        /// <summary>
        /// Same lookup as CalculateDisplayProperty, for the tooltip member; null turns tooltips
        /// off.
        /// </summary>
        private void CalculateToolTipProperty()
        {
            tooltipProperty = null;

            if (_items == null) return;

            if (string.IsNullOrEmpty(_toolTipMember)) return;

            try
            {
                tooltipProperty = _items.GetType().GetGenericArguments()[0].GetProperty(_toolTipMember);
            }
            catch
            {

                tooltipProperty = null;

            }
        }

        /// <summary>
        /// Rebuilds the cached texts in list order and re-estimates their width; with no list it
        /// instead resets scrolling to the top and hides both arrows. Null items become empty
        /// strings rather than being skipped, which keeps text indexes aligned with item indexes.
        /// </summary>
        private void FillDisplayValues()
        {
            _displayItems = null;

            if (_items == null)
            {
                _currentIndex = 0;
                arrowUp = false;
                arrowDown = false;
            }
            else
            {
                _displayItems = new List<string>();

                for (int i = 0; i < _items.Count; i++)
                {
                    string sItem = GetDisplayText(_items[i]);

                    if (sItem == null) continue;

                    _displayItems.Add(sItem);
                }

                CalculateDisplayValuesWidth();
            }
        }

        /// <summary>
        /// Starts from ToString and replaces it with the display property's value when
        /// DisplayMember resolves and the value is non-null; a reflection failure falls back to
        /// ToString. A null item gives an empty string.
        /// </summary>
        private string GetDisplayText(object item)
        {
            string result = string.Empty;

            if (item == null) return result;

            result = item.ToString();

            if (string.IsNullOrEmpty(_displayMember)) return result;

            if (displayProperty == null) return result;

            try
            {

                object value = displayProperty.GetValue(item, null);

                if (value == null) return result;

                result = value.ToString();

            }
            catch
            {
                result = item.ToString();
            }

            return result;

        }
    }

    /// <summary>
    /// Removes sizing, padding, margin, border style and background image entries from the
    /// designer's property grid for this control.
    /// </summary>
    internal class ListBoxDesigner : ControlDesigner
    {
        protected override void PostFilterProperties(System.Collections.IDictionary properties)
        {

            base.PostFilterProperties(properties);

            properties.Remove("AutoSize");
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
}
