/*
 * Keeps the row of consecutive year panels that a month-based calendar view shows, with each panel
 * holding 1 January of its year, and exposes the calendar's settings to them. Some settings are
 * stored here and others are forwarded to the owning calendar data. Setting the year kind, MinDate
 * or MaxDate calls UpdateYearViews. That method slides the window of years to stay inside the
 * allowed range and around the focused month, re-syncs the scroll bar and, when the first year
 * moved, lets the caller raise a Scrolled notification with the span from GetDateRange. A lazily
 * built DateSelector working in whole months owns selection and focus, and its events come back
 * here to redraw month cells located by GetItemRectangle, scroll by GetScrollDistance, and
 * re-raise SelectedDateChanged and FocusedDateChanged. Nested YearData items read most appearance
 * settings through their owning collection whenever they have one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Calendar;
using GrapeCity.Win.Common;
namespace GrapeCity.Win.Views
{
	internal partial class CalendarView
	{
		internal partial class CalendarData
		{
			internal partial class YearDataCollection : CollectionBase, IDateSelectable
			{
				/// <summary>
				/// Only a defined CalendarYear value is accepted. A change re-fits the year window
				/// first, and the Scrolled notification goes out only when that moved the first
				/// year and the owner is attached.
				/// </summary>
				public CalendarYear CalendarYear
				{
					get
					{
						return this._calendarYear;
					}
					set
					{
						if (! (System.Enum.IsDefined(typeof(GrapeCity.Win.Calendar.CalendarYear), value)))
						{
							throw new System.ArgumentException();
						}
						if (value != this._calendarYear)
						{
							this._calendarYear = value;
							if (this.UpdateYearViews())
							{
								int yyyy;
								int num;
								int yyyy1;
								int num1;
								this.GetDateRange(out yyyy, out num, out yyyy1, out num1);
								// Start of the shown span is the first day of its first month.
								// Year 0, the fiscal year reaching back before 0001, cannot be a
								// DateTime year, so it is pinned to 1 January 0001.
								DateTime year = (yyyy == 0 ? new DateTime(1, 1, 1) : new DateTime(yyyy, num, 1));
								// End of the span is the last day of its last month, found with
								// DaysInMonth. A last year of 10000 is not a valid DateTime year,
								// so it is pinned to 31 December 9999.
								DateTime daysInMonth = (yyyy1 == 10000 ? new DateTime(9999, 12, 31) : new DateTime(yyyy1, num1, System.DateTime.DaysInMonth(yyyy1, num1)));
								if (this.Owner.IsAttached)
								{
									(this.Owner.View as CalendarView).OnScrolled(new GrapeCity.Win.Calendar.ScrolledEventArgs(year, daysInMonth));
								}
							}
						}
					}
				}

				/// <summary>
				/// Pass-through to the owning calendar data. Like HeaderStyle, HolidayStyles,
				/// ItemStyle, Lines, SelectionStyle, Shortcuts, Styles, SubStyles, TrailingStyle
				/// and UseControlStyle, nothing is stored in this collection.
				/// </summary>
				public GrapeCity.Win.Calendar.Style ControlStyle
				{
					get
					{
						return this.Owner.ControlStyle;
					}
					set
					{
						this.Owner.ControlStyle = value;
					}
				}

				internal Grid DefaultLines
				{
					get
					{
						return this._defaultLines;
					}
					set
					{
						this._defaultLines = value;
					}
				}

				/// <summary>
				/// Validated against the Months enum. IndexOf, GetDateRange, GetScrollDistance,
				/// GenerateInformationForScrollBar and UpdateYearViews use its numeric value as a
				/// month number, and they read a value of 0 as April. A change repaints the whole
				/// client area when the owner is attached.
				/// </summary>
				public Months FirstFiscalMonth
				{
					get
					{
						return this._firstFiscalMonth;
					}
					set
					{
						if (! (System.Enum.IsDefined(typeof(GrapeCity.Win.Calendar.Months), value))) throw new System.ArgumentException();
						if (this._firstFiscalMonth != value)
						{
							this._firstFiscalMonth = value;
							if (this.Owner.IsAttached)
							{
								this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false, true, true);
							}
						}
					}
				}

				/// <summary>
				/// No enum check is made here. A change re-runs layout only while the owner is
				/// attached.
				/// </summary>
				public FlatStyle FlatStyle
				{
					get
					{
						return this._flatStyle;
					}
					set
					{
						if (this._flatStyle != value)
						{
							this._flatStyle = value;
							if (this.Owner.IsAttached)
							{
								this.Owner.RefreshLayout();
							}
						}
					}
				}

				public FocusRectangle FocusRectangle
				{
					get
					{
						return this._focusRectangle;
					}
					set
					{
						if (! (System.Enum.IsDefined(typeof(GrapeCity.Win.Calendar.FocusRectangle), value))) throw new System.ArgumentException();
						if (this._focusRectangle != value)
						{
							this._focusRectangle = value;
							if (this.Owner.IsAttached)
							{
								this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false, true, true);
							}
						}
					}
				}

				/// <summary>
				/// Negative heights are rejected. A change re-runs layout with no IsAttached check,
				/// unlike FlatStyle; ButtonWidth behaves the same way.
				/// </summary>
				public int HeaderHeight
				{
					get
					{
						return this._headerHeight;
					}
					set
					{
						if (value < 0) throw new System.ArgumentException();
						if (this._headerHeight != value)
						{
							this._headerHeight = value;
							this.Owner.RefreshLayout();
						}
					}
				}

				public int ButtonWidth
				{
					get
					{
						return this._buttonWidth;
					}
					set
					{
						if (value < 0) throw new System.ArgumentException();
						if (this._buttonWidth != value)
						{
							this._buttonWidth = value;
							this.Owner.RefreshLayout();
						}
					}
				}

				public GrapeCity.Win.Calendar.Style HeaderStyle
				{
					get
					{
						return this.Owner.HeaderStyle;
					}
					set
					{
						this.Owner.HeaderStyle = value;
					}
				}

				public HolidayStyleCollection HolidayStyles
				{
					get
					{
						return this.Owner.HolidayStyles;
					}
					set
					{
						this.Owner.HolidayStyles = value;
					}
				}

				/// <summary>
				/// Compared with Equals, so assigning an equal value does not trigger layout. Owned
				/// YearData items read and write their margins through this property.
				/// </summary>
				public Margins InnerMargins
				{
					get
					{
						return this._innerMargins;
					}
					set
					{
						if (!(this._innerMargins.Equals(value)))
						{
							this._innerMargins = value;
							this.Owner.RefreshLayout();
						}
					}
				}

				public GrapeCity.Win.Calendar.Style ItemStyle
				{
					get
					{
						return this.Owner.ItemStyle;
					}
					set
					{
						this.Owner.ItemStyle = value;
					}
				}

				public virtual Grid Lines
				{
					get
					{
						return this.Owner.Lines;
					}
					set
					{
						this.Owner.Lines = value;
					}
				}

				/// <summary>
				/// Must not fall below MinDate, so moving both bounds upward needs MaxDate set
				/// first. Example: with the range 2000 to 2010, setting MinDate to 2020 first
				/// throws because 2020 is after 2010. On change the selector's bound is updated,
				/// the first year item's FiltrateSelectDate runs, the year window is re-fitted and
				/// focus re-synced, and the attached view repaints.
				/// </summary>
				public DateTime MaxDate
				{
					get
					{
						return this._maxDate;
					}
					set
					{
						if (value < this.MinDate)
						{
							throw new System.ArgumentException();
						}
						if (this._maxDate != value)
						{
							this._maxDate = value;
							this.Selector.MaxDate = value;
							this[0].FiltrateSelectDate();
							this.OnMinDateOrMaxDateChanged();
							if (this.Owner.IsAttached)
							{
								this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false, true, true);
							}
						}
					}
				}

				/// <summary>
				/// MaxSelectionCount and SelectionMode live in the selector, and reading or writing
				/// either one creates the selector on first use.
				/// </summary>
				public int MaxSelectionCount
				{
					get
					{
						return this.Selector.MaxSelectionCount;
					}
					set
					{
						this.Selector.MaxSelectionCount = value;
					}
				}

				/// <summary>
				/// Mirror of MaxDate: it must not exceed MaxDate, and the same update sequence
				/// follows a change.
				/// </summary>
				public DateTime MinDate
				{
					get
					{
						return this._minDate;
					}
					set
					{
						if (value > this.MaxDate)
						{
							throw new System.ArgumentException();
						}
						if (this._minDate != value)
						{
							this._minDate = value;
							this.Selector.MinDate = value;
							this[0].FiltrateSelectDate();
							this.OnMinDateOrMaxDateChanged();
							if (this.Owner.IsAttached)
							{
								this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false, true, true);
							}
						}
					}
				}

				/// <summary>
				/// Negative rates are rejected. The value is stored even when unchanged, and the
				/// scroll bar is recomputed on every set while the owner is attached in year-month
				/// mode with a button or scroll-bar navigator.
				/// </summary>
				public int ScrollRate
				{
					get
					{
						return this._scrollRate;
					}
					set
					{
						if (value < 0) throw new System.ArgumentException();
						this._scrollRate = value;
						if (this.Owner.CalendarType == CalendarType.YearMonth)
						{
							if ((this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar)))
							{
								int num;
								int num1;
								int num2;
								int num3;
								int num4;
								// The out values come back as minimum, maximum, current, small
								// change and large change. SetScrollBar takes them as minimum,
								// maximum, small, large and current, hence the reordering.
								this.GenerateInformationForScrollBar(out num, out num1, out num2, out num3, out num4);
								(this.Owner.View as CalendarView).SetScrollBar(num, num1, num3, num4, num2);
							}
						}
					}
				}

				public virtual SubStyle SelectionStyle
				{
					get
					{
						return this.Owner.SelectionStyle;
					}
					set
					{
						this.Owner.SelectionStyle = value;
					}
				}

				/// <summary>
				/// Built on first access from the current MaxDate and MinDate, in month units, with
				/// this collection as its IDateSelectable. It is then hooked to the selector's
				/// selection, focus, drag, cancel and internal-focus events once, so every path
				/// that touches Selector ends up wired to the redraw handlers below.
				/// </summary>
				public virtual DateSelector Selector
				{
					get
					{
						if (this._selector == null)
						{
							this._selector = this.CreateSelector();
							this._selector.SelectedDateChanged += new GrapeCity.Win.Views.SelectedDateChangedEventHandler(this.OnSelectorSelectedDateChanged);
							this._selector.FocusedDateChanged += new GrapeCity.Win.Views.FocusedDateChangedEventHandler(this.OnSelectorFocusedDateChanged);
							this._selector.MouseSelectingItems.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(this.OnSelectingItemCollectionChanged);
							this._selector.Selections.CollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(this.OnSelectedItemCollectionChanged);
							this._selector.SelectionCanceled += new System.EventHandler(this.OnSelectorSelectionCanceled);
							this._selector.InternalFocusedItemChanged += new System.EventHandler(this.OnSelectorInternalFocusedItemChanged);
						}
						return this._selector;
					}
				}

				public ShortcutCollection Shortcuts
				{
					get
					{
						return this.Owner.Shortcuts;
					}
					set
					{
						this.Owner.Shortcuts = value;
					}
				}

				public GrapeCity.Win.Calendar.SelectionMode SelectionMode
				{
					get
					{
						return this.Selector.SelectionMode;
					}
					set
					{
						this.Selector.SelectionMode = value;
					}
				}

				public Boolean ShowContextMenu
				{
					get
					{
						return this._showContextMenu;
					}
					set
					{
						this._showContextMenu = value;
					}
				}

				public CalendarContextMenuContent ContextMenuContent
				{
					get
					{
						return this._contextMenuContent;
					}
					set
					{
						if (!(this._contextMenuContent == value))
						{
							this._contextMenuContent = value;
						}
					}
				}

				public Boolean ShowHeader
				{
					get
					{
						return this._showHeader;
					}
					set
					{
						if (!(value == this._showHeader))
						{
							this._showHeader = value;
							this.Owner.RefreshLayout();
						}
					}
				}

				public Boolean ShowNavigationPopupList
				{
					get
					{
						return this._showNavigationPopupList;
					}
					set
					{
						if (!(this._showNavigationPopupList == value))
						{
							this._showNavigationPopupList = value;
						}
					}
				}

				/// <summary>
				/// Validated. On change in year-month mode, the scroll bar is refreshed only for
				/// the Buttons or ScrollBar navigators, while layout is re-run whatever the
				/// navigator. In other calendar types only the value is stored.
				/// </summary>
				public CalendarNavigators ShowNavigator
				{
					get
					{
						return this._showNavigator;
					}
					set
					{
						if (! (System.Enum.IsDefined(typeof(GrapeCity.Win.Calendar.CalendarNavigators), value))) throw new System.ArgumentException();
						if (value != this._showNavigator)
						{
							this._showNavigator = value;
							if (this.Owner.CalendarType == CalendarType.YearMonth)
							{
								if ((this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar)))
								{
									int num;
									int num1;
									int num2;
									int num3;
									int num4;
									// These are the same outputs as in ScrollRate under other
									// local names: num1 is minimum, num2 maximum, num3 current,
									// num4 small change and num large change.
									this.GenerateInformationForScrollBar(out num1, out num2, out num3, out num4, out num);
									(this.Owner.View as CalendarView).SetScrollBar(num1, num2, num4, num, num3);
								}
								this.Owner.RefreshLayout();
							}
						}
					}
				}

				public virtual GrapeCity.Win.Calendar.StyleCollection Styles
				{
					get
					{
						return this.Owner.Styles;
					}
					set
					{
						this.Owner.Styles = value;
					}
				}

				public virtual SubStyleCollection SubStyles
				{
					get
					{
						return this.Owner.SubStyles;
					}
					set
					{
						this.Owner.SubStyles = value;
					}
				}

				/// <summary>
				/// Negative intervals are rejected. The value is stored with no repaint or layout.
				/// </summary>
				public virtual int TipInterval
				{
					get
					{
						return this._tipInterval;
					}
					set
					{
						if (value < 0)
						{
							throw new System.ArgumentException();
						}
						this._tipInterval = value;
					}
				}

				public SubStyle TrailingStyle
				{
					get
					{
						return this.Owner.TrailingStyle;
					}
					set
					{
						this.Owner.TrailingStyle = value;
					}
				}

				public Boolean UseControlStyle
				{
					get
					{
						return this.Owner.UseControlStyle;
					}
					set
					{
						this.Owner.UseControlStyle = value;
					}
				}

				/// <summary>
				/// Created on first read and subscribed, so any property change on it re-runs
				/// layout of the attached view. The setter unhooks the previous instance before
				/// swapping, so that instance no longer triggers layout. A null value is replaced
				/// by a fresh default, so the getter never returns null.
				/// </summary>
				public YearMonthFormat YearMonthFormat
				{
					get
					{
						if (this._yearMonthFormat == null)
						{
							this._yearMonthFormat = new YearMonthFormat();
							this._yearMonthFormat.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.YearMonthFormat_PropertyChanged);
							if (this.Owner.IsAttached)
							{
								this.Owner.RefreshLayout();
							}
						}
						return this._yearMonthFormat;
					}
					set
					{
						if (this._yearMonthFormat != null)
						{
							this._yearMonthFormat.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.YearMonthFormat_PropertyChanged);
						}
						this._yearMonthFormat = (value == null ? new YearMonthFormat() : value);
						this._yearMonthFormat.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.YearMonthFormat_PropertyChanged);
						if (this.Owner.IsAttached)
						{
							this.Owner.RefreshLayout();
						}
					}
				}

				private void YearMonthFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
				{
					if (this.Owner.IsAttached)
					{
						this.Owner.RefreshLayout();
					}
				}

				/// <summary>
				/// Raised from two places: the selector's InternalFocusedItemChanged and the end of
				/// OnSelectorFocusedDateChanged.
				/// </summary>
				private void OnFocusedDateChanged(EventArgs e)
				{
					if (this.FocusedDateChanged != null)
					{
						this.FocusedDateChanged(this, e);
					}
				}

				/// <summary>
				/// Re-fits the year window to the new bounds. If the first year moved and the owner
				/// is attached, it reports the new visible span as a Scrolled event, using the same
				/// year-0 and year-10000 pinning as CalendarYear. It then copies the selector's
				/// FocusedItem into InternalFocusedItem.
				/// </summary>
				private void OnMinDateOrMaxDateChanged()
				{
					if (this.UpdateYearViews())
					{
						if (this.Owner.IsAttached)
						{
							int num;
							int num1;
							int num2;
							int num3;
							this.GetDateRange(out num, out num1, out num2, out num3);
							DateTime year = (num == 0 ? new DateTime(1, 1, 1) : new DateTime(num, num1, 1));
							DateTime daysInMonth = (num2 == 10000 ? new DateTime(9999, 12, 31) : new DateTime(num2, num3, System.DateTime.DaysInMonth(num2, num3)));
							(this.Owner.View as CalendarView).OnScrolled(new GrapeCity.Win.Calendar.ScrolledEventArgs(year, daysInMonth));
						}
					}
					this.Selector.InternalFocusedItem = this.Selector.FocusedItem;
				}

				/// <summary>
				/// Returns the index of the first year item whose span contains date, or -1 when
				/// none does. A calendar year spans January to December of the item's year, while a
				/// fiscal year starting in month m spans month m of that year to month m-1 of the
				/// next. Example: with fiscal start 4 and item year 2020, the span is April 2020 to
				/// March 2021, so 15 February 2021 matches and 15 March 2020 does not.
				/// </summary>
				public int IndexOf(DateTime date)
				{
					int fiscalStartMonth = 1;
					if (this.CalendarYear == GrapeCity.Win.Calendar.CalendarYear.Fiscal)
					{
						fiscalStartMonth = (int)((int)this.FirstFiscalMonth == 0 ? GrapeCity.Win.Calendar.Months.April : this.FirstFiscalMonth);
					}
					for(int i = 0; i < this.Count; i ++)
					{
						// The year-zero item counts as year 0. With a fiscal start m, its span
						// therefore ends in month m-1 of 0001 and catches the earliest
						// representable dates.
						int firstYear = (this[i].IsInYearZero ? 0 : this[i].Value.Year);
						int num1 = fiscalStartMonth;
						int lastMonth = fiscalStartMonth - 1;
						int lastYear = firstYear;
						// A fiscal start of January means the year ends in December of the same
						// year; any other start pushes the end into the next year.
						if (lastMonth == 0)
						{
							lastMonth = 12;
						}
						else 
						{
							lastYear ++;						
						}
						if ((date.Year > firstYear || (date.Year == firstYear && date.Month >= num1)) && (date.Year < lastYear || (date.Year == lastYear && date.Month <= lastMonth)))
						{
							return i;
						}
					}
					return -1;
				}

				/// <summary>
				/// Never returns null. A missing ControlStyle yields a new default built from
				/// system colors and the owner's font. A style without a font is cloned and given
				/// the owner's font, leaving the stored style unchanged. Otherwise the stored style
				/// itself is returned.
				/// </summary>
				public GrapeCity.Win.Calendar.Style GetControlStyle()
				{
					if (this.ControlStyle == null) return new GrapeCity.Win.Calendar.Style(System.Drawing.SystemColors.Window, GrapeCity.Win.Common.Bevel.Default, System.Drawing.SystemColors.WindowFrame, System.Windows.Forms.BorderStyle.None, this.Owner.Font, GrapeCity.Win.Common.TextEffect.Normal, System.Drawing.SystemColors.WindowText, GrapeCity.Win.Calendar.AlignHorizontal.Center, GrapeCity.Win.Calendar.AlignVertical.Middle); 
					else if (this.ControlStyle.Font == null) 
					{
						Style newStyle = (Style)this.ControlStyle.Clone();
						newStyle.Font = this.Owner.Font;
						return newStyle;
					}
					else return this.ControlStyle;
				}

				/// <summary>
				/// Computes, as year and month pairs, the span of months the year items cover. The
				/// span starts at the first item's year (0 for the year-zero item) and covers Count
				/// years; with a fiscal start m other than 1 it ends in month m-1 of the year after
				/// the last item. Example: Count 2 and first year 2020 give 4/2020 to 3/2022 with
				/// fiscal start 4, and 1/2020 to 12/2021 with calendar years. The first and last
				/// items are read, so the collection must not be empty.
				/// </summary>
				internal void GetDateRange(out int firstYear, out int firstMonth, out int lastYear, out int lastMonth, bool inMaxMin)
				{
					DateTime firstDate = this[0].Value;
					DateTime lastDate = this[this.Count - 1].Value;
					firstYear = (this[0].IsInYearZero ? 0 : firstDate.Year);
					lastYear = firstYear + this.Count - 1;
					int fiscalStartMonth = 1;
					if (this.CalendarYear == GrapeCity.Win.Calendar.CalendarYear.Fiscal)
					{
						fiscalStartMonth = (int)((int)this.FirstFiscalMonth == 0 ? GrapeCity.Win.Calendar.Months.April : this.FirstFiscalMonth);
					}
					firstMonth = fiscalStartMonth;
					if (firstMonth - 1 == 0)
					{
						lastMonth = 12;
					}
					else 
					{
						lastYear ++;
						lastMonth = fiscalStartMonth - 1;
					}
					// When clamping is requested, the start is raised to MinDate's year and month
					// and the end is lowered to MaxDate's.
					if (inMaxMin)
					{
						if (firstYear < this.MinDate.Year || (firstYear == this.MinDate.Year && firstMonth < this.MinDate.Month))
						{
							firstYear = this.MinDate.Year;
							firstMonth = this.MinDate.Month;
						}
						// If the end year is not positive or lies before the raised start, it is
						// rebuilt from the clamped start. One year is added when the end month is
						// the month before a fiscal start; with calendar years lastMonth is 12, so
						// no year is added.
						if (lastYear <= 0 || lastYear < firstYear)
						{
							lastYear = firstYear + this.Count - 1;
							if (lastMonth == fiscalStartMonth - 1)
							{
								lastYear ++;
							}
						}
						if (lastYear > this.MaxDate.Year || (lastYear == this.MaxDate.Year && lastMonth > this.MaxDate.Month))
						{
							lastYear = this.MaxDate.Year;
							lastMonth = this.MaxDate.Month;
						}
					}
				}

				/// <summary>
				/// Public form, which always clamps to MinDate and MaxDate.
				/// </summary>
				public void GetDateRange(out int firstYear, out int firstMonth, out int lastYear, out int lastMonth)
				{
					this.GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth, true);
				}

				/// <summary>
				/// The selector receives MaxDate before MinDate and works in month units.
				/// </summary>
				protected DateSelector CreateSelector()
				{
					return new DateSelector(this.MaxDate, this.MinDate, TimeUnit.Month, this); 				
				}

				/// <summary>
				/// Scroll positions count fiscal years from the one containing MinDate, starting at
				/// 0. The small change is the first year view's actual scroll rate, and the large
				/// change is the panel count, Width times Height of CalendarDimensions. The maximum
				/// is the last position where a full page of panels still starts by MaxDate's year
				/// minus the page plus one, and it is never below 0. Example: MinDate March 2000,
				/// MaxDate in 2030, 3 panels and fiscal start 4 make minYear 1999 and the maximum
				/// 2028 minus 1999, which is 29; a first year of 2010 gives current value 11.
				/// </summary>
				internal void GenerateInformationForScrollBar(out int mininum, out int maxinum, out int currentValue, out int smallChange, out int largeChange)
				{
					smallChange = this[0].View.GetActualScrollRate();
					largeChange = this.CalendarDimensions.Width * this.CalendarDimensions.Height;
					int minYear = this.MinDate.Year;
					int maxYear = this.MaxDate.Year - largeChange + 1;

					int fiscalStartMonth = 1;

					if (this.CalendarYear == GrapeCity.Win.Calendar.CalendarYear.Fiscal)
					{
						fiscalStartMonth = (int)((int)this.FirstFiscalMonth == 0 ? GrapeCity.Win.Calendar.Months.April : this.FirstFiscalMonth);
					}

					if (this.MinDate.Month < fiscalStartMonth)
					{
						minYear --;
					}

					mininum = 0;
					maxinum = maxYear - minYear;
					maxinum = (maxinum < 0 ? 0 : maxinum);

					currentValue = (this[0].IsInYearZero ? 0 : this[0].Value.Year - minYear);
				}

				/// <summary>
				/// The two timers are stopped only when the owner is attached and its view is a
				/// CalendarView. Otherwise the cancel has no effect here.
				/// </summary>
				private void OnSelectorSelectionCanceled(object Sender, System.EventArgs e)
				{
					if (this.Owner.IsAttached && this.Owner.View is CalendarView)
					{
						CalendarView view = this.Owner.View as CalendarView;
						view._addForOutOfControlTimer.Enabled = false;
						view._reduceForOutOfControlTimer.Enabled = false;
					}
				}

				private void OnSelectorInternalFocusedItemChanged(object sender, System.EventArgs e)
				{
					this.OnFocusedDateChanged(e);
				}

				/// <summary>
				/// Redraws only the cells of the previous and the new selected date, each located
				/// by GetItemRectangle. A null date on either side is skipped. SelectedDateChanged
				/// is raised afterwards, even when the owner is detached.
				/// </summary>
				protected virtual void OnSelectorSelectedDateChanged(object Sender, SelectedDateChangedEventArgs e)
				{
					if (this.Owner.IsAttached)
					{
						DateTimeEx originalDate = e.OriginalSelectedDate;
						Rectangle refreshRectangle = Rectangle.Empty;
						if (originalDate != null)
						{
							refreshRectangle = this.GetItemRectangle(originalDate.BaseDate);
							this.Owner.View.Draw(refreshRectangle);
						}
						DateTimeEx selectedDate = this.Selector.SelectedDate;
						if (selectedDate != null)
						{
							refreshRectangle = this.GetItemRectangle(selectedDate.BaseDate);
							this.Owner.View.Draw(refreshRectangle);
						}
					}
					this.OnSelectedDateChanged(System.EventArgs.Empty);
				}

				protected virtual void OnSelectedDateChanged(EventArgs e)
				{
					if (this.SelectedDateChanged != null)
					{
						this.SelectedDateChanged(this, e);
					}
				}

				/// <summary>
				/// Asks each year item in order whether it holds the date and returns the first
				/// match's cell rectangle. When that item is attached, the rectangle is shifted by
				/// its view's location, so the result is in the coordinates of the view containing
				/// the year panels. Returns Rectangle.Empty when no year shows the date.
				/// </summary>
				public Rectangle GetItemRectangle(DateTime dateTime)
				{
					for(int i = 0; i < this.Count; i ++)
					{ 
						if (this[i].GetItemIndex(dateTime) != -1)
						{
							Rectangle itemRectangle = this[i].GetItemRectangle(dateTime);
							if (this[i].IsAttached)
							{
								itemRectangle.Offset(this[i].View.Location);
							}
							return itemRectangle;
						}
					}
					return Rectangle.Empty;
				}
				
				/// <summary>
				/// Keeps the moved focus visible by scrolling whole years by the distance from
				/// GetScrollDistance, which is 0 when the new focus already lies in the shown span.
				/// The old focus cell is redrawn only in that no-scroll case, while the new focus
				/// cell is always redrawn. The scroll bar is re-synced for button or scroll-bar
				/// navigators. FocusedDateChanged is raised even when the owner is detached.
				/// </summary>
				protected virtual void OnSelectorFocusedDateChanged(object Sender, FocusedDateChangedEventArgs e)
				{
					if (this.Owner.IsAttached)
					{
						DateTime focusedDate = this.Selector.FocusedItem;
						CalendarUnitView.ScrollLevel level = CalendarUnitView.ScrollLevel.Year;
						int distance = this.GetScrollDistance(e.OriginalFocusedDate, focusedDate);

						(this.Owner.View as CalendarView).Scroll(distance, level, false, false);
						System.Drawing.Rectangle rectangle = System.Drawing.Rectangle.Empty;
						if (distance == 0)
						{
							rectangle = this.GetItemRectangle(e.OriginalFocusedDate);
							this.Owner.View.Draw(rectangle);
						}
						rectangle = this.GetItemRectangle(this.Selector.FocusedItem);
						this.Owner.View.Draw(rectangle);
						if (this.Owner.ShowNavigator == CalendarNavigators.Buttons || this.Owner.ShowNavigator == CalendarNavigators.ScrollBar)
						{
							int num, num1, num2, num3, num4;
							this.GenerateInformationForScrollBar(out num, out num1, out num2, out num3, out num4);
							(this.Owner.View as CalendarView).SetScrollBar(num, num1, num3, num4, num2);
						}
					}
					this.OnFocusedDateChanged(System.EventArgs.Empty);
				}
				
				/// <summary>
				/// Returns how many years to scroll so that end's fiscal year falls inside the
				/// shown span: negative to go back, positive to go forward, 0 if it is already
				/// inside. Dates and span ends become fiscal years by counting months before the
				/// fiscal start as the previous year. Example: with fiscal start 4, items 2020 and
				/// 2021 give the span 4/2020 to 3/2022, which is fiscal years 2020 to 2021. An end
				/// of May 2022 returns 1, and an end of February 2020, fiscal year 2019, returns
				/// -1.
				/// </summary>
				protected virtual int GetScrollDistance(DateTime start, DateTime end)
				{
					int startYear = start.Year;
					int startMonth = start.Month;
					int endYear = end.Year;
					int endMonth = end.Month;
					int fiscalStartMonth = 1;
					if (this.CalendarYear == GrapeCity.Win.Calendar.CalendarYear.Fiscal)
					{
						fiscalStartMonth = (int)((int)this.FirstFiscalMonth == 0 ? GrapeCity.Win.Calendar.Months.April : this.FirstFiscalMonth);
					}
					if (startMonth < fiscalStartMonth)
					{
						startYear --;
					}
					if (endMonth < fiscalStartMonth)
					{
						endYear --;
					}

					int firstYear;
					int firstMonth;
					int lastYear;
					int lastMonth;

					this.GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth);
					// The span ends are clamped months from GetDateRange, so they are converted to
					// fiscal years the same way as the dates.
					if (firstMonth < fiscalStartMonth)
					{
						firstYear --;
					}
					if (lastMonth < fiscalStartMonth)
					{
						lastYear --;
					}
					int resultDistance = 0;
					if (endYear < firstYear)
					{
						resultDistance = endYear - firstYear;
					}
					else if (endYear > lastYear)
					{
						resultDistance = endYear - lastYear;
					}
					return resultDistance;
				} 

				/// <summary>
				/// Repaints only while the owner is attached and the selector is dragging. A single
				/// DateTime element refreshes its own cell. Any other element is cast to a DateTime
				/// array: each date is reduced to the first of its month and deduplicated, so each
				/// month cell counts once, and the cells are merged into one rectangle refreshed in
				/// a single call.
				/// </summary>
				protected virtual void OnSelectingItemCollectionChanged(object Sender, CollectionChangeEventArgs e)
				{
					if (this.Owner.IsAttached)
					{
						if (this.Selector.Dragging)
						{
							Rectangle rectangle;
							if (e.Element is DateTime)
							{
								rectangle = this.GetItemRectangle((DateTime)e.Element);
								this.Owner.View.Refresh(rectangle, true, true, true);
							}
							else
							{
								DateTime[] elements = ((DateTime[])e.Element);
								ArrayList changeElements = new ArrayList();
								Rectangle unionRectangle = Rectangle.Empty;
								for (int j = 0; j < elements.Length; j ++) 
								{
									DateTime element = new DateTime(elements[j].Year, elements[j].Month, 1);
									if (!changeElements.Contains(element))
									{
										changeElements.Add(element);
										rectangle = this.GetItemRectangle(element);
										unionRectangle = Rectangle.Union(unionRectangle, rectangle);
									}
								}
								this.Owner.View.Refresh(unionRectangle, true, true, true);
							}
						}
					}
				}
				
				/// <summary>
				/// In MultiSimple and MultiRich modes, the changed month cells are refreshed one
				/// call per cell. Array elements are reduced to the first of the month and
				/// deduplicated, so each cell is refreshed once. Other selection modes repaint
				/// nothing here. SelectedDateChanged is raised in every case, attached or not.
				/// </summary>
				protected virtual void OnSelectedItemCollectionChanged(object Sender, CollectionChangeEventArgs e)
				{
					if (this.Owner.IsAttached)
					{
						if (this.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiSimple)
						{
							if (e.Element is DateTime) this.Owner.View.Refresh(this.GetItemRectangle((DateTime)e.Element), false, true, true);
							else
							{
								DateTime[] elements = ((DateTime[])e.Element);
								ArrayList changeElements = new ArrayList();
								for (int j = 0; j < elements.Length; j ++) 
								{
									DateTime element = new DateTime(elements[j].Year, elements[j].Month, 1);
									if (!changeElements.Contains(element))
									{
										changeElements.Add(element);
										this.Owner.View.Refresh(this.GetItemRectangle(element), false, true, true);
									}
								}
							}
						}
						else if (this.SelectionMode == GrapeCity.Win.Calendar.SelectionMode.MultiRich)
						{
							// True for the Add, Remove and Refresh actions.
							if (! (e.Action != CollectionChangeAction.Add && e.Action != CollectionChangeAction.Remove) || e.Action == CollectionChangeAction.Refresh)  
							{
								if (e.Element is DateTime)
								{
									this.Owner.View.Refresh(this.GetItemRectangle((DateTime)e.Element), false, true, true);							
								}
								else
								{
									DateTime[] elements = ((DateTime[])e.Element);
									ArrayList changeElements = new ArrayList();
									for (int j = 0; j < elements.Length; j ++) 
									{
										DateTime element = new DateTime(elements[j].Year, elements[j].Month, 1);
										if (!changeElements.Contains(element))
										{
											changeElements.Add(element);
											this.Owner.View.Refresh(this.GetItemRectangle(element), false, true, true);
										}
									}
								}							
							}
						} 
					}
					this.OnSelectedDateChanged(System.EventArgs.Empty);
				}

				/// <summary>
				/// Null is ignored. Removing through InnerList skips CollectionBase's OnRemove and
				/// OnRemoveComplete hooks. The item is detached from this collection before an
				/// attached view drops its year view in OnRemoved.
				/// </summary>
				public void Remove(CalendarView.CalendarData.YearDataCollection.YearData yearData)
				{
					if (yearData == null) return;
					this.InnerList.Remove(yearData);
					yearData.Owner = null;
					this.OnRemoved(yearData);
				}
			
				protected void OnRemoved(YearData yearData)
				{
					if (this.Owner.IsAttached)
					{
						(this.Owner.View as CalendarView).RemoveYearView(yearData);
					}
				}
		
				/// <summary>
				/// Null returns -1 without adding anything. The owner is set before the item enters
				/// the list and before OnInserted asks an attached view to build its year view.
				/// Adding through InnerList skips CollectionBase's OnInsert hooks.
				/// </summary>
				public int Add(YearData yearData)
				{
					if (yearData == null) return -1;
					yearData.Owner = this;
					int num1 = this.InnerList.Add(yearData);
					if (num1 > -1)
					{
						this.OnInserted(num1, yearData);
					}
					return num1;
				}
			
				protected void OnInserted(int index, YearData yearData)
				{
					if (this.Owner.IsAttached)
					{
						(this.Owner.View as CalendarView).AddYearView(yearData);
					}
				}

				/// <summary>
				/// Slides the window of Count consecutive years so that it stays within the fiscal
				/// years of MinDate and MaxDate and contains the focused month's fiscal year. It
				/// then writes 1 January of each year into the items and returns whether the first
				/// year changed. Example: 3 items from 2020, calendar years, MinDate before 2019,
				/// MaxDate in 2021 and focus in 2020: the end clamps to 2021, the window becomes
				/// 2019 to 2021, and true is returned.
				/// </summary>
				private bool UpdateYearViews()
				{
					int dateTime0 = this[0].IsInYearZero ? 0 : this[0].Value.Year;

					int minYear = this[0].IsInYearZero ? 0 : this[0].Value.Year;
					int maxYear = minYear + this.Count - 1;

					int fiscalStartMonth = 1;

					if (this.CalendarYear == GrapeCity.Win.Calendar.CalendarYear.Fiscal)
					{
						fiscalStartMonth = (int)((int)this.FirstFiscalMonth == 0 ? GrapeCity.Win.Calendar.Months.April : this.FirstFiscalMonth);
					}

					int minDateYear = this.MinDate.Year;
					int maxDateYear = this.MaxDate.Year;

					// A bound whose month falls before the fiscal start belongs to the previous
					// fiscal year, so a MinDate early in 0001 gives fiscal year 0.
					if (this.MinDate.Month < fiscalStartMonth)
					{
						minDateYear --;
					}
					if (this.MaxDate.Month < fiscalStartMonth)
					{
						maxDateYear --;
					}


					// The end is clamped before the start. When the allowed range holds fewer than
					// Count years, the window therefore starts at MinDate's fiscal year and runs
					// past MaxDate.
					if (maxYear > maxDateYear)
					{
						maxYear = maxDateYear;
						minYear = maxYear - this.Count + 1;
					}

					if (minYear < minDateYear)
					{
						minYear = minDateYear;
					}
					maxYear = minYear + this.Count - 1;

					// The focused date is turned into a fiscal year the same way. If it lies
					// outside the window, the window restarts at that year and is clamped again.
					int focusedYear = this.Selector.FocusedItem.Year;
					if (this.Selector.FocusedItem.Month < fiscalStartMonth)
					{
						focusedYear --;
					}
					if (focusedYear < minYear || focusedYear > maxYear)
					{
						minYear = focusedYear;
						maxYear = minYear + this.Count - 1;
					}

					if (maxYear > maxDateYear)
					{
						maxYear = maxDateYear; 
						minYear = maxYear - this.Count + 1;
					}
					if (minYear < minDateYear)
					{
						minYear = minDateYear;
					}

					for(int i = 0; i < this.Count; i ++)
					{
						// Fiscal year 0 cannot be a DateTime year, so the first item is flagged as
						// year zero and holds DateTime.MinValue.
						if (minYear == 0 && i == 0)
						{
							this[0].IsInYearZero = true;
							this[0].Value = DateTime.MinValue; 
							this[0].YearOutOfRange = false;
						}
						else
						{
							// Years past 9999 cannot be represented, so those items hold
							// DateTime.MaxValue and are marked out of range, which repaints them.
							if ((minYear + i) < 10000)
							{
								this[i].Value = new DateTime(minYear + i, 1, 1);
								this[i].YearOutOfRange = false;
								if (i == 0 && this[0].IsInYearZero)
								{
									this[0].IsInYearZero = false;
								}														
							}
							else 
							{							
								this[i].Value = DateTime.MaxValue;
								this[i].YearOutOfRange = true;
							}
						}
					}

					if (this.Owner.IsAttached)
					{
						if (this.Owner.CalendarType == CalendarType.YearMonth)
						{
							if ((this.Owner.ShowNavigator == CalendarNavigators.Buttons || this.Owner.ShowNavigator == CalendarNavigators.ScrollBar))
							{
								int num;
								int num1;
								int num2;
								int num3;
								int num4;
								this.GenerateInformationForScrollBar(out num, out num1, out num2, out num3, out num4);
								(this.Owner.View as CalendarView).SetScrollBar(num, num1, num3, num4, num2);
							}
						}
					}

					return this[0].Value.Year != dateTime0;
				}

				/// <summary>
				/// The collection passes itself to the DateSelector as its IDateSelectable. Each of
				/// these queries is answered by the first year item.
				/// </summary>
				DateTime[] IDateSelectable.GetSelectableDatesInTimeUnit(DateTime item, TimeUnit minTimeUnit)
				{
					return ((IDateSelectable)this[0]).GetSelectableDatesInTimeUnit(item, minTimeUnit);
				}

				bool IDateSelectable.CanSelect(DateTime item, TimeUnit minTimeUnit)
				{
					return ((IDateSelectable)this[0]).CanSelect(item, minTimeUnit);
				}

				bool IDateSelectable.CanFocus(DateTime item, TimeUnit minTimeUnit)
				{
					return ((IDateSelectable)this[0]).CanFocus(item, minTimeUnit);
				}

				[Serializable]
				public partial class YearData : GrapeCity.Win.Views.YearView.YearData
				{
					public YearData() : base()
					{
					}
					
					/// <summary>
					/// While owned, the font belongs to the calendar data that owns the collection,
					/// so reading or writing it on any panel affects all of them. A detached item
					/// uses its base font.
					/// </summary>
					public override Font Font {
						get {
							return this.Owner == null ? base.Font : this.Owner.Owner.Font;
						}
						set {
							if (this.Owner == null) base.Font = value;
							else this.Owner.Owner.Font = value;
						} 
					}

					/// <summary>
					/// While owned, margins are shared through the collection's InnerMargins, whose
					/// setter skips layout for an equal value.
					/// </summary>
					public override Margins InnerMargins
					{
						get
						{
							if (this.Owner == null)
							{
								return base.InnerMargins;
							}
							else
							{
								return this.Owner.InnerMargins;
							}
						}
						set
						{
							if (this.Owner == null)
							{
								base.InnerMargins = value;
							}
							else
							{
								this.Owner.InnerMargins = value;
							}
						}
					}

					/// <summary>
					/// Gives the base class's own preferred size, which the PreferredSize override
					/// hides once the item is owned.
					/// </summary>
					public Size InternalPreferredSize
					{
						get
						{
							return base.PreferredSize;
						}
					}

					/// <summary>
					/// Owned items all report the single unit size computed by the calendar data.
					/// </summary>
					public override Size PreferredSize
					{
						get
						{
							if (this.Owner == null)
							{
								return base.PreferredSize;
							}
							else
							{
								return this.Owner.Owner.GetUnitPreferredSize();
							}
						}
					}

					/// <summary>
					/// Set by UpdateYearViews for items past 9999. A change repaints the attached
					/// year view.
					/// </summary>
					internal bool YearOutOfRange
					{
						get
						{
							return this._yearOutOfRange;
						}
						set
						{
							if (this._yearOutOfRange != value)
							{
								this._yearOutOfRange = value;
								if (this.IsAttached)
								{
									this.View.Refresh();
								}
							}
						}
					}

					private bool _yearOutOfRange = false;
 
					/// <summary>
					/// An owned item reads as transparent unless UseControlStyle is on; in that
					/// case it reads the control style's back color through GetControlStyle, which
					/// never returns null. Writes go to the calendar data's BackColor rather than
					/// to the style.
					/// </summary>
					public override Color BackColor
					{
						get
						{
							if (this.Owner == null)
							{
								return base.BackColor;
							}
							else
							{
								if (!this.Owner.UseControlStyle)
								{
									return Color.Transparent;
								}
								else
								{
									return this.Owner.GetControlStyle().BackColor;
								}
							}
						}
						set
						{
							if (this.Owner == null)
							{
								base.BackColor = value;
							}
							else
							{
								this.Owner.Owner.BackColor = value;
							}
						}
					}

					/// <summary>
					/// Null when detached, and a write is dropped when detached.
					/// </summary>
					public virtual GrapeCity.Win.Calendar.ShortcutCollection Shortcuts
					{
						get
						{
							return this.Owner == null ? null : this.Owner.Shortcuts;
						}
						set
						{
							if (this.Owner != null) this.Owner.Shortcuts = value;
						}
					}

					/// <summary>
					/// Set by Add and cleared by Remove. It decides whether the overridden
					/// properties forward or fall back to the base.
					/// </summary>
					public YearDataCollection Owner
					{
						get
						{
							return this._owner;
						}
						set
						{
							this._owner = value;
						}
					}
					private YearDataCollection _owner = null;

					private Grid _internalLines = null;
				}
			}
		}
	}
}
