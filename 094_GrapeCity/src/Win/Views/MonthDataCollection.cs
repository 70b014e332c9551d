/*
 * Keeps the list of month pages a calendar shows, together with the settings they share, and lays
 * consecutive months out across those pages. Each nested MonthData entry reads its display and
 * date properties from this collection, or from the owning CalendarData for font, back color,
 * focus drawing, zoom button and size, and falls back to its own base values once removed. Setters
 * check their input and store the value; when the owner is attached to a view, they then realign
 * the months, reset the scrollbar, raise Scrolled with the new date span, and repaint or relayout.
 * Each realignment writes consecutive months starting at index 0, so GetDateRange, IndexOf and the
 * scrollbar math all rely on that order. With exactly 12 pages and a nonzero FirstMonthInView, the
 * view is anchored to a twelve-month year that starts at that month and scrolls by whole years.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DayOfWeek = GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek;

namespace GrapeCity.Win.Views
{
	using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;
	/// <summary>
	/// An ordered list of MonthData entries, one per page, holding consecutive months.
	/// CalendarDimensions grows and shrinks the list only at its end, so index 0 keeps the first
	/// visible month.
	/// </summary>
	internal class MonthDataCollection : CollectionBase
	{
		/// <summary>
		/// Set once by the constructor, which rejects null. The view, the layout refresh and the
		/// shared styles are all reached through it.
		/// </summary>
		private CalendarData _owner;
		/// <summary>
		/// Width times Height is the number of pages. It starts at 1 × 1, matching the single entry
		/// the constructor adds.
		/// </summary>
		private System.Drawing.Size _calendarDimensions = new System.Drawing.Size(1, 1);
		/// <summary>
		/// NotSet is resolved by InternalFirstDayOfWeek at read time rather than being stored as a
		/// real weekday.
		/// </summary>
		private DayOfWeek _firstDayOfWeek = DayOfWeek.NotSet;
		private AllowSelection _allowSelection;
		private CalendarYear _calendarYear;
		private EmptyRows _emptyRows;
		/// <summary>
		/// Starts at today without being checked against MinDate or MaxDate. Clamping only happens
		/// when FocusDate or SetFocusDate assigns a value.
		/// </summary>
		private DateTime _focusDate = DateTime.Today;
		private Months _firstFiscalMonth;
		/// <summary>
		/// Ignored unless there are exactly 12 pages. With 12 pages, a nonzero value anchors the
		/// first page to this month.
		/// </summary>
		private Months _firstMonthInView;
		private FocusRectangle _focusRectangle;
		private string _headerFormat = "MMMM yyy";
		private int _headerHeight;
		/// <summary>
		/// Seven lines, all LineStyle.None in ControlDark, exposed only through DefaultLines. The
		/// Lines property reads and writes the owner's grid instead.
		/// </summary>
		private Grid _defaultLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), VerticalFlags.Both);
		/// <summary>
		/// The defaults span the whole DateTime range. Each bound's setter throws if it would cross
		/// the other, so when moving both, set first the one that widens the range.
		/// </summary>
		private DateTime _maxDate = DateTime.MaxValue;
		private DateTime _minDate = DateTime.MinValue;
		/// <summary>
		/// DpiHelper scales this default once, at construction. Values assigned later through
		/// MonthMargins are stored exactly as given.
		/// </summary>
		private Padding _monthMargins = DpiHelper.Scale(new Padding(8, 0, 8, 0));
		private string _overrideTipText = string.Empty;
		/// <summary>
		/// Zero is allowed and means "page by the whole view"; see InternalScrollRate.
		/// </summary>
		private int _scrollRate = 1;
		/// <summary>
		/// Null means nothing is selected. The default of today is stored directly, without the
		/// AllowSelection check that the SelectedDate setter applies.
		/// </summary>
		private System.DateTime? _selectedDate = DateTime.Today;
		private bool _showContextMenu = true;
		private bool _showHeader = true;
		private CalendarNavigators _showNavigator = CalendarNavigators.Outlook;
		private bool _showTrailing = true;
		private int _tipInterval = 500;
		private WeekdaysStyle _weekdays = new WeekdaysStyle();
		/// <summary>
		/// Subscribed in the constructor. The TitleStyle setter moves the handler to a replacement,
		/// and Dispose removes it.
		/// </summary>
		private Style _titleStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
		private bool _showTodayMark = true;
		/// <summary>
		/// Color.Empty is treated as "unset" by the getter, which then returns the owner's default
		/// color.
		/// </summary>
		private Color _todayMarkColor = Color.Brown;
		private bool _showWeekNumber;
		private int _weekIndexWidth = 12;
		private Style _weekIndexStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
		private bool _useHeaderFormat;
		private FlatStyle _flatStyle = FlatStyle.Standard;
		/// <summary>
		/// Days per month, indexed by Month - 1. GetDate uses this instead of DateTime.DaysInMonth
		/// for year 0 or 10000, which DateTime cannot build.
		/// </summary>
		public static readonly int[] OutsideYearMonthsCount = new int[]
		{
			31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
		};
		/// <summary>
		/// First weekday per month, indexed by Month - 1 and compared as an int with
		/// InternalFirstDayOfWeek. GetDate uses it instead of DateTime.DayOfWeek when the year lies
		/// outside 1 to 9999.
		/// </summary>
		public static readonly int[] OutsideYearFirstWeekday = new int[]
		{
			6, 2, 3, 6, 1, 4, 6, 2, 5, 0, 3, 5
		};
		/// <summary>
		/// Adds the first entry so that GetDateRange and index 0 have something to read from the
		/// start. It also hooks the handlers of the three default style objects, which Dispose
		/// later unhooks.
		/// </summary>
		public MonthDataCollection(CalendarData calendarData)
		{
			if (calendarData == null)
			{
				throw new ArgumentNullException("calendarData");
			}
			this._owner = calendarData;
			// Add sets the entry's Owner before storing it. If the owner is already attached, it
			// also creates the matching month view.
			this.Add(new MonthDataCollection.MonthData());
			this._weekdays.PropertyChanged += new PropertyChangedEventHandler(this.WeekdaysPropertyChanged);
			this._weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStylePropertyChanged);
			this._weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStyleSubStylePropertyChanged);
			this._titleStyle.PropertyChanged += new PropertyChangedEventHandler(this.TitleStylePropertyChanged);
			this._weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(this.WeekIndexStylePropertyChanged);
		}
		/// <summary>
		/// Only unhooks the style handlers; the entries and their views stay. Each field is
		/// null-checked because the TitleStyle, WeekIndexStyle and Weekdays setters accept null.
		/// </summary>
		public virtual void Dispose()
		{
			if (_titleStyle != null)
			{
				this._titleStyle.PropertyChanged -= new PropertyChangedEventHandler(this.TitleStylePropertyChanged);
			}
			if (_weekdays != null)
			{
				this._weekdays.PropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysPropertyChanged);
				this._weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStylePropertyChanged);
				this._weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStyleSubStylePropertyChanged);
			}
			if (_weekIndexStyle != null)
			{
				this._weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(this.WeekIndexStylePropertyChanged);
			}
		}
		public CalendarData Owner
		{
			get
			{
				return this._owner;
			}
		}

		internal Grid DefaultLines
		{ get { return _defaultLines; } set { _defaultLines = value; } }

		public string[] ActiveHolidayStyles
		{
			get
			{
				// Pure pass-through to the owner, with no change check and no repaint here, as
				// with the other owner-backed style properties below.
				return Owner.ActiveHolidayStyles;
			}
			set
			{
				Owner.ActiveHolidayStyles = value;
			}
		}

		public AllowSelection AllowSelection
		{
			get
			{
				return this._allowSelection;
			}
			set
			{
				if (!Enum.IsDefined(typeof(AllowSelection), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));
				}
				// Assigning the current value again does nothing.
				if (value != this._allowSelection)
				{
					this._allowSelection = value;
					// Re-filters the selection against the new rule. Like every re-filter in this
					// class, it is called on the first entry only.
					this[0].FiltrateSelectDate();
				}
			}
		}
		public System.Drawing.Size CalendarDimensions
		{
			get
			{
				return this._calendarDimensions;
			}
			set
			{
				// Only the product is checked. For example, 3 × 4 = 12 is accepted, while 5 × 3 =
				// 15 or 0 × 4 = 0 throws.
				if (value.Width * value.Height < 1 || value.Width * value.Height > 12)
				{
					throw new System.ArgumentException("Invalid value.");
				}
				if (value != this._calendarDimensions)
				{
					this._calendarDimensions = value;
					// The difference between the new page count and the current entry count. For
					// example, going from 1 × 1 to 2 × 2 gives 4 - 1 = 3, so three entries are
					// appended.
					int num = this._calendarDimensions.Width * this._calendarDimensions.Height - base.Count;
					if (num > 0)
					{
						for (int i = 0; i < num; i++)
						{
							this.Add(new MonthDataCollection.MonthData());
						}
					}
					if (num < 0)
					{
						for (int j = 0; j < -num; j++)
						{
							// Always removes the last entry so the first visible month is kept.
							// Each Remove also tells an attached view to drop that month view.
							this.Remove(this[base.Count - 1]);
						}
					}
					// The realign runs on every size change, but Scrolled is raised only when the
					// first month moved and a view exists. The layout is refreshed either way.
					if (this.UpdateWhenCountOrFirstMonthInViewChanged() && this.Owner.IsAttached)
					{
						DateTime begin;
						DateTime end;
						int year;
						int month;
						int year2;
						int month2;
						this.GetDateRange(out year, out month, out year2, out month2);
						// GetDateRange can report year 0 or 10000 at the ends of the DateTime
						// range. These are replaced by 1/1/1 and 12/31/9999 so that
						// ScrolledEventArgs gets real dates.
						begin = ((year == 0) ? new DateTime(1, 1, 1) : new DateTime(year, month, 1));
						// The end date is the last day of the last page. For example, a last page
						// of February 2024 gives 2024-02-29.
						end = ((year2 == 10000) ? new DateTime(9999, 12, 31) : new DateTime(year2, month2, DateTime.DaysInMonth(year2, month2)));
						this.Owner.View.OnScrolled(new ScrolledEventArgs(begin, end));
					}
					this.Owner.RefreshLayout();
				}
			}
		}
		public CalendarYear CalendarYear
		{
			get
			{
				return this._calendarYear;
			}
			set
			{
				if (!Enum.IsDefined(typeof(CalendarYear), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));
				}
				if (value != this._calendarYear)
				{
					this._calendarYear = value;
					if (this.Owner.IsAttached)
					{
						// Only a repaint follows, because this setting does not move the months.
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public Style ControlStyle
		{
			get
			{
				return Owner.ControlStyle;
			}
			set
			{
				Owner.ControlStyle = value;
			}
		}
		public Style DayStyle
		{
			get
			{
				return Owner.ItemStyle;
			}
			set
			{
				Owner.ItemStyle = value;
			}
		}
		public EmptyRows EmptyRows
		{
			get
			{
				return this._emptyRows;
			}
			set
			{
				if (!Enum.IsDefined(typeof(EmptyRows), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(EmptyRows));
				}
				if (value != this._emptyRows)
				{
					this._emptyRows = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public DayOfWeek FirstDayOfWeek
		{
			get
			{
				return this._firstDayOfWeek;
			}
			set
			{
				if (!Enum.IsDefined(typeof(DayOfWeek), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeek));
				}
				if (value != this._firstDayOfWeek)
				{
					// Changes only the grid inside each month. The pages keep their months, and
					// every reader resolves NotSet through InternalFirstDayOfWeek.
					this._firstDayOfWeek = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public Months FirstFiscalMonth
		{
			get
			{
				return this._firstFiscalMonth;
			}
			set
			{
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (value != this._firstFiscalMonth)
				{
					this._firstFiscalMonth = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public Months FirstMonthInView
		{
			get
			{
				return this._firstMonthInView;
			}
			set
			{
				if (!Enum.IsDefined(typeof(Months), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
				}
				if (value != this._firstMonthInView)
				{
					this._firstMonthInView = value;
					// The value is stored whatever the page count. It only realigns the months
					// once there are exactly 12 pages, which later happens through
					// CalendarDimensions, where the realign reads it.
					if (base.Count == 12 && this.UpdateWhenCountOrFirstMonthInViewChanged() && this.Owner.IsAttached)
					{
						DateTime begin;
						DateTime end;
						int year;
						int month;
						int year2;
						int month2;
						this.GetDateRange(out year, out month, out year2, out month2);
						begin = ((year == 0) ? new DateTime(1, 1, 1) : new DateTime(year, month, 1));
						end = ((year2 == 10000) ? new DateTime(9999, 12, 31) : new DateTime(year2, month2, DateTime.DaysInMonth(year2, month2)));
						this.Owner.View.OnScrolled(new ScrolledEventArgs(begin, end));
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public DateTime FocusDate
		{
			get
			{
				return this._focusDate;
			}
			set
			{
				// Out-of-range values are clamped rather than rejected. For example, with MaxDate
				// 2030-12-31, assigning 2031-05-01 stores 2030-12-31.
				if (value > this.MaxDate)
				{
					value = this.MaxDate;
				}
				if (value < this.MinDate)
				{
					value = this.MinDate;
				}
				if (value != this.FocusDate)
				{
					// The previous focus date is kept so that its cell can be repainted in Picker
					// mode below.
					DateTime focusDate = this._focusDate;
					int year;
					int month;
					int year2;
					int month2;
					this.GetDateRange(out year, out month, out year2, out month2);
					// Compares whole months against the first and last pages. A date inside any
					// displayed month leaves the pages where they are.
					if (value.Year < year || (value.Year == year && value.Month < month) || value.Year > year2 || (value.Year == year2 && value.Month > month2))
					{
						// In the anchored mode the page year is chosen to contain the date. For
						// example, with FirstMonthInView April and a value of 2025-02-10, February
						// is before April, so the pages run April 2024 to March 2025.
						if (base.Count == 12 && this.FirstMonthInView != 0)
						{
							year = ((value.Month >= (int)this.FirstMonthInView) ? value.Year : (value.Year - 1));
							month = (int)this.FirstMonthInView;
						}
						else if (value.Year < year || (value.Year == year && value.Month < month))
						{
							// Moving backward puts the new date on the first page.
							year = value.Year;
							month = value.Month;
						}
						else
						{
							// Moving forward puts the new date on the last page. For example, with
							// 3 pages and 2024-05-10, AddMonths(-2) gives March, so the pages show
							// March, April and May.
							year = value.AddMonths(1 - base.Count).Year;
							month = value.AddMonths(1 - base.Count).Month;
						}
						// Writes consecutive months, rolling into the next year after December.
						// For example, starting at November 2024 gives Nov 2024, Dec 2024, Jan
						// 2025.
						for (int i = 0; i < base.Count; i++)
						{
							this[i].Year = year;
							this[i].Month = month;
							if (month + 1 > 12)
							{
								year++;
								month = month + 1 - 12;
							}
							else
							{
								month++;
							}
						}
						if (this.Owner.IsAttached)
						{
							// The scrollbar only exists for the Buttons and ScrollBar navigators,
							// so the other navigators skip this step.
							if (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar)
							{
								int value2;
								int minValue;
								int maxValue;
								int smallChange;
								int largeChange;
								this.GenerateInformationForScrollBar(out value2, out minValue, out maxValue, out smallChange, out largeChange);
								this.Owner.View.SetScrollBar(value2, minValue, smallChange, largeChange, maxValue);
							}
							this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
							// The range is read again because the loop above replaced the months.
							this.GetDateRange(out year, out month, out year2, out month2);
							DateTime begin = (year == 0) ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
							DateTime end = (year2 == 10000) ? new DateTime(9999, 12, 31) : new DateTime(year2, month2, DateTime.DaysInMonth(year2, month2));
							this.Owner.View.OnScrolled(new ScrolledEventArgs(begin, end));
						}
					}
					// Stored only after the months, the scrollbar and the Scrolled event have been
					// handled.
					this._focusDate = value;
					// In Picker mode only the two affected day cells are repainted.
					// IndexOf(DateTime) also matches trailing days, so a cell from a neighbouring
					// month on the edge of the view is found too.
					if (this.Owner.IsAttached && this.Owner.CalendarType == CalendarType.Picker)
					{
						int index = this.IndexOf(focusDate);
						if (index != -1)
						{
							Rectangle rc = this[index].GetDayUnitRectangle(focusDate);
							this.Owner.View.GetMonthView(this[index]).Refresh(rc, false);
						}
						int index2 = this.IndexOf(this.FocusDate);
						if (index2 != -1)
						{
							Rectangle rc2 = this[index2].GetDayUnitRectangle(this.FocusDate);
							this.Owner.View.GetMonthView(this[index2]).Refresh(rc2, false);
						}
					}
					// Raised for every real change, including when the months did not move.
					this.OnFocusDateChanged(EventArgs.Empty);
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
				if (!Enum.IsDefined(typeof(FocusRectangle), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));
				}
				if (value != this._focusRectangle)
				{
					this._focusRectangle = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public string HeaderFormat
		{
			get
			{
				return this._headerFormat;
			}
			set
			{
				if (this._headerFormat != value)
				{
					this._headerFormat = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public int HeaderHeight
		{
			get
			{
				return this._headerHeight;
			}
			set
			{
				if (value < 0)
				{
					// Zero is allowed; only negative heights throw.
					throw new ArgumentOutOfRangeException("HeaderHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]
					{
						"HeaderHeight",
						value.ToString(),
						0
					}));
				}
				if (value != this._headerHeight)
				{
					this._headerHeight = value;
					this.Owner.RefreshLayout();
				}
			}
		}
		public Style HeaderStyle
		{
			get
			{
				return Owner.HeaderStyle;
			}
			set
			{
				Owner.HeaderStyle = value;
			}
		}
		public HolidayStyleCollection HolidayStyles
		{
			get
			{
				return Owner.HolidayStyles;
			}
			set
			{
				Owner.HolidayStyles = value;
			}
		}
		public Grid Lines
		{
			get
			{
				return Owner.Lines;
			}
			set
			{
				Owner.Lines = value;
			}
		}
		public DateTime MaxDate
		{
			get
			{
				return this._maxDate;
			}
			set
			{
				// Equal bounds are allowed, which leaves a single selectable day.
				if (value < this.MinDate)
				{
					throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]
					{
						"MaxDate",
						value.ToString(),
						this.MinDate
					}));
				}
				if (value != this._maxDate)
				{
					this._maxDate = value;
					// Realigns the months so the pages stay within the new bounds. Scrolled is
					// raised only if the first month actually moved.
					if (this.UpdateWhenMaxDateOrMinDateChanged() && this.Owner.IsAttached)
					{
						int year;
						int month;
						int year2;
						int month2;
						this.GetDateRange(out year, out month, out year2, out month2);
						DateTime begin = (year == 0) ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
						DateTime end = (year2 == 10000) ? new DateTime(9999, 12, 31) : new DateTime(year2, month2, DateTime.DaysInMonth(year2, month2));
						this.Owner.View.OnScrolled(new ScrolledEventArgs(begin, end));
					}
					// Assigning the property to itself makes the FocusDate setter clamp the focus
					// into the new range. It does nothing if the focus is already inside.
					this.FocusDate = this.FocusDate;
					// A selection-rule re-filter follows, as in the AllowSelection setter.
					this[0].FiltrateSelectDate();
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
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
					throw new ArgumentOutOfRangeException("MinDate", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", new object[]
					{
						"MinDate",
						value.ToString(),
						this.MaxDate
					}));
				}
				if (value != this.MinDate)
				{
					this._minDate = value;
					if (this.UpdateWhenMaxDateOrMinDateChanged() && this.Owner.IsAttached)
					{
						int year;
						int month;
						int year2;
						int month2;
						this.GetDateRange(out year, out month, out year2, out month2);
						DateTime begin = (year == 0) ? new DateTime(1, 1, 1) : new DateTime(year, month, 1);
						DateTime end = (year2 == 10000) ? new DateTime(9999, 12, 31) : new DateTime(year2, month2, DateTime.DaysInMonth(year2, month2));
						this.Owner.View.OnScrolled(new ScrolledEventArgs(begin, end));
					}
					// The same self-assignment as in MaxDate, pulling the focus up to the new
					// lower bound when needed.
					this.FocusDate = this.FocusDate;
					this[0].FiltrateSelectDate();
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public Padding MonthMargins
		{
			get
			{
				return this._monthMargins;
			}
			set
			{
				if (!this._monthMargins.Equals(value))
				{
					this._monthMargins = value;
					this.Owner.RefreshLayout();
				}
			}
		}
		public string OverrideTipText
		{
			get
			{
				return this._overrideTipText;
			}
			set
			{
				// No check and no repaint; the value is just stored.
				this._overrideTipText = value;
			}
		}
		/// <summary>
		/// The number of months one scroll step moves. For example, the anchored mode gives 12;
		/// ScrollRate 1 gives 1; ScrollRate 0 with 6 pages gives 6.
		/// </summary>
		internal int InternalScrollRate
		{
			get
			{
				if (base.Count == 12 && this.FirstMonthInView != 0)
				{
					return 12;
				}
				if (this.ScrollRate != 0)
				{
					return this.ScrollRate;
				}
				return base.Count;
			}
		}
		public int ScrollRate
		{
			get
			{
				return this._scrollRate;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("ScrollRate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]
					{
						"ScrollRate",
						value.ToString(),
						0
					}));
				}
				// The scrollbar is reset only for an attached Picker that uses Buttons or
				// ScrollBar and is not in the anchored mode. The anchored mode's scroll steps do
				// not depend on ScrollRate.
				if (value != this._scrollRate)
				{
					this._scrollRate = value;
					if (this.Owner.CalendarType == CalendarType.Picker && this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar) && (base.Count != 12 || this.FirstMonthInView == 0))
					{
						int value2;
						int minValue;
						int maxValue;
						int smallChange;
						int largeChange;
						this.GenerateInformationForScrollBar(out value2, out minValue, out maxValue, out smallChange, out largeChange);
						this.Owner.View.SetScrollBar(value2, minValue, smallChange, largeChange, maxValue);
					}
				}
			}
		}
		public System.DateTime? SelectedDate
		{
			get
			{
				return this._selectedDate;
			}
			set
			{
				// Null skips the bounds check. A date equal to MinDate or MaxDate passes, because
				// the comparisons are strict.
				if (value != null && (value < this.MinDate || value > this.MaxDate))
				{
					throw new ArgumentOutOfRangeException("SelectedDate", SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument", new object[]
					{
						"SelectedDate",
						value.ToString(),
						this.MinDate,
						this.MaxDate
					}));
				}
				// Lifted comparison on nullable values: null against null counts as equal and
				// returns early.
				if (value != this.SelectedDate)
				{
					if (value != null)
					{
						HolidayStyle holidayStyle = null;
						object obj;
						// The day type is read from the first entry whatever month the date is in.
						// This relies on the holiday settings being shared through the collection.
						DayType typeOfDay = this[0].GetTypeOfDay(value.Value, ref holidayStyle, out obj);
						// Holiday mode rejects normal days and forced workdays. Workday mode
						// rejects the four holiday kinds. Any other AllowSelection value accepts
						// every day type.
						if ((this.AllowSelection == AllowSelection.Holiday && (typeOfDay == DayType.Normal || typeOfDay == DayType.ForcedWorkday)) || (this.AllowSelection == AllowSelection.Workday && (typeOfDay == DayType.ForcedHoliday || typeOfDay == DayType.Holiday || typeOfDay == DayType.DayOfWeekHoliday || typeOfDay == DayType.OverriddenHoliday)))
						{
							throw new ArgumentException("value is invalid based on current setting.");
						}
					}
					// The old value is kept so that OnOneSelectionModeDateChanged can repaint the
					// cell being deselected.
					System.DateTime? selectedDate = this.SelectedDate;
					this._selectedDate = value;
					this.OnOneSelectionModeDateChanged(selectedDate);
				}
			}
		}
		public SubStyle SelectionStyle
		{
			get
			{
				return Owner.SelectionStyle;
			}
			set
			{
				Owner.SelectionStyle = value;
			}
		}
		public bool ShowContextMenu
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
		public bool ShowHeader
		{
			get
			{
				return this._showHeader;
			}
			set
			{
				if (this._showHeader != value)
				{
					this._showHeader = value;
					this.Owner.RefreshLayout();
				}
			}
		}

		public CalendarNavigators ShowNavigator
		{
			get
			{
				return this._showNavigator;
			}
			set
			{
				if (!Enum.IsDefined(typeof(CalendarNavigators), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarNavigators));
				}
				if (value != this._showNavigator)
				{
					this._showNavigator = value;
					// Only the Picker type reacts. For other types the value is just stored.
					if (this.Owner.CalendarType == CalendarType.Picker)
					{
						if (this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar))
						{
							int value2;
							int minValue;
							int maxValue;
							int smallChange;
							int largeChange;
							this.GenerateInformationForScrollBar(out value2, out minValue, out maxValue, out smallChange, out largeChange);
							this.Owner.View.SetScrollBar(value2, minValue, smallChange, largeChange, maxValue);
						}
						this.Owner.RefreshLayout();
					}
				}
			}
		}
		public bool ShowTrailing
		{
			get
			{
				return this._showTrailing;
			}
			set
			{
				if (value != this._showTrailing)
				{
					this._showTrailing = value;
					if (this.Owner.IsAttached)
					{
						CalendarView calendarView = this.Owner.View;
						if (calendarView != null)
						{
							// Before the repaint, the view is asked to re-evaluate the focus date,
							// since turning trailing days on or off changes which
							// neighbouring-month cells can hold the focus.
							calendarView.UpdateFocusDate(this.FocusDate, true);
						}
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public StyleCollection Styles
		{
			get
			{
				return Owner.Styles;
			}
			set
			{
				Owner.Styles = value;
			}
		}
		public SubStyleCollection SubStyles
		{
			get
			{
				return Owner.SubStyles;
			}
			set
			{
				Owner.SubStyles = value;
			}
		}
		public int TipInterval
		{
			get
			{
				return this._tipInterval;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("TipInterval", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]
					{
						"TipInterval",
						value.ToString(),
						0
					}));
				}
				this._tipInterval = value;
			}
		}
		public Style TitleStyle
		{
			get
			{
				return this._titleStyle;
			}
			set
			{
				// Acts when exactly one side is null, or when both are set and Style's != reports
				// a difference. The old style's handler is removed before the new one is hooked,
				// so the same object is never subscribed twice.
				if ((value != null || this._titleStyle != null) && (value == null || this._titleStyle == null || this._titleStyle != value))
				{
					if (this._titleStyle != null)
					{
						this._titleStyle.PropertyChanged -= new PropertyChangedEventHandler(this.TitleStylePropertyChanged);
					}
					this._titleStyle = value;
					if (this._titleStyle != null)
					{
						this._titleStyle.PropertyChanged += new PropertyChangedEventHandler(this.TitleStylePropertyChanged);
					}
					this.Owner.RefreshLayout();
				}
			}
		}
		public SubStyle TrailingStyle
		{
			get
			{
				return Owner.TrailingStyle;
			}
			set
			{
				Owner.TrailingStyle = value;
			}
		}
		public bool UseControlStyle
		{
			get
			{
				return Owner.UseControlStyle;
			}
			set
			{
				Owner.UseControlStyle = value;
			}
		}

		public WeekdaysStyle Weekdays
		{
			get
			{
				return this._weekdays;
			}
			set
			{
				// Reference or operator comparison. When the object changes, all three handlers
				// move together from the old object to the new one.
				if (value != this._weekdays)
				{
					if (this._weekdays != null)
					{
						this._weekdays.PropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysPropertyChanged);
						this._weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStylePropertyChanged);
						this._weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStyleSubStylePropertyChanged);
					}
					this._weekdays = value;
					if (this._weekdays != null)
					{
						this._weekdays.PropertyChanged += new PropertyChangedEventHandler(this.WeekdaysPropertyChanged);
						this._weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStylePropertyChanged);
						this._weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(this.WeekdaysDayOfWeekStyleSubStylePropertyChanged);
					}
					this.Owner.RefreshLayout();
				}
			}
		}
		internal DayOfWeek InternalFirstDayOfWeek
		{
			get
			{
				if (FirstDayOfWeek != DayOfWeek.NotSet)
				{
					return FirstDayOfWeek;
				}
				// A freshly constructed DateTimeFormatInfo is the culture-independent one, so
				// NotSet does not follow the current thread's culture. The result is cast into the
				// library's DayOfWeek by its numeric value.
				return (DayOfWeek)new System.Globalization.DateTimeFormatInfo().FirstDayOfWeek;
			}
		}
		public bool ShowTodayMark
		{
			get
			{
				return this._showTodayMark;
			}
			set
			{
				if (value != this._showTodayMark)
				{
					this._showTodayMark = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public Color TodayMarkColor
		{
			get
			{
				// Color.Empty falls back to the owner's default color. Any other color, including
				// the Brown default, is returned as stored.
				if (this._todayMarkColor == Color.Empty)
				{
					return Owner.DefaultTodayMarkColor;
				}
				return this._todayMarkColor;
			}
			set
			{
				if (this._todayMarkColor != value)
				{
					this._todayMarkColor = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		public bool ShowWeekNumber
		{
			get
			{
				return this._showWeekNumber;
			}
			set
			{
				if (value != this._showWeekNumber)
				{
					this._showWeekNumber = value;
					this.Owner.RefreshLayout();
				}
			}
		}
		public Style WeekIndexStyle
		{
			get
			{
				return this._weekIndexStyle;
			}
			set
			{
				if ((value != null || this._weekIndexStyle != null) && (value == null || this._weekIndexStyle == null || this._weekIndexStyle != value))
				{
					if (this._weekIndexStyle != null)
					{
						this._weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(this.WeekIndexStylePropertyChanged);
					}
					this._weekIndexStyle = value;
					if (this._weekIndexStyle != null)
					{
						this._weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(this.WeekIndexStylePropertyChanged);
					}
					this.Owner.RefreshLayout();
				}
			}
		}
		public int WeekIndexWidth
		{
			get
			{
				return this._weekIndexWidth;
			}
			set
			{
				if (value < 0)
				{
					// Zero is accepted; only negative widths throw.
					throw new ArgumentOutOfRangeException("WeekIndexWidth", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[]
					{
						"WeekIndexWidth",
						value.ToString(),
						0
					}));
				}
				if (this._weekIndexWidth != value)
				{
					this._weekIndexWidth = value;
					this.Owner.RefreshLayout();
				}
			}
		}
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
					// Unlike ShowHeader or ShowWeekNumber, the layout is refreshed only when a
					// view is attached.
					if (this.Owner.IsAttached)
					{
						this.Owner.RefreshLayout();
					}
				}
			}
		}
		public virtual bool UseHeaderFormat
		{
			get
			{
				return this._useHeaderFormat;
			}
			set
			{
				if (this._useHeaderFormat != value)
				{
					this._useHeaderFormat = value;
					if (this.Owner.IsAttached)
					{
						this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
					}
				}
			}
		}
		/// <summary>
		/// Read-only typed access to the underlying list. An index outside 0 to Count - 1 throws
		/// from the list itself.
		/// </summary>
		public MonthDataCollection.MonthData this[int index]
		{
			get
			{
				return (MonthDataCollection.MonthData)base.InnerList[index];
			}
		}
		/// <summary>
		/// A title style property change can affect sizes, so a full relayout is done rather than a
		/// repaint.
		/// </summary>
		public void TitleStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.Owner.RefreshLayout();
		}
		public void WeekIndexStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.Owner.RefreshLayout();
		}
		/// <summary>
		/// Weekday settings can change which days are selectable, so the selection is re-filtered
		/// before the relayout.
		/// </summary>
		public void WeekdaysPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this[0].FiltrateSelectDate();
			this.Owner.RefreshLayout();
		}
		public void WeekdaysDayOfWeekStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this[0].FiltrateSelectDate();
			this.Owner.RefreshLayout();
		}
		/// <summary>
		/// Only a sub-style changed, so a repaint is enough and no relayout or re-filter is done.
		/// </summary>
		public void WeekdaysDayOfWeekStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (this.Owner.IsAttached)
			{
				this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
			}
		}

		/// <summary>
		/// Repaints the previously selected cell and the newly selected cell when a view is
		/// attached. Either date may be null, which skips its repaint.
		/// </summary>
		protected virtual void OnOneSelectionModeDateChanged(System.DateTime? originalSelectDateEx)
		{
			if (this.Owner.IsAttached)
			{
				// IndexOf(DateTime) returns -1 for a date on no page, including trailing cells
				// that are hidden when ShowTrailing is off, and -1 skips the repaint.
				int index = (!originalSelectDateEx.HasValue) ? -1 : this.IndexOf(originalSelectDateEx.Value);
				if (index != -1 && originalSelectDateEx.HasValue)
				{
					Rectangle rc = this[index].GetDayUnitRectangle(originalSelectDateEx.Value);
					this[index].View.Draw(rc);
				}
				index = (!this.SelectedDate.HasValue) ? -1 : this.IndexOf(this.SelectedDate.Value);
				if (index != -1)
				{
					Rectangle rc2 = this[index].GetDayUnitRectangle(this.SelectedDate.Value);
					this[index].View.Draw(rc2);
				}
			}
			// Raised after the repaints, and also when no view is attached.
			this.OnSelectedDateChanged(EventArgs.Empty);
		}
		/// <summary>
		/// Returns a style that always has a font. With no ControlStyle, it builds a centred
		/// default using the owner's font. With a font-less ControlStyle, it returns a copy whose
		/// font is filled in. Otherwise it returns ControlStyle itself.
		/// </summary>
		public Style GetControlStyle()
		{
			if (ControlStyle == null)
			{
				return new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Owner.Font, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
			}
			if (ControlStyle.Font == null)
			{
				// Cloned so that filling in the font does not change the owner's ControlStyle.
				Style style = (Style)ControlStyle.Clone();
				style.Font = Owner.Font;
				return style;
			}
			return ControlStyle;
		}
		/// <summary>
		/// Returns the new index, or -1 for null. Owner is set before the entry is stored, so the
		/// view created in OnInserted already sees the collection's settings.
		/// </summary>
		public int Add(MonthDataCollection.MonthData monthData)
		{
			if (monthData == null)
			{
				return -1;
			}
			monthData.Owner = this;
			int num = base.InnerList.Add(monthData);
			if (num > -1)
			{
				this.OnInserted(num, monthData);
			}
			return num;
		}
		protected void OnInserted(int index, MonthDataCollection.MonthData monthData)
		{
			if (this.Owner.IsAttached)
			{
				this.Owner.View.AddMonthView(monthData);
			}
		}
		/// <summary>
		/// Null is ignored. After removal the entry's Owner is cleared, so its properties read its
		/// own base values again.
		/// </summary>
		public void Remove(MonthDataCollection.MonthData monthData)
		{
			if (monthData == null)
			{
				return;
			}
			base.InnerList.Remove(monthData);
			monthData.Owner = null;
			this.OnRemoved(monthData);
		}
		protected void OnRemoved(MonthDataCollection.MonthData monthData)
		{
			if (this.Owner.IsAttached)
			{
				this.Owner.View.RemoveMonthView(monthData);
			}
		}
		/// <summary>
		/// Computes, in output order: a lower bound of 0, the largest scroll offset, the offset of
		/// the current first page, the small step and the large step. Offsets count months, or
		/// whole years in the anchored mode.
		/// </summary>
		protected internal virtual void GenerateInformationForScrollBar(out int minValue, out int maxValue, out int currentValue, out int smallChange, out int largeChange)
		{
			minValue = 0;
			// In the anchored mode both steps are 1 because one unit is a year. Otherwise the
			// small step is InternalScrollRate months and the large step is 12.
			smallChange = (((base.Count == 12) && (FirstMonthInView != 0)) ? 1 : InternalScrollRate);
			largeChange = (((base.Count == 12) && (FirstMonthInView != 0)) ? 1 : 12);
			int num;
			int num2;
			int num3;
			int num4;
			if ((base.Count == 12) && (FirstMonthInView != 0))
			{
				// Picks the anchored year that contains the date. For example, with
				// FirstMonthInView April, a MinDate in February 2000 lies in the year starting
				// April 1999, so num is 1999.
				num = ((MinDate.Month >= (int)FirstMonthInView) ? MinDate.Year : (MinDate.Year - 1));
				num2 = ((MaxDate.Month >= (int)FirstMonthInView) ? MaxDate.Year : (MaxDate.Year - 1));
				num3 = (num4 = (int)FirstMonthInView);
			}
			else
			{
				num = MinDate.Year;
				num3 = MinDate.Month;
				// The latest allowed first month is the one whose last page falls on MaxDate's
				// month, borrowing a year when the subtraction goes below 1.
				if (MaxDate.Month - (base.Count - 1) < 1)
				{
					num2 = MaxDate.Year - 1;
					num4 = MaxDate.Month - (base.Count - 1) + 12;
				}
				else
				{
					num2 = MaxDate.Year;
					num4 = MaxDate.Month - (base.Count - 1);
				}
			}
			// For example, with 3 pages, MinDate January 2000 and MaxDate February 2001, the
			// latest first month is December 2000, so the maximum is 0 × 12 + 12 - 1 = 11. A first
			// page of June 2000 gives a current value of 5.
			maxValue = (((base.Count == 12) && (FirstMonthInView != 0)) ? (num2 - num) : (((num2 - num) * 12 + num4) - num3));
			// Both results are clamped at 0. This covers a first page earlier than MinDate and a
			// range shorter than the page count.
			maxValue = ((maxValue < 0) ? 0 : maxValue);
			currentValue = (((base.Count == 12) && (FirstMonthInView != 0)) ? (this[0].Year - num) : (((this[0].Year - num) * 12 + this[0].Month) - num3));
			currentValue = ((currentValue < 0) ? 0 : currentValue);
		}
		/// <summary>
		/// Rewrites every page after the page count or FirstMonthInView changed and resets the
		/// scrollbar. Returns true if the first page's month moved.
		/// </summary>
		private bool UpdateWhenCountOrFirstMonthInViewChanged()
		{
			int year = this[0].Year;
			int month = this[0].Month;
			int num;
			int num2;
			if (base.Count == 12 && this.FirstMonthInView != 0)
			{
				// In the anchored mode, the pages hold the anchored year containing FocusDate. For
				// example, with FirstMonthInView October and FocusDate March 2025, the pages start
				// at October 2024.
				num = ((FocusDate.Month < (int)this.FirstMonthInView) ? (FocusDate.Year - 1) : FocusDate.Year);
				num2 = (int)this.FirstMonthInView;
			}
			else
			{
				num = this[0].Year;
				num2 = this[0].Month;
				// The last page's month. For example, a first page of November 2023 with 4 pages
				// gives 11 + 3 = 14 > 12, so the last page is February 2024.
				int num3 = (num2 + (base.Count - 1) > 12) ? (num + 1) : num;
				int num4 = (num2 + (base.Count - 1) > 12) ? (num2 + base.Count - 1 - 12) : (num2 + base.Count - 1);
				// If the last page would pass MaxDate, the view slides back so that the last page
				// is MaxDate's month.
				if (num3 > MaxDate.Year || (num3 == MaxDate.Year && num4 > MaxDate.Month))
				{
					num3 = MaxDate.Year;
					num4 = MaxDate.Month;
					if (num4 - (base.Count - 1) < 1)
					{
						num = num3 - 1;
						num2 = num4 - (base.Count - 1) + 12;
					}
					else
					{
						num = num3;
						num2 = num4 - (base.Count - 1);
					}
				}
				// The MinDate check runs after the MaxDate check, so when the allowed range is
				// shorter than the page count, MinDate decides the first month.
				if (num < MinDate.Year || (num == MinDate.Year && num2 < MinDate.Month))
				{
					num = MinDate.Year;
					num2 = MinDate.Month;
				}
				// The last month is recomputed from the possibly clamped first month, for the
				// focus test below.
				if (num2 + base.Count - 1 > 12)
				{
					num3 = num + 1;
					num4 = num2 + base.Count - 13;
				}
				else
				{
					num3 = num;
					num4 = num2 + base.Count - 1;
				}
				// If the focus date is not on any page, the view restarts at the focus month and
				// applies the same MaxDate and then MinDate clamps.
				if (FocusDate.Year < num || (FocusDate.Year == num && FocusDate.Month < num2) || FocusDate.Year > num3 || (FocusDate.Year == num3 && FocusDate.Month > num4))
				{
					num = FocusDate.Year;
					num2 = FocusDate.Month;
					if (num2 + base.Count - 1 > 12)
					{
						num3 = num + 1;
						num4 = num2 + base.Count - 13;
					}
					else
					{
						num3 = num;
						num4 = num2 + base.Count - 1;
					}
					if (num3 > MaxDate.Year || (num3 == MaxDate.Year && num4 > MaxDate.Month))
					{
						num3 = MaxDate.Year;
						num4 = MaxDate.Month;
						if (num4 - base.Count + 1 < 1)
						{
							num = num3 - 1;
							num2 = num4 - base.Count + 13;
						}
						else
						{
							num = num3;
							num2 = num4 - base.Count + 1;
						}
					}
					if (num < MinDate.Year || (num == MinDate.Year && num2 < MinDate.Month))
					{
						num = MinDate.Year;
						num2 = MinDate.Month;
					}
				}
			}
			// Writes consecutive months into every entry, as the FocusDate setter does.
			for (int i = 0; i < base.Count; i++)
			{
				this[i].Year = num;
				this[i].Month = num2;
				if (num2 + 1 > 12)
				{
					num++;
					num2 = num2 + 1 - 12;
				}
				else
				{
					num2++;
				}
			}
			if (this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar))
			{
				int value;
				int minValue;
				int maxValue;
				int smallChange;
				int largeChange;
				this.GenerateInformationForScrollBar(out value, out minValue, out maxValue, out smallChange, out largeChange);
				this.Owner.View.SetScrollBar(value, minValue, smallChange, largeChange, maxValue);
			}
			// The caller uses this result to decide whether to raise Scrolled.
			return this[0].Year != year || this[0].Month != month;
		}
		/// <summary>
		/// Shifts the pages just enough to stay within changed MinDate or MaxDate, keeps the page
		/// count, resets the scrollbar when it is shown, and returns whether the first page moved.
		/// </summary>
		private bool UpdateWhenMaxDateOrMinDateChanged()
		{
			int originalYear = this[0].Year;
			int originalMonth = this[0].Month;
			int year;
			int month;
			int year2;
			int month2;
			this.GetDateRange(out year, out month, out year2, out month2);
			if (base.Count == 12 && FirstMonthInView != 0)
			{
				// The whole view lies before MinDate. For example, with FirstMonthInView April the
				// last page is March. With MinDate June 2030, March comes before June, so the year
				// becomes 2031, and the pages run April 2030 to March 2031.
				if (year2 < MinDate.Year || (year2 == MinDate.Year && month2 < MinDate.Month))
				{
					year2 = MinDate.Year;
					if (month2 < MinDate.Month)
					{
						year2++;
					}
					if (month2 - (base.Count - 1) < 1)
					{
						year = year2 - 1;
						month = month2 - (base.Count - 1) + 12;
					}
					else
					{
						year = year2;
						month = month2 - (base.Count - 1);
					}
				}
				else if (year > MaxDate.Year || (year == MaxDate.Year && month > MaxDate.Month))
				{
					year = MaxDate.Year;
					if (month > MaxDate.Month)
					{
						year--;
					}
				}
			}
			else
			{
				// Outside the anchored mode, the same clamps are used as in
				// UpdateWhenCountOrFirstMonthInViewChanged: first the last page is pulled back to
				// MaxDate, then the first page is pushed forward to MinDate.
				if (year2 > MaxDate.Year || (year2 == MaxDate.Year && month2 > MaxDate.Month))
				{
					year2 = MaxDate.Year;
					month2 = MaxDate.Month;
					if (month2 - (base.Count - 1) < 1)
					{
						year = year2 - 1;
						month = month2 - (base.Count - 1) + 12;
					}
					else
					{
						year = year2;
						month = month2 - (base.Count - 1);
					}
				}
				if (year < MinDate.Year || (year == MinDate.Year && month < MinDate.Month))
				{
					year = MinDate.Year;
					month = MinDate.Month;
				}
			}
			int num = year;
			int num2 = month;
			for (int i = 0; i < base.Count; i++)
			{
				this[i].Year = num;
				this[i].Month = num2;
				if (num2 + 1 > 12)
				{
					num++;
					num2 = num2 + 1 - 12;
				}
				else
				{
					num2++;
				}
			}
			if (this.Owner.IsAttached && (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar))
			{
				int value;
				int minValue;
				int maxValue;
				int smallChange;
				int largeChange;
				this.GenerateInformationForScrollBar(out value, out minValue, out maxValue, out smallChange, out largeChange);
				this.Owner.View.SetScrollBar(value, minValue, smallChange, largeChange, maxValue);
			}
			return originalYear != this[0].Year || originalMonth != this[0].Month;
		}
		/// <summary>
		/// Looks up an entry in the list by equality. Entries that are not in this collection
		/// return -1.
		/// </summary>
		public int IndexOf(GrapeCity.Win.Views.MonthData monthData)
		{
			return base.InnerList.IndexOf(monthData);
		}
		/// <summary>
		/// Reads the first and last entries, so it needs at least one entry. The constructor adds
		/// one, and CalendarDimensions never sets a page count below 1.
		/// </summary>
		public void GetDateRange(out int firstYear, out int firstMonth, out int lastYear, out int lastMonth)
		{
			firstYear = this[0].Year;
			firstMonth = this[0].Month;
			lastYear = this[base.Count - 1].Year;
			lastMonth = this[base.Count - 1].Month;
		}
		/// <summary>
		/// Clamps the date and stores it, raising FocusDateChanged only on a real change. Unlike
		/// the FocusDate setter, it does not realign the pages, touch the scrollbar or repaint, and
		/// it returns whether the value changed.
		/// </summary>
		internal bool SetFocusDate(System.DateTime focusDate)
		{
			if (focusDate < this.MinDate)
			{
				focusDate = this.MinDate;
			}
			if (focusDate > this.MaxDate)
			{
				focusDate = this.MaxDate;
			}
			if (focusDate != this.FocusDate)
			{
				this._focusDate = focusDate;
				this.OnFocusDateChanged(EventArgs.Empty);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Returns the page showing the date's month. Failing that, when ShowTrailing is on, it
		/// matches the neighbouring-month days shown before the first page or after the last page.
		/// Returns -1 when neither applies.
		/// </summary>
		public int IndexOf(System.DateTime date)
		{
			for (int i = 0; i < base.Count; i++)
			{
				if (date.Year == this[i].Year && date.Month == this[i].Month)
				{
					return i;
				}
			}
			if (this.ShowTrailing)
			{
				int num = (int)this.InternalFirstDayOfWeek;
				int num2;
				if (date.Year < this[0].Year || (date.Year == this[0].Year && date.Month < this[0].Month))
				{
					num2 = (int)new System.DateTime(this[0].Year, this[0].Month, 1).DayOfWeek;
					int num3 = System.DateTime.DaysInMonth(this[0].Year, this[0].Month);
					// The number of leading cells from the previous month. For example, June 2024
					// starts on Saturday (6), so with Sunday (0) first there are 6 such cells, and
					// May 26 to 31 map to page 0. A 28-day month that starts on the first weekday
					// gets 7 cells under EmptyRows.None and 0 otherwise.
					int num4 = (num == num2 && num3 == 28) ? ((this.EmptyRows == EmptyRows.None) ? 7 : 0) : ((num2 >= num) ? (num2 - num) : (7 - num + num2));
					System.DateTime d = new System.DateTime(this[0].Year, this[0].Month, 1).AddMonths(-1);
					if (d.Year == date.Year && d.Month == date.Month && date.Day >= System.DateTime.DaysInMonth(d.Year, d.Month) - num4 + 1)
					{
						return 0;
					}
				}
				else if (date.Year > this[base.Count - 1].Year || (date.Year == this[base.Count - 1].Year && date.Month > this[base.Count - 1].Month))
				{
					num2 = (int)new System.DateTime(this[base.Count - 1].Year, this[base.Count - 1].Month, 1).DayOfWeek;
					int num5 = System.DateTime.DaysInMonth(this[base.Count - 1].Year, this[base.Count - 1].Month);
					int num6 = (num == num2 && num5 == 28) ? ((this.EmptyRows == EmptyRows.None) ? 7 : 0) : ((num2 >= num) ? (num2 - num) : (7 - num + num2));
					System.DateTime d2 = new System.DateTime(this[base.Count - 1].Year, this[base.Count - 1].Month, 1).AddMonths(1);
					// The grid has 42 cells, so the trailing cells number 42 minus the leading
					// cells minus the month's days. For example, June 2024 with 6 leading cells
					// shows July 1 to 6 on the last page.
					if (date.Year == d2.Year && date.Month == d2.Month && date.Day <= 42 - num6 - num5)
					{
						return base.Count - 1;
					}
				}
			}
			return -1;
		}
		public event EventHandler FocusDateChanged;
		protected virtual void OnFocusDateChanged(EventArgs e)
		{
			if (this.FocusDateChanged != null)
			{
				this.FocusDateChanged(this, e);
			}
		}
		public event EventHandler SelectedDateChanged;
		protected virtual void OnSelectedDateChanged(EventArgs e)
		{
			if (this.SelectedDateChanged != null)
			{
				this.SelectedDateChanged(this, e);
			}
		}
		/// <summary>
		/// Writes the selection directly, skipping the range and AllowSelection checks, the repaint
		/// and SelectedDateChanged.
		/// </summary>
		public void InternalSetSelectedDate(System.DateTime? newValue)
		{
			this._selectedDate = newValue;
		}
		/// <summary>
		/// One page of the calendar. While owned, every overridden setting reads and writes the
		/// collection, or the collection's CalendarData, so all pages share one value. Once Owner
		/// is null, each property uses the base class's own storage.
		/// </summary>
		internal class MonthData : GrapeCity.Win.Views.MonthData
		{
			/// <summary>
			/// Gives the base size even while owned, as the PreferredSize override no longer
			/// returns it.
			/// </summary>
			internal Size InternalPreferredSize
			{
				get
				{
					return base.PreferredSize;
				}
			}
			public override Size PreferredSize
			{
				get
				{
					if (this.Owner == null)
					{
						return base.PreferredSize;
					}
					// While owned, every page reports the single unit size computed by
					// CalendarData.
					return this.Owner.Owner.GetUnitPreferredSize();
				}
			}
			public override string[] ActiveHolidayStyles
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ActiveHolidayStyles;
					}
					return this.Owner.ActiveHolidayStyles;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ActiveHolidayStyles = value;
						return;
					}
					this.Owner.ActiveHolidayStyles = value;
				}
			}
			public override AllowSelection AllowSelection
			{
				get
				{
					if (this.Owner == null)
					{
						return base.AllowSelection;
					}
					return this.Owner.AllowSelection;
				}
				set
				{
					if (this.Owner == null)
					{
						base.AllowSelection = value;
						return;
					}
					this.Owner.AllowSelection = value;
				}
			}
			public override Color BackColor
			{
				get
				{
					if (this.Owner == null)
					{
						return base.BackColor;
					}
					// While owned, a page is transparent unless UseControlStyle is set, in which
					// case it takes the back color of GetControlStyle.
					if (!this.Owner.UseControlStyle)
					{
						return Color.Transparent;
					}
					return this.Owner.GetControlStyle().BackColor;
				}
				set
				{
					if (this.Owner == null)
					{
						base.BackColor = value;
						return;
					}
					// A set goes to CalendarData's BackColor, not to ControlStyle, which the
					// getter reads when UseControlStyle is on.
					this.Owner.Owner.BackColor = value;
				}
			}
			public override CalendarYear CalendarYear
			{
				get
				{
					if (this.Owner == null)
					{
						return base.CalendarYear;
					}
					return this.Owner.CalendarYear;
				}
				set
				{
					if (this.Owner == null)
					{
						base.CalendarYear = value;
						return;
					}
					this.Owner.CalendarYear = value;
				}
			}
			public override Style DayStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.DayStyle;
					}
					return this.Owner.DayStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.DayStyle = value;
						return;
					}
					this.Owner.DayStyle = value;
				}
			}
			/// <summary>
			/// Read-only override: when owned, the value comes from CalendarData.
			/// </summary>
			public override bool DrawFocus
			{
				get
				{
					if (this.Owner == null)
					{
						return base.DrawFocus;
					}
					return this.Owner.Owner.DrawFocus;
				}
			}
			public override EmptyRows EmptyRows
			{
				get
				{
					if (this.Owner == null)
					{
						return base.EmptyRows;
					}
					return this.Owner.EmptyRows;
				}
				set
				{
					if (this.Owner == null)
					{
						base.EmptyRows = value;
						return;
					}
					this.Owner.EmptyRows = value;
				}
			}
			public override DayOfWeek FirstDayOfWeek
			{
				get
				{
					if (this.Owner == null)
					{
						return base.FirstDayOfWeek;
					}
					return this.Owner.FirstDayOfWeek;
				}
				set
				{
					if (this.Owner == null)
					{
						base.FirstDayOfWeek = value;
						return;
					}
					this.Owner.FirstDayOfWeek = value;
				}
			}
			public override Months FirstFiscalMonth
			{
				get
				{
					if (this.Owner == null)
					{
						return base.FirstFiscalMonth;
					}
					return this.Owner.FirstFiscalMonth;
				}
				set
				{
					if (this.Owner == null)
					{
						base.FirstFiscalMonth = value;
						return;
					}
					this.Owner.FirstFiscalMonth = value;
				}
			}
			public override System.DateTime FocusDate
			{
				get
				{
					if (this.Owner == null)
					{
						return base.FocusDate;
					}
					return this.Owner.FocusDate;
				}
				set
				{
					if (this.Owner == null)
					{
						base.FocusDate = value;
						return;
					}
					// Goes through the collection's FocusDate setter, so setting the focus on one
					// page clamps the value and can move every page.
					this.Owner.FocusDate = value;
				}
			}
			public override FocusRectangle FocusRectangle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.FocusRectangle;
					}
					return this.Owner.FocusRectangle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.FocusRectangle = value;
						return;
					}
					this.Owner.FocusRectangle = value;
				}
			}
			public override Font Font
			{
				get
				{
					if (this.Owner == null)
					{
						return base.Font;
					}
					return this.Owner.Owner.Font;
				}
				set
				{
					if (this.Owner == null)
					{
						base.Font = value;
						return;
					}
					this.Owner.Owner.Font = value;
				}
			}
			public override string HeaderFormat
			{
				get
				{
					if (this.Owner == null)
					{
						return base.HeaderFormat;
					}
					return this.Owner.HeaderFormat;
				}
				set
				{
					if (this.Owner == null)
					{
						base.HeaderFormat = value;
						return;
					}
					this.Owner.HeaderFormat = value;
				}
			}
			public override int HeaderHeight
			{
				get
				{
					if (this.Owner == null)
					{
						return base.HeaderHeight;
					}
					return this.Owner.HeaderHeight;
				}
				set
				{
					if (this.Owner == null)
					{
						base.HeaderHeight = value;
						return;
					}
					this.Owner.HeaderHeight = value;
				}
			}
			public override Style HeaderStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.HeaderStyle;
					}
					return this.Owner.HeaderStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.HeaderStyle = value;
						return;
					}
					this.Owner.HeaderStyle = value;
				}
			}
			public override HolidayStyleCollection HolidayStyles
			{
				get
				{
					if (this.Owner == null)
					{
						return base.HolidayStyles;
					}
					return this.Owner.HolidayStyles;
				}
				set
				{
					if (this.Owner == null)
					{
						base.HolidayStyles = value;
						return;
					}
					this.Owner.HolidayStyles = value;
				}
			}
			public override Grid Lines
			{
				get
				{
					if (this.Owner == null)
					{
						return base.Lines;
					}
					return this.Owner.Lines;
				}
				set
				{
					if (this.Owner == null)
					{
						base.Lines = value;
						return;
					}
					this.Owner.Lines = value;
				}
			}
			public override System.DateTime MaxDate
			{
				get
				{
					if (this.Owner == null)
					{
						return base.MaxDate;
					}
					return this.Owner.MaxDate;
				}
				set
				{
					if (this.Owner == null)
					{
						base.MaxDate = value;
						return;
					}
					this.Owner.MaxDate = value;
				}
			}
			public override System.DateTime MinDate
			{
				get
				{
					if (this.Owner == null)
					{
						return base.MinDate;
					}
					return this.Owner.MinDate;
				}
				set
				{
					if (this.Owner == null)
					{
						base.MinDate = value;
						return;
					}
					this.Owner.MinDate = value;
				}
			}
			public override Padding MonthMargins
			{
				get
				{
					if (this.Owner == null)
					{
						return base.MonthMargins;
					}
					return this.Owner.MonthMargins;
				}
				set
				{
					if (this.Owner == null)
					{
						base.MonthMargins = value;
						return;
					}
					this.Owner.MonthMargins = value;
				}
			}
			public override string OverrideTipText
			{
				get
				{
					if (this.Owner == null)
					{
						return base.OverrideTipText;
					}
					return this.Owner.OverrideTipText;
				}
				set
				{
					if (this.Owner == null)
					{
						base.OverrideTipText = value;
						return;
					}
					this.Owner.OverrideTipText = value;
				}
			}
			public override int ScrollRate
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ScrollRate;
					}
					return this.Owner.ScrollRate;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ScrollRate = value;
						return;
					}
					this.Owner.ScrollRate = value;
				}
			}
			public override System.DateTime? SelectedDate
			{
				get
				{
					if (this.Owner == null)
					{
						return base.SelectedDate;
					}
					return this.Owner.SelectedDate;
				}
				set
				{
					if (this.Owner == null)
					{
						base.SelectedDate = value;
						return;
					}
					// Goes through the collection's setter, including its range and AllowSelection
					// checks and the repaint of both cells.
					this.Owner.SelectedDate = value;
				}
			}
			public override SubStyle SelectionStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.SelectionStyle;
					}
					return this.Owner.SelectionStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.SelectionStyle = value;
						return;
					}
					this.Owner.SelectionStyle = value;
				}
			}
			public override bool ShowContextMenu
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowContextMenu;
					}
					return this.Owner.ShowContextMenu;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowContextMenu = value;
						return;
					}
					this.Owner.ShowContextMenu = value;
				}
			}
			public override bool ShowHeader
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowHeader;
					}
					return this.Owner.ShowHeader;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowHeader = value;
						return;
					}
					this.Owner.ShowHeader = value;
				}
			}
			public override bool ShowTrailing
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowTrailing;
					}
					return this.Owner.ShowTrailing;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowTrailing = value;
						return;
					}
					this.Owner.ShowTrailing = value;
				}
			}
			public override StyleCollection Styles
			{
				get
				{
					if (this.Owner == null)
					{
						return base.Styles;
					}
					return this.Owner.Styles;
				}
				set
				{
					if (this.Owner == null)
					{
						base.Styles = value;
						return;
					}
					this.Owner.Styles = value;
				}
			}
			public override SubStyleCollection SubStyles
			{
				get
				{
					if (this.Owner == null)
					{
						return base.SubStyles;
					}
					return this.Owner.SubStyles;
				}
				set
				{
					if (this.Owner == null)
					{
						base.SubStyles = value;
						return;
					}
					this.Owner.SubStyles = value;
				}
			}
			public override int TipInterval
			{
				get
				{
					if (this.Owner == null)
					{
						return base.TipInterval;
					}
					return this.Owner.TipInterval;
				}
				set
				{
					if (this.Owner == null)
					{
						base.TipInterval = value;
						return;
					}
					this.Owner.TipInterval = value;
				}
			}
			public override Style TitleStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.TitleStyle;
					}
					return this.Owner.TitleStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.TitleStyle = value;
						return;
					}
					this.Owner.TitleStyle = value;
				}
			}
			public override SubStyle TrailingStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.TrailingStyle;
					}
					return this.Owner.TrailingStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.TrailingStyle = value;
						return;
					}
					this.Owner.TrailingStyle = value;
				}
			}
			public override WeekdaysStyle Weekdays
			{
				get
				{
					if (this.Owner == null)
					{
						return base.Weekdays;
					}
					return this.Owner.Weekdays;
				}
				set
				{
					if (this.Owner == null)
					{
						base.Weekdays = value;
						return;
					}
					this.Owner.Weekdays = value;
				}
			}
			
			public override bool ShowTodayMark
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowTodayMark;
					}
					return this.Owner.ShowTodayMark;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowTodayMark = value;
						return;
					}
					this.Owner.ShowTodayMark = value;
				}
			}
			public override Color TodayMarkColor
			{
				get
				{
					if (this.Owner == null)
					{
						return base.TodayMarkColor;
					}
					return this.Owner.TodayMarkColor;
				}
				set
				{
					if (this.Owner == null)
					{
						base.TodayMarkColor = value;
						return;
					}
					this.Owner.TodayMarkColor = value;
				}
			}
			public override bool ShowWeekNumber
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowWeekNumber;
					}
					return this.Owner.ShowWeekNumber;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowWeekNumber = value;
						return;
					}
					this.Owner.ShowWeekNumber = value;
				}
			}
			public override bool ShowZoomButton
			{
				get
				{
					if (this.Owner == null)
					{
						return base.ShowZoomButton;
					}
					// The zoom button setting lives on CalendarData rather than on the collection.
					return this.Owner.Owner.ShowZoomButton;
				}
				set
				{
					if (this.Owner == null)
					{
						base.ShowZoomButton = value;
						return;
					}
					this.Owner.Owner.ShowZoomButton = value;
				}
			}
			public override int WeekIndexWidth
			{
				get
				{
					if (this.Owner == null)
					{
						return base.WeekIndexWidth;
					}
					return this.Owner.WeekIndexWidth;
				}
				set
				{
					if (this.Owner == null)
					{
						base.WeekIndexWidth = value;
						return;
					}
					this.Owner.WeekIndexWidth = value;
				}
			}
			public override Style WeekIndexStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.WeekIndexStyle;
					}
					return this.Owner.WeekIndexStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.WeekIndexStyle = value;
						return;
					}
					this.Owner.WeekIndexStyle = value;
				}
			}
			public override FlatStyle FlatStyle
			{
				get
				{
					if (this.Owner == null)
					{
						return base.FlatStyle;
					}
					return this.Owner.FlatStyle;
				}
				set
				{
					if (this.Owner == null)
					{
						base.FlatStyle = value;
						return;
					}
					this.Owner.FlatStyle = value;
				}
			}
			public override bool UseHeaderFormat
			{
				get
				{
					if (this.Owner == null)
					{
						return base.UseHeaderFormat;
					}
					return this.Owner.UseHeaderFormat;
				}
				set
				{
					if (this.Owner == null)
					{
						base.UseHeaderFormat = value;
						return;
					}
					this.Owner.UseHeaderFormat = value;
				}
			}
			/// <summary>
			/// Keeps the navigation arrows and zoom buttons only where the Outlook navigator places
			/// them. The left arrow and zoom-out stay on page 0; the right arrow and zoom-in stay
			/// on page CalendarDimensions.Width - 1, the end of the first row. Other pages get an
			/// empty rectangle instead.
			/// </summary>
			public override Rectangle[] RectanglesInView(Rectangle rectangle, RectangleFlags flag)
			{
				// Default and Lines rectangles are never filtered.
				if (flag == RectangleFlags.Default || flag == RectangleFlags.Lines)
				{
					return base.RectanglesInView(rectangle, flag);
				}
				
				if (flag == RectangleFlags.LeftArrow)
				{
					if (this.Owner == null || this.Owner.ShowNavigator != CalendarNavigators.Outlook || this.Owner.IndexOf(this) != 0)
					{
						return new Rectangle[]
						{
							Rectangle.Empty
						};
					}
					return base.RectanglesInView(rectangle, flag);
				}
				else if (flag == RectangleFlags.Rightarrow)
				{
					// Width - 1 is used rather than Count - 1, so on a grid with several rows the
					// right-hand controls sit at the end of the top row.
					if (this.Owner != null && this.Owner.ShowNavigator == CalendarNavigators.Outlook && this.Owner.IndexOf(this) == this.Owner.CalendarDimensions.Width - 1)
					{
						return base.RectanglesInView(rectangle, flag);
					}
					return new Rectangle[]
					{
						Rectangle.Empty
					};
				}
				else if (flag == RectangleFlags.ZoomInButton)
				{
					if (this.Owner != null && this.Owner.ShowNavigator == CalendarNavigators.Outlook && this.Owner.IndexOf(this) == this.Owner.CalendarDimensions.Width - 1)
					{
						return base.RectanglesInView(rectangle, flag);
					}
					return new Rectangle[]
					{
						Rectangle.Empty
					};
				}
				else if (flag == RectangleFlags.ZoomOutButton)
				{
					if (this.Owner == null || this.Owner.ShowNavigator != CalendarNavigators.Outlook || this.Owner.IndexOf(this) != 0)
					{
						return new Rectangle[]
						{
							Rectangle.Empty
						};
					}
					return base.RectanglesInView(rectangle, flag);
				}
				else
				{
					// For the remaining flags, the base array keeps entries 1 and 5 only on page
					// 0, and entries 2 and 4 only on page Width - 1. The array must have at least
					// six entries.
					Rectangle[] array = base.RectanglesInView(rectangle, flag);
					if (this.Owner == null || this.Owner.ShowNavigator != CalendarNavigators.Outlook || this.Owner.IndexOf(this) != 0)
					{
						array[1] = Rectangle.Empty;
						array[5] = Rectangle.Empty;
					}
					if (this.Owner == null || this.Owner.ShowNavigator != CalendarNavigators.Outlook || this.Owner.IndexOf(this) != this.Owner.CalendarDimensions.Width - 1)
					{
						array[2] = Rectangle.Empty;
						array[4] = Rectangle.Empty;
					}
					return array;
				}
			}

			/// <summary>
			/// Maps a cell index in the 42-cell month grid (6 rows of 7) to its date and classifies
			/// the cell. Indexes outside 0 to 41 return null with OutSide. Years outside 1 to 9999
			/// return null, with YearZero or YearTenThousand replacing OutSide.
			/// </summary>
			public override System.DateTime? GetDate(int index, out MonthDayType dayType)
			{
				dayType = MonthDayType.OutSide;
				if (index < 0 || index >= 42)
				{
					return default(System.DateTime?);
				}
				int num = this.Owner.IndexOf(this);
				// The weekday of the 1st comes from the table when the year cannot be built as a
				// DateTime.
				int num2 = (this.Year > 0 && this.Year < 10000) ? ((int)new System.DateTime(this.Year, this.Month, 1).DayOfWeek) : MonthDataCollection.OutsideYearFirstWeekday[this.Month - 1];
				int internalFirstDayOfWeek = (int)this.InternalFirstDayOfWeek;
				int daysInMonth = (this.Year > 0 && this.Year < 10000) ? System.DateTime.DaysInMonth(this.Year, this.Month) : MonthDataCollection.OutsideYearMonthsCount[this.Month - 1];
				int num3;
				// A 28-day month that starts on the first weekday fills exactly four rows. It gets
				// 7 leading cells under EmptyRows.None and 0 otherwise, which changes where the
				// blank rows go.
				if (internalFirstDayOfWeek == num2 && daysInMonth == 28)
				{
					num3 = ((this.EmptyRows == EmptyRows.None) ? 7 : 0);
				}
				else
				{
					// Otherwise the leading cells count the days from the first weekday to the
					// 1st, wrapping across the week. For example, June 2024 starts on Saturday
					// (6); with Monday (1) first that gives 5, and with Sunday (0) first it gives
					// 6.
					num3 = ((num2 >= internalFirstDayOfWeek) ? (num2 - internalFirstDayOfWeek) : (7 - internalFirstDayOfWeek + num2));
				}
				// The previous and next months, with year rollover, used for the cells before and
				// after this month. The previous month's length falls back to the table for year 0
				// or 10000.
				int num4 = (this.Month == 1) ? (this.Year - 1) : this.Year;
				int num5 = (this.Month == 1) ? 12 : (this.Month - 1);
				int num6 = (num4 == 0 || num4 == 10000) ? MonthDataCollection.OutsideYearMonthsCount[num5 - 1] : System.DateTime.DaysInMonth(num4, num5);
				int num7 = (this.Month == 12) ? (this.Year + 1) : this.Year;
				int num8 = (this.Month == 12) ? 1 : (this.Month + 1);
				int num9 = (index < num3) ? num4 : ((index >= num3 + daysInMonth) ? num7 : this.Year);
				int num10 = (index < num3) ? num5 : ((index >= num3 + daysInMonth) ? num8 : this.Month);
				// For example, June 2024 with 6 leading cells gives: index 0 is May 31 - 6 + 1 =
				// May 26; index 6 is June 1; index 36 is 36 - 36 + 1, which is July 1.
				int num11 = (index < num3) ? (num6 - num3 + 1 + index) : ((index >= num3 + daysInMonth) ? (index - (num3 + daysInMonth) + 1) : (index - num3 + 1));
				// The cell's date is outside MinDate to MaxDate. It is compared field by field so
				// that no DateTime is built for years that cannot exist.
				if (num9 < this.MinDate.Year || (num9 == this.MinDate.Year && (num10 < this.MinDate.Month || (num10 == this.MinDate.Month && num11 < this.MinDate.Day))) || num9 > this.MaxDate.Year || (num9 == this.MaxDate.Year && (num10 > this.MaxDate.Month || (num10 == this.MaxDate.Month && num11 > this.MaxDate.Day))))
				{
					if (index < num3)
					{
						// An out-of-range leading cell is blank (PreBlank) rather than OutSide
						// when trailing days are not shown here, either because ShowTrailing is
						// off or because this is not the first of several pages, and this month
						// itself starts within the range.
						if (!this.ShowTrailing || (this.Owner != null && this.Owner.Count != 1 && num != 0))
						{
							if (this.Year > MinDate.Year || (this.Year == MinDate.Year && this.Month > MinDate.Month) || (this.Year == MinDate.Year && this.Month == MinDate.Month && 1 >= this.MinDate.Day))
							{
								if (this.Year < MaxDate.Year || this.Year == MaxDate.Year && this.Month <= MaxDate.Month)
								{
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
						else
						{
							dayType = MonthDayType.OutSide;
						}
					}
					else if (index >= num3 + daysInMonth)
					{
						// The mirror rule for trailing cells: PostBlank when this is not the last
						// of several pages, or ShowTrailing is off, and this month ends within the
						// range.
						if (!this.ShowTrailing || (this.Owner != null && this.Owner.Count != 1 && num != this.Owner.Count - 1))
						{
							if (this.Year < MaxDate.Year || (this.Year == MaxDate.Year && this.Month < MaxDate.Month) || (this.Year == MaxDate.Year && this.Month == MaxDate.Month && MaxDate.Day == daysInMonth))
							{
								if (this.Year > MinDate.Year || this.Year == MinDate.Year && this.Month >= MinDate.Month)
								{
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
						dayType = MonthDayType.OutSide;
					}
				}
				else if (index < num3)
				{
					// In-range leading cell: a cell of MaxDate's month is OutSide. Otherwise,
					// trailing days are shown only on page 0 with ShowTrailing, and other pages
					// leave the cell blank.
					if (num9 == MaxDate.Year && num10 == MaxDate.Month)
					{
						dayType = MonthDayType.OutSide;
					}
					else if (this.ShowTrailing && num == 0)
					{
						dayType = MonthDayType.PreTrail;
					}
					else
					{
						dayType = MonthDayType.PreBlank;
					}
				}
				else if (index >= num3 + daysInMonth)
				{
					// In-range trailing cell: a cell of MinDate's month is OutSide. Otherwise,
					// trailing days are shown only on the last page with ShowTrailing, and other
					// pages leave the cell blank.
					if (num9 == MinDate.Year && num10 == MinDate.Month)
					{
						dayType = MonthDayType.OutSide;
					}
					else if (this.ShowTrailing && num == this.Owner.Count - 1)
					{
						dayType = MonthDayType.PostTrail;
					}
					else
					{
						dayType = MonthDayType.PostBlank;
					}
				}
				else
				{
					dayType = MonthDayType.ValidDay;
				}
				// A cell in year 0 or 10000 cannot become a DateTime, so null is returned. Only
				// the OutSide type is relabelled with the year marker; blank and trail types keep
				// their type.
				if (num9 < 1 || num9 > 9999)
				{
					if (num9 < 1 && dayType == MonthDayType.OutSide)
					{
						dayType = MonthDayType.YearZero;
					}
					else if (num9 > 9999 && dayType == MonthDayType.OutSide)
					{
						dayType = MonthDayType.YearTenThousand;
					}
					return default(System.DateTime?);
				}
				return new System.DateTime(num9, num10, num11);
			}
			/// <summary>
			/// Takes the base index and, when there are several pages, drops matches for days of
			/// another month unless they lie on the outer side of the view. Page 0 keeps only
			/// earlier months, the last page keeps only later months, and middle pages keep none.
			/// </summary>
			public override int GetDayUnitIndex(System.DateTime date)
			{
				int dayUnitIndex = base.GetDayUnitIndex(date);
				if (this.Owner == null || this.Owner.Count == 1)
				{
					return dayUnitIndex;
				}
				if (dayUnitIndex != -1)
				{
					if (date.Year != this.Year || date.Month != this.Month)
					{
						int num = this.Owner.IndexOf(this);
						// For example, with 3 pages, a date in the month after page 0's month
						// returns -1 from page 0, so it is found on the page that really shows it.
						if ((num == 0 && (date.Year > this.Year || (date.Year == this.Year && date.Month > this.Month))) || (num > 0 && num < this.Owner.Count - 1) || (num == this.Owner.Count - 1 && (date.Year < this.Year || (date.Year == this.Year && date.Month < this.Month))))
						{
							return -1;
						}
					}
				}
				return dayUnitIndex;
			}
		}
	}
}
