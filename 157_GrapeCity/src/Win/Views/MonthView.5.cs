/*
 * Lays out, draws, hit-tests and queries the day grid of one displayed month, and formats its
 * header text. The drawing helpers take a Graphics32 surface and a cell rectangle, and read the
 * FocusRectangle and RokuyouAlignment settings. The hit tests map a point to a week number or
 * weekday through the rectangles stored in Lines. GetDaysInRow and GetDaysInColumn build date
 * lists that all pass through FilterDaysByMaxMinDate, and FilterDateByAllowSelectionSetting can
 * narrow them further by day type. HeaderStr first parses a format string into items and then
 * renders those items for a given year and month.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Win.Calendar.PropertyConverter;
using GrapeCity.Win.Calendar.Internal;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.ListControlConvert;
using CalendarView = GrapeCity.Win.Calendar.CalendarView;
using DayOfWeek = GrapeCity.Win.Calendar.DayOfWeek;
using GrapeCity.Win.Common;
using GrapeCity.Util;
using GrapeCity.Win.Drawing;

namespace GrapeCity.Win.Views
{
	internal partial class MonthView : BaseView
	{
		internal partial class MonthData : BaseViewData
		{
			/// <summary>
			/// Button width of 16 pixels scaled horizontally by DpiHelper, worked out once when the
			/// type is first initialized.
			/// </summary>
			public static int DEFAULTBUTTONWIDTH = DpiHelper.ScaleX(16);

			#region Public property

			#region ColorAndStyle


			/// <summary>
			/// Colour sets for the hover, selected-with-focus, selected-without-focus,
			/// hover-and-selected and hover-trailing cell states, each with a back colour, an end
			/// back colour, a fore colour and a border colour.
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
			private static readonly Color HoverTrailingBackColor = Color.FromArgb(252, 253, 255);
			private static readonly Color HoverTrailingEndBackColor = Color.FromArgb(237, 245, 255);
			private static readonly Color HoverTrailingForeColor = Color.FromArgb(177, 197, 252);
			private static readonly Color HoverTrailingBorderColor = Color.FromArgb(185, 215, 252);
			#endregion

			#endregion

			private static GrapeCity.Win.Drawing.Graphics32 _graphics32 = null;

			#region RectangleDrawingMethod
			private void GetRectangleWithRokuyou(
				Rectangle rectangle, Size maxTextSize, Size maxRokuyouSize,
				ref Rectangle textRect, ref Rectangle rokuyouRect,
				out AlignHorizontal alignH, out AlignVertical alignV)
			{
				bool isVertical = RokuyouAlignment == RokuyouAlignment.TopLeft ||
					RokuyouAlignment == RokuyouAlignment.TopCenter ||
					RokuyouAlignment == RokuyouAlignment.TopRight ||
					RokuyouAlignment == RokuyouAlignment.BottomLeft ||
					RokuyouAlignment == RokuyouAlignment.BottomCenter ||
					RokuyouAlignment == RokuyouAlignment.BottomRight;

				if (!isVertical)
				{
					// When both maximum widths fit, the text takes all the space the Rokuyou does
					// not need.
					if (rectangle.Width > maxTextSize.Width + maxRokuyouSize.Width)
					{
						textRect.Width = rectangle.Width - maxRokuyouSize.Width;
						textRect.X = (RokuyouAlignment == RokuyouAlignment.LeftTop ||
							RokuyouAlignment == RokuyouAlignment.LeftMiddle ||
							RokuyouAlignment == RokuyouAlignment.LeftBottom)
							? rectangle.Left + maxRokuyouSize.Width : rectangle.Left;
					}
					else
					{
						// When they do not fit, the text keeps at most its own maximum width and
						// the Rokuyou gets the remainder. Example: width 30, text 20, Rokuyou 12.
						// The text gets 20, and with a Left* alignment it sits at Right-20, which
						// leaves 10 pixels for the Rokuyou on the left.
						textRect.Width = Math.Min(rectangle.Width, maxTextSize.Width);
						textRect.X = (RokuyouAlignment == RokuyouAlignment.LeftTop ||
							RokuyouAlignment == RokuyouAlignment.LeftMiddle ||
							RokuyouAlignment == RokuyouAlignment.LeftBottom)
							? rectangle.Right - textRect.Width : rectangle.Left;
					}
				}
				else
				{
					if (rectangle.Height > maxTextSize.Height + maxRokuyouSize.Height)
					{
						textRect.Height = rectangle.Height - maxRokuyouSize.Height;
						textRect.Y = (RokuyouAlignment == RokuyouAlignment.TopLeft ||
							RokuyouAlignment == RokuyouAlignment.TopCenter ||
							RokuyouAlignment == RokuyouAlignment.TopRight)
							? rectangle.Top + maxRokuyouSize.Height : rectangle.Top;
					}
					else
					{
						textRect.Height = Math.Min(rectangle.Height, maxTextSize.Height);
						textRect.Y = (RokuyouAlignment == RokuyouAlignment.TopLeft ||
							RokuyouAlignment == RokuyouAlignment.TopCenter ||
							RokuyouAlignment == RokuyouAlignment.TopRight)
							? rectangle.Bottom - textRect.Height : rectangle.Top;
					}
				}

				if (!isVertical)
				{
					// The Rokuyou area is always the complement of the text area along the split
					// axis, and it spans the full cell on the other axis.
					rokuyouRect.Width = rectangle.Width - textRect.Width;
					rokuyouRect.Y = rectangle.Y;
					rokuyouRect.Height = rectangle.Height;
				}
				else
				{
					rokuyouRect.Height = rectangle.Height - textRect.Height;
					rokuyouRect.X = rectangle.X;
					rokuyouRect.Width = rectangle.Width;
				}

				// Defaults. A side-by-side alignment only changes alignV, and a stacked alignment
				// only changes alignH.
				alignH = AlignHorizontal.Center;
				alignV = AlignVertical.Middle;

				// 六曜の描画位置を算出する
				switch (RokuyouAlignment)
				{
					case RokuyouAlignment.LeftTop:
						rokuyouRect.X = rectangle.Left;
						alignV = AlignVertical.Top;
						break;
					case RokuyouAlignment.LeftMiddle:
						rokuyouRect.X = rectangle.Left;
						alignV = AlignVertical.Middle;
						break;
					case RokuyouAlignment.LeftBottom:
						rokuyouRect.X = rectangle.Left;
						alignV = AlignVertical.Bottom;
						break;
					case RokuyouAlignment.RightTop:
						rokuyouRect.X = rectangle.Right - rokuyouRect.Width;
						alignV = AlignVertical.Top;
						break;
					case RokuyouAlignment.RightMiddle:
						rokuyouRect.X = rectangle.Right - rokuyouRect.Width;
						alignV = AlignVertical.Middle;
						break;
					case RokuyouAlignment.RightBottom:
						rokuyouRect.X = rectangle.Right - rokuyouRect.Width;
						alignV = AlignVertical.Bottom;
						break;
					case RokuyouAlignment.TopLeft:
						rokuyouRect.Y = rectangle.Top;
						alignH = AlignHorizontal.Left;
						break;
					case RokuyouAlignment.TopCenter:
						rokuyouRect.Y = rectangle.Top;
						alignH = AlignHorizontal.Center;
						break;
					case RokuyouAlignment.TopRight:
						rokuyouRect.Y = rectangle.Top;
						alignH = AlignHorizontal.Right;
						break;
					case RokuyouAlignment.BottomLeft:
						rokuyouRect.Y = rectangle.Bottom - rokuyouRect.Height;
						alignH = AlignHorizontal.Left;
						break;
					case RokuyouAlignment.BottomCenter:
						rokuyouRect.Y = rectangle.Bottom - rokuyouRect.Height;
						alignH = AlignHorizontal.Center;
						break;
					case RokuyouAlignment.BottomRight:
						rokuyouRect.Y = rectangle.Bottom - rokuyouRect.Height;
						alignH = AlignHorizontal.Right;
						break;
				}
			}
			#endregion

			#region DrawToday
			/// <summary>
			/// Draws the today marker border, then the today image just inside it. It returns the
			/// rectangle shrunk by one pixel on each side, so the caller can place content within
			/// the border. A rectangle with no area is returned unchanged and nothing is drawn.
			/// </summary>
			private Rectangle DrawTodayCore(GrapeCity.Win.Drawing.Graphics32 g32, Rectangle rectangle)
			{
				if (rectangle.Width <= 0 || rectangle.Height <= 0)
					return rectangle;

				if (FocusRectangle == FocusRectangle.Aero)
				{
					// The clip handle is saved so the Aero path can restore the caller's clipping
					// after drawing.
					IntPtr oldClipRegion = g32.ClipHandle;
					Rectangle clip = rectangle;
					// FromHrgnで取得されたリージョンで CombineMode.ExcludeにしてもDrawRectanglesが全て描画されてしまうので 矩形にする。
					clip.Inflate(-1, -1);
					// Excluding the inner rectangle leaves only a one-pixel ring, so the gradient
					// button paints as a border and not as a fill.
					g32.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Exclude);
					RoundedGradientButtonHelper.DrawRoundedGradientButton(g32, rectangle,
						1/*スラント部分の大きさピクセル単位*/
						, TodayMarkColor/*色1*/
						, SystemColors.Window/*色2*/);
					// クリッピングを戻す
					g32.ClipHandle = oldClipRegion;
				}
				else
				{
					g32.DrawRectangle(TodayMarkColor, rectangle);
				}

				rectangle.Inflate(-1, -1);
				// The today image needs both owner levels. Without them only the border is drawn.
				if (Owner != null && Owner.Owner != null)
				{
					// ビューが無効な場合はTodayImageも無効にする
					bool enabled = true;
					// The image is drawn disabled only when the data is attached to a view that is
					// disabled.
					if (IsAttached && !View.Enabled)
					{
						enabled = false;
					}

					Owner.Owner.TodayLegend.DrawTodayImage(g32, rectangle, !enabled);
				}
				return rectangle;
			}

			/// <summary>
			/// Draws the focus cue chosen by FocusRectangle. Normal gives a dotted rectangle inset
			/// by one pixel, and Box gives a single-line edge in the inverse of the back colour.
			/// ThreeD and FlatButton draw a one-pixel edge only when the bevel has zero width. Any
			/// other setting, such as Aero, draws nothing here.
			/// </summary>
			private void DrawFocusRectangleCore(GrapeCity.Win.Drawing.Graphics32 g32, Rectangle rectangle, Color backColor, Bevel bevel, bool isRaised)
			{
				if (rectangle.Width <= 0 || rectangle.Height <= 0)
					return;
				// フォーカス枠の描画
				if (FocusRectangle == FocusRectangle.Normal)
				{
					g32.DrawFocusRectangle(Rectangle.Inflate(rectangle, -1, -1));
				}
				else
				if (FocusRectangle == FocusRectangle.Box)
				{
					g32.DrawEdges(rectangle, System.Windows.Forms.BorderStyle.FixedSingle, ColorData.Invert(backColor));
				}
				else if (bevel.Width == 0
				   && (FocusRectangle == FocusRectangle.ThreeD || FocusRectangle == FocusRectangle.FlatButton))
				{
					g32.DrawEdges(rectangle, 1, isRaised, SystemColors.Control);
				}
			}

			#endregion

			#region method

			/// <summary>
			/// Clamps the date into MinDate..MaxDate, testing the minimum first, so the maximum
			/// wins if the range is inverted. It writes the backing field directly and raises
			/// FocusDateChanged only when the clamped value differs from the current FocusDate. It
			/// returns whether a change happened.
			/// </summary>
			internal bool SetFocusDate(DateTime focusDate)
			{
				if (focusDate < MinDate)
				{
					focusDate = MinDate;
				}
				if (focusDate > MaxDate)
				{
					focusDate = MaxDate;
				}

				if ((focusDate) != FocusDate)
				{
					_focusDate = focusDate;
					OnFocusDateChanged(EventArgs.Empty);
					return true;
				}
				return false;
			}

			protected virtual void OnFocusDateChanged(EventArgs e)
			{
				if (FocusDateChanged != null)
					FocusDateChanged(this, e);
			}

			protected virtual void OnSelectedDateChanged(EventArgs e)
			{
				if (SelectedDateChanged != null)
					SelectedDateChanged(this, e);
			}

			#region HitTest

			/// <summary>
			/// Pointに対応する行の週番号を返す
			/// </summary>
			public int PointToWeekIndex(Point point)
			{
				// A snapshot of the row rectangles. Index i of this array matches index i of
				// weekArray below.
				Rectangle[] contentRectangles = new Rectangle[Lines.IndexRectangles.Count];

				Lines.IndexRectangles.CopyTo(contentRectangles);
				int firstDayOfWeek = (int)InternalFirstDayOfWeek;

				int leadingDays;
				int trailingDays;
				GetUnDisplayTrailingDays(out leadingDays, out trailingDays);

				// Row 0 never gets a number. Numbering starts on row 1, or on row 2 when seven or
				// more leading days are hidden. The last numbered row is row 4 when 14 trailing
				// days are hidden, row 6 when fewer than 7 are hidden, and row 5 otherwise.
				int firstWeekIndex = leadingDays < 7 ? 1 : 2;
				int lastWeekIndex = trailingDays == 14 ? 4 : trailingDays < 7 ? 6 : 5;

				// The first numbered row starts from the week number of the 1st of the month.
				int weekIndex = GetWeekIndex(Year, Month, 1, firstDayOfWeek, false);

				// With StartEmpty, no hidden leading days and a 28-day month that begins on the
				// first day of the week, the starting number drops by one. Years outside 1..9999
				// cannot be built as DateTime, so their first weekday and month length come from
				// lookup tables indexed by Month-1.
				if (leadingDays == 0 && EmptyRows == EmptyRows.StartEmpty)
				{
					int firstWeekday = (Year > 0 && Year < 10000) ? (int)new DateTime(Year, Month, 1).DayOfWeek : CalendarView.CalendarData.MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
					int daysInMonth = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) : CalendarView.CalendarData.MonthDataCollection.OutsideYearMonthsCount[Month - 1];
					if (firstWeekday == firstDayOfWeek && daysInMonth == 28)
					{
						weekIndex--;
					}
				}

				// Week number of 31 December of the displayed year, used to detect the row where
				// numbering crosses into the next year.
				int currentMonthLastDayWeekIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, false);

				// 行ごとに週番号を対応させておく
				int[] weekArray = new int[7] { -1, -1, -1, -1, -1, -1, -1 };

				for (int i = firstWeekIndex; i <= lastWeekIndex; i++)
				{
					// At the year's last week, the number is recomputed with next-year numbering.
					// If that gives 1, the following row is 2. If it gives anything larger, the
					// following row restarts at 1.
					if (weekIndex == currentMonthLastDayWeekIndex)
					{
						// 年の最終週であれば、翌年の週番号として求める
						weekIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, true);
						weekArray[i] = weekIndex;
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
						weekArray[i] = weekIndex;
						weekIndex++;
					}
				}
				// 点を含む行の週番号を返す
				for (int i = 0; i < contentRectangles.Length; i++)
				{
					if (contentRectangles[i].Contains(point))
					{
						return weekArray[i];
					}
				}
				// Returned when no row rectangle contains the point. Rows that were not numbered
				// return -1 from weekArray as well.
				return -1;
			}
			/// <summary>
			/// Uses the first entry of Lines.ContentRectangles as the row of weekday title cells.
			/// Column i maps to (firstDayOfWeek + i) % 7. For example, with first day value 1,
			/// column 6 gives 0. When no cell contains the point, -1 is cast to DayOfWeek.
			/// </summary>
			public DayOfWeek PointToDayOfWeekTitle(Point point)
			{
				Rectangle[] contentRectangles = new Rectangle[(Lines.ContentRectangles[0] as ArrayList).Count];
				(Lines.ContentRectangles[0] as ArrayList).CopyTo(contentRectangles);
				int firstDayOfWeek = (int)InternalFirstDayOfWeek;
				int currentDay = -1;

				// 点を含む曜日を求める
				for (int i = 0; i < contentRectangles.Length; i++)
				{
					if (contentRectangles[i].Contains(point))
					{
						currentDay = (firstDayOfWeek + i) % 7;
						break;
					}
				}
				return (DayOfWeek)currentDay;
			}

			/// <summary>
			/// 対象の週が何日から何日まであるかを取得する
			/// </summary>
			public DateTime[] GetDaysInRow(int searchYear, int searchMonth, int weekIndex)
			{
				// 1未満の第0週や53以上の第54週は存在しないのでOUT!
				if (weekIndex > 53 || weekIndex <= 0)
				{
					// An empty array means there are no days for this row. Callers get the same
					// result after the MinDate/MaxDate filter removes every day.
					return new DateTime[0];
				}

				// 年が0以下の時と、10000以上の時は年月計算ができないのでOUT!
				if (searchYear <= 0 || searchYear >= 10000)
				{
					return new DateTime[0];
				}

				// 9999年12月第2週は計算できないのでOUT!
				if (searchYear == 9999 && searchMonth == 12 && weekIndex == 2)
				{
					// That row would use next-year numbering, which would make targetYear 10000, a
					// year DateTime rejects.
					return new DateTime[0];
				}

				List<DateTime> days = new List<DateTime>();

				int firstDayOfWeek = (int)InternalFirstDayOfWeek;

				// 1年の第1週は年始日～最初の月曜・土曜（年始日が月曜・土曜の場合もある）
				if (searchYear == 1 && searchMonth == 1 && weekIndex == 1)
				{
					// Week 1 of year 1 holds only the days from 1 January up to the day before the
					// next first day of week. 1 January of year 1 is a Monday (value 1). With
					// firstDayOfWeek 0 that gives (7+0-1)%7 = 6 days, and with firstDayOfWeek 1 it
					// gives no days.
					DateTime day = new DateTime(1, 1, 1);
					int days1stWeek = (7 + firstDayOfWeek - (int)day.DayOfWeek) % 7;
					for (int i = 0; i < days1stWeek; i++)
					{
						days.Add(day.AddDays(i));
					}
				}
				// 9999年12月の最終週は9999年12月31日～その週の月曜・土曜まで（日曜・金曜の場合もある）
				else if (searchYear == 9999 && searchMonth == 12 &&
					(weekIndex == 1 || weekIndex == 53))
				{
					// 31 December 9999 is a Friday (value 5). With firstDayOfWeek 0, lastWeek =
					// (7-0+5+1)%7 = 6, so the row holds 26 to 31 December in ascending order.
					DateTime day = new DateTime(9999, 12, 31);
					int lastWeek = (7 - firstDayOfWeek + (int)day.DayOfWeek + 1) % 7;
					for (int i = lastWeek - 1; i >= 0; i--)
					{
						days.Add(day.AddDays(-i));
					}
				}
				else
				{
					// 対象の年から求める
					int targetYear = searchYear;
					// In a December display, rows numbered 1 or 2 belong to the next year's week
					// numbering, so they are counted from the next year's 1 January.
					if (searchMonth == 12 && weekIndex <= 2)
					{
						targetYear += 1;
					}

					DateTime firstDayOfYear = new DateTime(targetYear, 1, 1);
					// Week 1 is the week that contains 1 January. Example: 1 January is a
					// Wednesday (3) and firstDayOfWeek is 0. Week 1 starts 3 days earlier, on the
					// previous 29 December, and week 2 starts on 5 January.
					DateTime firstWeek = firstDayOfYear.AddDays(
						7 * (weekIndex - 1) - (((int)firstDayOfYear.DayOfWeek - firstDayOfWeek + 7) % 7));
					for (int i = 0; i < 7; i++)
					{
						days.Add(firstWeek.AddDays(i));
					}
				}

				// 最大値最小値が設定されている場合は修正する
				return FilterDaysByMaxMinDate(days.ToArray(), this.MinDate, this.MaxDate);
			}

			/// <summary>
			/// 対象の曜日から始まる指定月の翌月初日までの間の日付を取得する。
			/// </summary>
			/// <param name="year">対象年</param>
			/// <param name="month">対象月</param>
			/// <param name="dayOfWeek">対象曜日</param>
			/// <returns>該当する日付</returns>
			public DateTime[] GetDaysInColumn(int year, int month, DayOfWeek dayOfWeek)
			{
				// 曜日が未設定の場合、あるいはNone値無い場合は所属する日付は無し
				if (dayOfWeek == DayOfWeek.NotSet)
				{
					return new DateTime[0];
				}
				// 年が0の時と、10000の時は年月計算ができないのでOUT!
				if (year == 0 || year == 10000)
				{
					return new DateTime[0];
				}

				List<DateTime> days = new List<DateTime>();
				// Unlike GetDaysInRow, the only years rejected are 0 and 10000, and the month is
				// not checked. Only dates inside the given month are returned.
				DateTime date = new DateTime(year, month, 1);

				// 開始日を取得する
				int day = (int)dayOfWeek - (int)date.DayOfWeek + 1;
				if (day <= 0)
				{
					day += 7;
				}

				// 終了日を取得する
				int daysInMonth = DateTime.DaysInMonth(year, month);

				while (day <= daysInMonth)
				{
					days.Add(new DateTime(year, month, day));
					day += 7;
				}
				return FilterDaysByMaxMinDate(days.ToArray(), this.MinDate, this.MaxDate);
			}

			/// <summary>
			/// Trims an ascending array to the dates within minDate..maxDate. It compares year,
			/// month and day only, so any time of day on the limits is ignored. Days are dropped
			/// from the front until one reaches minDate, then from the back until one is no later
			/// than maxDate. Example: 26 to 31 December with maxDate 29 December gives 26 to 29. If
			/// the two ends cross, the result is empty.
			/// </summary>
			private static DateTime[] FilterDaysByMaxMinDate(DateTime[] days,
				DateTime minDate, DateTime maxDate)
			{
				// 0個ならすぐ返す。
				if (days == null || days.Length == 0)
				{
					return new DateTime[0];
				}
				List<DateTime> results = new List<DateTime>();
				int index = 0;
				int lastIndex = days.Length - 1;
				DateTime day = days[0];
				// 最小値から始める
				while (day.Year < minDate.Year ||
					(day.Year == minDate.Year && day.Month < minDate.Month) ||
					(day.Year == minDate.Year && day.Month == minDate.Month && day.Day < minDate.Day))
				{
					index++;
					if (index >= days.Length)
					{
						return new DateTime[0];
					}
					day = days[index];
				}

				// 最大値から
				day = days[lastIndex];
				while (day.Year > maxDate.Year ||
					(day.Year == maxDate.Year && day.Month > maxDate.Month) ||
					(day.Year == maxDate.Year && day.Month == maxDate.Month && day.Day > maxDate.Day))
				{
					lastIndex--;
					if (lastIndex < index)
					{
						return new DateTime[0];
					}
					day = days[lastIndex];
				}

				while (index <= lastIndex)
				{
					results.Add(days[index]);
					index++;
				}

				return results.ToArray();
			}
			#endregion

			/// <summary>
			/// 選択状態設定で選択が出来ない日付は弾く
			/// </summary>
			internal DateTime[] FilterDateByAllowSelectionSetting(DateTime[] days)
			{
				// Anyday returns the same array instance. Every other setting returns a new array
				// that keeps the input order.
				if (AllowSelection == AllowSelection.Anyday)
				{
					return days;
				}

				List<DateTime> results = new List<DateTime>();
				// The style is passed by ref across loop iterations, so GetTypeOfDay can reuse
				// what it found for earlier dates.
				Calendar.HolidayStyle style = null;
				object holidayCacheInformation = null;

				for (int index = 0; index < days.Length; index++)
				{
					DayType type = GetTypeOfDay(days[index], ref
						style, out holidayCacheInformation);

					bool result;
					// Workday keeps Normal and ForcedWorkday days. Holiday keeps the four holiday
					// kinds. Any other setting keeps nothing.
					switch (AllowSelection)
					{
						case AllowSelection.Workday:
							switch (type)
							{
								case DayType.Normal:
								case DayType.ForcedWorkday:
									result = true;
									break;
								default:
									result = false;
									break;
							}
							break;
						case AllowSelection.Holiday:
							switch (type)
							{
								case DayType.ForcedHoliday:
								case DayType.Holiday:
								case DayType.DayOfWeekHoliday:
								case DayType.OverriddenHoliday:
									result = true;
									break;
								default:
									result = false;
									break;
							}
							break;
						default:
							result = false;
							break;
					}

					if (result)
					{
						results.Add(days[index]);
					}
				}

				return results.ToArray();
			}
			#endregion
			#region Dataclass

			#region HeaderStr class

			/// <summary>
			/// ヘッダー日付を元号等へ書式化する 
			/// </summary>
			[Serializable]
			internal class HeaderStr
			{
				/// <summary>
				/// Used by the 'E' keyword to write the first year of an era.
				/// </summary>
				private const char START_ERA_YEAR = '元';

				/// <summary>
				/// Internal type of each part of header format
				/// </summary>
				/// <remarks>
				/// It is expected to be extended
				/// </remarks>
				[Serializable]
				private enum ItemType
				{
					Literal,
					Era,
					EraYear,
					Year,
					Month,
				}

				/// <summary>
				/// Internal class implementing header format
				/// </summary>
				/// <remarks>
				/// Keeps type and format of the header text element
				/// </remarks>
				[Serializable]
				private class HeaderItem
				{
					/// <summary>
					/// Length is the width of the run of keyword characters, so it selects the
					/// output form. Literals store their text and use the text's length.
					/// </summary>
					public HeaderItem(ItemType type, string text, int length)
					{
						this._type = type;
						this._text = text;
						this._length = length;
					}

					public HeaderItem(ItemType type, string text)
						: this(type, text, text.Length)
					{
					}

					public HeaderItem(ItemType type, int length)
						: this(type, "", length)
					{
					}

					public ItemType Type
					{
						get { return this._type; }
					}

					public string Text
					{
						get { return this._text; }
					}

					public int Length
					{
						get { return this._length; }
					}

					private ItemType _type;
					private string _text;
					private int _length;
				}

				/// <summary>
				/// Registered keywords of header format
				/// </summary>
				private static char[] _keywords = { 'y', 'M', 'g', 'e', 'E', '\\' };

				/// <summary>
				/// Create header item from keyword to number
				/// </summary>
				/// <remarks>
				/// If keyword is 'E' or 'e', recognize it ItemType.EraYear type
				/// </remarks>
				private static object[] CreateItem(char keyword, int count)
				{
					ArrayList items = new ArrayList();

					switch (keyword)
					{
						case 'y':
							for (int i = 0; i < count / 4; i++)
								items.Add(new HeaderItem(ItemType.Year, 4));
							int _lastNo = count % 4;
							if (_lastNo > 0)
								items.Add(new HeaderItem(ItemType.Year, _lastNo));
							break;
						case 'M':
							for (int i = 0; i < count / 4; i++)
								items.Add(new HeaderItem(ItemType.Month, 4));
							int _lastNM = count % 4;
							if (_lastNM > 0)
								items.Add(new HeaderItem(ItemType.Month, _lastNM));
							break;
						case 'g':
							for (int i = 0; i < count / 3; i++)
								items.Add(new HeaderItem(ItemType.Era, 3));
							int _lastNg = count % 3;
							if (_lastNg > 0)
								items.Add(new HeaderItem(ItemType.Era, _lastNg));
							break;
						case 'E':
						case 'e':
							for (int i = 0; i < count / 2; i++)
								items.Add(new HeaderItem(ItemType.EraYear, keyword.ToString(), 2));
							int _lastE = count % 2;
							if (_lastE > 0)
								items.Add(new HeaderItem(ItemType.EraYear, keyword.ToString(), _lastE));
							break;
					}

					return items.ToArray();
				}

				/// <summary>
				/// Separate given string into HeaderItems
				/// </summary>
				/// <remarks>
				/// Returns ArrayList of separated header items
				/// For format, acceptable characters are yMgeE
				///     y	Year, "yy" outputs like "08"
				///     M	Month, "MMM" outputs the abbreviated month name
				///     g	Era name
				///     e	Year in the era like "20"
				///     E	Year in the era, the first year is written as "元"
				/// </remarks>
				private static ArrayList ParseString(string format)
				{
					ArrayList items = new ArrayList();

					if (format == null || format == string.Empty)
						return items;

					char curItem = '\0', c = '\0';
					int curCount = 0;
					bool isEscape = false;
					string literal = "";

					for (int i = 0; i < format.Length; i++)
					{
						c = format[i];

						if (isEscape)
						{
							isEscape = false;
							literal += c.ToString();
							continue;
						}

						// target string -> literal
						if (curCount > 0 && curItem != c)
						{
							items.AddRange(CreateItem(curItem, curCount));
							curCount = 0;
						}
						// literal -> target string
						else if (curCount == 0 && literal.Length > 0
							&& c.ToString().IndexOfAny(_keywords) != -1)
						{
							items.Add(new HeaderItem(ItemType.Literal, literal));
							literal = "";
						}

						switch (c)
						{
							case 'E':
							case 'M':
							case 'e':
							case 'g':
							case 'y':
								if (curCount == 0)
									curItem = c;
								curCount++;
								break;
							case '\\':
								isEscape = true;
								break;
							default:
								literal += c.ToString();
								break;
						}
					}
					// if string ends, add header item
					if (curCount > 0)
					{
						items.AddRange(CreateItem(curItem, curCount));
					}
					else if (literal.Length > 0)
						items.Add(new HeaderItem(ItemType.Literal, literal));

					return items;
				}

				/// <summary>
				/// Convert given year and month into wareki text with HeaderFormat style
				/// </summary>
				public static string GetText(int year, int month, string headerFormat, DateTime? firstFiscalYearDate = null)
				{
					ArrayList headerItems = ParseString(headerFormat);
					if (headerItems == null || headerItems.Count == 0)
						return string.Empty;

					StringBuilder builder = new StringBuilder();
					bool error = false;

					DateTime date = DateTime.Today;
					try
					{
						// An invalid year or month makes DaysInMonth or the constructor throw. The
						// error flag then suppresses era output, and era-year items fall back to
						// the Gregorian year.
						date = new DateTime(year, month, DateTime.DaysInMonth(year, month));
					}
					catch
					{
						error = true;
					}

					if (headerItems.Count > 0)
					{
						int eraIndex, eraYear;

						for (int i = 0; i < headerItems.Count; i++)
						{
							HeaderItem curItem = (HeaderItem)headerItems[i];

							switch (curItem.Type)
							{
								case ItemType.Era:
									if (!error && EraHelper.GetEraDate(firstFiscalYearDate == null ? date : firstFiscalYearDate.Value, out eraIndex, out eraYear, true))
									{
										// if curItem.Length == 1, ItemType.Era means one capital character like "M" ("M" means Meiji)
										// if curItem.Length == 2, ItemType.Era means one lower-case character like "m" ("m" means Meiji)
										// otherwise, ItemType.Era mean full expression
										if (curItem.Length == 1)
										{
											builder.Append(EraHelper.EraSymbols[eraIndex]);
										}
										else if (curItem.Length == 2)
										{
											builder.Append(EraHelper.EraShortNames[eraIndex]);
										}
										else
										{
											builder.Append(EraHelper.EraNames[eraIndex]);
										}
									}
									break;
								case ItemType.EraYear:
									if (!error && EraHelper.GetEraDate(firstFiscalYearDate == null ? date : firstFiscalYearDate.Value, out eraIndex, out eraYear, true))
									{
										// Only the 'E' keyword writes the first era year as a
										// character. Otherwise the year is zero-padded to the run
										// length, so "ee" with era year 5 gives "05".
										if (eraYear == 1 && curItem.Text == "E")
											builder.Append('元');
										else
											builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", eraYear);
									}
									else
									{
										// Fallback when no era is found: a single 'e' or 'E'
										// writes the plain year, and a pair writes the year padded
										// to four digits.
										if (curItem.Length == 1)
											builder.Append(year.ToString());
										else
											builder.AppendFormat("{0:d4}", year);
									}
									break;
								case ItemType.Month:
									// Runs of 1 or 2 give the month number padded to that width. A
									// run of 3 gives the abbreviated name, and a run of 4 gives
									// the full name.
									if (curItem.Length <= 2)
										builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", month);
									else
									{
										if (curItem.Length == 3)
											builder.Append(EraHelper.AbbreviatedMonthNames[month - 1]);
										else
											builder.Append(EraHelper.MonthNames[month - 1]);
									}
									break;
								case ItemType.Year:
									// "y" and "yy" use the last two digits, so 2008 gives "8" and
									// "08". "yyy" gives the unpadded year, and "yyyy" pads to four
									// digits, so 812 gives "0812".
									if (curItem.Length <= 2)
										builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", year % 100);
									else
									{
										if (curItem.Length == 3)
											builder.Append(year.ToString());
										else
											builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", year);
									}
									break;
								default:
									builder.Append(curItem.Text);
									break;
							}
						}
					}

					return builder.ToString();
				}

				/// <summary>
				/// Renders the format against a fixed sample date in December 2002, whose day is
				/// TOOLTIP_POSOFFSET, without the error handling of GetText. Era-year items always
				/// print the four-digit Gregorian year here, whatever the 'e'/'E' choice. The
				/// boolean result of GetEraDate is not checked.
				/// </summary>
				internal static string GetEntireText(string headerFormat)
				{
					ArrayList headerItems = ParseString(headerFormat);
					if (headerItems == null || headerItems.Count == 0)
						return string.Empty;

					StringBuilder builder = new StringBuilder();

					// ボタン押下時の表記を知る必要があるので、2002年12月として取得する。カレンダーの表示する範囲にヘッダが出現しない年月を選択。
					DateTime firstCalendarDate = new DateTime(2002, 12, TOOLTIP_POSOFFSET);
					if (headerItems.Count > 0)
					{
						int eraIndex, eraYear;

						for (int i = 0; i < headerItems.Count; i++)
						{
							HeaderItem curItem = (HeaderItem)headerItems[i];

							switch (curItem.Type)
							{
								case ItemType.Era:
									EraHelper.GetEraDate(firstCalendarDate, out eraIndex, out eraYear, true);
									// if curItem.Length == 1, ItemType.Era means one capital character like "M" ("M" means Meiji)
									// if curItem.Length == 2, ItemType.Era means one lower-case character like "m" ("m" means Meiji)
									// otherwise, ItemType.Era mean full expression
									if (curItem.Length == 1)
									{
										builder.Append(EraHelper.EraSymbols[eraIndex]);
									}
									else if (curItem.Length == 2)
									{
										builder.Append(EraHelper.EraShortNames[eraIndex]);
									}
									else
									{
										builder.Append(EraHelper.EraNames[eraIndex]);
									}
									break;
								case ItemType.EraYear:
									builder.AppendFormat("{0:d4}", firstCalendarDate.Year).ToString();
									break;
								case ItemType.Month:
									if (curItem.Length <= 2)
										builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", firstCalendarDate.Month);
									else
									{
										if (curItem.Length == 3)
											builder.Append(EraHelper.AbbreviatedMonthNames[firstCalendarDate.Month - 1]);
										else
											builder.Append(EraHelper.MonthNames[firstCalendarDate.Month - 1]);
									}
									break;
								case ItemType.Year:
									if (curItem.Length <= 2)
										builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", firstCalendarDate.Year % 100);
									else
									{
										if (curItem.Length == 3)
											builder.Append(firstCalendarDate.Year.ToString());
										else
											builder.AppendFormat("{0:d" + curItem.Length.ToString() + "}", firstCalendarDate.Year);
									}
									break;
								default:
									builder.Append(curItem.Text);
									break;
							}
						}
					}
					return builder.ToString();
				}
			}
			#endregion

			#endregion

			private partial class DayDigits
			{
				/// <summary>
				/// Year, month and day count for the previous, current and next month, plus the
				/// count of previous-month days shown before the current month.
				/// </summary>
				public int CurrentYear;
				public int CurrentMonth;
				public int CurrentMonthDayCount;
				public int PreviousYear;
				public int PreviousMonth;
				public int PreviousMonthDayCount;
				public int NextYear;
				public int NextMonth;
				public int NextMonthDayCount;
				public int PreviousTrailingDayCount;
			}

			/// <summary>
			/// More messages ellipsis button size
			/// </summary>
			private static readonly Size MoreNotesEllipsisButtonSize = new Size(22, 8);
		}
	}
}
