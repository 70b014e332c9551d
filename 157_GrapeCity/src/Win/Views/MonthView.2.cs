/*
 * Holds two pieces of the month view. The first is a popup native window that lists consecutive
 * months or years, one per item rectangle. While the left button is held it highlights the item
 * under the pointer and scrolls the list with two timers when the pointer goes above or below it,
 * bounded by a minimum and maximum year and month. The second lets a note be dragged from one day
 * to another. A mouse-down on a note arms the drag, moving the pointer shows a window holding a
 * bitmap of the note, and mouse-up moves the note to the date under the pointer. The drag methods
 * share the dragging flag, the dragged note data, the start position and the window offset.
 */
namespace GrapeCity.Win.Views
{
    using GrapeCity.Win.Drawing;
    using GrapeCity.Win.Calendar.Structs;
    using System.Collections;
    using GrapeCity.Win.Calendar.WinForms;
    using GrapeCity.Win.Calendar;
    using GrapeCity.Win.Input;
    using System.Resources;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System;
    using System.Collections.Generic;

    #region MonthView
    internal partial class MonthView : BaseView
    {
        #region NvaigatorTip

        #region NavigatorTip

        internal partial class NavigatorTip : NativeWindow
        {
            #region i和f

            /// <summary>
            /// When true, each item is one year, counted from _firstYear, and the month is ignored
            /// for stepping. When false, each item is one month, counted from
            /// _firstYear/_firstMonth.
            /// </summary>
            private bool _isYear = false;
            /// <summary>
            /// Upper bound for scrolling. AddTimerTick refuses any shift that would put the last
            /// item after _maxYear/_maxMonth.
            /// </summary>
            private int _maxYear = -1;
            private int _maxMonth = -1;
            /// <summary>
            /// Lower bound for scrolling. ReduceTimerTick clamps the first item to
            /// _minYear/_minMonth.
            /// </summary>
            private int _minYear = -1;
            private int _minMonth = -1;
            /// <summary>
            /// Year and month of the highlighted item. Both are -1 when no item is under the
            /// pointer, and callers read them through SelectYear and SelectMonth.
            /// </summary>
            private int _selectYear = -1;
            private int _selectMonth = -1;
            /// <summary>
            /// Date shown in item 0. The timers move it, and every item's date is derived from it
            /// and the item index.
            /// </summary>
            private int _firstYear = -1;
            private int _firstMonth = -1;
            #endregion

            #region c
            private Size _size;//size
            private Font _font;//font
            /// <summary>
            /// Item rectangles in the popup's client coordinates. The list is filled once in the
            /// constructor and its count fixes how many items are shown.
            /// </summary>
            private ArrayList _itemRectangles = new System.Collections.ArrayList();//item矩形
            /// <summary>
            /// Texts parallel to _itemRectangles, index for index. They are rebuilt by
            /// SetDisplayDateContent whenever _firstYear/_firstMonth changes.
            /// </summary>
            private ArrayList _itemStrings = new System.Collections.ArrayList();//显示文字
            /// <summary>
            /// Mirrors whether this window holds mouse capture. The Capture setter uses it to skip
            /// repeated SetCapture or ReleaseCapture calls.
            /// </summary>
            private bool _capture = false;
            private bool _useHeaderFormat = false;
            private CalendarYear _calendarYear;
            private Months _firstFiscalMonth;
            private string _headerFormat;//headerFormat
            private MonthView _parent;
            /// <summary>
            /// Ticks while the pointer is below the popup and shifts the list one step later.
            /// _reduceTimer does the same above the popup, shifting one step earlier.
            /// </summary>
            private Timer _addTimer;
            private Timer _reduceTimer;

            #endregion

            #region e
            /// <summary>
            /// Raised from OnMouseMove and OnMouseUp after the popup's own handling, so that an
            /// owner can follow the pointer and the release.
            /// </summary>
            public MouseEventHandler MouseMove = null;
            public MouseEventHandler MouseUp = null;
            #endregion

            #region g
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="size">控件大小</param>
            /// <param name="font">字体</param>
            /// <param name="maxYear">maxYear</param>
            /// <param name="maxMonth">maxMonth</param>
            /// <param name="minYear">minYear</param>
            /// <param name="minMonth">minMonth</param>
            /// <param name="firstYear">firstYear</param>
            /// <param name="firstMonth">firstMonth</param>
            /// <param name="isYear">isYear</param>
            /// <param name="itemRectangles">itemRectangles</param>
            /// <param name="useHeaderFormat">useHeaderFormat</param>
            /// <param name="headerFormat">headerFormat</param>
            /// <param name="calendarYear">calendarYear</param>
            /// <param name="firstFiscalMonth">firstFiscalMonth</param>
            /// <param name="parent">Parent</param>
            public NavigatorTip(Size size,
                Font font,
                int maxYear,
                int maxMonth,
                int minYear,
                int minMonth,
                int firstYear,
                int firstMonth,
                bool isYear,
                bool useHeaderFormat,
                string headerFormat,
                CalendarYear calendarYear,
                Months firstFiscalMonth,
                Rectangle[] itemRectangles,
                MonthView parent)
            {
                // Throws unless all three years lie in 0..10000 and all three months lie in 1..12.
                if (!(maxYear >= 0 && minYear >= 0 && firstYear >= 0 && maxYear <= 10000 && minYear <= 10000 && firstYear <= 10000 && maxMonth >= 1 && minMonth >= 1 && firstMonth >= 1 && maxMonth <= 12 && minMonth <= 12) || firstMonth > 12)
                    throw new ArgumentException();

                // With a null parent the constructor stops here. The fields keep their defaults
                // and no timers are created, which is why Dispose checks the timers for null.
                if (parent == null)
                    return;
                _size = size;
                _font = font;
                _maxYear = maxYear;
                _maxMonth = maxMonth;
                _minYear = minYear;
                _minMonth = minMonth;
                _isYear = isYear;
                _useHeaderFormat = useHeaderFormat;
                _headerFormat = headerFormat;
                _calendarYear = calendarYear;
                _firstFiscalMonth = firstFiscalMonth;
                _firstYear = firstYear;
                _firstMonth = firstMonth;
                // The array is copied into an ArrayList, so later scrolling keeps the same
                // rectangles and only the texts change.
                _itemRectangles = new ArrayList(itemRectangles);
                _parent = parent;
                // The texts must exist before the first WM_PAINT, because InnerPaint indexes
                // _itemStrings by each rectangle index.
                SetDisplayDateContent();
                #region 加载Timer属性
                // Both timers start disabled. OnMouseMove enables one of them only when the
                // pointer leaves the popup vertically with the left button down.
                this._addTimer = new Timer();
                this._addTimer.Tick += new System.EventHandler(this.AddTimerTick);
                this._addTimer.Enabled = false;

                this._reduceTimer = new Timer();
                this._reduceTimer.Tick += new System.EventHandler(this.ReduceTimerTick);
                this._reduceTimer.Enabled = false;
                #endregion
            }
            #endregion

            #region 方法
            #region 内部绘制方法

            #region InnerPaint
            /// <summary>
            /// Paints the border, then each item. The highlighted item uses the Highlight colors
            /// and every other item uses the Info colors. Text is centered in the item rectangle
            /// shrunk by 3 pixels on each side.
            /// </summary>
            private void InnerPaint(Graphics32 g32)
            {
                g32.DrawEdges(new Rectangle(0,0,_size.Width,_size.Height), BorderStyle.FixedSingle, SystemColors.InfoText);

                // Maps the selection to an item index. For example, in month mode with the first
                // item at November and January of the next year selected, the index is (1)*12 + 1
                // - 11 = 2. In year mode it is just the year difference. It stays -1 when nothing
                // is selected, so no item is highlighted.
                int itemIndex = (_selectYear == -1 && _selectMonth == -1) ? -1 :
                    _isYear ? _selectYear - _firstYear : (_selectYear - _firstYear) * 12 + _selectMonth - _firstMonth;
                TextFormat textFormat = new TextFormat();
                textFormat.AlignHorizontal = AlignHorizontal.Center;
                textFormat.AlignVertical = AlignVertical.Middle;
                textFormat.TextEffect = GrapeCity.Win.Common.TextEffect.None;

                for (int i = 0; i < _itemRectangles.Count; i++)
                {
                    g32.FillRectangle(i == itemIndex ? SystemColors.Highlight : SystemColors.Info, (Rectangle)_itemRectangles[i]);
                    // A Font32 is created and disposed for every item instead of being kept across
                    // the loop.
                    Font32 font = new Font32(this._font);
                    g32.DrawStringSingleLine((string)_itemStrings[i], font, Rectangle.Inflate((Rectangle)_itemRectangles[i],-3,-3), textFormat, i == itemIndex ? SystemColors.HighlightText : SystemColors.InfoText);
                    font.Dispose();
                }
            }

            #endregion

            #region Refresh
            /// <summary>
            /// Invalidates the whole client area with erase set, which queues a WM_PAINT. The paint
            /// itself happens in WndProc, not here.
            /// </summary>
            private void Refresh()
            {
                CS.RECT rect = new  CS.RECT(0,0,_size.Width,_size.Height);
                CS.InvalidateRect(Handle,ref rect,true);
            }
            #endregion

            #endregion

            #region NativeWindow重载方法
            /// <summary>重载WndProc方法</summary>
            protected override void WndProc(ref Message m)
            {
                // The base procedure runs first, so every case below reacts after default handling
                // of the message.
                base.WndProc(ref m);
                switch(m.Msg)
                {
                    // Double-buffered paint. InnerPaint draws into a memory DC holding a bitmap
                    // the size of the popup, and the result is copied to the window in one step to
                    // avoid flicker.
                    case CS.WM_PAINT:
                        {
                            Graphics32 g32 = GrapeCity.Win.Drawing.Graphics32.FromHwnd(Handle);
                            Graphics32 g = g32.ToCompatible();
                            GrapeCity.Win.Drawing.Bitmap32 bitmap = new GrapeCity.Win.Drawing.Bitmap32(g32, _size.Width, _size.Height);
                            IntPtr src = g.SelectObject(bitmap.Handle);
                            
                            g.SetClip(new Rectangle(0, 0, this._size.Width, this._size.Height));
                            this.InnerPaint(g);

                            g32.Copy(g, 0, 0, _size.Width, _size.Height);

                            // The previously selected object is put back into the memory DC before
                            // the bitmap is disposed.
                            g.SelectObject(src);
                            bitmap.Dispose();
                            g.Dispose();

                            g32.Dispose();
                        }
                        break;
                    // Switching to another application releases capture and calls Destory on the
                    // popup.
                    case CS.WM_ACTIVATEAPP:
                        {
                            this.Capture = false;
                            Destory();
                        }
                        break;
                    case CS.WM_KEYDOWN:
                        {
                            // Escape only releases capture here. Closing follows from the
                            // WM_CAPTURECHANGED case when capture is lost.
                            if (m.WParam == new IntPtr((int)Keys.Escape))
                            {
                                this.Capture = false;
                            }
                        }
                        break;
                    // The low and high words of LParam carry the client X and Y. The button state
                    // is read from Control.MouseButtons because the message parameters do not
                    // provide it in this form.
                    case CS.WM_MOUSEMOVE:
                        OnMouseMove(new MouseEventArgs(Control.MouseButtons, 1, CS.LoWord(m.LParam), CS.HiWord(m.LParam), 0));
                        break;
                    case CS.WM_LBUTTONUP:
                        OnMouseUp(new MouseEventArgs(Control.MouseButtons, 1, CS.LoWord(m.LParam), CS.HiWord(m.LParam), 0));
                        break;
                    // Losing mouse capture for any reason calls Destory.
                    case CS.WM_CAPTURECHANGED:
                        Destory();
                        break;
                }
            }
            #endregion

            #region OnMouseEvent

            /// <summary>
            /// Only acts while the left button is down. If an item is under the pointer, it stops
            /// both timers and selects that item. Otherwise it clears the selection and picks a
            /// timer from the vertical position. In every case it raises MouseMove afterwards.
            /// </summary>
            protected virtual void OnMouseMove(MouseEventArgs e)
            {
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    int p;
                    // A linear hit test. p ends equal to the item count when no rectangle contains
                    // the pointer.
                    for (p = 0; p < _itemRectangles.Count; p++)
                    {
                        if (((Rectangle)_itemRectangles[p]).Contains(e.X, e.Y))
                        {
                            break;
                        }
                    }
                    if (p < _itemRectangles.Count)
                    {
                        if (this._addTimer.Enabled)
                            this._addTimer.Enabled = false;
                        if (this._reduceTimer.Enabled)
                            this._reduceTimer.Enabled = false;
                        int year = 0, month = 0;
                        // Same date mapping as SetDisplayDateContent. For example, month mode
                        // starting at November with p = 2 gives 11 + 2 = 13 > 12, so the year is
                        // _firstYear + 1 and the month is 1. Only a single step into the next year
                        // is handled.
                        if (_isYear)
                        {
                            year = _firstYear + p;
                            month = _firstMonth;
                        }
                        else
                        {
                            if (_firstMonth + p > 12)
                            {
                                year = _firstYear + 1;
                                month = _firstMonth + p - 12;
                            }
                            else
                            {
                                year = _firstYear;
                                month = _firstMonth + p;
                            }
                        }
                        // Repaints only when the highlighted item actually changes, so moving
                        // within one item does not cause flicker.
                        if (year != _selectYear || month != _selectMonth)
                        {
                            _selectYear = year;
                            _selectMonth = month;
                            Refresh();
                        }
                        // Returns before the else branch, but still falls through to raise
                        // MouseMove below.
                        return;
                    }
                    else
                    {
                        // Leaving the items clears the selection without a Refresh, so the old
                        // highlight stays on screen until the next repaint.
                        _selectYear = -1;
                        _selectMonth = -1;
                        Rectangle thisRect = new Rectangle(0, 0, _size.Width, _size.Height);
                        // Inside the popup but between items, neither timer is touched, and
                        // scrolling that is already running keeps running.
                        if (!thisRect.Contains(e.X, e.Y))
                        {
                            if (e.Y < thisRect.Y)
                            {
                                if (this._addTimer.Enabled)
                                    this._addTimer.Enabled = false;
                                if (!this._reduceTimer.Enabled)
                                    this._reduceTimer.Enabled = true;
                                // The farther above the popup the pointer goes, the faster the
                                // list scrolls. More than 100 pixels gives 20 ms, more than 50
                                // gives 100 ms, and anything above the edge gives 500 ms.
                                if (thisRect.Y - e.Y > 100)
                                    this._reduceTimer.Interval = 20;
                                else if (thisRect.Y - e.Y > 50)
                                    this._reduceTimer.Interval = 100;
                                else if (thisRect.Y - e.Y > 0)
                                    this._reduceTimer.Interval = 500;
                            }
                            else if (e.Y >= thisRect.Y + thisRect.Height)
                            {
                                if (!this._addTimer.Enabled)
                                    this._addTimer.Enabled = true;
                                if (this._reduceTimer.Enabled)
                                    this._reduceTimer.Enabled = false;
                                // Same speed steps below the bottom edge, but the comparisons
                                // include the boundary: 100 or more pixels gives 20 ms, 50 or more
                                // gives 100 ms, and 0 or more gives 500 ms.
                                if (e.Y - (thisRect.Y + thisRect.Height) >= 100)
                                    this._addTimer.Interval = 20;
                                else if (e.Y - (thisRect.Y + thisRect.Height) >= 50)
                                    this._addTimer.Interval = 100;
                                else if (e.Y - (thisRect.Y + thisRect.Height) >= 0)
                                    this._addTimer.Interval = 500;
                            }
                            else
                            {
                                // Outside the popup only to the left or right, both timers stop.
                                if (this._addTimer.Enabled)
                                    this._addTimer.Enabled = false;
                                if (this._reduceTimer.Enabled)
                                    this._reduceTimer.Enabled = false;
                            }
                        }
                    }
                }
                if (MouseMove != null)
                    MouseMove(this, e);
            }
            /// <summary>
            /// Only forwards the release to the MouseUp subscriber. Which item was chosen is read
            /// through SelectYear and SelectMonth.
            /// </summary>
            protected virtual void OnMouseUp(MouseEventArgs e)
            {
                if (MouseUp != null)
                    MouseUp(this, e);
            }
            #endregion

            #region SetDisplayDateContent

            /// <summary>
            /// Rebuilds one header string per item rectangle from _firstYear/_firstMonth. The text
            /// is formatted by MonthData.GetHeaderStr using the header-format settings and the
            /// fiscal-year settings passed to the constructor.
            /// </summary>
            private void SetDisplayDateContent()
            {
                _itemStrings.Clear();

                for (int i = 0; i < _itemRectangles.Count; i++)
                {
                    int tempYear = 0, tempMonth = 0;
                    if (_isYear)
                    {
                        tempYear = _firstYear + i;
                        tempMonth = _firstMonth;
                    }
                    else
                    {
                        // Item months past December roll into the following year. For example, a
                        // first month of 12 with i = 1 gives year + 1 and month 1.
                        if (_firstMonth + i > 12)
                        {
                            tempYear = _firstYear + 1;
                            tempMonth = _firstMonth + i - 12;
                        }
                        else
                        {
                            tempYear = _firstYear;
                            tempMonth = _firstMonth + i;
                        }
                    }
                    this._itemStrings.Add(MonthView.MonthData.GetHeaderStr(_useHeaderFormat, _headerFormat, tempYear, tempMonth, _calendarYear, _firstFiscalMonth));
                }
            }

            #endregion

            #region Dispose
            /// <summary>
            /// Dispose
            /// </summary>
            public void Dispose()
            {
                // Unhooks the tick handlers before disposing, so a tick already queued cannot
                // reach a disposed popup. The null checks cover a popup built with a null parent.
                if (this._addTimer != null)
                {
                    this._addTimer.Tick -= new System.EventHandler(this.AddTimerTick);
                    this._addTimer.Dispose();
                }
                if (this._reduceTimer != null)
                {
                    this._reduceTimer.Tick -= new System.EventHandler(this.ReduceTimerTick);
                    this._reduceTimer.Dispose();
                }
            }
            #endregion

            

            #region Timer
            /// <summary>
            /// Shifts the list one step later, then computes the date of the last item. If that
            /// date would pass _maxYear/_maxMonth, the saved first date is restored and nothing is
            /// redrawn.
            /// </summary>
            private void AddTimerTick(object sender, EventArgs e)
            {
                int tempYear = _firstYear, tempMonth = _firstMonth;
                if (_isYear)
                    _firstYear++;
                else
                {
                    if (_firstMonth + 1 > 12)
                    {
                        _firstYear++;
                        _firstMonth = 1;
                    }
                    else
                        _firstMonth++;
                }

                int nextYear = 0, nextMonth = 0;
                if (_isYear)
                {
                    // The last item's date. For example, in month mode with the first month 11 and
                    // 3 items, 11 + 3 - 1 = 13 > 12 gives the next year with month 11 + 3 - 13 =
                    // 1.
                    nextYear = _firstYear + _itemRectangles.Count - 1;
                    nextMonth = _firstMonth;
                }
                else
                {
                    if (_firstMonth + _itemRectangles.Count - 1 > 12)
                    {
                        nextYear = _firstYear + 1;
                        nextMonth = _firstMonth + _itemRectangles.Count - 13;
                    }
                    else
                    {
                        nextYear = _firstYear;
                        nextMonth = _firstMonth + _itemRectangles.Count - 1;
                    }
                }
                // The bound is checked on the last item rather than the first, so the list never
                // scrolls past the maximum.
                if (nextYear > _maxYear || (nextYear == _maxYear && nextMonth > _maxMonth))
                {
                    _firstYear = tempYear;
                    _firstMonth = tempMonth;
                }
                else
                {
                    // Rebuilding the texts must happen before Refresh, because the repaint reads
                    // _itemStrings.
                    SetDisplayDateContent();
                    Refresh();
                }
            }
            /// <summary>
            /// Shifts the list one step earlier, wrapping January back to December of the previous
            /// year. If the first item would fall before _minYear/_minMonth, it is clamped to that
            /// minimum and not redrawn.
            /// </summary>
            private void ReduceTimerTick(object sender, EventArgs e)
            {
                if (_isYear)
                    _firstYear--;
                else
                {
                    if (_firstMonth - 1 < 1)
                    {
                        _firstYear--;
                        _firstMonth = 12;
                    }
                    else
                        _firstMonth--;
                }
                // Since && binds tighter than ||, this reads as year below the minimum, or same
                // year with the month below the minimum. In year mode _firstMonth never changes,
                // so only the year test matters there.
                if (_firstYear < _minYear || _firstYear == _minYear && _firstMonth < _minMonth)
                {
                    // Clamping rather than restoring means that, in year mode, the first month
                    // becomes _minMonth.
                    _firstYear = _minYear;
                    _firstMonth = _minMonth;
                }
                else
                {
                    SetDisplayDateContent();
                    Refresh();
                }
            }
            #endregion
            #endregion

            #region Tool

            #region Capture
            /// <summary>
            /// Capture
            /// </summary>
            public bool Capture
            {
                get
                {
                    return _capture;
                }
                set
                {
                    // Setting the same value again makes no Win32 call, so SetCapture and
                    // ReleaseCapture are not repeated.
                    if (value == _capture)
                        return;
                    _capture = value;

                    if (_capture)
                        CS.SetCapture(Handle);
                    else
                        CS.ReleaseCapture();

                }
            }
            #endregion


            #region SelectYear
            /// <summary>
            /// SelectYear
            /// </summary>
            public int SelectYear
            {
                // -1 when no item is under the pointer, including right after the pointer leaves
                // the items.
                get
                {
                    return _selectYear;
                }
            }


            #endregion
            #region SelectMonth
            /// <summary>
            /// SelectMonth
            /// </summary>
            public int SelectMonth
            {
                get
                {
                    return _selectMonth;
                }
            }
            #endregion

            #endregion
        }
        #endregion

        #endregion

        #region Data(static)

        #region MonthData
        /// <summary>
        /// MonthData
        /// </summary>
        [Serializable]
        internal partial class MonthData : BaseViewData
        {
            #region FiledAndProperty

            #region NoteStyles
            private CalendarNoteStyleCollection _noteStyles;
            #endregion
            #region Notes
            private CalendarNoteCollection _notes;
            #endregion
            #endregion

            #region Const

            /// <summary>
            /// Internal constant that other parts of MonthData can use when laying out the
            /// image-and-text area.
            /// </summary>
            internal const string ImageAndTextDisplayAreaString = "99";

            private const int NOTE_SPACE = 1;
            #endregion
        }
        #endregion

        #endregion

        #region 方法

        #region 拖动事件

        /// <summary>移动选取矩形函数</summary>
        /// <param name="e">事件参数</param>
        private void OnDragNoteMouseMove(MouseEventArgs e)
        {
            // Does nothing unless a mouse-down landed on a note. That flag is set elsewhere and
            // cleared in OnDragNoteMouseUp.
            if (_mouseDownOnNote)
            {
                Point p = this.PointViewToScreen(new Point(e.X, e.Y));

                // The drag starts only once the pointer's screen position differs from the
                // recorded start, so a plain click on a note does not begin a drag.
                if (p != _originalMousePos)
                {
                    if (!IsDragging)
                    {
                        // Both calls receive the pointer minus _windowOffset, which is where the
                        // drag window's top-left corner should sit.
                        this.BeginDragDrop(new Point(e.X - this._windowOffset.X, e.Y - this._windowOffset.Y));
                    }

                    // Checked again because BeginDragDrop returns without starting when no note
                    // data is set.
                    if (IsDragging)
                    {
                        this.ProcessDrag(new Point(e.X - this._windowOffset.X, e.Y - this._windowOffset.Y));
                    }
                }
            }
        }

        /// <summary>放开鼠标按钮时候，选取矩形移动结束</summary>
        /// <param name="e">异步参数</param>
        private void OnDragNoteMouseUp(MouseEventArgs e)
        {
            // With no parent there is no view to drop onto. The method returns early and leaves
            // _mouseDownOnNote unchanged.
            if (this.Parent == null)
            {
                return;
            }
            // The drop is ignored while the invalid-drop cursor is shown, that is, after
            // ProcessDrag found no valid target.
            if (IsDragging && Cursor != _invalidDraggingCursor)
            {
                CalendarView calendarView = this.Parent as CalendarView;
                MonthDayType type = MonthDayType.ValidDay;
                DateTimeEx now = DateTimeEx.Now;
                Point location = this.PointViewToControl(e.Location);
                bool flag;
                // Releasing over the today legend of the parent CalendarView with the left button
                // targets today's date.
                if ((calendarView != null) && calendarView.Data.ShowToday && calendarView.Data.TodayLegend.DisplayRectangle.Contains(e.Location))
                    flag = e.Button == MouseButtons.Left;
                else
                    flag = false;
                if (flag)
                {
                    now = DateTimeEx.Now;
                }
                else
                {
                    // Otherwise the target starts as the note's own date. It is replaced by the
                    // date under the pointer only when a MonthView child lies there, so dropping
                    // elsewhere leaves the target date equal to the original and nothing moves.
                    now = new DateTimeEx(_dragNoteData.Date);
                    MonthView monthView = this.Parent.GetChildAtPoint(location, true) as MonthView;
                    if (monthView != null)
                    {
                        // The point is converted from the parent control's coordinates into that
                        // month view's own coordinates before hit-testing the days.
                        location = monthView.PointControlToView(location);
                        int monthRow = monthView.PointInView(location, out now, out type);
                    }
                }
                // Moving the note means removing it under its old date and adding the same note
                // under the new date. Dropping on the same day changes nothing.
                if (now.BaseDate != _dragNoteData.Date)
                {
                    if (InnerCalendar != null)
                    {
                        InnerCalendar.Notes.Remove(_dragNoteData.Date, _dragNoteData.Note);
                        InnerCalendar.Notes.Add(now.BaseDate, _dragNoteData.Note);
                    }
                }
            }
            // Cleared in every case once the parent check passes, so the next move does not resume
            // the drag.
            this._mouseDownOnNote = false;
        }

        /// <summary>绘制拖动位图绘制窗体</summary>
        protected DragImageWindow DraggingWindow
        {
            // Created on first use and then reused for every later drag.
            get
            {
                if (_draggingWindow == null)
                {
                    this._draggingWindow = new DragImageWindow();
                }
                return _draggingWindow;
            }
        }

        /// <summary>开始拖动</summary>
        /// <param name="point">鼠标点击光标点</param>
        private void BeginDragDrop(Point point)
        {
            // Starting twice is ignored, and a drag without note data never starts.
            if (IsDragging || this._dragNoteData == null)
            {
                return;
            }
            
            // Set before the window is prepared, so a nested call sees the drag as already
            // running.
            this._isDragging = true;

            //设置透明度。
            this.DraggingWindow.AlphaBlend = this._alphaBlend;
            //设定窗体的大小。
            this.DraggingWindow.Bounds = new Rectangle(Point.Empty, this._dragNoteData.NoteRectangle.Size);
            //绘制拖动位图。
            this.DraggingWindow.Bitmap = CreateNoteDraggingBitmap(_dragNoteData);
            //移动窗体到拖动位置。
            Point p = this.PointViewToScreen(point);
            this.DraggingWindow.Location = new Point(p.X, p.Y);
            //显示窗体。
            this.DraggingWindow.Show();
            // Records where the drag started in screen coordinates, which OnDragNoteMouseMove
            // compares with later pointer positions.
            this._originalMousePos = this.PointViewToScreen(new Point(point.X, point.Y));
        }

        /// <summary>结束拖动</summary>
        /// <param name="p">取消</param>
        private void EndDragDrop(bool p)
        {
            // Ending when no drag is running does nothing, so calling this more than once is
            // harmless.
            if (!IsDragging)
            {
                return;
            }
            //隐藏窗体。
            if (DraggingWindow != null)
            {
                if (DraggingWindow.Visible)
                {
                    DraggingWindow.Hide();
                }
            }

            // Resets the flag, cursor, note data and cached valid cursor so the next drag starts
            // from a clean state. The invalid cursor stays cached.
            this._isDragging = false;
            Cursor = Cursors.Default;
            this._dragNoteData = null;
            this._validDraggingCursor = null;

            HideNoteToolTip();
        }

        /// <summary>鼠标移动</summary>
        /// <param name="point">鼠标位置</param>
        private void ProcessDrag(Point point)
        {
            // Pointer moves that arrive when no drag is running are ignored.
            if (!IsDragging)
            {
                return;
            }

            if (DraggingWindow != null)
            {
                //移动窗体。
                Point p = this.PointViewToScreen(point);
                this.DraggingWindow.Location = new Point(p.X, p.Y);
            }

            // The window offset is added back, so the target test uses the real pointer position
            // rather than the window's corner.
            point.Offset(this._windowOffset);
            if (!this.CanDragDrop(point))
            {
                //不能拖动的情况。
                this.ProcessInvalidDrag();
            }
            else
            {
                // Swaps the cursor back from the invalid-drop cursor once the pointer returns over
                // a valid day. Otherwise the current cursor is kept.
                if (this.Cursor == GetDragDropCursor(false))
                {
                    this.Cursor = GetDragDropCursor(true);
                }

                if (DraggingWindow != null)
                {
                    if (!DraggingWindow.Visible)
                    {
                        //显示窗体。
                        DraggingWindow.Show();
                    }
                }
            }
        }

        /// <summary>拖动时候是否可以作用</summary>
        /// <param name="point">鼠标移动位置</param>
        /// <returns>bool</returns>
        private bool CanDragDrop(Point point)
        {
            // Drops are only possible inside a CalendarView parent.
            CalendarView calendarView = this.Parent as CalendarView;
            if (this.Parent == null || calendarView == null)
            {
                return false;
            }
            // If no MonthView lies under the point, type stays ValidDay and the drag counts as
            // valid.
            MonthDayType type = MonthDayType.ValidDay;
            DateTimeEx now = DateTimeEx.Now;
            Point location = this.PointViewToControl(point);
            MonthView monthView = this.Parent.GetChildAtPoint(location, true) as MonthView;
            if (monthView != null)
            {
                point = monthView.PointControlToView(location);
                int monthRow = monthView.PointInView(point, out now, out type);
            }
            switch (type)
            {
                // Days of the neighbouring months shown in the grid accept a drop. Blank cells and
                // points outside the grid do not.
                case MonthDayType.PostTrail:
                case MonthDayType.PreTrail:
                case MonthDayType.ValidDay:
                    return true;

                case MonthDayType.PostBlank:
                case MonthDayType.PreBlank:
                case MonthDayType.OutSide:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Renders the dragged note on a white bitmap the size of the note. Returns null for null
        /// data or an empty size, and the caller owns the returned bitmap.
        /// </summary>
        protected virtual Bitmap CreateNoteDraggingBitmap(NoteData noteData)
        {
            if ((noteData == null) || (noteData.NoteRectangle.Size == Size.Empty))
                return null;

            Bitmap bitmap = new Bitmap(noteData.NoteRectangle.Width, noteData.NoteRectangle.Height);
            GrapeCity.Win.Drawing.Graphics32 graphics = GrapeCity.Win.Drawing.Graphics32.FromImage(bitmap);
            graphics.FillRectangle(Color.White, new Rectangle(Point.Empty, noteData.NoteRectangle.Size));

            Font32 font;
            Style style = this.Data.GetDayStyle(true, out font);
            Font32 font2 = this.Data.CreateNoteFont(font);

            // The note font goes onto _dragNoteData, not onto the noteData argument. It is
            // disposed below, once the note has been drawn.
            _dragNoteData.NoteFont32 = font2;
            _currentNoteBackColor = Color.Empty;
            _currentNoteForeColor = Color.Empty;
            // DrawDays runs with a null graphics only so that QueryDayItemStyle can record the
            // colors of the note's own day. The note is then drawn in those colors, which stay
            // Color.Empty if the day was never reported.
            _dateUnderPoint = _dragNoteData.Date;
            this.Data.DrawDays(null, style, font, new MonthView.MonthData.DrawDayItemCallback(this.QueryDayItemStyle));
            // Moves the note rectangle to the origin so the note is drawn at the bitmap's top-left
            // corner. This changes the rectangle stored on noteData itself.
            noteData.NoteRectangle = new Rectangle(Point.Empty, noteData.NoteRectangle.Size);
            this.Data.DrawNote(graphics, noteData, _currentNoteBackColor, this._currentNoteForeColor);

            if (font != null)
                font.Dispose();
            if (font2 != null)
                font2.Dispose();
            graphics.Dispose();

            return bitmap;
        }
        /// <summary>
        /// Callback run for each day that DrawDays processes. It keeps the back and fore colors
        /// only for the day equal to _dateUnderPoint.
        /// </summary>
        private void QueryDayItemStyle(DrawDayEventArgs drawDayEventArgs, int unitYear, int unitMonth, int unitDay)
        {
            if ((unitYear == _dateUnderPoint.Year) && (unitMonth == _dateUnderPoint.Month) && (unitDay == _dateUnderPoint.Day))
            {
                _currentNoteBackColor = drawDayEventArgs.BackColor;
                _currentNoteForeColor = drawDayEventArgs.ForeColor;
            }
        }
        /// <summary>
        /// Returns a cached cursor, creating it on first use. The valid cursor is Cursors.Default
        /// and the invalid one is Cursors.No. EndDragDrop clears the valid cursor, so it is created
        /// again on the next drag.
        /// </summary>
        protected virtual Cursor GetDragDropCursor(bool isValid)
        {
            if (isValid)
            {
                if (this._validDraggingCursor == null)
                {
                    this._validDraggingCursor = Cursors.Default;
                }
                return this._validDraggingCursor;
            }
            else
            {
                if (this._invalidDraggingCursor == null)
                {
                    this._invalidDraggingCursor = Cursors.No;
                }
                return this._invalidDraggingCursor;
            }
        }
        #endregion

        #region OutField
        /// <summary>
        /// Finds which part of a day cell lies under the point, along with the note there and the
        /// notes meant for the tooltip. It returns UnderPoint.Nothing with both outputs null when
        /// notes are hidden or no date matches the day index.
        /// </summary>
        private UnderPoint GetNoteDataFromPoint(Point location, out NoteData noteData, out IList<NoteData> notesInToolTip)
        {
            noteData = null;
            notesInToolTip = null;
            UnderPoint notewithimage = UnderPoint.Nothing;
            if (!this.Data.ShowNotes)
            {
                return notewithimage;
            }
            int dayUnitIndex = this.GetDayUnitIndex(location);
            MonthDayType postBlank;
            // The day index is turned into a date, and the cell rectangle for that date is then
            // used for the hit test inside MonthData.
            DateTimeEx date = this.Data.GetDate(dayUnitIndex, out postBlank);
            if (date != null)
            {
                Rectangle dayUnitRectangle = this.Data.GetDayUnitRectangle(date.BaseDate);
                notewithimage = this.Data.GetNoteDataFromPoint(dayUnitRectangle, date.BaseDate, location, out noteData, out notesInToolTip);
            }
            return notewithimage;
        }
        /// <summary>
        /// A narrower version of the method above. It returns the note only when the point is on a
        /// note, and sets the note's Date to the cell's date so that drag code can later remove it
        /// from that date.
        /// </summary>
        private NoteData GetNoteDataFromPoint(Point location)
        {
            IList<NoteData> list;
            NoteData data = null;
            UnderPoint point = UnderPoint.Nothing;
            if (!this.Data.ShowNotes)
            {
                return null;
            }
            int dayUnitIndex = this.GetDayUnitIndex(location);
            MonthDayType postBlank;
            DateTimeEx date = this.Data.GetDate(dayUnitIndex, out postBlank);
            if (date != null)
            {
                Rectangle dayUnitRectangle = this.Data.GetDayUnitRectangle(date.BaseDate);
                point = this.Data.GetNoteDataFromPoint(dayUnitRectangle, date.BaseDate, location, out data, out list);
            }
            if ((point == UnderPoint.Note) && (data != null))
            {
                data.Date = date.BaseDate;
                return data;
            }
            return null;
        }

        #region ShowTouchContextMenu
        /// <summary>
        /// 指定是否显示触摸环境下的上下文菜单
        /// </summary>
        public bool ShowTouchContextMenu
        {
            // Auto-implemented, so it is false until set.
            get;
            set;
        }
        #endregion

        #endregion

        #endregion
    }
    #endregion
}
