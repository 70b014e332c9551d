/*
 * Shows one calendar unit in year-month mode: a header row above a grid three items wide, whose
 * rows step three months apart. It maps points and keys to dates and builds a popup "navigate tip"
 * listing years around the focused one. When the unit sits inside a `Parent`, mouse selection,
 * scrolling, zooming, the shared `OperateRS` flag and the `MouseButton` state all go to that
 * parent, so several units act as one calendar. `GenerateNavTipInfo` sizes and places the tip and
 * chooses which years it shows. The nested `YearNavigateTip` and `YearNavigateRule` then draw,
 * scroll and select those years one per row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using Font = System.Drawing.Font;

namespace GrapeCity.Win.Views
{
    internal class YearView : CalendarUnitView
    {
        public YearView()
            : base(CalendarType.YearMonth)
        {
            // The transparent style lets whatever is behind the unit show through where it does
            // not paint.
            this.SetStyle(GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ControlStyles.Transparent, true);
        }

        /// <summary>
        /// Uses the current `Data` year format, so `Data` must already be set; `GenerateNavTipInfo`
        /// uses this to size one tip row.
        /// </summary>
        private Size GetPreferHeaderStringSize(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32)
        {
            return GetPreferHeaderStringSize(font32, Data.YearMonthFormat.YearFormat);
        }

        /// <summary>
        /// Builds the full header text for the given format in year-month mode and measures it as
        /// one line in the given GDI font.
        /// </summary>
        public static Size GetPreferHeaderStringSize(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32, string headerFormat)
        {
            string str = CalendarUnitData.HeaderStr.GetEntireText(headerFormat, CalendarType.YearMonth, false);
            return CalendarHelper.MeasureStringSingleLine(str, font32);
        }

        public override Color DefaultBackColor
        {
            get
            {
                return SystemColors.Window;
            }
        }

        /// <summary>
        /// A left press that is still held, inside the header title, while the tip is allowed, runs
        /// base handling and opens the year tip. It returns early, so the parent's delayed
        /// calendar-type change is not scheduled.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Uses the live screen cursor position rather than `e.Location`, converted into
                // view coordinates.
                Point pointInView = CalendarCoordinateConvert.PointScreenToView(this, System.Windows.Forms.Control.MousePosition);
                // Checks the live button state as well as the event's button, so the tip opens
                // only while the left button is still down.
                if (System.Windows.Forms.Control.MouseButtons == MouseButtons.Left)
                {
                    if (Header.TitleRectangle.Contains(pointInView))
                    {
                        if (CanShowNavigateTip)
                        {
                            base.OnMouseDown(e);
                            this.GenerateTipInfoAndShowNavigateTip();
                            return;
                        }
                    }
                }
            }
            base.OnMouseDown(e);
            // Any press that includes the left button asks the owning calendar's data to change
            // calendar type later, not right away.
            if ((e.Button & MouseButtons.Left) > 0)
            {
                if (Parent != null)
                    Parent.Data.DelayChangeCalendarType();
            }
        }

        /// <summary>
        /// Sends selection to the parent so a drag can run across all units of the calendar.
        /// </summary>
        protected override void OnMouseDownSelection(MouseEventArgs e)
        {
            if (Parent != null)
                Parent.OnMouseDownSelection(e);
            else
                base.OnMouseDownSelection(e);
        }

        /// <summary>
        /// The getter uses `as`, so it yields null when the base data is not a `YearData`.
        /// </summary>
        public YearDataCollection.YearData Data
        {
            set
            {
                base.Data = value;
            }
            get
            {
                return base.Data as YearDataCollection.YearData;
            }
        }

        /// <summary>
        /// With a parent, this flag is read from and written to the parent, so all units share one
        /// value.
        /// </summary>
        internal override bool OperateRS
        {
            get
            {
                if (Parent != null)
                    return Parent.OperateRS;
                return base.OperateRS;
            }
            set
            {
                if (Parent != null)
                    Parent.OperateRS = value;
                else
                    base.OperateRS = value;
            }
        }

        /// <summary>
        /// Returns a new `YearData` on each read; nothing here caches it.
        /// </summary>
        protected CalendarUnitData CreateDefaultData
        {
            get
            {
                return new YearDataCollection.YearData();
            }
        }

        /// <summary>
        /// A unit held in a collection offers the tip only when its header is shown and the owner's
        /// navigator style is Outlook; a standalone unit uses the base rule.
        /// </summary>
        protected internal override bool CanShowNavigateTip
        {
            get
            {
                if (Data.Owner == null)
                    return base.CanShowNavigateTip;
                return Data.ShowHeader && Data.Owner.ShowNavigator == CalendarNavigators.Outlook;
            }
        }

        /// <summary>
        /// Like `OperateRS`, the pressed-button state lives on the parent when there is one.
        /// </summary>
        protected internal override MouseButtons MouseButton
        {
            get
            {
                if (Parent == null)
                    return base.MouseButton;
                return Parent.MouseButton;
            }
            set
            {
                if (Parent != null)
                    Parent.MouseButton = value;
                else
                    base.MouseButton = value;
            }
        }

        public override int GetActualScrollRate()
        {
            // A scroll rate of zero is treated as one, so scrolling always moves at least one
            // step.
            if (Data.ScrollRate == 0)
                return 1;
            return Data.ScrollRate;
        }

        /// <summary>
        /// Converts a view point to a grid cell and then to an item index. Row 0 is the header and
        /// -1 means outside, so both give -1. Example: column 2, row 2 gives (2 - 1) * 3 + 2 = 5.
        /// </summary>
        public override int GetDateItemIndex(Point p)
        {
            Point pointRC = Data.InternalLines.PointToColumnRow(p);

            if (pointRC.Y == -1 || pointRC.Y == 0)
                return -1;

            return (pointRC.Y - 1) * 3 + pointRC.X;
        }

        /// <summary>
        /// Works out the date that a navigation key moves focus to, starting from `FocusedItem`. Up
        /// and Down move one grid row (three months). PageUp and PageDown move one year, or with
        /// Ctrl as many years as the parent shows calendars. Home and End return at once and skip
        /// the final clamp. Every other path ends clamped into `MinDate`..`MaxDate`. Example: focus
        /// 2020-05-15 with Up gives 2020-02-15.
        /// </summary>
        protected override DateTime GetKeyMoveTarget(KeyEventArgs e)
        {
            DateTime result = Data.FocusedItem;
            int value;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    try
                    {
                        // `AddMonths` throws when the result is before year 1; the catch sends
                        // focus to `MinDate` instead.
                        result = result.AddMonths(-3);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
                case Keys.Down:
                    try
                    {
                        result = result.AddMonths(3);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
                case Keys.End:
                case Keys.Home:
                    if (Parent != null)
                        result = Parent.GetHomeEndKeyMoveTarget(e);
                    else
                        result = base.GetKeyMoveTarget(e);
                    return result;
                case Keys.PageUp:
                    // Without Ctrl, PageUp goes back exactly one year; with Ctrl it goes back the
                    // whole block size from `GetCtrlPageUpDownKeyOffset`.
                    value = -1;
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                        value = -GetCtrlPageUpDownKeyOffset();

                    try
                    {
                        result = result.AddYears(value);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
                case Keys.PageDown:
                    value = 1;
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                        value = GetCtrlPageUpDownKeyOffset();
                    
                    try
                    {
                        result = result.AddYears(value);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
            }
            // The final clamp keeps focus inside the allowed range for every key that reaches it,
            // including keys not handled above, which keep `FocusedItem`.
            if (result > Data.MaxDate)
                result = Data.MaxDate;
            if (result < Data.MinDate)
                result = Data.MinDate;
            return result;
        }

        /// <summary>
        /// The Ctrl+PageUp/PageDown step is the number of calendars in the parent's grid. Example:
        /// 3 wide and 2 high gives 6 years. A standalone unit uses 1.
        /// </summary>
        protected override int GetCtrlPageUpDownKeyOffset()
        {
            if (Parent != null)
            {
                CalendarView parent = Parent as CalendarView;
                return parent.Data.CalendarDimensions.Width * parent.Data.CalendarDimensions.Height;
            }
            return 1;
        }

        protected override NavigateTip CreateNavigateTip(Size size, Font font, DateTime firstItem, bool beginFromYearZero, Rectangle[] itemRectangles)
        {
            // Passes the range and fiscal-year settings to the tip, so its rule can limit
            // scrolling and treat year zero as a fiscal case.
            return new YearNavigateTip(size, font, Data.MaxDate, Data.MinDate, firstItem, beginFromYearZero, Data.CalendarYear, Data.FirstFiscalMonth, itemRectangles, this);
        }

        /// <summary>
        /// Returns this unit's position in its owner collection. `GenerateNavTipInfo` adds that
        /// many years to `MinDate`, so later units start their tip range later. Example: the third
        /// unit returns 2, so MinDate + 2 years. It returns 0 when there is no match.
        /// </summary>
        protected override int AdjustTipMinDate()
        {
            if (Data.Owner == null)
                return base.AdjustTipMinDate();

            int idx = 0;
            for (int i = 0; i < Data.Owner.Count; ++i)
            {
                if (Data.Owner[i] == this.Data)
                {
                    idx = i;
                    return idx;
                }
            }
            return 0;
        }

        /// <summary>
        /// Counts the fiscal years between `MinDate` and `MaxDate`, adds one, and subtracts the
        /// number of units in the owner. Months before the first fiscal month belong to the
        /// previous fiscal year, and a January start is treated as April. Example (calendar year):
        /// 2000-01 to 2010-12 gives 11 years, plus 1 is 12, and 3 units leave 9.
        /// </summary>
        protected override int GetNaviTipDisplayCount()
        {
            if (Data.Owner != null)
            {
                int Max_year = Data.MaxDate.Year;
                int Max_month = Data.MaxDate.Month;
                int Min_year = Data.MinDate.Year;
                int Min_month = Data.MinDate.Month;
                int FirstFiscalMonth = 1;

                if (Data.CalendarYear == CalendarYear.Fiscal)
                    FirstFiscalMonth = (int)(Data.FirstFiscalMonth == Months.January ? Months.April : Data.FirstFiscalMonth);

                if (Max_month < FirstFiscalMonth)
                    Max_year -= 1;
                if (Min_month < FirstFiscalMonth)
                    Min_year -= 1;

                return Max_year - Min_year + 1 + 1 - Data.Owner.Count;
            }
            return base.GetNaviTipDisplayCount();
        }

        protected override NavigateTipInfo GenerateNavTipInfo()
        {
            // Returns an empty tip when the year is out of range or the parent is not redrawing;
            // this path needs `Parent` to be non-null.
            if (Data.YearOutOfRange || !Parent.Redraw)
                return new NavigateTipInfo(Rectangle.Empty, new Rectangle[] { }, Data.Font, Data.MinDate, false);

            if (Data.YearMonthFormat.YearFormat == string.Empty)
            {
                return base.GenerateNavTipInfo();
            }

            // With one year or less to offer, the base tip is used instead.
            int numberOfYears = GetNaviTipDisplayCount();
            if (numberOfYears <= 1)
            {
                return base.GenerateNavTipInfo();
            }

            // normal year wised here, the foucused year
            int yearAtFocused = Data.IsInYearZero ? 0: Data.Value.Year;
            
            // Starts with a window of up to 13 years, six on each side of the focused year, before
            // clamping.
            int yearMin = yearAtFocused - 6;
            int yearMax = yearAtFocused + 6;
            
            // normal year wised here. the displayed firstyear in view. we need the minDate.
            DateTime minDate = Data.MinDate.AddYears(AdjustTipMinDate());
            int Min_year    = minDate.Year;
            int Min_month   = minDate.Month;
            int FirstFiscalMonth = 1;

            if (Data.CalendarYear == CalendarYear.Fiscal)
                FirstFiscalMonth = (int)(Data.FirstFiscalMonth == Months.January ? Months.April : Data.FirstFiscalMonth);

            // As in `GetNaviTipDisplayCount`, a start month before the fiscal start moves the
            // first fiscal year back by one.
            if (Min_month < FirstFiscalMonth)
                Min_year -= 1;

            int Max_year    = Min_year + numberOfYears - 1;

            if (yearMin < Min_year)
                yearMin = Min_year;

            if (yearMax > Max_year)
                yearMax = Max_year;

            // `adjustUp` is the number of years that can appear above the focused year, and
            // `adjustDown` the number below.
            int adjustUp = yearAtFocused - yearMin;
            int adjustDown = yearMax - yearAtFocused;

            int positionNum;
            int negativeNum;

            // The tip shows at most seven rows: the focused year plus `positionNum` above and
            // `negativeNum` below. Near a bound, that side keeps what it has and the other side
            // takes the rest of the six. Example: focus 2015 in 2000–2030 gives 3 and 3, so
            // 2012–2018. Focus 2001 gives 1 and 5, so 2000–2006.
            if (adjustUp + adjustDown + 1 <= 7)
            {
                positionNum = adjustUp;
                negativeNum = adjustDown;
            }
            else
            {
                if (adjustUp < 3)
                {
                    positionNum = adjustUp;
                    negativeNum = 6 - positionNum;
                }
                else if (adjustDown < 3)
                {
                    negativeNum = adjustDown;
                    positionNum = 6 - negativeNum;
                }
                else
                {
                    negativeNum = 3;
                    positionNum = 6 - negativeNum;
                }
            }
            GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font font32;
            // The tip uses a plain font with the header's family and size. The GDI font is created
            // only to measure one row and is disposed right after.
            Font commonFont = Data.GetHeaderStyle(false, out font32).Font;
            Font tipFont = new Font(commonFont.FontFamily, commonFont.Size);
            FontBuilder fb = new FontBuilder(tipFont);
            font32 = fb.Create();
            Size prefer = this.GetPreferHeaderStringSize(font32);
            // Each row is as wide as the widest header text, plus a DPI-scaled 20 and the margins
            // on both sides.
            Size itemSize = new Size(prefer.Width + DpiHelper.ScaleX(20) + 2 * UNIT_MARGIN,
                (prefer.Height + 2 * UNIT_MARGIN));
            font32.Dispose();

            Rectangle titleRectangle = Header.TitleRectangle;
            // The rows are stacked, with one pixel of border on every side.
            Size size = new Size(itemSize.Width + 2, itemSize.Height * (positionNum + 1 + negativeNum) + 2);
            // Centres the tip under the header title on screen. It also places the focused year's
            // row centred on the cursor: top = mouse Y − half a row − `positionNum` rows − 1
            // border pixel.
            Point p = new Point(
                CalendarCoordinateConvert.PointViewToScreen(this, new Point(titleRectangle.X + titleRectangle.Width / 2 - size.Width / 2, 0)).X,
                System.Windows.Forms.Control.MousePosition.Y - (itemSize.Height / 2 + positionNum * itemSize.Height) - 1);
            int originalY = p.Y;
            // If `AdjustTipLocation` moved the tip to fit the screen, the row counts are worked
            // out again around the cursor.
            p = AdjustTipLocation(p, size);

            int count;
            if (originalY != p.Y)
            {
                // The tip was pushed down, so the top edge limits it: count how many rows fit
                // above the cursor. Example: row height 20 and mouse Y 45 give 34 ≥ 0, then 14 ≥
                // 0, then −6, so count is 2 and one row fits above.
                if (originalY < p.Y)
                {
                    count = 0;
                    while (System.Windows.Forms.Control.MousePosition.Y - itemSize.Height / 2 - count * itemSize.Height - 1 >= 0)
                        count++;

                    positionNum = count == 0 ? 0 : count - 1;
                    if (positionNum > adjustUp)
                        positionNum = adjustUp;
                    negativeNum = 6 - positionNum;
                    if (negativeNum > adjustDown)
                        negativeNum = adjustDown;
                }
                else
                {
                    count = 0;
                    // The tip was pushed up, so the bottom of the primary screen limits the rows
                    // below the cursor. The rows above then take what is left of the six, within
                    // `adjustUp`.
                    while (System.Windows.Forms.Control.MousePosition.Y + itemSize.Height / 2 + count * itemSize.Height + 1 <= Screen.PrimaryScreen.Bounds.Height)
                        count++;

                    negativeNum = count == 0 ? 0 : count - 1;
                    if (negativeNum > adjustDown)
                        negativeNum = adjustDown;
                    positionNum = 6 - negativeNum;
                    if (positionNum > adjustUp)
                        positionNum = adjustUp;
                }
                // Rebuilds the size and vertical position from the new counts and keeps the
                // adjusted X.
                size = new Size(itemSize.Width + 2, itemSize.Height * (positionNum + 1 + negativeNum) + 2);
                p = new Point(p.X, System.Windows.Forms.Control.MousePosition.Y - (itemSize.Height / 2 + positionNum * itemSize.Height) - 1);
            }

            Rectangle[] truelyItemRectangles = new Rectangle[positionNum + 1 + negativeNum];
            for (int i = 0; i < truelyItemRectangles.Length; i++)
            {

                // Row rectangles are relative to the tip and sit inside its 1-pixel border.
                truelyItemRectangles[i] = new Rectangle(1, 1 + i * itemSize.Height, itemSize.Width, itemSize.Height);
            }

            int firstItemYear = yearAtFocused - positionNum;
            // Year 0 cannot be a `DateTime`, so `DateTime.MinValue` stands in for it and the last
            // argument marks that the list begins at year zero.
            DateTime firstDate = firstItemYear == 0 ? DateTime.MinValue : new DateTime(firstItemYear, 1, 1);
            return new NavigateTipInfo(new Rectangle(p, size), truelyItemRectangles, tipFont, firstDate, firstItemYear == 0);
        }

        /// <summary>
        /// Releasing the mouse outside the parent's client area cancels the current selection
        /// instead of completing it.
        /// </summary>
        protected override void OnMouseUpSelection(MouseEventArgs e)
        {
            if (this.Parent != null)
            {
                Point pointInView = CalendarCoordinateConvert.PointScreenToView(this.Parent, System.Windows.Forms.Control.MousePosition);
                if (!this.Parent.ClientRectangle.Contains(pointInView))
                {
                    Data.Selector.CancelSelecting();
                }
                else
                    base.OnMouseUpSelection(e);
            }
            else
                base.OnMouseUpSelection(e);
        }

        protected override void OnZoom(CalendarType calendarType)
        {
            // With no parent, zooming does nothing here.
            if (Parent != null)
                Parent.Zoom(calendarType);
        }

        protected override void OnMouseMoveSelection(MouseEventArgs e)
        {
            if (Parent != null)
                Parent.OnMouseMoveSelection(e);
            else
                base.OnMouseMoveSelection(e);
        }

        protected internal override void Scroll(int scrollCount, ScrollLevel scrollLevel, bool autoUpdateFocusedItem)
        {
            // The extra `false` argument is passed to the parent's four-argument overload.
            if (Parent != null)
                Parent.Scroll(scrollCount, scrollLevel, autoUpdateFocusedItem, false);
            else
                base.Scroll(scrollCount, scrollLevel, autoUpdateFocusedItem);
        }

        protected virtual void MoveFocus(bool forward)
        {
            // Moves focus only when the container is a Windows Forms control.
            if (Container is System.Windows.Forms.Control)
                GrapeCity.Framework.Spread.InputMan.CellType.ControlHelper.MoveFocus(Container as System.Windows.Forms.Control, forward);
        }

        /// <summary>
        /// A tip that builds a `YearNavigateRule`, so it lists one year per row using the owning
        /// view's year format.
        /// </summary>
        internal class YearNavigateTip : NavigateTip
        {
            public YearNavigateTip(Size size, Font font, DateTime maxDate, DateTime minDate,
                DateTime firstItem, bool beginFromYearZero, CalendarYear calendarYear,
                Months firstFiscalMonth, Rectangle[] itemRectangle, CalendarUnitView parent)
                : base(size, font, maxDate, minDate, firstItem, beginFromYearZero, calendarYear, firstFiscalMonth, itemRectangle, parent)
            {

            }

            public bool SelectYearZero
            {
                get
                {
                    // Index 0 while the list begins at year zero means the year-zero row is
                    // selected.
                    int has = NavigeteRule.GetSelectedIndex();

                    if(has == 0 && NavigeteRule.BeginFromYearZero)
                        return true;

                    return false;
                }
            }

            protected override NavigateRule CreateNavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth)
            {
                YearView parent = this.Parent as YearView;
                // Passes an empty format when the tip's parent is not a `YearView`.
                return new YearNavigateRule(
                    minDate, maxDate, firstItem, beginFromYearZero, displayCount, calendarYear, firstFiscalMonth,
                    parent == null ? string.Empty : parent.Data.YearMonthFormat.YearFormat);
            }

            internal class YearNavigateRule : NavigateRule
            {
                /// <summary>
                /// `_selectedIndex` holds -1 while nothing is selected.
                /// </summary>
                string _yearForamt = string.Empty;
                int _selectedIndex = -1;

                public YearNavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth, string yearFormat)
                    : base(minDate, maxDate, firstItem, beginFromYearZero, displayCount, calendarYear, firstFiscalMonth)
                {
                    _yearForamt = yearFormat;
                }

                protected override string GetItemString(DateTime item)
                {
                    // With no year format, each row's text is empty.
                    if (_yearForamt == string.Empty)
                    {
                        return string.Empty;
                    }
                    // Formats December 31 of the item's year with the header format in year-month
                    // mode.
                    return CalendarUnitData.HeaderStr.GetText(
                            new DateTime(item.Year, 12, 31), _yearForamt,
                            CalendarType.YearMonth, false
                    );
                }

                protected override DateTime NextItem(DateTime item)
                {
                    return item.AddYears(1);
                }

                public override void ClearSelection()
                {
                    // Resets the local index first, so `GetSelectedIndex` reports no selection as
                    // well.
                    this._selectedIndex = -1;
                    base.ClearSelection();
                }

                public override int GetSelectedIndex()
                {
                    return this._selectedIndex;
                }

                /// <summary>
                /// Moves the first visible year by `offset` rows and returns whether anything
                /// changed. Scrolling stops when the first row reaches `MinDate.Year`, or
                /// `MaxDate.Year - DisplayCount + 1` so the last row stays in range. Example:
                /// `MaxDate` 2030 and 7 rows allow 2024 at most, so 2022 scrolled by +5 becomes
                /// 2024.
                /// </summary>
                protected override bool ScrollItem(int offset)
                {
                    if (offset == 0)
                        return false;

                    int frt = FirstItem.Year;

                    // For fiscal years that do not start in January, a year-zero row sits before
                    // year 1. Leaving it uses up one forward step, and scrolling back to year 0 or
                    // earlier jumps onto it.
                    if (CalendarYear == CalendarYear.Fiscal && FirstFiscalMonth != Months.January)
                    {
                        if (offset > 0 && BeginFromYearZero)
                        {
                            --offset;
                            BeginFromYearZero = false;

                            if (offset == 0)
                                return true;
                        }
                        else if (!BeginFromYearZero && offset < 0 && frt + offset <= 0)
                        {
                            FirstItem = DateTime.MinValue;
                            BeginFromYearZero = true;
                            return true;
                        }
                    }

                    if (frt == MaxDate.Year - DisplayCount + 1 && offset > 0 ||
                       frt == MinDate.Year && offset < 0)
                    {
                        return false;
                    }

                    frt += offset;

                    if (frt > MaxDate.Year - DisplayCount + 1)
                    {
                        FirstItem = new DateTime(MaxDate.Year - DisplayCount + 1, 1, 1);
                        return true;
                    }
                    else if (frt < MinDate.Year)
                    {
                        FirstItem = MinDate;
                        return true;
                    }

                    FirstItem = new DateTime(frt, 1, 1);
                    return true;
                }

                /// <summary>
                /// Records the index, then maps it to a date: the first item's year plus the index,
                /// counting from 0 when the list begins at year zero. Example: first item 2012 and
                /// index 3 give 2015-01-01. Year 0 and years outside 1–9999 set no `SelectedItem`,
                /// yet the index is still stored and true is returned, so `SelectYearZero` can
                /// report it.
                /// </summary>
                protected override bool Select(int index)
                {
                    if (this._selectedIndex != index)
                    {
                        this._selectedIndex = index;
                        int beginIndex = BeginFromYearZero ? 0 : FirstItem.Year;

                        if (beginIndex + index > 0 && beginIndex + index < 10000)
                        {
                            DateTime item = new DateTime(beginIndex + index, 1, 1);
                            SelectedItem = item;
                        }

                        return true;
                    }
                    return false;
                }
            }
        }
    }
}
