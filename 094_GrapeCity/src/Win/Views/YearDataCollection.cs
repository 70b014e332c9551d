/*
 * Keeps the row of year panes that a year-month calendar shows, along with the settings those
 * panes share. The number of panes follows CalendarDimensions, between 1 and 12. Each nested
 * YearData pane forwards its properties to this collection while it has an owner, and some of them
 * go on to the CalendarData that owns the collection. A DateSelector is created on first use. Its
 * selection and focus events redraw the affected cells, scroll the view and then raise this
 * collection's own events. Whenever dates, dimensions or the year type change, UpdateYearViews
 * works out the first year to show, numbers the panes in order and reports the new date range and
 * scroll bar values to the view.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using Bevel = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Bevel;
    /// <summary>
    /// Also serves as the IDateSelectable source for its own DateSelector. All three interface
    /// methods hand the question to pane 0, because every owned pane uses the same selector and the
    /// same date limits.
    /// </summary>
    internal class YearDataCollection : CollectionBase, IDateSelectable
    {
        /// <summary>
        /// Read back by each owned pane through its AllowSelection override. The setter validates
        /// the value and filters the current selection.
        /// </summary>
        AllowSelection _allowSelection;
        /// <summary>
        /// Chooses between calendar years and fiscal years. With Fiscal, every year calculation
        /// below starts the year at FirstFiscalMonth, or at April when that is None.
        /// </summary>
        CalendarYear _calendarYear;
        /// <summary>
        /// Start month of a fiscal year. It only has an effect while CalendarYear is Fiscal, and
        /// Months.None is treated as April.
        /// </summary>
        Months _firstFiscalMonth;
        FocusRectangle _focusRectangle;
        int _headerHeight;
        CalendarData _owner;
        /// <summary>
        /// Created on first read of Selector, not in the constructor, so that it picks up the
        /// MinDate and MaxDate in force at that moment.
        /// </summary>
        DateSelector _selector;
        /// <summary>
        /// Created on first read of YearMonthFormat. While it is held, its PropertyChanged event is
        /// subscribed so that format edits refresh the layout.
        /// </summary>
        YearMonthFormat _yearMonthFormat;
        /// <summary>
        /// Default grid of seven lines, all with LineStyle.None and the ControlDark colour, stored
        /// here and exposed through DefaultLines.
        /// </summary>
        Grid _defaultLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        VerticalFlags.Both);
        FlatStyle _flatStyle = FlatStyle.Flat;
        Padding _innerMargins = new Padding(8, 0, 8, 0);
        /// <summary>
        /// Starts at 1 by 1, which matches the single pane added by the constructor.
        /// </summary>
        Size _calendarDimensions = new Size(1, 1);
        /// <summary>
        /// Starts at the full DateTime range, so no date is excluded until MinDate or MaxDate is
        /// narrowed.
        /// </summary>
        DateTime _maxDate = DateTime.MaxValue;
        DateTime _minDate = DateTime.MinValue;
        /// <summary>
        /// Passed through to each pane as its ScrollRate. Zero is allowed, negative values are
        /// rejected by the setter.
        /// </summary>
        int _scrollRate = 1;
        bool _showContextMenu = true;
        bool _showHeader = true;
        CalendarNavigators _showNavigator = CalendarNavigators.Outlook;
        /// <summary>
        /// Non-negative delay value, 500 by default, shared by the panes through their TipInterval
        /// override.
        /// </summary>
        int _tipInterval = 500;

        /// <summary>
        /// Requires a non-null owner, because nearly every setter reads Owner.IsAttached or
        /// Owner.View. Adds one pane so that this[0], which many members read without checking,
        /// exists from the start.
        /// </summary>
        public YearDataCollection(CalendarData owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            this._owner = owner;
            Add(new YearData());
        }

        /// <summary>
        /// Detaches the selected-date, focused-date and selection-canceled handlers from the
        /// selector, but only if the selector was ever created.
        /// </summary>
        public virtual void Dispose()
        {
            if (this._selector != null)
            {
                this._selector.SelectedDateChanged -= OnSelectorSelectedDateChanged;
                this._selector.FocusedDateChanged -= OnSelectorFocusedDateChanged;
                this._selector.SelectionCanceled -= OnSelectorSelectionCanceled;
            }
        }

        /// <summary>
        /// Raised after a selection change, once the old and new cells have been redrawn.
        /// </summary>
        public event EventHandler SelectedDateChanged;
        /// <summary>
        /// Raised from two places: after the selector's focus changes and the view has scrolled,
        /// and after the selector's internal focused item changes.
        /// </summary>
        public event EventHandler FocusedDateChanged;

        public CalendarData Owner
        {
            get { return this._owner; }
            set { this._owner = value; }
        }

        /// <summary>
        /// Returns null instead of throwing when an element is not a nested YearData. An index that
        /// is out of range still throws from InnerList.
        /// </summary>
        public YearData this[int index]
        {
            get { return this.InnerList[index] as YearData; }
        }

        /// <summary>
        /// This and the other pass-through style properties keep no state here. They read and write
        /// the owning CalendarData, so all panes show the same values.
        /// </summary>
        public string[] ActiveHolidayStyles
        {
            get { return Owner.ActiveHolidayStyles; }
            set { Owner.ActiveHolidayStyles = value; }
        }

        /// <summary>
        /// Throws InvalidEnumArgumentException for undefined values. A repeated value is ignored.
        /// </summary>
        public AllowSelection AllowSelection
        {
            get { return this._allowSelection; }
            set
            {
                if (!Enum.IsDefined(typeof(AllowSelection), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSelection));

                if (this._allowSelection != value)
                {
                    this._allowSelection = value;

                    // Only pane 0 is told to filter the selection. The panes share one selector,
                    // so one call is enough for all of them.
                    this[0].FiltrateSelectDate();
                }
            }
        }

        /// <summary>
        /// The number of panes is Width times Height and must be between 1 and 12. For example, 3
        /// by 5 gives 15 and throws ArgumentException, while 0 by 4 gives 0 and also throws.
        /// </summary>
        public Size CalendarDimensions
        {
            get { return this._calendarDimensions; }
            set
            {
                if (value.Width * value.Height < 1 || value.Width * value.Height > 12)
                    throw new ArgumentException("Invalid value.");

                if (value != this._calendarDimensions)
                {
                    this._calendarDimensions = value;
                    // Positive values mean panes must be added, negative values mean panes must be
                    // removed from the end. Going from 1 pane to 2 by 2 gives 4 - 1 = 3, so three
                    // panes are added. Going from 4 panes to 1 by 2 gives -2, so the last two are
                    // removed.
                    int count = this._calendarDimensions.Width * this._calendarDimensions.Height - this.Count;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                            Add(new YearData());
                    }
                    if (count < 0)
                    {
                        for (int i = 0; i < -count; i++)
                            Remove(this[this.Count - 1]);
                    }

                    // Pane years are renumbered for the new count. The view is told about the new
                    // date range only when the first year moved, but the layout is refreshed in
                    // every case.
                    if (UpdateYearViews() && Owner.IsAttached)
                    {
                        int firstYear, firstMonth, lastYear, lastMonth;
                        GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth);
                        // Year 0 and year 10000 cannot be built as DateTime values, so they are
                        // replaced with the earliest and latest representable dates when forming
                        // the range passed to OnScrolled.
                        DateTime startDate = firstYear == 0 ? new DateTime(1, 1, 1) : new DateTime(firstYear, firstMonth, 1);
                        DateTime endDate = lastYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(lastYear, lastMonth, DateTime.DaysInMonth(lastYear, lastMonth));
                        Owner.View.OnScrolled(new ScrolledEventArgs(startDate, endDate));
                    }
                    Owner.RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Switching between calendar and fiscal years changes which months each pane covers. The
        /// panes are renumbered, and the range is reported only if the first year changed and the
        /// owner is attached.
        /// </summary>
        public CalendarYear CalendarYear
        {
            get { return this._calendarYear; }
            set
            {
                if (!Enum.IsDefined(typeof(CalendarYear), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarYear));

                if (value != this._calendarYear)
                {
                    this._calendarYear = value;
                    if (UpdateYearViews())
                    {
                        int firstYear, firstMonth, lastYear, lastMonth;
                        GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth);
                        DateTime startDate = firstYear == 0 ? new DateTime(1, 1, 1) : new DateTime(firstYear, firstMonth, 1);
                        DateTime endDate = lastYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(lastYear, lastMonth, DateTime.DaysInMonth(lastYear, lastMonth));

                        if (Owner.IsAttached)
                        {
                            Owner.View.OnScrolled(new ScrolledEventArgs(startDate, endDate));
                        }
                    }
                }
            }
        }

        public Style ControlStyle
        {
            get { return Owner.ControlStyle; }
            set { Owner.ControlStyle = value; }
        }

        internal Grid DefaultLines
        {
            get { return this._defaultLines; }
            set { this._defaultLines = value; }
        }

        /// <summary>
        /// Changing the start month repaints the whole client area but does not renumber the panes
        /// here.
        /// </summary>
        public Months FirstFiscalMonth
        {
            get { return this._firstFiscalMonth; }
            set
            {
                if (!Enum.IsDefined(typeof(Months), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(Months));

                if (this._firstFiscalMonth != value)
                {
                    this._firstFiscalMonth = value;

                    if (Owner.IsAttached)
                    {
                        Owner.View.Refresh(Owner.View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// No enum check is made here. The layout is rebuilt only if the style changed and the
        /// owner is attached.
        /// </summary>
        public FlatStyle FlatStyle
        {
            get { return this._flatStyle; }
            set
            {
                if (this._flatStyle != value)
                {
                    this._flatStyle = value;

                    if (Owner.IsAttached)
                    {
                        Owner.RefreshLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Undefined values throw. Because only drawing depends on this value, a change needs just
        /// a repaint of the client area, not a layout pass.
        /// </summary>
        public FocusRectangle FocusRectangle
        {
            get { return this._focusRectangle; }
            set
            {
                if (!Enum.IsDefined(typeof(FocusRectangle), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(FocusRectangle));

                if (this._focusRectangle != value)
                {
                    this._focusRectangle = value;

                    if (Owner.IsAttached)
                    {
                        this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Negative heights throw ArgumentOutOfRangeException. Zero is accepted. A change triggers
        /// a layout refresh without checking whether the owner is attached.
        /// </summary>
        public int HeaderHeight
        {
            get { return this._headerHeight; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("HeaderHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "HeaderHeight", value.ToString(), 0));

                if (this._headerHeight != value)
                {
                    this._headerHeight = value;

                    Owner.RefreshLayout();
                }
            }
        }

        public Style HeaderStyle
        {
            get { return Owner.HeaderStyle; }
            set { Owner.HeaderStyle = value; }
        }

        public HolidayStyleCollection HolidayStyles
        {
            get { return Owner.HolidayStyles; }
            set { Owner.HolidayStyles = value; }
        }

        /// <summary>
        /// Padding is a value type, so Equals compares all four sides. The default is 8 on the left
        /// and right and 0 on the top and bottom.
        /// </summary>
        public Padding InnerMargins
        {
            get { return this._innerMargins; }
            set
            {
                if (!this._innerMargins.Equals(value))
                {
                    this._innerMargins = value;
                    Owner.RefreshLayout();
                }
            }
        }

        public Style ItemStyle
        {
            get { return Owner.ItemStyle; }
            set { Owner.ItemStyle = value; }
        }

        public virtual Grid Lines
        {
            get { return Owner.Lines; }
            set { Owner.Lines = value; }
        }

        /// <summary>
        /// Must not be earlier than MinDate. To move the whole range later, set MaxDate first. For
        /// example, going from 2000–2010 to 2020–2030 by setting MinDate to 2020 first would throw,
        /// because 2020 is later than the old MaxDate of 2010.
        /// </summary>
        public DateTime MaxDate
        {
            get { return this._maxDate; }
            set
            {
                if (value < MinDate)
                    throw new ArgumentOutOfRangeException("MaxDate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxDate", value.ToString(), this.MinDate));

                if (this._maxDate != value)
                {
                    this._maxDate = value;
                    // Setting Selector here creates the selector if it does not exist yet. The
                    // selector's limit is updated before the selection is filtered, and the
                    // filtering uses the new limit.
                    this.Selector.MaxDate = value;

                    // Filters the selection against the new limit, then renumbers the panes so
                    // that they stay inside the allowed years and keep the focused date in view.
                    this[0].FiltrateSelectDate();
                    this.OnMinDateOrMaxDateChanged();

                    if (Owner.IsAttached)
                    {
                        this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// The mirror of MaxDate: a value later than MaxDate throws. To move the whole range
        /// earlier, set MinDate first.
        /// </summary>
        public DateTime MinDate
        {
            get { return this._minDate; }
            set
            {
                if (value > MaxDate)
                    throw new ArgumentOutOfRangeException("MinDate", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinDate", value.ToString(), this.MaxDate));

                if (this._minDate != value)
                {
                    this._minDate = value;
                    this.Selector.MinDate = value;

                    this[0].FiltrateSelectDate();
                    this.OnMinDateOrMaxDateChanged();

                    if (Owner.IsAttached)
                    {
                        this.Owner.View.Refresh(this.Owner.View.ClientRectangle, false);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike most setters here, this one has no equality check, so assigning the current value
        /// again still rebuilds the scroll bar when the conditions below hold.
        /// </summary>
        public int ScrollRate
        {
            get { return this._scrollRate; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("ScrollRate", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "ScrollRate", value.ToString(), 0));

                this._scrollRate = value;

                // The scroll bar is recomputed only for a year-month calendar that is attached and
                // shows Buttons or ScrollBar navigation. In other states only the stored value
                // changes.
                if (Owner.CalendarType == CalendarType.YearMonth)
                {
                    if (Owner.IsAttached)
                    {
                        if (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar)
                        {
                            int mininum, maxinum, currentValue, smallChange, largeChange;
                            GenerateInformationForScrollBar(out mininum, out maxinum, out currentValue, out smallChange, out largeChange);
                            Owner.View.SetScrollBar(mininum, maxinum, smallChange, largeChange, currentValue);
                        }
                    }
                }
            }
        }

        public virtual SubStyle SelectionStyle
        {
            get { return Owner.SelectionStyle; }
            set { Owner.SelectionStyle = value; }
        }

        /// <summary>
        /// Lazily builds the selector and subscribes four handlers. Any member that touches
        /// Selector, including the MinDate and MaxDate setters, can cause it to be created.
        /// </summary>
        public virtual DateSelector Selector
        {
            get
            {
                if (this._selector == null)
                {
                    this._selector = this.CreateSelector();
                    this._selector.SelectedDateChanged += new SelectedDateChangedEventHandler(OnSelectorSelectedDateChanged);
                    this._selector.FocusedDateChanged += new FocusedDateChangedEventHandler(OnSelectorFocusedDateChanged);
                    this._selector.SelectionCanceled += new EventHandler(OnSelectorSelectionCanceled);
                    this._selector.InternalFocusedItemChanged += new EventHandler(OnSelectorInternalFocusedItemChanged);
                }

                return this._selector;
            }
        }

        public bool ShowContextMenu
        {
            get { return this._showContextMenu; }
            set { this._showContextMenu = value; }
        }

        public bool ShowHeader
        {
            get { return this._showHeader; }
            set
            {
                if (value != this._showHeader)
                {
                    this._showHeader = value;

                    Owner.RefreshLayout();
                }
            }
        }

        /// <summary>
        /// Undefined values throw. The scroll bar and layout are refreshed only when the owner's
        /// CalendarType is YearMonth. The scroll bar is also only refreshed while attached with
        /// Buttons or ScrollBar navigation.
        /// </summary>
        public CalendarNavigators ShowNavigator
        {
            get { return this._showNavigator; }
            set
            {
                if (!Enum.IsDefined(typeof(CalendarNavigators), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(CalendarNavigators));

                if (value != this._showNavigator)
                {
                    this._showNavigator = value;

                    if (Owner.CalendarType == CalendarType.YearMonth)
                    {
                        if (Owner.IsAttached)
                        {
                            if (this.ShowNavigator == CalendarNavigators.Buttons || this.ShowNavigator == CalendarNavigators.ScrollBar)
                            {
                                int mininum, maxinum, currentValue, smallChange, largeChange;
                                GenerateInformationForScrollBar(out mininum, out maxinum, out currentValue, out smallChange, out largeChange);
                                Owner.View.SetScrollBar(mininum, maxinum, smallChange, largeChange, currentValue);
                            }
                        }

                        Owner.RefreshLayout();
                    }
                }
            }
        }

        public virtual StyleCollection Styles
        {
            get { return Owner.Styles; }
            set { Owner.Styles = value; }
        }

        public virtual SubStyleCollection SubStyles
        {
            get { return Owner.SubStyles; }
            set { Owner.SubStyles = value; }
        }

        /// <summary>
        /// Non-negative. A change is stored without any refresh.
        /// </summary>
        public virtual int TipInterval
        {
            get { return this._tipInterval; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException("TipInterval", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "TipInterval", value.ToString(), 0));

                this._tipInterval = value;
            }
        }

        public SubStyle TrailingStyle
        {
            get { return Owner.TrailingStyle; }
            set { Owner.TrailingStyle = value; }
        }

        public bool UseControlStyle
        {
            get { return Owner.UseControlStyle; }
            set { Owner.UseControlStyle = value; }
        }

        /// <summary>
        /// The first read creates a default format, subscribes to its changes and, if attached,
        /// refreshes the layout. Later reads return the same instance.
        /// </summary>
        public YearMonthFormat YearMonthFormat
        {
            get
            {
                if (this._yearMonthFormat == null)
                {
                    this._yearMonthFormat = new YearMonthFormat();
                    this._yearMonthFormat.PropertyChanged += this.YearMonthFormat_PropertyChanged;

                    if (Owner.IsAttached)
                        this.Owner.RefreshLayout();
                }
                return this._yearMonthFormat;
            }
            set
            {
                if (this._yearMonthFormat != null)
                    this._yearMonthFormat.PropertyChanged -= this.YearMonthFormat_PropertyChanged;

                // Assigning null installs a fresh default format instead of leaving the field
                // empty. The handler is moved from the old instance to the new one, so at most one
                // instance stays subscribed.
                this._yearMonthFormat = (value == null) ? new YearMonthFormat() : value;
                this._yearMonthFormat.PropertyChanged += this.YearMonthFormat_PropertyChanged;

                if (Owner.IsAttached)
                    this.Owner.RefreshLayout();
            }
        }

        /// <summary>
        /// Any property change on the current format triggers a layout refresh while the owner is
        /// attached.
        /// </summary>
        private void YearMonthFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Owner.IsAttached)
                this.Owner.RefreshLayout();
        }

        void OnFocusedDateChanged(EventArgs e)
        {
            if (FocusedDateChanged != null)
            {
                FocusedDateChanged(this, e);
            }
        }

        /// <summary>
        /// Shared follow-up for the MinDate and MaxDate setters. It renumbers the panes, reports
        /// the new visible range if the first year moved, and then resynchronises the selector's
        /// focus.
        /// </summary>
        void OnMinDateOrMaxDateChanged()
        {
            bool result = UpdateYearViews();
            if (result && Owner.IsAttached)
            {
                int firstYear, firstMonth, lastYear, lastMonth;
                GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth);
                DateTime startDate = firstYear == 0 ? new DateTime(1, 1, 1) : new DateTime(firstYear, firstMonth, 1);
                DateTime endDate = lastYear == 10000 ? new DateTime(9999, 12, 31) : new DateTime(lastYear, lastMonth, DateTime.DaysInMonth(lastYear, lastMonth));

                Owner.View.OnScrolled(new ScrolledEventArgs(startDate, endDate));
            }

            // Assigns the selector's own FocusedItem back to InternalFocusedItem, after the panes
            // have been renumbered.
            this.Selector.InternalFocusedItem = this.Selector.FocusedItem;
        }

        /// <summary>
        /// Returns the index of the pane whose year covers the date, or -1. With a fiscal start in
        /// April, a pane for 2020 spans April 2020 to March 2021. A date in February 2021 is past
        /// the first month and before the last, so that pane's index is returned.
        /// </summary>
        public int IndexOf(DateTime date)
        {
            int fiscalFirstMonth = 1;
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                // In fiscal mode an unset start month (None) falls back to April. The same rule is
                // repeated in every year calculation of this class.
                fiscalFirstMonth = (FirstFiscalMonth == Months.None) ? (int)Months.April : (int)FirstFiscalMonth;
            }
            for (int i = 0; i < Count; i++)
            {
                // A pane in year zero reports 0 here, not the year of its stored Value.
                int firstYear = this[i].IsInYearZero ? 0 : this[i].Value.Year;
                int firstMonth = fiscalFirstMonth;
                int lastMonth = fiscalFirstMonth - 1;
                int lastYear = firstYear;
                // With a calendar year (start month 1), the previous month is 0, so the year ends
                // in December of the same year. Otherwise it ends in the month before the start
                // month of the next year. For example, start month 7 gives 2020-07 to 2021-06.
                if (lastMonth == 0)
                {
                    lastMonth = 12;
                }
                else
                {
                    lastYear++;
                }
                if (date.Year > firstYear || (date.Year == firstYear && date.Month >= firstMonth))
                {
                    if (date.Year < lastYear || (date.Year == lastYear && date.Month <= lastMonth))
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Never returns null. With no ControlStyle, a default window-coloured style is built with
        /// the owner's font. With a style that has no font, a clone gets the owner's font, so the
        /// stored style is left unchanged.
        /// </summary>
        public Style GetControlStyle()
        {
            if (this.ControlStyle == null)
            {
                return new Style(SystemColors.Window, Bevel.Default, SystemColors.WindowFrame, System.Windows.Forms.BorderStyle.None, this.Owner.Font, TextEffect.Flat, SystemColors.WindowText, AlignHorizontal.Center, AlignVertical.Middle);
            }
            else if (this.ControlStyle.Font == null)
            {
                Style style = (Style)this.ControlStyle.Clone();
                style.Font = this.Owner.Font;

                return style;
            }
            return this.ControlStyle;
        }

        /// <summary>
        /// Computes the first and last month covered by all panes together. With 3 panes, 2020 as
        /// the first year and an April start, the range is 2020-04 to 2023-03. When inMaxMin is
        /// true, the range is then clamped to MinDate and MaxDate.
        /// </summary>
        internal void GetDateRange(out int firstYear, out int firstMonth, out int lastYear, out int lastMonth, bool inMaxMin)
        {
            DateTime start = this[0].Value;
            firstYear = this[0].IsInYearZero ? 0 : start.Year;
            lastYear = firstYear + this.Count - 1;
            int fiscalFirstMonth = 1;
            if (CalendarYear == CalendarYear.Fiscal)
            {
                fiscalFirstMonth = (FirstFiscalMonth == Months.None) ? (int)Months.April : (int)FirstFiscalMonth;
            }
            firstMonth = fiscalFirstMonth;
            // A start month of 1 keeps the last year and ends in December. Any other start moves
            // the end into the following year, at the month before the start.
            if (firstMonth - 1 == 0)
            {
                lastMonth = 12;
            }
            else
            {
                lastYear = lastYear + 1;
                lastMonth = fiscalFirstMonth - 1;
            }

            // Clamping pulls the start up to MinDate when it is earlier. For example, a start of
            // 2020-04 with MinDate 2021-02 becomes 2021-02.
            if (inMaxMin)
            {
                if ((firstYear < this.MinDate.Year) || (firstYear == this.MinDate.Year && firstMonth < this.MinDate.Month))
                {
                    firstYear = this.MinDate.Year;
                    firstMonth = this.MinDate.Month;
                }
                // If the end year is not positive or falls before the clamped start, it is rebuilt
                // from the clamped start and the pane count. It is moved one more year when the
                // year ends in the month before a fiscal start.
                if (lastYear <=0 || lastYear < firstYear)
                {
                    lastYear = firstYear + this.Count - 1;
                    if (lastMonth == fiscalFirstMonth -1)
                    {
                        lastYear = lastYear + 1;
                    }
                }
                // Finally caps the end at MaxDate's year and month when it lies beyond them.
                if (lastYear > this.MaxDate.Year || (lastYear == this.MaxDate.Year && lastMonth > this.MaxDate.Month))
                {
                    lastYear = this.MaxDate.Year;
                    lastMonth = this.MaxDate.Month;
                }
            }
        }

        /// <summary>
        /// Convenience overload that always clamps to MinDate and MaxDate. The scrolled-range
        /// reports and GetScrollDistance use this one.
        /// </summary>
        public void GetDateRange(out int firstYear, out int firstMonth, out int lastYear, out int lastMonth)
        {
            GetDateRange(out firstYear, out firstMonth, out lastYear, out lastMonth, true);
        }

        /// <summary>
        /// Builds a month-level selector with the current limits and this collection as its
        /// IDateSelectable source.
        /// </summary>
        protected DateSelector CreateSelector()
        {
            return new DateSelector(this.MaxDate, this.MinDate, TimeUnit.Month, this);
        }

        /// <summary>
        /// The scroll bar counts fiscal years from the year that contains MinDate. For example,
        /// MinDate 2000-02 with an April start gives minYear 1999. MaxDate in 2010 with 4 panes
        /// gives maxYear 2007. The maximum is 8, and pane 0 at 2003 gives a current value of 4.
        /// </summary>
        internal void GenerateInformationForScrollBar(out int mininum, out int maxinum, out int currentValue, out int smallChange, out int largeChange)
        {
            smallChange = this[0].View.GetActualScrollRate();
            largeChange = this.CalendarDimensions.Width * this.CalendarDimensions.Height;
            int minYear = this.MinDate.Year;
            int maxYear = this.MaxDate.Year - largeChange + 1;
            int firstMonth = 1;
            if (CalendarYear == CalendarYear.Fiscal)
            {
                firstMonth = (FirstFiscalMonth == Months.None) ? (int)Months.April : (int)FirstFiscalMonth;
            }
            // A MinDate earlier in the year than the start month belongs to the fiscal year that
            // began the previous calendar year.
            if ((MinDate.Month) < firstMonth)
            {
                minYear--;
            }
            mininum = 0;
            maxinum = (maxYear - minYear);
            // The maximum is never negative, even when the date range is shorter than the number
            // of panes.
            maxinum = maxinum < 0 ? 0 : maxinum;
            // A first pane in year zero maps to position 0.
            currentValue = this[0].IsInYearZero ? 0 : this[0].Value.Year - minYear;
        }

        /// <summary>
        /// When a selection is cancelled, the two timers on the attached view are stopped. The
        /// check on View comes after IsAttached, so View is only read for an attached owner.
        /// </summary>
        private void OnSelectorSelectionCanceled(object sender, EventArgs e)
        {
            if (this.Owner.IsAttached && this.Owner.View != null)
            {
                CalendarView cv = this.Owner.View;
                cv._addForOutOfControlTimer.Enabled = false;
                cv._reduceForOutOfControlTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Forwards the selector's internal focus change as this collection's FocusedDateChanged
        /// event.
        /// </summary>
        void OnSelectorInternalFocusedItemChanged(object sender, EventArgs e)
        {
            OnFocusedDateChanged(e);
        }

        /// <summary>
        /// Redraws only the cells of the old and new selected dates, not the whole view, and then
        /// raises SelectedDateChanged whether or not the owner is attached.
        /// </summary>
        protected virtual void OnSelectorSelectedDateChanged(object sender, SelectedDateChangedEventArgs e)
        {
            if (this.Owner.IsAttached)
            {
                // The original date is null when nothing was selected before, and the selected
                // date is null after the selection is cleared. Each null value simply skips its
                // redraw.
                DateTime? oldDate = e.OriginalSelectedDate;
                if (oldDate != null)
                {
                    Rectangle invalidRect = GetItemRectangle(oldDate.Value);
                    this.Owner.View.Draw(invalidRect);
                }

                DateTime? newDate = Selector.SelectedDate;
                if (newDate != null)
                {
                    Rectangle invalidRect = GetItemRectangle(newDate.Value);
                    this.Owner.View.Draw(invalidRect);
                }
            }

            OnSelectedDateChanged(EventArgs.Empty);
        }

        protected virtual void OnSelectedDateChanged(EventArgs e)
        {
            if (SelectedDateChanged != null)
            {
                SelectedDateChanged(this, e);
            }
        }

        /// <summary>
        /// Finds the first pane that contains the date and returns that cell's rectangle. The
        /// rectangle is moved by the pane view's location when the pane is attached, so it is in
        /// the calendar view's coordinates. Returns Rectangle.Empty when no pane holds the date.
        /// </summary>
        public Rectangle GetItemRectangle(DateTime dateTime)
        {
            for (int i = 0; i < Count; i++)
            {
                if (this[i].GetItemIndex(dateTime) != -1)
                {
                    Rectangle rectangle = this[i].GetItemRectangle(dateTime);
                    if (this[i].IsAttached)
                    {
                        rectangle.Offset(this[i].View.Location);
                    }
                    return rectangle;
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Scrolls by whole years so that the new focused date is visible, redraws the cells
        /// involved and updates the scroll bar. It raises FocusedDateChanged afterwards, even when
        /// the owner is not attached.
        /// </summary>
        protected virtual void OnSelectorFocusedDateChanged(object sender, FocusedDateChangedEventArgs e)
        {
            if (this.Owner.IsAttached)
            {
                DateTime focusedDate = this.Selector.FocusedItem;

                CalendarUnitView.ScrollLevel scrollLevel = CalendarUnitView.ScrollLevel.Year;

                // Zero when the new focus is already inside the shown years. Otherwise it is the
                // signed number of years to move, negative for earlier years.
                int deltaDist = this.GetScrollDistance(e.OriginalFocusedDate, focusedDate);

                this.Owner.View.Scroll(deltaDist, scrollLevel, false, true);
                // The old focused cell is redrawn here only when the view did not scroll. The
                // newly focused cell is redrawn in both cases.
                if (deltaDist == 0)
                {
                    Rectangle loseFocused = this.GetItemRectangle(e.OriginalFocusedDate);
                    this.Owner.View.Draw(loseFocused);
                }
                Rectangle getFocused = this.GetItemRectangle(Selector.FocusedItem);
                this.Owner.View.Draw(getFocused);

                if (this.Owner.ShowNavigator == CalendarNavigators.Buttons || this.Owner.ShowNavigator == CalendarNavigators.ScrollBar)
                {
                    int mininum, maxinum, currentValue, smallChange, largeChange;
                    GenerateInformationForScrollBar(out mininum, out maxinum, out currentValue, out smallChange, out largeChange);
                    this.Owner.View.SetScrollBar(mininum, maxinum, smallChange, largeChange, currentValue);
                }
            }

            OnFocusedDateChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Converts the end date and the shown range into fiscal years, then measures how far the
        /// end date lies outside that range. With panes for fiscal 2020–2022 and an April start, a
        /// focus on 2023-05 gives endYear 2023. The range ends 2023-03, which counts as fiscal
        /// 2022, so the distance is 1.
        /// </summary>
        protected virtual int GetScrollDistance(DateTime start, DateTime end)
        {
            int starteYear = start.Year;
            int startMonth = start.Month;

            int endYear = end.Year;
            int endMonth = end.Month;

            int firstMonth = 1;

            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                firstMonth = (this.FirstFiscalMonth == Months.None) ? (int)Months.April : (int)this.FirstFiscalMonth;
            }
            // Months before the start month belong to the fiscal year that began the previous
            // calendar year. For example, 2021-02 with an April start counts as fiscal 2020.
            if (startMonth < firstMonth)
            {
                starteYear--;
            }
            if(endMonth < firstMonth)
            {
                endYear--;
            }

            int firstYear, firstMonthInCal, lastYear, lastMonthInCal;
            this.GetDateRange(out firstYear, out firstMonthInCal, out lastYear, out lastMonthInCal);
            // The clamped bounds from GetDateRange are shifted into fiscal years by the same rule
            // as the dates.
            if (firstMonthInCal< firstMonth)
            {
                firstYear--;
            }
            if(lastMonthInCal<firstMonth)
            {
                lastYear--;
            }

            // A date inside the shown range leaves the distance at 0, so no scroll happens.
            int dist = 0;
            if (endYear < firstYear)
            {
                dist = endYear - firstYear;
            }
            else if (endYear > lastYear)
            {
                dist = endYear - lastYear;
            }

            return dist;
        }

        /// <summary>
        /// Repaints cells while a drag selection is in progress. A single DateTime element is
        /// redrawn directly. An array is reduced to distinct months, and the union of their
        /// rectangles is drawn in one call.
        /// </summary>
        protected virtual void OnSelectingItemCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            if (Owner.IsAttached && Selector.Dragging)
            {
                Rectangle rectangle;
                if (e.Element is DateTime)
                {
                    rectangle = GetItemRectangle((DateTime)e.Element);
                    Owner.View.Draw(rectangle);
                }
                else
                {
                    // Any element that is not a DateTime is cast to a DateTime array. Another type
                    // would throw InvalidCastException here.
                    DateTime[] dates = (DateTime[])e.Element;
                    System.Collections.Generic.List<DateTime> tempList = new System.Collections.Generic.List<DateTime>();
                    Rectangle unionRect = Rectangle.Empty;
                    for (int i = 0; i < dates.Length; i++)
                    {
                        // Dates are normalised to the first of their month, so several days in one
                        // month lead to only one rectangle lookup.
                        DateTime tempDate = new DateTime(dates[i].Year, dates[i].Month, 1);
                        if (!tempList.Contains(tempDate))
                        {
                            tempList.Add(tempDate);
                            rectangle = GetItemRectangle(tempDate);
                            unionRect = Rectangle.Union(unionRect, rectangle);
                        }
                    }
                    Owner.View.Draw(unionRect);
                }
            }
        }

        /// <summary>
        /// Null is ignored. The pane is removed from the list, and its Owner is cleared so that it
        /// falls back to its own base property values. The attached view is then told to drop the
        /// pane.
        /// </summary>
        public void Remove(YearData yearData)
        {
            if (yearData == null)
            {
                return;
            }

            InnerList.Remove(yearData);
            yearData.Owner = null;

            OnRemoved(yearData);
        }

        protected void OnRemoved(YearData yearData)
        {
            if (Owner.IsAttached)
            {
                Owner.View.RemoveYearView(yearData);
            }
        }

        /// <summary>
        /// Returns -1 for null without adding anything. Otherwise the pane's Owner is set before it
        /// is added, so its forwarded properties already point here when the view is notified.
        /// </summary>
        public int Add(YearData yearData)
        {
            if (yearData == null)
            {
                return -1;
            }

            yearData.Owner = this;
            int index = InnerList.Add(yearData);
            if (index > -1)
            {
                OnInserted(index, yearData);
            }

            return index;
        }

        protected void OnInserted(int index, YearData yearData)
        {
            if (Owner.IsAttached)
            {
                Owner.View.AddYearView(yearData);
            }
        }

        /// <summary>
        /// Chooses the years for all panes and returns true when pane 0's year differs from the one
        /// held before. Example with calendar years, 4 panes, pane 0 at 2004, MinDate 2000-01 and
        /// MaxDate 2005-12: the last year 2007 is past 2005, so the range becomes 2002–2005. If the
        /// focused year 2003 is inside it, the range stays.
        /// </summary>
        bool UpdateYearViews()
        {
            // The year of pane 0 before renumbering, with year zero counted as 0.
            int oldYear = this[0].IsInYearZero ? 0 : this[0].Value.Year;
            int newFirstYear = this[0].IsInYearZero ? 0 : this[0].Value.Year;
            int newLastYear = newFirstYear + this.Count - 1;

            int firstMonth = 1;
            if (this.CalendarYear == CalendarYear.Fiscal)
            {
                firstMonth = (this.FirstFiscalMonth == Months.None) ? (int)Months.April : (int)this.FirstFiscalMonth;
            }

            int minYear = this.MinDate.Year;
            int maxYear = this.MaxDate.Year;
            // The limits are converted to fiscal years. A MinDate in the first calendar year that
            // falls before the start month gives minYear 0, which is the year zero case handled
            // below.
            if (this.MinDate.Month < firstMonth)
            {
                minYear--;
            }
            if (this.MaxDate.Month < firstMonth)
            {
                maxYear--;
            }

            // If the shown years run past the last allowed year, the whole block is shifted back
            // so that its end sits on maxYear.
            if (newLastYear > maxYear)
            {
                newLastYear = maxYear;
                newFirstYear = newLastYear - this.Count + 1;
            }

            // The start is then raised to minYear. When there are more panes than allowed years,
            // the block runs past maxYear instead of starting before minYear.
            if (newFirstYear < minYear)
            {
                newFirstYear = minYear;
            }

            newLastYear = newFirstYear + this.Count - 1;

            // The focused date is converted to its fiscal year in the same way as the limits.
            int focusedYear = this.Selector.FocusedItem.Year;
            if (this.Selector.FocusedItem.Month < firstMonth)
            {
                focusedYear--;
            }
            // A focused year outside the block moves the block so that it starts at that year,
            // keeping the focus on the first pane.
            if (focusedYear < newFirstYear || focusedYear > newLastYear)
            {
                newFirstYear = focusedYear;
                newLastYear = newFirstYear + this.Count - 1;
            }

            // A final clamp of both ends. If the first year moved, the panes are still numbered
            // from newFirstYear by the loop below.
            if (newLastYear > maxYear)
            {
                newLastYear = maxYear;
            }
            if (newFirstYear < minYear)
            {
                newFirstYear = minYear;
            }

            // Gives the panes consecutive years from newFirstYear. Only pane 0 can be a year zero
            // pane. Years from 10000 upwards cannot be stored in a DateTime, so those panes are
            // marked out of range.
            for (int i = 0; i < Count; i++)
            {
                // year zero
                if (newFirstYear == 0 && i == 0)
                {
                    this[0].IsInYearZero = true;
                    this[0].Value = DateTime.MinValue;
                    this[0].YearOutOfRange = false;
                }

                else if (newFirstYear + i < 10000)
                {
                    // Each pane stores January 1 of its year, and the year zero flag is cleared
                    // when pane 0 leaves that state.
                    this[i].Value = new DateTime(newFirstYear + i, 1, 1);
                    this[i].YearOutOfRange = false;
                    if (i == 0 && this[0].IsInYearZero)
                    {
                        this[0].IsInYearZero = false;
                    }
                }
                else
                {
                    // Out-of-range panes hold DateTime.MaxValue and show their cells as outside
                    // the range, without a header string.
                    this[i].Value = DateTime.MaxValue;
                    this[i].YearOutOfRange = true;
                }
            }

            // The scroll bar is rebuilt after renumbering only for an attached year-month calendar
            // with Buttons or ScrollBar navigation.
            if (Owner.IsAttached)
            {
                if (Owner.CalendarType == CalendarType.YearMonth)
                {
                    if (Owner.ShowNavigator == CalendarNavigators.Buttons || Owner.ShowNavigator == CalendarNavigators.ScrollBar)
                    {
                        int mininum, maxinum, currentValue, smallChange, largeChange;
                        GenerateInformationForScrollBar(out mininum, out maxinum, out currentValue, out smallChange, out largeChange);
                        Owner.View.SetScrollBar(mininum, maxinum, smallChange, largeChange, currentValue);
                    }
                }
            }

            // Callers use the result to decide whether to report a new visible range to the view.
            return this[0].Value.Year != oldYear;
        }

        /// <summary>
        /// This and the next two members answer the selector's questions through pane 0, which has
        /// the same limits and selection rules as the other panes.
        /// </summary>
        DateTime[] IDateSelectable.GetSelectableDatesInTimeUnit(DateTime item, TimeUnit minTimeUnit)
        {
            return this[0].GetSelectableDatesInTimeUnit(item, minTimeUnit);
        }

        bool IDateSelectable.CanSelect(DateTime item, TimeUnit minTimeUnit)
        {
            return this[0].CanSelect(item, minTimeUnit);
        }

        bool IDateSelectable.CanFocus(DateTime item, TimeUnit minTimeUnit)
        {
            return this[0].CanFocus(item, minTimeUnit);
        }

        /// <summary>
        /// One pane of the year-month calendar. While Owner is set, almost every property reads and
        /// writes the collection, and a few go on to the collection's CalendarData. Once Owner is
        /// cleared, the pane falls back to its base class storage.
        /// </summary>
        internal class YearData : Views.YearData
        {
            /// <summary>
            /// Set by the collection's Add and cleared by Remove. It decides whether the overrides
            /// below forward or use the base values.
            /// </summary>
            YearDataCollection _owner;
            bool _yearOutOfRange;
            Grid _internalLines;

            /// <summary>
            /// The font belongs to the collection's CalendarData, so setting it on any owned pane
            /// changes it for all panes.
            /// </summary>
            public override Font Font
            {
                get
                {
                    if (this.Owner != null)
                    {
                        return this.Owner.Owner.Font;
                    }
                    return base.Font;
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

            public override Padding InnerMargins
            {
                get { return (this.Owner == null) ? base.InnerMargins : this.Owner.InnerMargins; }
                set
                {
                    if (this.Owner == null)
                    {
                        base.InnerMargins = value;
                        return;
                    }

                    this.Owner.InnerMargins = value;
                }
            }

            /// <summary>
            /// Gives the base class preferred size without the override below. The override reports
            /// the CalendarData's unit size while the pane is owned.
            /// </summary>
            public Size InternalPreferredSize
            {
                get { return base.PreferredSize; }
            }

            /// <summary>
            /// While owned, the size comes from the CalendarData, so every pane gets the same
            /// preferred size.
            /// </summary>
            public override Size PreferredSize
            {
                get { return (this.Owner == null) ? base.PreferredSize : this.Owner.Owner.GetUnitPreferredSize(); }
            }

            /// <summary>
            /// Set by UpdateYearViews for panes whose year would be 10000 or later. A change
            /// repaints the pane's view if attached, and while set it marks every cell as outside
            /// the range.
            /// </summary>
            internal bool YearOutOfRange
            {
                get { return this._yearOutOfRange; }
                set
                {
                    if (this._yearOutOfRange != value)
                    {
                        this._yearOutOfRange = value;

                        if (IsAttached)
                        {
                            View.Refresh();
                        }
                    }
                }
            }

            /// <summary>
            /// Transparent when the control style is turned off. Otherwise the background comes
            /// from GetControlStyle, which also covers a missing ControlStyle.
            /// </summary>
            public override Color BackColor
            {
                get
                {
                    if (this.Owner == null)
                    {
                        return base.BackColor;
                    }
                    // With UseControlStyle false, the pane paints no background of its own.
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

                    this.Owner.Owner.BackColor = value;
                }
            }

            /// <summary>
            /// Internal so that only the collection's Add and Remove change it. YearDataCollection
            /// is this pane's collection, not the CalendarData.
            /// </summary>
            internal YearDataCollection Owner
            {
                get { return this._owner; }
                set { this._owner = value; }
            }

            public override string[] ActiveHolidayStyles
            {
                get { return (this.Owner == null) ? base.ActiveHolidayStyles : this.Owner.ActiveHolidayStyles; }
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
                get { return (this.Owner == null) ? base.AllowSelection : this.Owner.AllowSelection; }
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

            public override CalendarYear CalendarYear
            {
                get { return (this.Owner == null) ? base.CalendarYear : this.Owner.CalendarYear; }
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

            /// <summary>
            /// Read-only. It comes from the CalendarData while the pane is owned.
            /// </summary>
            public override bool DrawFocus
            {
                get { return (this.Owner == null) ? base.DrawFocus : this.Owner.Owner.DrawFocus; }
            }

            public override Months FirstFiscalMonth
            {
                get { return (this.Owner == null) ? base.FirstFiscalMonth : this.Owner.FirstFiscalMonth; }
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

            public override FlatStyle FlatStyle
            {
                get { return (this.Owner == null) ? base.FlatStyle : this.Owner.FlatStyle; }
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

            public override int HeaderHeight
            {
                get { return (this.Owner == null) ? base.HeaderHeight : this.Owner.HeaderHeight; }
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
                get { return (this.Owner == null) ? base.HeaderStyle : this.Owner.HeaderStyle; }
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
                get { return (this.Owner == null) ? base.HolidayStyles : this.Owner.HolidayStyles; }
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

            public override FocusRectangle FocusRectangle
            {
                get { return (this.Owner == null) ? base.FocusRectangle : this.Owner.FocusRectangle; }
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

            public override Style ItemStyle
            {
                get { return (this.Owner == null) ? base.ItemStyle : this.Owner.ItemStyle; }
                set
                {
                    if (this.Owner == null)
                    {
                        base.ItemStyle = value;
                        return;
                    }

                    this.Owner.ItemStyle = value;
                }
            }

            /// <summary>
            /// Built on first access with 3 by 4 content cells, twelve in all, and a HeaderHeight
            /// of -1. On each later access, the edge lines and the vertical and horizontal lines
            /// are copied from Lines, so changes to the shared grid appear here.
            /// </summary>
            protected internal override Grid InternalLines
            {
                get
                {
                    if (this._internalLines == null)
                    {
                        this._internalLines = new Grid(new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        new Line(LineStyle.None, SystemColors.ControlDark),
                                                        VerticalFlags.Both);

                        // Three columns and four rows give the twelve cells of a year pane.
                        this._internalLines.ContentColumns = 3;
                        this._internalLines.ContentRows = 4;
                        this._internalLines.HeaderHeight = -1;
                    }
                    else
                    {
                        // These copies happen on every read after the first, so each read reflects
                        // the current Lines value.
                        this._internalLines.Left = this.Lines.Left;
                        this._internalLines.Right = this.Lines.Right;
                        this._internalLines.Top = this.Lines.Top;
                        this._internalLines.Bottom = this.Lines.Bottom;
                        this._internalLines.Vertical = this.Lines.Vertical;
                        this._internalLines.Horizontal = this.Lines.Horizontal;
                    }
                    return this._internalLines;
                }
            }

            public override Grid Lines
            {
                get { return (this.Owner == null) ? base.Lines : this.Owner.Lines; }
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

            public override DateTime MaxDate
            {
                get { return (this.Owner == null) ? base.MaxDate : this.Owner.MaxDate; }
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

            public override DateTime MinDate
            {
                get { return (this.Owner == null) ? base.MinDate : this.Owner.MinDate; }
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

            public override int ScrollRate
            {
                get { return (this.Owner == null) ? base.ScrollRate : this.Owner.ScrollRate; }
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
            public override SubStyle SelectionStyle
            {
                get { return (this.Owner == null) ? base.SelectionStyle : this.Owner.SelectionStyle; }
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

            /// <summary>
            /// Owned panes all return the collection's single selector, so selection and focus are
            /// the same across panes.
            /// </summary>
            internal override DateSelector Selector
            {
                get { return (this.Owner == null) ? base.Selector : this.Owner.Selector; }
            }

            public override bool ShowContextMenu
            {
                get { return (this.Owner == null) ? base.ShowContextMenu : this.Owner.ShowContextMenu; }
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
                get { return (this.Owner == null) ? base.ShowHeader : this.Owner.ShowHeader; }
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

            public override StyleCollection Styles
            {
                get { return (this.Owner == null) ? base.Styles : this.Owner.Styles; }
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
                get { return (this.Owner == null) ? base.SubStyles : this.Owner.SubStyles; }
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
                get { return (this.Owner == null) ? base.TipInterval : this.Owner.TipInterval; }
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

            public override SubStyle TrailingStyle
            {
                get { return (this.Owner == null) ? base.TrailingStyle : this.Owner.TrailingStyle; }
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

            public override YearMonthFormat YearMonthFormat
            {
                get { return (this.Owner == null) ? base.YearMonthFormat : this.Owner.YearMonthFormat; }
                set
                {
                    if (this.Owner == null)
                    {
                        base.YearMonthFormat = value;
                        return;
                    }

                    this.Owner.YearMonthFormat = value;
                }
            }

            /// <summary>
            /// Kept on the CalendarData, like Font and BackColor, instead of on the collection.
            /// </summary>
            public override bool ShowZoomButton
            {
                get { return (this.Owner == null) ? base.ShowZoomButton : this.Owner.Owner.ShowZoomButton; }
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

            /// <summary>
            /// Every cell of an out-of-range pane is reported as OutSide. Other panes use the base
            /// rules.
            /// </summary>
            internal override DateItemType GetItemType(int index)
            {
                if (this.YearOutOfRange)
                {
                    return DateItemType.OutSide;
                }
                return base.GetItemType(index);
            }

            /// <summary>
            /// Out-of-range panes suppress their header text, because their stored Value is only
            /// DateTime.MaxValue.
            /// </summary>
            internal override bool CanDisplayHeaderString()
            {
                if (YearOutOfRange)
                    return false;
                return base.CanDisplayHeaderString();
            }

            /// <summary>
            /// While owned, the scroll distance is measured by the collection against the range of
            /// all panes, not against this pane alone.
            /// </summary>
            protected override int GetScrollDistance(DateTime start, DateTime end)
            {
                return (this.Owner == null) ? base.GetScrollDistance(start, end) : this.Owner.GetScrollDistance(start, end) ;
            }
        }
    }
}
