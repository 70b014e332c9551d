/*
 * Turns the year view into a working control: a three-column grid of months backed by YearData. It
 * supplies keyboard moves, the mouse-wheel rate, hit testing and scrolling. Fiscal year zero gets
 * special handling, with Scroll and ShouldScrollValue cooperating through YearData's year-zero
 * change flag. It also builds the year navigation tip, a popup of up to seven years centred on the
 * mouse pointer. The nested YearNavigateTip and YearNavigateRule classes format, scroll and select
 * those years with the same year-zero handling.
 */
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.Operation;
using GrapeCity.Win.Common;
using GrapeCity.Win.Drawing;
using System;
using System.Drawing;
using System.Windows.Forms;
using GCCalendar = GrapeCity.Win.Calendar.GcCalendar;

namespace GrapeCity.Win.Views
{
    /// <summary>
    ///   <background flag:for="winforms" flag2="yearMonth">
    /// 		为年月日历控件（<see cref="GrapeCity.Win.Calendar.GcCalendar" />）提供月显示界面。 
    /// 	</background>
    /// </summary>
    /// <remarks>
    /// 	<note type="inheritinfo">若要为日历控件设计周、月或全年的显示界面，需要继承此类。</note>
    /// </remarks>
    /// <seealso cref="DayView" />
    /// <seealso cref="MonthView" />
    /// <seealso cref="YearMonthCalendar" />
    internal partial class YearView : CalendarUnitView
    {
        /// <summary>
        /// Row width of the month grid. Up and Down move by three months, and Home and End go to
        /// the ends of the current row.
        /// </summary>
        private const int QUARTER = 3;
        /// <summary>
        /// Maximum rows in the navigation tip: the current year plus at most three above and three
        /// below.
        /// </summary>
        private const int MAX_DISPLAY_YEAR_COUNT = 7;
        /// <summary>
        /// Extra width added to the measured year text for each tip row.
        /// </summary>
        private const int BUTTON_WIDTH = 20;
        /// <summary>
        /// Padding added to both the width and the height of each tip row.
        /// </summary>
        private const int HEADER_PADDING = 6;
        /// <summary>
        /// Border thickness around the tip window, counted on each side.
        /// </summary>
        private const int WINDOW_BORDER_WIDTH = 1;

        #region 初始化
        /// <summary>
        ///   使用基本的<see cref="YearData"/>数据模型，初始化<see cref="YearView" />类的新实例（链接的日历控件类型为<see cref="CalendarType" />.<see cref="CalendarType.YearMonth" />）。
        /// </summary>
        public YearView()
            : base(CalendarType.YearMonth)
        {
        }
        #endregion

        #region 公共方法
        /// <summary>
        ///   <para>设置视图处理或拖放的数据模型。(重写<see cref="BaseView.CreateDefaultData" />。)</para>
        ///   <para>用于构造函数。定义<see cref="YearView">年月视图</see>类的数据模型。</para>
        /// </summary>
        /// <returns>
        ///   用于构造函数。返回<see cref="YearView.YearData">YearView.YearData，定义<see cref="YearView">年月视图</see>类的数据模型。</see>
        /// </returns>
        /// <include file='DayView.xml.mskz' path='docs/block[@name="YearView_CreateDefaultData"]/*'/>
        protected override BaseData CreateDefaultData
        {
            // Returns a new YearData on every read.
            get { return new YearData(); }
        }

        /// <summary>
        /// 获取YearView绑定的<see cref="YearData"/>。
        /// </summary>
        /// <remarks>
        /// 该属性用于开发视图。
        /// </remarks>
        /// <include file='DayView.xml.mskz' path='docs/block[@name="BaseView_Data"]/*' />
        public new YearData Data
        {
            // The cast assumes the view's data is a YearData, as CreateDefaultData and DataType
            // provide.
            get { return (YearData)base.Data; }
            set { base.Data = value; }
        }

        protected override Type DataType => typeof(YearData);
        /// <summary>
        /// <para>根据鼠标滚轮滚动所指示的方向及<see cref="GrapeCity.Win.Calendar.GcCalendar"/>控件的滚动速度（<see cref="CalendarUnitView.ScrollRate"/>）返回实际的滚动速度。</para>
        /// <para>该方法用于鼠标滚轮滚动操作中。</para>
        /// <para>该方法重写GetMouseWheelOffset方法。更改实际滚动速度计算方式。</para>
        /// </summary>
        /// <remarks>
        /// 如果按住CTRL键，实际滚动速度为10。
        /// </remarks>
        /// <returns>
        /// 根据鼠标滚轮滚动所指示的方向及控件的滚动速度返回实际的滚动速度。
        /// </returns>
        /// <seealso cref="BaseView.OnMouseWheel(MouseEventArgs)"/>
        /// <seealso cref="BaseView.GetActualScrollRate()"/>
        /// <seealso cref="GcCalendar.ScrollRate"/>
        protected override int GetMouseWheelOffset()
        {
            // Holding Ctrl scrolls 10 per wheel step, whatever ScrollRate says.
            if ((Control.ModifierKeys & Keys.Control) != 0)
            {
                return 10;
            }
            else
            {
                return base.GetMouseWheelOffset();
            }
        }

        protected override DateTime GetKeyMoveTarget(KeyEventArgs e)
        {
            // Starts from the focused month. Keys without a case leave it unchanged, and the
            // result is clamped to MinDate and MaxDate at the end.
            DateTime result = Data.FocusedItem;
            switch (e.KeyCode)
            {
                case Keys.Up:
                    try
                    {
                        // Moves one grid row up (three months). A result before year 1 throws, and
                        // the catch falls back to MinDate.
                        result = result.AddMonths(-QUARTER);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
                case Keys.Down:
                    try
                    {
                        // One grid row down. Past year 9999 the catch falls back to MaxDate.
                        result = result.AddMonths(QUARTER);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MaxDate;
                    }
                    break;
                case Keys.Home:
                    DateTime? targetHome = null;
                    // Ctrl+Home goes to the first cell. Plain Home goes to the first cell of the
                    // focused row: index 7 is in row 2, which starts at cell 6. An index of -1
                    // gives -1 / 3 = 0 in C#, so row 0. A null cell value (year zero) falls back
                    // to MinDate.
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        targetHome = Data.GetItemValue(0);
                    }
                    else
                    {
                        int itemIndex = Data.GetItemIndex(result);
                        int quarter = itemIndex / QUARTER;
                        targetHome = Data.GetItemValue(quarter * QUARTER);
                    }
                    if (targetHome.HasValue) result = targetHome.Value;
                    else result = Data.MinDate;
                    break;
                case Keys.End:
                    DateTime? targetEnd = null;
                    // Ctrl+End goes to cell 11. Plain End goes to the last cell of the focused
                    // row, for example index 7 to cell 8. A null value (past 9999) falls back to
                    // MaxDate.
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        targetEnd = Data.GetItemValue(11);
                    }
                    else
                    {
                        int itemIndex = Data.GetItemIndex(result);
                        int quarter = itemIndex / QUARTER;
                        targetEnd = Data.GetItemValue(quarter * QUARTER + QUARTER - 1);
                    }
                    if (targetEnd.HasValue) result = targetEnd.Value;
                    else result = Data.MaxDate;
                    break;
                case Keys.PageUp:
                    // PageUp moves back one year, or back GetCtrlPageUpDownKeyOffset years with
                    // Ctrl. An overflow falls back to MinDate.
                    int pageUpOffset = -1;
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                    {
                        pageUpOffset = -GetCtrlPageUpDownKeyOffset();
                    }
                    try
                    {
                        result = result.AddYears(pageUpOffset);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MinDate;
                    }
                    break;
                case Keys.PageDown:
                    // PageDown mirrors PageUp and falls back to MaxDate on overflow.
                    int pageDownOffset = 1;
                    if ((e.Modifiers & Keys.Control) == Keys.Control)
                        pageDownOffset = GetCtrlPageUpDownKeyOffset();
                    try
                    {
                        result = result.AddYears(pageDownOffset);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        result = Data.MaxDate;
                    }
                    break;
            }
            // Final clamp. Every key result stays inside the data's date range.
            if (result > Data.MaxDate) result = Data.MaxDate;
            if (result < Data.MinDate) result = Data.MinDate;

            return result;
        }

        /// <summary>
        /// <para>返回Ctrl + PageUp或Ctrl + PageDown按键每次翻页的年数。</para>
        /// </summary>
        /// <returns>Ctrl + PageUp或Ctrl + PageDown按键每次翻页的年数</returns>
        protected virtual int GetCtrlPageUpDownKeyOffset()
        {
            // One year per Ctrl+PageUp or Ctrl+PageDown. Subclasses can widen this.
            return 1;
        }

        /// <summary>
        /// <para>使用指定的参数，创建一个<see cref="YearNavigateTip" />对象。该对象用于控制导航提示以及相关数据。</para>
        /// <para>该方法为虚方法，可在继承的子类中重写。</para>
        /// </summary>
        /// <param name="size">导航提示的大小。</param>
        /// <param name="font">导航提示中文字显示所采用的字体。</param>
        /// <param name="firstItem">导航提示中第一个被显示的日期项。</param>
        /// <param name="beginFromYearZero">导航提示是否从0000年开始显示。</param>
        /// <param name="itemRectangles">导航提示中的日期项所占用的区域。</param>
        /// <returns>控制导航提示及相关数据的<c>CalendarUnitView.NavigateTip</c>对象。该对象已被初始化。</returns>
        protected override CalendarUnitView.NavigateTip CreateNavigateTip(Size size, Font font, DateTime firstItem, bool beginFromYearZero, Rectangle[] itemRectangles)
        {
            // The tip receives the range, the calendar-year mode and the fiscal start, so its rule
            // can apply the same year-zero logic as the view.
            return new YearNavigateTip(size, font, Data.MaxDate, Data.MinDate, firstItem, beginFromYearZero, Data.CalendarYear, Data.FirstFiscalMonth, itemRectangles, this);
        }

        protected override bool CheckNavigateTipSelectedItemChanged(DateTime? confirmedDate)
        {
            if (confirmedDate.HasValue)
            {
                // Year zero and year 1 can carry the same date, so the year-zero choice is
                // compared as well as the date.
                if (confirmedDate.Value != Data.Value
                    || Data.IsInYearZero != ((YearNavigateTip)NavTip).SelectYearZero)
                {
                    return true;
                }
            }
            return false;
        }

        protected override int GetScrollOffsetForNavTip(DateTime currentValue, DateTime newValue, ScrollLevel scrollLevel)
        {
            // Year zero counts as year 0. Going from year zero to 2020 therefore gives an offset
            // of 2020.
            int currentYear = Data.IsInYearZero ? 0 : currentValue.Year;
            int newYear = NavTip != null && (NavTip as YearNavigateTip).SelectYearZero ? 0 : newValue.Year;
            return newYear - currentYear;
        }

        protected override void Scroll(int scrollCount, ScrollLevel scrollLevel, bool autoUpdateFocusedItem)
        {
            // Only fiscal calendars that do not start in January have a year-zero page, and only
            // year-level scrolling is affected.
            if (Data.CalendarYear == CalendarYear.Fiscal
                && Data.FirstFiscalMonth != Months.January
                && scrollLevel == ScrollLevel.Year)
            {
                // Leaving year zero forward uses up one step without changing Value, which already
                // holds year 1. The change flag makes ShouldScrollValue allow the redraw, and
                // focus moves one year on. Any remaining count, for example 2 out of a request of
                // 3, goes to the base Scroll.
                if (Data.IsInYearZero && scrollCount > 0)
                {
                    // 财年视图中第一项为0000年，如果直接跳到1年则滚动了两年（滚到第二项）。
                    // 故1年不滚动，显示0000年，以后逐年向后滚动。
                    scrollCount--;
                    Data.IsInYearZero = false;
                    bool scrollable = ShouldScrollValue(Data.Value, scrollLevel);
                    if (scrollable)
                    {
                        OnScrolled(EventArgs.Empty);
                        if (autoUpdateFocusedItem)
                        {
                            DateTime newFocusedItem = Data.FocusedItem;
                            newFocusedItem = newFocusedItem.AddYears(1);
                            Data.Selector.InternalFocusedItem = newFocusedItem;
                        }
                        Draw(ClientRectangle);
                    }
                }
                else if (!Data.IsInYearZero
                    && scrollCount < 0
                    && Data.Value.Year + scrollCount <= 0)
                {
                    // 财年视图中第一项为0000年。0000年在最后，需要向后滚动到0000年。
                    Data.Value = DateTime.MinValue;
                    Data.IsInYearZero = true;
                }
            }
            base.Scroll(scrollCount, scrollLevel, autoUpdateFocusedItem);
        }

        protected override bool ShouldScrollValue(DateTime newValue, ScrollLevel scrollLevel)
        {
            // A year-zero transition can leave Value unchanged, so one scroll is allowed after the
            // flag changes. The flag is reset so only that one call is forced.
            if (Data.IsInYearZeroPropertyChanged)
            {
                Data.IsInYearZeroPropertyChanged = false;
                return true;
            }
            return base.ShouldScrollValue(newValue, scrollLevel);
        }
        #endregion

        #region 导航提示相关
        /// <summary>
        /// 覆盖导航提示显示的项数计算方式
        /// </summary>
        /// <returns>导航提示显示的项数</returns>
        protected virtual int GetNaviTipDisplayCount()
        {
            // One row per year in the data range; for example, 2000 to 2020 gives 21.
            return Data.MaxDate.Year - Data.MinDate.Year + 1;
        }

        protected virtual int AdjustTipMinDate()
        {
            // Years added to MinDate before the tip's first year is worked out. This class adds
            // none.
            return 0;
        }

        protected override NavigateTipInfo GenerateNavTipInfo()
        {
            // Without a year format, or with a range of one year or less, the base tip is used.
            if (Data.YearMonthFormat.YearFormat == string.Empty)
            {
                return base.GenerateNavTipInfo();
            }

            int navitipDisplayCount = GetNaviTipDisplayCount();
            if (navitipDisplayCount <= 1)
            {
                return base.GenerateNavTipInfo();
            }

            // Candidate rows span six years either side of the current year (0 in year zero). The
            // span is then clipped to the first and last years allowed.
            int currentYear = Data.IsInYearZero ? 0 : Data.Value.Year;

            int beginYear = currentYear - 6;
            int endYear = currentYear + 6;

            DateTime minDate = Data.MinDate.AddYears(AdjustTipMinDate());
            int firstYear = minDate.Year;
            int firstMonth = minDate.Month;
            int firstFiscalMonth = (int)(Data.CalendarYear == CalendarYear.Fiscal ? ((Data.FirstFiscalMonth == Months.Default) ? Months.April : Data.FirstFiscalMonth) : Months.January);

            // firstYear is the fiscal year that holds MinDate. A MinDate month before the fiscal
            // start belongs to the previous year, so an April start with MinDate 2000-02 gives
            // 1999.
            if (firstMonth < firstFiscalMonth)
            {
                firstYear--;
            }

            int lastYear = firstYear + navitipDisplayCount - 1;

            if (beginYear < firstYear)
            {
                beginYear = firstYear;
            }
            if (endYear > lastYear)
            {
                endYear = lastYear;
            }

            int yearNumBeforeCurrent = (currentYear - beginYear);
            int yearNumAfterCurrent = (endYear - currentYear);
            int actualTopNum, actualBotNum;
            // Caps the list at seven rows. If fewer than three years lie on one side, the other
            // side fills the rest. Example: current 2020 with ample range gives 3 above and 3
            // below. Current 1901 with a first year of 1900 gives 1 above and 5 below.
            if (yearNumBeforeCurrent + yearNumAfterCurrent + 1 <= MAX_DISPLAY_YEAR_COUNT)
            {
                actualTopNum = yearNumBeforeCurrent;
                actualBotNum = yearNumAfterCurrent;
            }
            else
            {
                if (yearNumBeforeCurrent < MAX_DISPLAY_YEAR_COUNT / 2)
                {
                    actualTopNum = yearNumBeforeCurrent;
                    actualBotNum = (MAX_DISPLAY_YEAR_COUNT - 1) - actualTopNum;
                }
                else if (yearNumAfterCurrent < MAX_DISPLAY_YEAR_COUNT / 2)
                {
                    actualBotNum = yearNumAfterCurrent;
                    actualTopNum = (MAX_DISPLAY_YEAR_COUNT - 1) - actualBotNum;
                }
                else
                {
                    actualBotNum = actualTopNum = MAX_DISPLAY_YEAR_COUNT / 2;
                }
            }

            Font32 currentHeaderFont32;
            // The header font is rebuilt from its family and size only. The Font object stays with
            // the returned info, while the Font32 used for measuring is disposed.
            Style currentHeaderStyle = Data.GetHeaderStyle(false, out currentHeaderFont32);

            //必须新建一个Font，不应直接使用保存的Font
            Font font = new Font(currentHeaderStyle.Font.FontFamily, currentHeaderStyle.Font.Size);
            currentHeaderFont32 = new Font32(font);
            Size prefHeaderStringSize = GetPreferHeaderStringSize(currentHeaderFont32);
            // Row size is the measured year text plus the button width and padding horizontally,
            // and the padding vertically.
            Size totalSize = new Size(prefHeaderStringSize.Width + BUTTON_WIDTH + HEADER_PADDING, prefHeaderStringSize.Height + HEADER_PADDING);
            currentHeaderFont32.Dispose();

            Rectangle header = Header.TitleRectangle;
            // The window is centred horizontally on the header title. Vertically it is placed so
            // that the current year's row is centred on the mouse pointer.
            Size windowSize = new Size(totalSize.Width + WINDOW_BORDER_WIDTH * 2, totalSize.Height * (actualTopNum + 1 + actualBotNum) + WINDOW_BORDER_WIDTH * 2);
            Point windowStart = new Point(PointViewToScreen(new Point(header.X + header.Width / 2 - windowSize.Width / 2, 0)).X, Control.MousePosition.Y - (totalSize.Height / 2 + actualTopNum * totalSize.Height) - WINDOW_BORDER_WIDTH);
            int originalTopY = windowStart.Y;

            windowStart = AdjustTipLocation(windowStart, windowSize);
            // If AdjustTipLocation moved the window down, the rows above are limited to those that
            // fit between the screen top and the pointer. If it moved up, the rows below are
            // limited by the primary screen's height. The other side then takes the remaining
            // rows, up to seven in total, bounded by the years available.
            if (originalTopY != windowStart.Y)
            {
                if (originalTopY < windowStart.Y)
                {
                    int topLineCount = 0;
                    // Counts the rows whose top edge stays at or below 0 above the current row.
                    // That count minus one is the number of full rows that fit.
                    while (Control.MousePosition.Y - totalSize.Height / 2 - topLineCount * totalSize.Height - WINDOW_BORDER_WIDTH >= 0)
                    {
                        topLineCount++;
                    }
                    actualTopNum = topLineCount == 0 ? 0 : topLineCount - 1;
                    if (actualTopNum > yearNumBeforeCurrent)
                        actualTopNum = yearNumBeforeCurrent;
                    actualBotNum = (MAX_DISPLAY_YEAR_COUNT - 1) - actualTopNum;
                    if (actualBotNum > yearNumAfterCurrent)
                        actualBotNum = yearNumAfterCurrent;
                }
                else
                {
                    int botLineCount = 0;
                    while (Control.MousePosition.Y + totalSize.Height / 2 + botLineCount * totalSize.Height + WINDOW_BORDER_WIDTH <= Screen.PrimaryScreen.Bounds.Height)
                    {
                        botLineCount++;
                    }
                    actualBotNum = botLineCount == 0 ? 0 : botLineCount - 1;
                    if (actualBotNum > yearNumAfterCurrent)
                        actualBotNum = yearNumAfterCurrent;
                    actualTopNum = (MAX_DISPLAY_YEAR_COUNT - 1) - actualBotNum;
                    if (actualTopNum > yearNumBeforeCurrent)
                        actualTopNum = yearNumBeforeCurrent;
                }

                // Size and top are recomputed from the new counts, so the current row stays under
                // the pointer.
                windowSize = new Size(totalSize.Width + WINDOW_BORDER_WIDTH * 2, totalSize.Height * (actualTopNum + 1 + actualBotNum) + WINDOW_BORDER_WIDTH * 2);
                windowStart = new Point(windowStart.X, Control.MousePosition.Y - (totalSize.Height / 2 + actualTopNum * totalSize.Height) - WINDOW_BORDER_WIDTH);
            }

            Rectangle[] itemRectangles = new Rectangle[actualTopNum + 1 + actualBotNum];
            // Rows are stacked top to bottom inside the border, each the same size.
            for (int i = 0; i < itemRectangles.Length; i++)
                itemRectangles[i] = new Rectangle(WINDOW_BORDER_WIDTH, WINDOW_BORDER_WIDTH + i * totalSize.Height, totalSize.Width, totalSize.Height);

            // The first row's year is the current year minus the rows above it; 2020 with 3 above
            // gives 2017-01-01. Year 0 is represented by DateTime.MinValue with the
            // begin-from-year-zero flag.
            int firstItemIndex = currentYear - actualTopNum;
            DateTime firstItem = (firstItemIndex == 0) ? DateTime.MinValue : new DateTime(firstItemIndex, 1, 1);
            return new NavigateTipInfo(new Rectangle(windowStart, windowSize), itemRectangles, font, firstItem, firstItemIndex == 0);
        }

        /// <summary>
        /// <para>根据设置的格式获得表头文本获得合适的高度和宽度。</para>
        /// <para>根据不同的表头文本格式返回合适的高度和宽度。</para>
        /// <example>例如如果文本为"2020年"和"20년"将返回不同宽度。而如果为"Jan,2009"或"Jan,2009|2008-2012"，宽度亦将不同。</example>
        /// </summary>
        /// <param name="font32">要设置的文字使用的字体。</param>
        /// <returns>获得的合适的高度和宽度。</returns>
        private Size GetPreferHeaderStringSize(Font32 font32)
        {
            // Uses the data's current year format.
            return GetPreferHeaderStringSize(font32, Data.YearMonthFormat.YearFormat);
        }

        /// <summary>
        /// <para>用于静态方法</para>
        /// <para>根据设置的表头格式文本和文本使用字体获得合适的高度和宽度。</para>
        /// </summary>
        /// <param name="font32">要设置的文字使用的字体</param>
        /// <param name="headerFormat">要设置的表头格式文本(年月格式)</param>
        /// <returns>获得的合适的高度和宽度。</returns>
        public static Size GetPreferHeaderStringSize(Font32 font32, string headerFormat)
        {
            // Measures the full sample text that the formatter produces for the format, so the
            // size covers any year written in it.
            string preferHeaderString = CalendarUnitData.HeaderStr.GetEntireText(headerFormat, CalendarType.YearMonth, false);
            Size preferSize = CalendarUnitData.Graphics32.MeasureStringSingleLine(preferHeaderString, font32);

            return preferSize;
        }
        /// <summary>
        ///  <para>获取显示时移动日历年数。(重写<see cref="CalendarUnitView.GetActualScrollRate()" />。)</para>
        ///   <para>用于其他与日历显示相关行为的方法内部。返回移动日历年数。</para>
        /// </summary>
        /// <remarks>
        ///   <para>
        /// 		若调用该方法的日历的 <see cref="YearData.ScrollRate" /> 属性的值为 0，则移动年数为 1，否则就是 <see cref="YearData.ScrollRate" /> 的值 。
        /// 	</para>
        /// </remarks>
        /// <returns>
        ///   <para>
        /// 	用于其他与日历显示相关行为的方法内部。返回移动日历年数。
        /// </para>
        /// </returns>
        public override int GetActualScrollRate()
        {
            // A ScrollRate of 0 means one year per scroll.
            if (Data.ScrollRate == 0)
            {
                return 1;
            }
            return Data.ScrollRate;
        }

        /// <summary>
        ///   <para>返回表格的第 <c>p</c> 个位置的项的序号（从0开始计。定列后行）。(重写<see cref="CalendarUnitView.GetDateItemIndex(Point)" />。)</para>
        ///   <para>用于鼠标事件处理操作。表格的第 <c>p</c> 个位置的项的序号（从0开始计。定列后行）。</para>
        /// </summary>
        /// <param name="p">需要返回序号的项的坐标位置</param>
        /// <remarks>
        ///   <para>
        /// 		用于鼠标事件处理操作。表格的第 <c>p</c> 个位置的项的序号（从0开始计。定列后行）。
        /// 	</para>
        /// </remarks>
        /// <returns>
        ///   <para>
        /// 	用于鼠标事件处理操作。表格的第 <c>p</c> 个位置的项的序号（从0开始计。定列后行）。
        /// </para>
        /// </returns>
        /// <seealso cref="CalendarUnitView.GetDateItemIndex(Point)" />
        public override int GetDateItemIndex(Point p)
        {
            // PointToColumnRow gives the column in X and the row in Y. Row 0 holds no months and
            // -1 is outside, so both return -1. Otherwise the index is (row - 1) * 3 + column; for
            // example, row 2, column 1 gives 4.
            Point row_col = Data.InternalLines.PointToColumnRow(p);
            if (row_col.Y == -1 || row_col.Y == 0)
                return -1;

            return (row_col.Y - 1) * 3 + row_col.X;
        }
        #endregion

        #region 内部类---导航提示
        /// <summary>
        /// Navigation tip whose rule lists and selects whole years, with a fiscal year-zero row.
        /// </summary>
        public class YearNavigateTip : NavigateTip
        {
            public YearNavigateTip(
                Size size, Font font,
                DateTime maxDate, DateTime minDate, DateTime firstItem,
                bool beginFromYearZero,
                CalendarYear calendarYear, Months firstFiscalMonth,
                Rectangle[] itemRectangle, CalendarUnitView parent)
                : base(size, font, maxDate, minDate, firstItem, beginFromYearZero, calendarYear, firstFiscalMonth, itemRectangle, parent)
            { }

            public bool SelectYearZero
            {
                get
                {
                    // Year zero is chosen only when the top row is selected and the list starts at
                    // year zero.
                    int selectedIndex = NavigeteRule.GetSelectedIndex();
                    if (selectedIndex == 0 && NavigeteRule.BeginFromYearZero)
                    {
                        return true;
                    }
                    return false;
                }
            }

            protected override NavigateRule CreateNavigateRule(DateTime minDate,
                                                                DateTime maxDate,
                                                                DateTime firstItem,
                                                                bool beginFromYearZero,
                                                                int displayCount,
                                                                CalendarYear calendarYear,
                                                                Months firstFiscalMonth)
            {
                // Row text uses the parent view's year format. The format is empty when the parent
                // is not a YearView, and rows are then blank.
                YearView parent = base.Parent as YearView;
                return new YearNavigateRule(minDate,
                                            maxDate,
                                            firstItem,
                                            beginFromYearZero,
                                            displayCount,
                                            calendarYear,
                                            firstFiscalMonth,
                                            parent == null ? string.Empty : parent.Data.YearMonthFormat.YearFormat);
            }

            public class YearNavigateRule : NavigateRule
            {
                /// <summary>
                /// Year format for row text. When it is empty, GetItemString returns empty strings.
                /// </summary>
                private string _yearForamt = string.Empty;

                /// <summary>
                /// Selected row index, where -1 means none. Select updates it and ClearSelection
                /// resets it.
                /// </summary>
                private int _selectedIndex = -1;

                public YearNavigateRule(DateTime minDate, DateTime maxDate, DateTime firstItem, bool beginFromYearZero, int displayCount, CalendarYear calendarYear, Months firstFiscalMonth, string yearFormat)
                    : base(minDate, maxDate, firstItem, beginFromYearZero, displayCount, calendarYear, firstFiscalMonth)
                {
                    _yearForamt = yearFormat;
                }

                protected override string GetItemString(DateTime item)
                {
                    // Same formatting as YearData.GetHeaderString, so each row reads like the view
                    // header.
                    if (_yearForamt == string.Empty)
                    {
                        return string.Empty;
                    }
                    DateTime? fiscalDate = null;
                    if (CalendarYear == CalendarYear.Fiscal)
                    {
                        int firstFiscaMonth = FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth;
                        fiscalDate = new DateTime(item.Year, firstFiscaMonth, 1);
                    }
                    return CalendarUnitData.HeaderStr.GetText(new DateTime(item.Year, (int)Months.December, 31), _yearForamt, CalendarType.YearMonth, false, fiscalDate);
                }

                protected override DateTime NextItem(DateTime item)
                {
                    // Each row is one year after the previous one.
                    return item.AddYears(1);
                }

                public override void ClearSelection()
                {
                    // The local index is reset before the base clears its own state.
                    _selectedIndex = -1;
                    base.ClearSelection();
                }

                public override int GetSelectedIndex()
                {
                    return _selectedIndex;
                }

                protected override bool ScrollItem(int offset)
                {
                    // Returns whether the first row changed. An offset of 0 never changes
                    // anything.
                    if (offset == 0)
                    {
                        return false;
                    }

                    int firstYear = FirstItem.Year;

                    // 财年视图中第一项为0000年
                    if (CalendarYear == CalendarYear.Fiscal
                        && FirstFiscalMonth != Months.January // 1月财年结束和自然年对齐，所以第一项和月年视图相同
                        )
                    {
                        if (offset > 0 && BeginFromYearZero)
                        {
                            // 财年视图中第一项为0000年，如果直接跳到1年则滚动了两年（滚到第二项）。
                            // 故1年不滚动，显示0000年，以后逐年向后滚动。
                            offset--;
                            BeginFromYearZero = false;
                            if (offset == 0)
                            {
                                return true;
                            }
                        }
                        else if (!BeginFromYearZero
                            && offset < 0
                            && firstYear + offset <= 0)
                        {
                            // 财年视图中第一项为0000年。0000年在最后，需要向后滚动到0000年。
                            FirstItem = DateTime.MinValue;
                            BeginFromYearZero = true;
                            return true;
                        }
                    }
                    // No movement when already at either end. The last start year keeps a full
                    // list ending at MaxDate's year; for example, MaxDate in 9999 with 7 rows ends
                    // at 9993.
                    if (firstYear == (MaxDate.Year - DisplayCount + 1) && offset > 0
                        || firstYear == MinDate.Year && offset < 0)//不滚动
                    {
                        return false;
                    }
                    firstYear += offset;
                    // Overshoots are clamped to the last full list or to MinDate. Otherwise the
                    // list starts on January 1 of the new first year.
                    if (firstYear > (MaxDate.Year - DisplayCount + 1))
                    {
                        FirstItem = new DateTime(MaxDate.Year - DisplayCount + 1, 1, 1);
                        return true;
                    }
                    else if (firstYear < MinDate.Year)
                    {
                        FirstItem = MinDate;
                        return true;
                    }
                    else
                    {
                        FirstItem = new DateTime(firstYear, 1, 1);
                        return true;
                    }
                }

                protected override bool Select(int index)
                {
                    // Returns true for any new index, but SelectedItem is set only when the row's
                    // year is between 1 and 9999. Example: first year 2017 and index 3 select
                    // 2020-01-01. Year zero leaves SelectedItem unchanged and is detected through
                    // SelectYearZero.
                    if (_selectedIndex != index)
                    {
                        _selectedIndex = index;
                        int firstYear = BeginFromYearZero ? 0 : FirstItem.Year;
                        if ((firstYear + index) > 0
                            && (firstYear + index) < 10000)
                        {
                            DateTime item = new DateTime(firstYear + index, 1, 1);
                            SelectedItem = item;
                        }
                        return true;
                    }
                    return false;
                }
            }
        }

        #endregion
    }
}
