/*
 * Holds one MonthData per displayed month, along with the calendar-wide settings that all months
 * share; its owner CalendarData supplies styles, holidays and the attached view. The constructor
 * adds one month, matching the default 1x1 dimensions, and CalendarDimensions later grows or trims
 * the list so that Count always equals width times height. Most setters validate their input,
 * throw ArgumentException on bad input, and do nothing when the value is unchanged. Otherwise they
 * call Owner.RefreshLayout when sizes change, or redraw the client area through RefreshView when
 * only appearance changes. FocusDate moves the displayed months whenever the focus leaves them,
 * and then raises the scrolled notification.
 */
namespace GrapeCity.Win.Views
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Runtime.Serialization.Formatters;
	using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;
    using GrapeCity.Win.Calendar;
	using GrapeCity.Framework.PlusPak.Misc;

	/// <summary>
	/// View for Calendar.
	/// </summary>
	//---------------------------------------
	// CalendarView
	//---------------------------------------
	internal partial class CalendarView : BaseView
	{
		/// <summary>
		/// DataClass for CalendarView.
		/// </summary>
		//---------------------------------------------------
		// CalendarData
		//---------------------------------------------------
		internal partial class CalendarData : BaseViewData
		{
			/// <summary>
			/// Collection class for MonthDataCollection.
			/// </summary>
			//---------------------------------------------------
			// MonthDataCollection
			//---------------------------------------------------
			[Serializable]
			internal partial class MonthDataCollection : CollectionBase 
			{
				#region Field

				/// <summary>
				/// Set once in the constructor and never null afterwards, because every delegating
				/// property and refresh goes through Owner.
				/// </summary>
				private CalendarView.CalendarData _owner = null;
				private AllowSelection _allowSelection = AllowSelection.Anyday;
				/// <summary>
				/// Starts at 1x1 to match the single MonthData the constructor adds.
				/// </summary>
				private Size _calendarDimensions = new Size(1, 1);
				private CalendarYear _calendarYear = CalendarYear.Normal;
				private EmptyRows _emptyRows = EmptyRows.StartEmpty;
				private GrapeCity.Win.Calendar.DayOfWeek _firstDayOfWeek = GrapeCity.Win.Calendar.DayOfWeek.NotSet;
				private Months _firstFiscalMonth = Months.Default;
				private Months _firstMonthInView = Months.Default;
				private DateTime _focusDate = DateTime.Today;
				private FocusRectangle _focusRectangle = FocusRectangle.Normal;
				private string _headerFormat = "MMMM yyy";
				private int _headerHeight = 0;
				private int _buttonWidth = MonthView.MonthData.DEFAULTBUTTONWIDTH;
				/// <summary>
				/// Seven grid lines, all LineStyle.None in ControlDark, used as the fallback grid.
				/// </summary>
				private Grid _defaultLines = new Grid(
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					new Line(LineStyle.None, SystemColors.ControlDark),
					VerticalFlags.Both);
				private DateTime _maxDate = DateTime.MaxValue;
				private DateTime _minDate = DateTime.MinValue;
				private GrapeCity.Win.Common.Margins _monthMargins = new GrapeCity.Win.Common.Margins(8, 0, 8, 0);
				private string _overrideTipText = string.Empty;
				/// <summary>
				/// Zero is allowed and means a whole page of months; see InternalScrollRate.
				/// </summary>
				private int _scrollRate = 1;
				private DateTimeEx _selectedDate = new DateTimeEx(DateTime.Today);
				private GrapeCity.Win.Calendar.SelectionMode _selectionMode = GrapeCity.Win.Calendar.SelectionMode.One;
				private SelectionCollection _selections = new SelectionCollection();
				private bool _showContextMenu = true;
				private CalendarContextMenuContent _contextMenuContent = CalendarContextMenuContent.Both;
				private bool _showHeader = true;
				private bool _showNavigationPopupList = true;
				private CalendarNavigators _showNavigator = CalendarNavigators.Outlook;
				private bool _showTrailing = true;
				private int _tipInterval = 500;
				private WeekdaysStyle _weekdays = new WeekdaysStyle();
				private Style _titleStyle = new Style(SystemColors.Window, GrapeCity.Win.Common.Bevel.Default, SystemColors.WindowFrame, System.Windows.Forms.BorderStyle.None, null, GrapeCity.Win.Common.TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
				private bool _showTodayMark = true;
				private Color _todayMarkColor = Color.Brown;
				private bool _showWeekNumber = false;
				private Rokuyous _showRokuyou = Rokuyous.None;
				private RokuyouAlignment _rokuyouAlignment = RokuyouAlignment.BottomRight;
				private int _rokuyouFontScale = 60;
				private bool _showNotes = false;
				private NoteArea _noteArea = new NoteArea();
				private NoteStyle _defaultNoteStyle = new NoteStyle();
				private CalendarNoteStyleCollection _noteStyles = new CalendarNoteStyleCollection();
				/// <summary>
				/// Created in the constructor, because it needs the owner data.
				/// </summary>
				private CalendarNoteCollection _notes = null;
				private int _weekIndexWidth = 12;
				private Style _weekIndexStyle = new Style(SystemColors.Window, GrapeCity.Win.Common.Bevel.Default, SystemColors.WindowFrame, System.Windows.Forms.BorderStyle.None, null, GrapeCity.Win.Common.TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
				private SelectionCollection _tempSelections = new SelectionCollection();
				/// <summary>
				/// Copied into both selection collections as their MaxCount when the collection is
				/// built, and again whenever Selections is replaced.
				/// </summary>
				private int _maxSelectionCount = 14;
				private FlatStyle _flatStyle = FlatStyle.Standard;
				private bool _useHeaderFormat = false;

				#endregion

				#region Event

				/// <summary>
				/// Occurs when the focus date changed.
				/// </summary>
				public event EventHandler FocusDateChanged;

				/// <summary>
				/// Occurs when the selected date changed.
				/// </summary>
				public event EventHandler SelectedDateChanged;

				#endregion

				#region Constructor

				/// <summary>
				/// Creates a new instance of MonthDataCollection.
				/// </summary>
				public MonthDataCollection(CalendarView.CalendarData calendarData)
				{
					// A null owner is refused up front, since every later property and refresh
					// dereferences Owner.
					if (calendarData == null)
					{
						throw new ArgumentException();
					}
					_owner = calendarData;
					// The first month is added before anything else, because AllowSelection,
					// SelectedDate, MinDate and MaxDate all work through this[0].
					Add(new MonthData());
					_notes = new CalendarNoteCollection(calendarData);
					// The cap is set before the handlers are attached, so the collections start
					// out limited.
					_selections.MaxCount = MaxSelectionCount;
					_tempSelections.MaxCount = MaxSelectionCount;
					// From here on, additions to the selection and temporary selection collections
					// pass through this class's handlers, and so do style, note and note area
					// changes.
					_selections.SelectionAdding += new SelectionAddingEventHandler(SelectionsSelectionAdding);
					_selections.CollectionChanged += new CollectionChangeEventHandler(SelectionsCollectionChanged);
					_tempSelections.SelectionAdding += new SelectionAddingEventHandler(TempSelectionAdding);
					_tempSelections.CollectionChanged += new CollectionChangeEventHandler(TempSelectionChanged);
					_weekdays.PropertyChanged += new PropertyChangedEventHandler(WeekdaysPropertyChanged);
					_weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
					_weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
					_titleStyle.PropertyChanged += new PropertyChangedEventHandler(TitleStylePropertyChanged);
					_weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
					_notes.CollectionChanged += new CollectionChangeEventHandler(NotesCollectionChanged);
					_noteStyles.CollectionChanged += new CollectionChangeEventHandler(NoteStylesCollectionChanged);
					_noteArea.PropertyChanged += new PropertyChangedEventHandler(NoteAreaPropertyChanged);
					_defaultNoteStyle.PropertyChanged += new PropertyChangedEventHandler(DefaultNoteStylePropertyChanged);
				}

				/// <summary>
				/// Detaches the event handlers.
				/// </summary>
				public virtual void Dispose()
				{
					// Each source is checked for null first, because the Selections setter can
					// leave _selections null.
					if (_titleStyle != null)
					{
						_titleStyle.PropertyChanged -= new PropertyChangedEventHandler(TitleStylePropertyChanged);
					}
					if (_selections != null)
					{
						_selections.SelectionAdding -= new SelectionAddingEventHandler(SelectionsSelectionAdding);
						_selections.CollectionChanged -= new CollectionChangeEventHandler(SelectionsCollectionChanged);
					}
					if (_tempSelections != null)
					{
						_tempSelections.SelectionAdding -= new SelectionAddingEventHandler(TempSelectionAdding);
						_tempSelections.CollectionChanged -= new CollectionChangeEventHandler(TempSelectionChanged);
					}
					if (_weekdays != null)
					{
						_weekdays.PropertyChanged -= new PropertyChangedEventHandler(WeekdaysPropertyChanged);
						_weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
						_weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
					}
					if (_weekIndexStyle != null)
					{
						_weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
					}
				}

				#endregion

				#region Property

				/// <summary>
				/// Gets the owner data.
				/// </summary>
				public CalendarView.CalendarData Owner
				{
					get
					{
						return _owner;
					}
				}

				/// <summary>
				/// Gets or sets the default lines.
				/// </summary>
				internal Grid DefaultLines
				{
					get
					{
						return _defaultLines;
					}
					set
					{
						_defaultLines = value;
					}
				}

				/// <summary>
				/// Gets or sets the active holiday styles.
				/// </summary>
				public string[] ActiveHolidayStyles
				{
					get
					{
						// These pass-through properties keep no state of their own; the values
						// live on the owner CalendarData.
						return Owner.ActiveHolidayStyles;
					}
					set
					{
						Owner.ActiveHolidayStyles = value;
					}
				}

				/// <summary>
				/// Gets or sets which days can be selected.
				/// </summary>
				public AllowSelection AllowSelection
				{
					get
					{
						return _allowSelection;
					}
					set
					{
						// Enum.IsDefined rejects out-of-range casts. The same check guards every
						// enum property below.
						if (!Enum.IsDefined(typeof(AllowSelection), value))
						{
							throw new ArgumentException();
						}
						if (value != _allowSelection)
						{
							_allowSelection = value;
							// After the rule changes, the current selection is filtered through
							// the first month.
							this[0].FiltrateSelectDate();
						}
					}
				}

				/// <summary>
				/// Gets or sets the number of columns and rows of months.
				/// </summary>
				public Size CalendarDimensions
				{
					get
					{
						return _calendarDimensions;
					}
					set
					{
						// The number of months, width times height, must be between 1 and 12. For
						// example, 3x4 gives 12 and is accepted, 5x3 gives 15 and is rejected, and
						// 0x5 gives 0 and is rejected.
						if (value.Width * value.Height < 1 || value.Width * value.Height > 12)
						{
							throw new ArgumentException();
						}
						if (value != _calendarDimensions)
						{
							_calendarDimensions = value;
							// Going from one month to 2x3 gives a difference of 5, so five months
							// are added. Going from six months to 2x2 gives -2, so two are
							// removed.
							int difference = _calendarDimensions.Width * _calendarDimensions.Height - Count;
							if (difference > 0)
							{
								for (int i = 0; i < difference; i++)
								{
									Add(new MonthData());
								}
							}
							if (difference < 0)
							{
								for (int i = 0; i < -difference; i++)
								{
									// Months are removed from the end, so the leading months keep
									// their positions.
									Remove(this[Count - 1]);
								}
							}
							// The scrolled notification is raised only when
							// UpdateWhenCountOrFirstMonthInViewChanged returns true and a view is
							// attached.
							if (UpdateWhenCountOrFirstMonthInViewChanged() && Owner.IsAttached)
							{
								RaiseScrolled();
							}
							// Layout is refreshed whenever the dimensions change, even if no
							// scrolling happened.
							Owner.RefreshLayout();
						}
					}
				}

				/// <summary>
				/// Gets or sets the calendar year.
				/// </summary>
				public CalendarYear CalendarYear
				{
					get
					{
						return _calendarYear;
					}
					set
					{
						if (!Enum.IsDefined(typeof(CalendarYear), value))
						{
							throw new ArgumentException();
						}
						if (value != _calendarYear)
						{
							_calendarYear = value;
							// Calendar year, empty rows, first day of week, fiscal month, focus
							// rectangle and header format change only drawing, so they repaint
							// rather than relayout.
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the control style.
				/// </summary>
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

				/// <summary>
				/// Gets or sets the day style.
				/// </summary>
				public Style DayStyle
				{
					get
					{
						// DayStyle is stored as the owner's ItemStyle.
						return Owner.ItemStyle;
					}
					set
					{
						Owner.ItemStyle = value;
					}
				}

				/// <summary>
				/// Gets or sets how empty rows are placed.
				/// </summary>
				public EmptyRows EmptyRows
				{
					get
					{
						return _emptyRows;
					}
					set
					{
						if (!Enum.IsDefined(typeof(EmptyRows), value))
						{
							throw new ArgumentException();
						}
						if (value != _emptyRows)
						{
							_emptyRows = value;
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the first day of the week.
				/// </summary>
				public GrapeCity.Win.Calendar.DayOfWeek FirstDayOfWeek
				{
					get
					{
						return _firstDayOfWeek;
					}
					set
					{
						if (!Enum.IsDefined(typeof(GrapeCity.Win.Calendar.DayOfWeek), value))
						{
							throw new ArgumentException();
						}
						if (value != _firstDayOfWeek)
						{
							_firstDayOfWeek = value;
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the first month of the fiscal year.
				/// </summary>
				public Months FirstFiscalMonth
				{
					get
					{
						return _firstFiscalMonth;
					}
					set
					{
						if (!Enum.IsDefined(typeof(Months), value))
						{
							throw new ArgumentException();
						}
						if (value != _firstFiscalMonth)
						{
							_firstFiscalMonth = value;
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the first month shown when twelve months are displayed.
				/// </summary>
				public Months FirstMonthInView
				{
					get
					{
						return _firstMonthInView;
					}
					set
					{
						if (!Enum.IsDefined(typeof(Months), value))
						{
							throw new ArgumentException();
						}
						if (value != _firstMonthInView)
						{
							_firstMonthInView = value;
							// The new start month matters only when exactly twelve months are
							// shown. Otherwise it is just stored, for use if the count later
							// becomes 12.
							if (Count == 12 && UpdateWhenCountOrFirstMonthInViewChanged() && Owner.IsAttached)
							{
								RaiseScrolled();
								Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
							}
						}
					}
				}

				/// <summary>
				/// Gets or sets the focus date.
				/// </summary>
				public DateTime FocusDate
				{
					get
					{
						return _focusDate;
					}
					set
					{
						// The value is clamped into MinDate..MaxDate instead of being rejected, so
						// out-of-range assignments land on the nearest bound.
						if (value > MaxDate)
						{
							value = MaxDate;
						}
						if (value < MinDate)
						{
							value = MinDate;
						}
						if (value != FocusDate)
						{
							DateTime oldFocusDate = _focusDate;
							int startYear, startMonth, endYear, endMonth;
							// The displayed year and month range is compared at month granularity,
							// so any day of a displayed month counts as in view.
							GetDateRange(out startYear, out startMonth, out endYear, out endMonth);
							bool outOfView = value.Year < startYear
								|| (value.Year == startYear && value.Month < startMonth)
								|| value.Year > endYear
								|| (value.Year == endYear && value.Month > endMonth);
							if (outOfView)
							{
								// In the fixed twelve-month view, the page starts at
								// FirstMonthInView. If that casts to 4 and the value falls in
								// February, month 2 is below 4, so the page starts in month 4 of
								// the previous year.
								if (Count == 12 && FirstMonthInView != Months.Default)
								{
									startYear = value.Month >= (int)FirstMonthInView ? value.Year : value.Year - 1;
									startMonth = (int)FirstMonthInView;
								}
								else if (value.Year < startYear || (value.Year == startYear && value.Month < startMonth))
								{
									startYear = value.Year;
									startMonth = value.Month;
								}
								else
								{
									// When the focus moved past the view, the focused month
									// becomes the last displayed month. With Count 3 and a June
									// value, AddMonths(-2) starts the page in April.
									startYear = value.AddMonths(1 - Count).Year;
									startMonth = value.AddMonths(1 - Count).Month;
								}
								// Consecutive months are written into the items. Month 12 rolls
								// over to month 1 of the next year, because 12 + 1 - 12 = 1.
								for (int i = 0; i < Count; i++)
								{
									this[i].Year = startYear;
									this[i].Month = startMonth;
									if (startMonth + 1 > 12)
									{
										startYear++;
										startMonth = startMonth + 1 - 12;
									}
									else
									{
										startMonth++;
									}
								}
								if (Owner.IsAttached)
								{
									// Only the Buttons and ScrollBar navigators have a scroll
									// position to resync.
									if (ShowNavigator == CalendarNavigators.Buttons || ShowNavigator == CalendarNavigators.ScrollBar)
									{
										UpdateScrollBar();
									}
									Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
									RaiseScrolled();
								}
							}
							// The new date is stored only after the months are rewritten.
							// oldFocusDate keeps the previous value so its cell can be repainted.
							_focusDate = value;
							if (Owner.IsAttached && Owner.CalendarType == CalendarType.MonthDay)
							{
								// The old and new days are repainted just in their own cells.
								// IndexOf yields -1 when a date is no longer among the displayed
								// months, and then that repaint is skipped.
								int oldIndex = IndexOf(oldFocusDate);
								if (oldIndex != -1)
								{
									((CalendarView)Owner.View).GetMonthView(this[oldIndex]).Refresh(this[oldIndex].GetDayUnitRectangle(oldFocusDate), false, true, true);
								}
								int newIndex = IndexOf(FocusDate);
								if (newIndex != -1)
								{
									((CalendarView)Owner.View).GetMonthView(this[newIndex]).Refresh(this[newIndex].GetDayUnitRectangle(FocusDate), false, true, true);
								}
							}
							// The event fires on every real change, whether or not a view is
							// attached.
							OnFocusDateChanged(EventArgs.Empty);
						}
					}
				}

				/// <summary>
				/// Gets or sets how the focus rectangle is drawn.
				/// </summary>
				public FocusRectangle FocusRectangle
				{
					get
					{
						return _focusRectangle;
					}
					set
					{
						if (!Enum.IsDefined(typeof(FocusRectangle), value))
						{
							throw new ArgumentException();
						}
						if (value != _focusRectangle)
						{
							_focusRectangle = value;
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the header format.
				/// </summary>
				public string HeaderFormat
				{
					get
					{
						return _headerFormat;
					}
					set
					{
						if (_headerFormat != value)
						{
							_headerFormat = value;
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the header height.
				/// </summary>
				public int HeaderHeight
				{
					get
					{
						return _headerHeight;
					}
					set
					{
						// Zero, the default, is allowed; only negative values throw. ButtonWidth
						// below follows the same rule.
						if (value < 0)
						{
							throw new ArgumentException();
						}
						if (value != _headerHeight)
						{
							_headerHeight = value;
							// Header height alters the month cell sizes, so the layout is
							// recomputed rather than just repainted.
							Owner.RefreshLayout();
						}
					}
				}

				/// <summary>
				/// Gets or sets the button width.
				/// </summary>
				public int ButtonWidth
				{
					get
					{
						return _buttonWidth;
					}
					set
					{
						if (value < 0)
						{
							throw new ArgumentException();
						}
						if (value != _buttonWidth)
						{
							_buttonWidth = value;
							Owner.RefreshLayout();
						}
					}
				}

				/// <summary>
				/// Gets or sets the header style.
				/// </summary>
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

				/// <summary>
				/// Gets or sets the holiday styles.
				/// </summary>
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

				/// <summary>
				/// Gets or sets the lines.
				/// </summary>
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

				/// <summary>
				/// Gets or sets the maximum date.
				/// </summary>
				public DateTime MaxDate
				{
					get
					{
						return _maxDate;
					}
					set
					{
						// MaxDate may equal MinDate but not fall below it. MinDate follows the
						// mirrored rule.
						if (value < MinDate)
						{
							throw new ArgumentException();
						}
						if (value != _maxDate)
						{
							_maxDate = value;
							if (UpdateWhenMaxDateOrMinDateChanged() && Owner.IsAttached)
							{
								RaiseScrolled();
							}
							// Assigning FocusDate to itself re-runs its setter, which clamps the
							// focus into the new range and scrolls if needed.
							FocusDate = FocusDate;
							// Selections that now fall outside the range or the rules are filtered
							// out through the first month.
							this[0].FiltrateSelectDate();
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the minimum date.
				/// </summary>
				public DateTime MinDate
				{
					get
					{
						return _minDate;
					}
					set
					{
						if (value > MaxDate)
						{
							throw new ArgumentException();
						}
						if (value != MinDate)
						{
							_minDate = value;
							if (UpdateWhenMaxDateOrMinDateChanged() && Owner.IsAttached)
							{
								RaiseScrolled();
							}
							FocusDate = FocusDate;
							this[0].FiltrateSelectDate();
							RefreshView();
						}
					}
				}

				/// <summary>
				/// Gets or sets the margins of each month.
				/// </summary>
				public GrapeCity.Win.Common.Margins MonthMargins
				{
					get
					{
						return _monthMargins;
					}
					set
					{
						// Equals compares the margin values, so assigning equal margins does not
						// trigger a relayout.
						if (!_monthMargins.Equals(value))
						{
							_monthMargins = value;
							Owner.RefreshLayout();
						}
					}
				}

				/// <summary>
				/// Gets or sets the override tip text.
				/// </summary>
				public string OverrideTipText
				{
					get
					{
						return _overrideTipText;
					}
					set
					{
						_overrideTipText = value;
					}
				}

				/// <summary>
				/// Gets the number of months actually scrolled at a time.
				/// </summary>
				internal int InternalScrollRate
				{
					get
					{
						// The fixed twelve-month view always pages a full year. Otherwise a
						// ScrollRate of 0 means one page; for example, Count 6 with ScrollRate 0
						// scrolls 6 months.
						if (Count == 12 && FirstMonthInView != Months.Default)
						{
							return 12;
						}
						return ScrollRate == 0 ? Count : ScrollRate;
					}
				}

				/// <summary>
				/// Gets or sets the scroll rate.
				/// </summary>
				public int ScrollRate
				{
					get
					{
						return _scrollRate;
					}
					set
					{
						// Zero is permitted here because InternalScrollRate reads it as one full
						// page.
						if (value < 0)
						{
							throw new ArgumentException();
						}
						if (value != _scrollRate)
						{
							_scrollRate = value;
							if (Owner.CalendarType == CalendarType.MonthDay)
							{
								// The scroll bar is resynced only if a view is attached, the
								// navigator has a scroll position, and the fixed twelve-month case
								// is off, since that case ignores ScrollRate.
								bool updateScrollBar = Owner.IsAttached
									&& (ShowNavigator == CalendarNavigators.Buttons || ShowNavigator == CalendarNavigators.ScrollBar)
									&& (Count != 12 || FirstMonthInView == Months.Default);
								if (updateScrollBar)
								{
									UpdateScrollBar();
								}
							}
						}
					}
				}

				/// <summary>
				/// Gets or sets the selected date.
				/// </summary>
				public DateTimeEx SelectedDate
				{
					get
					{
						return _selectedDate;
					}
					set
					{
						// Null clears the selection and skips all checks. Any other date must lie
						// inside MinDate..MaxDate.
						if (value != null && (value.BaseDate > MaxDate || value.BaseDate < MinDate))
						{
							throw new ArgumentException();
						}
						if (value != SelectedDate)
						{
							if (value != null)
							{
								HolidayStyle holidayStyle = null;
								object dayData = null;
								// The day's type comes from the first month's holiday rules and
								// decides whether AllowSelection permits the date.
								DayType dayType = this[0].GetTypeOfDay(value.BaseDate, ref holidayStyle, out dayData);
								bool notAllowed;
								// Holiday-only selection refuses normal days and forced workdays.
								if (AllowSelection == AllowSelection.Holiday && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
								{
									notAllowed = true;
								}
								else if (AllowSelection == AllowSelection.Workday)
								{
									// Workday-only selection refuses the four holiday kinds listed
									// below.
									notAllowed = dayType == DayType.ForcedHoliday
										|| dayType == DayType.Holiday
										|| dayType == DayType.DayOfWeekHoliday
										|| dayType == DayType.OverriddenHoliday;
								}
								else
								{
									notAllowed = false;
								}
								if (notAllowed)
								{
									throw new ArgumentException();
								}
							}
							// The previous value is handed to the change handler so it can compare
							// the old and new dates.
							DateTimeEx oldSelectedDate = SelectedDate;
							_selectedDate = value;
							OnOneSelectionModeDateChanged(oldSelectedDate);
						}
					}
				}

				/// <summary>
				/// Gets or sets the selection mode.
				/// </summary>
				public GrapeCity.Win.Calendar.SelectionMode SelectionMode
				{
					get
					{
						return _selectionMode;
					}
					set
					{
						if (!Enum.IsDefined(typeof(GrapeCity.Win.Calendar.SelectionMode), value))
						{
							throw new ArgumentException();
						}
						if (value != _selectionMode)
						{
							_selectionMode = value;
							// Switching mode changes nothing visible when both representations
							// already hold the same single date, or when both are empty. In those
							// cases no event or repaint happens.
							bool sameSingleDate = SelectedDate != null && Selections != null && Selections.Count == 1 && SelectedDate.BaseDate == Selections[0];
							bool bothEmpty = SelectedDate == null && (Selections == null || Selections.Count == 0);
							if (!sameSingleDate && !bothEmpty)
							{
								OnSelectedDateChanged(EventArgs.Empty);
								RefreshView();
							}
						}
					}
				}

				/// <summary>
				/// Gets or sets the selected dates.
				/// </summary>
				public SelectionCollection Selections
				{
					get
					{
						return _selections;
					}
					set
					{
						// The outgoing collection has its handlers detached and its MaxCount
						// reset, so it no longer reports to this object.
						if (_selections != null)
						{
							_selections.SelectionAdding -= new SelectionAddingEventHandler(SelectionsSelectionAdding);
							_selections.CollectionChanged -= new CollectionChangeEventHandler(SelectionsCollectionChanged);
							_selections.MaxCount = -1;
						}
						if (value != null)
						{
							// Dates are copied out and the collection cleared first. AddRange then
							// runs after the cap and the SelectionAdding handler are in place, so
							// every incoming date is checked like a new selection.
							DateTime[] dates = new DateTime[value.Count];
							for (int i = 0; i < value.Count; i++)
							{
								dates[i] = value[i];
							}
							value.Clear();
							_selections = value;
							_selections.MaxCount = MaxSelectionCount;
							_selections.SelectionAdding += new SelectionAddingEventHandler(SelectionsSelectionAdding);
							_selections.CollectionChanged += new CollectionChangeEventHandler(SelectionsCollectionChanged);
							_selections.AddRange(dates);
						}
						else
						{
							// Null is accepted. Dispose and SelectionMode both null-check
							// Selections for this case.
							_selections = null;
						}
						RefreshView();
					}
				}

				/// <summary>
				/// Gets or sets the selection style.
				/// </summary>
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

				/// <summary>
				/// Gets or sets the shortcuts.
				/// </summary>
				public ShortcutCollection Shortcuts
				{
					get
					{
						return Owner.Shortcuts;
					}
					set
					{
						Owner.Shortcuts = value;
					}
				}

				/// <summary>
				/// Gets or sets whether the context menu is shown.
				/// </summary>
				public bool ShowContextMenu
				{
					get
					{
						return _showContextMenu;
					}
					set
					{
						// Context menu settings and the popup list flag are read when needed, so
						// changing them causes no repaint.
						_showContextMenu = value;
					}
				}

				/// <summary>
				/// Gets or sets the content of the context menu.
				/// </summary>
				public CalendarContextMenuContent ContextMenuContent
				{
					get
					{
						return _contextMenuContent;
					}
					set
					{
						if (_contextMenuContent != value)
						{
							_contextMenuContent = value;
						}
					}
				}

				/// <summary>
				/// Gets or sets whether the header is shown.
				/// </summary>
				public bool ShowHeader
				{
					get
					{
						return _showHeader;
					}
					set
					{
						if (_showHeader != value)
						{
							_showHeader = value;
							Owner.RefreshLayout();
						}
					}
				}

				/// <summary>
				/// Gets or sets whether the navigation popup list is shown.
				/// </summary>
				public bool ShowNavigationPopupList
				{
					get
					{
						return _showNavigationPopupList;
					}
					set
					{
						if (_showNavigationPopupList != value)
						{
							_showNavigationPopupList = value;
						}
					}
				}

				/// <summary>
				/// Gets or sets the navigator.
				/// </summary>
				public CalendarNavigators ShowNavigator
				{
					get
					{
						return _showNavigator;
					}
					set
					{
						if (!Enum.IsDefined(typeof(CalendarNavigators), value))
						{
							throw new ArgumentException();
						}
						if (value != _showNavigator)
						{
							_showNavigator = value;
							// Navigator changes affect layout only for the month-day calendar
							// type. For other types the value is just stored.
							if (Owner.CalendarType == CalendarType.MonthDay)
							{
								if (Owner.IsAttached && (ShowNavigator == CalendarNavigators.Buttons || ShowNavigator == CalendarNavigators.ScrollBar))
								{
									UpdateScrollBar();
								}
								Owner.RefreshLayout();
							}
						}
					}
				}

				#endregion

				#region Private Method

				/// <summary>
				/// Refreshes the whole view when attached.
				/// </summary>
				private void RefreshView()
				{
					// When no view is attached, setters only record values, and the next attach
					// draws from them.
					if (Owner.IsAttached)
					{
						Owner.View.Refresh(Owner.View.ClientRectangle, false, true, true);
					}
				}

				/// <summary>
				/// Raises the scrolled notification for the displayed date range.
				/// </summary>
				private void RaiseScrolled()
				{
					int startYear, startMonth, endYear, endMonth;
					GetDateRange(out startYear, out startMonth, out endYear, out endMonth);
					// A start year of 0 or an end year of 10000 cannot form a DateTime, so those
					// edges map to DateTime's first and last days.
					DateTime start = startYear == 0 ? new DateTime(1, 1, 1) : new DateTime(startYear, startMonth, 1);
					// The end is the last day of the end month; for February in a leap year,
					// DaysInMonth gives 29.
					DateTime end = endYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(endYear, endMonth, DateTime.DaysInMonth(endYear, endMonth));
					((CalendarView)Owner.View).OnScrolled(new ScrolledEventArgs(start, end));
				}

				/// <summary>
				/// Updates the scroll bar of the view.
				/// </summary>
				private void UpdateScrollBar()
				{
					// GenerateInformationForScrollBar fills all five values, which are passed to
					// SetScrollBar with current moved to the last argument.
					int minimum, maximum, current, smallChange, largeChange;
					GenerateInformationForScrollBar(out minimum, out maximum, out current, out smallChange, out largeChange);
					((CalendarView)Owner.View).SetScrollBar(minimum, maximum, smallChange, largeChange, current);
				}

				#endregion
			}
		}
	}
}
