/*
 * Builds a month calendar as a grid of 9 rows by 7 columns. Row 0 is a header with year and month
 * arrows around a month-year caption, row 1 holds weekday names, rows 2 to 7 hold 42 day cells,
 * and row 8 holds a today button. The grid keeps its own displayDate for the month it shows,
 * separate from the host's EditingDate, which is the chosen day. RefreshDays fills the caption and
 * cells from displayDate, and ApplyStyles then picks each cell's style by comparing its date with
 * displayDate, today and EditingDate. Arrow buttons and the mouse wheel move only displayDate,
 * while keys, day clicks and the today button change EditingDate on the host.
 */
using System;
using C1.Win.Ribbon.Localization;
using C1.Framework;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Ribbon;
using System.Collections;
using System.Globalization;

#pragma warning disable 1591

/// <summary>
/// The grid panel that constitutes the body of the calendar.
/// </summary>
internal class CalendarGrid : C1.Framework.GridPanel, IAccessibleElement2
{
    /// <summary>
    /// Host that holds the edited date, the DateFormatInfo, the HasToday and null flags, and commit
    /// and cancel; every date action in this class reads or writes through it.
    /// </summary>
    private CalendarHost owner;

    private DockPanel headerPanel;
    private MonthButton prevMonthButton, nextMonthButton;
    private YearButton prevYearButton, nextYearButton;
    private HeaderText2 headerText;
    private RowPanel todayRow;
    private TodayButton todayButton;

    private ElementAccessibleObject2 accessibleObject;

    /// <summary>
    /// Creates every cell element once; later calls only change their dates, text and styles. Day
    /// cells hold a default DateTime until RefreshDays assigns real dates.
    /// </summary>
    internal CalendarGrid(CalendarHost element)
        : base(9, 7)
    {
        owner = element;
        this.UniformColumnWidths = true;
        this.ShowFocusRectangle = false;

        this.HitTestable = true;
        this.Focusable = true;

        headerPanel = new DockPanel();
        prevMonthButton = new MonthButton(this, -1);
        nextMonthButton = new MonthButton(this, 1);
        prevYearButton = new YearButton(this, -1);
        nextYearButton = new YearButton(this, 1);
        headerText = new HeaderText2(this);

        // Year buttons are docked before month buttons on each side, and the caption is added last
        // with Fill so it takes the width the four buttons leave.
        headerPanel.AddChild(prevYearButton, System.Windows.Forms.DockStyle.Left);
        headerPanel.AddChild(nextYearButton, System.Windows.Forms.DockStyle.Right);
        headerPanel.AddChild(prevMonthButton, System.Windows.Forms.DockStyle.Left);
        headerPanel.AddChild(nextMonthButton, System.Windows.Forms.DockStyle.Right);
        headerPanel.AddChild(headerText, System.Windows.Forms.DockStyle.Fill);

        todayRow = new RowPanel();
        todayButton = new TodayButton(this);
        todayRow.Children.Add(todayButton);

        prevMonthButton.ToolTipText = Strings.Calendar.PreviousMonth;
        nextMonthButton.ToolTipText = Strings.Calendar.NextMonth;
        prevYearButton.ToolTipText = Strings.Calendar.PreviousYear;
        nextYearButton.ToolTipText = Strings.Calendar.NextYear;

        // The header spans all seven columns of row 0; the today row below does the same in row 8.
        this[0, 0].Element = headerPanel;
        this[0, 0].ColSpan = 7;

        for (int col = 0; col < 7; col++)
            this[1, col].Element = new TextElement();

        // Six rows of seven give 42 day slots, enough for a 31-day month that starts on the last
        // weekday of the first row. Each DayCell2 is wrapped in a RowPanel: the wrapper takes the
        // DayCell or DayCellFocused background style, and the inner cell takes the text style.
        for (int row = 2; row < 8; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                RowPanel cell = new RowPanel();
                cell.Children.Add(new DayCell2(this));
                this[row, col].Element = cell;
            }
        }

        this[8, 0].Element = todayRow;
        this[8, 0].ColSpan = 7;
    }

    /// <summary>
    /// Moves the calendar to today; the today button calls it. If the host is null or its
    /// EditingDate is not today, the method only sets EditingDate and returns. Otherwise the date
    /// is already today, so it reloads today's month from EditingDate and repositions the drop-down
    /// form.
    /// </summary>
    internal void DisposeResources()
    {
        DateTime tn = DateTime.Now.Date;
        if (owner.IsNullValue || owner.EditingDate != tn)
        {
            owner.EditingDate = tn;
            return;
        }
        RefreshDays(true);
        ((XRibbonDropDownBase)owner).DropDownForm.PositionToItem();
    }

    /// <summary>
    /// Fills the caption, the weekday names and all 42 day cells from displayDate. With processed
    /// true, displayDate is first reloaded from the host's EditingDate. A year below 2 or above
    /// 9998 is replaced by today, which keeps the step back to the first weekday and the 41 days
    /// forward inside DateTime's range.
    /// </summary>
    internal void RefreshDays(bool processed)
    {
        if (processed)
        {
            displayDate = owner.EditingDate;
            if (displayDate.Year < 2 || displayDate.Year > 9998)
                displayDate = DateTime.Now.Date;
        }
        headerText.UpdateHeaderText();

        DateTime first = displayDate;
        DateTimeFormatInfo dfi = owner.DateFormatInfo;
        // Starts at the 1st of the shown month and steps back one day at a time to the culture's
        // FirstDayOfWeek. Example: a month whose 1st is a Wednesday, with Sunday as first day,
        // steps back three days, so the first row starts on the previous month's Sunday.
        first = new DateTime(first.Year, first.Month, 1);

        DayOfWeek firstDay = dfi.FirstDayOfWeek;
        while (first.DayOfWeek != firstDay)
            first = first.AddDays(-1);

        // Weekday names follow the same seven days as the first row, so they line up with
        // FirstDayOfWeek.
        DateTime process = first;
        for (int col = 0; col < 7; col++)
        {
            ((TextElement)this[1, col].Element).Text = dfi.GetShortestDayName(process.DayOfWeek);
            process = process.AddDays(1);
        }

        // Gives the cells 42 consecutive dates, row by row. Cells whose month differs from
        // displayDate are later styled as trailing days by ApplyStyles.
        process = first;
        for (int row = 2; row < 8; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                ((DayCell2)((RowPanel)this[row, col].Element).Children[0]).Date = process;
                process = process.AddDays(1);
            }
        }
    }

    /// <summary>
    /// Supplies theme colors and brushes for dynamic styles by name and returns true when it
    /// handles the name. The owner parameter is the element being styled and hides the host field,
    /// so the host is reached as this.owner.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle ds, Element owner)
    {
        XStyleSet stylesOwner = (XStyleSet)ds.Owner;
        RibbonThemeStyle ribbonStyleSet = stylesOwner.RibbonStyle;
        StyleColorSet colorSet = ribbonStyleSet.ColorSet;
        switch (ds.Name)
        {
            case "Day":
                ds.ForeColor = colorSet[StyleColor.CalendarText];
                return true;
            case "DayToday":
                // DayToday adds a border of one logical unit, scaled to device units for the
                // current DPI, then falls through to Day for the text color.
                ds.Border = (Thickness)((ISupportDpi)this.owner.RibbonItem).LogicalToDeviceUnits(1);
                ds.BorderBrush = colorSet.GetBrush(StyleColor.DayTodayBorder);
                goto case "Day";
            case "DayTrail":
                ds.ForeColor = colorSet[StyleColor.CalendarTextInactive];
                return true;
            // Here owner is the RowPanel wrapper and Children[0] is its DayCell2. The pressed
            // brush wins over the hot brush, and with neither state no background is set.
            case "DayCell":
                if (owner.Children[0].IsPressed)
                    ds.BackBrushProvider = ribbonStyleSet.BrushSet.GetBrushProvider(StyleBrush.CalendarPressedDay);
                else if (owner.IsHot)
                    ds.BackBrushProvider = ribbonStyleSet.BrushSet.GetBrushProvider(StyleBrush.CalendarHotDay);
                return true;
            // The focused cell (the one whose date equals EditingDate) always gets a background:
            // the pressed brush, the hot brush plus a DPI-scaled border, or the toggled brush.
            case "DayCellFocused":
                if (owner.Children[0].IsPressed)
                    ds.BackBrushProvider = ribbonStyleSet.BrushSet.GetBrushProvider(StyleBrush.CalendarPressedDay);
                else
                {
                    if (owner.IsHot)
                    {
                        ds.Border = (Thickness)((ISupportDpi)this.owner.RibbonItem).LogicalToDeviceUnits(1);
                        ds.BorderBrush = colorSet.GetBrush(StyleColor.CalendarHotToggledBorder);
                        ds.BackBrushProvider = ribbonStyleSet.BrushSet.GetBrushProvider(StyleBrush.CalendarHotDay);
                    }
                    else
                        ds.BackBrushProvider = ribbonStyleSet.BrushSet.GetBrushProvider(StyleBrush.CalendarToggledDay);
                }
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Assigns a named style to each part of the grid. While doing so it tracks whether any weekday
    /// or day element changed font or padding. Any such change sets AutoWidth on every column and
    /// on the grid, so the width is worked out again. The method reads each cell's Date, so it
    /// depends on the dates RefreshDays set.
    /// </summary>
    internal void ApplyStyles(XStyleSet style)
    {
        this.Style = style[XCalendarStyles.PaneGrid];
        headerPanel.Style = style[XCalendarStyles.Header];
        headerText.Style = style[XCalendarStyles.HeaderText];
        prevMonthButton.ApplyStyles(style);
        nextMonthButton.ApplyStyles(style);
        prevYearButton.ApplyStyles(style);
        nextYearButton.ApplyStyles(style);

        bool invalidate = false;

        // update elements style
        for (int col = 0; col < 7; col++)
        {
            if (ApplyStyleChanged(this[1, col].Element, style[XCalendarStyles.DayHeader]))
                invalidate = true;
        }

        // EditingDate marks the focused cell, and today is read once so every cell is compared
        // with the same date.
        DateTime current = owner.EditingDate;
        DateTime today = DateTime.Now.Date;
        for (int row = 2; row < 8; row++)
        {
            for (int col = 0; col < 7; col++)
            {
                RowPanel cell = (RowPanel)this[row, col].Element;
                DayCell2 day = (DayCell2)cell.Children[0];

                DateTime date = day.Date;

                // Priority of the text style: a day outside the shown month is a trailing day even
                // when it is today, and today gets its style only when the host's HasToday is set.
                if (date.Month != displayDate.Month)
                {
                    if (ApplyStyleChanged(day, style[XCalendarStyles.DayTrail]))
                        invalidate = true;
                }
                else if (date == today && owner.HasToday)
                {
                    if (ApplyStyleChanged(day, style[XCalendarStyles.DayToday]))
                        invalidate = true;
                }
                else
                {
                    if (ApplyStyleChanged(day, style[XCalendarStyles.Day]))
                        invalidate = true;
                }

                // The wrapper style is chosen separately from the text style, so a trailing day
                // equal to EditingDate still gets DayCellFocused.
                if (date == current)
                {
                    if (ApplyStyleChanged(cell, style[XCalendarStyles.DayCellFocused]))
                        invalidate = true;
                }
                else
                {
                    if (ApplyStyleChanged(cell, style[XCalendarStyles.DayCell]))
                        invalidate = true;
                }
            }
        }

        // When HasToday is false the today row is hidden and its styles are not refreshed.
        if (owner.HasToday)
        {
            todayRow.Visible = true;
            todayRow.Style = style[XCalendarStyles.BottomCell];
            todayButton.ApplyStyles(style);
        }
        else
            todayRow.Visible = false;

        // Layout is requested again only when a font or padding changed; a change of color alone
        // leaves the widths as they are.
        if (invalidate)
        {
            foreach (Element col in this.Columns)
                col.AutoWidth = true;
            AutoWidth = true;
        }
    }

    /// <summary>
    /// Maps keys to changes of the host's EditingDate; any other key returns without setting
    /// Handled. Left and Right swap in right-to-left layout, Up and Down move one week, PageUp and
    /// PageDown move one month, and with Control one year. KeyData includes modifiers, so
    /// Control+PageUp matches only its own case, and Shift+Left matches no case.
    /// </summary>
    public override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        Keys key = e.KeyData;
        switch (key)
        {
            case System.Windows.Forms.Keys.Enter:
                owner.CommitEdit();
                break;
            case System.Windows.Forms.Keys.Escape:
                owner.CancelEdit();
                break;
            case System.Windows.Forms.Keys.Left:
                ShiftDay(owner.IsRightToLeft ? 1 : -1);
                break;
            case System.Windows.Forms.Keys.Right:
                ShiftDay(owner.IsRightToLeft ? -1 : 1);
                break;
            case System.Windows.Forms.Keys.Up:
                ShiftDay(-7);
                break;
            case System.Windows.Forms.Keys.Down:
                ShiftDay(7);
                break;
            case System.Windows.Forms.Keys.PageUp | System.Windows.Forms.Keys.Control:
                ShiftYear(-1);
                break;
            case System.Windows.Forms.Keys.PageDown | System.Windows.Forms.Keys.Control:
                ShiftYear(1);
                break;
            case System.Windows.Forms.Keys.PageUp:
                ShiftMonth(-1);
                break;
            case System.Windows.Forms.Keys.PageDown:
                ShiftMonth(1);
                break;
            case System.Windows.Forms.Keys.Home:
                SelectStartOfMonth();
                break;
            case System.Windows.Forms.Keys.End:
                SelectEndOfMonth();
                break;
            default:
                return;
        }
        e.Handled = true;
    }

    /// <summary>
    /// The wheel moves the shown month, or the year with Control held, and leaves EditingDate
    /// alone. A negative Delta (rolling down) moves forward. Other modifier combinations do
    /// nothing, but the event is still reported as handled.
    /// </summary>
    public override bool OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
    {
        System.Windows.Forms.Keys mod = System.Windows.Forms.Control.ModifierKeys;

        if (mod == System.Windows.Forms.Keys.None)
            ShiftDisplayDate(e.Delta < 0 ? 1 : -1, false);
        else if (mod == System.Windows.Forms.Keys.Control)
            ShiftDisplayDate(e.Delta < 0 ? 1 : -1, true);
        return true;
    }

    /// <summary>
    /// Sets the style and returns true when layout may need to change: when an element gets its
    /// first non-null style, or when the font or padding differs from the old style. The new style
    /// must be non-null when the element already has one.
    /// </summary>
    private bool ApplyStyleChanged(Element element, Style s)
    {
        Style old = element.Style;
        element.Style = s;
        if (old == null)
            return s != null;
        return !object.Equals(old.Font, s.Font) || !object.Equals(old.Padding, s.Padding);
    }

    private DateTime displayDate;
    /// <summary>
    /// Month shown by the grid; after arrow or wheel moves it can differ from the month of the
    /// host's EditingDate.
    /// </summary>
    private DateTime DisplayDate
    {
        get { return displayDate; }
        set { displayDate = value; }
    }

    // title arrows clicked
    private void ShiftDisplayDate(int direction, bool year)
    {
        if (CanShiftBy(displayDate, direction))
        {
            displayDate = year ? displayDate.AddYears(direction) : displayDate.AddMonths(direction);
            RefreshDays(false);
            ((XRibbonDropDownBase)owner).DropDownForm.PositionToItem();
        }
    }

    // keyboard events
    private void SelectEndOfMonth()
    {
        // Moves EditingDate to the last day of its month using the culture's Calendar. Example: 10
        // February in a year where February has 29 days moves forward 19 days. Nothing happens
        // when DateFormatInfo or its Calendar is null.
        DateTime vd = owner.EditingDate;
        if (owner.DateFormatInfo != null && owner.DateFormatInfo.Calendar != null)
        {
            int days = owner.DateFormatInfo.Calendar.GetDaysInMonth(vd.Year, vd.Month);
            owner.EditingDate = vd.AddDays(days - vd.Day);
        }
    }

    private void SelectStartOfMonth()
    {
        DateTime vd = owner.EditingDate;
        // Moves back Day - 1 days; for example, the 17th moves back 16 days to the 1st.
        owner.EditingDate = vd.AddDays(1 - vd.Day);
    }

    private void ShiftYear(int direction)
    {
        DateTime vd = owner.EditingDate;
        // AddYears keeps the month and clamps the day, so 29 February moves to 28 February in a
        // non-leap year.
        if (CanShiftBy(vd, direction))
            owner.EditingDate = vd.AddYears(direction);
    }

    private void ShiftMonth(int direction)
    {
        DateTime vd = owner.EditingDate;
        // AddMonths clamps to the end of the target month, so 31 January plus one month becomes 28
        // or 29 February.
        if (CanShiftBy(vd, direction))
            owner.EditingDate = vd.AddMonths(direction);
    }

    private void ShiftDay(int daysCount)
    {
        DateTime vd = owner.EditingDate;
        // A count of ±1 moves one day and ±7 one week; CanShiftBy checks only the sign of the
        // count.
        if (CanShiftBy(vd, daysCount))
            owner.EditingDate = vd.AddDays(daysCount);
    }

    /// <summary>
    /// Guards date arithmetic near DateTime's limits. Backward moves are refused in year 2 or
    /// earlier, forward moves in year 9998 or later, and a zero count is always allowed. Example: a
    /// date in year 9998 cannot move forward even by one day.
    /// </summary>
    private static bool CanShiftBy(DateTime dateTime, int count)
    {
        int year = dateTime.Year;
        bool canMove = true;
        if (count < 0)
            canMove = year > 2;
        else if (count > 0)
            canMove = year < 9998;
        return canMove;
    }

    // accessibility
    private CalendarHost CustomerName
    {
        get { return owner; }
    }

    Element IAccessibleElement2.Element
    {
        get { return this; }
    }

    /// <summary>
    /// The accessible object is created on first request and reused afterwards; each nested class
    /// caches its own in the same way.
    /// </summary>
    AccessibleObject IAccessibleElement2.AccessibilityObject
    {
        get
        {
            if (accessibleObject == null)
                accessibleObject = new ElementAccessibleObject2(this);
            return accessibleObject;
        }
    }

    AccessibleRole IAccessibleElement2.AccessibilityRole
    {
        get { return AccessibleRole.Pane; }
    }

    string IAccessibleElement2.Name
    {
        get { return "Calendar"; }
    }

    string IAccessibleElement2.Value
    {
        get { return String.Empty; }
        set { }
    }

    AccessibleStates IAccessibleElement2.AccessibilityStates
    {
        get { return AccessibleStates.None; }
    }

    /// <summary>
    /// A new list is built on each read by walking the element tree.
    /// </summary>
    ArrayList IAccessibleElement2.AccessibleChildren
    {
        get
        {
            ArrayList list = new ArrayList();
            CollectAccessible(list, this.Children);
            return list;
        }
    }

    /// <summary>
    /// Depth-first walk. An element that implements IAccessibleElement2 is added and its children
    /// are not searched; a BasePanel that does not implement it is searched through; any other
    /// element is skipped.
    /// </summary>
    private void CollectAccessible(ArrayList childrenList, ElementList parentChildList)
    {
        if (parentChildList == null)
            return;
        foreach (Element element in parentChildList)
        {
            if (element is IAccessibleElement2)
                childrenList.Add(element);
            else if (element is BasePanel)
                this.CollectAccessible(childrenList, element.Children);
        }
    }

    string IAccessibleElement2.KeyboardShortcut
    {
        get { return string.Empty; }
    }

    void IAccessibleElement2.DoDefaultAction()
    {
    }

    void IAccessibleElement2.SetFocusToElement()
    {
        this.Focus();
    }

    /// <summary>
    /// Repeat button that moves the shown month by direction, -1 or 1, on each click. Its child
    /// arrowElement draws the arrow glyph.
    /// </summary>
    private class MonthButton : RepeatButtonElement, IAccessibleElement2
    {
        private CalendarGrid calendar;
        private Element arrowElement = null;
        private int direction = 0;
        private ElementAccessibleObject2 accessibleObject;

        internal MonthButton(CalendarGrid calendarPanel, int direction)
        {
            this.calendar = calendarPanel;
            this.direction = direction;
            this.arrowElement = new Element();
            this.Children.Add(arrowElement);
        }

        /// <summary>
        /// Colors the high-contrast arrow glyph for the current state; the pressed color wins over
        /// the hot color.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element owner)
        {
            XStyleSet stylesOwner = (XStyleSet)ds.Owner;
            RibbonThemeStyle ribbonStyleSet = stylesOwner.RibbonStyle;
            if (ds.Name == "PrevNextArrow")
            {
                StyleColor color;
                if (this.IsPressed)
                    color = StyleColor.CalendarArrowGlyphPressed;
                else if (this.IsHot)
                    color = StyleColor.CalendarArrowGlyphHot;
                else
                    color = StyleColor.CalendarArrowGlyph;

                ds.BackImage = ribbonStyleSet.GlyphSet.GetColored(direction < 0 ? StyleGlyph.PrevMonthArrowHighContrast : StyleGlyph.NextMonthArrowHighContrast, ribbonStyleSet.ColorSet[color], ds.RightToLeft);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The button size is the glyph size inflated by the button style, and the arrow child
        /// keeps the bare glyph size. Direction picks both the Prev or Next style and the glyph.
        /// </summary>
        internal void ApplyStyles(XStyleSet style)
        {
            RibbonThemeStyle ribbonStyleSet = style.RibbonStyle;
            Size glyphSz;

            if (direction < 0)
            {
                this.Style = style[XCalendarStyles.PrevButton];
                glyphSz = ribbonStyleSet.GlyphSet.GetSize(StyleGlyph.PrevMonthArrow);
            }
            else
            {
                this.Style = style[XCalendarStyles.NextButton];
                glyphSz = ribbonStyleSet.GlyphSet.GetSize(StyleGlyph.NextMonthArrow);
            }
            this.Size = this.Style.Inflate(glyphSz);

            this.arrowElement.Style = style[XCalendarStyles.PrevNextArrow];
            this.arrowElement.Size = glyphSz;
        }

        protected override void OnClick()
        {
            calendar.ShiftDisplayDate(direction, false);
        }

        /// <summary>
        /// Copies the button's hot state to arrowElement whenever IsHot differs from the Hot bit in
        /// flags; the accessibility states read arrowElement.IsHot.
        /// </summary>
        protected override void OnStateChanged(ElementFlags flags)
        {
            base.OnStateChanged(flags);
            if (this.IsHot != ((flags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                arrowElement.IsHot = this.IsHot;
            }
        }

        #region accessibility

        Element IAccessibleElement2.Element
        {
            get { return this; }
        }

        AccessibleObject IAccessibleElement2.AccessibilityObject
        {
            get
            {
                if (accessibleObject == null)
                    accessibleObject = new ElementAccessibleObject2(this);
                return accessibleObject;
            }
        }

        AccessibleRole IAccessibleElement2.AccessibilityRole
        {
            get { return AccessibleRole.PushButton; }
        }

        string IAccessibleElement2.Name
        {
            // The name follows the sign of direction.
            get { return direction > 0 ? "NextMontArrow" : "PrevMontArrow"; }
        }

        string IAccessibleElement2.Value
        {
            get { return String.Empty; }
            set { }
        }

        AccessibleStates IAccessibleElement2.AccessibilityStates
        {
            get
            {
                AccessibleStates states = AccessibleStates.None;
                if (arrowElement.IsHot)
                    states |= AccessibleStates.HotTracked;
                return states;
            }
        }

        ArrayList IAccessibleElement2.AccessibleChildren
        {
            get { return null; }
        }

        string IAccessibleElement2.KeyboardShortcut
        {
            get { return "Press"; }
        }

        void IAccessibleElement2.DoDefaultAction()
        {
            this.OnClick();
        }

        void IAccessibleElement2.SetFocusToElement()
        {
            this.Focus();
        }

        #endregion
    }

    /// <summary>
    /// Same as MonthButton, but it uses the year glyphs and moves the shown year.
    /// </summary>
    private class YearButton : RepeatButtonElement, IAccessibleElement2
    {
        private CalendarGrid calendar;
        private Element arrowElement = null;
        private int direction = 0;
        private ElementAccessibleObject2 accessibleObject;

        internal YearButton(CalendarGrid calendarPanel, int direction)
        {
            this.calendar = calendarPanel;
            this.direction = direction;
            this.arrowElement = new Element();
            this.Children.Add(arrowElement);
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element owner)
        {
            XStyleSet stylesOwner = (XStyleSet)ds.Owner;
            RibbonThemeStyle ribbonStyleSet = stylesOwner.RibbonStyle;
            if (ds.Name == "PrevNextArrow")
            {
                StyleColor color;
                if (this.IsPressed)
                    color = StyleColor.CalendarArrowGlyphPressed;
                else if (this.IsHot)
                    color = StyleColor.CalendarArrowGlyphHot;
                else
                    color = StyleColor.CalendarArrowGlyph;

                ds.BackImage = ribbonStyleSet.GlyphSet.GetColored(direction < 0 ? StyleGlyph.PrevYearArrowHighContrast : StyleGlyph.NextYearArrowHighContrast, ribbonStyleSet.ColorSet[color], ds.RightToLeft);
                return true;
            }
            return false;
        }

        internal void ApplyStyles(XStyleSet style)
        {
            RibbonThemeStyle ribbonStyleSet = style.RibbonStyle;
            Size glyphSz;

            if (direction < 0)
            {
                this.Style = style[XCalendarStyles.PrevButton];
                glyphSz = ribbonStyleSet.GlyphSet.GetSize(StyleGlyph.PrevYearArrow);
            }
            else
            {
                this.Style = style[XCalendarStyles.NextButton];
                glyphSz = ribbonStyleSet.GlyphSet.GetSize(StyleGlyph.NextYearArrow);
            }
            this.Size = this.Style.Inflate(glyphSz);

            this.arrowElement.Style = style[XCalendarStyles.PrevNextArrow];
            this.arrowElement.Size = glyphSz;
        }

        protected override void OnClick()
        {
            calendar.ShiftDisplayDate(direction, true);
        }

        protected override void OnStateChanged(ElementFlags flags)
        {
            base.OnStateChanged(flags);
            if (this.IsHot != ((flags & ElementFlags.Hot) == ElementFlags.Hot))
            {
                arrowElement.IsHot = this.IsHot;
            }
        }

        #region accessibility

        Element IAccessibleElement2.Element
        {
            get { return this; }
        }

        AccessibleObject IAccessibleElement2.AccessibilityObject
        {
            get
            {
                if (accessibleObject == null)
                    accessibleObject = new ElementAccessibleObject2(this);
                return accessibleObject;
            }
        }

        AccessibleRole IAccessibleElement2.AccessibilityRole
        {
            get { return AccessibleRole.PushButton; }
        }

        string IAccessibleElement2.Name
        {
            get { return direction > 0 ? "NextYearArrow" : "PrevYearArrow"; }
        }

        string IAccessibleElement2.Value
        {
            get { return String.Empty; }
            set { }
        }

        AccessibleStates IAccessibleElement2.AccessibilityStates
        {
            get
            {
                AccessibleStates states = AccessibleStates.None;
                if (arrowElement.IsHot)
                    states |= AccessibleStates.HotTracked;
                return states;
            }
        }

        ArrayList IAccessibleElement2.AccessibleChildren
        {
            get { return null; }
        }

        string IAccessibleElement2.KeyboardShortcut
        {
            get { return "Press"; }
        }

        void IAccessibleElement2.DoDefaultAction()
        {
            this.OnClick();
        }

        void IAccessibleElement2.SetFocusToElement()
        {
            this.Focus();
        }

        #endregion
    }

    /// <summary>
    /// Month-year caption of the header.
    /// </summary>
    private class HeaderText2 : TextElement
    {
        private CalendarGrid calendar;

        internal HeaderText2(CalendarGrid calendarPanel)
        {
            this.calendar = calendarPanel;
        }

        internal void UpdateHeaderText()
        {
            // Formats displayDate with the "Y" (year-month) pattern of the host's DateFormatInfo.
            this.Text = calendar.DisplayDate.ToString("Y", calendar.CustomerName.DateFormatInfo);
        }
    }

    /// <summary>
    /// Day cell that shows the day number of its date. It can be hit-tested but cannot take focus
    /// itself.
    /// </summary>
    internal class DayCell2 : ValueElement, IAccessibleElement2
    {
        private CalendarGrid calendar;
        private DateTime date;
        private ElementAccessibleObject2 accessibleObject;

        public DayCell2(CalendarGrid calendarPanel)
        {
            this.calendar = calendarPanel;
            this.HitTestable = true;
            this.Focusable = false;
        }

        /// <summary>
        /// Value shows only the day number, while the full date is kept for selection and styling.
        /// </summary>
        public DateTime Date
        {
            get { return date; }
            set
            {
                Value = value.Day;
                date = value;
            }
        }

        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
                this.SelectDate();
        }

        /// <summary>
        /// Commits the cell's date to the host. The test groups as (year between 3 and 9997) or
        /// (month equals displayDate's month), so a date near DateTime's limits is accepted only
        /// when it lies in the shown month.
        /// </summary>
        private void SelectDate()
        {
            // Clears the pressed state first, so the wrapper's DayCell style no longer picks the
            // pressed brush.
            IsPressed = false;

            DateTime value = this.Date;
            if (value.Year > 2 && value.Year < 9998 || value.Month == calendar.displayDate.Month)
            {
                CalendarHost host = calendar.CustomerName;
                host.EditingDate = value;
                host.CommitEdit();
            }
        }

        #region accessibility

        Element IAccessibleElement2.Element
        {
            get { return this; }
        }

        AccessibleObject IAccessibleElement2.AccessibilityObject
        {
            get
            {
                if (accessibleObject == null)
                    accessibleObject = new ElementAccessibleObject2(this);
                return accessibleObject;
            }
        }

        AccessibleRole IAccessibleElement2.AccessibilityRole
        {
            get { return AccessibleRole.PushButton; }
        }

        string IAccessibleElement2.Name
        {
            // Name and Value use DateTime.ToString with the current culture, not the host's
            // DateFormatInfo.
            get { return this.Date.ToString(); }
        }

        string IAccessibleElement2.Value
        {
            get { return this.Date.ToString(); }
            set { }
        }

        AccessibleStates IAccessibleElement2.AccessibilityStates
        {
            get
            {
                // Every day is reported as selectable, as selected while pressed and as
                // hot-tracked while hot.
                AccessibleStates states = AccessibleStates.Selectable;
                if (IsPressed)
                    states |= AccessibleStates.Selected;
                if (IsHot)
                    states |= AccessibleStates.HotTracked;
                return states;
            }
        }

        ArrayList IAccessibleElement2.AccessibleChildren
        {
            get { return null; }
        }

        string IAccessibleElement2.KeyboardShortcut
        {
            get { return "Press"; }
        }

        void IAccessibleElement2.DoDefaultAction()
        {
            this.SelectDate();
        }

        void IAccessibleElement2.SetFocusToElement()
        {
            this.Focus();
        }

        #endregion
    }

    /// <summary>
    /// Bottom-row button that moves to today. demoRow is a small box styled like today's day cell,
    /// and demoText shows today's date inside the localized Today string.
    /// </summary>
    private class TodayButton : ButtonElement, IAccessibleElement2
    {
        private CalendarGrid calendar;

        private RowPanel demoRow = null;
        private TextElement demoText = null;
        private ElementAccessibleObject2 accessibleObject;

        internal TodayButton(CalendarGrid calendarPanel)
        {
            this.calendar = calendarPanel;

            this.demoRow = new RowPanel();
            this.demoText = new TextElement();
            this.Children.Add(demoRow);
            this.Children.Add(demoText);
        }

        /// <summary>
        /// Gives demoRow the same DPI-scaled border and color that the grid gives today's cell.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element owner)
        {
            XStyleSet stylesOwner = (XStyleSet)ds.Owner;
            RibbonThemeStyle ribbonStyleSet = stylesOwner.RibbonStyle;
            StyleColorSet colorSet = ribbonStyleSet.ColorSet;
            if (ds.Name == "DayToday")
            {
                ds.Border = (Thickness)((ISupportDpi)calendar.CustomerName.RibbonItem).LogicalToDeviceUnits(1);
                ds.BorderBrush = colorSet.GetBrush(StyleColor.DayTodayBorder);
                return true;
            }
            return false;
        }

        internal void ApplyStyles(XStyleSet style)
        {
            this.Style = style[XCalendarStyles.TodayDemo];
            demoRow.Style = style[XCalendarStyles.DayToday];
            // The sample box has a fixed size of 24 by 15.
            demoRow.Size = new Size(24, 15);

            demoText.Style = style[XCalendarStyles.TodayDemoText];
            string format = calendar.CustomerName.FormatCode;
            DateTime time = DateTime.Now.Date;
            // An empty FormatCode falls back to the short date pattern. The result is placed into
            // the localized Today string.
            format = format.Length == 0 ? time.ToShortDateString() : time.ToString(format);
            demoText.Text = string.Format(Strings.Calendar.Today, format);
        }

        /// <summary>
        /// Hands over to the grid's DisposeResources, which sets today or shows today's month
        /// again.
        /// </summary>
        protected override void OnClick()
        {
            calendar.DisposeResources();
        }

        #region accessibility

        Element IAccessibleElement2.Element
        {
            get { return this; }
        }

        AccessibleObject IAccessibleElement2.AccessibilityObject
        {
            get
            {
                if (accessibleObject == null)
                    accessibleObject = new ElementAccessibleObject2(this);
                return accessibleObject;
            }
        }

        /// <summary>
        /// Reported as static text, although DoDefaultAction still performs the click.
        /// </summary>
        AccessibleRole IAccessibleElement2.AccessibilityRole
        {
            get { return AccessibleRole.StaticText; }
        }

        string IAccessibleElement2.Name
        {
            get { return "Today"; }
        }

        string IAccessibleElement2.Value
        {
            get { return demoText.Text; }
            set { }
        }

        AccessibleStates IAccessibleElement2.AccessibilityStates
        {
            get { return AccessibleStates.None; }
        }

        ArrayList IAccessibleElement2.AccessibleChildren
        {
            get { return null; }
        }

        string IAccessibleElement2.KeyboardShortcut
        {
            get { return "Click"; }
        }

        void IAccessibleElement2.DoDefaultAction()
        {
            this.OnClick();
        }

        void IAccessibleElement2.SetFocusToElement()
        {
            this.Focus();
        }

        #endregion
    }
}
