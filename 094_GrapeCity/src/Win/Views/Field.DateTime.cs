/*
 * Turns a System.DateTime into the pieces a date input shows: each display field maps the date to
 * an int through GetValue and builds its Text from the inherited Value or DateTimeEntitySet, using
 * Japanese era data, culture month, day and designator names, or a standard format string. When no
 * value is present, most fields return a run of PromptChar whose length is the shortest name they
 * could show, falling back to MinDigits when no usable name exists. Option setters compare before
 * storing, so PerformLayout runs only on a real change. The era field also caches its minimum
 * width and clears that cache when its pattern changes.
 */
using System;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Value.Date;

namespace GrapeCity.Win.Views
{
    #region DateField
    /// <summary>
    /// Shows the Japanese era of the date as a full name, an abbreviated name or a symbol, chosen
    /// by Pattern.
    /// </summary>
    internal class DateEraDisplayField : DateInputDisplayField
    {
        public DateEraDisplayField()
            : this(EraPattern.EraName)
        {
        }

        private EraPattern _eraPattern;
        /// <summary>
        /// Assigns the field directly rather than through Pattern, so construction neither triggers
        /// PerformLayout nor touches the width cache, which is still at its -1 start value.
        /// </summary>
        public DateEraDisplayField(EraPattern pattern)
        {
            _eraPattern = pattern;
        }

        public override string Text
        {
            get
            {
                // Era data is only looked up for a date inside the Japanese calendar's supported
                // range; any other date, or no date, falls through to the prompt placeholder at
                // the end.
                if (DateTimeEntitySet != null && DateTimeEntitySet.Value.HasValue)
                {
                    if (DateTimeEntitySet.Value <= CalendarHelper.JapaneseCalendar.MaxSupportedDateTime
                        && DateTimeEntitySet.Value >= CalendarHelper.JapaneseCalendar.MinSupportedDateTime)
                    {
                        EraInfo eraInfo = CalendarHelper.JapaneseCalendar.GetEraInfo(DateTimeEntitySet.Value.Value);
                        if (eraInfo != null)
                        {
                            // An EraPattern value outside the three handled cases throws instead
                            // of returning text.
                            switch (Pattern)
                            {
                                case EraPattern.AbbreviatedEraName:
                                    return eraInfo.AbbreviatedEraName;
                                case EraPattern.EraName:
                                    return eraInfo.EraName;
                                case EraPattern.Symbol:
                                    // Interpolation turns SymbolEraName into a string whatever its
                                    // type, giving an empty string for null.
                                    return $"{eraInfo.SymbolEraName}";
                                default:
                                    throw new System.ComponentModel.InvalidEnumArgumentException(
                                        nameof(Pattern), (int)Pattern, typeof(EraPattern));
                            }
                        }
                    }
                }

                // The placeholder uses MinDigits, so for name patterns its width equals the
                // shortest era name.
                return new string(PromptChar, MinDigits);
            }
        }

        /// <summary>
        /// -1 marks the width as not yet computed; the Pattern setter puts it back to -1 so the
        /// next read recomputes it.
        /// </summary>
        private int _minDigits = -1;
        internal override int MinDigits
        {
            get
            {
                // Scans only eras whose span overlaps the calendar's supported range and keeps the
                // shortest non-empty name for the current pattern. For example, eras whose names
                // have 2, 2 and 3 characters give 2.
                if (_minDigits == -1)
                {
                    int minLength = int.MaxValue;
                    foreach (EraInfo era in CalendarHelper.JapaneseCalendar.ErasInfo)
                    {
                        if (era.StartTime <= CalendarHelper.JapaneseCalendar.MaxSupportedDateTime
                            && era.EndTime >= CalendarHelper.JapaneseCalendar.MinSupportedDateTime)
                        {
                            switch (Pattern)
                            {
                                case EraPattern.AbbreviatedEraName:
                                    if (!string.IsNullOrEmpty(era.AbbreviatedEraName) && era.AbbreviatedEraName.Length < minLength)
                                    {
                                        minLength = era.AbbreviatedEraName.Length;
                                    }
                                    break;
                                case EraPattern.EraName:
                                    if (!string.IsNullOrEmpty(era.EraName) && era.EraName.Length < minLength)
                                    {
                                        minLength = era.EraName.Length;
                                    }
                                    break;
                                case EraPattern.Symbol:
                                    // Symbols take the inherited width rather than a measured
                                    // length, and every overlapping era assigns the same value
                                    // again.
                                    minLength = base.MinDigits;
                                    break;
                                default:
                                    throw new System.ComponentModel.InvalidEnumArgumentException(
                                        nameof(Pattern), (int)Pattern, typeof(EraPattern));
                            }
                        }
                    }

                    // int.MaxValue left over means no overlapping era had a usable name, so the
                    // inherited width is used instead.
                    _minDigits = minLength == int.MaxValue ? base.MinDigits : minLength;
                }

                return _minDigits;
            }
        }
        public EraPattern Pattern
        {
            get { return _eraPattern; }
            set
            {
                if (_eraPattern != value)
                {
                    _eraPattern = value;
                    _minDigits = -1;
                    // Clearing the cache before PerformLayout means any width read during layout
                    // is computed for the new pattern.
                    this.PerformLayout();
                }
            }
        }

        /// <summary>
        /// Yields the era number, or null when the entity set is missing or GetEraInfo finds no
        /// era; the date passed in is used, not the one held by the entity set.
        /// </summary>
        internal override int? GetValue(System.DateTime dateTime)
        {
            if (DateTimeEntitySet != null)
            {
                EraInfo eraInfo = CalendarHelper.JapaneseCalendar.GetEraInfo(dateTime);
                if (eraInfo != null)
                {
                    return eraInfo.Era;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Shows the year within the Japanese era, optionally replacing year 1 with the configured
    /// first-year text.
    /// </summary>
    internal class DateEraYearDisplayField : DateInputDisplayField
    {
        private bool _showTraditionalFirstYear;

        public DateEraYearDisplayField()
            : this(false)
        {
        }

        public DateEraYearDisplayField(bool showLeadingZero)
            : this(showLeadingZero, false)
        {
        }

        /// <summary>
        /// Text shown in place of the number for the first year of an era when
        /// ShowTraditionalFirstYear is set; the setter can replace it.
        /// </summary>
        private string _traditionalFirstYear = "\u5143";

        public DateEraYearDisplayField(bool showLeadingZero, bool showTraditionalFirstYear)
            : base(showLeadingZero)
        {
            _showTraditionalFirstYear = showTraditionalFirstYear;
        }

        public override string Text
        {
            get
            {
                // The substitution needs both conditions: a Value of 1 and the option turned on;
                // otherwise the inherited numeric text is used.
                if (this.IsFirstYear && this.ShowTraditionalFirstYear)
                {
                    return this.TraditionalFirstYear;
                }

                return base.Text;
            }
        }

        public bool ShowTraditionalFirstYear
        {
            get { return _showTraditionalFirstYear; }
            set
            {
                if (_showTraditionalFirstYear != value)
                {
                    _showTraditionalFirstYear = value;
                    this.PerformLayout();
                }
            }
        }

        protected bool IsFirstYear
        {
            // A null Value compares unequal to 1, so an empty field never counts as the first
            // year.
            get { return this.Value == 1; }
        }

        public string TraditionalFirstYear
        {
            get { return _traditionalFirstYear; }
            set
            {
                if (_traditionalFirstYear != value)
                {
                    _traditionalFirstYear = value;
                    this.PerformLayout();
                }
            }
        }

        internal override int MaxDigits
        {
            // The width limit comes from CalendarHelper rather than a fixed count.
            get { return CalendarHelper.MaxEraYearDigit; }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            if (DateTimeEntitySet != null)
            {
                // GetYear signals failure with -1, which is turned into null here so no invalid
                // year is shown.
                int year = CalendarHelper.JapaneseCalendar.GetYear(dateTime);
                if (year != -1)
                {
                    return year;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Shows a fixed era label for the Western calendar whenever the field has a value.
    /// </summary>
    internal class DateADDisplayField : DateInputDisplayField
    {
        public DateADDisplayField()
        {
        }

        public override string Text
        {
            get
            {
                if (Value != null)
                {
                    // The label comes from the resource string table; a missing resource shows as
                    // empty text rather than null.
                    string res = SR.GetString("DateADDisplayField.ADExpression");
                    if (res != null)
                    {
                        return res;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    // With no value the usual prompt placeholder of MinDigits characters is shown.
                    return new string(PromptChar, MinDigits);
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            // Returns 0 for every date, so the number carries no date information; only Text's
            // null check on Value matters for display.
            return 0;
        }
    }

    /// <summary>
    /// Shows the Gregorian year either in full or as its last two digits, chosen by YearDigit.
    /// </summary>
    internal class DateYearDisplayField : DateInputDisplayField
    {
        public DateYearDisplayField()
            : this(false, YearDigitType.FourDigitYear)
        {
        }

        public DateYearDisplayField(bool showLeadingZero)
            : this(showLeadingZero, YearDigitType.FourDigitYear)
        {
        }

        private YearDigitType _yearDigit;
        public DateYearDisplayField(bool showLeadingZero, YearDigitType yearDigit)
            : base(showLeadingZero)
        {
            _yearDigit = yearDigit;
        }

        public YearDigitType YearDigit
        {
            get
            {
                return _yearDigit;
            }

            set
            {
                if (_yearDigit != value)
                {
                    _yearDigit = value;
                    this.PerformLayout();
                }
            }
        }

        internal override int MaxDigits
        {
            get
            {
                // The digit limit follows YearDigit: 4 for FourDigitYear and 2 for any other
                // setting, matching the two forms GetValue returns.
                if (YearDigit == YearDigitType.FourDigitYear)
                {
                    return 4;
                }
                else
                {
                    return 2;
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            if (YearDigit == YearDigitType.FourDigitYear)
            {
                return dateTime.Year;
            }
            else
            {
                // Keeps the last two digits: 1999 becomes 99 and 2005 becomes 5, with any leading
                // zero left to the base display.
                return dateTime.Year % 100;
            }
        }
    }

    /// <summary>
    /// Shows the month as a number or as a full or abbreviated culture name, chosen by Pattern.
    /// </summary>
    internal class DateMonthDisplayField : DateInputDisplayField
    {
        public DateMonthDisplayField()
            : this(false, MonthPattern.Number)
        {
        }

        public DateMonthDisplayField(bool showLeadingZero)
            : this(showLeadingZero, MonthPattern.Number)
        {
        }

        private MonthPattern _pattern;
        public DateMonthDisplayField(bool showLeadingZero, MonthPattern pattern)
            : base(showLeadingZero)
        {
            _pattern = pattern;
        }

        public MonthPattern Pattern
        {
            get { return _pattern; }
            set
            {
                if (_pattern != value)
                {
                    _pattern = value;
                    this.PerformLayout();
                }
            }
        }

        public override string Text
        {
            get
            {
                if (Pattern == MonthPattern.Number)
                {
                    // The numeric pattern uses the inherited text; only the name patterns are
                    // built here.
                    return base.Text;
                }
                else
                {
                    if (DateTimeEntitySet == null)
                    {
                        return new string(PromptChar, MinDigits);
                    }
                    else
                    {
                        string[] Months;
                        if (Pattern == MonthPattern.MonthName)
                        {
                            Months = CalendarHelper.DateTimeCultureInfo.MonthNames;
                        }
                        else
                        {
                            Months = CalendarHelper.DateTimeCultureInfo.AbbreviatedMonthNames;
                        }

                        if (this.Value != null)
                        {
                            // Value is the month number from GetValue, 1 through 12, so it is
                            // shifted down by one to index the zero-based name array; month 3
                            // reads Months[2].
                            return Months[this.Value.Value - 1];
                        }
                        else
                        {
                            // With no value the placeholder is as wide as the shortest non-empty
                            // month name; empty entries are skipped so they cannot make it zero
                            // characters wide.
                            int minimumMonthSymbolLength = Int32.MaxValue;
                            foreach (string month in Months)
                            {
                                if (!string.IsNullOrEmpty(month) && minimumMonthSymbolLength > month.Length)
                                {
                                    minimumMonthSymbolLength = month.Length;
                                }
                            }
                            // If every name was empty, MinDigits sets the placeholder width
                            // instead.
                            if (minimumMonthSymbolLength == Int32.MaxValue)
                            {
                                minimumMonthSymbolLength = MinDigits;
                            }

                            return new string(PromptChar, minimumMonthSymbolLength);
                        }
                    }
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            return dateTime.Month;
        }
    }

    internal class DateDayDisplayField : DateInputDisplayField
    {
        public DateDayDisplayField()
            : this(false)
        {
        }

        public DateDayDisplayField(bool showLeadingZero)
            : base(showLeadingZero)
        {
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            return dateTime.Day;
        }
    }

    /// <summary>
    /// Shows the day of the week as a full or abbreviated culture name.
    /// </summary>
    internal class DateWeekdayDisplayField : DateInputDisplayField
    {
        public DateWeekdayDisplayField()
            : this(WeekdayPattern.WeekdayName)
        {
        }

        private WeekdayPattern _pattern;
        public DateWeekdayDisplayField(WeekdayPattern pattern)
        {
            _pattern = pattern;
        }

        public WeekdayPattern Pattern
        {
            get { return _pattern; }
            set
            {
                if (_pattern != value)
                {
                    _pattern = value;
                    this.PerformLayout();
                }
            }
        }

        public override string Text
        {
            get
            {
                if (DateTimeEntitySet == null)
                {
                    return new string(PromptChar, MinDigits);
                }
                else
                {
                    string[] weekdays;
                    // Any Pattern other than AbbreviatedWeekdayName selects the full day names.
                    if (Pattern == WeekdayPattern.AbbreviatedWeekdayName)
                    {
                        weekdays = CalendarHelper.DateTimeCultureInfo.AbbreviatedDayNames;
                    }
                    else
                    {
                        weekdays = CalendarHelper.DateTimeCultureInfo.DayNames;
                    }

                    if (this.Value != null)
                    {
                        // Value comes from DayOfWeek, where Sunday is 0, so it indexes the name
                        // array directly without an offset.
                        return weekdays[this.Value.Value];
                    }
                    else
                    {
                        // Same rule as the month field: the placeholder matches the shortest
                        // non-empty day name, or MinDigits if none exists.
                        int minimumWeekdaySymbolLength = Int32.MaxValue;
                        foreach (string weekday in weekdays)
                        {
                            if (!string.IsNullOrEmpty(weekday) && minimumWeekdaySymbolLength > weekday.Length)
                            {
                                minimumWeekdaySymbolLength = weekday.Length;
                            }
                        }
                        if (minimumWeekdaySymbolLength == Int32.MaxValue)
                        {
                            minimumWeekdaySymbolLength = MinDigits;
                        }

                        return new string(PromptChar, minimumWeekdaySymbolLength);
                    }
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            return (int)dateTime.DayOfWeek;
        }
    }

    /// <summary>
    /// Shows the hour on a 24-hour clock, optionally writing midnight as 24.
    /// </summary>
    internal class DateHourDisplayField : DateInputDisplayField
    {
        public DateHourDisplayField()
            : this(false)
        {
        }

        public DateHourDisplayField(bool showLeadingZero)
            : this(showLeadingZero, false)
        {
        }

        private bool _midnightAs24;
        public DateHourDisplayField(bool showLeadingZero, bool midnightAs24)
            : base(showLeadingZero)
        {
            _midnightAs24 = midnightAs24;
        }

        public bool MidnightAs24
        {
            get { return _midnightAs24; }
            set
            {
                if (_midnightAs24 != value)
                {
                    _midnightAs24 = value;
                    this.PerformLayout();
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            int hour = dateTime.Hour;
            // Only hour 0 is affected: with MidnightAs24 set, 00:30 yields 24 while 13:00 still
            // yields 13.
            if (hour == 0 && MidnightAs24)
            {
                return 24;
            }

            return hour;
        }
    }

    /// <summary>
    /// Shows the hour on a 12-hour clock, with Hour12Mode deciding how the zero hour appears.
    /// </summary>
    internal class DateShortHourDisplayField : DateInputDisplayField
    {
        public DateShortHourDisplayField()
            : this(false)
        {
        }

        public DateShortHourDisplayField(bool showLeadingZero)
            : this(showLeadingZero, Hour12Mode.Hour0As12)
        {
        }

        /// <summary>
        /// The initializer is overwritten by every constructor, since all of them chain to the one
        /// that takes a mode.
        /// </summary>
        private Hour12Mode _hour12Mode = Hour12Mode.Hour0As12;
        public DateShortHourDisplayField(bool showLeadingZero, Hour12Mode hour12Mode)
            : base(showLeadingZero)
        {
            _hour12Mode = hour12Mode;
        }

        public Hour12Mode Hour12Mode
        {
            get { return _hour12Mode; }
            set
            {
                if (_hour12Mode != value)
                {
                    _hour12Mode = value;
                    this.PerformLayout();
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            // Folds the hour into 0 to 11: 13:00 gives 1, while 00:00 and 12:00 both give 0 before
            // the mode check.
            int ShortHour = dateTime.Hour % 12;
            // Under Hour0As12 a zero result becomes 12, so noon and midnight read 12; any other
            // mode leaves them at 0.
            if (ShortHour == 0 && Hour12Mode == Hour12Mode.Hour0As12)
            {
                return 12;
            }

            return ShortHour;
        }
    }

    /// <summary>
    /// Shows the AM or PM designator, in full or cut to its first character, with optional custom
    /// designator text.
    /// </summary>
    internal class DateAmPmDisplayField : DateInputDisplayField
    {
        public DateAmPmDisplayField()
            : this(AmPmPattern.AmPmDesignator)
        {
        }

        /// <summary>
        /// Null designators mean the current thread culture's designators are used until custom
        /// text is set.
        /// </summary>
        public DateAmPmDisplayField(AmPmPattern pattern)
            : this(pattern, null, null)
        {
        }

        private AmPmPattern _pattern;
        private string _amDesignator;
        private string _pmDesignator;
        public DateAmPmDisplayField(AmPmPattern pattern, string amDesignator, string pmDesignator)
        {
            _pattern = pattern;
            _amDesignator = amDesignator;
            _pmDesignator = pmDesignator;
        }

        public AmPmPattern Pattern
        {
            get { return _pattern; }
            set
            {
                if (_pattern != value)
                {
                    _pattern = value;
                    this.PerformLayout();
                }
            }
        }

        public string AMDesignator
        {
            get
            {
                // Null or empty custom text falls back to the current thread culture, so this
                // getter is non-null whenever the culture's designator is.
                if (string.IsNullOrEmpty(_amDesignator))
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.AMDesignator;
                }

                return _amDesignator;
            }
            set
            {
                if (_amDesignator != value)
                {
                    _amDesignator = value;
                    this.PerformLayout();
                }
            }
        }

        public string PMDesignator
        {
            get
            {
                if (string.IsNullOrEmpty(_pmDesignator))
                {
                    return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator;
                }

                return _pmDesignator;
            }
            set
            {
                if (_pmDesignator != value)
                {
                    _pmDesignator = value;
                    this.PerformLayout();
                }
            }
        }

        public override string Text
        {
            get
            {
                string[] pmDesignators;
                // The abbreviated form keeps only the first character of each designator, so "AM"
                // and "PM" become "A" and "P"; an empty designator stays empty instead of failing
                // in Substring.
                if (Pattern == AmPmPattern.AbbreviatedAmPmDesignator)
                {
                    pmDesignators = new string[]
                    {
                        AMDesignator.Length > 0 ? AMDesignator.Substring(0, 1) : string.Empty,
                        PMDesignator.Length > 0 ? PMDesignator.Substring(0, 1) : string.Empty,
                    };
                }
                else
                {
                    pmDesignators = new string[]
                    {
                        AMDesignator,
                        PMDesignator,
                    };
                }

                // Value is 0 for AM and 1 for PM, matching the array order of AM then PM.
                if (this.Value != null)
                {
                    return pmDesignators[this.Value.Value];
                }
                else
                {
                    // With no value the placeholder is as wide as the shorter non-empty
                    // designator, or MinDigits when both are empty.
                    int minimumPmDesignatorLength = int.MaxValue;
                    foreach (string pmDesignator in pmDesignators)
                    {
                        if (!string.IsNullOrEmpty(pmDesignator)
                            && minimumPmDesignatorLength >= pmDesignator.Length)
                        {
                            minimumPmDesignatorLength = pmDesignator.Length;
                        }
                    }

                    if (minimumPmDesignatorLength == int.MaxValue)
                    {
                        minimumPmDesignatorLength = MinDigits;
                    }

                    return new string(PromptChar, minimumPmDesignatorLength);
                }
            }
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            // Integer division splits the day at noon: hours 0 to 11 give 0 and hours 12 to 23
            // give 1.
            return dateTime.Hour / 12;
        }

        /// <summary>
        /// Follows the System.ComponentModel ShouldSerialize/Reset naming pattern: only custom
        /// designator text is persisted, never the culture fallback.
        /// </summary>
        internal bool ShouldSerializeAMDesignator()
        {
            return !string.IsNullOrEmpty(_amDesignator);
        }

        internal void ResetAMDesignator()
        {
            // Setting null makes the getter return the culture designator again and triggers a
            // layout if the stored value was not already null.
            this.AMDesignator = null;
        }

        internal bool ShouldSerializePMDesignator()
        {
            return !string.IsNullOrEmpty(_pmDesignator);
        }

        internal void ResetPMDesignator()
        {
            this.PMDesignator = null;
        }
    }

    /// <summary>
    /// Shows the minute of the hour, 0 to 59.
    /// </summary>
    internal class DateMinuteDisplayField : DateInputDisplayField
    {
        public DateMinuteDisplayField()
            : this(false)
        {
        }

        public DateMinuteDisplayField(bool showLeadingZero)
            : base(showLeadingZero)
        {
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            return dateTime.Minute;
        }
    }

    /// <summary>
    /// Shows the second of the minute, 0 to 59.
    /// </summary>
    internal class DateSecondDisplayField : DateInputDisplayField
    {
        /// <summary>
        /// Unlike the other numeric fields, this constructor calls the base constructor without a
        /// leading-zero argument.
        /// </summary>
        public DateSecondDisplayField()
        {
        }

        public DateSecondDisplayField(bool showLeadingZero)
            : base(showLeadingZero)
        {
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            return dateTime.Second;
        }
    }

    /// <summary>
    /// Shows the whole date through a single-character standard .NET format string such as "G".
    /// </summary>
    internal class DateSystemFormatDisplayField : DateInputDisplayField
    {
        public DateSystemFormatDisplayField()
            : this("G")
        {
        }

        private string _pattern = string.Empty;
        /// <summary>
        /// Rejects an invalid pattern with a FormatException, so a constructed instance always
        /// holds a pattern that passed IsValid.
        /// </summary>
        public DateSystemFormatDisplayField(string pattern)
        {
            if (IsValid(pattern))
            {
                _pattern = pattern;
            }
            else
            {
                throw new System.FormatException(
                    SR.GetString("FormatException.ValueIsNotValid", new object[] { "Pattern", pattern })
                );
            }
        }

        public string Pattern
        {
            get { return _pattern; }
            set
            {
                // An unchanged value is ignored before validation; a different value is stored
                // only if it is valid, otherwise the old pattern stays and a FormatException is
                // thrown.
                if (_pattern != value)
                {
                    if (IsValid(value))
                    {
                        _pattern = value;
                        this.PerformLayout();
                    }
                    else
                    {
                        throw new System.FormatException(
                            SR.GetString("FormatException.ValueIsNotValid", new object[] { "Pattern", value })
                        );
                    }
                }
            }
        }

        public override string Text
        {
            get
            {
                if (DateTimeEntitySet == null || !DateTimeEntitySet.Value.HasValue)
                {
                    return new string(PromptChar, MinDigits);
                }
                else
                {
                    try
                    {
                        System.DateTime dateTime = DateTimeEntitySet.Value.Value;
                        // The current culture is tried first; if it raises FormatException for
                        // this pattern, the same date is formatted again with the en-US culture.
                        return dateTime.ToString(this.Pattern, System.Globalization.CultureInfo.CurrentCulture);
                    }
                    catch (System.FormatException)
                    {
                        System.DateTime dateTime = DateTimeEntitySet.Value.Value;
                        return dateTime.ToString(this.Pattern,
                            new System.Globalization.CultureInfo("en-US"));
                    }
                }
            }
        }

        /// <summary>
        /// Each character is one accepted standard date and time format specifier.
        /// </summary>
        internal static readonly string SystemFormtKeyWords
            = "dDtTfFgGmMoOrRsuUyY";
        /// <summary>
        /// Custom format that writes the date and time as a 14-digit run of year, month, day, hour,
        /// minute and second.
        /// </summary>
        private static readonly string DateTimeLongFormat = "yyyyMMddHHmmss";
        private bool IsValid(string pattern)
        {
            // Only a non-null, single-character string can pass; longer patterns such as "yyyy"
            // are refused even if they would format a date.
            if (pattern == null || pattern.Length != 1) return false;
            if (SystemFormtKeyWords.Contains(pattern)) return true;
            return false;
        }

        internal override int? GetValue(System.DateTime dateTime)
        {
            // Formats the date with DateTimeLongFormat, parses the digits as a 64-bit number and
            // converts the result to int.
            return (int)System.Int64.Parse(
                dateTime.ToString(DateTimeLongFormat, System.Globalization.CultureInfo.CurrentCulture),
                System.Globalization.CultureInfo.CurrentCulture);
        }
    }
    #endregion
}
