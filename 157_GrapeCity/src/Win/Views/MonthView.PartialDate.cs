/*
 * Computes and paints one month page of the calendar as a fixed grid of 42 cells (six rows of
 * seven), where the leading cells show the previous month's last days and the trailing cells show
 * the next month's first days. GetDate maps a cell index to a date and a MonthDayType, checking it
 * against MinDate and MaxDate; DrawDays walks the same 42 cells through DayDigits and fills one
 * DrawDayEventArgs per cell. Draw is the paint entry point: it fills the background, then draws
 * the title, the weekday header, the day cells, the grid lines and the week index in that order,
 * and disposes the fonts it obtained. GetTypeOfDay and GetWeekFlagOfDay resolve holiday and
 * weekday styling for a single date, and the static helpers build the header text, measure its
 * size and make bold or underlined font variants.
 */
using GrapeCity.Win.Calendar;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Windows;

using GrapeCity.Win.Utility;

namespace GrapeCity.Win.Views
{
    partial class MonthView
    {
        internal partial class MonthData : BaseViewData
        {
            /// <summary>
            /// Maps a grid cell index (0 to 41, row-major) to the date shown there and reports
            /// through dayType how that cell should be treated; returns null when the cell falls
            /// outside years 1 to 9999, so callers must handle a null result even when dayType is
            /// not OutSide.
            /// </summary>
            public virtual DateTimeEx GetDate(int index, out MonthDayType dayType)
            {
                // OutSide is the default, so an index outside 0 to 41 returns null with dayType
                // OutSide.
                dayType = MonthDayType.OutSide;
                if (index < 0 || index >= 42)
                {
                    return null;
                }

                // Inside years 1 to 9999 the weekday of the 1st comes from DateTime; otherwise it
                // is read from a per-month table in MonthDataCollection, which keeps the layout
                // defined for the boundary years next to the supported range.
                int firstDayOfMonthWeekday = (Year > 0 && Year < 10000) ? (int)new DateTime(Year, Month, 1).DayOfWeek : CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
                // The first day of the week is compared directly with the DayOfWeek number of the
                // 1st, so both must use the same 0 to 6 numbering.
                int firstDayOfWeek = (int)InternalFirstDayOfWeek;
                int currentMonthDayCount = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) : CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[Month - 1];
                int previousTrailingDayCount;
                // A 28-day month that starts on the first day of the week fills exactly four rows.
                // With EmptyRows.None it is pushed down one full row of 7 trailing days, so the
                // six rows are filled with leading and trailing days instead of empty space.
                if (firstDayOfMonthWeekday == firstDayOfWeek && currentMonthDayCount == 28)
                {
                    // if not show empty area while 28 days from 1 week, 
                    previousTrailingDayCount = EmptyRows == EmptyRows.None ? 7 : 0;
                }
                else
                {
                    // Counts the leading cells before the 1st, wrapping across the week. For
                    // example, a 1st on weekday 5 with the week starting on 1 gives 4 leading
                    // cells; a 1st on weekday 2 with the week starting on 6 gives 7 - 6 + 2 = 3.
                    previousTrailingDayCount = (firstDayOfMonthWeekday >= firstDayOfWeek) ? firstDayOfMonthWeekday - firstDayOfWeek : 7 - firstDayOfWeek + firstDayOfMonthWeekday;
                }

                // Previous and next months wrap the year at January and December, so Year - 1 or
                // Year + 1 can reach 0 or 10000, which the day-count lookups below send to the
                // outside-year table.
                int previousYear = Month == 1 ? Year - 1 : Year;
                int previousMonth = Month == 1 ? 12 : Month - 1;
                int previousMonthDayCount = (previousYear != 0 && previousYear != 10000) ? DateTime.DaysInMonth(previousYear, previousMonth) : CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[previousMonth - 1];

                int nextYear = Month == 12 ? Year + 1 : Year;
                int nextMonth = Month == 12 ? 1 : Month + 1;
                int nextMonthDayCount = (nextYear != 0 && nextYear != 10000) ? DateTime.DaysInMonth(nextYear, nextMonth) : CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[nextMonth - 1];

                // Each index falls into one of three bands: before previousTrailingDayCount
                // (previous month), at or after previousTrailingDayCount + currentMonthDayCount
                // (next month), or the current month in between. Example: March 2024 with 4
                // leading cells and a 29-day February gives index 0 as Feb 26 (29 - 4 + 1 + 0),
                // index 4 as Mar 1, and index 35 as Apr 1 (35 - 35 + 1).
                int year = index < previousTrailingDayCount ? previousYear : (index >= previousTrailingDayCount + currentMonthDayCount) ? nextYear : Year;
                int month = index < previousTrailingDayCount ? previousMonth : (index >= previousTrailingDayCount + currentMonthDayCount) ? nextMonth : Month;
                int date = index < previousTrailingDayCount ? previousMonthDayCount - previousTrailingDayCount + 1 + index : (index >= previousTrailingDayCount + currentMonthDayCount) ? index - (previousTrailingDayCount + currentMonthDayCount) + 1 : index - previousTrailingDayCount + 1;

                // Compares year, month and day field by field instead of building a DateTime,
                // because the computed date may lie in year 0 or 10000, where a DateTime cannot be
                // constructed.
                if (year < MinDate.Year ||
                                    (year == MinDate.Year && month < MinDate.Month) ||
                                        (year == MinDate.Year && month == MinDate.Month && date < MinDate.Day)
                    || year > MaxDate.Year ||
                                    (year == MaxDate.Year && month > MaxDate.Month) ||
                                        (year == MaxDate.Year && month == MaxDate.Month && date > MaxDate.Day))
                {
                    // A hidden leading cell outside the range still counts as PreBlank if this
                    // month itself is in range: it starts after MinDate's month, or is MinDate's
                    // month with MinDate on the 1st, and does not pass MaxDate's month. Otherwise
                    // the cell is OutSide.
                    if (index < previousTrailingDayCount && !ShowTrailing)
                    {
                        // previous
                        if (Year > MinDate.Year || (Year == MinDate.Year && Month > MinDate.Month) ||
                            Year == MinDate.Year && Month == MinDate.Month && 1 == MinDate.Day)
                        {
                            if (Year < MaxDate.Year || (Year == MaxDate.Year && Month <= MaxDate.Month))
                            {
                                // valid month
                                dayType = MonthDayType.PreBlank;
                            }
                            else
                            {
                                dayType = MonthDayType.OutSide;
                            }
                        }
                        else
                        {
                            dayType = MonthDayType.OutSide;
                        }
                    }
                    else if (index >= previousTrailingDayCount + currentMonthDayCount && !ShowTrailing)
                    {
                        // next
                        if (Year < MaxDate.Year || (Year == MaxDate.Year && Month < MaxDate.Month) ||
                            Year == MaxDate.Year && Month == MaxDate.Month && MaxDate.Day == currentMonthDayCount)
                        {
                            if (Year > MinDate.Year || (Year == MinDate.Year && Month >= MinDate.Month))
                            {
                                // valid month
                                dayType = MonthDayType.PostBlank;
                            }
                            else
                            {
                                dayType = MonthDayType.OutSide;
                            }
                        }
                        else
                        {
                            dayType = MonthDayType.OutSide;
                        }
                    }
                    else
                    {
                        dayType = MonthDayType.OutSide;
                    }
                }
                else
                {
                    // The date is within MinDate and MaxDate here. A leading cell whose month is
                    // MaxDate's month means this page is past MaxDate, so the cell is OutSide
                    // instead of trailing.
                    if (index < previousTrailingDayCount)
                    {
                        // previous
                        if (year == MaxDate.Year && month == MaxDate.Month)
                        {
                            dayType = MonthDayType.OutSide;
                        }
                        else
                        {
                            // ShowTrailing decides whether an in-range neighbour-month cell is
                            // drawn with its number (PreTrailing) or left blank (PreBlank).
                            dayType = ShowTrailing ? MonthDayType.PreTrailing : MonthDayType.PreBlank;
                        }
                    }
                    else if (index >= previousTrailingDayCount + currentMonthDayCount)
                    {
                        // next
                        if (year == MinDate.Year && month == MinDate.Month)
                        {
                            dayType = MonthDayType.OutSide;
                        }
                        else
                        {
                            dayType = ShowTrailing ? MonthDayType.PostTrailing : MonthDayType.PostBlank;
                        }
                    }
                    else
                    {
                        dayType = MonthDayType.ValidDay;
                    }
                }

                // Years 0 and 10000 only appear through the previous or next month of the boundary
                // years. An OutSide cell there is retagged YearZero or YearTenThousand, and null
                // is returned because DateTime cannot hold the date.
                if (year < 1 || year > 9999)
                {
                    if (year < 1 && dayType == MonthDayType.OutSide)
                        dayType = MonthDayType.YearZero;
                    else if (year > 9999 && dayType == MonthDayType.OutSide)
                        dayType = MonthDayType.YearTenThousand;
                    return null;
                }
                return new DateTimeEx(new DateTime(year, month, date));
            }

            /// <summary>
            /// Folds the date's classification from every active holiday style, in
            /// ActiveHolidayStyles order. holidayStyle is ref and is only written when a non-Normal
            /// type is found, so on a Normal result it keeps whatever the caller passed in; holiday
            /// is always reset to null first.
            /// </summary>
            public DayType GetTypeOfDay(DateTime date, ref HolidayStyle holidayStyle, out object holiday)
            {
                holiday = null;
                // With no active style names or no style collection, every date is Normal.
                if (ActiveHolidayStyles == null || ActiveHolidayStyles.Length == 0)
                    return DayType.Normal;
                if (HolidayStyles == null)
                    return DayType.Normal;

                DayType dayType = DayType.Normal;
                int i, j;
                DayType currentType;
                object currentHoliday = null;
                for (i = 0; i < ActiveHolidayStyles.Length; i++)
                {
                    // Looks up the active name by linear search over the collection's keys. A name
                    // with no matching key leaves j equal to Count, and that style is skipped.
                    for (j = 0; j < HolidayStyles.Count; j++)
                        if (ActiveHolidayStyles[i] == HolidayStyles.Keys[j])
                            break;
                    if (j == HolidayStyles.Count)
                        continue;

                    if (HolidayStyles[j].Holidays == null)
                        currentType = DayType.Normal;
                    else
                        currentType = HolidayStyles[j].Holidays.GetTypeOfDay(date, out currentHoliday);
                    // Explicit holiday kinds overwrite any earlier result, so the last active
                    // style that reports one wins. Normal results are ignored, so a later Normal
                    // style never clears an earlier holiday.
                    switch (currentType)
                    {
                        case DayType.OverriddenHoliday:
                        case DayType.Holiday:
                        case DayType.ForcedWorkday:
                        case DayType.ForcedHoliday:
                            dayType = currentType;
                            holidayStyle = ((dayType == DayType.DayOfWeekHoliday) ? null : HolidayStyles[j]);
                            holiday = ((dayType == DayType.DayOfWeekHoliday) ? null : currentHoliday);
                            break;
                        // A weekday-based holiday is only taken when nothing has been found yet,
                        // and a later explicit holiday still replaces it. Weekday holidays carry
                        // no style or holiday object.
                        case DayType.DayOfWeekHoliday:
                            if (dayType == DayType.Normal)
                            {
                                dayType = DayType.DayOfWeekHoliday;
                                holidayStyle = null;
                                holiday = null;
                            }
                            break;
                    }
                }

                return dayType;
            }

            /// <summary>
            /// Tells whether the date's weekday style applies in that date's week of the month, and
            /// on success returns the style through weekStyle; on failure weekStyle is set to null.
            /// The array is indexed by (int)DayOfWeek, so it must hold 7 entries with Sunday at 0.
            /// </summary>
            public bool GetWeekFlagOfDay(DateTime date, DayOfWeekStyle[] dayOfWeekStyles, ref SubStyle weekStyle)
            {
                int dayOfWeek = (int)date.DayOfWeek;
                if (dayOfWeekStyles[dayOfWeek].WeekFlags != WeekFlags.None)
                {
                    // Computes week = (Day - 1) / 7 by counting: day 1 gives 0, day 8 gives 1, day
                    // 29 gives 4. This counts seven-day blocks from the 1st, not calendar rows.
                    int week = 0;
                    while (date.Day - week * 7 > 0)
                        week++;
                    week--;
                    // A date is in the last week when one more week would leave the month. For
                    // example, day 25 of a 31-day month gives 32 > 31, so it is last week while
                    // its week value is 3.
                    bool lastWeek = (date.Day + 7 > DateTime.DaysInMonth(date.Year, date.Month));
                    // All matches any week. LastWeek is only checked for week values 3 and 4, the
                    // only blocks that can reach the month's end.
                    if ((dayOfWeekStyles[dayOfWeek].WeekFlags == WeekFlags.All) ||
                        (week == 0 && (dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.FirstWeek) == WeekFlags.FirstWeek) ||
                        (week == 1 && (dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.SecondWeek) == WeekFlags.SecondWeek) ||
                        (week == 2 && (dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.ThirdWeek) == WeekFlags.ThirdWeek) ||
                        (week == 3 &&
                            ((dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.FourthWeek) == WeekFlags.FourthWeek ||
                            (lastWeek && (dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.LastWeek) == WeekFlags.LastWeek))) ||
                        (week == 4 &&
                            ((dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.FifthWeek) == WeekFlags.FifthWeek ||
                            (lastWeek && (dayOfWeekStyles[dayOfWeek].WeekFlags & WeekFlags.LastWeek) == WeekFlags.LastWeek))))
                    {
                        weekStyle = dayOfWeekStyles[dayOfWeek].SubStyle;
                        return true;
                    }
                }
                weekStyle = null;
                return false;
            }

            /// <summary>
            /// Returns a new Font built from the given one with Bold and Underline forced on or
            /// off, keeping every other style bit; the caller owns the new Font.
            /// </summary>
            public static Font TransformFont(Font font, bool isBold, bool isUnderLine)
            {
                FontStyle fontStyle = font.Style;
                if (isBold)
                    fontStyle |= FontStyle.Bold;
                else
                    fontStyle &= (~FontStyle.Bold);
                if (isUnderLine)
                    fontStyle |= FontStyle.Underline;
                else
                    fontStyle &= (~FontStyle.Underline);
                return new Font(font, fontStyle);
            }

            /// <summary>
            /// Builds the title text for a month. In fiscal mode, months before the first fiscal
            /// month belong to the previous fiscal year; for example, with an April start, February
            /// 2024 is labelled as fiscal year 2023.
            /// </summary>
            public static string GetHeaderStr(bool useHeaderFormat, string headerFormat, int year, int month, CalendarYear calendarYear, Months firstFiscalMonth)
            {
                if (calendarYear == CalendarYear.Fiscal)
                {
                    // Months.None in fiscal mode falls back to April as the fiscal start.
                    firstFiscalMonth = firstFiscalMonth == Months.None ? Months.April : firstFiscalMonth;
                    if (month < (int)firstFiscalMonth)
                    {
                        year--;
                    }
                }

                string headerStr = string.Empty;
                if (useHeaderFormat)
                {
                    //header format
                    if (calendarYear != CalendarYear.Fiscal)
                    {
                        headerStr = HeaderStr.GetText(year, month, headerFormat, null);
                    }
                    else
                    {
                        // The fiscal start date passed to HeaderStr is built from the already
                        // adjusted year, so it is the start of the fiscal year that contains the
                        // month.
                        headerStr = HeaderStr.GetText(year, month, headerFormat, new DateTime(year, (int)firstFiscalMonth, 1));
                    }
                }
                else
                {
                    //yearmonth format
                    try
                    {
                        DateTime date = new DateTime(year, month, 1);
                        string yearMonthPattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                        headerStr = date.ToString(yearMonthPattern);
                    }
                    catch
                    {
                        headerStr = string.Empty;
                    }
                }
                return headerStr;
            }

            /// <summary>
            /// Measures the widest expected title so the layout can reserve space before any month
            /// is shown. For a header format it uses HeaderStr's fully filled-out text; otherwise
            /// it formats a fixed date with the culture pattern.
            /// </summary>
            public static Size GetPreferHeaderStringSize(bool useHeaderFormat, string headerFormat, Drawing.Font32 font32)
            {
                string headerAllFillOutStr;
                if (useHeaderFormat)
                {
                    //header format
                    headerAllFillOutStr = HeaderStr.GetEntireText(headerFormat);
                }
                else
                {
                    //yearmonth format
                    DateTime date = new DateTime(2002, 12, TOOLTIP_POSOFFSET);
                    string yearMonthPattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                    headerAllFillOutStr = date.ToString(yearMonthPattern);
                }
                Size headerSize = Graphics32.MeasureStringSingleLine(headerAllFillOutStr, font32);
                return headerSize;
            }

            /// <summary>
            /// Paints a complete month page into rectangle. The order matters: grid lines are drawn
            /// after the day cells so they stay on top of cell backgrounds, and the week index is
            /// drawn last.
            /// </summary>
            public void Draw(GrapeCity.Win.Drawing.Graphics32 g32, Rectangle rectangle, int titleArrowStatus, bool mouseInTitleArrow)
            {
                // NOTICE: paint background for all view even if depend on range
                //          my be not repaint
                g32.FillRectangle(BackColor, rectangle);

                Drawing.Font32 headerFont32, titleFont32, dayFont32, weekFont32;
                // Each Get*Style call hands back a Font32 that this method owns; all four are
                // disposed at the end.
                var headerStyle = this.GetHeaderStyle(true, out headerFont32);
                var titleStyle = this.GetTitleStyle(true, out titleFont32);
                var dayStyle = this.GetDayStyle(true, out dayFont32);
                var weekStyle = this.GetWeekIndexStyle(true, out weekFont32);

                // RectanglesInView returns the page's parts by position: 0 is the title, 1 and 2
                // are the left and right arrows, and 4 and 5 are the zoom-in and zoom-out buttons,
                // matching DrawTitle's parameter order.
                var rectangles = RectanglesInView(rectangle, RectangleFlags.All);
                this.DrawTitle(g32, headerStyle, headerFont32, rectangles[0], rectangles[1], rectangles[2], rectangles[4], rectangles[5], titleArrowStatus, mouseInTitleArrow);
                this.DrawWeek(g32, titleStyle, titleFont32);
                this.DrawDays(g32, dayStyle, dayFont32);
                this.InternalLines.Draw(g32);
                this.DrawWeekIndex(g32, weekStyle, weekFont32);
                headerFont32.Dispose();
                titleFont32.Dispose();
                dayFont32.Dispose();
                weekFont32.Dispose();
            }

            /// <summary>
            /// Draws one week-index cell by shrinking rect step by step: border, bevel, background,
            /// then 2 pixels of text padding. It stops as soon as the remaining area is empty.
            /// </summary>
            void DrawWeekIndexStyle(Drawing.Graphics32 g32, Rectangle rect, Style weekIndexStyle, string wIndex, Drawing.Font32 font32)
            {
                var textFormat = new Drawing.TextFormat();
                textFormat.AlignHorizontal = weekIndexStyle.TextHAlign;
                textFormat.AlignVertical = weekIndexStyle.TextVAlign;
                textFormat.TextEffect = weekIndexStyle.TextEffect;
                g32.DrawEdges(rect, weekIndexStyle.BorderStyle, weekIndexStyle.BorderColor);
                // FixedSingle borders take 1 pixel and Fixed3D borders take 2; any other border
                // style takes none.
                int offset = weekIndexStyle.BorderStyle == BorderStyle.FixedSingle ? 1 : (weekIndexStyle.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
                rect.Inflate(-offset, -offset);
                if (rect.Width <= 0 || rect.Height <= 0)
                    return;

                // draw bevel
                BevelHelper.Draw(g32, rect, weekIndexStyle.Bevel);
                // Bevel width can be negative (an inset bevel), so its absolute value is what it
                // takes from the area.
                int width = Math.Abs(weekIndexStyle.Bevel.Width);
                rect.Inflate(-width, -width);
                if (rect.Width <= 0 || rect.Height <= 0)
                    return;

                // fill background
                g32.FillRectangle(weekIndexStyle.BackColor, rect);
                // draw text
                rect.Inflate(-2, -2);
                if (rect.Width <= 0 || rect.Height <= 0)
                    return;
                Color foreColor;
                // && binds tighter than ||, so the normal fore colour is used when the view is
                // attached and enabled, or when no disabled colour is set. Unlike DrawTitle, there
                // is no GrayText fallback here.
                if (IsAttached && View.Enabled || weekIndexStyle.DisabledForeColor == Color.Empty)
                {
                    foreColor = weekIndexStyle.ForeColor;
                }
                else
                {
                    foreColor = weekIndexStyle.DisabledForeColor;
                }
                g32.DrawStringSingleLine(wIndex, font32, rect, textFormat, foreColor);
            }

            /// <summary>
            /// Draws the title band: frame and background, the two navigation arrows, the zoom
            /// buttons, then the month text in the space left between them. titleArrowStatus 1
            /// highlights the left arrow and 2 the right one, and only while mouseInTitleArrow is
            /// true.
            /// </summary>
            internal void DrawTitle(GrapeCity.Win.Drawing.Graphics32 g32, Style style, Drawing.Font32 font32, Rectangle titleRectangle, Rectangle leftArrowRectangle, Rectangle rightArrowRectangle, Rectangle zoomInRectangle, Rectangle zoomOutRectangle, int titleArrowStatus, bool mouseInTitleArrow)
            {
                if (titleRectangle.IsEmpty)
                    return;

                bool isThemed = IsAttached ? View.IsThemeActived : false;

                XPThemes xpThemes = (IsAttached && View.Container != null) ? View.Container.XPThemes : null;
                // The themed background is used only when theming is active and the container
                // supplies XP theme data; otherwise the plain bordered background below is
                // painted.
                if (RenderWithXPThemeStyle(isThemed && xpThemes != null))
                {
                    // must be FlatStandard, draw custom header
                    if (style.BorderStyle == BorderStyle.Fixed3D)
                    {
                        // for xp, must be disable state
                        g32.DrawCustomXpEdges(titleRectangle, IsAttached ? View.Enabled : false);
                    }
                    else
                    {
                        g32.DrawEdges(titleRectangle, style.BorderStyle, style.BorderColor);
                    }
                    // background border
                    int offset = style.BorderStyle == BorderStyle.None ? 0 : 1;
                    titleRectangle.Inflate(-offset, -offset);
                    if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                        return;

                    // draw bevel
                    BevelHelper.Draw(g32, titleRectangle, style.Bevel);
                    int width = style.Bevel.Width < 0 ? -style.Bevel.Width : style.Bevel.Width;
                    titleRectangle.Inflate(-width, -width);
                    if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                        return;

                    ExplorerBarHelper.DrawHeaderBackground(xpThemes, g32, titleRectangle);
                }
                else
                {
                    g32.DrawEdges(titleRectangle, style.BorderStyle, style.BorderColor);
                    int offset = style.BorderStyle == BorderStyle.FixedSingle ? 1 : (style.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
                    titleRectangle.Inflate(-offset, -offset);
                    if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                        return;

                    // draw bevel
                    BevelHelper.Draw(g32, titleRectangle, style.Bevel);
                    int width = style.Bevel.Width < 0 ? -style.Bevel.Width : style.Bevel.Width;
                    titleRectangle.Inflate(-width, -width);
                    if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                        return;

                    g32.FillRectangle(style.BackColor, titleRectangle);
                }

                // The arrows are themed on theme activity alone, so themed arrows can sit on a
                // plain background when no XP theme data is available.
                if (RenderWithXPThemeStyle(isThemed))
                {
                    if (!rightArrowRectangle.IsEmpty)
                        ScrollBarHelper.DrawDoubleArrow(g32, FlatStyle.System, rightArrowRectangle, (titleArrowStatus == 2 && mouseInTitleArrow) ? GrapeCity.Win.Drawing.ButtonState.Highlight : 0, GrapeCity.Win.Drawing.ButtonSymbols.Right,
                            SystemColors.Highlight);

                    if (!leftArrowRectangle.IsEmpty)
                        ScrollBarHelper.DrawDoubleArrow(g32, FlatStyle.System, leftArrowRectangle, (titleArrowStatus == 1 && mouseInTitleArrow) ? GrapeCity.Win.Drawing.ButtonState.Highlight : 0, GrapeCity.Win.Drawing.ButtonSymbols.Arrow,
                            SystemColors.Highlight);
                }
                else
                {
                    // Arrow glyphs turn GrayText only for an attached, disabled view; a view that
                    // is not attached keeps the style's fore colour.
                    ColorData color = new ColorData((IsAttached && !View.Enabled) ? SystemColors.GrayText : style.ForeColor, style.BackColor);
                    if (!leftArrowRectangle.IsEmpty)
                        ButtonHelper.Draw(g32, leftArrowRectangle, (titleArrowStatus == 1 && mouseInTitleArrow) ? GrapeCity.Win.Drawing.ButtonState.Highlight : 0, GrapeCity.Win.Drawing.ButtonSymbols.Arrow,
                            color);

                    if (!rightArrowRectangle.IsEmpty)
                        ButtonHelper.Draw(g32, rightArrowRectangle, (titleArrowStatus == 2 && mouseInTitleArrow) ? GrapeCity.Win.Drawing.ButtonState.Highlight : 0, GrapeCity.Win.Drawing.ButtonSymbols.Right,
                            color);
                }

                // fill forecolor and background
                Rectangle drawRect = new Rectangle(titleRectangle.X + leftArrowRectangle.Width + zoomOutRectangle.Width, titleRectangle.Y,
                    titleRectangle.Width - leftArrowRectangle.Width - rightArrowRectangle.Width - zoomInRectangle.Width - zoomOutRectangle.Width, titleRectangle.Height);
                drawRect.Inflate(-3, -3);
                // The zoom buttons are drawn before the text-area size check, so they still appear
                // when no room is left for the text.
                if (IsAttached)
                {
                    ((MonthView)View).ZoomInButton.Draw(g32, style.BackColor, style.ForeColor, FlatStyle, isThemed, View.Enabled);
                    ((MonthView)View).ZoomOutButton.Draw(g32, style.BackColor, style.ForeColor, FlatStyle, isThemed, View.Enabled);
                }
                if (drawRect.Width <= 0 || drawRect.Height <= 0)
                    return;

                TextFormat textFormat = new TextFormat();
                textFormat.AlignHorizontal = style.TextHAlign;
                textFormat.AlignVertical = style.TextVAlign;
                textFormat.TextEffect = style.TextEffect;

                // Detached or disabled titles use DisabledForeColor, falling back to GrayText when
                // it is unset.
                Color foreColor;
                if (IsAttached && View.Enabled)
                {
                    foreColor = style.ForeColor;
                }
                else
                {
                    if (style.DisabledForeColor != Color.Empty)
                    {
                        foreColor = style.DisabledForeColor;
                    }
                    else
                    {
                        foreColor = SystemColors.GrayText;
                    }
                }

                g32.DrawStringSingleLine(GetHeaderStr(this.UseHeaderFormat, this.HeaderFormat, this.Year, this.Month, this.CalendarYear, this.FirstFiscalMonth), font32, drawRect, textFormat, foreColor);
            }

            /// <summary>
            /// Draws the seven weekday-name cells of header row 0, starting at
            /// InternalFirstDayOfWeek and wrapping. For example, a start of 1 visits styles 1 to 6
            /// and then 0.
            /// </summary>
            internal void DrawWeek(GrapeCity.Win.Drawing.Graphics32 g32, Style titleStyle, Drawing.Font32 font32)
            {
                int currentIndex = (int)InternalFirstDayOfWeek;
                DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
                Color backColor, foreColor, disableForeColor;
                var textFormat = new TextFormat();
                textFormat.AlignHorizontal = titleStyle.TextHAlign;
                textFormat.AlignVertical = titleStyle.TextVAlign;
                textFormat.TextEffect = titleStyle.TextEffect;
                Grid lines = this.InternalLines;
                bool isEnable = IsAttached && View.Enabled;
                for (int i = 0; i < 7; i++)
                {
                    backColor = titleStyle.BackColor;
                    foreColor = titleStyle.ForeColor;
                    disableForeColor = titleStyle.DisabledForeColor;
                    // A weekday style can carry its sub-style's back colour, fore colour or both
                    // into the header cell. Without a sub-style, the title style's colours stay.
                    if (dayOfWeekStyles[currentIndex].ReflectToTitle != ReflectTitle.None && dayOfWeekStyles[currentIndex].SubStyle != null)
                    {
                        if (dayOfWeekStyles[currentIndex].ReflectToTitle == ReflectTitle.BackColor || dayOfWeekStyles[currentIndex].ReflectToTitle == ReflectTitle.Both)
                            backColor = dayOfWeekStyles[currentIndex].SubStyle.BackColor;
                        if (dayOfWeekStyles[currentIndex].ReflectToTitle == ReflectTitle.ForeColor || dayOfWeekStyles[currentIndex].ReflectToTitle == ReflectTitle.Both)
                        {
                            foreColor = dayOfWeekStyles[currentIndex].SubStyle.ForeColor;
                            disableForeColor = dayOfWeekStyles[currentIndex].SubStyle.DisabledForeColor;
                        }
                    }
                    DrawInternalStyle(g32, backColor, isEnable ? foreColor : (disableForeColor == Color.Empty ? SystemColors.GrayText : disableForeColor),
                        titleStyle.BorderColor, titleStyle.BorderStyle, titleStyle.Bevel, font32, textFormat, (Rectangle)((ArrayList)lines.ContentRectangles[0])[i],
                        dayOfWeekStyles[currentIndex].DayName, false, false, false, false);
                    // Moves to the next weekday style, wrapping from 6 back to 0.
                    currentIndex = (++currentIndex) % 7;
                }
            }

            internal void DrawDays(GrapeCity.Win.Drawing.Graphics32 g32, Style dayStyle, Drawing.Font32 font32)
            {
                DrawDays(g32, dayStyle, font32, null);
            }

            /// <summary>
            /// Fills a DrawDayEventArgs for each of the 42 cells and either hands it to
            /// drawItemCallback or draws it itself with InnerDrawDay. The callback receives the
            /// same args and the cell's date, so it fully replaces the built-in painting.
            /// </summary>
            internal void DrawDays(GrapeCity.Win.Drawing.Graphics32 g32, Style dayStyle, Drawing.Font32 font32, DrawDayItemCallback drawItemCallback)
            {
                // DayDigits reproduces GetDate's cell layout: leading, current-month and trailing
                // counts and the neighbouring months.
                DayDigits dayDigits = new DayDigits(Year, Month, InternalFirstDayOfWeek, EmptyRows);
                // Without an owner collection, this month is treated as the only page (index 0 of
                // 1). Both values are passed to FillDrawDayParameters.
                int currentIndex = Owner == null ? 0 : Owner.IndexOf((CalendarView.CalendarData.MonthDataCollection.MonthData)this);
                int totalCount = Owner == null ? 1 : Owner.Count;
                bool drawFocus = DrawFocus;
                DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
                SubStyle trailingSubStyle = GetTrailingStyle();
                SubStyle selectionSubStyle = GetSelectionStyle();
                // Bold and underline variants of the day font for trailing and selected cells are
                // created once for all 42 cells and disposed after the loop.
                Drawing.Font32 trailingFont32 = new Drawing.Font32(TransformFont(dayStyle.Font, trailingSubStyle.Bold, trailingSubStyle.UnderLine));
                Drawing.Font32 selectionFont32 = new Drawing.Font32(TransformFont(dayStyle.Font, selectionSubStyle.Bold, selectionSubStyle.UnderLine));
                var textFormat = new TextFormat();
                textFormat.AlignHorizontal = dayStyle.TextHAlign;
                textFormat.AlignVertical = dayStyle.TextVAlign;
                textFormat.TextEffect = dayStyle.TextEffect;
                textFormat.FormatFlags |= Drawing.TextFormatFlags.MultiLine | Drawing.TextFormatFlags.NoWrap;
                Grid lines = this.InternalLines;
                bool isEnable = IsAttached && View.Enabled;

                // rokuyou
                Size maxRokuyouSize = Size.Empty;
                Drawing.Font32 rokuyouFont32 = null;
                Drawing.Font32 rokuyouTrailingFont32 = null;
                Drawing.Font32 rokuyouSelectionFont32 = null;
                // Rokuyou fonts and the widest rokuyou size are only created when rokuyou display
                // is on. The disposal after the loop checks the same condition, so the two must
                // change together.
                if (ShowRokuyou != Rokuyous.None)
                {
                    maxRokuyouSize = GetMaxRokuyouSize(font32);
                    rokuyouFont32 = CreateRokuyouFont(font32);
                    rokuyouTrailingFont32 = CreateRokuyouFont(trailingFont32);
                    rokuyouSelectionFont32 = CreateRokuyouFont(selectionFont32);
                }

                for (int i = 0; i < 42; i++)
                {
                    int year, month, date;
                    if (i < dayDigits.PreviousTrailingDayCount)
                    {
                        year = dayDigits.PreviousYear;
                        month = dayDigits.PreviousMonth;
                        // Same band arithmetic as GetDate, but the date is used only for the event
                        // args. No Min/Max classification is done here; FillDrawDayParameters
                        // fills the rest.
                        date = dayDigits.PreviousMonthDayCount - dayDigits.PreviousTrailingDayCount + 1 + i;
                    }
                    else if (i >= dayDigits.PreviousTrailingDayCount + dayDigits.CurrentMonthDayCount)
                    {
                        year = dayDigits.NextYear;
                        month = dayDigits.NextMonth;
                        date = i - (dayDigits.PreviousTrailingDayCount + dayDigits.CurrentMonthDayCount) + 1;
                    }
                    else
                    {
                        year = dayDigits.CurrentYear;
                        month = dayDigits.CurrentMonth;
                        date = i - dayDigits.PreviousTrailingDayCount + 1;
                    }

                    bool flagDelete;
                    DrawDayEventArgs e = new DrawDayEventArgs(this);

                    // Set OneDay base information
                    e.Year = year;
                    e.Month = month;
                    e.Day = date;
                    // flagDelete comes back true when the per-cell fonts placed in the args must
                    // be disposed by this loop after the cell is drawn.
                    FillDrawDayParameters(
                        e,
                        dayDigits,
                        i,
                        totalCount,
                        currentIndex,
                        dayOfWeekStyles,
                        dayStyle,
                        trailingSubStyle,
                        selectionSubStyle,
                        font32,
                        trailingFont32,
                        selectionFont32,
                        rokuyouFont32,
                        rokuyouTrailingFont32,
                        rokuyouSelectionFont32,
                        isEnable,
                        drawFocus,
                        out flagDelete);
                    e.Graphics32 = g32;
                    e.TextFormat = textFormat;
                    e.RokuyouText = string.Empty;
                    e.NotesData = null;

                    // rokuyou
                    if (ShowRokuyou != Rokuyous.None && !string.IsNullOrEmpty(e.Text))
                    {
                        Rokuyous rokuyou = RokuyouHelper.GetRokuyou(new DateTime(e.Year, e.Month, e.Day));
                        // Masking with ShowRokuyou keeps only the rokuyou kinds the user chose to
                        // show.
                        e.RokuyouText = RokuyouHelper.GetRokuyouText(rokuyou & ShowRokuyou);
                    }

                    if (ShowNotes && !string.IsNullOrEmpty(e.Text))
                    {
                        e.NotesData = this.GetNotesDataByDay(new DateTime(e.Year, e.Month, e.Day));
                    }

                    // Row 0 of the grid is the weekday header, so day cell i sits at column i % 7
                    // and row i / 7 + 1. For example, i = 15 is column 1, row 3.
                    Rectangle cell = lines.GetContentRectangle(i % 7, (i / 7) + 1);

                    // height 2digits
                    Size imageAndTextSize = Graphics32.MeasureStringSingleLine(ImageAndTextDisplayAreaString, e.CurrentFont32);

                    e.Bounds = cell;
                    e.ClientBounds = this.InnerGetClientRectangle(e.DayStyle.BorderStyle, e.Bevel, e.Bounds);
                    bool showNoteArea = this.ShowNotes && !string.IsNullOrEmpty(e.Text);
                    bool showRokuyou = this.ShowRokuyou != Rokuyous.None && !string.IsNullOrEmpty(e.Text);
                    Rectangle tempBounds = e.ClientBounds;

                    if (showNoteArea)
                    {
                        Rectangle noteBounds = this.GetNoteAreaBounds(e.ClientBounds);
                        // The note area is cleared only when both width and height are
                        // non-positive.
                        if (noteBounds.Width <= 0 && noteBounds.Height <= 0)
                        {
                            noteBounds = Rectangle.Empty;
                        }
                        e.NotesBounds = noteBounds;

                        // With notes shown, text and rokuyou go into the part of the cell left
                        // beside the note area, clipped to the client bounds before 3 pixels of
                        // padding are removed.
                        tempBounds = GetTextAndRokuyouRange(e.ClientBounds, this.NoteArea.NoteAreaAlignment, this.PreferredDayUnitSize);
                        tempBounds = Rectangle.Intersect(tempBounds, e.ClientBounds);
                    }
                    tempBounds.Inflate(-3, -3);

                    // If padding leaves no space, both text and rokuyou bounds become empty, and
                    // the painter receives empty rectangles.
                    if (tempBounds.Width > 0 && tempBounds.Height > 0)
                    {
                        Rectangle textRectangle = Rectangle.Empty;
                        Rectangle rokuyouRectangle = Rectangle.Empty;
                        if (showRokuyou)
                        {
                            textRectangle = tempBounds;
                            GetRectangleWithRokuyou(tempBounds, imageAndTextSize, maxRokuyouSize, ref textRectangle, ref rokuyouRectangle, out AlignHorizontal alignHorizontal, out AlignVertical alignVertical);
                            e.TextBounds = textRectangle;
                            e.RokuyouBounds = rokuyouRectangle;
                        }
                        else
                        {
                            e.TextBounds = tempBounds;
                            e.RokuyouBounds = Rectangle.Empty;
                        }
                    }
                    else
                    {
                        e.TextBounds = Rectangle.Empty;
                        e.RokuyouBounds = Rectangle.Empty;
                    }

                    if (drawItemCallback != null)
                    {
                        drawItemCallback(e,
                            year,
                            month,
                            date);
                    }
                    else
                    {
                        // draw painting
                        this.InnerDrawDay(e);
                    }

                    if (flagDelete)
                    {
                        e.CurrentFont32.Dispose();
                        e.CurrentRokuyouFont32?.Dispose();
                    }
                }
                // Releases the shared variants created before the loop; the per-cell fonts were
                // already released inside it when flagDelete was set.
                trailingFont32.Dispose();
                selectionFont32.Dispose();
                if (ShowRokuyou != Rokuyous.None)
                {
                    rokuyouFont32.Dispose();
                    rokuyouTrailingFont32.Dispose();
                    rokuyouSelectionFont32.Dispose();
                }
            }
        }
    }
}
