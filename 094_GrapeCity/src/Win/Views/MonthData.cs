using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Value.Date;
using GrapeCity.Win.Views.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan.CellType;
using XPThemes = GrapeCity.Win.Views.XPThemes;
using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;
using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using DayOfWeek = GrapeCity.Win.Spread.InputMan.CellType.DayOfWeek;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;

using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// Cells are numbered 0..41 row by row, and grid row 0 holds the weekday titles, so cell index
    /// i sits in column i % 7 and grid row i / 7 + 1. Every method below that converts between
    /// dates and cells uses this numbering.
    /// </summary>
    internal class MonthData : CalendarUnitData
    {
        #region Const
        /// <summary>
        /// Extra inset in pixels on every side of a week-number cell, applied by DrawWeekIndexStyle
        /// after the border, bevel and background have been drawn and before the number text is
        /// placed.
        /// </summary>
        public const int UNIT_INDEXEXTENDFONTMARGIN = 2;
        #endregion

        #region Fields
        private AllowSelection _allowSelection;
        private CalendarYear _calendarYear;
        /// <summary>
        /// With Auto, a 28-day month that starts on the first day of the week gets a full row of
        /// previous-month cells above it (preDistance 7). Any other value puts its first day in the
        /// first cell (preDistance 0).
        /// </summary>
        private EmptyRows _emptyRows = EmptyRows.Auto;
        private Months _firstFiscalMonth;
        /// <summary>
        /// NotSet is resolved to the system setting by InternalFirstDayOfWeek. Every layout
        /// calculation reads that property, never this field directly.
        /// </summary>
        private DayOfWeek _firstDayOfWeek = DayOfWeek.NotSet;
        private FocusRectangle _focusRectangle;

        /// <summary>
        /// Day that carries the keyboard focus. FocusDate and SetFocusDate clamp it into
        /// MinDate..MaxDate.
        /// </summary>
        private DateTime _focusDate = DateTime.Today;
        /// <summary>
        /// When this is zero, or the attached MonthView is AutoSize, RectanglesInView uses
        /// PreferredHeaderHeight instead of this value.
        /// </summary>
        private int _headerHeight;
        /// <summary>
        /// Custom header pattern parsed by HeaderStr. It is read only when _useHeaderFormat is
        /// true; otherwise the culture's year-month pattern is used.
        /// </summary>
        private string _headerFormat = "MMMM yyy";
        /// <summary>
        /// Names of holiday styles to consult, matched against HolidayStyles.Keys by GetTypeOfDay.
        /// An empty array makes every day Normal.
        /// </summary>
        private string[] _activeHolidayStyles = new string[] { };
        private HolidayStyleCollection _holidayStyles = new HolidayStyleCollection();
        private Grid _lines = new Grid();
        /// <summary>
        /// Last fallback grid for InternalLines, used when Lines is null and no Owner supplies one.
        /// All seven lines use LineStyle.None.
        /// </summary>
        private Grid _defaultLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark),
                                              new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark), new Line(LineStyle.None, SystemColors.ControlDark),
                                              new Line(LineStyle.None, SystemColors.ControlDark), VerticalFlags.Both);
        private DateTime _maxDate = DateTime.MaxValue;
        private DateTime _minDate = DateTime.MinValue;
        /// <summary>
        /// DPI-scaled space between the month's outer edge and its grid. PreferredSize adds it and
        /// RectanglesInView subtracts it.
        /// </summary>
        private Padding _monthMargins = DpiHelper.Scale(new Padding(8, 0, 8, 0));
        private string _overrideTipText = string.Empty;
        /// <summary>
        /// Zero means scroll by the number of months in the owning collection (see
        /// InternalScrollRate).
        /// </summary>
        private int _scrollRate = 1;
        /// <summary>
        /// Null means no day is selected. A non-null value must lie inside MinDate..MaxDate and
        /// satisfy AllowSelection, which the setter and FiltrateSelectDate enforce.
        /// </summary>
        private DateTime? _selectedDate = DateTime.Today;
        private bool _showContextMenu = true;
        private bool _showHeader = true;
        private bool _showTrailing = true;
        private bool _showWeekNumber;
        private StyleCollection _styles = new StyleCollection();
        private SubStyleCollection _subStyles = new SubStyleCollection();
        private int _tipInterval = 500;
        private WeekdaysStyle _weekdays = new WeekdaysStyle();
        private bool _useHeaderFormat;
        private Style _headerStyle = new Style(SystemColors.Control, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.ControlDark,
                                               BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
        private Style _titleStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame,
                                              BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText,
                                              AlignHorizontal.Right, AlignVertical.Middle);
        private Style _dayStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame,
                                            BorderStyle.None, null, TextEffect.Flat, SystemColors.WindowText,
                                            AlignHorizontal.Right, AlignVertical.Middle);
        /// <summary>
        /// Default selection colours. They are used until the property is replaced, and
        /// GetSelectionStyle rebuilds the same colours when the property is null.
        /// </summary>
        private SubStyle _selectionStyle = new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
        /// <summary>
        /// Default colours for previous- and next-month days and for out-of-range days of this
        /// month. GetTrailingStyle rebuilds them when the property is null.
        /// </summary>
        private SubStyle _trailingStyle = new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);

        /// <summary>
        /// Displayed year and month. They can differ from _focusDate after SetFocusDate. The layout
        /// code accepts years 0 and 10000 and reads MonthDataCollection tables for them instead of
        /// calling DateTime.
        /// </summary>
        private int _year = DateTime.Today.Year;
        private int _month = DateTime.Today.Month;
        private bool _showTodayMark = true;
        /// <summary>
        /// Color.Empty is not returned as is: the getter maps it to DefaultTodayMarkColor.
        /// </summary>
        private Color _todayMarkColor = Color.Brown;

        private bool _showZoomButton;
        /// <summary>
        /// Stored and validated by WeekIndexWidth. The week-number column width used in layout
        /// comes from PreferredWeekIndexWidth.
        /// </summary>
        private int _weekIndexWidth = 12;
        private Style _weekIndexStyle = new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame,
                                                  BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText,
                                                  AlignHorizontal.Right, AlignVertical.Middle);
        /// <summary>
        /// Standard and System both allow themed drawing when the view's theme is active (see
        /// RenderWithXPThemeStyle).
        /// </summary>
        private FlatStyle _flatStyle = FlatStyle.Standard;

        /// <summary>
        /// Half-tone pattern brush kept for the lifetime of this object and reused by DrawStyle for
        /// hatched cells. Dispose releases it.
        /// </summary>
        private PatternBrush _cachePatternBrush = new PatternBrush(PatternBrush.Percent50Pattern);

        /// <summary>
        /// Collection that holds this month, or null when the month stands alone. Its Count and
        /// this month's index in it decide which trailing days are shown and the scroll step. Its
        /// DefaultLines also take precedence over this instance's own.
        /// </summary>
        internal MonthDataCollection Owner;
        #endregion

        #region Constructors
        /// <summary>
        /// Aligns the displayed month with the focus date, then subscribes to the change events of
        /// every nested style object. Edits made inside those objects therefore trigger a relayout
        /// or repaint here. Dispose and the property setters detach exactly these handlers.
        /// </summary>
        public MonthData()
        {
            _year = _focusDate.Year;
            _month = _focusDate.Month;
            _lines.PropertyChanged += new PropertyChangedEventHandler(LinesPropertyChanged);
            _styles.CollectionChanged += new CollectionChangeEventHandler(StylesCollectionChanged);
            _subStyles.CollectionChanged += new CollectionChangeEventHandler(SubStylesCollectionChanged);
            _weekdays.PropertyChanged += new PropertyChangedEventHandler(WeekdaysPropertyChanged);
            _weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
            _weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
            _holidayStyles.CollectionChanged += new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
            _holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
            _holidayStyles.HolidayStyleSubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
            _holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
            _headerStyle.PropertyChanged += new PropertyChangedEventHandler(HeaderStylePropertyChanged);
            _titleStyle.PropertyChanged += new PropertyChangedEventHandler(TitleStylePropertyChanged);
            _dayStyle.PropertyChanged += new PropertyChangedEventHandler(DayStylePropertyChanged);
            _selectionStyle.PropertyChanged += new PropertyChangedEventHandler(SelectionStylePropertyChanged);
            _trailingStyle.PropertyChanged += new PropertyChangedEventHandler(TrailingStylePropertyChanged);
            _weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
        }

        /// <summary>
        /// Detaches every handler that the constructor or the setters attached, so style objects
        /// shared with other code stop calling back into this instance. It then releases the cached
        /// pattern brush before the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_lines != null)
                {
                    _lines.PropertyChanged -= new PropertyChangedEventHandler(LinesPropertyChanged);
                }
                if (_headerStyle != null)
                {
                    _headerStyle.PropertyChanged -= new PropertyChangedEventHandler(HeaderStylePropertyChanged);
                }
                if (_titleStyle != null)
                {
                    _titleStyle.PropertyChanged -= new PropertyChangedEventHandler(TitleStylePropertyChanged);
                }
                if (_dayStyle != null)
                {
                    _dayStyle.PropertyChanged -= new PropertyChangedEventHandler(DayStylePropertyChanged);
                }
                if (_weekIndexStyle != null)
                {
                    _weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
                }
                if (_selectionStyle != null)
                {
                    _selectionStyle.PropertyChanged -= new PropertyChangedEventHandler(SelectionStylePropertyChanged);
                }
                if (_trailingStyle != null)
                {
                    _trailingStyle.PropertyChanged -= new PropertyChangedEventHandler(TrailingStylePropertyChanged);
                }
                if (_styles != null)
                {
                    _styles.CollectionChanged -= new CollectionChangeEventHandler(StylesCollectionChanged);
                }
                if (_subStyles != null)
                {
                    _subStyles.CollectionChanged -= new CollectionChangeEventHandler(SubStylesCollectionChanged);
                }
                if (_weekdays != null)
                {
                    _weekdays.PropertyChanged -= new PropertyChangedEventHandler(WeekdaysPropertyChanged);
                    _weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
                    _weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
                }
                if (_holidayStyles != null)
                {
                    _holidayStyles.CollectionChanged -= new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                    _holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                    _holidayStyles.HolidayStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                    _holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                }

                _cachePatternBrush.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Focus marks are drawn only while attached. If the view's container is a WinForms
        /// control, they follow that control's Focused state; otherwise they follow View.Enabled.
        /// </summary>
        public override bool DrawFocus
        {
            get
            {
                if (!IsAttached)
                {
                    return false;
                }

                if (View.Container is not null && View.Container is System.Windows.Forms.Control)
                {
                    System.Windows.Forms.Control parent = (System.Windows.Forms.Control)View.Container;
                    if (parent.Focused)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    return View.Enabled ? true : false;
                }
            }
        }

        /// <summary>
        /// The comparison is by reference, so editing items of the current array in place neither
        /// revalidates nor repaints. A new array can change day types, which is why the selection
        /// is filtered before the repaint.
        /// </summary>
        public override string[] ActiveHolidayStyles
        {
            get
            {
                return _activeHolidayStyles;
            }
            set
            {
                if (_activeHolidayStyles != value)
                {
                    _activeHolidayStyles = value;
                    FiltrateSelectDate();
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Only defined enum values are accepted. A stricter rule can make the current SelectedDate
        /// unselectable, and FiltrateSelectDate then clears it, raising SelectedDateChanged.
        /// </summary>
        public override AllowSelection AllowSelection
        {
            get
            {
                return _allowSelection;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AllowSelection), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));
                }

                if (_allowSelection != value)
                {
                    _allowSelection = value;
                    FiltrateSelectDate();
                }
            }
        }

        /// <summary>
        /// Fiscal mode makes GetHeaderStr shift the header year for months before FirstFiscalMonth.
        /// The setter repaints without a relayout.
        /// </summary>
        public override CalendarYear CalendarYear
        {
            get
            {
                return _calendarYear;
            }
            set
            {
                if (!Enum.IsDefined(typeof(CalendarYear), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));
                }

                if (_calendarYear != value)
                {
                    _calendarYear = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Assigning the current instance is a no-op. Otherwise the PropertyChanged handler moves
        /// from the old style to the new one and the layout is recomputed, because border, bevel
        /// and font change cell sizes. Null is allowed, and GetDayStyle then builds a default.
        /// </summary>
        public virtual Style DayStyle
        {
            get
            {
                return _dayStyle;
            }
            set
            {
                if ((value == null && _dayStyle == null) || (value != null && _dayStyle != null && _dayStyle == value))
                {
                    return;
                }

                if (_dayStyle != null)
                {
                    _dayStyle.PropertyChanged -= new PropertyChangedEventHandler(DayStylePropertyChanged);
                }
                _dayStyle = value;
                if (_dayStyle != null)
                {
                    _dayStyle.PropertyChanged += new PropertyChangedEventHandler(DayStylePropertyChanged);
                }

                RefreshLayout();
            }
        }

        /// <summary>
        /// Changes where a 28-day month that starts on the first weekday is placed in the grid, so
        /// the whole view is repainted.
        /// </summary>
        public virtual EmptyRows EmptyRows
        {
            get
            {
                return _emptyRows;
            }
            set
            {
                if (!Enum.IsDefined(typeof(EmptyRows), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(EmptyRows));
                }

                if (_emptyRows != value)
                {
                    _emptyRows = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0..6 in System.DayOfWeek order (Sunday is 0), the scale the layout code compares
        /// with DateTime.DayOfWeek. NotSet falls back to CalendarHelper.SystemFirstDayOfWeek.
        /// </summary>
        internal int InternalFirstDayOfWeek
        {
            get
            {
                if (this.FirstDayOfWeek != DayOfWeek.NotSet)
                {
                    return (int)this.FirstDayOfWeek;
                }
                else
                {
                    return CalendarHelper.SystemFirstDayOfWeek;
                }
            }
        }

        /// <summary>
        /// Only defined enum values are accepted. Changing the value shifts every column, so the
        /// whole view is repainted.
        /// </summary>
        public virtual DayOfWeek FirstDayOfWeek
        {
            get
            {
                return _firstDayOfWeek;
            }
            set
            {
                if (!Enum.IsDefined(typeof(DayOfWeek), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(DayOfWeek));
                }

                if (_firstDayOfWeek != value)
                {
                    _firstDayOfWeek = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Read only by GetHeaderStr when CalendarYear is Fiscal. A zero value is treated there as
        /// April.
        /// </summary>
        public override Months FirstFiscalMonth
        {
            get
            {
                return _firstFiscalMonth;
            }
            set
            {
                if (!Enum.IsDefined(typeof(Months), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));
                }

                if (_firstFiscalMonth != value)
                {
                    _firstFiscalMonth = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Values outside MinDate..MaxDate are clamped rather than rejected.
        /// </summary>
        public virtual DateTime FocusDate
        {
            get
            {
                return _focusDate;
            }
            set
            {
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
                    DateTime originalFocusDate = FocusDate;

                    // Moving into another month scrolls the view: Year and Month change first, the
                    // view repaints and raises OnScrolled. The two GetDayUnitRectangle calls below
                    // then work against the new month, so the old focus cell may fall outside the
                    // grid and yield Rectangle.Empty.
                    if (value.Year != Year || value.Month != Month)
                    {
                        Year = value.Year;
                        Month = value.Month;
                        if (IsAttached)
                        {
                            View.Refresh(View.ClientRectangle, false);
                            ((MonthView)View).OnScrolled(EventArgs.Empty);
                        }
                    }
                    // Within the same month only the two affected cells are invalidated, not the
                    // whole client area.
                    _focusDate = value;
                    if (IsAttached)
                    {
                        View.Refresh(GetDayUnitRectangle(originalFocusDate), false);
                        View.Refresh(GetDayUnitRectangle(FocusDate), false);
                    }
                    // FocusDateChanged is raised only when the clamped value actually differs from
                    // the previous one.
                    OnFocusDateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Only defined enum values are accepted. The value selects one of the focus-drawing
        /// branches in DrawDay, so the whole view is repainted.
        /// </summary>
        public override FocusRectangle FocusRectangle
        {
            get
            {
                return _focusRectangle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(FocusRectangle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));
                }

                if (_focusRectangle != value)
                {
                    _focusRectangle = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// The base font is the fallback for every style that has no font of its own, so changing
        /// it requires a new layout.
        /// </summary>
        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                RefreshLayout();
            }
        }

        /// <summary>
        /// Has no visible effect unless UseHeaderFormat is true, but the view is repainted either
        /// way.
        /// </summary>
        public virtual string HeaderFormat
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
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Negative values throw. Zero means the header takes its preferred height (see
        /// RectanglesInView).
        /// </summary>
        public override int HeaderHeight
        {
            get
            {
                return _headerHeight;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("HeaderHeight",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "HeaderHeight", value.ToString(), 0));
                }

                if (_headerHeight != value)
                {
                    _headerHeight = value;
                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Same swap pattern as DayStyle. A null style makes GetHeaderStyle build a default header
        /// style.
        /// </summary>
        public override Style HeaderStyle
        {
            get
            {
                return _headerStyle;
            }
            set
            {
                if ((value == null && _headerStyle == null) || (value != null && _headerStyle != null && _headerStyle == value))
                {
                    return;
                }

                if (_headerStyle != null)
                {
                    _headerStyle.PropertyChanged -= new PropertyChangedEventHandler(HeaderStylePropertyChanged);
                }
                _headerStyle = value;
                if (_headerStyle != null)
                {
                    _headerStyle.PropertyChanged += new PropertyChangedEventHandler(HeaderStylePropertyChanged);
                }

                RefreshLayout();
            }
        }

        /// <summary>
        /// There is no equality check. The four handlers are always moved to the new collection,
        /// and the view repaints even when the same collection is assigned again.
        /// </summary>
        public override HolidayStyleCollection HolidayStyles
        {
            get
            {
                return _holidayStyles;
            }
            set
            {
                if (_holidayStyles != null)
                {
                    _holidayStyles.CollectionChanged -= new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                    _holidayStyles.HolidayStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                    _holidayStyles.HolidayStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                    _holidayStyles.HolidayStyleHolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                }
                _holidayStyles = value;
                if (_holidayStyles != null)
                {
                    _holidayStyles.CollectionChanged += new CollectionChangeEventHandler(HolidayStylesCollectionChanged);
                    _holidayStyles.HolidayStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStylePropertyChanged);
                    _holidayStyles.HolidayStyleSubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStylesHolidayStyleSubStylePropertyChanged);
                    _holidayStyles.HolidayStyleHolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStylesHolidayStyleHolidaysCollectionChanged);
                }

                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// Null is allowed. InternalLines then falls back to the Owner's DefaultLines or to this
        /// instance's DefaultLines.
        /// </summary>
        public override Grid Lines
        {
            get
            {
                return _lines;
            }
            set
            {
                if (_lines != null)
                {
                    _lines.PropertyChanged -= new PropertyChangedEventHandler(LinesPropertyChanged);
                }
                _lines = value;
                if (_lines != null)
                {
                    _lines.PropertyChanged += new PropertyChangedEventHandler(LinesPropertyChanged);
                }

                RefreshLayout();
            }
        }

        /// <summary>
        /// No handler is attached to this grid, so replacing or editing it does not by itself
        /// trigger a relayout.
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
        /// Values below MinDate throw. A new maximum then pulls the displayed month, the focus date
        /// and the selection back inside the range, in that order. For example, lowering MaxDate to
        /// a date in month M while month M+2 is shown moves the view to month M, clamps the focus
        /// to MaxDate, and clears a selection after it.
        /// </summary>
        public override DateTime MaxDate
        {
            get
            {
                return _maxDate;
            }
            set
            {
                if (value < MinDate)
                {
                    throw new ArgumentOutOfRangeException("MaxDate",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "MaxDate", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MinDate)));
                }
                if (value != _maxDate)
                {
                    _maxDate = value;
                    // Only year and month are compared because the displayed month has no day. A
                    // view in the same month as MaxDate stays where it is.
                    if (Year > MaxDate.Year || (Year == MaxDate.Year && Month > MaxDate.Month))
                    {
                        Year = MaxDate.Year;
                        Month = MaxDate.Month;
                        if (IsAttached)
                        {
                            View.Refresh(View.ClientRectangle, false);
                            ((MonthView)View).OnScrolled(EventArgs.Empty);
                        }
                    }
                    if (FocusDate > MaxDate)
                    {
                        // This goes through the FocusDate setter, which also repaints the affected
                        // cells and raises FocusDateChanged.
                        FocusDate = MaxDate;
                    }

                    // A selection beyond the new maximum is cleared, not moved.
                    FiltrateSelectDate();
                }
            }
        }

        /// <summary>
        /// Mirror of MaxDate: values above MaxDate throw. The displayed month, the focus date and
        /// the selection are then pulled up to the new minimum.
        /// </summary>
        public override DateTime MinDate
        {
            get
            {
                return _minDate;
            }
            set
            {
                if (value > MaxDate)
                {
                    throw new ArgumentOutOfRangeException("MinDate",
                        SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument",
                        "MinDate", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(MaxDate)));
                }
                if (value != _minDate)
                {
                    _minDate = value;
                    if (Year < MinDate.Year || (Year == MinDate.Year && Month < MinDate.Month))
                    {
                        Year = MinDate.Year;
                        Month = MinDate.Month;
                        if (IsAttached)
                        {
                            View.Refresh(View.ClientRectangle, false);
                            ((MonthView)View).OnScrolled(EventArgs.Empty);
                        }
                    }
                    if (FocusDate < MinDate)
                    {
                        FocusDate = MinDate;
                    }

                    FiltrateSelectDate();
                }
            }
        }

        /// <summary>
        /// Padding is a struct, so Equals compares the four margins by value. Any change alters
        /// PreferredSize and the grid rectangle.
        /// </summary>
        public virtual Padding MonthMargins
        {
            get
            {
                return _monthMargins;
            }
            set
            {
                if (!_monthMargins.Equals(value))
                {
                    _monthMargins = value;

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Stored without validation or repaint.
        /// </summary>
        public virtual string OverrideTipText
        {
            get
            {
                return _overrideTipText;
            }
            set
            {
                if (_overrideTipText != value)
                {
                    _overrideTipText = value;
                }
            }
        }

        /// <summary>
        /// Effective scroll step in months. A standalone month scrolls by ScrollRate, with 0
        /// treated as 1. An owner holding 12 months with a FirstMonthInView other than 0 always
        /// scrolls 12. Otherwise 0 means the owner's Count: three months with ScrollRate 0 scroll
        /// by 3.
        /// </summary>
        internal int InternalScrollRate
        {
            get
            {
                if (Owner == null)
                {
                    return ScrollRate == 0 ? 1 : ScrollRate;
                }
                else if (Owner.Count == 12 && Owner.FirstMonthInView != 0)
                {
                    return 12;
                }
                else
                {
                    return ScrollRate == 0 ? Owner.Count : ScrollRate;
                }
            }
        }

        /// <summary>
        /// Negative values throw. Zero is valid and is interpreted by InternalScrollRate. The value
        /// is stored without a repaint.
        /// </summary>
        public override int ScrollRate
        {
            get
            {
                return _scrollRate;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("ScorllRate",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "ScorllRate", value.ToString(), 0));
                }
                _scrollRate = value;
            }
        }

        /// <summary>
        /// Setting null clears the selection. A non-null date outside MinDate..MaxDate throws
        /// ArgumentOutOfRangeException before any other check.
        /// </summary>
        public virtual DateTime? SelectedDate
        {
            get
            {
                return _selectedDate;
            }
            set
            {
                if (value.HasValue)
                {
                    if ((value.Value) > MaxDate || value.Value < MinDate)
                    {
                        throw new ArgumentOutOfRangeException("SelectedDate",
                            SR.GetString("ArgumentOutOfRangeException.InvalidBoundArgument",
                            "SelectedDate", CalendarHelper.GetDateTimeString(value.Value), CalendarHelper.GetDateTimeString(MinDate), CalendarHelper.GetDateTimeString(MaxDate)));
                    }
                }
                if (value != _selectedDate)
                {
                    if (value.HasValue)
                    {
                        HolidayStyle holidayStyle = null;
                        object holiday = null;
                        // GetTypeOfDay classifies the date through the active holiday styles.
                        // Holiday selection rejects Normal and ForcedWorkday days, Workday
                        // selection rejects the four holiday types, and any other AllowSelection
                        // value accepts every type.
                        DayType dayType = GetTypeOfDay(value.Value, ref holidayStyle, out holiday);
                        if (
                            (AllowSelection == AllowSelection.Holiday &&
                             (dayType == DayType.Normal || dayType == DayType.ForcedWorkday)
                            ) ||
                            (AllowSelection == AllowSelection.Workday &&
                             (
                              dayType == DayType.ForcedHoliday ||
                              dayType == DayType.Holiday ||
                              dayType == DayType.DayOfWeekHoliday ||
                              dayType == DayType.OverriddenHoliday
                             )
                            )
                           )
                        {
                            // An unselectable date throws instead of being ignored, so callers
                            // must filter dates first (see FilterDateByAllowSelectionSetting).
                            throw new ArgumentException("value is invalid based on current setting.");
                        }
                    }

                    // The previous value is kept so that OnOneSelectionModeDateChanged can repaint
                    // both the old and the new selected cell.
                    DateTime? originalSelectDateEx = SelectedDate;

                    _selectedDate = value;
                    OnOneSelectionModeDateChanged(originalSelectDateEx);
                }
            }
        }

        /// <summary>
        /// Selection colours do not affect sizes, so only a repaint is needed. A null value makes
        /// GetSelectionStyle supply default highlight colours.
        /// </summary>
        public override SubStyle SelectionStyle
        {
            get
            {
                return _selectionStyle;
            }
            set
            {
                if ((value == null && _selectionStyle == null) || (value != null && _selectionStyle != null && _selectionStyle == value))
                {
                    return;
                }

                if (_selectionStyle != null)
                {
                    _selectionStyle.PropertyChanged -= new PropertyChangedEventHandler(SelectionStylePropertyChanged);
                }
                _selectionStyle = value;
                if (_selectionStyle != null)
                {
                    _selectionStyle.PropertyChanged += new PropertyChangedEventHandler(SelectionStylePropertyChanged);
                }

                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false);
                }
            }
        }

        public override bool ShowContextMenu
        {
            get
            {
                return _showContextMenu;
            }
            set
            {
                _showContextMenu = value;
            }
        }

        /// <summary>
        /// Hiding or showing the header changes PreferredHeaderHeight, which PreferredSize and
        /// RectanglesInView depend on.
        /// </summary>
        public override bool ShowHeader
        {
            get
            {
                return _showHeader;
            }
            set
            {
                if (value != _showHeader)
                {
                    _showHeader = value;

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Changes which previous- and next-month cells carry text, so the whole view is repainted.
        /// </summary>
        public virtual bool ShowTrailing
        {
            get
            {
                return _showTrailing;
            }
            set
            {
                if (value != _showTrailing)
                {
                    _showTrailing = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Before the collection is replaced, HeaderStyle, TitleStyle and DayStyle are reset to
        /// null if they belong to the old collection, which makes them fall back to defaults. The
        /// CollectionChanged handler then moves to the new collection.
        /// </summary>
        public override StyleCollection Styles
        {
            get
            {
                return _styles;
            }
            set
            {
                if (_styles != null)
                {
                    if (_styles.IndexOf(HeaderStyle) != -1)
                    {
                        HeaderStyle = null;
                    }
                    if (_styles.IndexOf(TitleStyle) != -1)
                    {
                        TitleStyle = null;
                    }
                    if (_styles.IndexOf(DayStyle) != -1)
                    {
                        DayStyle = null;
                    }
                    _styles.CollectionChanged -= new CollectionChangeEventHandler(StylesCollectionChanged);
                }
                _styles = value;
                if (_styles != null)
                {
                    _styles.CollectionChanged += new CollectionChangeEventHandler(StylesCollectionChanged);
                }
            }
        }

        /// <summary>
        /// Before the collection is replaced, every reference into the old collection is cleared:
        /// SelectionStyle, TrailingStyle, the day-of-week substyles and the holiday substyles.
        /// </summary>
        public override SubStyleCollection SubStyles
        {
            get
            {
                return _subStyles;
            }
            set
            {
                if (_subStyles != null)
                {
                    if (_subStyles.IndexOf(SelectionStyle) != -1)
                    {
                        SelectionStyle = null;
                    }
                    if (_subStyles.IndexOf(TrailingStyle) != -1)
                    {
                        TrailingStyle = null;
                    }

                    // Entries that come from Weekdays are the live objects, so clearing their
                    // SubStyle changes Weekdays itself. Generated default entries already have a
                    // null SubStyle.
                    DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
                    for (int i = 0; i < dayOfWeekStyles.Length; ++i)
                    {
                        if (_subStyles.IndexOf(dayOfWeekStyles[i].SubStyle) != -1)
                        {
                            dayOfWeekStyles[i].SubStyle = null;
                        }
                    }

                    if (HolidayStyles != null)
                    {
                        for (int i = 0; i < HolidayStyles.Count; ++i)
                        {
                            if (_subStyles.IndexOf(HolidayStyles[i].SubStyle) != -1)
                            {
                                HolidayStyles[i].SubStyle = null;
                            }
                        }
                    }

                    _subStyles.CollectionChanged -= new CollectionChangeEventHandler(SubStylesCollectionChanged);
                }
                _subStyles = value;
                if (_subStyles != null)
                {
                    _subStyles.CollectionChanged += new CollectionChangeEventHandler(SubStylesCollectionChanged);
                }
            }
        }

        /// <summary>
        /// Negative values throw. The value is stored without a repaint.
        /// </summary>
        public override int TipInterval
        {
            get
            {
                return _tipInterval;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("TipInterval",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "TipInterval", value.ToString(), 0));
                }
                _tipInterval = value;
            }
        }

        /// <summary>
        /// Same swap pattern as DayStyle. The title style sizes the weekday-name row, so the layout
        /// is recomputed.
        /// </summary>
        public virtual Style TitleStyle
        {
            get
            {
                return _titleStyle;
            }
            set
            {
                if ((value == null && _titleStyle == null) || (value != null && _titleStyle != null && _titleStyle == value))
                {
                    return;
                }

                if (_titleStyle != null)
                {
                    _titleStyle.PropertyChanged -= new PropertyChangedEventHandler(TitleStylePropertyChanged);
                }
                _titleStyle = value;
                if (_titleStyle != null)
                {
                    _titleStyle.PropertyChanged += new PropertyChangedEventHandler(TitleStylePropertyChanged);
                }

                RefreshLayout();
            }
        }

        /// <summary>
        /// Trailing colours do not affect sizes, so only a repaint follows. A null value makes
        /// GetTrailingStyle supply the defaults.
        /// </summary>
        public override SubStyle TrailingStyle
        {
            get
            {
                return _trailingStyle;
            }
            set
            {
                if ((value == null && _trailingStyle == null) || (value != null && _trailingStyle != null && _trailingStyle == value))
                {
                    return;
                }

                if (_trailingStyle != null)
                {
                    _trailingStyle.PropertyChanged -= new PropertyChangedEventHandler(TrailingStylePropertyChanged);
                }
                _trailingStyle = value;
                if (_trailingStyle != null)
                {
                    _trailingStyle.PropertyChanged += new PropertyChangedEventHandler(TrailingStylePropertyChanged);
                }

                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// The Weekdays object supplies the day names and day-of-week substyles. Its three handlers
        /// move to the new object, and the layout is recomputed because title widths depend on the
        /// names.
        /// </summary>
        public virtual WeekdaysStyle Weekdays
        {
            get
            {
                return _weekdays;
            }
            set
            {
                if (value != _weekdays)
                {
                    if (_weekdays != null)
                    {
                        _weekdays.PropertyChanged -= new PropertyChangedEventHandler(WeekdaysPropertyChanged);
                        _weekdays.DayOfWeekStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
                        _weekdays.DayOfWeekStyleSubStylePropertyChanged -= new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
                    }
                    _weekdays = value;
                    if (_weekdays != null)
                    {
                        _weekdays.PropertyChanged += new PropertyChangedEventHandler(WeekdaysPropertyChanged);
                        _weekdays.DayOfWeekStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStylePropertyChanged);
                        _weekdays.DayOfWeekStyleSubStylePropertyChanged += new PropertyChangedEventHandler(WeekdaysDayOfWeekStyleSubStylePropertyChanged);
                    }

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Plain field access with no validation or repaint. FocusDate, MaxDate and MinDate change
        /// Year and Month together and then repaint and raise OnScrolled themselves.
        /// </summary>
        public int Year
        {
            get
            {
                return _year;
            }
            set
            {
                _year = value;
            }
        }

        /// <summary>
        /// Must stay in 1..12. Several methods index MonthDataCollection tables with Month - 1 or
        /// call DateTime.DaysInMonth with it.
        /// </summary>
        public int Month
        {
            get
            {
                return _month;
            }
            set
            {
                _month = value;
            }
        }

        /// <summary>
        /// Every grid cell gets the larger of the day-cell and week-number-cell sizes.
        /// InternalLines combines that with the title size and the week-number column width into
        /// the grid size. Margins and the header height are then added around it.
        /// </summary>
        public override Size PreferredSize
        {
            get
            {
                Size dayUnitSize = PreferredDayUnitSize;
                if (ShowWeekNumber)
                {
                    Size weekNumberUnitSize = PreferredWeekNumberUnitSize;
                    dayUnitSize.Width = Math.Max(dayUnitSize.Width, weekNumberUnitSize.Width);
                    dayUnitSize.Height = Math.Max(dayUnitSize.Height, weekNumberUnitSize.Height);
                }
                Size linesSize = InternalLines.PreferredSize(PreferredTitleUnitSize, dayUnitSize, PreferredWeekIndexWidth);

                return new Size(linesSize.Width + MonthMargins.Left + MonthMargins.Right,
                                linesSize.Height + MonthMargins.Top + MonthMargins.Bottom + PreferredHeaderHeight);
            }
        }

        /// <summary>
        /// Computed from the header style as it would be drawn, using the control font when the
        /// style has none. It is 0 whenever ShowHeader is false.
        /// </summary>
        public override int PreferredHeaderHeight
        {
            get
            {
                Font font32;
                Style headerStyle = GetHeaderStyle(false, out font32);
                int preferredHeaderHeight;
                if (ShowHeader)
                {
                    // Borders count on both sides: 2 pixels in total for FixedSingle, 4 for
                    // Fixed3D, and 2 for Fixed3D drawn with the XP theme. This matches the
                    // per-side insets used in RectanglesInView.
                    int borderWidth = headerStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (headerStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0);
                    bool isThemeActived = IsAttached ? View.IsThemeActived : false;
                    if (headerStyle.BorderStyle == BorderStyle.Fixed3D && RenderWithXPThemeStyle(isThemeActived))
                    {
                        borderWidth = 2;
                    }
                    // Font height plus UNIT_MARGIN above and below plus 2 more pixels. For
                    // example, a 15-pixel font with a 1-pixel bevel and a FixedSingle border gives
                    // 15 + 2*UNIT_MARGIN + 2 + 2 + 2.
                    preferredHeaderHeight = new FontHeightCache(headerStyle.Font).FontHeightInPixel +
                                            2 * CalendarUnitData.UNIT_MARGIN + 2;
                    // The absolute bevel width is taken on both sides, so a negative bevel width
                    // takes the same space as a positive one.
                    preferredHeaderHeight += 2 * (headerStyle.Bevel.Width < 0 ? -1 : 1) * headerStyle.Bevel.Width;
                    preferredHeaderHeight += borderWidth;
                }
                else
                {
                    preferredHeaderHeight = 0;
                }

                return preferredHeaderHeight;
            }
        }

        /// <summary>
        /// Themed drawing applies only to the Standard and System flat styles while the view's
        /// theme is active. Flat and Popup styles always use the plain drawing path.
        /// </summary>
        internal override bool RenderWithXPThemeStyle(bool isThemeActived)
        {
            return (FlatStyle == FlatStyle.System || FlatStyle == FlatStyle.Standard) & isThemeActived;
        }

        /// <summary>
        /// Width fits the widest weekday name measured with the title font. Height is the title
        /// font's height. Margins, bevel and border are then added on both sides, as for the other
        /// cell sizes.
        /// </summary>
        public Size PreferredTitleUnitSize
        {
            get
            {
                Font font32;
                Style titleStyle = GetTitleStyle(true, out font32);
                DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
                Size size = Size.Empty;

                // The GDI font is converted to a GDI+ font only for measuring, and the using block
                // releases it. font32 itself is disposed separately below.
                using (System.Drawing.Font gdiPlusFont = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font.ToGdiplusFont(font32))
                {
                    for (int i = 0; i < dayOfWeekStyles.Length; ++i)
                    {
                        int width = CalendarHelper.MeasureStringSingleLine(dayOfWeekStyles[i].DayName, gdiPlusFont)
                                                  .Width;
                        if (width > size.Width)
                        {
                            size.Width = width;
                        }
                    }
                }

                // When every day name measures zero width, the height stays 0, so the title row
                // shrinks to margins, bevel and border.
                size.Height = size.Width == 0 ? 0 : new FontHeightCache(titleStyle.Font).FontHeightInPixel;
                size.Width += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Height += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Width = size.Width + 2 * (titleStyle.Bevel.Width < 0 ? -1 : 1) * titleStyle.Bevel.Width;
                size.Height = size.Height + 2 * (titleStyle.Bevel.Width < 0 ? -1 : 1) * titleStyle.Bevel.Width;
                size.Width = size.Width + (titleStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (titleStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));
                size.Height = size.Height + (titleStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (titleStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));

                font32.Dispose();

                return size;
            }
        }

        /// <summary>
        /// "99" is measured as the widest two-digit day number. Margins, bevel and border are added
        /// on both axes, as in PreferredTitleUnitSize.
        /// </summary>
        public Size PreferredDayUnitSize
        {
            get
            {
                Font font32;
                Style dayStyle = GetDayStyle(true, out font32);
                Size size = CalendarHelper.MeasureStringSingleLine("99", font32);
                size.Height += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Width += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Height = size.Height + 2 * (dayStyle.Bevel.Width < 0 ? -1 : 1) * dayStyle.Bevel.Width;
                size.Width = size.Width + 2 * (dayStyle.Bevel.Width < 0 ? -1 : 1) * dayStyle.Bevel.Width;
                size.Height = size.Height + (dayStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (dayStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));
                size.Width = size.Width + (dayStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (dayStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));

                font32.Dispose();

                return size;
            }
        }

        /// <summary>
        /// Same measurement as PreferredDayUnitSize but with the week-number style and its smaller
        /// default font. PreferredSize takes the larger of the two for every cell.
        /// </summary>
        public Size PreferredWeekNumberUnitSize
        {
            get
            {
                Font font32;
                Style weekIndexStyle = GetWeekIndexStyle(true, out font32);
                Size size = CalendarHelper.MeasureStringSingleLine("99", font32);
                size.Height += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Width += 2 * CalendarUnitData.UNIT_MARGIN + 2;
                size.Height = size.Height + 2 * (weekIndexStyle.Bevel.Width < 0 ? -1 : 1) * weekIndexStyle.Bevel.Width;
                size.Width = size.Width + 2 * (weekIndexStyle.Bevel.Width < 0 ? -1 : 1) * weekIndexStyle.Bevel.Width;
                size.Height = size.Height + (weekIndexStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (weekIndexStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));
                size.Width = size.Width + (weekIndexStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (weekIndexStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0));

                font32.Dispose();

                return size;
            }
        }

        /// <summary>
        /// Width of the week-number column: "99" in the week-number font plus 4 pixels, plus bevel
        /// and border on both sides. It is 0 when week numbers are hidden, which removes the column
        /// from the layout.
        /// </summary>
        public int PreferredWeekIndexWidth
        {
            get
            {
                Font font32;
                Style weekIndexStyle = GetWeekIndexStyle(true, out font32);
                int preferredWeekIndexWidth;
                if (ShowWeekNumber)
                {
                    preferredWeekIndexWidth = CalendarHelper.MeasureStringSingleLine("99", font32).Width + 4;
                    preferredWeekIndexWidth += 2 * (weekIndexStyle.Bevel.Width < 0 ? -1 : 1) * weekIndexStyle.Bevel.Width;
                    preferredWeekIndexWidth += weekIndexStyle.BorderStyle == BorderStyle.FixedSingle ? 2 : (weekIndexStyle.BorderStyle == BorderStyle.Fixed3D ? 4 : 0);
                }
                else
                {
                    preferredWeekIndexWidth = 0;
                }

                font32.Dispose();

                return preferredWeekIndexWidth;
            }
        }

        /// <summary>
        /// Always returns seven entries in System.DayOfWeek order, Sunday first, so callers can
        /// index them with InternalFirstDayOfWeek or DateTime.DayOfWeek. A missing weekday is
        /// replaced by a new default entry that uses the culture's abbreviated day name. Such
        /// entries are rebuilt on every call, so changes made to them are not kept.
        /// </summary>
        internal DayOfWeekStyle[] InnerDayOfWeekStyles
        {
            get
            {
                DateTimeCultureInfo calendarInfo = CalendarHelper.DateTimeCultureInfo;
                if (Weekdays != null)
                {
                    return new DayOfWeekStyle[] {
                        Weekdays.Sunday == null    ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[0], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Sunday,
                        Weekdays.Monday == null    ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[1], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Monday,
                        Weekdays.Tuesday == null   ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[2], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Tuesday,
                        Weekdays.Wednesday == null ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[3], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Wednesday,
                        Weekdays.Thursday == null  ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[4], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Thursday,
                        Weekdays.Friday == null    ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[5], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Friday,
                        Weekdays.Saturday == null  ? new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[6], ReflectTitle.None, null, WeekFlags.None) : Weekdays.Saturday };
                }
                else
                {
                    return new DayOfWeekStyle[] {
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[0], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[1], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[2], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[3], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[4], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[5], ReflectTitle.None, null, WeekFlags.None),
                        new DayOfWeekStyle(calendarInfo.AbbreviatedDayNames[6], ReflectTitle.None, null, WeekFlags.None) };
                }
            }
        }

        /// <summary>
        /// Resolution order is the explicit Lines, then the Owner's DefaultLines, then this
        /// instance's DefaultLines. All drawing and hit-testing of cells goes through this
        /// property.
        /// </summary>
        protected internal override Grid InternalLines
        {
            get
            {
                if (Lines != null)
                {
                    return Lines;
                }
                else if (Owner != null)
                {
                    return Owner.DefaultLines;
                }
                else
                {
                    return DefaultLines;
                }
            }
        }

        /// <summary>
        /// The zoom buttons take space from the header text area in RectanglesInView, so the layout
        /// is recomputed.
        /// </summary>
        public virtual bool ShowZoomButton
        {
            get
            {
                return _showZoomButton;
            }
            set
            {
                if (_showZoomButton != value)
                {
                    _showZoomButton = value;

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// When true, DrawDay marks the cell for DateTime.Today with a rectangle in TodayMarkColor.
        /// </summary>
        public virtual bool ShowTodayMark
        {
            get
            {
                return _showTodayMark;
            }
            set
            {
                if (value != _showTodayMark)
                {
                    _showTodayMark = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        public virtual Color TodayMarkColor
        {
            get
            {
                if (_todayMarkColor == Color.Empty)
                {
                    return DefaultTodayMarkColor;
                }
                return _todayMarkColor;
            }
            set
            {
                if (_todayMarkColor != value)
                {
                    _todayMarkColor = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }

        internal Color DefaultTodayMarkColor
        {
            get
            {
                return Color.Brown;
            }
        }

        /// <summary>
        /// Turns the week-number column on or off. The column width comes from
        /// PreferredWeekIndexWidth, so the layout is recomputed.
        /// </summary>
        public virtual bool ShowWeekNumber
        {
            get
            {
                return _showWeekNumber;
            }
            set
            {
                if (value != _showWeekNumber)
                {
                    _showWeekNumber = value;

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Negative values throw. A change triggers RefreshLayout.
        /// </summary>
        public virtual int WeekIndexWidth
        {
            get
            {
                return _weekIndexWidth;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("WeekIndexWidth",
                        SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument",
                        "WeekIndexWidth", value.ToString(), 0));
                }
                if (_weekIndexWidth != value)
                {
                    _weekIndexWidth = value;

                    RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Same swap pattern as DayStyle. A null style makes GetWeekIndexStyle supply a default
        /// with a 60% font.
        /// </summary>
        public virtual Style WeekIndexStyle
        {
            get
            {
                return _weekIndexStyle;
            }
            set
            {
                if ((value == null && _weekIndexStyle == null) || (value != null && _weekIndexStyle != null && _weekIndexStyle == value))
                {
                    return;
                }

                if (_weekIndexStyle != null)
                {
                    _weekIndexStyle.PropertyChanged -= new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
                }
                _weekIndexStyle = value;
                if (_weekIndexStyle != null)
                {
                    _weekIndexStyle.PropertyChanged += new PropertyChangedEventHandler(WeekIndexStylePropertyChanged);
                }

                RefreshLayout();
            }
        }

        /// <summary>
        /// Unlike the other setters, it recomputes the layout only while attached. Otherwise the
        /// value is just stored.
        /// </summary>
        public override FlatStyle FlatStyle
        {
            get
            {
                return _flatStyle;
            }
            set
            {
                if (_flatStyle != value)
                {
                    _flatStyle = value;
                    if (IsAttached)
                    {
                        RefreshLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Switches GetHeaderStr between HeaderFormat and the culture's year-month pattern.
        /// </summary>
        public virtual bool UseHeaderFormat
        {
            get
            {
                return _useHeaderFormat;
            }
            set
            {
                if (_useHeaderFormat != value)
                {
                    _useHeaderFormat = value;
                    if (IsAttached)
                    {
                        View.Refresh(View.ClientRectangle, false);
                    }
                }
            }
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Returns the 1-based week of the year for a date, where weeks start on firstDayOfWeek
        /// (0..6, Sunday 0) and week 1 contains January 1. Example: January 1 on a Wednesday (3)
        /// with Sunday first gives distance2 = 3, so January 10 gives sum = 0 + 3 + 10 = 13 and
        /// week 13 / 7 + 1 = 2.
        /// </summary>
        public static int GetWeekIndex(int year, int month, int day, int firstDayOfWeek, bool first)
        {
            // Years 0 and 10000 are accepted because the calendar can show them. The day is
            // checked only against 1..31, not against the month's actual length.
            if (year < 0 || year > 10000 || month < 1 || month > 12 || day < 1 || day > 31)
            {
                throw new ArgumentException("Invalid parameter.");
            }

            int distance = 0;
            for (int i = 1; i < month; i++)
            {
                // Days in the months before the given one. Years 0 and 10000 lie outside
                // DateTime's range, so their month lengths come from
                // MonthDataCollection.OutsideYearMonthsCount.
                distance += (year == 0 || year == 10000) ? MonthDataCollection.OutsideYearMonthsCount[i - 1] :
                                                           DateTime.DaysInMonth(year, i);
            }
            // Weekday of January 1. Outside DateTime's range it comes from the first entry of
            // MonthDataCollection.OutsideYearFirstWeekday.
            int weekday = (year > 0 && year < 10000) ? (int)(new DateTime(year, 1, 1).DayOfWeek) :
                                                       MonthDataCollection.OutsideYearFirstWeekday[0];

            // Calculate distance2 and sum
            int distance2 = weekday >= firstDayOfWeek ? weekday - firstDayOfWeek : 7 - firstDayOfWeek + weekday;
            // distance2 is the number of cells before January 1 in its week. sum is therefore the
            // date's 1-based position in a sequence of whole weeks that begins on firstDayOfWeek.
            int sum = distance + distance2 + day;

            // Calculate weekNumber
            int weekNumber = sum % 7 == 0 ? sum / 7 : first ? 1 : (sum / 7 + 1);

            // A sum divisible by 7 ends a week exactly, so sum / 7 is its number. Otherwise the
            // date is in week sum / 7 + 1, unless first is true, which returns 1. DrawWeekIndex
            // passes true for December 31 to label a year-end week that runs into the next year as
            // week 1.
            return weekNumber;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Counts the blank cells before (pre) and after (post) the month in its 42-cell grid.
        /// Trailing days from the neighbouring months are displayed only where this month's
        /// position allows, and the counts shrink accordingly. Example: a 31-day month starting 3
        /// cells after the first weekday, with trailing days hidden, gives pre = 3 and post = 42 -
        /// 3 - 31 = 8.
        /// </summary>
        protected void GetUnDisplayTrailingDays(out int pre, out int post)
        {
            int firstDayOfWeek = InternalFirstDayOfWeek;
            // Years outside 1..9999 cannot be handled by DateTime, so the weekday of the month's
            // first day and the month length come from MonthDataCollection tables.
            int firstWeekday = (Year > 0 && Year < 10000) ? (int)(new DateTime(Year, Month, 1).DayOfWeek) :
                              MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
            int yearMonthsCount = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) :
                                  MonthDataCollection.OutsideYearMonthsCount[Month - 1];
            int monthDataIndex = (Owner == null ? 0 : Owner.IndexOf(this));
            int monthDataCount = (Owner == null ? 1 : Owner.Count);
            int preDistance;
            // A 28-day month that starts on the first weekday fills exactly four rows. Auto places
            // it on the second row (pre = 7, post = 7). Any other EmptyRows value places it on the
            // first row (pre = 0, post = 14).
            if (firstWeekday == firstDayOfWeek && yearMonthsCount == 28)
            {
                preDistance = EmptyRows == EmptyRows.Auto ? 7 : 0;
            }
            else
            {
                preDistance = firstWeekday >= firstDayOfWeek ? firstWeekday - firstDayOfWeek : 7 - firstDayOfWeek + firstWeekday;
            }

            pre = preDistance;
            post = 42 - pre - yearMonthsCount;

            // With several months shown, trailing days appear only at the outer edges. The first
            // month shows its leading days (pre becomes 0), the last shows its following days
            // (post becomes 0), and months in between keep both counts. A single month with
            // ShowTrailing shows every cell.
            if (ShowTrailing && monthDataCount > 1)
            {
                if (monthDataIndex == 0)
                {
                    pre = 0;
                }
                else if (monthDataIndex == monthDataCount - 1)
                {
                    post = 0;
                }
            }
            else if (ShowTrailing && monthDataCount == 1)
            {
                pre = 0;
                post = 0;
            }
        }

        /// <summary>
        /// Computes the week number of each grid row that contains a displayed day and draws it in
        /// the week-number column. Rows before start and after end get no number.
        /// </summary>
        public void DrawWeekIndex(Graphics g32, Style weekIndexStyle, Font font32)
        {
            if (!ShowWeekNumber)
            {
                return;
            }
            int pre, post;
            GetUnDisplayTrailingDays(out pre, out post);

            // Row 1 is skipped when all of its 7 cells are blank (pre >= 7). The last numbered row
            // is 6 when row 6 shows any day (post < 7), 4 when two rows are blank (post == 14),
            // and 5 otherwise. Example: pre = 3 and post = 9 give rows 1..5.
            int start = pre < 7 ? 1 : 2;
            int end = post == 14 ? 4 : post < 7 ? 6 : 5;

            // wIndex work.
            int fdw = InternalFirstDayOfWeek;
            // The week number of day 1 labels the first row that holds this month's days.
            int wIndex = GetWeekIndex(Year, Month, 1, fdw, false);                                      // get week number of first day this month.
            // If trailing days are shown (pre == 0) and Auto placed a 28-day month on row 2, row 1
            // holds the previous week, so the count starts one lower.
            if (pre == 0 && EmptyRows == EmptyRows.Auto)
            {
                int firstWeekday = (Year > 0 && Year < 10000) ? (int)(new DateTime(Year, Month, 1).DayOfWeek) :
                                    MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
                int yearMonthsCount = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) :
                                      MonthDataCollection.OutsideYearMonthsCount[Month - 1];
                if (firstWeekday == fdw && yearMonthsCount == 28)
                {
                    wIndex = wIndex - 1;
                }
            }
            // Week number of December 31, the value at which numbering wraps to the next year.
            int yearLastIndex = GetWeekIndex(Year, 12, 31, fdw, false);                                 // get week number of last day this year
            string[] iSrc = new string[7];
            for (int i = start; i <= end; ++i)
            {
                // Reaching the year's last week, the row is labelled with GetWeekIndex(..., true).
                // That is the full count if December 31 ends the week, or 1 if the week runs into
                // the next year. The next row then continues with 1 or 2 respectively. Example: a
                // last week of 53 that ends on December 31 labels 53, then 1.
                if (wIndex == yearLastIndex)
                {
                    wIndex = GetWeekIndex(Year, 12, 31, fdw, true);
                    iSrc[i] = wIndex.ToString();

                    if (wIndex > 1)
                    {
                        wIndex = 1;
                    }
                    else
                    {
                        ++wIndex;
                    }
                }
                else
                {
                    iSrc[i] = wIndex.ToString();
                    ++wIndex;
                }
            }

            // One index rectangle per grid row, row 0 included. Entries of iSrc that were never
            // filled stay null. The loop stops at the first rectangle with no area.
            for (int i = 0; i < 7; i++)
            {
                System.Drawing.Rectangle rectangle = InternalLines.GetIndexRectangle(i);
                if (rectangle.Width <= 0 || rectangle.Height <= 0)
                {
                    break;
                }
                DrawWeekIndexStyle(g32, rectangle, weekIndexStyle, iSrc[i], font32);
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Grid line changes alter cell sizes and positions, so the layout is recomputed.
        /// </summary>
        public void LinesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Header style changes can alter the header height, so the layout is recomputed.
        /// </summary>
        public void HeaderStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Title style changes can alter the title row size, so the layout is recomputed.
        /// </summary>
        public void TitleStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Day style changes can alter every cell's size, so the layout is recomputed.
        /// </summary>
        public void DayStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Week-number style changes can alter the column width and cell size, so the layout is
        /// recomputed.
        /// </summary>
        internal void WeekIndexStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshLayout();
        }

        /// <summary>
        /// Selection colours change appearance only, so the whole client area is repainted without
        /// a relayout.
        /// </summary>
        public void SelectionStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Trailing colours change appearance only, so the whole client area is repainted without a
        /// relayout.
        /// </summary>
        public void TrailingStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Only removals matter. A removed style that is still assigned as DayStyle, TitleStyle or
        /// HeaderStyle is unassigned, so drawing falls back to generated defaults. e.Element is
        /// either a single removed style or an array of them.
        /// </summary>
        public void StylesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                if (e.Element is Array removedArray)
                {
                    Style[] array = (Style[])removedArray;
                    if (Array.IndexOf(array, DayStyle) != -1)
                    {
                        DayStyle = null;
                    }
                    if (Array.IndexOf(array, TitleStyle) != -1)
                    {
                        TitleStyle = null;
                    }
                    if (Array.IndexOf(array, HeaderStyle) != -1)
                    {
                        HeaderStyle = null;
                    }
                }
                else
                {
                    if (e.Element == DayStyle)
                    {
                        DayStyle = null;
                    }
                    if (e.Element == TitleStyle)
                    {
                        TitleStyle = null;
                    }
                    if (e.Element == HeaderStyle)
                    {
                        HeaderStyle = null;
                    }
                }
            }
        }

        /// <summary>
        /// On removal, clears every reference to a removed substyle: selection, trailing, each
        /// weekday entry and each holiday style. e.Element may be one SubStyle or an array of them.
        /// </summary>
        public void SubStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                // Taken once, before the loops. For entries that come from Weekdays, setting
                // SubStyle to null changes those shared objects.
                DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
                if (e.Element is Array)
                {
                    SubStyle[] array = (SubStyle[])e.Element;
                    if (Array.IndexOf(array, SelectionStyle) != -1)
                    {
                        SelectionStyle = null;
                    }
                    if (Array.IndexOf(array, TrailingStyle) != -1)
                    {
                        TrailingStyle = null;
                    }
                    for (int i = 0; i < dayOfWeekStyles.Length; ++i)
                    {
                        if (Array.IndexOf(array, dayOfWeekStyles[i].SubStyle) != -1)
                        {
                            dayOfWeekStyles[i].SubStyle = null;
                        }
                    }
                    // Unlike the SubStyles setter, this loop reads HolidayStyles.Count without a
                    // null check on HolidayStyles.
                    for (int i = 0; i < HolidayStyles.Count; ++i)
                    {
                        if (Array.IndexOf(array, HolidayStyles[i].SubStyle) != -1)
                        {
                            HolidayStyles[i].SubStyle = null;
                        }
                    }
                }
                else
                {
                    if (e.Element == SelectionStyle)
                    {
                        SelectionStyle = null;
                    }
                    if (e.Element == TrailingStyle)
                    {
                        TrailingStyle = null;
                    }
                    for (int i = 0; i < dayOfWeekStyles.Length; ++i)
                    {
                        if (e.Element == dayOfWeekStyles[i].SubStyle)
                        {
                            dayOfWeekStyles[i].SubStyle = null;
                        }
                    }
                    for (int i = 0; i < HolidayStyles.Count; ++i)
                    {
                        if (e.Element == HolidayStyles[i].SubStyle)
                        {
                            HolidayStyles[i].SubStyle = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Weekday settings can turn a weekday into a holiday and change day names. The selection
        /// is therefore revalidated before the layout is recomputed.
        /// </summary>
        public void WeekdaysPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FiltrateSelectDate();
            RefreshLayout();
        }

        /// <summary>
        /// A changed day-of-week style can change which days count as holidays and how wide titles
        /// are, so the same two steps run.
        /// </summary>
        public void WeekdaysDayOfWeekStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FiltrateSelectDate();
            RefreshLayout();
        }

        /// <summary>
        /// Substyle colours affect appearance only, so the view is just repainted.
        /// </summary>
        public void WeekdaysDayOfWeekStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Only removals trigger revalidation and a repaint here, since a removed style can turn a
        /// previously disallowed selection into a valid one or the reverse.
        /// </summary>
        public override void HolidayStylesCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (e.Action == CollectionChangeAction.Remove)
            {
                FiltrateSelectDate();
                if (IsAttached)
                {
                    View.Refresh(View.ClientRectangle, false);
                }
            }
        }

        /// <summary>
        /// A changed holiday style can change day types, so the selection is revalidated before
        /// repainting.
        /// </summary>
        public override void HolidayStylesHolidayStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FiltrateSelectDate();
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Holiday substyle colours affect appearance only, so the view is just repainted.
        /// </summary>
        public override void HolidayStylesHolidayStyleSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Adding or removing holidays changes day types, so the selection is revalidated before
        /// repainting.
        /// </summary>
        public override void HolidayStylesHolidayStyleHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            FiltrateSelectDate();
            if (IsAttached)
            {
                View.Refresh(View.ClientRectangle, false);
            }
        }

        /// <summary>
        /// Invalidates the previous and the new selected cells, each only when it has a value, then
        /// raises SelectedDateChanged. GetDayUnitRectangle returns Rectangle.Empty for dates
        /// outside the current grid.
        /// </summary>
        protected virtual void OnOneSelectionModeDateChanged(DateTime? originalSelectDateEx)
        {
            if (IsAttached)
            {
                if (originalSelectDateEx.HasValue)
                {
                    View.Refresh(GetDayUnitRectangle(originalSelectDateEx.Value), true);
                }
                if (SelectedDate.HasValue)
                {
                    View.Refresh(GetDayUnitRectangle(SelectedDate.Value), true);
                }
            }

            OnSelectedDateChanged(EventArgs.Empty);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clears the selection instead of moving it. Assigning null goes through the SelectedDate
        /// setter, which repaints the old cell and raises SelectedDateChanged. The day-type test
        /// matches the one in the SelectedDate setter, so any value the setter would reject is
        /// removed here.
        /// </summary>
        public override void FiltrateSelectDate()
        {
            // on some conditions, we should clear the selection.
            // 1. the selected day is out of range.
            if (
                (SelectedDate != null) &&
                (
                    SelectedDate < MinDate ||
                    SelectedDate > MaxDate
                )
               )
            {
                SelectedDate = null;
            }
            // 2. the selected day is invalid now.
            else if (SelectedDate != null)
            {
                HolidayStyle holidayStyle = null;
                object holiday = null;
                DayType dayType = GetTypeOfDay(SelectedDate.Value, ref holidayStyle, out holiday);
                if ((AllowSelection == AllowSelection.Holiday &&
                     (dayType == DayType.Normal || dayType == DayType.ForcedWorkday)
                    ) ||
                    (AllowSelection == AllowSelection.Workday &&
                     (
                      dayType == DayType.ForcedHoliday ||
                      dayType == DayType.Holiday ||
                      dayType == DayType.DayOfWeekHoliday ||
                      dayType == DayType.OverriddenHoliday
                     )
                    )
                   )
                {
                    SelectedDate = null;
                }
            }
        }

        /// <summary>
        /// Splits totalLength into count near-equal parts. The first totalLength % count parts get
        /// one extra pixel. Example: 100 over 3 gives 34, 33, 33. An index outside 0..count-1 or a
        /// count below 1 throws.
        /// </summary>
        public static int GetUnitLength(int totalLength, int index, int count)
        {
            if (index < 0 || count <= 0 || index >= count)
            {
                throw new ArgumentException("Invalid parameter.");
            }

            int length = totalLength / count;
            return index < totalLength % count ? length + 1 : length;
        }

        /// <summary>
        /// Returns the header style with a font always filled in. A null HeaderStyle yields a new
        /// default with the control font. A style without a font is cloned so that the assigned
        /// object is not changed. font32 is created only when genFont32 is true, and the caller
        /// must dispose it.
        /// </summary>
        public override Style GetHeaderStyle(bool genFont32, out Font font32)
        {
            font32 = null;
            if (HeaderStyle == null)
            {
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }
                return new Style(SystemColors.Window, new Bevel(SystemColors.Control, 1, 25, -25), SystemColors.WindowFrame,
                                 BorderStyle.None, Font, TextEffect.Flat, SystemColors.WindowText,
                                 AlignHorizontal.Center, AlignVertical.Middle);
            }
            if (HeaderStyle.Font == null)
            {
                Style titleStyle = (Style)HeaderStyle.Clone();
                titleStyle.Font = Font;
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }

                return titleStyle;
            }
            else
            {
                if (genFont32)
                {
                    font32 = (new FontBuilder(HeaderStyle.Font)).Create();
                }
                return HeaderStyle;
            }
        }

        /// <summary>
        /// Same fallback rules as GetHeaderStyle, applied to TitleStyle. The default centres the
        /// weekday names.
        /// </summary>
        public Style GetTitleStyle(bool genFont32, out Font font32)
        {
            font32 = null;
            if (TitleStyle == null)
            {
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }
                return new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Font, TextEffect.Flat,
                                 SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
            }
            if (TitleStyle.Font == null)
            {
                Style titleStyle = (Style)TitleStyle.Clone();
                titleStyle.Font = Font;
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }

                return titleStyle;
            }
            else
            {
                if (genFont32)
                {
                    font32 = (new FontBuilder(TitleStyle.Font)).Create();
                }
                return TitleStyle;
            }
        }

        /// <summary>
        /// Same fallback rules as GetHeaderStyle, applied to DayStyle. DrawDay relies on the
        /// returned style having a font for its TransformFont calls.
        /// </summary>
        public Style GetDayStyle(bool genFont32, out Font font32)
        {
            font32 = null;
            if (DayStyle == null)
            {
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }
                return new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, Font, TextEffect.Flat,
                                 SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
            }
            if (DayStyle.Font == null)
            {
                Style dayStyle = (Style)DayStyle.Clone();
                dayStyle.Font = Font;
                if (genFont32)
                {
                    font32 = LogicalFont32.Create();
                }

                return dayStyle;
            }
            else
            {
                if (genFont32)
                {
                    font32 = (new FontBuilder(DayStyle.Font)).Create();
                }
                return DayStyle;
            }
        }

        /// <summary>
        /// A new default highlight SubStyle is built on each call when SelectionStyle is null.
        /// </summary>
        public override SubStyle GetSelectionStyle()
        {
            return SelectionStyle != null ? SelectionStyle : new SubStyle(SystemColors.Highlight, SystemColors.HighlightText, false, false);
        }

        /// <summary>
        /// A new default grey-text SubStyle is built on each call when TrailingStyle is null.
        /// </summary>
        public override SubStyle GetTrailingStyle()
        {
            return TrailingStyle != null ? TrailingStyle : new SubStyle(SystemColors.Window, SystemColors.GrayText, false, false);
        }

        /// <summary>
        /// Without a week-number style font, the GDI font is built from the control font at 60%
        /// size, for example 10pt becomes 6pt. The default style returned for a null WeekIndexStyle
        /// keeps a null font and uses BackColor as its background.
        /// </summary>
        public Style GetWeekIndexStyle(bool genFont32, out Font font32)
        {
            font32 = null;
            if (genFont32)
            {
                if (WeekIndexStyle == null || WeekIndexStyle.Font == null)
                {
                    // The temporary System.Drawing.Font is handed to FontBuilder and is not
                    // disposed here.
                    System.Drawing.Font indexFont =
                            new System.Drawing.Font(Font.Name, (float)(Font.Size * 0.6),
                                   Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
                    font32 = (new FontBuilder(indexFont)).Create();
                }
                else
                {
                    FontBuilder fontBuilder = new FontBuilder(WeekIndexStyle.Font);
                    font32 = fontBuilder.Create();
                }
            }
            return (WeekIndexStyle != null) ? WeekIndexStyle :
                new Style(BackColor, Bevel.Default, SystemColors.WindowFrame, BorderStyle.None, null, TextEffect.Flat, SystemColors.ControlText, AlignHorizontal.Center, AlignVertical.Middle);
        }

        /// <summary>
        /// Lays out the month inside rectangle and returns either the single part named by flag or
        /// all six parts. The parts are the header, the left and right arrows, the grid area and
        /// the zoom-in and zoom-out buttons. Parts without room come back as Rectangle.Empty.
        /// </summary>
        public virtual Rectangle[] RectanglesInView(Rectangle rectangle, RectangleFlags flag)
        {
            // set headerStyle
            Font font32;
            // Only the header style's border and bevel are used here, so no GDI font is requested.
            Style headerStyle = GetHeaderStyle(false, out font32);

            // header
            int actualHeaderHeight = !ShowHeader || (ShowHeader && IsAttached && ((MonthView)View).AutoSize || HeaderHeight == 0) ?
                                      PreferredHeaderHeight : HeaderHeight;
            // The height in use is the preferred height when the header is hidden, the view is
            // AutoSize or HeaderHeight is 0. Otherwise it is HeaderHeight. The view's parent then
            // converts the chosen height, and the arrow width below goes through the same
            // conversion before DPI scaling.
            actualHeaderHeight = View.Parent.CalculateDisplayLength(actualHeaderHeight);

            // title shows like {prePreButton  year  nextButton}
            Rectangle headerRectangle, preRectangle, postRectangle;
            Rectangle lineRectangle, zoomIn, zoomOut;
            if (actualHeaderHeight == 0)
            {
                headerRectangle = preRectangle = postRectangle = lineRectangle = zoomIn = zoomOut = Rectangle.Empty;
            }
            else
            {
                int arrowWidth16 = DpiHelper.ScaleX(View.Parent.CalculateDisplayLength(16));

                // The header never grows taller than the attached view.
                if (IsAttached && actualHeaderHeight > View.Height)
                {
                    actualHeaderHeight = View.Height;
                }
                headerRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, actualHeaderHeight);

                // Per-side insets: 1 pixel for FixedSingle, 2 for Fixed3D, or 1 for Fixed3D drawn
                // with the XP theme. These are half the totals used by PreferredHeaderHeight.
                int borderWidth = headerStyle.BorderStyle == BorderStyle.Fixed3D ? 2 : (headerStyle.BorderStyle == BorderStyle.FixedSingle ? 1 : 0);
                bool isThemeActived = IsAttached ? View.IsThemeActived : false;
                if (headerStyle.BorderStyle == BorderStyle.Fixed3D && RenderWithXPThemeStyle(isThemeActived))
                {
                    borderWidth = 1;
                }
                int bevelWidth = Math.Abs(headerStyle.Bevel.Width);
                Rectangle rect = Rectangle.Inflate(headerRectangle, -borderWidth - bevelWidth, -borderWidth - bevelWidth);
                if (rect.Width <= 0 || rect.Height <= 0)
                {
                    preRectangle = postRectangle = Rectangle.Empty;
                }
                else
                {
                    // Each arrow is the scaled arrow width, or half the inner width when the
                    // header is narrower than two arrows. Example: an inner width of 198 with a
                    // 16-pixel arrow width puts the left arrow at the left edge and the right
                    // arrow at offset 182.
                    int btnWidth = rect.Width > 2 * arrowWidth16 ? arrowWidth16 : rect.Width / 2;
                    preRectangle = new Rectangle(rect.X, rect.Y, btnWidth, rect.Height);
                    postRectangle = new Rectangle(rect.X + rect.Width - btnWidth, rect.Y, btnWidth, rect.Height);
                }

                // Both arrows have the same width, so shifting by the right arrow's width and
                // removing both widths leaves the strip between them. With 198 and 16 that strip
                // is 166 pixels wide.
                rect.Offset(postRectangle.Width, 0);
                rect.Width -= preRectangle.Width + postRectangle.Width;
                // The zoom buttons sit at the two ends of the middle strip. The zoom-out button is
                // on the left and the zoom-in button on the right, and both are sized like the
                // arrows.
                if (rect.Width <= 0 || rect.Height <= 0 || ShowZoomButton == false)
                {
                    zoomOut = zoomIn = Rectangle.Empty;
                }
                else
                {
                    int btnWidth = rect.Width > 2 * arrowWidth16 ? arrowWidth16 : rect.Width / 2;
                    zoomOut = new Rectangle(rect.X, rect.Y, btnWidth, rect.Height);
                    zoomIn = new Rectangle(rect.X + rect.Width - btnWidth, rect.Y, btnWidth, rect.Height);
                }
            }

            // Header-only requests return before the grid rectangle is computed.
            if (flag == RectangleFlags.Header)
            {
                return new Rectangle[] { headerRectangle };
            }
            else if (flag == RectangleFlags.LeftArrow)
            {
                return new Rectangle[] { preRectangle };
            }
            else if (flag == RectangleFlags.Rightarrow)
            {
                return new Rectangle[] { postRectangle };
            }
            else if (flag == RectangleFlags.ZoomInButton)
            {
                return new Rectangle[] { zoomIn };
            }
            else if (flag == RectangleFlags.ZoomOutButton)
            {
                return new Rectangle[] { zoomOut };
            }


            // line
            lineRectangle = new Rectangle(rectangle.X + MonthMargins.Left, rectangle.Y + actualHeaderHeight + MonthMargins.Top,
                            rectangle.Width - MonthMargins.Left - MonthMargins.Right,
                            rectangle.Height - actualHeaderHeight - MonthMargins.Top - MonthMargins.Bottom);
            // The grid starts below the header and inside MonthMargins. If the margins or the
            // header leave no room, the grid area becomes Rectangle.Empty.
            if (lineRectangle.Width <= 0 || lineRectangle.Height <= 0)
            {
                lineRectangle = Rectangle.Empty;
            }

            if (flag == RectangleFlags.Lines)
            {
                return new Rectangle[] { lineRectangle };
            }
            else
            {
                // Fixed order: header, left arrow, right arrow, grid area, zoom-in, zoom-out. Draw
                // reads indices 0, 1, 2, 4 and 5 from this array.
                return new Rectangle[] { headerRectangle, preRectangle, postRectangle, lineRectangle, zoomIn, zoomOut };
            }
        }

        /// <summary>
        /// For a month view an item is a day cell, so the cell index is returned (-1 when the date
        /// is not shown).
        /// </summary>
        public override int GetItemIndex(DateTime date)
        {
            return GetDayUnitIndex(date);
        }

        /// <summary>
        /// Maps a date to its cell index 0..41 in the displayed month's grid. It returns -1 when
        /// the date falls outside the grid or is a neighbouring-month day while ShowTrailing is
        /// false. This method calls DateTime directly, so it expects Year within 1..9999.
        /// </summary>
        public virtual int GetDayUnitIndex(DateTime date)
        {
            int firstDayOfWeek = InternalFirstDayOfWeek;
            int curMonthFirstDay = (int)(new DateTime(Year, Month, 1).DayOfWeek);
            int preDistance;
            int curMonthDaysCount = DateTime.DaysInMonth(Year, Month);
            // Same preDistance rule as GetUnDisplayTrailingDays, GetDate and DrawDay. All of them
            // must agree for indexes to match the painted cells.
            if (firstDayOfWeek == curMonthFirstDay && curMonthDaysCount == 28)
            {
                preDistance = EmptyRows == EmptyRows.Auto ? 7 : 0;
            }
            else
            {
                preDistance = curMonthFirstDay >= firstDayOfWeek ? curMonthFirstDay - firstDayOfWeek : 7 - firstDayOfWeek + curMonthFirstDay;
            }

            int index;
            if (date.Year < Year || (date.Year == Year && date.Month < Month))
            {
                // An earlier date is placed against the end of its own month. Example: preDistance
                // 3 and a 31-day previous month make days 29, 30 and 31 indexes 0, 1 and 2, while
                // day 28 gives -1.
                index = date.Day - (DateTime.DaysInMonth(date.Year, date.Month) - preDistance + 1);
                if (index < 0 || !ShowTrailing)
                {
                    return -1;
                }
            }
            else if (date.Year == Year && date.Month == Month)
            {
                // Example: with preDistance 3, day 1 of the displayed month is index 3 and day 10
                // is index 12.
                index = preDistance + date.Day - 1;
            }
            else
            {
                // Example: preDistance 3 and a 30-day month make next-month day 1 index 33 and day
                // 9 index 41. Day 10 would be 42, which is past the grid and returns -1.
                index = preDistance + curMonthDaysCount + date.Day - 1;
                if (index >= 42 || !ShowTrailing)
                {
                    return -1;
                }
            }

            return index;
        }

        /// <summary>
        /// Converts the cell index to a content rectangle at column index % 7 and grid row index /
        /// 7 + 1. Rectangle.Empty means the date is not displayed, and the invalidation callers
        /// accept that as a no-op area.
        /// </summary>
        public Rectangle GetDayUnitRectangle(DateTime date)
        {
            int index = GetDayUnitIndex(date);
            if (index == -1)
            {
                return Rectangle.Empty;
            }
            else
            {
                return InternalLines.GetContentRectangle(index % 7, index / 7 + 1);
            }
        }

        /// <summary>
        /// Maps a cell index back to its date and reports through dayType how the cell should
        /// behave. ValidDay means an in-range day of this month. PreTrail and PostTrail mean a
        /// visible neighbouring-month day. PreBlank and PostBlank mean an empty leading or trailing
        /// cell. OutSide means out of range. YearZero and YearTenThousand mean out-of-range cells
        /// beyond the DateTime years. It returns null for indexes outside 0..41 and for dates
        /// outside years 1..9999.
        /// </summary>
        public virtual DateTime? GetDate(int index, out MonthDayType dayType)
        {
            dayType = MonthDayType.OutSide;
            if (index < 0 || index >= 42)
            {
                return null;
            }

            int firstWeekday = (Year > 0 && Year < 10000) ? (int)(new DateTime(Year, Month, 1).DayOfWeek) :
                                MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
            int firstDayOfWeek = InternalFirstDayOfWeek;
            int yearMonthsCount = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) :
                                  MonthDataCollection.OutsideYearMonthsCount[Month - 1];

            // preDistance work
            int preDistance;
            if (firstDayOfWeek == firstWeekday && yearMonthsCount == 28)
            {
                preDistance = EmptyRows == EmptyRows.Auto ? 7 : 0;
            }
            else
            {
                preDistance = firstWeekday >= firstDayOfWeek ? firstWeekday - firstDayOfWeek : 7 - firstDayOfWeek + firstWeekday;
            }

            int preMonthYear = Month == 1 ? Year - 1 : Year;
            int preMonthMonth = Month == 1 ? 12 : Month - 1;
            // The neighbouring month's year can be 0 or 10000 at the ends of the range, so its
            // length comes from MonthDataCollection tables there.
            int preMonthMonthsCount = (preMonthYear != 0 && preMonthYear != 10000) ? DateTime.DaysInMonth(preMonthYear, preMonthMonth) :
                                      MonthDataCollection.OutsideYearMonthsCount[preMonthMonth - 1];
            int postMonthYear = Month == 12 ? Year + 1 : Year;
            int postMonthMonth = Month == 12 ? 1 : Month + 1;
            int postMonthMonthsCount = (postMonthYear != 0 && postMonthYear != 10000) ? DateTime.DaysInMonth(postMonthYear, postMonthMonth) :
                                       MonthDataCollection.OutsideYearMonthsCount[postMonthMonth - 1];

            // day check work
            int day;
            // The same three-way split as in DrawDay. Example: preDistance 3, a 31-day previous
            // month and a 30-day month make index 0 day 29 of the previous month, index 3 day 1,
            // and index 33 day 1 of the next month.
            int dayYear = index < preDistance ? preMonthYear : (index >= preDistance + yearMonthsCount ? postMonthYear : Year);
            int dayMonth = index < preDistance ? preMonthMonth : (index >= preDistance + yearMonthsCount ? postMonthMonth : Month);
            int dayDay =
                index < preDistance ? preMonthMonthsCount - preDistance + 1 + index + 0 :
                    (index >= preDistance + yearMonthsCount ? index - (preDistance + yearMonthsCount) + 1 + 0 :
                     index - preDistance + 1 + 0);
            // The date is compared field by field against MinDate and MaxDate so that cells in
            // years 0 and 10000, which cannot become DateTime values, can still be classified.
            if (dayYear < MinDate.Year ||
                (dayYear == MinDate.Year && (dayMonth < MinDate.Month || (dayMonth == MinDate.Month && dayDay < MinDate.Day))) ||
                dayYear > MaxDate.Year ||
                (dayYear == MaxDate.Year && (dayMonth > MaxDate.Month || (dayMonth == MaxDate.Month && dayDay > MaxDate.Day))))
            {
                // With trailing days hidden, an out-of-range leading cell is a PreBlank when the
                // displayed month itself lies inside the range, and OutSide otherwise.
                if (index < preDistance && !ShowTrailing)
                {
                    if (
                        (Year > MinDate.Year || (Year == MinDate.Year && Month > MinDate.Month ||
                                                 (Year == MinDate.Year && Month == MinDate.Month && 1 == MinDate.Day)))
                        &&
                        (Year < MaxDate.Year || (Year == MaxDate.Year && Month <= MaxDate.Month))
                       )
                    {
                        dayType = MonthDayType.PreBlank;
                    }
                    else
                    {
                        dayType = MonthDayType.OutSide;
                    }
                }
                else if (index >= preDistance + yearMonthsCount && !ShowTrailing)
                {
                    // Mirror of the leading case: an out-of-range following cell is a PostBlank
                    // when the displayed month lies inside the range.
                    if (
                        (Year < MaxDate.Year || (Year == MaxDate.Year && Month < MaxDate.Month ||
                                                 (Year == MaxDate.Year && Month == MaxDate.Month && MaxDate.Day == yearMonthsCount)))
                        &&
                        (Year > MinDate.Year || (Year == MinDate.Year && Month >= MinDate.Month))
                       )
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
            else if (index < preDistance)
            {
                if (dayYear == MaxDate.Year)
                {
                    if (dayMonth == MaxDate.Month)
                    {
                        dayType = MonthDayType.OutSide;
                    }
                    else
                    {
                        dayType = ShowTrailing ? MonthDayType.PreTrail : MonthDayType.PreBlank;
                    }
                }
                else if (dayYear > MaxDate.Year)
                {
                    dayType = ShowTrailing ? MonthDayType.PreTrail : MonthDayType.PreBlank;
                }
                else
                {
                    dayType = ShowTrailing ? MonthDayType.PreTrail : MonthDayType.PreBlank;
                }
            }
            else if (index >= preDistance + yearMonthsCount)
            {
                if (dayYear == MinDate.Year)
                {
                    if (dayMonth == MinDate.Month)
                    {
                        dayType = MonthDayType.OutSide;
                    }
                    else
                    {
                        dayType = ShowTrailing ? MonthDayType.PostTrail : MonthDayType.PostBlank;
                    }
                }
                else if (dayYear < MinDate.Year)
                {
                    dayType = ShowTrailing ? MonthDayType.PostTrail : MonthDayType.PostBlank;
                }
                else
                {
                    dayType = ShowTrailing ? MonthDayType.PostTrail : MonthDayType.PostBlank;
                }
            }
            else
            {
                dayType = MonthDayType.ValidDay;
            }

            // Dates outside years 1..9999 cannot be built. An OutSide cell there is relabelled
            // YearZero or YearTenThousand, and null is returned either way.
            if (dayYear < 1 || dayYear > 9999)
            {
                if (dayYear < 1 && (dayType == MonthDayType.OutSide))
                {
                    dayType = MonthDayType.YearZero;
                }
                else if (dayYear > 9999 && (dayType == MonthDayType.OutSide))
                {
                    dayType = MonthDayType.YearTenThousand;
                }

                return null;
            }

            return new DateTime(dayYear, dayMonth, dayDay);
        }

        /// <summary>
        /// Walks ActiveHolidayStyles in order and asks each matching HolidayStyle's Holidays
        /// collection for the date's type. Names without a matching key are skipped.
        /// OverriddenHoliday, Holiday, ForcedWorkday and ForcedHoliday from a later style replace
        /// earlier results, while DayOfWeekHoliday only fills a result that is still Normal.
        /// holidayStyle is left untouched when the result stays Normal, so callers pass it in as
        /// null.
        /// </summary>
        public override DayType GetTypeOfDay(DateTime date, ref HolidayStyle holidayStyle, out object holiday)
        {
            holiday = null;

            if (ActiveHolidayStyles == null || ActiveHolidayStyles.Length == 0 || HolidayStyles == null)
            {
                return DayType.Normal;
            }

            DayType retDayEx = DayType.Normal;
            int k, i;
            object retHolidayEx = null;
            for (k = 0; k < ActiveHolidayStyles.Length; ++k)
            {
                for (i = 0; i < HolidayStyles.Count; ++i)
                {
                    // Keys and items are read with the same index i, so Keys[i] is the name of
                    // HolidayStyles[i].
                    if (ActiveHolidayStyles[k] == HolidayStyles.Keys[i])
                    {
                        break;
                    }
                }
                if (i != HolidayStyles.Count)
                {
                    DayType dayEx = HolidayStyles[i].Holidays == null ? DayType.Normal : HolidayStyles[i].Holidays.GetTypeOfDay(date, out retHolidayEx);
                    if (dayEx == DayType.OverriddenHoliday ||
                        dayEx == DayType.Holiday ||
                        dayEx == DayType.ForcedWorkday ||
                        dayEx == DayType.ForcedHoliday ||
                        (dayEx == DayType.DayOfWeekHoliday && retDayEx == DayType.Normal))
                    {
                        retDayEx = dayEx;
                        // For every result other than Normal and DayOfWeekHoliday, holidayStyle is
                        // non-null when this method returns. DrawDay relies on that when it reads
                        // holidayStyle.SubStyle.
                        holidayStyle = retDayEx == DayType.DayOfWeekHoliday ? null : HolidayStyles[i];
                        holiday = retDayEx == DayType.DayOfWeekHoliday ? null : retHolidayEx;
                    }
                }
            }
            return retDayEx;
        }

        /// <summary>
        /// Tells whether the date's weekday style applies to this particular week of the month and
        /// returns its SubStyle through weekStyle. WeekFlags.All always applies. Otherwise the flag
        /// for the weekday's occurrence number must be set, and LastWeek also matches a fourth or
        /// fifth occurrence that is the month's last.
        /// </summary>
        public bool GetWeekFlagOfDay(DateTime date, DayOfWeekStyle[] dayOfWeekStyles, ref SubStyle weekStyle)
        {
            int dow = (int)date.DayOfWeek;
            if (dayOfWeekStyles[dow].WeekFlags != WeekFlags.None)
            {
                int week = 0;
                // The loop yields week = (Day - 1) / 7, the 0-based occurrence of this weekday in
                // the month. Days 1..7 give 0, days 8..14 give 1, and day 29 gives 4.
                while (true)
                {
                    if (date.Day - week * 7 <= 0)
                    {
                        --week;
                        break;
                    }
                    ++week;
                }
                // True when the same weekday does not occur again this month. For example, day 25
                // of a 31-day month is the last Friday-like occurrence because day 32 does not
                // exist.
                bool endWeek = (date.Day + 7) > DateTime.DaysInMonth(date.Year, date.Month);

                if (dayOfWeekStyles[dow].WeekFlags == WeekFlags.All)
                {
                    weekStyle = dayOfWeekStyles[dow].SubStyle;
                    return true;
                }
                else if (week == 0 && (dayOfWeekStyles[dow].WeekFlags & WeekFlags.FirstWeek) == WeekFlags.FirstWeek ||
                         week == 1 && (dayOfWeekStyles[dow].WeekFlags & WeekFlags.SecondWeek) == WeekFlags.SecondWeek ||
                         week == 2 && (dayOfWeekStyles[dow].WeekFlags & WeekFlags.ThirdWeek) == WeekFlags.ThirdWeek ||
                         week == 3 && ((dayOfWeekStyles[dow].WeekFlags & WeekFlags.FourthWeek) == WeekFlags.FourthWeek ||
                                       (endWeek && (dayOfWeekStyles[dow].WeekFlags & WeekFlags.LastWeek) == WeekFlags.LastWeek)) ||
                         week == 4 && ((dayOfWeekStyles[dow].WeekFlags & WeekFlags.FifthWeek) == WeekFlags.FifthWeek ||
                                       (endWeek && (dayOfWeekStyles[dow].WeekFlags & WeekFlags.LastWeek) == WeekFlags.LastWeek)))
                {
                    weekStyle = dayOfWeekStyles[dow].SubStyle;
                    return true;
                }
            }
            weekStyle = null;
            return false;
        }

        /// <summary>
        /// Builds the header text for a month. In fiscal mode, months before the first fiscal month
        /// belong to the previous fiscal year: with an April start, month 2 of year Y is shown with
        /// year Y - 1. A zero firstFiscalMonth is treated as April. Only the year shifts; the month
        /// stays the same.
        /// </summary>
        public static string GetHeaderStr(bool useHeaderFormat, string headerFormat, int year, int month,
                                          CalendarYear calendarYear, Months firstFiscalMonth)
        {
            if (calendarYear == CalendarYear.Fiscal)
            {
                firstFiscalMonth = firstFiscalMonth == 0 ? Months.April : firstFiscalMonth;
                if (month < (int)firstFiscalMonth)
                {
                    --year;
                }
            }
            string headerStr = String.Empty;
            if (useHeaderFormat)
            {
                headerStr = HeaderStr.GetText(year, month, headerFormat);
            }
            else
            {
                // Years 0 and 10000 can be displayed but cannot become a DateTime, so construction
                // fails there and the header text becomes empty.
                try
                {
                    DateTime monthDate = new DateTime(year, month, 1);
                    string yearMonthPattern = CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                    headerStr = monthDate.ToString(yearMonthPattern, CultureInfo.CurrentCulture);
                }
                catch
                {
                    headerStr = string.Empty;
                }
            }
            return headerStr;
        }

        /// <summary>
        /// Measures a header built from a fixed sample date rather than the displayed month, so the
        /// measured size does not change while scrolling. With a custom format,
        /// HeaderStr.GetEntireText builds the sample text.
        /// </summary>
        public static Size GetPreferHeaderStringSize(bool useHeaderFormat, string headerFormat, Font font32)
        {
            string strHeader;
            if (useHeaderFormat)
            {
                strHeader = HeaderStr.GetEntireText(headerFormat);
            }
            else
            {
                // NOTE use an arbitrary date.
                DateTime date = new DateTime(2002, 12, 22);
                string yearMonthPattern = CultureInfo.CurrentCulture.DateTimeFormat.YearMonthPattern;
                strHeader = date.ToString(yearMonthPattern, CultureInfo.CurrentCulture);
            }

            return CalendarHelper.MeasureStringSingleLine(strHeader, font32);
        }

        /// <summary>
        /// Paints the whole month into rectangle: background first, then header, weekday titles,
        /// day cells, grid lines and week numbers. The grid lines come after the cells so that they
        /// stay on top of the cell fills. Every font created by the Get*Style calls is disposed at
        /// the end.
        /// </summary>
        public void Draw(Graphics g32, Rectangle rectangle, int titleArrowStatus, bool mouseInTitleArrow)
        {
            CalendarHelper.FillRectangle(g32.DeviceContext.Handle, BackColor, rectangle);
            Font headerFont32, titleFont32, dayFont32, weekIndexFont32;
            Style headerStyle = GetHeaderStyle(true, out headerFont32);
            Style titleStyle = GetTitleStyle(true, out titleFont32);
            Style dayStyle = GetDayStyle(true, out dayFont32);
            Style weekIndexStyle = GetWeekIndexStyle(true, out weekIndexFont32);
            Rectangle[] rectangles = RectanglesInView(rectangle, RectangleFlags.All);

            // The zoom rectangles are passed in the order DrawTitle expects: zoom-in at index 4,
            // zoom-out at index 5.
            DrawTitle(g32, headerStyle, headerFont32, rectangles[0], rectangles[1], rectangles[2], rectangles[4], rectangles[5], titleArrowStatus, mouseInTitleArrow);
            DrawWeek(g32, titleStyle, titleFont32);
            DrawDay(g32, dayStyle, dayFont32);
            InternalLines.Draw(g32);
            DrawWeekIndex(g32, weekIndexStyle, weekIndexFont32);

            headerFont32.Dispose();
            titleFont32.Dispose();
            dayFont32.Dispose();
            weekIndexFont32.Dispose();
        }

        /// <summary>
        /// Draws one week-number cell from the outside in: border, bevel, background, then the
        /// number text inset by UNIT_INDEXEXTENDFONTMARGIN. It stops as soon as an inset leaves no
        /// area.
        /// </summary>
        private void DrawWeekIndexStyle(Graphics g32, Rectangle rect, Style weekIndexStyle, string wIndex, Font font32)
        {
            CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rect, weekIndexStyle.BorderStyle, weekIndexStyle.BorderColor);
            int borderWidth = weekIndexStyle.BorderStyle == BorderStyle.FixedSingle ? 1 : (weekIndexStyle.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
            rect.Inflate(-borderWidth, -borderWidth);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            weekIndexStyle.Bevel.Draw(g32, rect);
            int bevelWidth = Math.Abs(weekIndexStyle.Bevel.Width);
            rect.Inflate(-bevelWidth, -bevelWidth);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            CalendarHelper.FillRectangle(g32.DeviceContext.Handle, weekIndexStyle.BackColor, rect);
            rect.Inflate(-UNIT_INDEXEXTENDFONTMARGIN, -UNIT_INDEXEXTENDFONTMARGIN);
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle, wIndex, font32, rect,
                                                weekIndexStyle.TextHAlign, weekIndexStyle.TextVAlign, weekIndexStyle.TextEffect, weekIndexStyle.ForeColor);
        }

        /// <summary>
        /// Draws the header frame and background, the scroll arrows, the zoom buttons and the month
        /// text. An empty title rectangle, as produced for a hidden header, draws nothing.
        /// titleArrowStatus 1 presses the left arrow and 2 the right arrow, and only while
        /// mouseInTitleArrow is true.
        /// </summary>
        public void DrawTitle(Graphics g32, Style style, Font font32, Rectangle titleRectangle, Rectangle leftArrowRectangle, Rectangle rightArrowRectangle,
                              Rectangle zoomInRectangle, Rectangle zoomOutRectangle, int titleArrowStatus, bool mouseInTitleArrow)
        {
            if (titleRectangle.IsEmpty)
            {
                return;
            }

            bool isThemeActived = IsAttached ? View.IsThemeActived : false;
            XPThemes xpThemes = IsAttached && View.Container != null ? new XPThemes(View.Container as System.Windows.Forms.Control) : null;
            // The themed background also needs a container to build XPThemes from; without one the
            // plain path below is used.
            if (RenderWithXPThemeStyle(isThemeActived && xpThemes != null))
            {
                if (style.BorderStyle == BorderStyle.Fixed3D)
                {
                    CalendarHelper.DrawCustomXpEdges(g32.DeviceContext.Handle, titleRectangle, IsAttached ? View.Enabled : false);
                }
                else
                {
                    CalendarHelper.DrawEdges(g32.DeviceContext.Handle, titleRectangle, style.BorderStyle, style.BorderColor);
                }
                // In the themed path every border style counts as 1 pixel per side, matching
                // RectanglesInView's 1-pixel inset for themed Fixed3D.
                int borderWidth = style.BorderStyle != BorderStyle.None ? 1 : 0;
                titleRectangle.Inflate(-borderWidth, -borderWidth);
                if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                {
                    return;
                }

                style.Bevel.Draw(g32, titleRectangle);
                int bevelWidth = Math.Abs(style.Bevel.Width);
                titleRectangle.Inflate(-bevelWidth, -bevelWidth);
                if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                {
                    return;
                }

                ExplorerBarHelper.DrawHeaderBackground(xpThemes, g32, titleRectangle);
            }
            else
            {
                CalendarHelper.DrawEdges(g32.DeviceContext.Handle, titleRectangle, style.BorderStyle, style.BorderColor);
                int borderWidth = style.BorderStyle == BorderStyle.FixedSingle ? 1 : (style.BorderStyle == BorderStyle.Fixed3D ? 2 : 0);
                titleRectangle.Inflate(-borderWidth, -borderWidth);
                if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                {
                    return;
                }

                style.Bevel.Draw(g32, titleRectangle);
                int bevelWidth = Math.Abs(style.Bevel.Width);
                titleRectangle.Inflate(-bevelWidth, -bevelWidth);
                if (titleRectangle.Width <= 0 || titleRectangle.Height <= 0)
                {
                    return;
                }

                CalendarHelper.FillRectangle(g32.DeviceContext.Handle, style.BackColor, titleRectangle);
            }

            // Themed arrows are double arrows drawn with the system highlight colour. Plain arrows
            // use the header's colours, or grey text when the view is disabled.
            if (RenderWithXPThemeStyle(isThemeActived))
            {
                if (!rightArrowRectangle.IsEmpty)
                {
                    CalendarHelper.DrawDoubleArrow(g32, FlatStyle.System, rightArrowRectangle,
                                                   titleArrowStatus == 2 & mouseInTitleArrow ? ButtonState.Pushed : ButtonState.Normal,
                                                   SymbolDirection.Right, SystemColors.Highlight);
                }
                if (!leftArrowRectangle.IsEmpty)
                {
                    CalendarHelper.DrawDoubleArrow(g32, FlatStyle.System, leftArrowRectangle,
                                                   titleArrowStatus == 1 & mouseInTitleArrow ? ButtonState.Pushed : ButtonState.Normal,
                                                   SymbolDirection.Left, SystemColors.Highlight);
                }
            }
            else
            {
                if (!leftArrowRectangle.IsEmpty)
                {
                    ButtonHelper.Draw(g32, leftArrowRectangle,
                                      titleArrowStatus == 1 & mouseInTitleArrow ? ButtonState.Pushed : ButtonState.Normal,
                                      SymbolDirection.Left, IsAttached && !View.Enabled ? SystemColors.GrayText : style.ForeColor, style.BackColor);
                }
                if (!rightArrowRectangle.IsEmpty)
                {
                    ButtonHelper.Draw(g32, rightArrowRectangle,
                                      titleArrowStatus == 2 & mouseInTitleArrow ? ButtonState.Pushed : ButtonState.Normal,
                                      SymbolDirection.Right, IsAttached && !View.Enabled ? SystemColors.GrayText : style.ForeColor, style.BackColor);
                }
            }

            // The text area spans from after the left arrow and the zoom-out button to before the
            // zoom-in button and the right arrow. Each of those widths is 0 when that part is
            // absent.
            Rectangle textRectangle = new Rectangle(titleRectangle.X + leftArrowRectangle.Width + zoomOutRectangle.Width, titleRectangle.Y,
                                                    titleRectangle.Width - leftArrowRectangle.Width - rightArrowRectangle.Width - zoomInRectangle.Width - zoomOutRectangle.Width,
                                                    titleRectangle.Height);
            textRectangle.Inflate(-CalendarUnitData.UNIT_MARGIN, -CalendarUnitData.UNIT_MARGIN);

            // The zoom rectangles are pushed into the MonthView's button objects before drawing,
            // and those objects keep them, presumably for their own hit-testing.
            if (IsAttached)
            {
                MonthView monthView = (MonthView)View;
                monthView.ZoomInButton.ClientRectangle = zoomInRectangle;
                monthView.ZoomOutButton.ClientRectangle = zoomOutRectangle;
                monthView.ZoomInButton.Draw(g32, style.BackColor, style.ForeColor, FlatStyle, isThemeActived, View.Enabled);
                monthView.ZoomOutButton.Draw(g32, style.BackColor, style.ForeColor, FlatStyle, isThemeActived, View.Enabled);
            }

            if (textRectangle.Width <= 0 || textRectangle.Height <= 0)
            {
                return;
            }

            // The header text is grey when the view is disabled or detached.
            CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle,
                                                GetHeaderStr(UseHeaderFormat, HeaderFormat, Year, Month, CalendarYear, FirstFiscalMonth),
                                                font32, textRectangle, style.TextHAlign, style.TextVAlign, style.TextEffect,
                                                IsAttached && View.Enabled ? style.ForeColor : SystemColors.GrayText);
        }

        /// <summary>
        /// Draws the seven weekday names in grid row 0. Columns start at InternalFirstDayOfWeek and
        /// wrap with % 7, so with Monday (1) first, column 6 shows Sunday (0).
        /// </summary>
        public void DrawWeek(Graphics g32, Style titleStyle, Font font32)
        {
            int dayOfWeek = InternalFirstDayOfWeek;
            DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
            Color backColor, foreColor;
            Grid lines = InternalLines;
            bool enabled = IsAttached && View.Enabled;
            for (int i = 0; i < 7; ++i)
            {
                backColor = titleStyle.BackColor;
                foreColor = titleStyle.ForeColor;
                // A weekday style with ReflectToTitle and a SubStyle passes its back colour, fore
                // colour or both to its title cell.
                if (dayOfWeekStyles[dayOfWeek].ReflectToTitle != ReflectTitle.None && dayOfWeekStyles[dayOfWeek].SubStyle != null)
                {
                    if (dayOfWeekStyles[dayOfWeek].ReflectToTitle == ReflectTitle.BackColor || dayOfWeekStyles[dayOfWeek].ReflectToTitle == ReflectTitle.Both)
                    {
                        backColor = dayOfWeekStyles[dayOfWeek].SubStyle.BackColor;
                    }
                    if (dayOfWeekStyles[dayOfWeek].ReflectToTitle == ReflectTitle.ForeColor || dayOfWeekStyles[dayOfWeek].ReflectToTitle == ReflectTitle.Both)
                    {
                        foreColor = dayOfWeekStyles[dayOfWeek].SubStyle.ForeColor;
                    }
                }

                DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, titleStyle.BorderColor, titleStyle.BorderStyle,
                                  titleStyle.Bevel, font32, titleStyle.TextVAlign, titleStyle.TextHAlign, titleStyle.TextEffect,
                                  (Rectangle)((ArrayList)lines.ContentRectangles[0])[i], dayOfWeekStyles[dayOfWeek].DayName,
                                  false, false, false, false);
                dayOfWeek = (dayOfWeek + 1) % 7;
            }
        }

        /// <summary>
        /// Paints all 42 cells. Each cell's date is derived from preDistance exactly as in GetDate,
        /// and its colours are chosen from the trailing, selection, holiday, week-flag or plain day
        /// style. Focus, selection and the today mark are then drawn according to FocusRectangle
        /// and the day bevel.
        /// </summary>
        public void DrawDay(Graphics g32, Style dayStyle, Font font32)
        {
            int firstDayOfWeek = InternalFirstDayOfWeek;
            int firstWeekday = (Year > 0 && Year < 10000) ? (int)(new DateTime(Year, Month, 1).DayOfWeek) :
                                MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
            int preMonthYear = Month == 1 ? Year - 1 : Year;
            int preMonthMonth = Month == 1 ? 12 : Month - 1;
            int preMonthMonthsCount = (preMonthYear != 0 && preMonthYear != 10000) ? DateTime.DaysInMonth(preMonthYear, preMonthMonth) :
                                      MonthDataCollection.OutsideYearMonthsCount[preMonthMonth - 1];
            int postMonthYear = Month == 12 ? Year + 1 : Year;
            int postMonthMonth = Month == 12 ? 1 : Month + 1;
            int yearMonthsCount = (Year > 0 && Year < 10000) ? DateTime.DaysInMonth(Year, Month) :
                                  MonthDataCollection.OutsideYearMonthsCount[Month - 1];
            int preDistance;
            if (firstWeekday == firstDayOfWeek && yearMonthsCount == 28)
            {
                preDistance = EmptyRows == EmptyRows.Auto ? 7 : 0;
            }
            else
            {
                preDistance = firstWeekday >= firstDayOfWeek ? firstWeekday - firstDayOfWeek : 7 - firstDayOfWeek + firstWeekday;
            }
            // A standalone month counts as the only month at index 0.
            int monthDataIndex = (Owner == null ? 0 : Owner.IndexOf(this));
            int monthDataCount = (Owner == null ? 1 : Owner.Count);
            bool drawFocus = DrawFocus;

            DayOfWeekStyle[] dayOfWeekStyles = InnerDayOfWeekStyles;
            SubStyle trailingStyle = GetTrailingStyle();
            SubStyle selectionStyle = GetSelectionStyle();
            // Trailing and selection fonts are built once per paint and disposed at the end of the
            // method. Holiday and week-flag fonts are built per cell and disposed inside the loop.
            Font trailingFont32 = new FontBuilder(CalendarUnitData.TransformFont(dayStyle.Font, trailingStyle.Bold, trailingStyle.UnderLine)).Create();
            Font selectionFont32 = new FontBuilder(CalendarUnitData.TransformFont(dayStyle.Font, selectionStyle.Bold, selectionStyle.UnderLine)).Create();
            Grid lines = InternalLines;
            bool enabled = IsAttached && View.Enabled;
            DateTime today = DateTime.Today;
            bool showTodayMark = ShowTodayMark;

            for (int index = 0; index < 42; ++index)
            {
                Color backColor = dayStyle.BackColor;
                Color foreColor = dayStyle.ForeColor;
                Font dayFont32 = font32;
                bool disposeFont = false;
                bool isSelected = false;
                string text = string.Empty;

                int dayYear = index < preDistance ? preMonthYear : (index >= preDistance + yearMonthsCount ? postMonthYear : Year);
                int dayMonth = index < preDistance ? preMonthMonth : (index >= preDistance + yearMonthsCount ? postMonthMonth : Month);
                int dayDay = index < preDistance ? preMonthMonthsCount - preDistance + 1 + index :
                                 (index >= preDistance + yearMonthsCount ? index - (preDistance + yearMonthsCount) + 1 :
                                  index - preDistance + 1);
                // The today mark is decided from the computed cell date, so it can fall on a
                // trailing cell.
                bool drawToday = showTodayMark && today.Day == dayDay && today.Month == dayMonth && today.Year == dayYear;

                // This branch catches neighbouring-month cells that this month must not show. That
                // is every such cell when ShowTrailing is false. With several months it is the
                // following days for the first month, both sides for middle months, and the
                // leading days for the last month. Those cells keep empty text and the plain day
                // colours.
                if ((dayYear != Year || dayMonth != Month) &&
                    (!ShowTrailing ||
                     ShowTrailing && monthDataCount > 1 &&
                     (monthDataIndex == 0 && index >= preDistance + yearMonthsCount ||
                      monthDataIndex > 0 && monthDataIndex < monthDataCount - 1 ||
                      monthDataIndex == monthDataCount - 1 && index < preDistance)))
                {
                    // the trailing day isn't shown in this month.
                    drawToday = false;
                }
                else if (dayYear != Year || dayMonth != Month ||
                         dayYear < MinDate.Year ||
                         (dayYear == MinDate.Year && (dayMonth < MinDate.Month || (dayMonth == MinDate.Month && dayDay < MinDate.Day))) ||
                         dayYear > MaxDate.Year ||
                         (dayYear == MaxDate.Year && (dayMonth > MaxDate.Month || (dayMonth == MaxDate.Month && dayDay > MaxDate.Day))))
                {
                    // Visible neighbouring-month days and this month's days outside
                    // MinDate..MaxDate share the trailing style and font.
                    backColor = trailingStyle.BackColor;
                    foreColor = trailingStyle.ForeColor;
                    dayFont32 = trailingFont32;
                    text = dayDay.ToString();
                }
                else
                {
                    // Priority for an in-range day: selection first, then a holiday substyle, then
                    // the weekday style for that week, then the plain day style.
                    DateTime date = new DateTime(dayYear, dayMonth, dayDay);
                    if (SelectedDate.HasValue && SelectedDate.Value.Date == date)
                    {
                        isSelected = true;
                        backColor = selectionStyle.BackColor;
                        foreColor = selectionStyle.ForeColor;
                        dayFont32 = selectionFont32;
                    }
                    else
                    {
                        HolidayStyle holidayStyle = null;
                        object holiday = null;
                        DayType dayType = GetTypeOfDay(date, ref holidayStyle, out holiday);
                        // Day-of-week holidays are not coloured here; they are left to the weekday
                        // style via GetWeekFlagOfDay. For the other non-Normal types GetTypeOfDay
                        // has set holidayStyle, so it is not null here.
                        if (dayType != DayType.DayOfWeekHoliday && dayType != DayType.Normal && holidayStyle.SubStyle != null)
                        {
                            backColor = holidayStyle.SubStyle.BackColor;
                            foreColor = holidayStyle.SubStyle.ForeColor;
                            dayFont32 = new FontBuilder(CalendarUnitData.TransformFont(dayStyle.Font, holidayStyle.SubStyle.Bold, holidayStyle.SubStyle.UnderLine)).Create();
                            disposeFont = true;
                        }
                        else
                        {
                            SubStyle weekStyle = null;
                            GetWeekFlagOfDay(date, dayOfWeekStyles, ref weekStyle);
                            if (weekStyle != null)
                            {
                                backColor = weekStyle.BackColor;
                                foreColor = weekStyle.ForeColor;
                                dayFont32 = new FontBuilder(CalendarUnitData.TransformFont(dayStyle.Font, weekStyle.Bold, weekStyle.UnderLine)).Create();
                                disposeFont = true;
                            }
                        }
                    }
                    text = dayDay.ToString();
                }

                // Grid row index / 7 + 1 skips the title row.
                Rectangle dayRectangle = lines.GetContentRectangle(index % 7, index / 7 + 1);
                // Cells with empty text, which are hidden trailing days, never show focus.
                bool isFocusDate = dayDay == FocusDate.Day && dayMonth == FocusDate.Month && dayYear == FocusDate.Year && text != "";

                // Dotted and Box focus are drawn as a mark inside the cell by DrawInternalStyle,
                // whatever the bevel.
                if (FocusRectangle == FocusRectangle.Dotted || FocusRectangle == FocusRectangle.Box)
                {
                    DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, dayStyle.BorderColor, dayStyle.BorderStyle,
                                      dayStyle.Bevel, dayFont32, dayStyle.TextVAlign, dayStyle.TextHAlign, dayStyle.TextEffect,
                                      dayRectangle, text, false, drawFocus & isFocusDate, false, drawToday);
                }
                else if (dayStyle.Bevel.Width != 0)
                {
                    // With a bevelled day style, the focused cell is drawn with the same bevel but
                    // its width negated. No separate focus mark is drawn.
                    Bevel bevel = drawFocus & isFocusDate ?
                                  new Bevel(dayStyle.Bevel.Color, -dayStyle.Bevel.Width, dayStyle.Bevel.Lightness, dayStyle.Bevel.Darkness) :
                                  dayStyle.Bevel;
                    DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, dayStyle.BorderColor, dayStyle.BorderStyle,
                                      bevel, dayFont32, dayStyle.TextVAlign, dayStyle.TextHAlign, dayStyle.TextEffect,
                                      dayRectangle, text, false, false, false, drawToday);
                }
                else if (FocusRectangle == FocusRectangle.ThreeD)
                {
                    // ThreeD focus without a bevel paints an unselected focused cell in control
                    // colour with raised 3D edges. A selected focused cell keeps the selection
                    // colours.
                    if (isFocusDate & drawFocus && !isSelected)
                    {
                        backColor = SystemColors.Control;
                    }
                    DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, dayStyle.BorderColor, dayStyle.BorderStyle,
                                      dayStyle.Bevel, dayFont32, dayStyle.TextVAlign, dayStyle.TextHAlign, dayStyle.TextEffect,
                                      dayRectangle, text, false, isFocusDate & drawFocus, isFocusDate & drawFocus, drawToday);
                }
                else if (isFocusDate & drawFocus)
                {
                    // For the remaining FocusRectangle values, a focused cell turns into a
                    // control-coloured button. It is drawn raised when unselected and sunken when
                    // selected.
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlText;
                    DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, dayStyle.BorderColor, dayStyle.BorderStyle,
                                      dayStyle.Bevel, dayFont32, dayStyle.TextVAlign, dayStyle.TextHAlign, dayStyle.TextEffect,
                                      dayRectangle, text, false, true, !isSelected, drawToday);
                }
                else
                {
                    // An unfocused selected cell is drawn with the hatched pattern (isBackGrid)
                    // and sunken edges instead of the selection colours. The edges appear when
                    // FocusRectangle is FlatButton, per DrawInternalStyle.
                    if (isSelected)
                    {
                        backColor = SystemColors.Control;
                        foreColor = SystemColors.ControlText;
                    }
                    DrawInternalStyle(g32, backColor, enabled ? foreColor : SystemColors.GrayText, dayStyle.BorderColor, dayStyle.BorderStyle,
                                      dayStyle.Bevel, dayFont32, dayStyle.TextVAlign, dayStyle.TextHAlign, dayStyle.TextEffect,
                                      dayRectangle, text, isSelected, isSelected, false, drawToday);
                }

                if (disposeFont)
                {
                    dayFont32.Dispose();
                }
            }

            trailingFont32.Dispose();
            selectionFont32.Dispose();
        }

        /// <summary>
        /// Draws a cell through DrawStyle, then adds the today mark and the focus decoration inside
        /// the returned content rectangle. Nothing beyond DrawStyle is drawn when the border or
        /// bevel left no content area.
        /// </summary>
        private void DrawInternalStyle(Graphics g32, Color backColor, Color foreColor, Color borderColor, BorderStyle borderStyle, Bevel bevel,
                                       Font font32, AlignVertical alignVertial, AlignHorizontal alignHorizontal, TextEffect textEffect,
                                       Rectangle rectangle, string text, bool isBackGrid, bool drawFocus, bool isRaised, bool drawToday)
        {
            Rectangle contentRectangle = DrawStyle(g32, backColor, foreColor, borderColor, borderStyle, bevel, font32, alignVertial, alignHorizontal,
                                                   textEffect, rectangle, text, isBackGrid);
            if (contentRectangle == Rectangle.Empty)
            {
                return;
            }

            if (drawToday)
            {
                // The today mark is a 1-pixel frame in TodayMarkColor around the content. The
                // owner's today legend image is then drawn inside it, greyed when the view is
                // disabled.
                CalendarHelper.DrawRectangle(g32.DeviceContext.Handle, TodayMarkColor, contentRectangle);
                contentRectangle.Inflate(-1, -1);
                if (Owner != null && Owner.Owner != null)
                {
                    bool enabled = true;
                    if (IsAttached && !View.Enabled)
                    {
                        enabled = false;
                    }
                    Owner.Owner.TodayLegend.DrawTodayImage(g32, contentRectangle, !enabled);
                }
                if (contentRectangle.Width <= 0 || contentRectangle.Height <= 0)
                {
                    return;
                }
            }

            if (!contentRectangle.IsEmpty & drawFocus)
            {
                if (FocusRectangle == FocusRectangle.Dotted)
                {
                    // Dotted focus is a focus rectangle inset by 1 pixel.
                    CalendarHelper.DrawFocusRectangle(g32.DeviceContext.Handle, Rectangle.Inflate(contentRectangle, -1, -1));
                    return;
                }
                if (FocusRectangle == FocusRectangle.Box)
                {
                    // Box focus is a single-pixel frame in the inverse of the cell's background,
                    // so it stays visible on any fill.
                    CalendarHelper.DrawEdges(g32.DeviceContext.Handle, contentRectangle, BorderStyle.FixedSingle, CalendarHelper.Invert(backColor));
                    return;
                }
                // 3D edges are drawn only without a bevel, because a bevelled cell shows focus
                // through its inverted bevel instead. isRaised picks raised or sunken edges.
                if (bevel.Width == 0 &&
                    (FocusRectangle == FocusRectangle.ThreeD || FocusRectangle == FocusRectangle.FlatButton))
                {
                    CalendarHelper.DrawEdges(g32.DeviceContext.Handle, isRaised, contentRectangle, BorderStyle.Fixed3D, SystemColors.Control);
                }
            }
        }

        /// <summary>
        /// Draws a cell from the outside in: border (1 pixel per side for FixedSingle, 2 for
        /// Fixed3D), bevel, background (or the hatch pattern when isBackGrid), then the text inset
        /// by UNIT_MARGIN. It returns the area inside border and bevel, which is Rectangle.Empty
        /// when that area vanishes. The area is still returned when the margin leaves no room for
        /// text.
        /// </summary>
        public Rectangle DrawStyle(Graphics g32, Color backColor, Color foreColor, Color borderColor, BorderStyle borderStyle, Bevel bevel,
                                   Font font32, AlignVertical alignVertial, AlignHorizontal alignHorizontal, TextEffect textEffect,
                                   Rectangle rectangle, string text, bool isBackGrid)
        {
            CalendarHelper.DrawEdges(g32.DeviceContext.Handle, rectangle, borderStyle, borderColor);
            int borderWidth = borderStyle == BorderStyle.Fixed3D ? 2 : (borderStyle == BorderStyle.FixedSingle ? 1 : 0);
            rectangle.Inflate(-borderWidth, -borderWidth);
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return Rectangle.Empty;
            }

            bevel.Draw(g32, rectangle);
            int bevelWidth = Math.Abs(bevel.Width);
            rectangle.Inflate(-bevelWidth, -bevelWidth);
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return Rectangle.Empty;
            }

            Rectangle contentRectangle = rectangle;
            if (isBackGrid)
            {
                CalendarHelper.FillHatchRectangle(g32.DeviceContext.Handle, _cachePatternBrush, rectangle, SystemColors.ControlLight, SystemColors.ControlLightLight);
            }
            else
            {
                CalendarHelper.FillRectangle(g32.DeviceContext.Handle, backColor, rectangle);
            }

            rectangle.Inflate(-CalendarUnitData.UNIT_MARGIN, -CalendarUnitData.UNIT_MARGIN);
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return contentRectangle;
            }

            CalendarHelper.DrawStringSingleLine(g32.DeviceContext.Handle, text, font32, rectangle, alignHorizontal, alignVertial, textEffect, foreColor);
            return contentRectangle;
        }

        /// <summary>
        /// Parses a custom header pattern into items and renders them. y is the year, M the month,
        /// g the era name, e the era year, a backslash makes the next character literal, and every
        /// other character is literal text.
        /// </summary>
        [Serializable]
        internal class HeaderStr
        {
            [Serializable]
            private enum ItemType
            {
                Literal,
                Era,
                EraYear,
                Year,
                Month
            }

            [Serializable]
            private class HeaderItem
            {
                private ItemType _type;
                private string _text;
                private int _length;

                public HeaderItem(ItemType type, string text, int length)
                {
                    _type = type;
                    _text = text;
                    _length = length;
                }
                public HeaderItem(ItemType type, string text) : this(type, text, text.Length) { }
                public HeaderItem(ItemType type, int length) : this(type, "", length) { }

                public ItemType Type
                {
                    get { return _type; }
                }
                public string Text
                {
                    get { return _text; }
                }
                public int Length
                {
                    get { return _length; }
                }
            }

            /// <summary>
            /// Pattern letters that end a pending literal run and start a counted run.
            /// </summary>
            static char[] _keywords = new char[] { 'y', 'M', 'g', 'e', '\\' };
            /// <summary>
            /// Splits a run of count equal letters into items of at most 4 for y and M, 3 for g and
            /// 2 for e. Example: yyyyyy gives Year(4) followed by Year(2), and ggggg gives Era(3)
            /// then Era(2). Any other character yields no items.
            /// </summary>
            private static object[] CreateItem(char keyword, int count)
            {
                ArrayList list = new ArrayList();
                switch (keyword)
                {
                    case 'y':
                    {
                        for (int i = 0; i < count / 4; ++i)
                        {
                            list.Add(new HeaderItem(ItemType.Year, 4));
                        }
                        int mod = count%4;
                        if (mod > 0)
                        {
                            list.Add(new HeaderItem(ItemType.Year, mod));
                        }
                        break;
                    }
                    case 'M':
                    {
                        for (int i = 0; i < count/4; ++i)
                        {
                            list.Add(new HeaderItem(ItemType.Month, 4));
                        }
                        int mod = count%4;
                        if (mod > 0)
                        {
                            list.Add(new HeaderItem(ItemType.Month, mod));
                        }
                        break;
                    }
                    case 'g':
                    {
                        for (int i = 0; i < count/3; ++i)
                        {
                            list.Add(new HeaderItem(ItemType.Era, 3));
                        }
                        int mod = count%3;
                        if (mod > 0)
                        {
                            list.Add(new HeaderItem(ItemType.Era, mod));
                        }
                        break;
                    }
                    case 'e':
                    {
                        for (int i = 0; i < count/2; ++i)
                        {
                            list.Add(new HeaderItem(ItemType.EraYear, 2));
                        }
                        int mod = count%2;
                        if (mod > 0)
                        {
                            list.Add(new HeaderItem(ItemType.EraYear, mod));
                        }
                        break;
                    }
                }
                return list.ToArray();
            }

            /// <summary>
            /// Single pass over the pattern that groups identical pattern letters into runs and
            /// collects everything else into literal text. Example: "MMMM yyy" gives Month(4),
            /// Literal(" "), Year(3). Null or empty input gives an empty list.
            /// </summary>
            private static ArrayList ParseString(string format)
            {
                ArrayList items = new ArrayList();
                if (String.IsNullOrEmpty(format))
                {
                    return items;
                }
                int count = 0;
                char lastKeyword = '\0';
                bool isEscaping = false;
                string literalText = "";
                for (int i = 0; i < format.Length; i++)
                {
                    char keyword = format[i];
                    // The character after a backslash is added to the literal text, even if it is
                    // a pattern letter.
                    if (isEscaping)
                    {
                        isEscaping = false;
                        literalText += keyword;
                        continue;
                    }

                    // A different character ends the current run, which is emitted through
                    // CreateItem. A literal pending after the run cannot exist, because literals
                    // are flushed when a run starts.
                    if (count > 0 && lastKeyword != keyword)
                    {
                        items.AddRange(CreateItem(lastKeyword, count));
                        count = 0;
                    }
                    else if (count == 0 && literalText.Length > 0 && keyword.ToString().IndexOfAny(_keywords) != -1)
                    {
                        items.Add(new HeaderItem(ItemType.Literal, literalText));
                        literalText = "";
                    }
                    switch (keyword)
                    {
                        case 'M':
                        case 'e':
                        case 'g':
                        case 'y':
                        {
                            if (count == 0)
                            {
                                lastKeyword = keyword;
                            }
                            ++count;
                            break;
                        }
                        case '\\':
                            isEscaping = true;
                            break;
                        default:
                            literalText += keyword;
                            break;
                    }
                }

                // At the end either a run or literal text is pending, never both.
                if (count > 0)
                {
                    items.AddRange(CreateItem(lastKeyword, count));
                }
                else if (literalText.Length > 0)
                {
                    items.Add(new HeaderItem(ItemType.Literal, literalText));
                }

                return items;
            }

            /// <summary>
            /// Renders the pattern for a month. Era items and the calendar's era year are evaluated
            /// on the month's last day. When that day cannot be built, as in years 0 and 10000, era
            /// names are omitted and era years fall back to the plain year. Month items: 1-2
            /// letters give the padded number, 3 the abbreviated name, 4 the full name. Year items:
            /// 1-2 letters give year % 100 padded, 3 the full year, 4 the year padded to 4 digits,
            /// so year 2345 with yy gives 45 and year 5 with yyyy gives 0005.
            /// </summary>
            public static string GetText(int year, int month, string headerFormat)
            {
                ArrayList items = ParseString(headerFormat);
                if (items == null || items.Count == 0)
                {
                    return string.Empty;
                }

                StringBuilder text = new StringBuilder();
                bool exceedGregorianRange = false;
                DateTime dt = DateTime.Today;

                try
                {
                    dt = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                }
                catch
                {
                    exceedGregorianRange = true;
                }

                if (items.Count > 0)
                {
                    DateTimeCultureInfo calendarInfo = CalendarHelper.DateTimeCultureInfo;
                    for (int i = 0; i < items.Count; ++i)
                    {
                        EraInfo eraInfo = calendarInfo.Calendar.GetEraInfo(dt);
                        HeaderItem item = (HeaderItem)items[i];
                        switch (item.Type)
                        {
                            case ItemType.Era:
                            {
                                // An era is written only for a valid date with era information and
                                // a non-negative calendar year. Length 1 gives the symbol, 2 the
                                // abbreviation, 3 the full name.
                                if (exceedGregorianRange == false && eraInfo != null && calendarInfo.Calendar.GetYear(dt) >= 0)
                                {
                                    if (item.Length == 1)
                                    {
                                        text.Append(eraInfo.SymbolEraName);
                                    }
                                    else if (item.Length == 2)
                                    {
                                        text.Append(eraInfo.AbbreviatedEraName);
                                    }
                                    else
                                    {
                                        text.Append(eraInfo.EraName);
                                    }
                                }
                                break;
                            }
                            case ItemType.EraYear:
                            {
                                if (exceedGregorianRange == false && eraInfo != null && calendarInfo.Calendar.GetYear(dt) >= 0)
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", calendarInfo.Calendar.GetYear(dt));
                                }
                                else
                                {
                                    // Fallback era year: the Gregorian year, plain for one letter
                                    // and padded to 4 digits otherwise.
                                    text.Append(item.Length == 1 ? year.ToString() : string.Format("{0:d4}", year));
                                }
                                break;
                            }
                            case ItemType.Month:
                            {
                                if (item.Length <= 2)
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", month);
                                }
                                else if (item.Length == 3)
                                {
                                    text.Append(calendarInfo.AbbreviatedMonthNames[month - 1]);
                                }
                                else
                                {
                                    text.Append(calendarInfo.MonthNames[month - 1]);
                                }
                                break;
                            }
                            case ItemType.Year:
                            {
                                if (item.Length <= 2)
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", year % 100);
                                }
                                else if (item.Length == 3)
                                {
                                    text.Append(year.ToString());
                                }
                                else
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", year);
                                }
                                break;
                            }
                            default:
                            {
                                text.Append(item.Text);
                                break;
                            }
                        }
                    }
                }
                return text.ToString();
            }

            /// <summary>
            /// Renders the pattern with a fixed sample date to get representative text for
            /// measuring the header. Era years are always written as the 4-digit Gregorian year,
            /// unlike GetText.
            /// </summary>
            internal static string GetEntireText(string headerFormat)
            {
                ArrayList items = ParseString(headerFormat);
                if (items == null || items.Count == 0)
                {
                    return string.Empty;
                }

                StringBuilder text = new StringBuilder();
                // NOTE use an arbitrary date.
                DateTime date = new DateTime(2002, 12, 22);

                if (items.Count > 0)
                {
                    DateTimeCultureInfo calendarInfo = CalendarHelper.DateTimeCultureInfo;
                    for (int i = 0; i < items.Count; ++i)
                    {
                        HeaderItem item = (HeaderItem)items[i];
                        switch (item.Type)
                        {
                            case ItemType.Era:
                            {
                                EraInfo eraInfo = calendarInfo.Calendar.GetEraInfo(date);
                                if (eraInfo == null)
                                {
                                    break;
                                }
                                if (item.Length == 1)
                                {
                                    text.Append(eraInfo.SymbolEraName);
                                }
                                else if (item.Length == 2)
                                {
                                    text.Append(eraInfo.AbbreviatedEraName);
                                }
                                else
                                {
                                    text.Append(eraInfo.EraName);
                                }
                                break;
                            }
                            case ItemType.EraYear:
                            {
                                text.AppendFormat("{0:d4}", date.Year);
                                break;
                            }
                            case ItemType.Month:
                            {
                                if (item.Length <= 2)
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", date.Month);
                                }
                                else if (item.Length == 3)
                                {
                                    text.Append(calendarInfo.AbbreviatedMonthNames[date.Month - 1]);
                                }
                                else
                                {
                                    text.Append(calendarInfo.MonthNames[date.Month - 1]);
                                }
                                break;
                            }
                            case ItemType.Year:
                            {
                                if (item.Length <= 2)
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", date.Year % 100);
                                }
                                else if (item.Length == 3)
                                {
                                    text.Append(date.Year.ToString());
                                }
                                else
                                {
                                    text.AppendFormat("{0:d" + item.Length + "}", date.Year);
                                }
                                break;
                            }
                            default:
                            {
                                text.Append(item.Text);
                                break;
                            }
                        }
                    }
                }
                return text.ToString();
            }
        }
        #endregion

        #region Methods (internal & private)
        /// <summary>
        /// Changes the focus date without scrolling or repainting, clamping it into
        /// MinDate..MaxDate. It returns true and raises FocusDateChanged only when the value
        /// changed, and leaves repainting to the caller. Year and Month are not changed, so the
        /// focus can lie outside the displayed month.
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

            if (focusDate != FocusDate)
            {
                _focusDate = focusDate;
                OnFocusDateChanged(EventArgs.Empty);
                return true;
            }
            return false;
        }
        #endregion

        #region EventHandler
        public event EventHandler FocusDateChanged;

        /// <summary>
        /// Raises FocusDateChanged when at least one handler is attached.
        /// </summary>
        protected virtual void OnFocusDateChanged(EventArgs e)
        {
            if (FocusDateChanged != null)
            {
                FocusDateChanged(this, e);
            }
        }

        public event EventHandler SelectedDateChanged;

        /// <summary>
        /// Raises SelectedDateChanged when at least one handler is attached. The SelectedDate
        /// setter reaches it through OnOneSelectionModeDateChanged.
        /// </summary>
        protected virtual void OnSelectedDateChanged(EventArgs e)
        {
            if (SelectedDateChanged != null)
            {
                SelectedDateChanged(this, e);
            }
        }
        #endregion

        #region PointTo
        /// <summary>
        /// Returns the week number shown in the week-number cell under point, or -1 when no index
        /// rectangle contains it or that row has no number. The numbers are computed exactly as in
        /// DrawWeekIndex, so a hit returns the same value that is painted there.
        /// </summary>
        public int PointToWeekIndex(Point point)
        {
            Rectangle[] pRec = new Rectangle[Lines.IndexRectangles.Count];
            Lines.IndexRectangles.CopyTo(pRec);
            int firstDayOfWeek = InternalFirstDayOfWeek;
            int pre, post;
            GetUnDisplayTrailingDays(out pre, out post);
            int start = pre < 7 ? 1 : 2;
            int end = post == 14 ? 4 : post < 7 ? 6 : 5;
            // wIndex work.
            int wIndex = GetWeekIndex(Year, Month, 1, firstDayOfWeek, false);                                 // get week number of first day this month.
            if (pre == 0 && EmptyRows == EmptyRows.Auto)
            {
                int firstWeekday = (Year > 0 && Year < 10000)
                                       ? (int) (new DateTime(Year, Month, 1).DayOfWeek)
                                       : MonthDataCollection.OutsideYearFirstWeekday[Month - 1];
                int yearMonthsCount = (Year > 0 && Year < 10000)
                                          ? DateTime.DaysInMonth(Year, Month)
                                          : MonthDataCollection.OutsideYearMonthsCount[Month - 1];
                if (firstWeekday == firstDayOfWeek && yearMonthsCount == 28)
                {
                    wIndex = wIndex - 1;
                }
            }
            int yearLastIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, false);                            // get week number of last day this year
            // Rows outside start..end, including title row 0, keep -1.
            int[] iSrc = new int[] { -1, -1, -1, -1, -1, -1, -1 };
            for (int i = start; i <= end; ++i)
            {
                if (wIndex == yearLastIndex)
                {
                    wIndex = GetWeekIndex(Year, 12, 31, firstDayOfWeek, true);
                    iSrc[i] = wIndex;

                    if (wIndex > 1)
                    {
                        wIndex = 1;
                    }
                    else
                    {
                        ++wIndex;
                    }
                }
                else
                {
                    iSrc[i] = wIndex;
                    ++wIndex;
                }
            }

            for (int i = 0; i < pRec.Length; ++i)
            {
                if (pRec[i].Contains(point))
                {
                    return iSrc[i];
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the weekday of the title cell under point, using the same column rotation as
        /// DrawWeek. Example: with Monday (1) first, column 6 maps to (1 + 6) % 7 = 0, Sunday. When
        /// no title cell contains the point, n stays -1 and is cast to DayOfWeek as is.
        /// </summary>
        public DayOfWeek PointToDayOfWeekTitle(Point point)
        {
            Rectangle[] pRec = new Rectangle[((ArrayList)Lines.ContentRectangles[0]).Count];
            ((ArrayList)Lines.ContentRectangles[0]).CopyTo(pRec);
            int firstDayOfWeek = InternalFirstDayOfWeek;
            int i;
            int n = -1;
            for (i = 0; i < pRec.Length; ++i)
            {
                if (pRec[i].Contains(point))
                {
                    n = (firstDayOfWeek + i) % 7;
                    break;
                }
            }

            return (DayOfWeek)n;
        }
        #endregion

        /// <summary>
        /// Keeps only the dates that the current AllowSelection permits, in their original order.
        /// Workday keeps Normal and ForcedWorkday days, and Holiday keeps the four holiday types.
        /// With Default the input array itself is returned, not a copy.
        /// </summary>
        internal DateTime[] FilterDateByAllowSelectionSetting(DateTime[] days)
        {
            if (AllowSelection == AllowSelection.Default)
            {
                return days;
            }

            List<DateTime> dates = new List<DateTime>();
            HolidayStyle holidayStyle = null;
            object holiday = null;
            for (int i = 0; i < days.Length; i++)
            {
                DayType dayType = GetTypeOfDay(days[i], ref holidayStyle, out holiday);

                if (AllowSelection == AllowSelection.Workday &&
                        (dayType == DayType.Normal || dayType == DayType.ForcedWorkday))
                {
                    dates.Add(days[i]);
                }
                else if (AllowSelection == AllowSelection.Holiday &&
                              (dayType == DayType.ForcedHoliday || dayType == DayType.Holiday ||
                               dayType == DayType.DayOfWeekHoliday || dayType == DayType.OverriddenHoliday))
                {
                    dates.Add(days[i]);
                }
            }
            return dates.ToArray();
        }
    }
}
