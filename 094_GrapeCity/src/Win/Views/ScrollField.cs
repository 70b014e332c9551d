/*
 * Renders one vertical column of text items as a strip of seven rows: five visible, one hidden
 * above and one below, with the selected item in the middle visible row. The selection changes by
 * three paths. SelectedIndex or Value can be assigned directly, mouse-wheel scrolling queues
 * animation frames on two timers, and panning moves the strip with the pointer. Both animated
 * paths move the strip by writing FirstVisableItemLocation, whose setter advances the selection as
 * the strip crosses half-row marks and re-centres the strip after a whole row. Each change
 * repaints the owning Control, and ValueChanged lets the owner react.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime;
using System.Runtime.CompilerServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using Timer = System.Windows.Forms.Timer;

namespace GrapeCity.Win.Views
{
    internal class ScrollField : IDisposable
    {
        /// <summary>
        /// Caps queued wheel scrolling in items; with FRAMESPERITEM at 3, at most 15 animation
        /// frames can be pending in one direction.
        /// </summary>
        public static int MaxScrollCount = 5;
        /// <summary>
        /// Sets the number of rows shown at once; the strip keeps one extra row above and one
        /// below, and the middle visible row holds the selection.
        /// </summary>
        public static int VISABLECOUNT = 5;
        /// <summary>
        /// Each item-step of wheel animation moves the strip by ItemSize.Height / FRAMESPERITEM per
        /// tick, so three ticks make one row.
        /// </summary>
        public static int FRAMESPERITEM = 3;
        /// <summary>
        /// Base timer interval in milliseconds for wheel animation; ScrollUpCount and
        /// ScrollDownCount shorten it as frames pile up.
        /// </summary>
        public static int INTERVAL = 50;
        /// <summary>
        /// Delay in milliseconds before a pan that ended between rows snaps to a whole row.
        /// </summary>
        public static int STOP_INTERVAL = 5;
        public static int STOP_FRAMESPERITEM = 8;
        public static Color DEFAULT_SELECTEDFORECOLOR = SystemColors.WindowText;
        public static Color DEFAULT_FORECOLOR = SystemColors.GrayText;
        private Control _owner;

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        private bool _loop = true;
        private Timer _scrollUpTimer = new Timer();
        private Timer _scrollDownTimer = new Timer();
        private Timer _stopTimer = new Timer();
        private PointF _location;
        private SizeF _itemSize;
        private List<string> _items;
        private List<string> _visableItems;
        private int _selectedIndex; //the index is selected currently
        private Color _selectedForeColor = DEFAULT_SELECTEDFORECOLOR;
        private Color _foreColor = DEFAULT_FORECOLOR;
        private Font _font = new Font("Arial", 9);
        private Point _prePanLocation;
        private PointF _firstVisableItemLocation;
        private PointF _begainPanFirstItemLocation;
        private int _scrollUpCount;
        private int _scrollDownCount;
        private bool _isPaning;

        public ScrollField(Control owner)
        {
            Owner = owner;
            // With Items still empty, the setter returns at once, and the index stays 0 until
            // items exist and a selection is assigned.
            SelectedIndex = 0;
            _scrollDownTimer.Interval = INTERVAL;
            _scrollDownTimer.Tick += Control_ScrollDownTimer_Tick;
            _scrollUpTimer.Interval = INTERVAL;
            _scrollUpTimer.Tick += Control_ScrollUpTimer_Tick;
            _stopTimer.Interval = STOP_INTERVAL;
            _stopTimer.Tick += _stopTimer_Tick;
        }

        public void Dispose()
        {
            _scrollUpTimer.Tick -= Control_ScrollDownTimer_Tick;
            _scrollDownTimer.Tick -= Control_ScrollDownTimer_Tick;
            _scrollUpTimer.Dispose();
            _scrollDownTimer.Dispose();
        }
        public Control Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                if (_owner == value)
                {
                    return;
                }
                this._owner = value;
            }
        }

        public PointF Location
        {
            get
            {
                return this._location;
            }
            set
            {
                this._location = value;
            }
        }

        public List<string> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<string>();
                }
                return _items;
            }
        }

        public SizeF ItemSize
        {
            get
            {
                return _itemSize;
            }
            set
            {
                // Both assignments go through the SelectedIndex setter, which rebuilds the strip
                // and moves it to minus the new row height. When the index is not 0, each
                // assignment counts as a change, so ValueChanged fires twice.
                _itemSize = value;
                int index = SelectedIndex;
                SelectedIndex = 0;
                SelectedIndex = index;
            }
        }

        public string Value
        {
            get
            {
                // An empty list reads as an empty string instead of being indexed.
                if (Items.Count == 0)
                    return "";
                return Items[_selectedIndex];
            }
            set
            {
                var itemsCount = Items.Count;
                for (int i = 0; i < itemsCount; i++)
                {
                    // Compares as integers, so "5" matches "05"; the first match wins, and with no
                    // match the selection stays unchanged.
                    if (Convert.ToInt32(Items[i]) == Convert.ToInt32(value))
                    {
                        SelectedIndex = i;
                        break;
                    }
                }
            }
        }

        public bool Loop
        {
            get
            {
                return _loop;
            }
            set
            {
                _loop = value;
            }
        }

        public bool IsPaning
        {
            get
            {
                return _isPaning;
            }
        }

        /// <summary>
        /// Y of the top strip row, which rests at -ItemSize.Height so the hidden first row sits
        /// just above the field; its setter turns strip movement into selection changes.
        /// </summary>
        private PointF FirstVisableItemLocation
        {
            get
            {
                return _firstVisableItemLocation;
            }
            set
            {
                if (value.Y == _firstVisableItemLocation.Y)
                    return;
                var offset = 0;
                var newY = value.Y;
                bool needRestore = false;
                // At Y 0 or more the strip has moved down a full row from rest, so it is pulled
                // back up one row and re-centred on the selection.
                if (newY >= 0)
                {
                    offset--;
                    newY = value.Y - ItemSize.Height;
                    needRestore = true;
                }
                // At -2 * Height or less the strip has moved up a full row, so it is pushed back
                // down one row.
                if (newY <= -2 * ItemSize.Height)
                {
                    offset++;
                    newY = value.Y + ItemSize.Height;
                    needRestore = true;
                }
                if (!needRestore)
                {
                    // Moving the strip downward across -Height/2 or -1.5 * Height means the row
                    // above now covers the marker, so the selection steps back by one. With Height
                    // 30, moving from -20 to -10 crosses -15 and selects the previous item.
                    if (((newY >= -ItemSize.Height / 2.0f) && (_firstVisableItemLocation.Y < -ItemSize.Height / 2.0f)) ||
                        ((newY >= -1.5 * ItemSize.Height) && (_firstVisableItemLocation.Y < -1.5 * ItemSize.Height)))
                    {
                        offset--;
                    }
                    // The mirror case: moving the strip upward across either mark selects the next
                    // item.
                    if (((newY <= -ItemSize.Height / 2.0f) && (_firstVisableItemLocation.Y > -ItemSize.Height / 2.0f)) ||
                        ((newY <= -1.5 * ItemSize.Height) && (_firstVisableItemLocation.Y > -1.5 * ItemSize.Height)))
                    {
                        offset++;
                    }
                    // A single move larger than a whole row adds one more step in its direction,
                    // so large jumps are not undercounted.
                    var tmp = newY - _firstVisableItemLocation.Y;
                    if (Math.Abs(tmp) > ItemSize.Height)
                    {
                        offset += tmp > 0 ? -1 : 1;
                    }
                    // In Loop mode the index wraps, so 0 with offset -1 among 12 items gives 11;
                    // otherwise it is clamped to the list. The strip text is not rebuilt here, and
                    // drawing finds the new selection by matching its text.
                    _selectedIndex = _loop ? (_selectedIndex + Items.Count + offset) % Items.Count
                        : Math.Max(0, Math.Min(Items.Count - 1, _selectedIndex + offset));
                }
                else
                {
                    // Rebuilds the strip around the index chosen while crossing the half-row mark,
                    // then the assignment below replaces the rest position with the shifted newY,
                    // so the new strip lands where the old one was. With H = 30 at Y = 0, the new
                    // selection was old row 2 at 60 and becomes row 3 at -30 + 90 = 60.
                    SelectedIndex = _selectedIndex;
                }
                _firstVisableItemLocation = new PointF(_location.X, newY);
                // Raised on every position change, even when the selection stays the same.
                OnValueChanged(EventArgs.Empty);
                RefreshOwner();
            }
        }

        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Ignored while the list is empty; otherwise out-of-range values are clamped to
                // the first or last item.
                if (Items.Count == 0)
                    return;
                if (value < 0)
                    value = 0;
                if (value >= Items.Count)
                    value = Items.Count - 1;
                var oldSelectedIndex = _selectedIndex;
                _selectedIndex = value;
                // Always rebuilds the strip and returns it to rest, even for an unchanged index,
                // which is why reassigning the current index is used to snap and refresh.
                UpdateVisableItems();
                InitFirstVisableItemLocation();
                if (oldSelectedIndex != value)
                {
                    OnValueChanged(EventArgs.Empty);
                }
                RefreshOwner();
            }
        }

        public int ScrollUpCount
        {
            get
            {
                return _scrollUpCount;
            }
            set
            {
                // Pending frames are capped at 15, and the timer speeds up as they accumulate: 3
                // ms less per frame below 9 frames, 5 ms less from 9 on, never under 1 ms. Six
                // frames give 50 - 18 = 32 ms, while 15 would go negative and becomes 1 ms.
                if (value > MaxScrollCount * FRAMESPERITEM)
                    value = MaxScrollCount * FRAMESPERITEM;
                var tmp = 5;
                if (value < FRAMESPERITEM * (VISABLECOUNT + 1) / 2)
                {
                    tmp = 3;
                }
                _scrollUpCount = value;
                _scrollUpTimer.Interval = (INTERVAL - tmp * _scrollUpCount) > 0 ? INTERVAL - tmp * _scrollUpCount : 1;
            }
        }

        public int ScrollDownCount
        {
            get
            {
                return _scrollDownCount;
            }
            set
            {
                // Uses the same scheme, with the faster step starting at 3 * 5 / 2 = 7 frames in
                // integer arithmetic; 9 frames give 50 - 45 = 5 ms.
                if (value > MaxScrollCount * FRAMESPERITEM)
                    value = MaxScrollCount * FRAMESPERITEM;
                int tmp = 5;
                if (value < FRAMESPERITEM * VISABLECOUNT / 2)
                {
                    tmp = 3;
                }
                _scrollDownCount = value;
                _scrollDownTimer.Interval = (INTERVAL - tmp * _scrollDownCount) > 0 ? INTERVAL - tmp * _scrollDownCount : 1;
            }
        }

        public Color SelectedForeColor
        {
            get
            {
                return _selectedForeColor;
            }
            set
            {
                if (_selectedForeColor == value)
                    return;
                _selectedForeColor = value;
                RefreshOwner();
            }
        }

        public Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                if (_foreColor == value)
                    return;
                _foreColor = value;
                RefreshOwner();
            }
        }

        public Font Font
        {
            get { return _font; }
            set
            {
                if (_font != value)
                    _font = value;
            }
        }

        private List<string> VisableItems
        {
            get
            {
                if (_visableItems == null)
                {
                    _visableItems = new List<string>();
                }
                return _visableItems;
            }
        }

        public event EventHandler ValueChanged;

        /// <summary>
        /// Draws nothing until an owner is set.
        /// </summary>
        public void Draw(Graphics g)
        {
            if (Owner == null)
                return;
            DrawItems(g);
        }

        public void Scroll(int delta)
        {
            if (Owner == null)
            {
                return;
            }
            // A positive wheel delta moves the strip down toward earlier items; zero or negative
            // moves it up toward later ones.
            if (delta > 0)
            {
                ScrollDown();
            }
            else
            {
                ScrollUp();
            }
        }

        public void StopScroll()
        {
            StopUpTimer();
            StopDownTimer();
            // Snaps the strip back to rest on the current selection, dropping any partial-row
            // offset.
            SelectedIndex = _selectedIndex;
            RefreshOwner();
        }

        private void ScrollUp()
        {
            // Without Loop, upward scrolling stops at the last item; with Loop it keeps wrapping.
            if (_selectedIndex == Items.Count - 1 && !_loop)
            {
                return;
            }
            StopDownTimer();
            // Each wheel notch queues one item's worth of frames, and switching direction first
            // cancels the frames queued the other way.
            ScrollUpCount += FRAMESPERITEM;
            _scrollUpTimer.Start();
        }

        private void ScrollDown()
        {
            if (_selectedIndex == 0 && !_loop)
            {
                return;
            }
            StopUpTimer();
            ScrollDownCount += FRAMESPERITEM;
            _scrollDownTimer.Start();
        }

        public void PanBegain(Point point)
        {
            // Stops any wheel animation first, so the timers and the pointer do not move the strip
            // at the same time.
            StopScroll();
            _isPaning = true;
            _prePanLocation = new Point(point.X, point.Y);
            _begainPanFirstItemLocation = new PointF(_firstVisableItemLocation.X, _firstVisableItemLocation.Y);
            RefreshOwner();
        }

        public void Pan(Point point)
        {
            if (!_isPaning || Owner == null)
                return;
            // A jump of a row or more in one move event is cut to 0.4 of a row in the same
            // direction via GetNewPoint.
            if (IsQuicklyPan(point))
            {
                point = GetNewPoint(point);
            }
            InnerPan(point);
        }

        public void PanEnd()
        {
            // Starts the snap-back timer if the strip stopped between rows, then repaints.
            OnPanStop();
            RefreshOwner();
        }
        /// <summary>
        /// check the pan is too quicklly
        /// </summary>
        private bool IsQuicklyPan(Point point)
        {
            return Math.Abs(point.Y - _prePanLocation.Y) >= ItemSize.Height;
        }
        /// <summary>
        /// scroll picker 
        /// </summary>
        private void InnerPan(Point point)
        {
            float offset = point.Y - _prePanLocation.Y;
            // The stored point becomes the adjusted point, so the next move is measured from there
            // and not from the real pointer.
            _prePanLocation = point;
            FirstVisableItemLocation = new PointF(_location.X, _firstVisableItemLocation.Y + offset);
            RefreshOwner();
        }
        /// <summary>
        /// when the item stile on the pointline
        /// </summary>
        private void OnPanStop()
        {
            // A strip exactly at rest needs no snap; any other Y waits STOP_INTERVAL ms and then
            // snaps.
            if (_firstVisableItemLocation.Y != -ItemSize.Height)
                _stopTimer.Start();
        }

        /// <summary>
        /// get reasonable point
        /// </summary>
        private Point GetNewPoint(Point point)
        {
            var offset = point.Y - _prePanLocation.Y;
            // For rows 30 high the step is 12 pixels, truncated to an integer.
            int deviation = (int)(ItemSize.Height * 0.4);
            var newy = offset > 0 ? _prePanLocation.Y + deviation : _prePanLocation.Y - deviation;
            return new Point(point.X, newy);
        }


        protected virtual void DrawItems(Graphics g)
        {
            if (Items.Count == 0)
                return;
            var visableItemsCount = VisableItems.Count;
            for (int i = 0; i < visableItemsCount; i++)
            {
                DrawItemBackground(g, i);
                DrawItemText(g, i);
            }
        }

        protected virtual void DrawItemBackground(Graphics g, int index)
        {
            using (var brush = new SolidBrush(GetItemBackColor(index)))
            {
                g.FillRectangle(brush, new RectangleF(_location.X, _firstVisableItemLocation.Y + _itemSize.Height * index, _itemSize.Width, _itemSize.Height));
            }
        }

        protected virtual void DrawItemText(Graphics g, int index)
        {
            using (var font = GetItemTextFont(index))
            {
                using (var brush = new SolidBrush(GetItemTextColor(index)))
                {
                    g.DrawString(VisableItems[index], font, brush, GetItemTextLocation(g, font, index));
                }
            }
        }

        protected virtual Font GetItemTextFont(int index)
        {
            // During fast wheel scrolling, with more than 6 frames pending, every row uses 60% of
            // the font size.
            if (_scrollDownCount > 2 * FRAMESPERITEM || _scrollUpCount > 2 * FRAMESPERITEM)
            {
                return new Font(_font.FontFamily.Name, _font.Size * 0.6f, _font.Style, _font.Unit, _font.GdiCharSet, _font.GdiVerticalFont);
            }
            var middelIndex = GetSelectedIndexInVisableItems();
            // Otherwise the size falls by 15% per row of distance from the selected row, stopping
            // at two rows, so a 9 pt font gives 9, 7.65 and 6.3 pt. Each call creates a new Font,
            // which DrawItemText disposes.
            var tmp = Math.Abs(index - middelIndex) > 2 ? 2 : Math.Abs(index - middelIndex);
            float fz = _font.Size * (10 - tmp * 1.5f) / 10;
            return new Font(_font.FontFamily.Name, fz, _font.Style, _font.Unit, _font.GdiCharSet, _font.GdiVerticalFont);
        }

        protected virtual Color GetItemTextColor(int index)
        {
            if (index == GetSelectedIndexInVisableItems())
            {
                return _selectedForeColor;
            }
            return _foreColor;
        }

        protected virtual Color GetItemBackColor(int index)
        {
            // A default Color has alpha 0, so the base class fills nothing visible; a subclass can
            // override this to paint row backgrounds.
            return new Color();
        }

        protected virtual PointF GetItemTextLocation(Graphics g, Font font, int index)
        {
            var SizeF = g.MeasureString(VisableItems[index], font);
            // Centres the text in its row, or aligns it to the left or top edge when it is wider
            // or taller than the row.
            float offsetX = SizeF.Width > _itemSize.Width ? 0 : (_itemSize.Width - SizeF.Width) / 2;
            float offsetY = SizeF.Height > _itemSize.Height ? 0 : (_itemSize.Height - SizeF.Height) / 2;

            return new PointF(Location.X + offsetX, offsetY + _firstVisableItemLocation.Y + index * ItemSize.Height);
        }
        private void InitFirstVisableItemLocation()
        {
            // At the rest position the first strip row sits one row above the field's top, which
            // puts strip row 3 on the middle visible row.
            _firstVisableItemLocation = new PointF(_location.X, -this.ItemSize.Height);
        }

        private void Control_ScrollUpTimer_Tick(object sender, EventArgs e)
        {
            // The post-decrement compares the old count, so 3 queued frames give three moves and
            // then a fourth tick that stops the timer and snaps to the selection.
            if (ScrollUpCount-- == 0)
            {
                StopUpTimer();
                SelectedIndex = _selectedIndex;
                return;
            }
            // Moving Y up by a third of a row per tick carries later items toward the middle row.
            this.FirstVisableItemLocation = new PointF(_firstVisableItemLocation.X, _firstVisableItemLocation.Y - this.ItemSize.Height / FRAMESPERITEM);
        }

        private void Control_ScrollDownTimer_Tick(object sender, EventArgs e)
        {
            if (ScrollDownCount-- == 0)
            {
                StopDownTimer();
                SelectedIndex = _selectedIndex;
                return;
            }
            this.FirstVisableItemLocation = new PointF(_firstVisableItemLocation.X, _firstVisableItemLocation.Y + this.ItemSize.Height / FRAMESPERITEM);
        }

        private void _stopTimer_Tick(object sender, EventArgs e)
        {
            // Fires once: it snaps to the current selection and raises ValueChanged even when the
            // index did not change.
            _stopTimer.Stop();
            SelectedIndex = _selectedIndex;
            OnValueChanged(EventArgs.Empty);
        }

        private PointF GetSelectedItemLocation()
        {
            var index = GetSelectedIndexInVisableItems();
            return new PointF(_location.X, _firstVisableItemLocation.Y + index * ItemSize.Height);
        }

        private void StopUpTimer()
        {
            ScrollUpCount = 0;
            _scrollUpTimer.Stop();
        }

        private void StopDownTimer()
        {
            ScrollDownCount = 0;
            _scrollDownTimer.Stop();
        }

        internal void RefreshOwner()
        {
            if (Owner != null)
            {
                Owner.Refresh();
            }
        }

        private void UpdateVisableItems()
        {
            if (Items.Count == 0)
                return;
            // Uses seven rows: the five visible ones plus one above and one below for partial
            // scrolling.
            var count = VISABLECOUNT + 2;
            int index = 0;
            var offcet = GetOffset();
            VisableItems.Clear();
            for (int i = 0; i < count; i++)
            {
                // Row 3 of 0 to 6 holds the selected item, and GetOffset keeps the index
                // non-negative before the modulo. With 12 items and selection 0, the rows hold
                // items 9, 10, 11, 0, 1, 2 and 3. The modulo wraps the strip whether or not Loop
                // is set.
                index = _selectedIndex + offcet + i - (count - 1) / 2;
                VisableItems.Add(Items[index % Items.Count]);
            }
        }

        private int GetOffset()
        {
            // Returns a multiple of Items.Count large enough to cancel the -3 in
            // UpdateVisableItems: 12 items give 12, and 2 items give 2 * 3 = 6.
            var offset = Items.Count;
            if (offset < VISABLECOUNT / 2 + 1)
            {
                offset *= VISABLECOUNT / 2 + 1;
            }
            return offset;
        }

        /// <summary>
        /// Matches by text, so with duplicate labels the one nearest the middle row wins; if none
        /// matches it falls back to row 3.
        /// </summary>
        private int GetSelectedIndexInVisableItems()
        {
            var middle = ScrollField.VISABLECOUNT / 2 + 1;
            var found = -1;
            for (var i = 0; i < VisableItems.Count; i++)
            {
                if (VisableItems[i] == Items[_selectedIndex] && (found < 0 || Math.Abs(i - middle) < Math.Abs(found - middle)))
                {
                    found = i;
                }
            }
            return found < 0 ? middle : found;
        }
    }
}
