/*
 * Works out how each day cell of the month grid should look and then paints it.
 * FillDrawDayParameters fills a DrawDayEventArgs in a fixed order: defaults from the day style,
 * then hidden or trailing days, selection, holiday and day-of-week styles, the disabled color, and
 * finally recoloring for the active focus-rectangle style. InnerDrawDay takes those args and
 * either raises the calendar's owner-draw event or paints background, text, rokuyou, notes, today
 * mark and focus rectangle itself. The notes path measures notes, stacks those that fit inside the
 * bordered note area, and reserves a more-notes button for the rest.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Calendar.Design;
using GrapeCity.Win.Common;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Globalization;
using SelectionMode = GrapeCity.Win.Calendar.SelectionMode;

namespace GrapeCity.Win.Views
{
	/// <summary>
	/// Provides protected properties for layout.
	/// </summary>
	internal partial class MonthView : BaseView
	{
		/// <summary>
		/// Draws MonthView.
		/// </summary>
		internal partial class MonthData : BaseViewData
		{
			/// <summary>
			/// Fills <see cref="DrawDayEventArgs"/>'s parameters.
			/// </summary>
			/// <param name="drawDayEventArgs">The DrawDayEventArgs to be filled by paramters.</param>
			/// <param name="digits">The <see cref="DayDigits"/> which stores day information.</param>
			/// <param name="i">The index of a day.</param>
			/// <param name="count">The count.</param>
			/// <param name="currentIndex">The current index.</param>
			/// <param name="dayOfWeekStyles">The day of week styles</param>
			/// <param name="dayStyle">The day style.</param>
			/// <param name="trailingStyle">The trailing style.</param>
			/// <param name="selectionStyle">The selection style.</param>
			/// <param name="font32">Font32 to use.</param>
			/// <param name="trailingFont32">Trailing Font32 to use.</param>
			/// <param name="selectionFont32">Selection Font32 to use.</param>
			/// <param name="rokuyouFont32">Rokuyou Font32 to use.</param>
			/// <param name="trailingRokuyouFont32">Trailing rokuyou Font32 to use.</param>
			/// <param name="selectionRokuyouFont32">Selection rokuyou Font32 to use.</param>
			/// <param name="enabled">Enable state.</param>
			/// <param name="drawFocus">Determines whether to draw focus.</param>
			/// <param name="needDisposeFont">true if <paramref name="font32"/> is created font which should be disposed; otherwise, false.</param>
#pragma warning disable RS0021 // オーバーロードの代わりにいくつかの引数にデフォルト値を使用すると読みやすさが向上します
			private void FillDrawDayParameters(DrawDayEventArgs drawDayEventArgs, DayDigits digits,
			int i, int count, int currentIndex,
			DayOfWeekStyle[] dayOfWeekStyles, Style dayStyle,
			SubStyle trailingStyle, SubStyle selectionStyle,
			GrapeCity.Win.Drawing.Font32 font32, GrapeCity.Win.Drawing.Font32 trailingFont32,
			GrapeCity.Win.Drawing.Font32 selectionFont32, GrapeCity.Win.Drawing.Font32 rokuyouFont32,
			GrapeCity.Win.Drawing.Font32 trailingRokuyouFont32, GrapeCity.Win.Drawing.Font32 selectionRokuyouFont32,
			bool enabled, bool drawFocus, out bool needDisposeFont)
#pragma warning restore RS0021 // オーバーロードの代わりにいくつかの引数にデフォルト値を使用すると読みやすさが向上します
			{
				// Stays false unless the holiday-style or day-of-week-style branch builds a new
				// Font32 into CurrentFont32; true tells the caller that font was created here
				// rather than passed in.
				needDisposeFont = false;
				int year = drawDayEventArgs.Year;
				int month = drawDayEventArgs.Month;
				int day = drawDayEventArgs.Day;

				SelectionMode selectionMode = this.SelectionMode;
				// Outside an attached view there is no selection operation, so IsSelectOperation
				// is false.
				bool IsSelectOperation = this.IsAttached ? ((GrapeCity.Win.Views.MonthView)this.View).IsOperation : false;
				// isRich decides which list MultiRich selection is read from. It is false only
				// while an attached view is in a select operation with OperateRS false, and then
				// TempSelections is used; in every other case Selections is used.
				bool isRich = this.IsAttached & IsSelectOperation ? ((GrapeCity.Win.Views.MonthView)this.View).OperateRS : true;
				// The today mark needs ShowTodayMark and a date equal to the system date. It is
				// cleared again below for hidden trailing days.
				drawDayEventArgs.DrawToday = this.ShowTodayMark && DateTime.Today.Year == year && DateTime.Today.Month == month && DateTime.Today.Day == day;
				drawDayEventArgs.DrawFocus = drawFocus;
				drawDayEventArgs.DayStyle = dayStyle;
				// These values from dayStyle are defaults that the selection, trailing, holiday
				// and day-of-week branches below may overwrite.
				drawDayEventArgs.CurrentFont32 = font32;
				drawDayEventArgs.CurrentRokuyouFont32 = rokuyouFont32;
				// Tracks the disabled fore color of whichever style finally wins, so the disabled
				// step near the end uses the matching style's color.
				Color dayStyleDisabledForeColor = dayStyle.DisabledForeColor;
				drawDayEventArgs.BackColor = dayStyle.BackColor;
				drawDayEventArgs.ForeColor = dayStyle.ForeColor;
				drawDayEventArgs.IsSelected = false;
				drawDayEventArgs.Text = string.Empty;
				// Hover compares the view's mouse-move date by year, month and day only, so the
				// time of day never affects it.
				DateTimeEx mouseMoveDate = this.IsAttached ? ((GrapeCity.Win.Views.MonthView)this.View).MouseMoveDate : null;
				// IsHover is false when the data is detached, because mouseMoveDate is then null.
				drawDayEventArgs.IsHover = mouseMoveDate != null &&
				mouseMoveDate.Year == drawDayEventArgs.Year && mouseMoveDate.Month == drawDayEventArgs.Month && mouseMoveDate.Day == drawDayEventArgs.Day;

				Nullable<DateTime> nullableCurrentDateEx = null;
				drawDayEventArgs.DayType = DayType.Normal;
				bool hasHolidayStyle = false;
				object holidayName = null;
				HolidayStyle holidayStyle = null;
				// DateTime accepts only years 1 to 9999, so outside that range no DateTime is
				// built, nullableCurrentDateEx stays null and DayType stays Normal.
				if (year > 0 && year < 10000)
				{
					nullableCurrentDateEx = new DateTime(year, month, day);
					// GetTypeOfDay also returns, through its ref and out arguments, any holiday
					// style and holiday name for the date.
					drawDayEventArgs.DayType = this.GetTypeOfDay(nullableCurrentDateEx.Value, ref holidayStyle, out holidayName);
				}
				// Dates are packed as yyyymmdd numbers so a range check is one integer comparison.
				// For example, 2024-03-05 becomes 20240305, which is greater than 20240228.
				long nMinDate = MinDate.Year * 10000L + MinDate.Month * 100L + MinDate.Day;
				long nMaxDate = MaxDate.Year * 10000L + MaxDate.Month * 100L + MaxDate.Day;
				// Built from the args' fields, which hold the same values as year, month and day
				// above.
				long nCurrentDateEx = drawDayEventArgs.Year * 10000L + drawDayEventArgs.Month * 100 + drawDayEventArgs.Day;

				// True when the cell's date lies inside MinDate..MaxDate, inclusive at both ends.
				bool MonthInRange = nCurrentDateEx >= nMinDate && nCurrentDateEx <= nMaxDate;
				// The first guess at trailing status: inside the allowed range but not in this
				// data's own Year and Month. The branches below may force it to true.
				drawDayEventArgs.IsTrailingDay = MonthInRange && (this.Year != drawDayEventArgs.Year || this.Month != drawDayEventArgs.Month);
				// A holiday style counts only for days that are not themselves Holiday or
				// DayOfWeekHoliday yet still came back with a style that has a SubStyle.
				if (!(drawDayEventArgs.DayType == DayType.DayOfWeekHoliday) &&
				!(drawDayEventArgs.DayType == DayType.Holiday) && holidayStyle != null && holidayStyle.SubStyle != null)
				{
					// If the normal day has holiday style, draw it.
					hasHolidayStyle = true;
				}

				// Whether the day is a trailing day which is not shown.
				bool hideTrailingDay = false;
				// Only days outside the grid's own month can be hidden. With ShowTrailing off,
				// they are always hidden. With several months shown (count > 1), each grid hides
				// the trailing days its neighbours already show. The first grid hides days after
				// its own month, the last hides days before it, and middle grids hide both. For
				// example, with count 3 and currentIndex 1, every trailing day is hidden. With
				// count 1, trailing days show whenever ShowTrailing is set.
				if (year != digits.CurrentYear || month != digits.CurrentMonth)
				{
					hideTrailingDay = !this.ShowTrailing ||
					(this.ShowTrailing && (count > 1) &&
					((currentIndex == 0 && i >= digits.PreviousTrailingDayCount + digits.CurrentMonthDayCount) ||
					(currentIndex > 0 && currentIndex < count - 1) ||
					(currentIndex == count - 1 && i < digits.PreviousTrailingDayCount)));
				}

				// A hidden day keeps an empty Text, so no number is drawn and the focus test below
				// can never match it.
				if (hideTrailingDay)
				{
					drawDayEventArgs.DrawToday = false;
				}
				// Whether the day is not in the range of min date and max date.
				else if ((year == digits.CurrentYear && month == digits.CurrentMonth &&
				(year < MinDate.Year || (year == MinDate.Year && month < MinDate.Month) || (year == MinDate.Year && month == MinDate.Month && day < MinDate.Day) ||
				year > MaxDate.Year || (year == MaxDate.Year && month > MaxDate.Month) || (year == MaxDate.Year && month == MaxDate.Month && day > MaxDate.Day))) ||
				year != digits.CurrentYear || month != digits.CurrentMonth)
				{
					// This branch covers current-month days outside MinDate..MaxDate and visible
					// trailing days. Such a day can look selected only in MultiRich mode;
					// otherwise it takes the trailing style.
					if (selectionMode == SelectionMode.MultiRich &&
					((!isRich && TempSelections != null && TempSelections.FindSameDate(year, month, day) != -1) ||
					(isRich && Selections != null && Selections.FindSameDate(year, month, day) != -1)))
					{
						drawDayEventArgs.IsSelected = true;
						drawDayEventArgs.BackColor = selectionStyle.BackColor;
						drawDayEventArgs.ForeColor = selectionStyle.ForeColor;
						dayStyleDisabledForeColor = selectionStyle.DisabledForeColor;
						drawDayEventArgs.CurrentFont32 = selectionFont32;
						drawDayEventArgs.CurrentRokuyouFont32 = selectionRokuyouFont32;
					}
					else
					{
						// Forced to true even for current-month days that are out of range, so
						// those also get trailing hover colors in Aero mode.
						drawDayEventArgs.IsTrailingDay = true;
						drawDayEventArgs.BackColor = trailingStyle.BackColor;
						drawDayEventArgs.ForeColor = trailingStyle.ForeColor;
						dayStyleDisabledForeColor = trailingStyle.DisabledForeColor;
						drawDayEventArgs.CurrentFont32 = trailingFont32;
						drawDayEventArgs.CurrentRokuyouFont32 = trailingRokuyouFont32;
					}
					// Out-of-range days and visible trailing days always show their number.
					drawDayEventArgs.Text = day.ToString();
				}
				else
				{
					// Whether the normal day is selected.
					if ((selectionMode == SelectionMode.One &&
					this.SelectedDate != null && this.SelectedDate.BaseDate.Date == nullableCurrentDateEx) ||
					(selectionMode == SelectionMode.MultiSimple && Selections != null && Selections.FindSameDate(year, month, day) != -1) ||
					(selectionMode == SelectionMode.MultiRich && ((!isRich && TempSelections != null && TempSelections.FindSameDate(year, month, day) != -1) ||
					(isRich && Selections != null && Selections.FindSameDate(year, month, day) != -1))))
					{
						// Reached for an in-range day of the grid's own month. The selection test
						// depends on the mode: One compares the SelectedDate's date, MultiSimple
						// searches Selections, and MultiRich uses TempSelections or Selections as
						// isRich decides.
						drawDayEventArgs.IsSelected = true;
						drawDayEventArgs.BackColor = selectionStyle.BackColor;
						drawDayEventArgs.ForeColor = selectionStyle.ForeColor;
						dayStyleDisabledForeColor = selectionStyle.DisabledForeColor;
						drawDayEventArgs.CurrentFont32 = selectionFont32;
						drawDayEventArgs.CurrentRokuyouFont32 = selectionRokuyouFont32;
						drawDayEventArgs.Text = day.ToString();
					}
					else
					{
						// For an unselected day, a holiday substyle takes precedence over a
						// day-of-week style.
						drawDayEventArgs.IsSelected = false;
						if (hasHolidayStyle)
						{
							drawDayEventArgs.BackColor = holidayStyle.SubStyle.BackColor;
							drawDayEventArgs.ForeColor = holidayStyle.SubStyle.ForeColor;
							dayStyleDisabledForeColor = holidayStyle.SubStyle.DisabledForeColor;
							// The font keeps dayStyle's font but applies the substyle's bold and
							// underline. A rokuyou font is derived from it, and both are new
							// objects, hence needDisposeFont.
							drawDayEventArgs.CurrentFont32 = new Font32(TransformFont(dayStyle.Font, holidayStyle.SubStyle.Bold, holidayStyle.SubStyle.UnderLine));
							drawDayEventArgs.CurrentRokuyouFont32 = CreateRokuyouFont(drawDayEventArgs.CurrentFont32);
							needDisposeFont = true;
							drawDayEventArgs.Text = day.ToString();
						}
						else
						{
							SubStyle dayOfWeekStyle = null;
							// GetWeekFlagOfDay leaves dayOfWeekStyle null when no style applies.
							// In that case the day keeps dayStyle's colors and the fonts passed
							// in.
							this.GetWeekFlagOfDay(nullableCurrentDateEx.Value, dayOfWeekStyles, ref dayOfWeekStyle);
							if (dayOfWeekStyle != null)
							{
								drawDayEventArgs.BackColor = dayOfWeekStyle.BackColor;
								drawDayEventArgs.ForeColor = dayOfWeekStyle.ForeColor;
								dayStyleDisabledForeColor = dayOfWeekStyle.DisabledForeColor;
								drawDayEventArgs.CurrentFont32 = new Font32(TransformFont(dayStyle.Font, dayOfWeekStyle.Bold, dayOfWeekStyle.UnderLine));
								drawDayEventArgs.CurrentRokuyouFont32 = CreateRokuyouFont(drawDayEventArgs.CurrentFont32);
								needDisposeFont = true;
							}
							drawDayEventArgs.Text = day.ToString();
						}
					}
				}

				// Whether the day is disabled.
				if (!enabled)
				{
					// Color.Empty means the winning style sets no disabled color, so the system
					// gray text color is used instead. The focus-style recoloring below runs later
					// and can still replace ForeColor.
					if (dayStyleDisabledForeColor != Color.Empty)
					{
						drawDayEventArgs.ForeColor = dayStyleDisabledForeColor;
					}
					else
					{
						drawDayEventArgs.ForeColor = SystemColors.GrayText;
					}
				}

				// The day is focused and it can have focus.
				drawDayEventArgs.Bevel = dayStyle.Bevel;
				// Focus needs the cell to match FocusDate and have visible text. The &= then keeps
				// the caller's drawFocus request as an extra condition.
				bool isFocusedDay = year == FocusDate.Year && month == FocusDate.Month && day == FocusDate.Day && drawDayEventArgs.Text != "";
				drawDayEventArgs.DrawFocus &= isFocusedDay;
				// None and Box keep the colors worked out above. Only Aero and the remaining
				// styles recolor the cell here.
				if (this.FocusRectangle == FocusRectangle.None ||
				this.FocusRectangle == FocusRectangle.Box)
				{
					return;
				}
				else if (this.FocusRectangle == GrapeCity.Win.Calendar.FocusRectangle.Aero)
				{
					// Aero precedence: selected days in an attached view take the with-focus or
					// without-focus selection colors. This uses the data's own DrawFocus property,
					// not the args' flag. A focused day then overrides with hover colors, and a
					// focused trailing day overrides again with the trailing hover colors.
					if (IsAttached && drawDayEventArgs.IsSelected)
					{
						if (DrawFocus)
						{
							drawDayEventArgs.BackColor = SelectWithFocusBackColor;
							drawDayEventArgs.ForeColor = SelectWithFocusForeColor;
						}
						else
						{
							drawDayEventArgs.BackColor = SelectWithoutFocusBackColor;
							drawDayEventArgs.ForeColor = SelectWithoutFocusForeColor;
						}
					}
					if (drawDayEventArgs.DrawFocus)
					{
						if (drawDayEventArgs.IsSelected)
						{
							drawDayEventArgs.BackColor = HoverAndSelectWithFocusBackColor;
							drawDayEventArgs.ForeColor = HoverAndSelectWithFocusForeColor;
						}
						else
						{
							drawDayEventArgs.BackColor = HoverBackColor;
							drawDayEventArgs.ForeColor = HoverForeColor;
						}
						if (drawDayEventArgs.IsTrailingDay)
						{
							drawDayEventArgs.BackColor = HoverTrailingBackColor;
							drawDayEventArgs.ForeColor = HoverTrailingForeColor;
						}
					}

					// In Aero, today's date always gets HoverForeColor, whatever ShowTodayMark
					// says and whatever color was chosen above.
					if (DateTime.Today.Year == year && DateTime.Today.Month == month && DateTime.Today.Day == day)
					{
						drawDayEventArgs.ForeColor = HoverForeColor;
					}
				}
				else
				{
					// With a nonzero bevel, focus is shown by flipping the bevel's width sign (for
					// example 2 becomes -2), and the focus rectangle is turned off.
					if (dayStyle.Bevel.Width != 0)
					{
						drawDayEventArgs.Bevel = drawDayEventArgs.DrawFocus ? new Bevel(dayStyle.Bevel.Color, -dayStyle.Bevel.Width, dayStyle.Bevel.Lightness, dayStyle.Bevel.Darkness) : dayStyle.Bevel;
						drawDayEventArgs.DrawFocus = false;
					}
					else if (this.FocusRectangle == FocusRectangle.ThreeD)
					{
						// ThreeD lightens only a focused day that is not selected.
						if (drawDayEventArgs.DrawFocus && !drawDayEventArgs.IsSelected)
							drawDayEventArgs.BackColor = SystemColors.Control;
					}
					else
					{
						// For the remaining styles, a focused day gets the control colors. An
						// unfocused selected day gets the same colors and has DrawFocus switched
						// on, so it is also outlined.
						if (IsSelectOperation)
						{
							if (drawDayEventArgs.DrawFocus)
							{
								drawDayEventArgs.BackColor = SystemColors.Control;
								drawDayEventArgs.ForeColor = SystemColors.ControlText;
							}
							else
							{
								if (drawDayEventArgs.IsSelected)
								{
									drawDayEventArgs.BackColor = SystemColors.Control;
									drawDayEventArgs.ForeColor = SystemColors.ControlText;
									drawDayEventArgs.DrawFocus = true;
								}
							}
						}
						else
						{
							if (drawDayEventArgs.DrawFocus)
							{
								drawDayEventArgs.BackColor = SystemColors.Control;
								drawDayEventArgs.ForeColor = SystemColors.ControlText;
							}
							else
							{
								if (drawDayEventArgs.IsSelected)
								{
									drawDayEventArgs.BackColor = SystemColors.Control;
									drawDayEventArgs.ForeColor = SystemColors.ControlText;
									drawDayEventArgs.DrawFocus = true;
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Draws day.
			/// </summary>
			/// <param name="drawDayEventArgs">The DrawDayEventArgs.</param>
			private void InnerDrawDay(DrawDayEventArgs drawDayEventArgs)
			{
				// When owner drawing is on, the handler gets the filled args. The finally block
				// releases the args' graphics even if the handler throws.
				if (OwnerDrawDay && this.InnerCalendar != null)
				{
					try
					{
						this.InnerCalendar.RaiseDrawDayEvent(drawDayEventArgs);
					}
					finally
					{
						// Release the graphics object.
						drawDayEventArgs.ReleaseGraphics();
					}
				}
				else
				{
					// Draw the calendar background.
					InnerDrawDayBackground(drawDayEventArgs.Graphics32, drawDayEventArgs.DayStyle,
					drawDayEventArgs.BackColor, drawDayEventArgs.Bevel, drawDayEventArgs.Bounds,
					drawDayEventArgs.IsSelected, drawDayEventArgs.DrawFocus,
					drawDayEventArgs.IsTrailingDay);
					// With empty client bounds, only the background is painted.
					if (drawDayEventArgs.ClientBounds.IsEmpty)
						return;

					// Draw the day text.
					InnerDrawDayText(drawDayEventArgs.Graphics32, drawDayEventArgs.TextBounds,
					drawDayEventArgs.Text, drawDayEventArgs.CurrentFont32, drawDayEventArgs.ForeColor, drawDayEventArgs.TextFormat);

					// Draw the rokuyou text.
					InnerDrawRokuyou(drawDayEventArgs.Graphics32, drawDayEventArgs.RokuyouText,
					drawDayEventArgs.RokuyouBounds, drawDayEventArgs.ForeColor, drawDayEventArgs.TextFormat,
					drawDayEventArgs.CurrentRokuyouFont32);

					// Draw the Day notes.
					InnerDrawDayNotes(drawDayEventArgs.Graphics32, drawDayEventArgs.NotesData,
					drawDayEventArgs.NotesBounds, drawDayEventArgs.ForeColor, drawDayEventArgs.BackColor,
					drawDayEventArgs.CurrentFont32);

					// Draw the day today mark.
					InnerDrawDayTodayMark(drawDayEventArgs.Graphics32, drawDayEventArgs.ClientBounds,
					drawDayEventArgs.DrawToday);

					// Draw the focus rectangle.
					InnerDrawFocusRectangle(drawDayEventArgs.Graphics32, drawDayEventArgs.ClientBounds, drawDayEventArgs.BackColor,
					drawDayEventArgs.Bevel, drawDayEventArgs.DrawFocus, drawDayEventArgs.DrawToday,
					drawDayEventArgs.IsHover, drawDayEventArgs.IsSelected);
				}
			}

			/// <summary>
			/// Returns the strip of the unit rectangle that is left for text and rokuyou, on the
			/// side opposite the note area. With the note area on the Left, unit X=0, width 40 and
			/// size width 15, the result is X=25, width 15. Top gives a bottom strip, and Bottom
			/// gives a top strip. Any other alignment throws.
			/// </summary>
			private Rectangle GetTextAndRokuyouRange(Rectangle unitRectangle, NoteAreaAlignment noteAreaAlignment, Size textAndRokuyouSize)
			{
				Rectangle rectangle = Rectangle.Empty;
				if (noteAreaAlignment == NoteAreaAlignment.Left)
				{
					rectangle = new Rectangle(unitRectangle.X + (unitRectangle.Width - textAndRokuyouSize.Width), unitRectangle.Y, textAndRokuyouSize.Width, unitRectangle.Height);
				}
				else if (noteAreaAlignment == NoteAreaAlignment.Right)
				{
					rectangle = new Rectangle(unitRectangle.X, unitRectangle.Y, textAndRokuyouSize.Width, unitRectangle.Height);
				}
				else if (noteAreaAlignment == NoteAreaAlignment.Top)
				{
					rectangle = new Rectangle(unitRectangle.X, unitRectangle.Y + (unitRectangle.Height - textAndRokuyouSize.Height), unitRectangle.Width, textAndRokuyouSize.Height);
				}
				else if (noteAreaAlignment == NoteAreaAlignment.Bottom)
				{
					rectangle = new Rectangle(unitRectangle.X, unitRectangle.Y, unitRectangle.Width, textAndRokuyouSize.Height);
				}
				else
				{
					throw new NotImplementedException(SR.GetString("Exception.InvalideEnum"));
				}
				return rectangle;
			}

			/// <summary>
			/// Draws the day background.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="dayStyle">The <see cref="Style"/> of day.</param>
			/// <param name="backColor">The back color of day.</param>
			/// <param name="bevel"><see cref="Bevel"/> of day.</param>
			/// <param name="unitRectangle">Rectangle of the day.</param>
			/// <param name="isSelected">Indicates current day is selected.</param>
			/// <param name="drawFocusValue">Indicates whether to draw focus rectangle.</param>
			/// <param name="isTrailingDay">Indicates current day is a trailing day.</param>
			internal void InnerDrawDayBackground(Graphics32 g32, Style dayStyle, Color backColor,
			Bevel bevel, Rectangle unitRectangle, bool isSelected, bool drawFocusValue, bool isTrailingDay)
			{
				// The flat focus style applies only to FlatButton with no bevel, on a day that is
				// selected but not focused.
				bool flatFocusStyle = false;
				if (this.FocusRectangle == Win.Calendar.FocusRectangle.FlatButton && bevel.Width == 0)
				{
					if (!drawFocusValue & isSelected)
					{
						flatFocusStyle = true;
					}
				}

				// Both colors stay at the style border and transparent unless Aero is active. Aero
				// uses the same select, focus, trailing precedence as FillDrawDayParameters.
				Color borderColor = dayStyle.BorderColor;
				Color backColor2 = Color.Transparent;
				if (this.FocusRectangle == FocusRectangle.Aero)
				{
					if (this.IsAttached & isSelected)
					{
						if (DrawFocus)
						{
							borderColor = SelectWithFocusBorderColor;
							backColor2 = SelectWithFocusEndBackColor;
						}
						else
						{
							borderColor = SelectWithoutFocusBorderColor;
							backColor2 = SelectWithoutFocusEndBackColor;
						}
					}

					if (drawFocusValue)
					{
						if (isSelected)
						{
							borderColor = HoverAndSelectWithFocusBorderColor;
							backColor2 = HoverAndSelectWithFocusEndBackColor;
						}
						else
						{
							borderColor = HoverBorderColor;
							backColor2 = HoverEndBackColor;
						}
						if (isTrailingDay)
						{
							borderColor = HoverTrailingBorderColor;
							backColor2 = HoverTrailingEndBackColor;
						}
					}
				}
				// A gradient is drawn only in Aero mode, for a non-transparent back color on a
				// selected or focused day. DrawBackgroundCore paints the base with the style's
				// border and returns the rectangle that the rounded gradient from backColor to
				// backColor2 then fills, outlined with the Aero border color.
				if (backColor != Color.Transparent && this.FocusRectangle == FocusRectangle.Aero && (isSelected | (drawFocusValue)))
				{
					Rectangle unitRectangle2 = DrawBackgroundCore(g32, backColor, dayStyle.BorderColor,
					dayStyle.BorderStyle, bevel, unitRectangle, flatFocusStyle);
					GrapeCity.Win.Drawing.RoundedGradientButtonHelper.DrawRoundedGradientButton(g32, unitRectangle2, 2, borderColor,
					Color.White, backColor, backColor2);
					return;
				}
				else
				{
					// All other cases paint a plain background with the day style's border.
					DrawBackgroundCore(g32, backColor, dayStyle.BorderColor, dayStyle.BorderStyle,
					bevel, unitRectangle, flatFocusStyle);
				}
			}

			/// <summary>
			/// Draws text of day.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="textBounds">Text bounds.</param>
			/// <param name="text">An indicator for the day text.</param>
			/// <param name="font32">Font32</param>
			/// <param name="foreColor">The fore color of day text.</param>
			/// <param name="textFormat">The text format for casual day text.</param>
			internal void InnerDrawDayText(Graphics32 g32, Rectangle textBounds, string text, Font32 font32, Color foreColor, TextFormat textFormat)
			{
				// Nothing is drawn for empty text (such as a hidden trailing day), a null font, or
				// degenerate bounds.
				if (string.IsNullOrEmpty(text) || font32 == null)
					return;

				if (textBounds.Width <= 0 || textBounds.Height <= 0)
				{
					return;
				}
				// Draw text of the day.

				g32.DrawStringSingleLine(text, font32, textBounds, textFormat, foreColor);
			}

			/// <summary>
			/// Draws the rokuyou text of a day.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="rokuyouText">Rokuyou text.</param>
			/// <param name="rokuyouBounds">Rokuyou text bounds.</param>
			/// <param name="foreColor">The fore color of rokuyou.</param>
			/// <param name="textFormat">The text format for casual rokuyou text.</param>
			/// <param name="rokuyouFont32">The rokuyou font.</param>
			internal void InnerDrawRokuyou(Graphics32 g32, string rokuyouText, Rectangle rokuyouBounds, Color foreColor, TextFormat textFormat, Font32 rokuyouFont32)
			{
				// The same guards as for the day text apply: no rokuyou text, no font, or empty
				// bounds means nothing is drawn.
				if (string.IsNullOrEmpty(rokuyouText) || rokuyouFont32 == null)
					return;

				if (rokuyouBounds.Width <= 0 || rokuyouBounds.Height <= 0)
				{
					return;
				}

				// Calculate the text rectangle and the rokuyou rectangle.
				Rectangle textRectangle = Rectangle.Empty;
				Rectangle rokuyouRectangle = Rectangle.Empty;
				AlignHorizontal alignHorizontal;
				AlignVertical alignVertical;
				// Drawing uses rokuyouBounds directly. This call supplies the horizontal and
				// vertical alignment it reports back.
				GetRectangleWithRokuyou(rokuyouBounds, Size.Empty, Size.Empty, ref textRectangle, ref rokuyouRectangle,
				out alignHorizontal, out alignVertical);

				// Finally, draw the rocuyou.
				g32.DrawStringSingleLine(rokuyouText, rokuyouFont32, rokuyouBounds, alignHorizontal, alignVertical, textFormat.TextEffect, foreColor);
			}

			/// <summary>
			/// Draws notes.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="notesData">Notes to draw.</param>
			/// <param name="notesBounds">Notes bounds.</param>
			/// <param name="foreColor">The fore color of notes.</param>
			/// <param name="backColor">The back color of notes.</param>
			/// <param name="currentFont32">Day text font.</param>
			internal void InnerDrawDayNotes(Graphics32 g32, IList<NoteData> notesData, Rectangle notesBounds,
			Color foreColor, Color backColor,
			Font32 currentFont32)
			{
				// The note area's background and border are drawn even when notesData is empty.
				DrawNoteArea(g32, currentFont32, notesData, foreColor, notesBounds, backColor);
			}

			/// <summary>
			/// Draws mark of today.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="clientBounds">Indicates the clientBounds.</param>
			/// <param name="drawToday">Determines whether to draw today.</param>
			internal void InnerDrawDayTodayMark(Graphics32 g32, Rectangle clientBounds, bool drawToday)
			{
				if (drawToday)
				{
					DrawTodayCore(g32, clientBounds);
				}
			}

			/// <summary>
			/// Draws focus rectangle.
			/// </summary>
			/// <param name="g32">The Graphics32.</param>
			/// <param name="clientBounds">Indicates the clientBounds.</param>
			/// <param name="backColor">The back color of day.</param>
			/// <param name="bevel">Indicates the bevel.</param>
			/// <param name="drawFocus">Determines whether to draw focus.</param>
			/// <param name="drawToday">Determines whether to draw today.</param>
			/// <param name="isHover">Indicates the day which current mouse.</param>
			/// <param name="isSelected">Indicates the day is selected.</param>
			internal void InnerDrawFocusRectangle(Graphics32 g32, Rectangle clientBounds, Color backColor,
			Bevel bevel, bool drawFocus, bool drawToday, bool isHover, bool isSelected)
			{
				// Aero never gets a drawn focus rectangle, because its focus is expressed through
				// the colors and gradient set earlier.
				if (!drawFocus || FocusRectangle == FocusRectangle.Aero)
					return;

				if (drawToday)
				{
					// When the today mark is drawn, the focus rectangle shrinks by one pixel on
					// each side, so it sits inside the bounds the today mark uses.
					clientBounds.Inflate(-1, -1);
				}
				DateTimeEx mouseMoveDate = this.IsAttached ? ((GrapeCity.Win.Views.MonthView)this.View).MouseMoveDate : null;
				bool IsSelectOperation = this.IsAttached ? ((GrapeCity.Win.Views.MonthView)this.View).IsOperation : false;

				// Calculate the focus rectangle.
				bool dottedLine = false;
				// A dotted line is used only with no bevel. ThreeD always uses it. FlatButton uses
				// it unless the day is hovered during a select operation, or unless the day is
				// selected otherwise. Every other case draws a solid outline.
				if (bevel.Width == 0)
				{
					if (this.FocusRectangle == FocusRectangle.ThreeD)
					{
						dottedLine = true;
					}
					else if (this.FocusRectangle == FocusRectangle.FlatButton)
					{
						if (IsSelectOperation)
						{
							dottedLine = !isHover;
						}
						else
						{
							dottedLine = !isSelected;
						}
					}
				}

				DrawFocusRectangleCore(g32, clientBounds, backColor, bevel, dottedLine);
			}

			private void DrawNoteArea(Graphics32 g32, Font32 currentFont32, IList<NoteData> notesData, System.Drawing.Color foreColor, Rectangle noteAreaBounds, Color backColor)
			{
				// Empty bounds skip both the background and the notes.
				if (noteAreaBounds.Width <= 0 || noteAreaBounds.Height <= 0)
				{
					return;
				}

				// Notes are laid out inside the rectangle left after the border, not inside the
				// full bounds.
				Rectangle rectWithoutSingleBorder = DrawNoteAreaBackground(g32, noteAreaBounds, this.NoteArea);
				if (rectWithoutSingleBorder.Width <= 0 || rectWithoutSingleBorder.Height <= 0)
				{
					return;
				}

				// Draw notes.
				if (notesData != null && notesData.Count > 0)
				{
					DrawNotes(g32, currentFont32, notesData, foreColor, rectWithoutSingleBorder, backColor);
				}
			}

			private Rectangle DrawNoteAreaBackground(Graphics32 g32, Rectangle noteAreaBounds, NoteArea noteArea)
			{
				// Draw BackGroundColor & Border Style.
				if (noteArea.BackColor != Color.Empty && noteArea.BackColor != Color.Transparent)
				{
					// The back fill is skipped for both Empty and Transparent, leaving the cell
					// background visible.
					g32.FillRectangle(noteArea.BackColor, noteAreaBounds);
				}
				g32.DrawEdges(noteAreaBounds, noteArea.BorderStyle, noteArea.SingleBorderColor);
				// Border thickness is 1 for FixedSingle, 2 for Fixed3D and 0 otherwise. For
				// example, 50x30 bounds with Fixed3D become 46x26.
				int borderWidth = noteArea.BorderStyle == BorderStyle.FixedSingle ? 1 : (noteArea.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
				noteAreaBounds.Inflate(-borderWidth, -borderWidth);
				return noteAreaBounds;
			}

			private void DrawNotes(Graphics32 g32, Font32 currentFont32, IList<NoteData> notesData, System.Drawing.Color foreColor, Rectangle bounds, Color backColor)
			{
				// The note font is derived from the day font and disposed once layout and drawing
				// are done.
				Font32 noteFont32 = CreateNoteFont(currentFont32);
				List<NoteData> notesShown = new List<NoteData>();
				List<NoteData> notesInMoreTip = new List<NoteData>();
				Rectangle moreNotesButtonRect;

				// Layout fills notesShown and notesInMoreTip and reports the more-notes button
				// rectangle, which stays empty when no button is needed.
				CalculateNoteBounds(bounds, noteFont32, notesData, notesShown, notesInMoreTip, out moreNotesButtonRect);
				for (int noteIndex = 0; noteIndex < notesShown.Count; noteIndex++)
				{
					DrawNote(g32, notesShown[noteIndex], backColor, foreColor);
				}
				// The button is drawn after the notes, so it sits on top of them.
				if (!moreNotesButtonRect.IsEmpty)
				{
					DrawMoreNotesButton(g32, moreNotesButtonRect, foreColor);
				}
				noteFont32.Dispose();
			}

			/// <summary>
			/// Lays out notes in two passes. The first measures every note and sums their heights
			/// with a 1-pixel gap between neighbours. The second places notes in the flow direction
			/// until one no longer fits. A final loop sorts notes into shown and overflow by
			/// whether a rectangle was set.
			/// </summary>
			private void CalculateNoteBounds(Rectangle noteAreaRectangle, Font32 noteFont32, IList<NoteData> notesData, IList<NoteData> notesShown, IList<NoteData> notesInMoreTip, out Rectangle moreNotesButtonRect)
			{
				// Both output lists are cleared first, so callers may pass in reused lists.
				notesShown.Clear();
				notesInMoreTip.Clear();
				Rectangle notesRectangle = Rectangle.Empty;
				moreNotesButtonRect = Rectangle.Empty;

				if (notesData == null || notesData.Count == 0)
				{
					return;
				}

				int notesHeight = 0;
				for (int noteIndex = 0; noteIndex < notesData.Count; noteIndex++)
				{
					// The one-pixel gap goes between notes only. For example, three 12-pixel notes
					// total 12+1+12+1+12 = 38.
					if (noteIndex > 0)
					{
						notesHeight++;
					}
					// Each measured size is stored on the note itself, and the placing loops below
					// read it back.
					notesData[noteIndex].NoteSize = GetNoteSize(notesData[noteIndex], noteFont32);
					notesHeight += notesData[noteIndex].NoteSize.Height;
				}
				// The button appears only when ShowMoreNotesEllipsis is set and the full stack is
				// taller than the area.
				bool drawMoreNotesButton = NoteArea.ShowMoreNotesEllipsis && notesHeight > noteAreaRectangle.Height;
				// The button size is clamped to the area, so it never exceeds the note area's
				// width or height.
				Size moreNotesButtonSize = new Size(
				Math.Min(MoreNotesEllipsisButtonSize.Width, noteAreaRectangle.Width),
				Math.Min(MoreNotesEllipsisButtonSize.Height, noteAreaRectangle.Height));

				// Top to bottom: space for the button plus a 1-pixel gap is reserved at the
				// bottom. For example, with a 30-pixel area, a 10-pixel button and 12-pixel notes,
				// 19 pixels remain. One note fits, the second would need 25 and stops placement,
				// and the button goes at Top+13.
				if (NoteArea.NoteFlowDirection == NoteFlowDirection.TopToBottom)
				{
					int notesAreaHeight = noteAreaRectangle.Height;
					if (drawMoreNotesButton)
					{
						notesAreaHeight -= moreNotesButtonSize.Height + 1;
					}
					int calculatedNotesHeight = 0;
					for (int i = 0; i < notesData.Count; i++)
					{
						// Placement stops at the first note that does not fit, so later notes are
						// not tried even if they are shorter.
						if (calculatedNotesHeight + (i == 0 ? 0 : 1) + notesData[i].NoteSize.Height > notesAreaHeight)
						{
							break;
						}
						if (i > 0)
						{
							calculatedNotesHeight++;
						}
						notesData[i].NoteRectangle = new Rectangle(noteAreaRectangle.Left, noteAreaRectangle.Top + calculatedNotesHeight, noteAreaRectangle.Width,
						notesData[i].NoteSize.Height);
						calculatedNotesHeight += notesData[i].NoteSize.Height;
					}
					if (drawMoreNotesButton)
					{
						// The button follows the last placed note, with a gap only if at least one
						// note was placed.
						moreNotesButtonRect = new Rectangle(
						noteAreaRectangle.Left,
						noteAreaRectangle.Top + calculatedNotesHeight + (calculatedNotesHeight > 0 ? 1 : 0),
						moreNotesButtonSize.Width, moreNotesButtonSize.Height);
					}
				}
				else
				{
					// Bottom to top: the button takes the bottom edge first. Notes then stack
					// upward from just above it, each one's top computed back from Bottom.
					int calculatedNotesHeight = 0;
					if (drawMoreNotesButton)
					{
						moreNotesButtonRect = new Rectangle(noteAreaRectangle.Left, noteAreaRectangle.Bottom - moreNotesButtonSize.Height,
						moreNotesButtonSize.Width, moreNotesButtonSize.Height);
						calculatedNotesHeight += moreNotesButtonRect.Height + 1;
					}

					for (int i = 0; i < notesData.Count; i++)
					{
						// As in the other direction, the first note that overflows ends placement.
						if (calculatedNotesHeight + (i == 0 ? 0 : 1) + notesData[i].NoteSize.Height > noteAreaRectangle.Height)
						{
							break;
						}
						if (i > 0)
						{
							calculatedNotesHeight++;
						}
						notesData[i].NoteRectangle = new Rectangle(
						noteAreaRectangle.Left, noteAreaRectangle.Bottom - calculatedNotesHeight - notesData[i].NoteSize.Height,
						noteAreaRectangle.Width, notesData[i].NoteSize.Height);
						calculatedNotesHeight += notesData[i].NoteSize.Height;
					}
				}

				// Every note receives the shared note font. A note with an empty NoteRectangle is
				// counted as overflow for the more-notes tip.
				for (int i = 0; i < notesData.Count; i++)
				{
					NoteData n = notesData[i];
					n.NoteFont32 = noteFont32;
					if (n.NoteRectangle.IsEmpty)
					{
						notesInMoreTip.Add(n);
					}
					else
					{
						notesShown.Add(n);
						// A shown note wider than its rectangle is marked for an ellipsis.
						if (n.NoteSize.Width > n.NoteRectangle.Width)
						{
							n.IsNeedEllipsis = true;
						}
					}
				}
			}
		}
	}
}
