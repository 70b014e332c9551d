/*
 * Holds the data model behind the twelve-month year view and does its drawing. It keeps the
 * displayed year, which is read back as January 1, along with a year-zero flag for fiscal
 * calendars, the year/month format and the zoom-button flag. From these it maps the twelve cells
 * of a three-column grid to dates, indexes, item types and rectangles. DrawItem visits every cell,
 * picks colours from the trailing, selection and focus state and the FocusRectangle mode, then
 * hands each cell to InnerDrawMonth. InnerDrawMonth either raises the calendar's owner-draw event
 * or paints background, text and focus rectangle, in that order. Selection helpers turn a month
 * into its selectable days by AllowSelection and day type.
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
    // 非开放类，不添加外部提示
    /// <summary>
    /// <para>年月日历使用的数据模型，该数据模型封装(external->GcCalendar)控件<see cref="YearView"/>类中需要使用的数据对象。该类保存用于年月日历中月视图需要使用的数据。</para>
    /// <para>在<see cref="YearView"/>类的构造函数中提供了该类的一个基本实现。</para>
    /// </summary>
    /// <seealso cref="YearView" />
    /// <seealso cref="GrapeCity.Win.Calendar.GcCalendar.YearView"/>
    internal partial class YearView : CalendarUnitView
    {
        /// <summary>
        /// 实现<see cref="YearView"/>类的数据对象的基本功能，并可用于开发<see cref="YearView"/>类。
        /// </summary>
        /// <seealso cref="YearView" />
        /// <seealso cref="DayView.DayData" />
        /// <seealso cref="GrapeCity.Win.Calendar.GcCalendar.YearView"/>
        public class YearData : CalendarUnitData
        {
            /// <summary>
            /// Three months per row. Cell index i sits in column i % 3 and content row i / 3 + 1,
            /// so twelve cells fill content rows 1 to 4. DrawItem and GetItemRectangle both rely on
            /// this mapping, and YearView.GetDateItemIndex inverts it, so all three must change
            /// together.
            /// </summary>
            private const int COLUMN_COUNT = 3;
            /// <summary>
            /// Pixels removed from each side of the client rectangle before month text is drawn in
            /// InnerDrawMonthForeground.
            /// </summary>
            private const int CONTENT_MARGIN = 3;
            /// <summary>
            /// Inset applied on each side when the Normal dotted focus rectangle is drawn inside a
            /// cell's client area.
            /// </summary>
            private const int BORDER_WIDTH = 1;
            /// <summary>
            /// Corner size passed to the rounded gradient painter when a cell is drawn with the
            /// Aero effect.
            /// </summary>
            private const int AERO_EFFECT_ROUNDED_CORNER_WIDTH = 2;

            #region 初始化
            /// <summary>
            /// Starts with a Normal-looking state: no format object yet, not in year zero, zoom
            /// button hidden.
            /// </summary>
            public YearData() : base()
            {
            }
            #endregion

            #region 内部变量
            /// <summary>
            /// Created on first read of YearMonthFormat. The getter subscribes to its
            /// PropertyChanged so that format edits trigger RefreshLayout.
            /// </summary>
            private GrapeCity.Win.Calendar.YearMonthFormat _yearMonthFormat = null;

            /// <summary>
            /// True while a fiscal view shows fiscal year 0, whose later months fall in year 1.
            /// YearView.Scroll sets and clears it. Setting CalendarYear to Normal also clears it.
            /// </summary>
            private bool _isInYearZero = false;
            /// <summary>
            /// One-shot marker raised whenever IsInYearZero actually changes.
            /// YearView.ShouldScrollValue reads it and resets it.
            /// </summary>
            private bool _isInYearZeroChanged = false;

            /// <summary>
            /// Backing field for ShowZoomButton. Hidden by default.
            /// </summary>
            private bool _showZoomButton = false;
            #endregion

            /// <summary>
            /// 获取/设置是否显示缩放按钮。
            /// </summary>
            public virtual bool ShowZoomButton
            {
                get { return _showZoomButton; }
                set
                {
                    // Layout is refreshed only on a real change, so assigning the same value costs
                    // nothing.
                    if (_showZoomButton != value)
                    {
                        _showZoomButton = value;
                        RefreshLayout();
                    }
                }
            }

            /// <summary>
            /// 获取/设置财历。
            /// </summary>
            /// <remarks>
            /// 内部虚记录属性，与其他视图类不同。
            /// 为了正确处理1-3月的显示，进行了处理。
            /// </remarks>
            public override CalendarYear CalendarYear
            {
                get
                {
                    return base.CalendarYear;
                }
                set
                {
                    // Normal years have no year zero, so the flag is cleared before the equality
                    // test. This happens even when the mode was already Normal.
                    if (value == CalendarYear.Normal)
                    {
                        IsInYearZero = false;
                    }
                    if (base.CalendarYear != value)
                    {
                        base.CalendarYear = value;
                        // Index of the focused month in the layout for the new mode; -1 means it
                        // is no longer among the twelve cells. Example: a Normal 2020 view focused
                        // on 2020-02, switched to Fiscal with an April start, now shows Apr 2020
                        // to Mar 2021. February 2020 gets -1, so the view moves back one year to
                        // Apr 2019 to Mar 2020. Switching back to Normal gives the opposite move.
                        int firstItem = GetItemIndex(FocusedItem);

                        if (firstItem < 0 || firstItem > 12)
                        {
                            // In fiscal mode the focused month belongs to the previous fiscal
                            // year, so the view goes back one year. In Normal mode it goes forward
                            // one year instead.
                            if (base.CalendarYear == CalendarYear.Fiscal)
                            {
                                // When attached, the move goes through the view's Scroll override,
                                // which handles the fiscal year-zero case. When detached, Value is
                                // shifted directly.
                                if (IsAttached)
                                {
                                    ((YearView)View).Scroll(-1, ScrollLevel.Year, false);
                                }
                                else
                                {
                                    // When the data is not attached to a view, Value itself
                                    // moves back one year.
                                    DateTime current = (DateTime)Value;
                                    // AddYears throws when the result would fall before year 1,
                                    // for example from a Value in year 1. The catch clamps the
                                    // value to MinDate.
                                    try
                                    {
                                        current = current.AddYears(-1);
                                    }
                                    catch (ArgumentOutOfRangeException)
                                    {
                                        current = MinDate;
                                    }
                                    // The Value setter passes the date straight to the base class.
                                    // The getter then reports January 1 of that year.
                                    Value = current;
                                }
                            }
                            else
                            {
                                if (IsAttached)
                                {
                                    ((YearView)View).Scroll(1, ScrollLevel.Year, false);
                                }
                                else
                                {

                                    DateTime current = (DateTime)Value;
                                    // Mirror of the fiscal branch. Going past year 9999 throws,
                                    // and the value is clamped to MaxDate.
                                    try
                                    {
                                        current = current.AddYears(1);
                                    }
                                    catch (ArgumentOutOfRangeException)
                                    {
                                        current = MaxDate;
                                    }
                                    Value = current;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Writes that do not change the value are ignored, so the change flag marks only real
            /// transitions into or out of year zero.
            /// </summary>
            internal bool IsInYearZero
            {
                get { return _isInYearZero; }
                set
                {
                    if (_isInYearZero != value)
                    {
                        _isInYearZero = value;
                        IsInYearZeroPropertyChanged = true;
                    }
                }
            }
            /// <summary>
            /// Plain flag with no side effects. YearView.ShouldScrollValue uses it to force exactly
            /// one scroll after a year-zero change.
            /// </summary>
            internal bool IsInYearZeroPropertyChanged
            {
                get { return _isInYearZeroChanged; }
                set { _isInYearZeroChanged = value; }
            }

            /// <summary>
            /// 获取/设置显示日期。在年月视图中指该年的1月1日。(重写<see cref="BaseView.BaseData.Value" />。)
            /// </summary>
            /// <seealso cref="BaseView.BaseData.Value" />
            public override DateTime Value
            {
                get
                {
                    // Always normalised to January 1. For example, a stored 2021-07-15 reads as
                    // 2021-01-01. Cell dates, GetItemIndex and YearView's comparisons all work
                    // with this normalised value.
                    return new DateTime(base.Value.Year, 1, 1);
                }
                set
                {
                    // Stored as given. The normalisation happens only on read.
                    base.Value = value;
                }
            }

            /// <summary>
            /// <para>获取年月格式。</para>
            /// </summary>
            /// <seealso cref="CalendarUnitView.CalendarUnitData.YearMonthFormat">CalendarUnitView.CalendarUnitData.YearMonthFormat 属性。</seealso>
            public virtual GrapeCity.Win.Calendar.YearMonthFormat YearMonthFormat
            {
                get
                {
                    // Lazy creation keeps this getter from ever returning null. The handler is
                    // attached here so that format edits re-run layout.
                    if (_yearMonthFormat == null)
                    {
                        _yearMonthFormat = new GrapeCity.Win.Calendar.YearMonthFormat();
                        _yearMonthFormat.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
                    }
                    return _yearMonthFormat;
                }
                set
                {
                    // Detaches from the old format object. A new delegate over the same method and
                    // target compares equal, so the removal succeeds.
                    if (_yearMonthFormat != null)
                    {
                        _yearMonthFormat.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
                    }
                    // A null assignment is replaced by a fresh default format. The property
                    // therefore never yields null, and the new object is subscribed as well.
                    _yearMonthFormat = value == null ? new GrapeCity.Win.Calendar.YearMonthFormat() : value;
                    _yearMonthFormat.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(YearMonthFormat_PropertyChanged);
                }
            }

            /// <summary>
            ///   <para>获取推荐的一个日期项的大小。(重写<see cref="CalendarUnitView.CalendarUnitData.PreferredItemUnitSize" />。)</para>
            /// </summary>
            /// <remarks>
            ///   <para>用于显示与布局。根据（CellFormat所设定的格式）样式推荐的用于显示一个日期的区域大小。</para>
            /// </remarks>
            /// <seealso cref="CalendarUnitView.CalendarUnitData.PreferredItemUnitSize" />
            public override Size PreferredItemUnitSize
            {
                get
                {
                    Font32 currentFont32;
                    // GetItemStyle hands back a Font32 through the out parameter. This getter owns
                    // it and disposes it after measuring.
                    Style currentStyle = GetItemStyle(true, out currentFont32);
                    // 取长月名12月，年用4位数
                    DateTime longestDate = new DateTime(2005, 12, 1);

                    // Measures a December label in the month format, taken as the widest month per
                    // the comment above, so every cell can hold any month name.
                    string shortestText = CalendarUnitData.HeaderStr.GetText(longestDate, YearMonthFormat.MonthFormat, CalendarType.YearMonth, true, null);
                    Size minDisplaySize = CalendarUnitData.Graphics32.MeasureStringSingleLine(shortestText, currentFont32);
                    // Fixed 8-pixel padding on both axes around the measured text.
                    minDisplaySize.Height += 8;
                    minDisplaySize.Width += 8;

                    // The bevel counts twice, once per side, and is always added as a positive
                    // amount. For example, a bevel width of -2 adds 4 just as +2 does.
                    minDisplaySize.Height = minDisplaySize.Height + (currentStyle.Bevel.Width < 0 ? -1 : 1) * currentStyle.Bevel.Width * 2;
                    minDisplaySize.Width = minDisplaySize.Width + (currentStyle.Bevel.Width < 0 ? -1 : 1) * currentStyle.Bevel.Width * 2;

                    // Border allowance: FixedSingle adds 2 (1 per side), Fixed3D adds 4, anything
                    // else adds 0. These are the same per-side offsets that
                    // InnerGetClientRectangle removes.
                    minDisplaySize.Height = minDisplaySize.Height + (currentStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (currentStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));
                    minDisplaySize.Width = minDisplaySize.Width + (currentStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (currentStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));

                    // Releases the font obtained from GetItemStyle. The returned Size does not
                    // depend on it.
                    currentFont32.Dispose();

                    return minDisplaySize;
                }
            }
            #region 私有方法
            /// <summary>
            /// Any change to the year/month format can alter text widths, so layout is
            /// recalculated.
            /// </summary>
            private void YearMonthFormat_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            #endregion

            #region 内部方法
            /// <summary>
            ///   <para>绘制<see cref="YearView" />年月视图的区域。(重写<see cref="CalendarUnitView.CalendarUnitData.DrawItem(Graphics32, Style, Font32)" />。)</para>
            ///   <para>用于年月视图添加其他元素时覆盖该方法。用于绘制年月视图的月的区域</para>
            /// </summary> 
            /// <example>
            /// 例如设置年月视图的背景颜色 <code lang="cs">
            /// //GrapeCity.Win.Calendar.GcCalendar control;
            /// Style style =(Style)((GrapeCity.Win.Calendar.GcCalendar)control).YearView.CellFormat.Calendar.Clone();
            /// style.BackColor=Color.WhiteSmoke;
            /// control.YearView.CellFormat.Calendar=style;</code>
            /// 该方法与<see cref="DayView.DayData.DrawCell(Graphics32, Style, Font32)" />类似
            /// </example>
            /// <param name="g32">绘制表格所用的Graphics32类型对象。</param>
            /// <param name="itemStyle">绘制表格所用的样式Style。由CalendarUnitStyle中<see cref="CalendarUnitView.CalendarUnitStyle.YearMonth" />，<see cref="CalendarUnitView.CalendarUnitStyle.Calendar" />得出。</param>
            /// <param name="itemFont32">绘制表格所用的Font32，即与年月相关的次级格式对象（<see cref="CalendarUnitView.CalendarUnitData.YearMonthFormat" />）的字体（字体名称、大小、是否加粗等）。</param>
            /// <remarks>
            ///   <para>
            /// 	用于月年视图添加其他元素时覆盖该方法。用于绘制月年视图的区域
            /// </para>
            /// </remarks>
            /// <seealso cref="CalendarUnitView.CalendarUnitData.DrawItem(Graphics32, Style, Font32)" />
            internal override void DrawItem(Graphics32 g32, Style itemStyle, Font32 itemFont32)
            {
                // firstDisplayDays is the number of cells that run from the first displayed month
                // through December of Value's year; the remaining cells fall in the next year.
                // Fiscal with Default: 12 - 4 + 1 = 9 cells for Apr to Dec, then 3 cells for Jan
                // to Mar. Normal: 12 cells, all in one year.
                int firstDisplayDays;
                int firstMonthDisplay = 1;
                if (CalendarYear == CalendarYear.Fiscal)
                {
                    if (FirstFiscalMonth == Months.Default)
                    {
                        firstDisplayDays = (int)Months.December - (int)Months.April + 1;
                        firstMonthDisplay = (int)Months.April;
                    }
                    else
                    {
                        firstDisplayDays = (int)Months.December - (int)FirstFiscalMonth + 1;
                        firstMonthDisplay = (int)FirstFiscalMonth;
                    }
                }
                else
                {
                    firstDisplayDays = (int)Months.December - (int)Months.January + 1;
                    firstMonthDisplay = (int)Months.January;
                }



                // Sub-styles for selected and trailing cells. The two fonts derived from them are
                // created once per call and disposed after the loop; itemFont32 belongs to the
                // caller.
                SubStyle selectSubStyle = GetSelectionStyle();
                SubStyle trailSubStyle = GetTrailingStyle();

                Color backColor, foreColor, disabledForeColor, borderColor, closeBackColor;
                Font32 selectFont32 = new Font32(TransformFont(itemStyle.Font, selectSubStyle.Bold, selectSubStyle.UnderLine));
                Font32 trailFont32 = new Font32(TransformFont(itemStyle.Font, trailSubStyle.Bold, trailSubStyle.UnderLine));
                Font32 currentFont32 = null;

                bool currentBold = false;
                bool currentWeekSelect = false;
                string text = string.Empty;
                // Detached data is drawn as disabled.
                bool enabled = IsAttached && View.Enabled;//控件Enabled状态
                bool drawFocus = DrawFocus;//是否绘制焦点矩形
                Bevel tempBevel;//拖拽到该单元格时，浮起or下陷
                // When not dragging, or when detached, this is true and MultiRich cells show the
                // committed selection. While dragging it takes the view's OperateRS, and false
                // means cells show the in-progress range from IsSelecting instead.
                bool operateRS = (IsAttached && Selector.Dragging) ? View.OperateRS : true;
                bool monthDrawAeroEffect = false;

                TextFormat textFormat = new TextFormat();
                textFormat.TextEffect = itemStyle.TextEffect;
                textFormat.AlignHorizontal = itemStyle.TextHAlign;
                textFormat.AlignVertical = itemStyle.TextVAlign;
                // Every cell starts from the item style's colours and font. The state checks below
                // then overwrite them.
                for (int i = 0; i < 12; i++)
                {
                    backColor = itemStyle.BackColor;
                    foreColor = itemStyle.ForeColor;
                    disabledForeColor = itemStyle.DisabledForeColor;
                    borderColor = itemStyle.BorderColor;
                    closeBackColor = Color.Transparent;

                    currentWeekSelect = false;
                    currentBold = false;
                    currentFont32 = itemFont32;
                    text = string.Empty;

                    DateTime drawingItem;
                    //日期项范围
                    if (i < firstDisplayDays)
                    {
                        // Cells up to December use the year of Value.
                        drawingItem = new DateTime(Value.Year, firstMonthDisplay + i, 1);
                    }
                    else
                    {
                        // Cells after December normally belong to the next year. In year zero,
                        // Value already holds year 1, so no step is taken. Capping at MaxDate.Year
                        // keeps DateTime valid: with Value in 9999 the step to 10000 is undone,
                        // and GetItemType reports those cells as YearTenThousand, so they are
                        // drawn with the trailing style.
                        int year = Value.Year;
                        if (!IsInYearZero) year++;
                        if (year > MaxDate.Year) year--;
                        // Wraps past December. Example with an April start: i = 9 gives 13 % 12 =
                        // 1 (January), and i = 11 gives 3 (March). This branch runs only when
                        // firstMonthDisplay + i is 13 or more, so the result is never 0.
                        drawingItem = new DateTime(year, (firstMonthDisplay + i) % 12, 1);
                    }

                    text = CalendarUnitData.HeaderStr.GetText(drawingItem, YearMonthFormat.MonthFormat, CalendarType.YearMonth, true, null);

                    // Year-zero, year-10000 and out-of-range cells use the trailing style. Valid
                    // cells take the selection style when selected under the current mode. Single
                    // mode also needs a SelectedDate. MultiSimple checks the committed selection.
                    // MultiRich checks either the in-progress range or the committed one,
                    // depending on operateRS.
                    switch (GetItemType(i))
                    {
                        case DateItemType.YearZero:
                        case DateItemType.YearTenThousand:
                        case DateItemType.OutSide:
                            backColor = trailSubStyle.BackColor;
                            foreColor = trailSubStyle.ForeColor;
                            disabledForeColor = trailSubStyle.DisabledForeColor;
                            currentFont32 = trailFont32;
                            break;
                        default:
                            if ((Selector.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.Single
                                && Selector.SelectedDate != null
                                && Selector.IsSelected(drawingItem, TimeUnit.Month))
                                || (Selector.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple
                                    && Selector.IsSelected(drawingItem, TimeUnit.Month))
                                || ((Selector.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
                                    && ((!operateRS && Selector.IsSelecting(drawingItem))
                                        // HACK:右键点击某月，选中该月，再左键点击，弹出时焦点会在该月（通过键盘定位），定位月会进入此判断，临时通过判断右键弹出菜单解决。
                                        // 实际右键也会执行选定，但不会执行显示。WatermarkTextBox和MaskEdit也会出现类似情况
                                        || (operateRS && Selector.IsSelected(drawingItem, TimeUnit.Month)))))
                            {
                                currentWeekSelect = true;
                                backColor = selectSubStyle.BackColor;
                                foreColor = selectSubStyle.ForeColor;
                                disabledForeColor = selectSubStyle.DisabledForeColor;
                                currentFont32 = selectFont32;
                            }
                            break;
                    }

                    // 绘制日期范围
                    Rectangle cellRect = InternalLines.GetContentRectangle(i % COLUMN_COUNT, i / COLUMN_COUNT + 1);

                    // currentBold marks the focused month, which drives focus and hover drawing
                    // rather than the font. Only valid cells with text qualify, so a trailing cell
                    // that shares the focused month's year and month is not highlighted.
                    if (drawingItem.Year == Selector.FocusedItem.Year
                        && drawingItem.Month == Selector.FocusedItem.Month
                        && (text != string.Empty)
                        && GetItemType(i) != DateItemType.YearZero
                        && GetItemType(i) != DateItemType.OutSide
                        && GetItemType(i) != DateItemType.YearTenThousand)
                    {
                        currentBold = true;
                    }

                    // Colour used for text when the view is disabled or detached: the style's
                    // DisabledForeColor, or the system gray text colour when that is Empty.
                    Color grayOrDisabled = Color.Empty;
                    if (!enabled)
                    {
                        if (disabledForeColor != Color.Empty)
                        {
                            grayOrDisabled = disabledForeColor;
                        }
                        else
                        {
                            grayOrDisabled = SystemColors.GrayText;
                        }
                    }

                    // Normal and Box modes keep the style's colours. A focus mark is drawn only on
                    // the focused cell, and only while DrawFocus is on.
                    if (FocusRectangle == FocusRectangle.Normal
                        || FocusRectangle == FocusRectangle.Box)
                    {

                        InnerDrawMonth(g32,
                                      backColor,
                                      enabled ? foreColor : grayOrDisabled,
                                      itemStyle.BorderColor,
                                      itemStyle.BorderStyle,
                                      itemStyle.Bevel,
                                      currentFont32,
                                      textFormat,
                                      cellRect,
                                      text,
                                      false,
                                      (DrawFocus && currentBold),
                                      false,
                                      drawingItem.Year,
                                      drawingItem.Month,
                                      currentWeekSelect);
                    }
                    else if (FocusRectangle == FocusRectangle.Aero)
                    {
                        // Aero mode replaces the style colours with the fixed palette. Selected
                        // cells take the with-focus or without-focus selection colours. The
                        // focused cell then overrides them with the hover colours, so a cell that
                        // is both focused and selected ends with the hover-and-select set.
                        // closeBackColor becomes the gradient end colour.
                        monthDrawAeroEffect = true;
                        if (IsAttached && currentWeekSelect)
                        {
                            if (DrawFocus)
                            {
                                backColor = SelectWithFocusBackColor;
                                borderColor = SelectWithFocusBorderColor;
                                closeBackColor = SelectWithFocusEndBackColor;
                                foreColor = SelectWithFocusForeColor;
                            }
                            else
                            {
                                backColor = SelectWithoutFocusBackColor;
                                borderColor = SelectWithoutFocusBorderColor;
                                closeBackColor = SelectWithoutFocusEndBackColor;
                                foreColor = SelectWithoutFocusForeColor;
                            }
                        }
                        if (currentBold && DrawFocus)
                        {
                            if (currentWeekSelect)
                            {
                                backColor = HoverAndSelectWithFocusBackColor;
                                borderColor = HoverAndSelectWithFocusBorderColor;
                                closeBackColor = HoverAndSelectWithFocusEndBackColor;
                                foreColor = HoverAndSelectWithFocusForeColor;
                            }
                            else
                            {
                                backColor = HoverBackColor;
                                borderColor = HoverBorderColor;
                                closeBackColor = HoverEndBackColor;
                                foreColor = HoverForeColor;
                            }
                        }

                        // This overload carries the gradient end colour and the Aero flag. The
                        // background is then painted as a rounded gradient for selected or focused
                        // cells.
                        InnerDrawMonth(g32,
                                      backColor,
                                      enabled ? foreColor : grayOrDisabled,
                                      borderColor,
                                      closeBackColor,
                                      itemStyle.BorderStyle,
                                      itemStyle.Bevel,
                                      currentFont32,
                                      textFormat,
                                      cellRect,
                                      text,
                                      false,
                                      (DrawFocus && currentBold),
                                      false,
                                      drawingItem.Year,
                                      drawingItem.Month,
                                      currentWeekSelect,
                                      monthDrawAeroEffect);
                    }
                    else
                    {
                        // For the remaining modes, a non-zero style bevel shows focus by flipping
                        // the bevel sign on the focused cell, so a raised bevel becomes sunken. No
                        // separate focus rectangle is drawn.
                        if (itemStyle.Bevel.Width != 0)
                        {
                            tempBevel = (DrawFocus && currentBold) ?
                                new Bevel(itemStyle.Bevel.Color, -itemStyle.Bevel.Width, itemStyle.Bevel.Lightness, itemStyle.Bevel.Darkness) :
                                itemStyle.Bevel;
                            InnerDrawMonth(g32,
                                          backColor,
                                          enabled ? foreColor : grayOrDisabled,
                                          itemStyle.BorderColor,
                                          itemStyle.BorderStyle,
                                          tempBevel,
                                          currentFont32,
                                          textFormat,
                                          cellRect,
                                          text,
                                          false,
                                          false,
                                          false,
                                          drawingItem.Year,
                                          drawingItem.Month,
                                          currentWeekSelect);
                        }
                        else
                        {
                            // ThreeD without a bevel: an unselected focused cell gets the Control
                            // background. Its edges are drawn raised through the isRaised
                            // argument.
                            if (FocusRectangle == FocusRectangle.ThreeD)
                            {
                                if ((currentBold && DrawFocus) && !currentWeekSelect)
                                    backColor = SystemColors.Control;

                                InnerDrawMonth(g32,
                                              backColor,
                                              enabled ? foreColor : grayOrDisabled,
                                              itemStyle.BorderColor,
                                              itemStyle.BorderStyle,
                                              itemStyle.Bevel,
                                              currentFont32,
                                              textFormat,
                                              cellRect,
                                              text,
                                              false,
                                              (currentBold && DrawFocus),
                                              (currentBold && DrawFocus),
                                              drawingItem.Year,
                                              drawingItem.Month,
                                              currentWeekSelect);
                            }
                            else
                            {
                                // 拖拽中
                                if (Selector.Dragging)
                                {
                                    if (currentBold && DrawFocus)
                                    {
                                        DateTime? target = null;
                                        if (IsAttached)
                                        {
                                            Point p = View.PointScreenToView(Control.MousePosition);
                                            int cellIndex = ((YearView)View).GetDateItemIndex(p);
                                            target = GetItemValue(cellIndex);
                                        }
                                        backColor = SystemColors.Control;
                                        foreColor = SystemColors.ControlText;
                                        InnerDrawMonth(g32,
                                                      backColor,
                                                      enabled ? foreColor : grayOrDisabled,
                                                      itemStyle.BorderColor,
                                                      itemStyle.BorderStyle,
                                                      itemStyle.Bevel,
                                                      currentFont32,
                                                      textFormat,
                                                      cellRect,
                                                      text,
                                                      false,
                                                      true,
                                                      target.HasValue ? drawingItem.Year != target.Value.Year || drawingItem.Month != target.Value.Month : true,
                                                      drawingItem.Year,
                                                      drawingItem.Month,
                                                      currentWeekSelect);
                                    }
                                    else
                                    {
                                        // While dragging, selected cells that do not have focus
                                        // get Control colours and sunken edges (drawFocus on,
                                        // isRaised off) and are drawn as back grid.
                                        if (currentWeekSelect)
                                        {
                                            backColor = SystemColors.Control;
                                            foreColor = SystemColors.ControlText;
                                        }
                                        InnerDrawMonth(g32,
                                                      backColor,
                                                      enabled ? foreColor : grayOrDisabled,
                                                      itemStyle.BorderColor,
                                                      itemStyle.BorderStyle,
                                                      itemStyle.Bevel,
                                                      currentFont32,
                                                      textFormat,
                                                      cellRect,
                                                      text,
                                                      currentWeekSelect,
                                                      currentWeekSelect,
                                                      false,
                                                      drawingItem.Year,
                                                      drawingItem.Month,
                                                      currentWeekSelect);
                                    }
                                }
                                else
                                {
                                    // Outside a drag, the focused cell is raised only when it is
                                    // not selected. Other selected cells are drawn sunken.
                                    if (currentBold && DrawFocus)
                                    {
                                        backColor = SystemColors.Control;
                                        foreColor = SystemColors.ControlText;
                                        InnerDrawMonth(g32,
                                                      backColor,
                                                      enabled ? foreColor : grayOrDisabled,
                                                      itemStyle.BorderColor,
                                                      itemStyle.BorderStyle,
                                                      itemStyle.Bevel,
                                                      currentFont32,
                                                      textFormat,
                                                      cellRect,
                                                      text,
                                                      false,
                                                      true,
                                                      !currentWeekSelect,
                                                      drawingItem.Year,
                                                      drawingItem.Month,
                                                      currentWeekSelect);
                                    }
                                    else
                                    {
                                        if (currentWeekSelect)
                                        {
                                            backColor = SystemColors.Control;
                                            foreColor = SystemColors.ControlText;
                                        }
                                        InnerDrawMonth(g32,
                                                      backColor,
                                                      enabled ? foreColor : grayOrDisabled,
                                                      itemStyle.BorderColor,
                                                      itemStyle.BorderStyle,
                                                      itemStyle.Bevel,
                                                      currentFont32,
                                                      textFormat,
                                                      cellRect,
                                                      text,
                                                      currentWeekSelect,
                                                      currentWeekSelect,
                                                      false,
                                                      drawingItem.Year,
                                                      drawingItem.Month,
                                                      currentWeekSelect);
                                    }
                                }
                            }
                        }
                    }
                }
                // Disposes only the two fonts created in this method. itemFont32 still belongs to
                // the caller.
                selectFont32.Dispose();
                trailFont32.Dispose();
            }

            /// <summary>
            /// 绘制单个表格。
            /// </summary>
            /// <param name="g32">绘制表格所用的<see cref="Graphics32" />类型对象。</param>
            /// <param name="backColor">表格背景颜色。</param>
            /// <param name="foreColor">表格文本颜色。</param>
            /// <param name="borderColor">表格边框颜色。</param>
            /// <param name="borderStyle">表格边框样式。</param>
            /// <param name="bevel">表格的凸凹效果。</param>
            /// <param name="font32">表格文本字体。</param>
            /// <param name="textFormat">表格文本的格式。</param>
            /// <param name="rectangle">绘制表格所用的区域矩形。</param>
            /// <param name="text">对应于<c>rectangle</c>的文本。</param>
            /// <param name="isBackGrid">是否作为背景网格绘制。</param>
            /// <param name="drawFocus">是否绘制焦点。</param>
            /// <param name="isRaised">是否浮起。</param>
            /// <param name="year">对应于<c>rectangle</c>的年。</param>
            /// <param name="month">对应于<c>rectangle</c>的月。</param>
            /// <param name="isSelected">对应于<c>rectangle</c>的日期是否被选中。</param>
            private void InnerDrawMonth(Graphics32 g32,
                                        Color backColor, Color foreColor,
                                        Color borderColor, BorderStyle borderStyle,
                                        Bevel bevel, Font32 font32, TextFormat textFormat, Rectangle rectangle,
                                        string text, bool isBackGrid, bool drawFocus, bool isRaised, int year, int month, bool isSelected)
            {
                // Shorthand with a transparent gradient end and no Aero effect. Every mode except
                // Aero draws through it.
                InnerDrawMonth(g32,
                               backColor, foreColor,
                               borderColor, Color.Transparent,
                               borderStyle,
                               bevel, font32, textFormat, rectangle,
                               text, isBackGrid, drawFocus, isRaised, year, month, isSelected, false);
            }

            private void InnerDrawMonth(Graphics32 g32,
                                        Color backColor, Color foreColor,
                                        Color borderColor, Color gradientEndColor,
                                        BorderStyle borderStyle,
                                        Bevel bevel, Font32 font32, TextFormat textFormat, Rectangle rectangle,
                                        string text, bool isBackGrid, bool drawFocus, bool isRaised, int year, int month, bool isSelected,
                                        bool isAeroEffect)
            {
                // Owner drawing applies when the calendar's DrawMode includes months and the
                // hosting calendar can be found. Handlers receive all computed colours together
                // with the client rectangle inside border and bevel. ReleaseGraphics runs in
                // finally, so it also runs if a handler throws.
                if (OwnerDrawMonth && InnerCalendar != null)
                {
                    Rectangle clientRectangle = InnerGetClientRectangle(borderStyle, bevel, rectangle);

                    DrawMonthEventArgs e = new DrawMonthEventArgs(g32, backColor,
                                                                  foreColor, borderColor,
                                                                  gradientEndColor, borderStyle,
                                                                  bevel, font32,
                                                                  textFormat, rectangle,
                                                                  text,
                                                                  isBackGrid, drawFocus, isRaised, this,
                                                                  clientRectangle,
                                                                  year, month, isSelected, isAeroEffect);
                    try
                    {
                        InnerCalendar.RaiseDrawMonthEvent(e);
                    }
                    finally
                    {
                        e.ReleaseGraphics();
                    }
                }
                else
                {
                    // Default pipeline: the background call returns the client rectangle that both
                    // the text and the focus mark use.
                    Rectangle clientRectangle = InnerDrawMonthBackground(g32, backColor, foreColor, borderColor, gradientEndColor, borderStyle,
                                                                        bevel, font32, textFormat, rectangle,
                                                                        isBackGrid, isAeroEffect, isSelected, drawFocus);
                    InnerDrawMonthForeground(g32, font32, textFormat, foreColor, text, clientRectangle);
                    InnerDrawMonthFocusRectangle(g32, clientRectangle, backColor, bevel, drawFocus, isRaised);
                }
            }

            internal Rectangle InnerDrawMonthBackground(Graphics32 g32,
                                               Color backColor, Color foreColor,
                                               Color borderColor, Color gradientEndColor,
                                               BorderStyle borderStyle,
                                               Bevel bevel, Font32 font32, TextFormat textFormat, Rectangle rectangle,
                                               bool isBackGrid, bool isAeroEffect, bool isSelected, bool drawFocusValue)
            {
                // A transparent background is passed through as-is with no gradient. The client
                // rectangle still comes from DrawStyle.
                if (backColor == Color.Transparent)
                {
                    //绘制日期范围背景，TrailCell
                    return CalendarUnitData.DrawStyle(g32,
                                                Color.Transparent,
                                                foreColor,
                                                borderColor,
                                                borderStyle,
                                                bevel,
                                                font32,
                                                textFormat,
                                                rectangle,
                                                null,
                                                isBackGrid);
                }
                else if (!(!isAeroEffect || (!isSelected && !drawFocusValue)))
                {
                    Rectangle roundRectangle = CalendarUnitData.DrawStyle(g32,
                                                                           backColor,
                                                                           foreColor,
                                                                           borderColor,
                                                                           borderStyle,
                                                                           bevel,
                                                                           font32,
                                                                           textFormat,
                                                                           rectangle,
                                                                           null,
                                                                           isBackGrid);
                    RoundedGradientButtonHelper.DrawRoundedGradientButton(
                        g32,
                        roundRectangle,
                        AERO_EFFECT_ROUNDED_CORNER_WIDTH,
                        borderColor,
                        Color.White,
                        backColor,
                        gradientEndColor
                        );
                    return roundRectangle;
                }
                // All other cases draw the plain style and use its client rectangle.
                return CalendarUnitData.DrawStyle(g32,
                                                   backColor,
                                                   foreColor,
                                                   borderColor,
                                                   borderStyle,
                                                   bevel,
                                                   font32,
                                                   textFormat,
                                                   rectangle,
                                                   null,
                                                   isBackGrid);
            }

            internal void InnerDrawMonthForeground(Graphics32 g32, Font32 font32, TextFormat textFormat, Color foreColor, string text, Rectangle clientRectangle)
            {
                // Shrinks the rectangle by 3 on every side; a 40x20 area becomes 34x14. Any side
                // of 6 pixels or less collapses and no text is drawn. Rectangle is a struct, so
                // the caller's copy is untouched.
                clientRectangle.Inflate(-CONTENT_MARGIN, -CONTENT_MARGIN);
                if (clientRectangle.Width <= 0 || clientRectangle.Height <= 0)
                {
                    // 空白日不绘制文本
                }
                else
                {
                    g32.DrawStringSingleLine(text, font32, clientRectangle, textFormat, foreColor);
                }
            }

            internal void InnerDrawMonthFocusRectangle(Graphics32 g32, Rectangle clientRectangle, Color backColor, Bevel bevel, bool drawFocus, bool isRaised)
            {
                // Draws nothing for an empty rectangle or when drawFocus is off. Normal mode draws
                // a dotted rectangle inset by 1. Box mode draws a single border in the inverse of
                // the back colour. ThreeD and FlatButton with a zero bevel draw raised or sunken
                // edges. Aero gets no mark here, because its highlight is painted in the
                // background.
                if (!clientRectangle.IsEmpty && drawFocus)
                {
                    if (FocusRectangle == FocusRectangle.Normal)
                        g32.DrawFocusRectangle(Rectangle.Inflate(clientRectangle, -BORDER_WIDTH, -BORDER_WIDTH));
                    else if (FocusRectangle == FocusRectangle.Box)
                        g32.DrawEdges(clientRectangle, BorderStyle.FixedSingle, ColorData.Invert(backColor));
                    else if (bevel.Width == 0 && drawFocus && (FocusRectangle == FocusRectangle.ThreeD || FocusRectangle == FocusRectangle.FlatButton))
                        g32.DrawEdges(clientRectangle,
                                                   (int)BorderStyle.FixedSingle,
                                                   isRaised,
                                                   SystemColors.Control);
                }
            }

            /// <summary>
            /// Gives the client rectangle passed to owner-draw handlers. It removes the border (1
            /// for FixedSingle, 2 for Fixed3D, per side) and then the absolute bevel width.
            /// Example: 30x20 with Fixed3D and bevel -3 becomes 26x16, then 20x10. The result is
            /// Empty as soon as a side reaches zero.
            /// </summary>
            private Rectangle InnerGetClientRectangle(BorderStyle borderStyle, Bevel bevel, Rectangle rectangle)
            {
                int borderOffset = borderStyle == BorderStyle.FixedSingle ? 1 : (borderStyle == BorderStyle.Fixed3D ? 2 : 0);
                rectangle.Inflate(-borderOffset, -borderOffset);
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                    return Rectangle.Empty;
                int bevelOffset = bevel.Width < 0 ? -bevel.Width : bevel.Width;
                rectangle.Inflate(-bevelOffset, -bevelOffset);
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                    return Rectangle.Empty;
                return rectangle;
            }

            /// <summary>
            /// True only for the OwnerDrawMonth and OwnerDrawDayAndMonth draw modes. It is false
            /// whenever no hosting calendar is found.
            /// </summary>
            private bool OwnerDrawMonth
            {
                get
                {
                    GCCalendar calendar = InnerCalendar;
                    if (calendar != null)
                    {
                        return calendar.DrawMode == CalendarDrawMode.OwnerDrawMonth || calendar.DrawMode == CalendarDrawMode.OwnerDrawDayAndMonth;
                    }
                    return false;
                }
            }

            /// <summary>
            /// Reaches the GcCalendar through the view's PartContainer. It returns null when there
            /// is no view, when the container is not a PartContainer, or when its control is not a
            /// GcCalendar.
            /// </summary>
            private GCCalendar InnerCalendar
            {
                get
                {
                    if (View != null && View.Container != null && View.Container is PartContainer)
                    {
                        return ((PartContainer)View.Container).Control as GCCalendar;
                    }
                    return null;
                }
            }
            #endregion

            /// <summary>
            ///   <para>根据视图显示的格式化日期（字符串）。(重写<see cref="CalendarUnitView.CalendarUnitData.GetHeaderString(DateTime, bool)" />。)</para>
            ///   <para>用于视图显示。获取视图显示的格式化日期字符串。</para>
            /// </summary>
            /// <param name="date">视图显示表格对应的日期值。</param>
            /// <param name="validDate">对应于<c>date</c>，指示是否为有效日期。是返回<see langword="true" />，否返回<see langword="false" />。</param>
            /// <remarks>
            ///   <para>
            /// 	用于视图显示。获取视图显示的格式化日期字符串。
            /// </para>
            /// </remarks>
            /// <returns>
            ///   返回包含视图显示的格式化文本。对应于<c>date</c>，如果<c>validDate</c>为<see langword="true" />，表示该日期是有效日期，返回一个对应的日期字符串，否则表示该日期是无效日期，返回<see cref="string.Empty" />。
            /// </returns>
            /// <seealso cref="CalendarType" />
            /// <seealso cref="GcCalendar" />
            public override string GetHeaderString(DateTime date, bool validDate)
            {
                // An empty year format or an invalid date gives no header text.
                if (YearMonthFormat.YearFormat == string.Empty || validDate == false)
                {
                    return string.Empty;
                }

                DateTime? fiscalDate = null;
                // In fiscal mode the formatter also receives the first day of the fiscal start
                // month in the date's year (April when Default). The main date is always December
                // 31 of that year.
                if (CalendarYear == CalendarYear.Fiscal)
                {
                    int firstFiscaMonth = FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth;
                    fiscalDate = new DateTime(date.Year, firstFiscaMonth, 1);
                }

                return CalendarUnitData.HeaderStr.GetText(new DateTime(date.Year, (int)Months.December, 31), YearMonthFormat.YearFormat, CalendarType.YearMonth, false, fiscalDate);
            }

            /// <summary>
            /// No header string is shown while the view is in year zero.
            /// </summary>
            internal override bool CanDisplayHeaderString()
            {
                return !IsInYearZero;
            }

            /// <summary>
            /// The selector covers the data's date range and works in whole months.
            /// </summary>
            protected override DateSelector CreateSelector()
            {
                return new DateSelector(MaxDate, MinDate, TimeUnit.Month, this);
            }

            /// <summary>
            /// <para>获取<c>date</c>对应的日期项在年月视图中的角标。</para>
            /// <para>用于计算列表控件的位置。返回指示<c>date</c>对应的日期项的角标。</para>
            /// </summary>
            /// <param name="date"><c>date</c>对应的日期</param>
            /// <returns><para>角标</para></returns>
            public override int GetItemIndex(DateTime date)
            {
                // Normal mode: index = month - 1 within Value's year, so 2020-07 gives 6. Any
                // other year gives -1.
                if (CalendarYear == CalendarYear.Normal)
                {
                    if (date.Year != Value.Year)
                    {
                        return -1;
                    }
                    return date.Month - 1;
                }
                else
                {
                    // A fiscal year Y runs from the start month of Y to the month before it in Y +
                    // 1. Example with an April start and year 2020: 2020-04 gives (4 + 12 - 4) %
                    // 12 = 0, and 2021-03 gives 11. In year zero, year is 0, so only year-1 months
                    // before the start match; 0001-02 gives 10.
                    int year = IsInYearZero ? 0 : Value.Year;
                    int firstFiscalMonth = FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth;
                    if ((date.Year == year && date.Month >= firstFiscalMonth)
                        || (date.Year == year + 1 && date.Month < firstFiscalMonth))
                    {
                        return (date.Month + 12 - firstFiscalMonth) % 12;
                    }
                    return -1;
                }
            }

            /// <summary>
            /// 获取<c>date</c>对应的日期项所占据的单元格的矩形区域。
            /// </summary>
            /// <param name="date">日期值项，如果是<c>null</c>将取当前视图的起始日期项。</param>
            /// <returns><c>date</c>对应的日期项所占据的单元格的<see cref="Rectangle" />。</returns>
            /// <remarks>
            /// <para>用于列表控件自动打开。自动打开的弹出窗口以该矩形区域作为控件显示在视图上的位置标识之一。</para>
            /// <para>返回<c>date</c>对应的日期项所占据的单元格的<see cref="Rectangle" />。例如日历控件的单元格划分为7列6行，上述为该单元格的矩形区域。</para>
            /// </remarks>
            public override Rectangle GetItemRectangle(DateTime date)
            {
                // Dates outside the displayed twelve months have no rectangle.
                int itemIndex = GetItemIndex(date);
                if (itemIndex == -1)
                {
                    return Rectangle.Empty;
                }
                return InternalLines.GetContentRectangle(itemIndex % COLUMN_COUNT, itemIndex / COLUMN_COUNT + 1);
            }

            public override DateItemType GetItemType(int index)
            {
                // Indexes outside 0 to 11 are reported as OutSide.
                if (index < 0 || index >= 12)
                {
                    return DateItemType.OutSide;
                }

                // year is the calendar year of cell 0. It is 0 in year zero, and it steps up below
                // for months that wrap past December.
                int year = IsInYearZero ? 0 : Value.Year;
                int firstFiscalMonth = CalendarYear == CalendarYear.Fiscal ? (FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth) : (int)Months.January;
                // Month of the cell. The % 12 would give 0 for December, so a sum of exactly 12 is
                // mapped back to 12; for example, an April start with index 8 gives December.
                int month = (firstFiscalMonth + index) % 12;
                if (firstFiscalMonth + index == 12)
                {
                    month = 12;
                }
                if (month < firstFiscalMonth)
                {
                    year += 1;
                }

                // Cells that would fall in year 0 or year 10000 have no DateTime. They get their
                // own types, which DrawItem draws with the trailing style.
                if (year == 0 && month >= firstFiscalMonth)
                {
                    return DateItemType.YearZero;
                }
                else if (year == 10000)
                {
                    return DateItemType.YearTenThousand;
                }

                if (year == 0 && month < firstFiscalMonth) year = 1;
                // The range test works at month granularity, so a month only partly inside MinDate
                // to MaxDate still counts as valid.
                if (year < MinDate.Year
                    || (year == MinDate.Year && month < MinDate.Month)
                    || year > MaxDate.Year
                    || (year == MaxDate.Year && month > MaxDate.Month))
                {
                    return DateItemType.OutSide;
                }

                return DateItemType.ValidDateItem;
            }

            public override DateTime? GetItemValue(int index)
            {
                // Gives null for indexes outside 0 to 11, for year-zero months and for months past
                // 9999.
                if (index < 0 || index >= 12)
                {
                    return null;
                }
                int firstFiscalMonth = CalendarYear == CalendarYear.Fiscal ? (FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth) : (int)Months.January;
                DateTime itemDate;
                // Same month computation as GetItemType: the start month plus the index, wrapped,
                // with 12 kept for December.
                int fiscalMonth = (firstFiscalMonth + index) % 12;
                if (firstFiscalMonth + index == 12)
                {
                    fiscalMonth = 12;
                }
                // Year zero is recognised only when Value is in year 1, which is where
                // YearView.Scroll parks it.
                int year = (Value.Year == 1 && IsInYearZero) ? 0 : Value.Year;
                if (year == 0 && fiscalMonth >= firstFiscalMonth)
                {
                    return null;
                }
                else if (Value.Year == 9999 && fiscalMonth < firstFiscalMonth)
                {
                    return null;
                }

                // Months before the fiscal start belong to the next calendar year. Every item is
                // the first day of its month.
                if (fiscalMonth < firstFiscalMonth)
                {
                    itemDate = new DateTime(year + 1, fiscalMonth, 1);
                }
                else
                {
                    itemDate = new DateTime(year, fiscalMonth, 1);
                }
                return itemDate;
            }

            /// <summary>
            /// Distance in fiscal years. A date whose month precedes the fiscal start is counted in
            /// the previous year. Example with an April start: 2020-02 counts as 2019 and 2021-05
            /// as 2021, giving 2. In Normal mode the start month is January, so this is a plain
            /// year difference.
            /// </summary>
            protected override int GetScrollDistance(DateTime start, DateTime end)
            {
                int firstFiscalMonth = CalendarYear == CalendarYear.Fiscal ? (FirstFiscalMonth == Months.Default ? (int)Months.April : (int)FirstFiscalMonth) : (int)Months.January;
                // 财年时需要考虑：
                // 如果start月小于起始财年月，应取start年-1；end月小于起始财年月，应取end年-1。
                int startYear = start.Year;
                int startMonth = start.Month;
                int endYear = end.Year;
                int endMonth = end.Month;
                if (startMonth < firstFiscalMonth)
                {
                    startYear--;
                }
                if (endMonth < firstFiscalMonth)
                {
                    endYear--;
                }
                return endYear - startYear;
            }

            protected override bool InternalCalSelectItem(DateTime item, TimeUnit minTimeUnit)
            {
                // A month can be selected exactly when it can take focus.
                return ((IDateSelectable)this).CanFocus(item, minTimeUnit);
            }

            protected override DateTime[] InternalGetSelectableDates(DateTime item, TimeUnit minTimeUnit)
            {
                // Day unit: the day itself, when it is inside the date range and allowed by
                // AllowSelection for its day type. Otherwise an empty array.
                if (minTimeUnit == TimeUnit.Day)
                {
                    HolidayStyle hs = null;
                    object data;
                    var styleType = GetTypeOfDay(item, ref hs, out data);

                    // 默认禁止选择时，只允许选择非常规工作日和非常规假日。
                    if (item >= MinDate && item <= MaxDate && (
                        AllowSelection == AllowSelection.All
                        || (AllowSelection == AllowSelection.Holiday
                            && (styleType == DayType.DayOfWeekHoliday
                                || styleType == DayType.ForcedHoliday
                                || styleType == DayType.Holiday
                                || styleType == DayType.OverriddenHoliday))
                        || (AllowSelection == AllowSelection.Workday
                            && (styleType == DayType.WorkingDay
                                || styleType == DayType.ForcedWorkday))))
                    {
                        return new[] { item };
                    }
                    else
                    {
                        return new DateTime[0];
                    }
                }
                else if (minTimeUnit == TimeUnit.Month)
                {
                    // Month unit: an empty array when the whole month is outside the range.
                    // Otherwise every day of the month that passes the same date and
                    // AllowSelection test. Example: with MinDate on the 15th, days 1 to 14 of that
                    // month are dropped.
                    var days = new System.Collections.Generic.List<DateTime>();

                    var year = item.Year;
                    var month = item.Month;
                    var daysInMonth = DateTime.DaysInMonth(year, month);

                    if (year < MinDate.Year
                        || (year == MinDate.Year && month < MinDate.Month)
                        || year > MaxDate.Year
                        || (year == MaxDate.Year && month > MaxDate.Month))
                    {
                        return new DateTime[0];
                    }

                    for (int i = 1; i <= daysInMonth; ++i)
                    {
                        var cur = new DateTime(year, month, i);

                        HolidayStyle hs = null;
                        object data;
                        var styleType = GetTypeOfDay(cur, ref hs, out data);

                        // 默认禁止选择时，只允许选择非常规工作日和非常规假日。
                        if (cur >= MinDate && cur <= MaxDate && (
                            AllowSelection == AllowSelection.All
                            || (AllowSelection == AllowSelection.Holiday
                                && (styleType == DayType.DayOfWeekHoliday
                                    || styleType == DayType.ForcedHoliday
                                    || styleType == DayType.Holiday
                                    || styleType == DayType.OverriddenHoliday))
                            || (AllowSelection == AllowSelection.Workday
                                && (styleType == DayType.WorkingDay
                                    || styleType == DayType.ForcedWorkday))))
                        {
                            days.Add(cur);
                        }
                    }

                    var result = new DateTime[days.Count];
                    days.CopyTo(result);
                    return result;
                }
                else
                {
                    // Any other unit yields no selectable dates.
                    return new DateTime[0];
                }
            }

            #region 内部方法

            /// <summary>
            /// Fixed Aero palette used only by DrawItem's Aero branch. There are four states
            /// (hover, selected with focus, selected without focus, hover and selected), each with
            /// back, gradient end, fore and border colours.
            /// </summary>
            private static readonly Color HoverBackColor = Color.FromArgb(251, 253, 255);
            private static readonly Color HoverEndBackColor = Color.FromArgb(243, 248, 255);
            private static readonly Color HoverForeColor = Color.FromArgb(0, 102, 204);
            private static readonly Color HoverBorderColor = Color.FromArgb(185, 215, 252);

            private static readonly Color SelectWithFocusBackColor = Color.FromArgb(236, 245, 255);
            private static readonly Color SelectWithFocusEndBackColor = Color.FromArgb(223, 238, 255);
            private static readonly Color SelectWithFocusForeColor = Color.Black;
            private static readonly Color SelectWithFocusBorderColor = Color.FromArgb(132, 172, 221);

            private static readonly Color SelectWithoutFocusBackColor = Color.FromArgb(249, 249, 249);
            private static readonly Color SelectWithoutFocusEndBackColor = Color.FromArgb(230, 230, 230);
            private static readonly Color SelectWithoutFocusForeColor = Color.Black;
            private static readonly Color SelectWithoutFocusBorderColor = Color.FromArgb(218, 218, 218);

            private static readonly Color HoverAndSelectWithFocusBackColor = Color.FromArgb(221, 236, 253);
            private static readonly Color HoverAndSelectWithFocusEndBackColor = Color.FromArgb(194, 220, 253);
            private static readonly Color HoverAndSelectWithFocusForeColor = Color.FromArgb(48, 102, 220);
            private static readonly Color HoverAndSelectWithFocusBorderColor = Color.FromArgb(132, 172, 221);

            #endregion
        }
    }
}
