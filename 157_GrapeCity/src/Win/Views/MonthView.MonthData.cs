/*
 * Holds the settings and state of one month calendar: the displayed year and month, focus and
 * selected dates, the allowed date range, selection collections, styles, grid lines and display
 * flags. It is a nested partial data class of MonthView built on BaseViewData. The constructor
 * sets the displayed month from the focus date, caps both selection collections at
 * MaxSelectionCount and subscribes to change events of the styles, collections, weekday settings
 * and line grid. Setters that swap one of these objects move the subscription from the old object
 * to the new one, and Dispose unsubscribes them. Setters validate input and store only a changed
 * value, then call RefreshLayout or, when attached, repaint the view; range and selection settings
 * also keep dates in range and call FiltrateSelectDate.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;
    using GrapeCity.Win.Calendar;
    using GrapeCity.Win.Common;
    using GrapeCity.Win.Calendar.Internal;
    using SWF = System.Windows.Forms;
    using DayOfWeek = GrapeCity.Win.Calendar.DayOfWeek;
    using SelectionMode = GrapeCity.Win.Calendar.SelectionMode;

    internal partial class MonthView
    {
        internal partial class MonthData : BaseViewData
        {
            #region Variables

            /// <summary>
            /// Starts as an empty array rather than null, so readers see zero active holiday style
            /// names by default.
            /// </summary>
            private string[] _activeHolidayStyles = new string[0];
            /// <summary>
            /// Anyday places no day-type limit on SelectedDate; the Holiday and Workday modes are
            /// checked in the SelectedDate setter.
            /// </summary>
            private AllowSelection _allowSelection = AllowSelection.Anyday;
            private CalendarYear _calendarYear = CalendarYear.Normal;
            private EmptyRows _emptyRows = EmptyRows.StartEmpty;
            /// <summary>
            /// NotSet is resolved to the current culture's first day of the week by
            /// InternalFirstDayOfWeek.
            /// </summary>
            private DayOfWeek _firstDayOfWeek = DayOfWeek.NotSet;
            private Months _firstFiscalMonth = Months.Default;
            /// <summary>
            /// Initial focus is today; the constructor copies its year and month into _year and
            /// _month so the displayed month contains it.
            /// </summary>
            private DateTime _focusDate = DateTime.Today;
            private FocusRectangle _focusRectangle = FocusRectangle.Normal;
            /// <summary>
            /// Header date format pattern; changing it causes a full repaint when attached.
            /// </summary>
            private string _headerFormat = "MMMM yyy";
            /// <summary>
            /// Zero is a valid height; the HeaderHeight setter rejects only negative values.
            /// </summary>
            private int _headerHeight = 0;
            /// <summary>
            /// Subscribed in the constructor for collection, style, sub-style and holiday-list
            /// changes, and resubscribed whenever HolidayStyles is replaced.
            /// </summary>
            private HolidayStyleCollection _holidayStyles = new HolidayStyleCollection();
            /// <summary>
            /// User line grid; its PropertyChanged handler is attached in the constructor and moved
            /// by the Lines setter.
            /// </summary>
            private Grid _lines = new Grid();
            /// <summary>
            /// Fallback grid made of seven Line entries, all LineStyle.None in ControlDark, with
            /// VerticalFlags.Both; unlike _lines it has no change handler.
            /// </summary>
            private Grid _defaultLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , new Line(LineStyle.None, SystemColors.ControlDark)
            , VerticalFlags.Both);
            /// <summary>
            /// MinValue and MaxValue leave the range open until set; the MinDate and MaxDate
            /// setters keep MinDate no later than MaxDate.
            /// </summary>
            private DateTime _maxDate = DateTime.MaxValue;
            private DateTime _minDate = DateTime.MinValue;
            /// <summary>
            /// Compared with Equals in the MonthMargins setter, so an equal value assigned again
            /// does not refresh the layout.
            /// </summary>
            private Margins _monthMargins = new Margins(8, 0, 8, 0);
            private string _overrideTipText = string.Empty;
            /// <summary>
            /// Default scroll of one step; zero is allowed and is mapped to a usable step by
            /// InternalScrollRate.
            /// </summary>
            private int _scrollRate = 1;
            /// <summary>
            /// Starts at today, which lies inside the default open MinDate to MaxDate range.
            /// </summary>
            private DateTimeEx _selectedDate = new DateTimeEx(DateTime.Today);
            private SelectionMode _selectionMode = SelectionMode.One;
            /// <summary>
            /// Main selection collection, capped at MaxSelectionCount in the constructor and again
            /// whenever Selections is replaced.
            /// </summary>
            private SelectionCollection _selections = new SelectionCollection();
            private bool _showContextMenu = true;
            private bool _showHeader = true;
            private bool _showTrailing = true;
            private StyleCollection _styles = new StyleCollection();
            private SubStyleCollection _subStyles = new SubStyleCollection();
            private int _tipInterval = 500;
            private WeekdaysStyle _weekdays = new WeekdaysStyle();

            // GrapeCity.Win.Calendar.Style/SubStyle
            private Style _headerStyle = new Style(SystemColors.Control, new Bevel(SystemColors.Control, 1, 25, -25)
            , SystemColors.ControlDark, BorderStyle.None, null, TextEffect.None, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
            private Style _titleStyle = new Style(SystemColors.Window, Bevel.Default
            , SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.None, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
            private Style _dayStyle = new Style(SystemColors.Window, Bevel.Default
            , SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.None, SystemColors.WindowText, AlignHorizontal.Right, AlignVertical.Middle);
            private SubStyle _selectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText
            , false, false);
            private SubStyle _trailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText
            , false, false);
            // GrapeCity.Win.Calendar.Style/SubStyle

            // misc
            private int _year = DateTime.Today.Year;
            /// <summary>
            /// Both default to today and are overwritten with the same values from _focusDate in
            /// the constructor.
            /// </summary>
            private int _month = DateTime.Today.Month;
            private bool _showTodayMark = true;
            private Color _todayMarkColor = Color.Brown;
            private bool _showWeekNumber = false;
            private Rokuyous _showRokuyou = Rokuyous.None;
            private RokuyouAlignment _rokuyouAlignment = RokuyouAlignment.BottomRight;
            private int _rokuyouFontScale = 60;
            private bool _showNotes = false;
            private NoteArea _noteArea = new NoteArea();
            private NoteStyle _defaultNoteStyle = new NoteStyle();
            private int _weekIndexWidth = 12;
            private Style _weekIndexStyle = new Style(SystemColors.Window, Bevel.Default
            , SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.None, SystemColors.ControlText, AlignHorizontal.Right, AlignVertical.Middle);
            /// <summary>
            /// Second selection collection with its own adding and change handlers, capped at the
            /// same count as _selections.
            /// </summary>
            private SelectionCollection _tempSelections = new SelectionCollection();
            /// <summary>
            /// Cap given to both selection collections as their MaxCount.
            /// </summary>
            private int _maxSelectionCount = 14;
            private FlatStyle _flatStyle = FlatStyle.Standard;
            private bool _useHeaderFormat = false;
            private bool _showZoomButton = false;
            private int _buttonWidth = DEFAULTBUTTONWIDTH;
            // misc
            #endregion

            #region Constructors

            public MonthData()
                : base()
            {
                // Derived from _focusDate rather than read from the clock again, so the displayed
                // month and the focus date agree.
                _year = _focusDate.Year;
                _month = _focusDate.Month;

                // Both collections share the cap; the Selections setter applies it again to a
                // replacement collection.
                _selections.MaxCount = this.MaxSelectionCount;
                _tempSelections.MaxCount = this.MaxSelectionCount;

                // Each subscription here has a matching removal in Dispose, and the setters that
                // replace one of these objects move the handler to the new object.
                _lines.PropertyChanged
                    += new PropertyChangedEventHandler(LinesPropertyChanged);

                _styles.CollectionChanged
                    += new CollectionChangeEventHandler(StylesCollectionChanged);
                _subStyles.CollectionChanged
                    += new CollectionChangeEventHandler(SubStylesCollectionChanged);

                // SelectionAdding is attached alongside CollectionChanged so every date added to
                // the collection passes through SelectionsSelectionAdding.
                _selections.SelectionAdding
                    += new SelectionAddingEventHandler(SelectionsSelectionAdding);
                _selections.CollectionChanged
                    += new CollectionChangeEventHandler(SelectionsCollectionChanged);

                _tempSelections.SelectionAdding
                    += new SelectionAddingEventHandler(TempSelectionAdding);
                _tempSelections.CollectionChanged
                    += new CollectionChangeEventHandler(TempSelectionChanged);


                _weekdays.PropertyChanged
                    += new PropertyChangedEventHandler(WeekdaysPropertyChanged);
                _weekdays.DayOfWeekStylePropertyChanged
                    += new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
                _weekdays.DayOfWeekStyleSubStylePropertyChanged
                    += new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);

                _holidayStyles.CollectionChanged
                    += new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                _holidayStyles.HolidayStylePropertyChanged
                    += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                _holidayStyles.HolidayStyleSubStylePropertyChanged
                    += new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                _holidayStyles.HolidayStyleHolidaysCollectionChanged
                    += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);

                _headerStyle.PropertyChanged
                    += new PropertyChangedEventHandler(HeaderStylePropertyChanged);
                _titleStyle.PropertyChanged
                    += new PropertyChangedEventHandler(TitleStylePropertyChanged);
                _dayStyle.PropertyChanged
                    += new PropertyChangedEventHandler(DayStylePropertyChanged);
                _selectionStyle.PropertyChanged
                    += new PropertyChangedEventHandler(SelectionStylePropertyChanged);
                _trailingStyle.PropertyChanged
                    += new PropertyChangedEventHandler(TrailingStylePropertyChanged);
                _weekIndexStyle.PropertyChanged
                    += new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
                _defaultNoteStyle.PropertyChanged
                    += new PropertyChangedEventHandler(DefaultNoteStylePropertyChanged);
            }

            #endregion

            #region Methods

            /// <summary>
            /// Removes the handlers attached in the constructor or by the setters; each one is
            /// null-checked because Lines, HolidayStyles, Selections and the style setters accept
            /// null.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // A new delegate instance is enough for removal because delegates with the
                    // same target and method compare equal.
                    if (_lines != null)
                        _lines.PropertyChanged
                            -= new PropertyChangedEventHandler(LinesPropertyChanged);

                    if (_headerStyle != null)
                        _headerStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(HeaderStylePropertyChanged);
                    if (_titleStyle != null)
                        _titleStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(TitleStylePropertyChanged);
                    if (_dayStyle != null)
                        _dayStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(DayStylePropertyChanged);
                    if (_weekIndexStyle != null)
                        _weekIndexStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
                    if (_selectionStyle != null)
                        _selectionStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(SelectionStylePropertyChanged);
                    if (_trailingStyle != null)
                        _trailingStyle.PropertyChanged
                            -= new PropertyChangedEventHandler(TrailingStylePropertyChanged);

                    if (_styles != null)
                        _styles.CollectionChanged
                            -= new CollectionChangeEventHandler(StylesCollectionChanged);
                    if (_subStyles != null)
                        _subStyles.CollectionChanged
                            -= new CollectionChangeEventHandler(SubStylesCollectionChanged);

                    // Both events of the selection collection are detached together, matching how
                    // they are attached.
                    if (_selections != null)
                    {
                        _selections.SelectionAdding
                            -= new SelectionAddingEventHandler(SelectionsSelectionAdding);
                        _selections.CollectionChanged
                            -= new CollectionChangeEventHandler(SelectionsCollectionChanged);
                    }

                    if (_tempSelections != null)
                    {
                        _tempSelections.SelectionAdding
                            -= new SelectionAddingEventHandler(TempSelectionAdding);
                        _tempSelections.CollectionChanged
                            -= new CollectionChangeEventHandler(TempSelectionChanged);
                    }

                    if (_weekdays != null)
                    {
                        _weekdays.PropertyChanged
                            -= new PropertyChangedEventHandler(WeekdaysPropertyChanged);
                        _weekdays.DayOfWeekStylePropertyChanged
                            -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
                        _weekdays.DayOfWeekStyleSubStylePropertyChanged
                            -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
                    }

                    if (_holidayStyles != null)
                    {
                        _holidayStyles.CollectionChanged
                            -= new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                        _holidayStyles.HolidayStylePropertyChanged
                            -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                        _holidayStyles.HolidayStyleSubStylePropertyChanged
                            -= new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                        _holidayStyles.HolidayStyleHolidaysCollectionChanged
                            -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                    }
                }

                // Runs whether or not disposing is true; only the handler removal depends on it.
                base.Dispose(disposing);
            }
            #endregion

            #region Properties

            /// <summary>
            /// This implementation always returns null and ignores assigned values, so
            /// InternalScrollRate takes its Owner-is-null branch here.
            /// </summary>
            public virtual CalendarView.CalendarData.MonthDataCollection Owner
            {
                get
                {
                    return null;
                }

                set
                {

                }
            }

            /// <summary>
            /// False when detached; with a ViewContainer host it is false in design mode and
            /// otherwise follows the host control's keyboard focus; with any other container it
            /// follows View.Enabled.
            /// </summary>
            public virtual bool DrawFocus
            {
                get
                {
                    if (!IsAttached) return false;
                    else if (View.Container != null && View.Container is ViewContainer)
                    {
                        // The cast cannot fail because the is check above has already passed.
                        ViewContainer container = (ViewContainer)View.Container;

                        if (container.DesignMode) return false;
                        else
                        {
                            if (container.Control.Focused)
                                return true;
                            else
                            {
                                return false;
                            }
                        }
                    }
                    else
                        return View.Enabled;
                }
            }

            public virtual string[] ActiveHolidayStyles
            {
                get
                {
                    return _activeHolidayStyles;
                }

                set
                {
                    // Arrays compare by reference, so assigning a new array with the same names
                    // still counts as a change, while editing the current array in place does not
                    // reach this setter.
                    if (_activeHolidayStyles != value)
                    {
                        _activeHolidayStyles = value;

                        // Runs before the repaint, so the repaint reflects the filtered selection.
                        FiltrateSelectDate();

                        if (IsAttached) View.Refresh(View.ClientRectangle
                            , false, true, true);
                    }
                }
            }

            public virtual AllowSelection AllowSelection
            {
                get
                {
                    return _allowSelection;
                }

                set
                {
                    // Enum.IsDefined rejects values cast from integers that match no named member.
                    if (!Enum.IsDefined(typeof(AllowSelection), value))
                        throw new ArgumentException();

                    // Unlike most display settings, this one does not repaint here; it only calls
                    // FiltrateSelectDate.
                    if (_allowSelection != value)
                    {
                        _allowSelection = value;

                        FiltrateSelectDate();
                    }
                }
            }

            public virtual CalendarYear CalendarYear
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

                    if (_calendarYear != value)
                    {
                        _calendarYear = value;

                        if (IsAttached)
                        {
                            View.Refresh(View.ClientRectangle, false, true, true);
                        }
                    }
                }
            }

            public virtual Style DayStyle
            {
                get
                {
                    return _dayStyle;
                }
                set
                {
                    // The condition is true unless both values are null or == reports them equal,
                    // so assigning the current style again does nothing.
                    if (!(value == null && _dayStyle == null)
                        && !(value != null && _dayStyle != null
                        && _dayStyle == value))
                    {
                        // The handler is moved before the reference changes, so events from the
                        // old style no longer reach this instance.
                        if (_dayStyle != null)
                            _dayStyle.PropertyChanged
                                -= new PropertyChangedEventHandler(DayStylePropertyChanged);

                        _dayStyle = value;

                        if (_dayStyle != null)
                            _dayStyle.PropertyChanged
                                += new PropertyChangedEventHandler(DayStylePropertyChanged);

                        // A day style change goes through RefreshLayout rather than a plain
                        // repaint.
                        RefreshLayout();
                    }
                }
            }

            public virtual EmptyRows EmptyRows
            {
                get
                {
                    return _emptyRows;
                }
                set
                {
                    // Undefined enum values are rejected before the comparison, so an invalid
                    // value never reaches the field.
                    if (!Enum.IsDefined(typeof(EmptyRows), value)) throw new ArgumentException();

                    if (_emptyRows != value)
                    {
                        _emptyRows = value;

                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }

            internal DayOfWeek InternalFirstDayOfWeek
            {
                get
                {
                    // NotSet falls back to the current culture's first day of the week.
                    return FirstDayOfWeek == DayOfWeek.NotSet
                        ? (DayOfWeek)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek
                        : FirstDayOfWeek;
                }
            }

            public virtual DayOfWeek FirstDayOfWeek
            {
                get
                {
                    return _firstDayOfWeek;
                }
                set
                {
                    // The validity check includes NotSet, since NotSet is a named member of this
                    // DayOfWeek type.
                    if (!Enum.IsDefined(typeof(DayOfWeek), value)) throw new ArgumentException();

                    if (_firstDayOfWeek != value)
                    {
                        _firstDayOfWeek = value;

                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }

            public virtual Months FirstFiscalMonth
            {
                get
                {
                    return _firstFiscalMonth;
                }
                set
                {
                    // Default is a named member and passes the check, like any month value.
                    if (!Enum.IsDefined(typeof(Months), value)) throw new ArgumentException();

                    if (_firstFiscalMonth != value)
                    {
                        _firstFiscalMonth = value;

                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }

            public virtual DateTime FocusDate
            {
                get
                {
                    return _focusDate;
                }

                set
                {
                    // The value is clamped before any comparison; a date after MaxDate becomes
                    // MaxDate and a date before MinDate becomes MinDate, so out-of-range input
                    // never throws.
                    if (value > MaxDate) value = MaxDate;
                    if (value < MinDate) value = MinDate;

                    // Comparing after clamping makes a clamped value equal to the current focus a
                    // no-op with no event.
                    if (value != FocusDate)
                    {
                        // Kept so the old focus cell can be repainted after the field changes.
                        DateTime oldValue = FocusDate;

                        // A focus date in another month moves the displayed month to it, repaints
                        // the whole view and reports a scroll before the focus cell is redrawn.
                        if (value.Year != Year || value.Month != Month)
                        {
                            Year = value.Year;
                            Month = value.Month;

                            if (IsAttached)
                            {
                                View.Refresh(View.ClientRectangle, false, true, true);
                                ((MonthView)View).OnScrolled(EventArgs.Empty);
                            }
                        }

                        // Assigned after the month switch, so GetDayUnitRectangle for the new
                        // focus is computed against the new month.
                        _focusDate = value;

                        if (IsAttached)
                        {
                            // Only the old and new focus cells are repainted here, not the whole
                            // client area.
                            View.Refresh(GetDayUnitRectangle(oldValue), false, true, true);
                            View.Refresh(GetDayUnitRectangle(FocusDate), false, true, true);
                        }

                        // Called whether or not the view is attached.
                        OnFocusDateChanged(EventArgs.Empty);
                    }
                }
            }

            public virtual FocusRectangle FocusRectangle
            {
                get
                {
                    return _focusRectangle;
                }
                set
                {
                    // Rejects undefined values before comparing, as the other enum settings do.
                    if (!Enum.IsDefined(typeof(FocusRectangle), value))
                        throw new ArgumentException();

                    if (_focusRectangle != value)
                    {
                        _focusRectangle = value;

                        if (IsAttached)
                            View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }

            public override Font Font
            {
                get
                {
                    return base.Font;
                }

                // There is no equality check, so every assignment, including the same font, calls
                // RefreshLayout.
                set
                {
                    base.Font = value;

                    RefreshLayout();
                }
            }

            public virtual string HeaderFormat
            {
                get
                {
                    return _headerFormat;
                }
                set
                {
                    // String inequality compares contents, so assigning an equal format string
                    // again does not repaint.
                    if (_headerFormat != value)
                    {
                        _headerFormat = value;

                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }
            public virtual int HeaderHeight
            {
                get
                {
                    return _headerHeight;
                }
                set
                {
                    // Negative heights throw; zero is accepted.
                    if (value < 0) throw new ArgumentException();

                    if (_headerHeight != value)
                    {
                        _headerHeight = value;

                        RefreshLayout();
                    }
                }
            }
            public virtual int ButtonWidth
            {
                get
                {
                    return _buttonWidth;
                }
                set
                {
                    // Same rule as HeaderHeight: negative widths throw, zero is accepted, and a
                    // change calls RefreshLayout.
                    if (value < 0) throw new ArgumentException();

                    if (_buttonWidth != value)
                    {
                        _buttonWidth = value;

                        RefreshLayout();
                    }
                }
            }

            public virtual Style HeaderStyle
            {
                get
                {
                    return _headerStyle;
                }
                set
                {
                    // Same swap pattern as DayStyle: no work when the value is unchanged, and the
                    // handler moves from the old style to the new one.
                    if (!(value == null && _headerStyle == null)
                        && !(value != null && _headerStyle != null
                        && _headerStyle == value))
                    {
                        if (_headerStyle != null)
                            _headerStyle.PropertyChanged
                                -= new PropertyChangedEventHandler(HeaderStylePropertyChanged);

                        _headerStyle = value;

                        if (_headerStyle != null)
                            _headerStyle.PropertyChanged
                                += new PropertyChangedEventHandler(HeaderStylePropertyChanged);

                        RefreshLayout();
                    }
                }
            }

            public virtual HolidayStyleCollection HolidayStyles
            {
                get
                {
                    return _holidayStyles;
                }
                // There is no equality check; the handlers are removed before being added, so
                // assigning the same collection again does not subscribe twice, and the view
                // repaints on every assignment.
                set
                {
                    if (_holidayStyles != null)
                    {
                        _holidayStyles.CollectionChanged
                            -= new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                        _holidayStyles.HolidayStylePropertyChanged
                            -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                        _holidayStyles.HolidayStyleSubStylePropertyChanged
                            -= new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                        _holidayStyles.HolidayStyleHolidaysCollectionChanged
                            -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                    }

                    // Null is accepted; the null checks around the subscriptions and in Dispose
                    // cover that case.
                    _holidayStyles = value;

                    if (_holidayStyles != null)
                    {
                        _holidayStyles.CollectionChanged
                            += new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                        _holidayStyles.HolidayStylePropertyChanged
                            += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                        _holidayStyles.HolidayStyleSubStylePropertyChanged
                            += new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                        _holidayStyles.HolidayStyleHolidaysCollectionChanged
                            += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                    }

                    if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                }
            }

            public virtual Grid Lines
            {
                get
                {
                    return _lines;
                }
                // Like HolidayStyles, this unsubscribes first and accepts null, and every
                // assignment calls RefreshLayout.
                set
                {
                    if (_lines != null) _lines.PropertyChanged
                        -= new PropertyChangedEventHandler(LinesPropertyChanged);

                    _lines = value;

                    if (_lines != null) _lines.PropertyChanged
                        += new PropertyChangedEventHandler(LinesPropertyChanged);

                    RefreshLayout();
                }
            }

            /// <summary>
            /// Plain store with no change handler and no refresh.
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

            public virtual DateTime MaxDate
            {
                get
                {
                    return _maxDate;
                }
                set
                {
                    // A maximum earlier than MinDate throws, which keeps the range ordered.
                    if (value < MinDate) throw new ArgumentException();

                    if (value != _maxDate)
                    {
                        _maxDate = value;

                        // && binds tighter than ||, so this is true when the displayed year is
                        // after MaxDate's year, or the same year with a later month; the view then
                        // jumps to MaxDate's month and reports a scroll.
                        if (Year > MaxDate.Year || Year == MaxDate.Year && Month > MaxDate.Month)
                        {
                            Year = MaxDate.Year;
                            Month = MaxDate.Month;

                            if (IsAttached)
                            {
                                View.Refresh(View.ClientRectangle, false, true, true);
                                ((MonthView)View).OnScrolled(EventArgs.Empty);
                            }
                        }

                        // Assigning through the FocusDate property reuses its clamping, cell
                        // repaint and FocusDateChanged handling.
                        if (FocusDate > MaxDate) FocusDate = MaxDate;

                        // Runs last, after the displayed month and focus have been brought inside
                        // the new range.
                        FiltrateSelectDate();
                    }
                }
            }

            public virtual DateTime MinDate
            {
                get
                {
                    return _minDate;
                }

                set
                {
                    // A minimum later than MaxDate throws, mirroring the MaxDate setter.
                    if (value > MaxDate) throw new ArgumentException();

                    if (value != _minDate)
                    {
                        _minDate = value;

                        // Mirror of the MaxDate check: a displayed month earlier than MinDate's
                        // month moves the view to MinDate's month and reports a scroll.
                        if (Year < MinDate.Year || Year == MinDate.Year && Month < MinDate.Month)
                        {
                            Year = MinDate.Year;
                            Month = MinDate.Month;

                            if (IsAttached)
                            {
                                View.Refresh(View.ClientRectangle, false, true, true);
                                ((MonthView)View).OnScrolled(EventArgs.Empty);
                            }
                        }

                        // Goes through the FocusDate setter, so the focus cells are repainted and
                        // the change event fires.
                        if (FocusDate < MinDate) FocusDate = MinDate;

                        FiltrateSelectDate();
                    }
                }
            }

            public virtual Margins MonthMargins
            {
                get
                {
                    return _monthMargins;
                }
                set
                {
                    // Uses Equals rather than reference comparison, so an equal margins value does
                    // not refresh the layout.
                    if (!_monthMargins.Equals(value))
                    {
                        _monthMargins = value;
                        RefreshLayout();
                    }
                }
            }

            public virtual string OverrideTipText
            {
                get
                {
                    return _overrideTipText;
                }
                set
                {
                    // Stored only; no repaint or event follows.
                    if (_overrideTipText != value) _overrideTipText = value;
                }
            }

            internal int InternalScrollRate
            {
                get
                {
                    // Without an owner the rate is ScrollRate, with zero mapped to 1, so a scroll
                    // always moves at least one month.
                    if (Owner == null) return ScrollRate == 0 ? 1 : ScrollRate;

                    // With an owner, twelve months and a nonzero FirstMonthInView force a step of
                    // 12; otherwise a zero ScrollRate steps by the owner's month count, so with
                    // three months and ScrollRate 0 the step is 3, and any other rate is used as
                    // set.
                    return Owner.Count == 12 && Owner.FirstMonthInView != 0 ? 12 :
                        ScrollRate == 0 ? Owner.Count : ScrollRate;
                }
            }

            public virtual int ScrollRate
            {
                get
                {
                    return _scrollRate;
                }
                set
                {
                    // Negative rates throw; zero is kept and resolved by InternalScrollRate.
                    if (value < 0) throw new ArgumentException();

                    _scrollRate = value;
                }
            }

            public virtual DateTimeEx SelectedDate
            {
                get
                {
                    return _selectedDate;
                }

                set
                {
                    // Null is allowed and clears the date; a non-null date outside MinDate to
                    // MaxDate throws instead of being clamped, unlike FocusDate.
                    if (value != null && (value.BaseDate > MaxDate || value.BaseDate < MinDate))
                        throw new ArgumentException();

                    if (value != _selectedDate)
                    {
                        if (value != null)
                        {
                            HolidayStyle style = null;
                            object holiday = null;

                            // The style and holiday outputs are required by the call but are not
                            // used here; only the day type decides.
                            DayType dayType = GetTypeOfDay(value.BaseDate, ref style, out holiday);

                            // In Holiday mode a Normal or ForcedWorkday date throws.
                            if (AllowSelection == AllowSelection.Holiday
                                && (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                                throw new ArgumentException();
                            // In Workday mode any of the four holiday kinds throws; day types not
                            // listed in either check are accepted in both modes.
                            if (AllowSelection == AllowSelection.Workday
                                && (dayType == DayType.ForcedHoliday
                                || dayType == DayType.Holiday || dayType == DayType.DayOfWeekHoliday
                                || dayType == DayType.OverriddenHoliday))
                                throw new ArgumentException();
                        }

                        // Captured before assignment so OnOneSelectionModeDateChanged receives the
                        // previous value.
                        DateTimeEx oldValue = SelectedDate;

                        _selectedDate = value;

                        OnOneSelectionModeDateChanged(oldValue);
                    }
                }
            }

            public virtual SelectionMode SelectionMode
            {
                get
                {
                    return _selectionMode;
                }

                set
                {
                    if (!Enum.IsDefined(typeof(SelectionMode), value)) throw new ArgumentException();

                    if (value != _selectionMode)
                    {
                        _selectionMode = value;

                        // SelectedDate and Selections agree when Selections holds exactly one date
                        // equal to SelectedDate, or when SelectedDate is null and Selections is
                        // null or empty; only when they disagree does a mode change raise the
                        // selected-date change and repaint.
                        if (!(SelectedDate != null && Selections != null
                            && Selections.Count == 1 && SelectedDate.BaseDate == Selections[0])
                            && !(SelectedDate == null && (Selections == null || Selections.Count == 0)))
                        {
                            // For example, a set SelectedDate with an empty Selections collection
                            // disagrees, so this runs.
                            OnSelectedDateChanged(EventArgs.Empty);

                            if (IsAttached)
                                View.Refresh(View.ClientRectangle, false, true, true);
                        }
                    }
                }
            }

            public virtual SelectionCollection Selections
            {
                get
                {
                    return _selections;
                }

                set
                {
                    // The outgoing collection is detached and its MaxCount set to -1 before the
                    // new one is taken.
                    if (_selections != null)
                    {
                        _selections.SelectionAdding
                            -= new SelectionAddingEventHandler(SelectionsSelectionAdding);
                        _selections.CollectionChanged
                            -= new CollectionChangeEventHandler(SelectionsCollectionChanged);

                        _selections.MaxCount = -1;
                    }

                    if (value != null)
                    {
                        // The dates are copied out and the collection cleared, so they can be
                        // added back after the handlers and the cap are attached.
                        DateTime[] slctns = new DateTime[value.Count];

                        for (int ctr = 0; ctr < value.Count; ctr++)
                            slctns[ctr] = value[ctr];

                        value.Clear();

                        _selections = value;
                        _selections.MaxCount = this.MaxSelectionCount;

                        _selections.SelectionAdding
                            += new SelectionAddingEventHandler(SelectionsSelectionAdding);
                        _selections.CollectionChanged
                            += new CollectionChangeEventHandler(SelectionsCollectionChanged);

                        // Re-adding after subscribing sends every existing date through
                        // SelectionsSelectionAdding and the MaxSelectionCount cap, like any new
                        // selection.
                        _selections.AddRange(slctns);
                    }
                    else _selections = null;

                    // Repaints after every assignment, including null and the same collection.
                    if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                }
            }

            public virtual SubStyle SelectionStyle
            {
                get
                {
                    return _selectionStyle;
                }
                set
                {
                    // Same swap pattern as DayStyle, but a change only repaints when attached
                    // instead of calling RefreshLayout.
                    if (!(value == null && _selectionStyle == null)
                        && !(value != null && _selectionStyle != null
                        && _selectionStyle == value))
                    {
                        if (_selectionStyle != null)
                            _selectionStyle.PropertyChanged
                                -= new PropertyChangedEventHandler(SelectionStylePropertyChanged);

                        _selectionStyle = value;

                        if (_selectionStyle != null)
                            _selectionStyle.PropertyChanged
                                += new PropertyChangedEventHandler(SelectionStylePropertyChanged);

                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }

            public virtual bool ShowContextMenu
            {
                get
                {
                    return _showContextMenu;
                }

                set
                {
                    // Stored only, with no refresh.
                    _showContextMenu = value;
                }
            }

            public virtual bool ShowHeader
            {
                get
                {
                    return _showHeader;
                }
                set
                {
                    // Showing or hiding the header goes through RefreshLayout, like the other size
                    // settings such as HeaderHeight and ButtonWidth.
                    if (value != _showHeader)
                    {
                        _showHeader = value;
                        RefreshLayout();
                    }
                }
            }

            public virtual bool ShowTrailing
            {
                get
                {
                    return _showTrailing;
                }
                set
                {
                    // Trailing days change only the drawing, so a change repaints when attached.
                    if (value != _showTrailing)
                    {
                        _showTrailing = value;
                        if (IsAttached) View.Refresh(View.ClientRectangle, false, true, true);
                    }
                }
            }
            #endregion

            #region Events

            /// <summary>
            /// The FocusDate setter calls OnFocusDateChanged after a change.
            /// </summary>
            public event EventHandler FocusDateChanged = null;

            /// <summary>
            /// The SelectionMode setter calls OnSelectedDateChanged when SelectedDate and
            /// Selections disagree.
            /// </summary>
            public event EventHandler SelectedDateChanged = null;
            #endregion
        }
    }
}
