/*
 * Implements the data side of one month grid. It holds event handlers that keep selections and
 * styles consistent with the calendar's settings, resolves default styles, and maps dates to grid
 * cells. Dates pass through the SelectionAdding handlers, which drop any outside MinDate..MaxDate
 * or rejected by AllowSelection; the CollectionChanged handlers then repaint only the affected
 * cells through GetDayUnitRectangle. When weekday or holiday settings change, FiltrateSelectDate
 * prunes SelectedDate and Selections with the same rule. The style getters return the stored
 * style, a clone with the control Font filled in, or a fresh default, so their results are never
 * null. RectanglesInView splits a month area into header, arrow, zoom and content rectangles, and
 * GetDayUnitRectangle and DrawWeekIndex both number content rows from 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Calendar;
using System.Collections;
namespace GrapeCity.Win.Views
{
	/// <summary>
	/// 実装クラス
	/// </summary>
	internal partial class MonthView
	{
		#region "MonthData クラス"
		internal partial class MonthData : BaseViewData
		{
#region override

            // 週番号の描画
            internal void DrawWeekIndex(GrapeCity.Win.Drawing.Graphics32 g32, GrapeCity.Win.Calendar.Style weekIndexStyle, GrapeCity.Win.Drawing.Font32 font32)
            {
                // Draws the week-number column. Labels for the visible rows are first built into a
                // seven-slot array indexed by grid row, then every slot is drawn into its row's
                // index rectangle. Slot 0 is never filled, so the first rectangle gets a null
                // label; content rows start at 1, matching the row numbering in
                // GetDayUnitRectangle.
                if (!ShowWeekNumber)
                    return;

                int trailingCount;
                int trailingDays;
                GetUnDisplayTrailingDays(out trailingCount, out trailingDays);

                // The two hidden-day counts decide which rows carry a label. A trailingCount below
                // 7 starts labelling at row 1, and 7 or more at row 2. A trailingDays of 14 stops
                // at row 4, below 7 at row 6, and any other value at row 5.
                int startIndex = trailingCount < 7 ? 1 : 2;
                int endIndex = trailingDays == 14 ? 4 : (trailingDays < 7 ? 6 : 5);

                // Converted to int so it can be compared with DayOfWeek values, where Sunday is 0.
                int firstDayOfWeek = (int)InternalFirstDayOfWeek;

                // 初日の週番号算出
                int weekIndex = GetWeekIndex(Year, Month, 1, firstDayOfWeek, false);

                // 最終日を含む週が＋1週になるとき
                if (trailingCount == 0 && EmptyRows == EmptyRows.StartEmpty)
                {
                    // For years DateTime can represent (1 to 9999), the weekday of the 1st and the
                    // month length come from DateTime. Other years read the per-month tables in
                    // MonthDataCollection, indexed by Month - 1.
                    int yearStartDayOfWeek = (Year > 0 && Year < 10000)
                        ? (int)new DateTime(Year, Month, 1).DayOfWeek : CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
                    int yearStartDayOfMonth = (Year > 0 && Year < 10000)
                        ? DateTime.DaysInMonth(Year, Month) : CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[Month - 1];
                    // A 28-day month that begins exactly on the first day of the week fills four
                    // rows. Under StartEmpty, GetDayUnitIndex puts a whole empty week before it,
                    // so the first labelled row (row 1, since trailingCount is 0) belongs to the
                    // week before the 1st, and its number is one less.
                    if (yearStartDayOfWeek == firstDayOfWeek && yearStartDayOfMonth == 28)
                    {
                        weekIndex--;
                    }
                }

                // 最終日の週番号算出
                int lastIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, false);

                string[] weekIndexes = new string[7];

                // Each row normally takes the next consecutive number. The row whose running
                // number reaches the week of December 31 is relabelled, and the count restarts
                // after it.
                for (int row = startIndex; row <= endIndex; row++)
                {
                    // When the running number equals the number of the week holding December 31,
                    // the label comes from GetWeekIndex called with true. If that label is above
                    // 1, the next row restarts at 1; otherwise the next row continues from it.
                    // Example: a label of 53 is followed by 1, and a label of 1 is followed by 2.
                    if (weekIndex == lastIndex)
                    {
                        // 最終日をかぶる週のとき
                        weekIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, true);
                        weekIndexes[row] = weekIndex.ToString();
                        if (weekIndex > 1)
                        {
                            weekIndex = 1;
                        }
                        else
                        {
                            weekIndex++;
                        }
                    }
                    else
                    {
                        weekIndexes[row] = weekIndex.ToString();
                        weekIndex++;
                    }
                }

                // All seven index rectangles are drawn, including rows outside
                // startIndex..endIndex, whose labels stay null.
                for (int i = 0; i < 7; i++)
                {
                    System.Drawing.Rectangle rect = InternalLines.GetIndexRectangle(i);
                    DrawWeekIndexStyle(g32, rect, weekIndexStyle, weekIndexes[i], font32);
                }
            }
            /// <summary>
            /// 仮号選択週イベントハンドラ
            /// </summary>
            public void TempSelectionAdding(object sender, SelectionAddingEventArgs e)
            {
                // Null or empty input is left untouched and nothing is filtered.
                if (e.Dates == null || e.Dates.Length == 0)
                {
                    return ;
                }

                // Accepted dates are collected and written back as a new array. Rejected dates are
                // dropped silently, so e.Dates can shrink to zero length when every date fails.
                ArrayList list = new ArrayList();
                // Declared once outside the loop and passed by ref, so whatever GetTypeOfDay
                // leaves in it is carried into the call for the next date.
                HolidayStyle holidayStyle = null;
                object holiday;

                // 設定可能な範囲外をチェックする
                for (int i = 0; i < e.Dates.Length; i++)
                {
                    DateTime date = (DateTime)e.Dates[i];

                    // Min/Maxチェック
                    if (date > MaxDate || date < MinDate)
                    {
                        continue;
                    }

                    // 日付属性による設定可能チェック
                    DayType dayType = GetTypeOfDay(date, ref holidayStyle, out holiday);
                    // This selectability rule is shared with SelectionsSelectionAdding and
                    // FiltrateSelectDate. Holiday mode rejects Normal and ForcedWorkday days,
                    // Workday mode rejects the four holiday kinds, and any other AllowSelection
                    // value accepts every day type. The three copies must stay identical, or
                    // adding and later pruning will disagree.
                    if ((AllowSelection == AllowSelection.Holiday
                        && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                        ||
                        (AllowSelection == AllowSelection.Workday
                        && (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
                        )
                    {
                        continue;
                    }
                    list.Add(date);
                }

                DateTime[] dates = new DateTime[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    dates[i] = (DateTime)list[i];
                }

                e.Dates = dates;
            }
            /// <summary>
            /// 仮号選択週イベントハンドラ
            /// </summary>
            public void TempSelectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
            {
                // Repaints only the cells of the dates that changed, and nothing at all when the
                // view's DirectDrawMerge is set. Dates with no visible cell map to
                // Rectangle.Empty.
                if (IsAttached) {
					if (((MonthView)View).DirectDrawMerge)
						return;
					if (e.Element is DateTime)
                        View.Refresh(GetDayUnitRectangle((DateTime)e.Element), false, true, true);
                    else
                    {
                        // Any element that is not a single DateTime is taken to be a DateTime
                        // array from a bulk change.
                        DateTime[] array = (DateTime[])e.Element;
                        for (int i = 0; i < array.Length; i++)
                        {
                            View.Refresh(GetDayUnitRectangle(array[i]), false, true, true);
                        }
                    }
                }
            }
            /// <summary>
            /// Header, title, day and week-index styles carry fonts, borders and bevels that can
            /// change cell sizes, so their handlers rebuild the whole layout rather than only
            /// repainting.
            /// </summary>
            public void LinesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            public void HeaderStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            public void TitleStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            public void DayStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            internal void WeekIndexStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                RefreshLayout();
            }
            public void SelectionStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Selection and trailing sub-style changes repaint the whole client area without
                // RefreshLayout, and only while the month is attached to a view.
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            public void TrailingStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            public void StylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) {
                // Only removals matter here. Any of DayStyle, TitleStyle or HeaderStyle that was
                // removed is set to null, so GetDayStyle, GetTitleStyle and GetHeaderStyle fall
                // back to their built-in defaults instead of a style no longer in the collection.
                if (e.Action == System.ComponentModel.CollectionChangeAction.Remove) {
                    // A bulk removal passes a Style array; otherwise e.Element is a single style,
                    // compared by reference.
                    if (e.Element is System.Array) {
                        GrapeCity.Win.Calendar.Style[] array = (GrapeCity.Win.Calendar.Style[])e.Element;
                        if (System.Array.IndexOf(array, DayStyle) != -1)
                            DayStyle = null;
                        if (System.Array.IndexOf(array, TitleStyle) != -1)
                            TitleStyle = null;
                        if (System.Array.IndexOf(array, HeaderStyle) != -1)
                            HeaderStyle = null;
                    } else {
                        if (e.Element == DayStyle)
                            DayStyle = null;
                        if (e.Element == TitleStyle)
                            TitleStyle = null;
                        if (e.Element == HeaderStyle)
                            HeaderStyle = null;
                    }
                }
            }
            public void SubStylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e) {
                // Follows the same pattern for sub-styles, but a removed sub-style is also cleared
                // from every day-of-week style in InnerDayOfWeekStyles and from every holiday
                // style, since those hold their own SubStyle references.
                if (e.Action == System.ComponentModel.CollectionChangeAction.Remove) {
                    DayOfWeekStyle[] styles = InnerDayOfWeekStyles;
                    if (e.Element is System.Array) {
                        GrapeCity.Win.Calendar.SubStyle[] array = (GrapeCity.Win.Calendar.SubStyle[])e.Element;
                        if (System.Array.IndexOf(array, SelectionStyle) != -1)
                            SelectionStyle = null;
                        if (System.Array.IndexOf(array, TrailingStyle) != -1)
                            TrailingStyle = null;
                        for (int i = 0; i < styles.Length; i++) {
                            if (System.Array.IndexOf(array, styles[i].SubStyle) != -1)
                                styles[i].SubStyle = null;
                        }
                        for (int i = 0; i < HolidayStyles.Count; i++) {
                            if (System.Array.IndexOf(array, HolidayStyles[i].SubStyle) != -1)
                                HolidayStyles[i].SubStyle = null;
                        }
                    } else {
                        if (e.Element == SelectionStyle)
                            SelectionStyle = null;
                        if (e.Element == TrailingStyle)
                            TrailingStyle = null;
                        for (int i = 0; i < styles.Length; i++) {
                            if (e.Element == styles[i].SubStyle)
                                styles[i].SubStyle = null;
                        }
                        for (int i = 0; i < HolidayStyles.Count; i++) {
                            if (e.Element == HolidayStyles[i].SubStyle)
                                HolidayStyles[i].SubStyle = null;
                        }
                    }
                }
            }
            /// <summary>
            /// Applies the same filtering as TempSelectionAdding to the Selections collection,
            /// before dates enter it.
            /// </summary>
            public void SelectionsSelectionAdding(object sender, GrapeCity.Win.Calendar.SelectionAddingEventArgs e)
            {
                if (e.Dates == null || e.Dates.Length == 0)
                {
                    return;
                }
                ArrayList list = new ArrayList();
                HolidayStyle holidayStyle = null;
                object holiday;

                // 設定可能な範囲外をチェックする
                for (int i = 0; i < e.Dates.Length; i++)
                {
                    DateTime date = (DateTime)e.Dates[i];

                    // Min/Maxチェック
                    if (date > MaxDate || date < MinDate)
                    {
                        continue;
                    }

                    // 日付属性による設定可能チェック
                    DayType dayType = GetTypeOfDay(date, ref holidayStyle, out holiday);
                    // Must match the rule in TempSelectionAdding and FiltrateSelectDate.
                    if ((AllowSelection == AllowSelection.Holiday
                        && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                        ||
                        (AllowSelection == AllowSelection.Workday
                        && (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
                        )
                    {
                        continue;
                    }
                    list.Add(date);
                }

                DateTime[] dates = new DateTime[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    dates[i] = (DateTime)list[i];
                }

                e.Dates = dates;
            }
            /// <summary>
            /// 選択週イベントハンドラ
            /// </summary>
            public void SelectionsCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
            {
                // Repainting depends on SelectionMode. MultiSimple repaints the changed cells for
                // any action; MultiRich repaints on Add and Remove, and on Refresh only when the
                // view does not need direct drawing. Other modes repaint nothing here.
                if (IsAttached) {
					bool needDirectDraw = ((MonthView)View).NeedDirectDraw;
					if (SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple){
                        if (e.Element is DateTime)
                            View.Refresh(GetDayUnitRectangle((DateTime)e.Element), needDirectDraw, true, true);
                        else
                        {
							DateTime[] array = (DateTime[])e.Element;
							for (int i = 0; i < array.Length; i++) {
								View.Refresh(GetDayUnitRectangle(array[i]), needDirectDraw, true, true);
							}
						}
                    }
                    else if (SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
                    {
                        if (e.Action == System.ComponentModel.CollectionChangeAction.Add ||
							e.Action == System.ComponentModel.CollectionChangeAction.Remove ||
							(e.Action == System.ComponentModel.CollectionChangeAction.Refresh && !needDirectDraw))
						{
                            if (e.Element is DateTime)
                                View.Refresh(GetDayUnitRectangle((DateTime)e.Element), needDirectDraw, true, true);
                            else
                            {
                                DateTime[] array = (DateTime[])e.Element;
                                for (int i = 0; i < array.Length; i++)
                                {
                                    View.Refresh(GetDayUnitRectangle(array[i]), needDirectDraw, true, true);
                                }
                            }
                        }
                    }
                }
				// Raised on every collection change, in any selection mode, and even when the
				// month is not attached to a view.
				OnSelectedDateChanged(EventArgs.Empty);
			}
            public void WeekdaysPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Selections are re-validated with FiltrateSelectDate before the layout is
                // rebuilt, so dates that no longer pass MinDate, MaxDate or the AllowSelection
                // rule are dropped first.
                FiltrateSelectDate();
                RefreshLayout();
            }
            public void WeekdaysDayOfWeekStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                FiltrateSelectDate();
                RefreshLayout();
            }
            public void WeekdaysDayOfWeekStyleSubStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // A sub-style change only repaints; selections are not re-checked.
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            public void HolidayStylesCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
            {
                // Only removals of holiday styles re-validate selections and repaint here;
                // additions trigger neither in this handler.
                if (e.Action == System.ComponentModel.CollectionChangeAction.Remove)
                {
                    FiltrateSelectDate();
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }
            public void HolidayStylesHolidayStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Holiday changes can alter the day type GetTypeOfDay reports, so selections are
                // re-validated before the full repaint.
                FiltrateSelectDate();
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            public void HolidayStylesHolidayStyleSubStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            public void HolidayStylesHolidayStyleHolidaysCollectionChanged(object sender, System.ComponentModel.CollectionChangeEventArgs e)
            {
                // Changes to a holiday style's list of holidays are treated like its property
                // changes: re-validate, then repaint everything.
                FiltrateSelectDate();
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false, true, true);
                }
            }
            protected virtual void OnOneSelectionModeDateChanged(DateTimeEx originalSelectDateEx)
            {
                // Acts only in SelectionMode.One. It repaints the previously selected cell (if
                // there was one) and the new one, then raises OnSelectedDateChanged; in other
                // modes nothing happens, including no event.
                if (SelectionMode == GrapeCity.Win.Calendar.SelectionMode.One)
                {
                    if (IsAttached) {
						bool needDirectDraw = ((MonthView)View).NeedDirectDraw;
						if (originalSelectDateEx != null)
                            View.Refresh(GetDayUnitRectangle(originalSelectDateEx.BaseDate), needDirectDraw, true, true);
                        if (SelectedDate != null)
                            View.Refresh(GetDayUnitRectangle(SelectedDate.BaseDate), needDirectDraw, true, true);
                    }
					OnSelectedDateChanged(EventArgs.Empty);
				}
            }
            /// <summary>
            /// 選択された日付{SelecteDate, Selections}と、設定{AllowSelection, MinDate, MaxDate}により、
            /// 日付の整合性を図る
            /// </summary>
            public void FiltrateSelectDate()
            {
                // An invalid SelectedDate is cleared, not moved into range: this happens when it
                // is outside MinDate..MaxDate or rejected by the AllowSelection rule.
                if (SelectedDate != null)
                {
                    //日付が選択できない時
                    if (SelectedDate.BaseDate < MinDate || SelectedDate.BaseDate > MaxDate)
                    {
                        SelectedDate = null;
                    }
                    else
                    {
                        // hs starts fresh for this check, unlike in the selection-adding handlers.
                        HolidayStyle hs = null; object h;
                        DayType dayType = GetTypeOfDay(SelectedDate.BaseDate, ref hs, out h);

                        if ((AllowSelection == AllowSelection.Holiday
                                 && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                            ||
                            (AllowSelection == AllowSelection.Workday
                                 && (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
                            )
                        {
                            // 日付設定により選択できない場合
                            SelectedDate = null;
                        }
                    }
                }

                if (Selections != null && Selections.Count != 0)
                {
                    // 設定できない時
                    ArrayList arrayList = new ArrayList();
                    // Rejected dates are collected first and removed in one RemoveRange call after
                    // the loop, so the collection is not changed while it is being indexed.
                    for (int i = 0; i < Selections.Count; i++)
                    {
                        //日付が選択できない時
                        if (Selections[i] < MinDate || Selections[i] > MaxDate)
                        {
                            arrayList.Add(Selections[i]); //削除リストに登録
                        }
                        else
                        {
                            HolidayStyle hs = null; object h;
                            DayType dayType = GetTypeOfDay(Selections[i], ref hs, out h);
                            if ((AllowSelection == AllowSelection.Holiday
                                     && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                                ||
                                (AllowSelection == AllowSelection.Workday
                                     && (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
                                )
                            {
                                //日付設定により選択できない場合
                                arrayList.Add(Selections[i]); //削除リストに登録
                            }
                        }
                    }

                    //リストから削除
                    if (arrayList.Count != 0)
                    {
                        DateTime[] dates = new DateTime[arrayList.Count];
                        for (int i = 0; i < dates.Length; i++) { dates[i] = (DateTime)arrayList[i]; }
                        Selections.RemoveRange(dates);
                    }
                }
            }
            #endregion
            /// <summary>
            /// Splits totalLength into count nearly equal parts and returns the size of part index.
            /// The first totalLength % count parts get one extra unit, so the parts sum exactly to
            /// totalLength. Example: 100 over 7 gives 14 with remainder 2, so indexes 0 and 1 get
            /// 15 and indexes 2 to 6 get 14, totalling 100. Throws ArgumentException when count is
            /// not positive or index is outside 0..count-1.
            /// </summary>
            public static int GetUnitLength(int totalLength, int index, int count)
            {
                if (index < 0 || count <= 0 || index >= count)
                {
                    throw new ArgumentException();
                }
                int length = totalLength / count;
                return (index < totalLength % count) ? (length + 1) : length;
            }
            public GrapeCity.Win.Calendar.Style GetHeaderStyle(bool genFont32, out GrapeCity.Win.Drawing.Font32 font32)
            {
                // Resolves the header style in three cases. No style gives a new default built
                // from system colours and the control Font. A style without a font gives a clone
                // with Font filled in, leaving the stored style unchanged. Otherwise the stored
                // instance itself is returned, so callers must not modify it. font32 is created
                // only when genFont32 is true and stays null otherwise.
                font32 = null;
                if (HeaderStyle == null)
                {
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    // This default differs from the title and day defaults only in its Bevel.
                    return new GrapeCity.Win.Calendar.Style(SystemColors.Window, new GrapeCity.Win.Common.Bevel(SystemColors.Control, 1, 25, -25), SystemColors.WindowFrame, BorderStyle.None, Font, GrapeCity.Win.Common.TextEffect.None, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
                }
                else if (HeaderStyle.Font == null)
                {
                    GrapeCity.Win.Calendar.Style style = (GrapeCity.Win.Calendar.Style)HeaderStyle.Clone();
                    style.Font = Font;
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    return style;
                }
                else
                {
                    if (genFont32)
                    {
                        font32 = new GrapeCity.Win.Drawing.Font32(HeaderStyle.Font);
                    }
                    return HeaderStyle;
                }
            }
            public GrapeCity.Win.Calendar.Style GetTitleStyle(bool genFont32, out GrapeCity.Win.Drawing.Font32 font32)
            {
                // Uses the same three-case resolution as GetHeaderStyle, with Bevel.Default in the
                // fallback style.
                font32 = null;
                if (TitleStyle == null)
                {
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    return new GrapeCity.Win.Calendar.Style(SystemColors.Window, GrapeCity.Win.Common.Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Font, GrapeCity.Win.Common.TextEffect.None, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
                }
                else if (TitleStyle.Font == null)
                {
                    GrapeCity.Win.Calendar.Style style = (GrapeCity.Win.Calendar.Style)TitleStyle.Clone();
                    style.Font = Font;
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    return style;
                }
                else
                {
                    if (genFont32)
                    {
                        font32 = new GrapeCity.Win.Drawing.Font32(TitleStyle.Font);
                    }
                    return TitleStyle;
                }
            }
            public GrapeCity.Win.Calendar.Style GetDayStyle(bool genFont32, out GrapeCity.Win.Drawing.Font32 font32)
            {
                // Uses the same three-case resolution for the day cells; the fallback matches the
                // title default.
                font32 = null;
                if (DayStyle == null)
                {
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    return new GrapeCity.Win.Calendar.Style(SystemColors.Window, GrapeCity.Win.Common.Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Font, GrapeCity.Win.Common.TextEffect.None, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
                }
                else if (DayStyle.Font == null)
                {
                    GrapeCity.Win.Calendar.Style style = (GrapeCity.Win.Calendar.Style)DayStyle.Clone();
                    style.Font = Font;
                    if (genFont32)
                    {
                        font32 = LogicalFont32.ToFont32(LogicalFont32);
                    }
                    return style;
                }
                else
                {
                    if (genFont32)
                    {
                        font32 = new GrapeCity.Win.Drawing.Font32(DayStyle.Font);
                    }
                    return DayStyle;
                }
            }
            public GrapeCity.Win.Calendar.SubStyle GetSelectionStyle()
            {
                // While SelectionStyle is null, a new SubStyle in the system highlight colours is
                // built on every call.
                return SelectionStyle == null
                    ? new GrapeCity.Win.Calendar.SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false) : SelectionStyle;
            }
            public GrapeCity.Win.Calendar.SubStyle GetTrailingStyle()
            {
                // The trailing default draws grey text on the window background, again built anew
                // on each call while TrailingStyle is null.
                return TrailingStyle == null
                    ? new GrapeCity.Win.Calendar.SubStyle(SystemColors.Window, SystemColors.GrayText, false, false) : TrailingStyle;
            }
            public GrapeCity.Win.Calendar.Style GetWeekIndexStyle(bool genFont32, out GrapeCity.Win.Drawing.Font32 font32)
            {
                // With no style or no style font, the week-number font defaults to 0.6 of the
                // control font size; a 9-point font gives 5.4 points. Only the font follows this
                // rule: the default style itself has a null Font and uses BackColor as its
                // background.
                font32 = null;
                if (genFont32)
                {
                    // 0.6倍にする
                    if (WeekIndexStyle == null || WeekIndexStyle.Font == null)
                    {
                        Font font = new Font(Font.Name,
                            (float)(Font.Size * 0.6),
                            Font.Style,
                            Font.Unit,
                            Font.GdiCharSet,
                            Font.GdiVerticalFont);
                        font32 = new Font32(font);
                    }
                    else
                    {
                        font32 = new Font32(WeekIndexStyle.Font);
                    }
                }
                if (WeekIndexStyle == null)
                {
                    return new GrapeCity.Win.Calendar.Style(BackColor,
                        GrapeCity.Win.Common.Bevel.Default,
                        SystemColors.WindowFrame,
                        BorderStyle.None,
                        (Font)null,
                        GrapeCity.Win.Common.TextEffect.None,
                        SystemColors.ControlText,
                        AlignHorizontal.Center,
                        AlignVertical.Middle);
                }
                else
                {
                    return WeekIndexStyle;
                }
            }
		
            /// <summary>
            /// Lays out one month area. The header gets left and right arrows at its edges inside
            /// the border and bevel, and optional zoom buttons at the ends of the space between the
            /// arrows. The content lies below the header inside MonthMargins. flag picks a single
            /// rectangle; any other flag returns all six.
            /// </summary>
            public virtual Rectangle[] RectanglesInView(Rectangle rectangle, RectangleFlags flag)
            {
                //start: Header
                GrapeCity.Win.Drawing.Font32 font32;
                GrapeCity.Win.Calendar.Style headerStyle = this.GetHeaderStyle(false, out font32);

                //calc header height
                int headerHeight;
                // Uses PreferredHeaderHeight when the header is hidden, when the attached view
                // auto-sizes, or when HeaderHeight is 0. A non-zero HeaderHeight is used only when
                // the header is shown and the month is not in an auto-sizing view.
                if (!this.ShowHeader || (this.ShowHeader && this.IsAttached && ((MonthView)View).AutoSize) || this.HeaderHeight == 0)
                    headerHeight = PreferredHeaderHeight;
                else
                    headerHeight = this.HeaderHeight;

                Rectangle rectTitle, rectArrowLeft, rectArrowRight, rectContent, rectZoomIn, rectZoomOut;
                if (headerHeight == 0)
                {
                    // A zero header height leaves every header rectangle empty, and the content
                    // starts directly at the top of the area.
                    rectZoomOut = rectZoomIn = rectArrowRight = rectArrowLeft = rectTitle = Rectangle.Empty;
                }
                else {
                    // Clamped so the header is never taller than the attached view; the content
                    // below uses the clamped height too.
                    if (this.IsAttached && headerHeight > View.Height)
                        headerHeight = View.Height;

                    rectTitle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, headerHeight);
                    // Sets the border inset: 2 for Fixed3D, 1 for FixedSingle and 0 otherwise,
                    // with Fixed3D dropping to 1 when drawn in the XP theme style. The bevel adds
                    // its absolute width, so a negative width insets by the same amount. Example:
                    // an unthemed Fixed3D border with bevel -1 shrinks each side by 3.
                    int xOffsetBorder = (
                        headerStyle.BorderStyle == BorderStyle.Fixed3D
                        ? 2
                        : headerStyle.BorderStyle == BorderStyle.FixedSingle
                          ? 1
                          : 0
                          );
                    bool isThemeAtived = this.IsAttached ? ((MonthView)View).IsThemeActived : false;
                    if (headerStyle.BorderStyle == BorderStyle.Fixed3D && this.RenderWithXPThemeStyle(isThemeAtived))
                    {
                        xOffsetBorder = 1;
                    }
                    int xOffsetBevel = headerStyle.Bevel.Width < 0 ? (-(headerStyle.Bevel.Width)) : headerStyle.Bevel.Width;
                    Rectangle rect = Rectangle.Inflate(rectTitle,
                        -xOffsetBorder - xOffsetBevel,
                        -xOffsetBorder - xOffsetBevel);
                    if (rect.Width > 0 && rect.Height > 0)
                    {
                        int btnWidth = this.ButtonWidth > 0 ? this.ButtonWidth : DEFAULTBUTTONWIDTH;
                        // Each arrow is a full button wide when the inner area is wider than two
                        // buttons; otherwise it is half the width, so the two arrows just fill it.
                        // Example: an inner width of 30 with a button width of 20 gives arrows of
                        // 15.
                        int arrowWidth = rect.Width > btnWidth * 2 ? btnWidth : rect.Width / 2;
                        rectArrowLeft = new Rectangle(
                            rect.X,
                            rect.Y,
                            arrowWidth,
                            rect.Height);
                        rectArrowRight = new Rectangle(
                            rect.X + rect.Width - arrowWidth,
                            rect.Y,
                            arrowWidth,
                            rect.Height);
                    }
                    else
                        rectArrowRight = rectArrowLeft = Rectangle.Empty;

                    //content rectangle of title
                    rect.Offset(rectArrowRight.Width, 0);
                    // Both arrows share one width, so the offset by the right arrow's width moves
                    // past the left arrow. The remaining width is the space between them.
                    rect.Width -= (rectArrowLeft.Width + rectArrowRight.Width);
                    
                    // Zoom buttons follow the same sizing rule as the arrows and sit at the two
                    // ends of the middle space, zoom-out on the left and zoom-in on the right.
                    // They are empty when hidden or when no space is left.
                    if (rect.Width <= 0 || rect.Height <= 0 || !ShowZoomButton)
                    {
                        rectZoomIn = rectZoomOut = Rectangle.Empty;
                    }
                    else
                    {
                        int btnWidth = this.ButtonWidth > 0 ? this.ButtonWidth : DEFAULTBUTTONWIDTH;
                        int arrowWidth = rect.Width > btnWidth * 2 ? btnWidth : rect.Width / 2;

                        rectZoomOut = new Rectangle(rect.X, rect.Y, arrowWidth, rect.Height);
                        rectZoomIn = new Rectangle(rect.X + rect.Width - arrowWidth, rect.Y, arrowWidth, rect.Height);
                    }
                }

                // show specified rects
                if (flag == RectangleFlags.Title)
                {
                    return new Rectangle[] { rectTitle };
                }
                else if (flag == RectangleFlags.LeftArrow)
                {
                    return new Rectangle[] { rectArrowLeft };
                }
                else if (flag == RectangleFlags.Rightarrow)
                {
                    return new Rectangle[] { rectArrowRight };
                }
                else if (flag == RectangleFlags.ZoomInButton)
                {
                    return new Rectangle[] { rectZoomIn };
                }
                else if (flag == RectangleFlags.ZoomOutButton)
                {
                    return new Rectangle[] { rectZoomOut };
                }
                else { // side of contents
                    //content rectangle of lines
                    rectContent = new Rectangle(
                        rectangle.X + this.MonthMargins.Left,
                        rectangle.Y + headerHeight + this.MonthMargins.Top,
                        rectangle.Width - this.MonthMargins.Left - this.MonthMargins.Right,
                        rectangle.Height - headerHeight - this.MonthMargins.Top - this.MonthMargins.Bottom);
                    // Content is the given rectangle minus the header height and the four margins;
                    // a non-positive width or height collapses it to Rectangle.Empty.
                    if (rectContent.Width <= 0 || rectContent.Height <= 0)
                    {
                        rectContent = Rectangle.Empty;
                    }

                    if (flag == RectangleFlags.Lines)
                    {
                        return new Rectangle[] { rectContent };
                    }
                    else
                    {
                        // Callers of the combined result rely on this order: title, left arrow,
                        // right arrow, content, zoom-in, zoom-out.
                        return new Rectangle[] { rectTitle, rectArrowLeft, rectArrowRight, rectContent, rectZoomIn, rectZoomOut };
                    }
                }
            }

            /// <summary>
            /// Maps a date to its cell in the 6-by-7 grid, counting from 0 left to right and top to
            /// bottom. Returns -1 when the date has no visible cell.
            /// </summary>
            public virtual int GetDayUnitIndex(DateTime date)
            {
                // days placeholders size
                int weekStart = (int)InternalFirstDayOfWeek;
                // weekEnd holds the weekday of the 1st of the displayed month.
                int weekEnd = (int)new DateTime(Year, Month, 1).DayOfWeek;

                int emptyDayCount;
                int daysInMonth = DateTime.DaysInMonth(Year, Month);

                // The leading empty cells are the days from the week start to the 1st. Example: a
                // week starting Monday (1) with the 1st on Sunday (0) gives 7 - 1 + 0 = 6 cells. A
                // 28-day month starting exactly on the week start fills four rows, so StartEmpty
                // adds a full empty week before it and any other setting adds none.
                if (weekStart == weekEnd && daysInMonth == 28)
                {
                    emptyDayCount = EmptyRows == EmptyRows.StartEmpty ? 7 : 0;
                }
                else
                {
                    emptyDayCount = weekEnd >= weekStart ? (weekEnd - weekStart) : (7 - weekStart) + weekEnd;
                }

                // contents placeholders size
                int index;
                // For an earlier month, the leading cells show its last emptyDayCount days,
                // measured against the length of the date's own month. Example: with 3 leading
                // cells and a 31-day previous month, the 29th is at index 0 and the 31st at index
                // 2; the 28th gives -1 and is not shown.
                if (date.Year < Year || (date.Year == Year && date.Month < Month))
                {
                    // Previous month
                    index = date.Day - (DateTime.DaysInMonth(date.Year, date.Month) - emptyDayCount + 1);
                    if (index < 0 || !this.ShowTrailing)
                        return -1;
                }
                else if (date.Year == Year && date.Month == Month)
                {
                    // Current month
                    index = emptyDayCount + date.Day - 1;
                }
                else
                {
                    // Next month
                    index = emptyDayCount + daysInMonth + date.Day - 1;
                    // Later-month dates count on from the end of the displayed month and are
                    // dropped past the 42nd cell. Both leading and trailing dates are dropped when
                    // ShowTrailing is false.
                    if (index >= 6 * 7 || !this.ShowTrailing)
                        return -1;
                }
                return index;
            }
            public Rectangle GetDayUnitRectangle(DateTime date)
            {
                int index = GetDayUnitIndex(date);

                // -1 becomes Rectangle.Empty, which callers pass straight on to View.Refresh.
                if (index == -1) {
                    return Rectangle.Empty;
                } else {
                    // Column is index % 7 and row is index / 7 + 1, because content rows in
                    // InternalLines start at 1. For example, index 10 lands in column 3, row 2.
                    return InternalLines.GetContentRectangle(index % 7, index / 7 + 1);
                }
            }
		}
		#endregion
	}
}
