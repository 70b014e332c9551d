/*
 * Picks the view that should take focus and handles mouse drags and releases over the day grids
 * and the row/column select regions. A mouse point is hit-tested against each MonthView built from
 * Data.MonthDatas, in control coordinates. In One and MultiSimple modes a drag only moves the
 * focus date. Dragging outside the client area arms one of two timers, whose ticks scroll the
 * calendar and move the focus to the same grid cell. In MultiRich mode a drag is measured against
 * OriginalSelectDate and LastOperateDate, and the change since the last move is applied to a
 * temporary selection through UpdateTempSelections; mouse-up then ends or cancels the operation.
 * The move handler and the timer ticks share _monthDataIndex, _focusDateIndexInMonthView,
 * _yearDataIndex and _focusMonthIndexInYearView.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Calendar.Rendering;

#endregion

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// 所有的视图类型都继承于此类型
    /// </summary>
    internal partial class CalendarView:BaseView
    {

        #region 方法

        /// <summary>
        /// Returns the month or year view whose data holds FocusDate. When none does, a focus after
        /// the shown range picks the last view and anything else picks the first. Example: months
        /// January to March 2024 are shown; a focus in May 2024 gives the March view, and one in
        /// November 2023 gives the January view.
        /// </summary>
        public override BaseView GetDefaultFocusedView()
        {
            if (Data.CalendarType == CalendarType.MonthDay)
            {
                // Matching uses year and month only, so any day of the focus month selects that
                // view.
                for (int i = 0; i < Data.MonthDatas.Count; i++)
                {
                    if (Data.MonthDatas[i].Year == Data.FocusDate.Year && Data.MonthDatas[i].Month == Data.FocusDate.Month)
                        return GetMonthView(Data.MonthDatas[i]);
                }
                // Reached only when no shown month matches. Only the upper bound from GetDateRange
                // decides between the last view and the first view.
                int minYear, minMonth, maxYear, maxMonth;
                Data.MonthDatas.GetDateRange(out minYear, out minMonth, out maxYear, out maxMonth);
                // Example: maxYear 2024 and maxMonth 3 with a focus in April 2024 passes the
                // second clause (same year, 4 > 3), so the last view is returned.
                if (Data.FocusDate.Year > maxYear || Data.FocusDate.Year == maxYear && Data.FocusDate.Month > maxMonth)
                    return GetMonthView(Data.MonthDatas[Data.MonthDatas.Count - 1]);
                else return GetMonthView(Data.MonthDatas[0]);
            }
            else
            {
                // Year views match through GetItemIndex, which yields -1 when the focus date is
                // not one of that view's items.
                for (int i = 0; i < Data.YearDatas.Count; i++)
                {
                    if (Data.YearDatas[i].GetItemIndex(Data.FocusDate) != -1) { return GetYearView(Data.YearDatas[i]); }
                }
                // Same clamping as the month branch: after the reported maximum gives the last
                // year view, otherwise the first.
                int minYear, minMonth, maxYear, maxMonth;
                Data.YearDatas.GetDateRange(out minYear, out minMonth, out maxYear, out maxMonth);
                if (Data.FocusDate.Year > maxYear || Data.FocusDate.Year == maxYear && Data.FocusDate.Month > maxMonth)
                    return GetYearView(Data.YearDatas[Data.YearDatas.Count - 1]);
                else return GetYearView(Data.YearDatas[0]);
            }
        }
        #endregion

        #region 方法-事件触发 For BaseCalendarView

        #region 鼠标移动事件内部处理——单选和简易多选
        /// <summary>
        /// 当鼠标按下
        /// </summary>
        /// <param name="point"></param>
        public virtual void OnMouseMoveDownInValidDay(Point point)
        {
            // Selection modes are handled in two groups. One and MultiSimple only move the focus
            // date. MultiRich grows or shrinks the drag selection. Any other mode does nothing
            // here.
            if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple || Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.One)
            {
                //超出单个月的区域
                if (!this.ClientRectangle.Contains(point))
                {
                    // Records which month holds the focus date and the grid cell index of that
                    // date, so a timer tick can land on the same cell after scrolling.
                    _monthDataIndex = Data.MonthDatas.IndexOf(((CalendarView)this).Data.FocusDate);
                    _focusDateIndexInMonthView = Data.MonthDatas[_monthDataIndex].GetDayUnitIndex(((CalendarView)this).Data.FocusDate);
                    // The point is outside the client area, and this test picks the scroll
                    // direction. With a 100×100 rectangle at 0,0 and the point (104,-20), the
                    // distance above the top (20) exceeds the distance past the right edge
                    // (104-99=5), so the calendar scrolls backward.
                    if (((CalendarView)this).ClientRectangle.Y - point.Y > point.X - (((CalendarView)this).ClientRectangle.X + ((CalendarView)this).ClientRectangle.Width - 1)
                        || ((CalendarView)this).ClientRectangle.X - point.X > point.Y - (((CalendarView)this).ClientRectangle.Y + ((CalendarView)this).ClientRectangle.Height - 1))
                    {//往左上角超出
                        // Only one timer runs at a time. Turning the forward timer off first means
                        // that reversing direction cannot leave both scrolling.
                        _addForOutOfControlTimer.Enabled = false;
                        _reduceForOutOfControlTimer.Enabled = true;
                        // disX is the distance beyond the crossed edge. When the point is both
                        // left of and above the rectangle, the vertical distance is assigned
                        // second and wins.
                        int disX = 0;
                        if (point.X < ((CalendarView)this).ClientRectangle.X)
                            disX = ((CalendarView)this).ClientRectangle.X - point.X;

                        if (point.Y < ((CalendarView)this).ClientRectangle.Y)
                            disX = ((CalendarView)this).ClientRectangle.Y - point.Y;
                        // The farther out the pointer is, the faster the scroll: over 100 px gives
                        // 50 ms, 51–100 px gives 150 ms, and anything else gives 450 ms. Example:
                        // 120 px above the top fires every 50 ms.
                        _reduceForOutOfControlTimer.Interval = disX > 100 ? 50 : disX > 50 ? 150 : 450;

                    }
                    else
                    {//往右下角超出
                        // Mirror case: the point is past the right or bottom edge, so the forward
                        // timer runs and the backward one stops.
                        _reduceForOutOfControlTimer.Enabled = false;
                        _addForOutOfControlTimer.Enabled = true;
                        int disX = 0;
                        if (point.X >= ((CalendarView)this).ClientRectangle.X + ((CalendarView)this).ClientRectangle.Width)
                            disX = point.X - (((CalendarView)this).ClientRectangle.X + ((CalendarView)this).ClientRectangle.Width);

                        if (point.Y >= ((CalendarView)this).ClientRectangle.Y + ((CalendarView)this).ClientRectangle.Height)
                            disX = point.Y - (((CalendarView)this).ClientRectangle.Y + ((CalendarView)this).ClientRectangle.Height);
                        // Same distance-to-interval table as the backward case, measured from the
                        // right or bottom edge.
                        _addForOutOfControlTimer.Interval = disX > 100 ? 50 : disX > 50 ? 150 : 450;
                    }
                }
                else
                {//月视图区域内上，遍历月视图集合对象点击的月视图
                    // The point is back inside, so both auto-scroll timers stop before
                    // hit-testing.
                    _addForOutOfControlTimer.Enabled = false;
                    _reduceForOutOfControlTimer.Enabled = false;
                    MonthView monthView;
                    // The loop moves past a view when its hit cell is not a day cell, and stops at
                    // the first view whose cell is a valid or trailing day.
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            DateTimeEx currentDate;
                            // PointControlToView converts the control point into the view's own
                            // coordinates before the cell is looked up.
                            var type = monthView.PointInView(monthView.PointControlToView(point), out currentDate);
                            if (type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                            {
                                // Trailing days of neighbouring months also take the focus, not
                                // only days of the view's own month.
                                UpdateFocusDate(currentDate.BaseDate, false);
                                break;
                            }
                        }
                    }
                }

            }
            else if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
            {
                //超出单个月的区域
                if (!this.ClientRectangle.Contains(point))
                {
                    // OperateRS is raised while the pointer is outside the client area and cleared
                    // again once it returns inside.
                    OperateRS = true;
                }
                else
                {
                    OperateRS = false;
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            DateTimeEx currentDate;
                            MonthDayType type;
                            // This overload returns a state as well as the cell type. Processing
                            // goes on only when the state equals 4 and the cell is not None,
                            // YearZero or YearTenThousand.
                            int state = monthView.PointInView(monthView.PointControlToView(point), out currentDate, out type);
                            if (state != 4) return;
                            if (type == MonthDayType.None || type == MonthDayType.YearZero || type == MonthDayType.YearTenThousand)
                            {
                                return;
                            }
                            // An OutSide cell is clamped: a date at or before MinDate becomes
                            // MinDate, and any other date becomes MaxDate.
                            if (type == MonthDayType.YearZero) currentDate = new DateTimeEx(Data.MinDate);
                            else if (type == MonthDayType.YearTenThousand) currentDate = new DateTimeEx(Data.MaxDate);
                            else if (type == MonthDayType.OutSide) currentDate = currentDate.CompareTo(Data.MinDate) <= 0 ? new DateTimeEx(Data.MinDate) : new DateTimeEx(Data.MaxDate);
                            // Blank cells snap to the month's edges: PreBlank becomes day 1 and
                            // PostBlank becomes the last day. Example: a post-blank in February
                            // 2023 becomes 28 February, since DaysInMonth returns 28.
                            if (type == MonthDayType.PreBlank)
                            {
                                currentDate = new DateTimeEx(new DateTime(monthView.Data.Year, monthView.Data.Month, 1));
                            }
                            else if (type == MonthDayType.PostBlank)
                            {
                                currentDate = new DateTimeEx(new DateTime(monthView.Data.Year, monthView.Data.Month, DateTime.DaysInMonth(monthView.Data.Year, monthView.Data.Month)));
                            }
                            Font32 nullFont;
                            // MouseMoveDate follows the pointer in two cases. The first is a
                            // FlatButton focus rectangle whose day style has a non-zero bevel
                            // width. The second is Aero.
                            if (Data.FocusRectangle == GrapeCity.Win.Calendar.FocusRectangle.FlatButton && monthView.Data.GetDayStyle(false, out nullFont).Bevel.Width != 0 || Data.FocusRectangle == GrapeCity.Win.Calendar.FocusRectangle.Aero) MouseMoveDate = currentDate;
                            // If the pointer is still on the date handled by the last move, there
                            // is nothing to recompute.
                            if (LastOperateDate.Equals(currentDate)) return;
                            // comp1 > 0 means the previous drag end is before the anchor, comp2 >
                            // 0 means the current date is before the anchor, and comp3 > 0 means
                            // the current date is before the previous end. Example: anchor the
                            // 10th, previous end the 5th, current the 7th gives comp1 > 0, comp2 >
                            // 0 and comp3 < 0.
                            int comp1 = DateTime.Compare(OriginalSelectDate.BaseDate, LastOperateDate.BaseDate);
                            int comp2 = DateTime.Compare(OriginalSelectDate.BaseDate, currentDate.BaseDate);
                            int comp3 = DateTime.Compare(LastOperateDate.BaseDate, currentDate.BaseDate);
                            // In this branch the previous drag end lies before the anchor, so the
                            // selection was running backward. The else branch covers a previous
                            // end on or after the anchor.
                            if (comp1 > 0)
                            {//结束位置起始位置后面，反选
                                // The current date is still at or before the anchor, so the span
                                // from the anchor to the old end is replaced by the span to the
                                // new end. Example: anchor 10, old end 5, new end 7: dates 5–10
                                // are removed and 7–10 are added.
                                if (comp2 >= 0)
                                {//记时结束日期仍然在反选区域内
                                    TimeSpan ts = (currentDate.BaseDate - OriginalSelectDate.BaseDate);
                                    // With a Ctrl effect, only the dates that
                                    // GetDateArrayFromSelections returns are touched. In ToDelete
                                    // mode the old span is re-added and the new span removed, the
                                    // reverse of the normal add/remove order.
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] lastDateArray = monthView.GetDateArray(OriginalSelectDate.BaseDate, LastOperateDate.BaseDate, false, true);
                                        DateTime[] currentDateArray = monthView.GetDateArray(OriginalSelectDate.BaseDate, currentDate.BaseDate, false, true);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                        {
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(lastDateArray, true), CollectionChangeAction.Add);
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArray, true), CollectionChangeAction.Remove);
                                        }
                                        else
                                        {
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(lastDateArray, false), CollectionChangeAction.Remove);
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArray, false), CollectionChangeAction.Add);
                                        }
                                    }
                                    else if ((AllowRowSelect && Math.Abs(ts.Days) + 1 > 8) || RowSelect)
                                    {
                                        RowSelect = true;
                                        DateTime firstDateInRow, lastDateInRow, newLastDateInRow;
                                        // The second call overwrites firstDateInRow with the
                                        // current date's row value. The Refresh range therefore
                                        // runs from the anchor row's second reported bound to the
                                        // current row's first, replacing the temporary selection
                                        // with whole rows.
                                        MonthView.GetFirstLastDateInRow(OriginalSelectDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out lastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out newLastDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(lastDateInRow, firstDateInRow, true, true), CollectionChangeAction.Refresh);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(OriginalSelectDate.BaseDate, LastOperateDate.BaseDate, false, true), CollectionChangeAction.Remove);
                                        UpdateTempSelections(monthView.GetDateArray(OriginalSelectDate.BaseDate, currentDate.BaseDate, false, true), CollectionChangeAction.Add);
                                    }
                                }
                                else if (comp3 > 0)
                                {//当前点击日期在之前点击日期之前并大于起始日期
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] delDayArray = monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, false);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(delDayArray, true), CollectionChangeAction.Add);
                                        else UpdateTempSelections(monthView.GetDateArrayFromSelections(delDayArray, false), CollectionChangeAction.Remove);
                                    }
                                    else if (RowSelect)
                                    {
                                        DateTime firstDateInRow, lastDateInRow, newLastDateInRow;
                                        MonthView.GetFirstLastDateInRow(LastOperateDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out lastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out newLastDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(newLastDateInRow, lastDateInRow, false, true), CollectionChangeAction.Remove);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, false), CollectionChangeAction.Remove);
                                    }

                                }
                                else
                                {//当前点击日期在原始点击日期之后，发生了从右到左的变化
                                    TimeSpan ts = (currentDate.BaseDate - OriginalSelectDate.BaseDate);
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] currentDateArry = monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, true);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, true), CollectionChangeAction.Remove);
                                        else UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, false), CollectionChangeAction.Add);
                                    }
                                    else if (AllowRowSelect && Math.Abs(ts.Days) + 1 > 8 && !RowSelect)//在起始行粘贴
                                    {
                                        RowSelect = true;
                                        DateTime firstDateInRow, lastDateInRow, newLastDateInRow;
                                        MonthView.GetFirstLastDateInRow(OriginalSelectDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out lastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out newLastDateInRow, out lastDateInRow);

                                        UpdateTempSelections(monthView.GetDateArray(firstDateInRow, lastDateInRow, true, true), CollectionChangeAction.Refresh);
                                    }
                                    else if (RowSelect)
                                    {//在不是起始行粘贴时，需补全整行内容
                                        DateTime firstDateInRow, lastDateInRow, newDateInRow;
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out newDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, newDateInRow, false, true), CollectionChangeAction.Add);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, true), CollectionChangeAction.Add);
                                    }
                                }
                            }
                            else
                            {//正选
                                // The current date has moved before the anchor. As in the backward
                                // case, the anchor-to-old-end span is swapped for the
                                // anchor-to-new-end span.
                                if (comp2 > 0)
                                {//结束位置仍在起始位置前面，同样的反选，只不过时间来回在移动。
                                    TimeSpan ts = (currentDate.BaseDate - OriginalSelectDate.BaseDate);
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] lastDateArray = monthView.GetDateArray(OriginalSelectDate.BaseDate, LastOperateDate.BaseDate, false, true);
                                        DateTime[] currentDateArray = monthView.GetDateArray(OriginalSelectDate.BaseDate, currentDate.BaseDate, false, true);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                        {
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(lastDateArray, true), CollectionChangeAction.Add);
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArray, true), CollectionChangeAction.Remove);
                                        }
                                        else
                                        {
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(lastDateArray, false), CollectionChangeAction.Remove);
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArray, false), CollectionChangeAction.Add);
                                        }
                                    }
                                    else if ((AllowRowSelect && Math.Abs(ts.Days) + 1 > 8) || RowSelect)
                                    {

                                        RowSelect = true;
                                        DateTime firstDateInRow, lastDateInRow, newFirstDateInRow;
                                        MonthView.GetFirstLastDateInRow(OriginalSelectDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out lastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out newFirstDateInRow, out lastDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(firstDateInRow, lastDateInRow, true, true), CollectionChangeAction.Refresh);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(OriginalSelectDate.BaseDate, LastOperateDate.BaseDate, false, true), CollectionChangeAction.Remove);
                                        UpdateTempSelections(monthView.GetDateArray(OriginalSelectDate.BaseDate, currentDate.BaseDate, false, true), CollectionChangeAction.Add);
                                    }
                                }
                                else if (comp3 > 0)
                                {//当前点击日期在之前点击日期之前并大于起始日期
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] currentDateArry = monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, false);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, true), CollectionChangeAction.Add);
                                        else UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, false), CollectionChangeAction.Remove);
                                    }
                                    else if (RowSelect)
                                    {
                                        DateTime firstDateInRow, lastDateInRow, newLastDateInRow;
                                        MonthView.GetFirstLastDateInRow(LastOperateDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out newLastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out lastDateInRow, out newLastDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(lastDateInRow, newLastDateInRow, false, true), CollectionChangeAction.Remove);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, false), CollectionChangeAction.Remove);
                                    }

                                }
                                else
                                {//当前点击日期在原始点击日期之后，发生了从右到左的变化
                                    TimeSpan ts = (currentDate.BaseDate - OriginalSelectDate.BaseDate);
                                    if (CtrlKeyEffect != CtrlKeyEffect.None)
                                    {
                                        DateTime[] currentDateArry = monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, true);
                                        if (CtrlKeyEffect == CtrlKeyEffect.ToDelete)
                                            UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, true), CollectionChangeAction.Remove);
                                        else UpdateTempSelections(monthView.GetDateArrayFromSelections(currentDateArry, false), CollectionChangeAction.Add);
                                    }
                                    else if (AllowRowSelect && Math.Abs(ts.Days) + 1 > 8 && !RowSelect)//在起始行粘贴
                                    {
                                        RowSelect = true;
                                        DateTime firstDateInRow, lastDateInRow, newFirstDateInRow;
                                        MonthView.GetFirstLastDateInRow(OriginalSelectDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out lastDateInRow);
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out newFirstDateInRow, out lastDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(lastDateInRow, firstDateInRow, true, true), CollectionChangeAction.Refresh);
                                    }
                                    else if (RowSelect)
                                    {//在不是起始行粘贴时，需补全整行内容
                                        DateTime firstDateInRow, lastDateInRow, newDateInRow;
                                        MonthView.GetFirstLastDateInRow(currentDate.BaseDate, (int)monthView.Data.InternalFirstDayOfWeek, out firstDateInRow, out newDateInRow);
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, newDateInRow, false, true), CollectionChangeAction.Add);
                                    }
                                    else
                                    {
                                        UpdateTempSelections(monthView.GetDateArray(LastOperateDate.BaseDate, currentDate.BaseDate, true, true), CollectionChangeAction.Add);
                                    }
                                }
                            }
                            // The next move's comp1 and comp3 are measured against this stored
                            // date, so it must be updated after every applied change.
                            LastOperateDate = currentDate;
                            if (type != MonthDayType.None && type != MonthDayType.YearZero && type != MonthDayType.YearTenThousand) UpdateFocusDate(currentDate.BaseDate, false);
                            // Only the first month view containing the point is processed.
                            break;
                        }
                    }
                    // Runs whether or not a view matched, and re-applies the current focus date.
                    UpdateFocusDate(Data.FocusDate, false);

                }
            }

        }
        #region 鼠标移动的时候，超出了控件的范围，保存鼠标移动时，鼠标所在的对应的月日期、按鼠标点击的时间
        /// <summary>
        /// 鼠标超出了控件范围后加运算，保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddForOutOfControlTimerTick(object sender, EventArgs e)
        {
            // Forward auto-scroll tick. It depends on the month or year indices being valid for
            // the current layout when the timer fires.
            if (Data.CalendarType == CalendarType.MonthDay)
            {
                // Scrolls 12 months when exactly 12 months are shown and FirstMonthInView is
                // non-zero, otherwise 1. Example: a three-month layout moves one month per tick.
                Scroll((Data.MonthDatas.Count == 12 && Data.FirstMonthInView != 0) ? 12 : 1, CalendarUnitView.ScrollLevel.Month, false, false);
                MonthDayType mdt;
                DateTimeEx currentDate;
                // After the scroll, the same cell index is read from the month at _monthDataIndex.
                // Blank cells move the index one row (7 cells) toward the month's days. Example: a
                // pre-blank at index 2 becomes index 9, the same weekday one row lower.
                while (true)
                {
                    currentDate = Data.MonthDatas[_monthDataIndex].GetDate(_focusDateIndexInMonthView, out mdt);
                    // A cell beyond the calendar range ends the search at MaxDate, so the focus
                    // cannot scroll past the maximum.
                    if (mdt == MonthDayType.OutSide || mdt == MonthDayType.YearZero || mdt == MonthDayType.YearTenThousand)
                    {
                        currentDate = new DateTimeEx(Data.MaxDate);
                        break;
                    }
                    if (mdt == MonthDayType.PreBlank)
                    {
                        _focusDateIndexInMonthView += 7;
                    }
                    else if (mdt == MonthDayType.PostBlank)
                    {
                        _focusDateIndexInMonthView -= 7;
                    }
                    else
                    {
                        break;
                    }
                }

                // After the focus moves, both indices are re-derived from Data.FocusDate, so the
                // next tick starts from where the focus actually is.
                UpdateFocusDate(currentDate.BaseDate, false);
                _monthDataIndex = Data.MonthDatas.IndexOf(Data.FocusDate);
                _focusDateIndexInMonthView = Data.MonthDatas[_monthDataIndex].GetDayUnitIndex(Data.FocusDate);
            }
            else
            {
                // Year layout: scrolls one year step and reads the month item at the saved index.
                // Out-of-range items become MaxDate, and the focus is set through
                // Selector.InternalFocusedItem.
                Scroll(1, CalendarUnitView.ScrollLevel.Year, false, false);
                var dateTime = Data.YearDatas[_yearDataIndex].GetItemValue(_focusMonthIndexInYearView);
                var dateItemType = Data.YearDatas[_yearDataIndex].GetItemType(_focusMonthIndexInYearView);
                if (dateItemType == DateItemType.OutSide || dateItemType == DateItemType.YearZero || dateItemType == DateItemType.YearTenThousand)
                {
                    dateTime = Data.MaxDate;
                }
                Data.YearDatas.Selector.InternalFocusedItem = dateTime.Value;
                // Both year indices are read back from Data.FocusDate for the next tick.
                _yearDataIndex = Data.YearDatas.IndexOf(Data.FocusDate);
                _focusMonthIndexInYearView = Data.YearDatas[_yearDataIndex].GetItemIndex(Data.FocusDate);
            }
        }
        /// <summary>
        /// 鼠标超出了控件范围后减运算，保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ReduceForOutOfControlTimerTick(object sender, EventArgs e)
        {
            // Backward counterpart of the forward tick. It scrolls by negative amounts and clamps
            // to MinDate instead of MaxDate.
            if (Data.CalendarType == CalendarType.MonthDay)
            {
                // Example: with 12 months shown and a non-zero FirstMonthInView, each tick moves
                // back a whole year of months.
                Scroll((Data.MonthDatas.Count == 12 && Data.FirstMonthInView != 0) ? -12 : -1, CalendarUnitView.ScrollLevel.Month, false, false);
                MonthDayType mdt;
                DateTimeEx currentDate;
                while (true)
                {
                    // The blank-cell walk matches the forward tick: ±7 per step keeps the same
                    // weekday column.
                    currentDate = Data.MonthDatas[_monthDataIndex].GetDate(_focusDateIndexInMonthView, out mdt);
                    if (mdt == MonthDayType.OutSide || mdt == MonthDayType.YearZero || mdt == MonthDayType.YearTenThousand)
                    {
                        // Running past the earliest shown range stops at MinDate.
                        currentDate = new DateTimeEx(Data.MinDate);
                        break;
                    }
                    if (mdt == MonthDayType.PreBlank)
                    {
                        _focusDateIndexInMonthView += 7;
                    }
                    else if (mdt == MonthDayType.PostBlank)
                    {
                        _focusDateIndexInMonthView -= 7;
                    }
                    else
                    {
                        break;
                    }
                }


                // The indices are refreshed from the new focus date so repeated ticks keep
                // stepping from it.
                UpdateFocusDate(currentDate.BaseDate, false);
                _monthDataIndex = Data.MonthDatas.IndexOf(Data.FocusDate);
                _focusDateIndexInMonthView = Data.MonthDatas[_monthDataIndex].GetDayUnitIndex(Data.FocusDate);
            }
            else
            {
                // Year layout moves back one year step. Out-of-range items become MinDate before
                // the focus is set through the selector.
                Scroll(-1, CalendarUnitView.ScrollLevel.Year, false, false);
                var dateTime = Data.YearDatas[_yearDataIndex].GetItemValue(_focusMonthIndexInYearView);
                var dateItemType = Data.YearDatas[_yearDataIndex].GetItemType(_focusMonthIndexInYearView);
                if (dateItemType == DateItemType.OutSide || dateItemType == DateItemType.YearZero || dateItemType == DateItemType.YearTenThousand)
                {
                    dateTime = Data.MinDate;
                }
                Data.YearDatas.Selector.InternalFocusedItem = dateTime.Value;
                // Both year indices are read back from Data.FocusDate for the next tick.
                _yearDataIndex = Data.YearDatas.IndexOf(Data.FocusDate);
                _focusMonthIndexInYearView = Data.YearDatas[_yearDataIndex].GetItemIndex(Data.FocusDate);
            }

        }
        #endregion
        #endregion

        #region 鼠标移动事件内部处理-----行列选择
        /// <summary>
        /// 判断是否点击在行与列的选择区域
        /// </summary>
        /// <param name="point"></param>
        protected virtual void OnMouseMoveOnRowColumnSelectRgn(Point point)
        {

            // In None and MultiSimple modes the move is passed to the first month view whose
            // rectangle contains the point. One mode is not handled here.
            if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.None || Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple)
            {
                MonthView monthView;
                for (int i = 0; i < Data.MonthDatas.Count; i++)
                {
                    monthView = GetMonthView(Data.MonthDatas[i]);
                    if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                    {
                        monthView.InternalMouseMoveOnRowColumnSelectRgnProcess(point);
                        break;
                    }
                }
            }
            else if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
            {//多选时才合理
                //超出单个月的区域
                if (!this.ClientRectangle.Contains(point))
                {
                    OperateRS = true;
                }
                else
                {
                    OperateRS = false;
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            monthView.InternalMouseMoveOnRowColumnSelectRgnProcess(point);
                            break;
                        }
                    }
                    // Re-applied after the view has processed the row/column move, even when no
                    // view matched.
                    UpdateFocusDate(Data.FocusDate, false);
                }
            }
        }

        #endregion

        #region 鼠标松开事件内部处理-----单选
        /// <summary>
        /// Mouse-up on a row or column header region. In MultiSimple and None modes, a release
        /// outside the client area calls RestoreOriginalStatus. A release inside is passed to the
        /// view, and the focus is then re-applied with true.
        /// </summary>
        protected virtual void OnMouseUpOnRowColumnSelectRgn(Point point)
        {
            if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple || Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.None)
            {
                //不在单个月的大矩形范围内就恢复原始状态
                if (!this.ClientRectangle.Contains(point)) RestoreOriginalStatus();
                else
                {
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            monthView.InternalMouseUpOnRowColumnSelectRgnProcess(point);
                            break;
                        }
                    }
                    UpdateFocusDate(Data.FocusDate, true);
                }

            }
            else if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
            {
                //!!!!!点击的时候位于范围的空白处
                if (!this.ClientRectangle.Contains(point))
                {
                    CancelOperation();
                }
                else
                {
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            monthView.InternalMouseUpOnRowColumnSelectRgnProcess(point);
                            break;
                        }
                    }
                    EndOperation();
                    RowSeleting = false;
                    ColumnSelecting = false;
                }
            }
        }

        #endregion

        #region 鼠标松开事件内部处理---单选和简易多选
        /// <summary>
        /// Mouse-up after a day drag. In One and MultiSimple modes, the released day cell becomes
        /// the focus and is passed to UpdateSelectedDate with Remove. If no view yields a day cell,
        /// the existing focus date is used the same way.
        /// </summary>
        protected virtual void OnMouseUpDownInValidDay(Point point)
        {
            if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple || Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.One)
            {
                //不在单个月的大矩形范围内就恢复原始状态
                if (!this.ClientRectangle.Contains(point)) RestoreOriginalStatus();
                else
                {
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);
                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            DateTimeEx currentDate;
                            MonthDayType type;
                            monthView.PointInView(monthView.PointControlToView(point), out currentDate, out type);
                            // Valid days and trailing days both count. The return skips the
                            // fallback that follows the loop.
                            if (type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                            {
                                UpdateFocusDate(currentDate.BaseDate, true);
                                UpdateSelectedDate(new DateTime[] { currentDate.BaseDate }, System.ComponentModel.CollectionChangeAction.Remove);
                                return;
                            }
                        }
                    }
                    UpdateFocusDate(Data.FocusDate, true);
                    UpdateSelectedDate(new DateTime[] { Data.FocusDate }, System.ComponentModel.CollectionChangeAction.Remove);

                }
            }
            else if (Data.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
            {
                //!!!!!点击的时候位于范围的空白处
                if (!this.ClientRectangle.Contains(point))
                    CancelOperation();
                else
                {
                    MonthView monthView;
                    for (int i = 0; i < Data.MonthDatas.Count; i++)
                    {
                        monthView = GetMonthView(Data.MonthDatas[i]);

                        if ((new Rectangle(monthView.Location, monthView.Size)).Contains(point))
                        {
                            DateTimeEx currentDate;
                            MonthDayType type;
                            bool isTempIntrailing = false;
                            monthView.PointInView(monthView.PointControlToView(point), out currentDate, out type);
                            // For a trailing cell, IsTempInTrailing is asked about the leading
                            // side (true for PreTrail) or the trailing side. The answer is passed
                            // on to UpdateFocusDate. Other day cells pass false.
                            if (type == MonthDayType.ValidDay || type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                            {
                                if (type == MonthDayType.PreTrail || type == MonthDayType.PostTrail)
                                    isTempIntrailing = monthView.IsTempInTrailing(type == MonthDayType.PreTrail);
                                UpdateFocusDate(currentDate.BaseDate, isTempIntrailing);
                                break;
                            }
                        }
                    }
                    // Runs even when no day cell was hit, so a release anywhere inside completes
                    // the pending operation.
                    EndOperation();
                }
            }
        }
        #endregion
        #endregion
    }
}
