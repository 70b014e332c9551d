/*
 * Builds the values an autofill writes into a spreadsheet range. Each series class takes the
 * source cells' values and locations plus a TypeAndFormatFillInfo holding direction, fill type,
 * name casing and padding. Its constructor derives a step and a starting value for the first new
 * cell past the source. GetFillItemAtIndex(index) then returns the item for fill position index,
 * where 0 is the first new cell. SetFillItem writes that item to a cell, first copying non-value
 * attributes from the matching source cell when asked. SeriesDIBase holds the shared state
 * (worksheet, source locations, original values) and the format-reuse and cell-copy steps;
 * DICollectionSeries only keeps an ordered list of built series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Ordered, index-addressed holder of built series; GetSeriesAtIndex throws
    /// ArgumentOutOfRangeException for an index outside 0..Count-1, as List&lt;T&gt; does.
    /// </summary>
    class DICollectionSeries
    {
        public IDataIncrementSeries GetSeriesAtIndex(int index)
        {
            return this.listInternal[index];
        }
        public void Add(IDataIncrementSeries item)
        {
            this.listInternal.Add(item);
        }
        public void Clear()
        {
            this.listInternal.Clear();
        }
        public int Count
        {
            get
            {
                return this.listInternal.Count;
            }
        }
        private List<IDataIncrementSeries> listInternal = new List<IDataIncrementSeries>();
    }
    /// <summary>
    /// Settings shared between a series and the code that built it. IsIncrement chooses the
    /// direction. FillType is the only member with a setter, and DateTimeDISeries may change it.
    /// PaddingLeft is the number of spaces NameDISeries puts before each name.
    /// </summary>
    class TypeAndFormatFillInfo
    {
        bool isIncrement;
        public DataIncrementSeriesType FillType
        {
            get { return this.fillType; }
            set { this.fillType = value; }
        }
        DataIncrementSeriesType fillType;
        public FillSeriesNameFormat FillSeriesNameFormat
        {
            get { return this.fillSeriesNameFormat; }
        }
        FillSeriesNameFormat fillSeriesNameFormat;
        public int PaddingLeft { get { return paddingLeft; } }
        int paddingLeft;

        public bool IsIncrement
        {
            get
            {
                return isIncrement;
            }
        }

        public TypeAndFormatFillInfo(bool isIncrement, DataIncrementSeriesType fillType, FillSeriesNameFormat fillSeriesNameFormat)
            : this(isIncrement, fillType, fillSeriesNameFormat, 0)
        {
        }

        public TypeAndFormatFillInfo(bool isIncrement, DataIncrementSeriesType fillType, FillSeriesNameFormat fillSeriesNameFormat, int paddingLeft)
        {
            this.isIncrement = isIncrement;
            this.fillSeriesNameFormat = fillSeriesNameFormat;
            this.fillType = fillType;
            this.paddingLeft = paddingLeft;
        }

        /// <summary>
        /// Leaves FillType, FillSeriesNameFormat and PaddingLeft at their default values.
        /// </summary>
        public TypeAndFormatFillInfo(bool isIncrement)
        {
            this.isIncrement = isIncrement;
        }
    }
    /// <summary>
    /// Date and time series. The field initial values (NaN, MinValue, MaxValue) mark values not yet
    /// derived. The constructor sets addNumber as the step in the unit of the fill type (hours,
    /// days, months, years or serial days) and sets baseDate. For some types it also sets addBlock,
    /// which switches GetFillItemAtIndex to repeating the source pattern in blocks.
    /// </summary>
    class DateTimeDISeries : SeriesDIBase
    {
        double addNumber = double.NaN;
        TimeSpan addTimeSpan = TimeSpan.MinValue;
        DateTime baseDate = DateTime.MaxValue;
        TimeSpan baseTimeSpan = TimeSpan.MinValue;
        /// <summary>
        /// Non-zero only in block mode: the shift per repetition of the source block, in days (±7)
        /// for WeekdayFill with week spacing and in months otherwise (±1 or ±12); its sign follows
        /// the direction.
        /// </summary>
        int addBlock;
        bool returnDateTimeValue;
        /// <summary>
        /// True only when the base date and every source date fall on the last day of their month;
        /// MonthFill passes it to GetFillMonth.
        /// </summary>
        bool _lastDayInMonthFill;
        DateTimeGroupingInternal _addBlockType;
        public DateTimeDISeries(Worksheet sheetview, List<DateTime> list, List<CellReference> listLocation, TypeAndFormatFillInfo typeAndFormat, bool returnDateTimeValue, bool dataOnly, List<object> oldListObject)
            : base(sheetview, listLocation, dataOnly, typeAndFormat, oldListObject)
        {
            this.typeAndFormat = typeAndFormat;
            this.returnDateTimeValue = returnDateTimeValue;

            var seconDate = DateTime.MaxValue;
            // The last source date is the starting point for a forward fill.
            this.baseDate = list[list.Count - 1];
            // With a single source date seconDate stays DateTime.MaxValue, and HourFill, DateFill
            // and the same-month or same-year branches below fall back to a step of 1 in that
            // case.
            seconDate = list.Count > 1 ? list[list.Count - 2] : DateTime.MaxValue;
            var date1904 = sheetview.Workbook._date1904;
            var exceldateTimeCompatible = sheetview._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
            // Most cases follow one pattern. The step is computed from the last two dates.
            // GetBaseAndIncrement negates it and restarts from the first source date for a
            // backward fill. baseDate is then moved one step, so index 0 of GetFillItemAtIndex is
            // the first new cell. Example for HourFill with 10:00 and 12:00: step 2 and forward
            // base 14:00; backward gives step -2 and base 10:00 moved to 08:00.
            switch (this.typeAndFormat.FillType)
            {
                case DataIncrementSeriesType.HourFill:
                    {
                        this.addNumber = list.Count > 1 ? (this.baseDate.Hour - seconDate.Hour) : 1;
                        // With a single source location the last date is also the restart point;
                        // otherwise a backward fill restarts from list[0].
                        GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                        this.baseDate = this.baseDate.AddHours((int)this.addNumber);
                    }
                    break;
                case DataIncrementSeriesType.DateFill:
                    {
                        // Step in serial day numbers, so fractions of a day carry the time; e.g.
                        // serials 45000.25 and 45001.75 give a step of 1.5.
                        this.addNumber = list.Count > 1 ? (CalcHelper.ToNumber(this.baseDate, this.Date1904, this.ExcelDateTimeCompatible) - CalcHelper.ToNumber(seconDate, this.Date1904, this.ExcelDateTimeCompatible)) : 1;
                        GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                        double number = CalcHelper.ToNumber(this.baseDate, this.Date1904, this.ExcelDateTimeCompatible) + addNumber;
                        // If the next serial is outside the valid date range for the workbook
                        // settings, FillType is changed to DoubleFill on the shared
                        // TypeAndFormatFillInfo. GetFillItemAtIndex has no DoubleFill case, so it
                        // falls through to the base, which returns null.
                        if (CalcHelper.IsDateValid(number, this.Date1904, this.ExcelDateTimeCompatible))
                        {
                            this.baseDate = CalcHelper.ToDate(number, this.Date1904, this.ExcelDateTimeCompatible);
                        }
                        else
                        {
                            this.typeAndFormat.FillType = DataIncrementSeriesType.DoubleFill;
                        }
                    }
                    break;
                case DataIncrementSeriesType.DayFill:
                    {
                        // Whole days between the last two dates; MoveBaseDateByDays then takes the
                        // time of day from list[0].
                        this.addNumber = (this.baseDate - seconDate).Days;
                        this.MoveBaseDateByDays(list, listLocation);
                    }
                    break;
                case DataIncrementSeriesType.WeekdayFill:
                    {
                        this.addNumber = (this.baseDate - seconDate).Days;
                        // Block mode needs more than one original value. baseDate restarts at
                        // list[0] and addNumber keeps its sign as computed, because direction is
                        // handled in GetFillItemAtIndex by reversing the position inside each
                        // block. A gap under 8 days repeats the block 7 days later per repetition;
                        // a larger gap repeats it one month later.
                        if (this.addNumber != 1 && oldListObject.Count > 1)
                        {//间隔天数不为1时认为是多日期选择序列扩展的情形
                            this.baseDate = list[0];
                            if (this.addNumber < 8)
                            {//并且间隔一周以内
                                this.addBlock = this.typeAndFormat.IsIncrement ? 7 : -7;
                            }
                            else
                            {//间隔超过1周 - 按月分块处理
                                this.addBlock = this.typeAndFormat.IsIncrement ? 1 : -1;
                                this._addBlockType = DateTimeGroupingInternal.Month;
                            }
                        }
                        else
                        {
                            // A gap of 1, or a single original value, steps from the last date;
                            // weekend skipping happens in GetFillItemAtIndex.
                            this.MoveBaseDateByDays(list, listLocation);
                        }
                    }
                    break;
                case DataIncrementSeriesType.MonthFill:
                    {
                        // Month difference including years, e.g. Nov 2023 to Feb 2024 gives 2 - 11
                        // + 12 = 3.
                        this.addNumber = this.baseDate.Month - seconDate.Month + 12 * (this.baseDate.Year - seconDate.Year);
                        // Same month: the source is a set of days inside one month. The step
                        // becomes the serial-day gap (1 for a single date), and the whole block is
                        // moved one month per repetition starting again from list[0].
                        if (this.addNumber == 0)
                        {
                            double number = CalcHelper.ToNumber(this.baseDate, this.Date1904, this.ExcelDateTimeCompatible);
                            this.addNumber = list.Count > 1 ? (number - CalcHelper.ToNumber(seconDate, this.Date1904, this.ExcelDateTimeCompatible)) : 1;
                            this.baseDate = list[0];
                            this.addBlock = this.typeAndFormat.IsIncrement ? 1 : -1;
                        }
                        else
                        {
                            // For a real month step the base is not advanced here;
                            // GetFillItemAtIndex uses (index + 1) steps instead, and the time of
                            // day is copied from list[0].
                            GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                            this.baseDate = new DateTime(this.baseDate.Year, this.baseDate.Month, this.baseDate.Day, list[0].Hour, list[0].Minute, list[0].Second, list[0].Millisecond);
                        }
                        // The assignment stores the test on the base date; the loop then clears it
                        // if any source date is not a month end, so it stays true only when all
                        // are.
                        if (_lastDayInMonthFill = DataIncrementAnalyzer.IsLastDayInMonth(this.baseDate))
                        {
                            for (int i = 0, count = list.Count; i < count; i++)
                            {
                                if (!DataIncrementAnalyzer.IsLastDayInMonth(list[i]))
                                {
                                    _lastDayInMonthFill = false;
                                    break;
                                }
                            }
                        }
                        break;
                    }
                case DataIncrementSeriesType.LastDateOfMonthFill:
                    {
                        // The base is moved to the first of its month before months are added, so
                        // AddMonths never clamps a 31st to a shorter month. GetFillItemAtIndex
                        // then takes the day before the following month's first. Example: Jan 31
                        // and Feb 29 2024 give step 1 and base Mar 1, and index 0 yields Mar 31.
                        this.addNumber = this.baseDate.Month - seconDate.Month + 12 * (this.baseDate.Year - seconDate.Year);
                        GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                        this.baseDate = new DateTime(this.baseDate.Year, this.baseDate.Month, 1, list[0].Hour, list[0].Minute, list[0].Second, list[0].Millisecond);
                        this.baseDate = this.baseDate.AddMonths((int)this.addNumber);
                    }
                    break;
                case DataIncrementSeriesType.YearFill:
                    {
                        this.addNumber = this.baseDate.Year - seconDate.Year;
                        // Same year: the block repeats 12 months later (or earlier) per
                        // repetition, with the serial-day gap as the step inside it. Here
                        // GetBaseAndIncrement negates the step for a backward fill, and
                        // GetFillItemAtIndex undoes that with -addNumber.
                        if (addNumber == 0)
                        {
                            double number = CalcHelper.ToNumber(this.baseDate, this.Date1904, this.ExcelDateTimeCompatible);
                            this.addNumber = list.Count > 1 ? (number - CalcHelper.ToNumber(seconDate, this.Date1904, this.ExcelDateTimeCompatible)) : 1;
                            GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                            this.baseDate = list[0];
                            this.addBlock = this.typeAndFormat.IsIncrement ? 12 : -12;
                        }
                        else
                        {
                            // Year step: as with months, the base is not advanced and
                            // GetFillItemAtIndex adds (index + 1) steps.
                            GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
                            this.baseDate = new DateTime(this.baseDate.Year, this.baseDate.Month, this.baseDate.Day, list[0].Hour, list[0].Minute, list[0].Second, list[0].Millisecond);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the TimeSpan fill type sets anything here; other types keep the initial field
        /// values. The step is the last span minus the second-to-last, or one hour for a single
        /// value. Example: 1:30 and 2:00 give a 0:30 step and a forward base of 2:30.
        /// </summary>
        public DateTimeDISeries(Worksheet sheetview, List<TimeSpan> list, List<CellReference> listLocation, TypeAndFormatFillInfo typeAndFormat, bool dataOnly)
            : base(sheetview, listLocation, dataOnly, typeAndFormat)
        {
            this.typeAndFormat = typeAndFormat;
            if (this.typeAndFormat.FillType == DataIncrementSeriesType.TimeSpan)
            {
                this.baseTimeSpan = list[list.Count - 1];
                var seconTimeSpan = list.Count > 1 ? list[list.Count - 2] : TimeSpan.MinValue;
                this.addTimeSpan = list.Count > 1 ? this.baseTimeSpan.Subtract(seconTimeSpan) : new TimeSpan(1, 0, 0);
                // Unlike the date constructor, a backward fill here restarts from list[0] whatever
                // the location count.
                GetBaseAndIncrement(list[0], this.typeAndFormat.IsIncrement);
                this.baseTimeSpan = this.baseTimeSpan.Add(this.addTimeSpan);
            }
        }

        /// <summary>
        /// Both properties read the workbook on each call, so serial conversions follow its current
        /// 1904 and compatibility settings.
        /// </summary>
        internal bool Date1904
        {
            get { return this.sheetview._workbook.Date1904; }
        }

        internal bool ExcelDateTimeCompatible
        {
            get { return this.sheetview._workbook.EvaluationContext.ExcelDateTimeCompatible; }
        }

        /// <summary>
        /// Shared by DayFill and non-block WeekdayFill. After GetBaseAndIncrement the base moves
        /// one whole-day step and takes the time of day from list[0].
        /// </summary>
        void MoveBaseDateByDays(List<DateTime> list, List<CellReference> listLocation)
        {
            GetBaseAndIncrement(listLocation.Count == 1 ? this.baseDate : list[0], this.typeAndFormat.IsIncrement);
            this.baseDate = this.baseDate.AddDays((int)this.addNumber);
            this.baseDate = new DateTime(this.baseDate.Year, this.baseDate.Month, this.baseDate.Day, list[0].Hour, list[0].Minute, list[0].Second, list[0].Millisecond);
        }

        /// <summary>
        /// Does nothing for a forward fill. For a backward fill it negates the step and replaces
        /// the base with value, so the series runs down from the first source item. It must run
        /// after the step is set and before the base is advanced; every caller passes
        /// typeAndFormat.IsIncrement.
        /// </summary>
        void GetBaseAndIncrement(object value, bool ssIncrement)
        {
            if (!ssIncrement)
            {
                if (this.typeAndFormat.FillType != DataIncrementSeriesType.TimeSpan)
                {
                    this.addNumber = -this.addNumber;
                    this.baseDate = (DateTime)value;
                }
                else
                {
                    this.addTimeSpan = -this.addTimeSpan;
                    this.baseTimeSpan = (TimeSpan)value;
                }
            }
        }

        /// <summary>
        /// DateTimeFill just cycles the original values; e.g. with 3 originals, positions 0, 1, 2,
        /// 3 give originals 0, 1, 2, 0.
        /// </summary>
        public override object GetFillItemAtIndex(int index)
        {
            if (this.typeAndFormat.FillType == DataIncrementSeriesType.DateTimeFill)
            {
                return this._oldListObject[index % this._oldListObject.Count];
            }
            // Offset from the base in step units; for a backward fill addNumber is already
            // negative outside block mode.
            double gap = index * this.addNumber;
            switch (this.typeAndFormat.FillType)
            {
                case DataIncrementSeriesType.HourFill:
                    // The (int) cast truncates, so fractional hour or day steps are dropped.
                    return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(this.baseDate.AddHours((int)gap)), index);
                case DataIncrementSeriesType.DayFill:
                    return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(this.baseDate.AddDays((int)gap)), index);
                case DataIncrementSeriesType.WeekdayFill:
                    DateTime count;
                    int gapint = (int)gap;
                    // Block mode: DivRem turns index into a 1-based block number and the position
                    // inside the block. From here on index holds that position, also for the
                    // format lookup below. Example with original dates Mon 1 and Wed 3 (step 2,
                    // block 7 days), forward: index 0 gives Mon 8, index 1 Wed 10, index 2 Mon 15.
                    if (addBlock != 0)
                    {
                        int blockIndex = Math.DivRem(index, this._oldListObject.Count, out index) + 1;
                        if (!this.typeAndFormat.IsIncrement)
                        {
                            // Backward: positions are counted from the end of the block, so each
                            // block comes out reversed.
                            index = this._oldListObject.Count - 1 - index;
                        }
                        if (_addBlockType == DateTimeGroupingInternal.Month)
                        {
                            count = baseDate.AddMonths(blockIndex * this.addBlock);
                            count = count.AddDays((int)(index * addNumber));
                        }
                        else
                        {
                            count = this.baseDate;
                            count = count.AddDays(blockIndex * this.addBlock + (int)(index * addNumber));
                        }
                        // A block date landing on a weekend is pulled back to the Friday before
                        // it.
                        switch (count.DayOfWeek)
                        {
                            case DayOfWeek.Sunday:
                                count = count.AddDays(-2);
                                break;
                            case DayOfWeek.Saturday:
                                count = count.AddDays(-1);
                                break;
                        }
                    }
                    else
                    {
                        // Every 5 weekdays make 7 calendar days, so whole weeks are added at once.
                        // Only the remaining 0 to 4 weekdays are walked day by day, or 0 to -4
                        // backward, since C# division and remainder keep the sign. Example: gap 7
                        // from a Wednesday adds 7 days to the next Wednesday, then walks 2
                        // weekdays to Friday.
                        int weekDays = (gapint / 5) * 7;
                        count = this.baseDate.AddDays(weekDays);
                        gapint %= 5;
                        if (this.typeAndFormat.IsIncrement)
                        {
                            switch (count.DayOfWeek)
                            {
                                case DayOfWeek.Sunday://周日时，需要加1变为周一
                                    count = count.AddDays(1);
                                    break;
                                case DayOfWeek.Saturday://周六时，需要加2变为周一
                                    count = count.AddDays(2);
                                    break;
                            }
                            // Each step moves one day and jumps from Saturday or Sunday to Monday,
                            // so every counted day is a weekday.
                            while (gapint > 0)
                            {
                                count = count.AddDays(1);
                                switch (count.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        count = count.AddDays(1);
                                        break;
                                    case DayOfWeek.Saturday:
                                        count = count.AddDays(2);
                                        break;
                                }
                                gapint--;
                            }
                        }
                        else//反向，与正向方向相反
                        {
                            switch (count.DayOfWeek)
                            {
                                case DayOfWeek.Sunday:
                                    count = count.AddDays(-2);
                                    break;
                                case DayOfWeek.Saturday:
                                    count = count.AddDays(-1);
                                    break;
                            }
                            // Mirror of the forward walk: gapint is negative because addNumber was
                            // negated, and each step back jumps from a weekend to Friday.
                            while (gapint < 0)
                            {
                                count = count.AddDays(-1);
                                switch (count.DayOfWeek)
                                {
                                    case DayOfWeek.Sunday:
                                        count = count.AddDays(-2);
                                        break;
                                    case DayOfWeek.Saturday:
                                        count = count.AddDays(-1);
                                        break;
                                }
                                gapint++;
                            }
                        }
                    }
                    return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(count), index);
                case DataIncrementSeriesType.MonthFill:
                    {
                        if (this.addBlock == 0)
                        {
                            // GetFillMonth receives the base and (index + 1) steps, because the
                            // constructor did not advance the base, plus the month-end flag.
                            count = DataIncrementAnalyzer.GetFillMonth(this.baseDate, (int)((index + 1) * this.addNumber), this._lastDayInMonthFill);
                        }
                        else
                        {
                            int blockIndex = Math.DivRem(index, this._oldListObject.Count, out index) + 1;
                            //blockIndex 块号（从1开始），index块内 序号余数
                            count = this.baseDate.AddMonths(blockIndex * this.addBlock);
                            // Day offset inside the block; a backward fill counts from the block
                            // end with the unsigned step. Example: Jan 5 and Jan 9 (step 4),
                            // forward, give Feb 5, Feb 9, Mar 5, Mar 9.
                            gap = this.typeAndFormat.IsIncrement ? index * this.addNumber : (this._oldListObject.Count - 1 - index) * this.addNumber;
                            count = count.AddDays((int)gap);
                        }
                        return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(count), index);
                    }
                case DataIncrementSeriesType.LastDateOfMonthFill:
                    {
                        DateTime date = this.baseDate.AddMonths((int)gap);
                        date = date.AddMonths(1).AddDays(-1);
                        return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(date), index);
                    }
                case DataIncrementSeriesType.YearFill:
                    if (this.addBlock != 0)
                    {
                        int blockIndex = Math.DivRem(index, this._oldListObject.Count, out index) + 1;
                        //blockIndex 块号（从1开始），index块内 序号
                        count = this.baseDate.AddMonths(blockIndex * this.addBlock);
                        // addNumber was negated in the constructor for a backward fill, so
                        // -addNumber makes the offset counted from the block end positive again.
                        gap = this.typeAndFormat.IsIncrement ? index * this.addNumber : (this._oldListObject.Count - 1 - index) * -this.addNumber;
                        count = count.AddDays((int)gap);
                    }
                    else
                    {
                        // Whole-year step; AddYears moves Feb 29 to Feb 28 in a non-leap year.
                        count = this.baseDate.AddYears((int)((index + 1) * this.addNumber));
                    }
                    return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(count), index);
                case DataIncrementSeriesType.DateFill:
                    {
                        // Adds the serial-day offset; ReturnFilledValue(double) keeps the result
                        // as a number when it is not a valid date.
                        double value = CalcHelper.ToNumber(this.baseDate, this.Date1904, this.ExcelDateTimeCompatible) + gap;
                        return this.CreateFormattedCellValueIfNeed(this.ReturnFilledValue(value), index);
                    }
                case DataIncrementSeriesType.TimeSpan:
                    {
                        // The index-th span is base + index × step, computed on ticks; TimeSpan
                        // results skip the format lookup.
                        TimeSpan gapTimeSpan = TimeSpan.FromTicks(this.addTimeSpan.Ticks * index);
                        return this.baseTimeSpan.Add(gapTimeSpan);
                    }
            }
            // Fill types with no case here, such as DoubleFill set by the DateFill range check,
            // get the base result.
            return base.GetFillItemAtIndex(index);
        }

        /// <summary>
        /// Returns the DateTime when date values were requested, otherwise its serial number under
        /// the workbook's 1904 and compatibility settings.
        /// </summary>
        object ReturnFilledValue(DateTime originalValue)
        {
            if (this.returnDateTimeValue)
            {
                return originalValue;
            }
            else
            {
                return CalcHelper.ToNumber(originalValue, this.Date1904, this.ExcelDateTimeCompatible);
            }
        }

        /// <summary>
        /// A serial that is not a valid date stays a number even when date values were requested.
        /// </summary>
        object ReturnFilledValue(double originalValue)
        {
            if (this.returnDateTimeValue)
            {
                if (CalcHelper.IsDateValid(originalValue, this.Date1904, this.ExcelDateTimeCompatible))
                    return CalcHelper.ToDate(originalValue, this.Date1904, this.ExcelDateTimeCompatible);
            }
            return originalValue;
        }
    }
    /// <summary>
    /// Numeric series: arithmetic steps for DoubleFill, geometric steps for DoubleGrowthFill, and
    /// numbered text for OrdinalFill and CompositeFillSeries, where formatOfValue is used as a
    /// string.Format pattern around the number.
    /// </summary>
    class DoubleDISeries : SeriesDIBase
    {
        double addNumber = double.NaN;
        double baseNumber = double.NaN;
        int baseCount = -1;
        string formatOfValue = string.Empty;
        public DoubleDISeries(Worksheet sheetview, List<object> list, List<CellReference> listLocation, TypeAndFormatFillInfo typeAndFormat, string formatOfValue, bool dataOnly, List<object> oldListObject)
            : base(sheetview, listLocation, dataOnly, typeAndFormat, oldListObject)
        {
            this.baseCount = list.Count;
            this.formatOfValue = formatOfValue;
            this.typeAndFormat = typeAndFormat;
            int gap = (this.typeAndFormat.IsIncrement) ? 1 : -1;
            // One value: growth keeps it constant with step 0, and other types move one unit in
            // the fill direction; e.g. 5 gives 6, 7, ... forward or 4, 3, ... backward.
            if (list.Count == 1)
            {
                if (this.typeAndFormat.FillType == DataIncrementSeriesType.DoubleGrowthFill)
                {
                    //两个以上值才会计算为等比填充
                    baseNumber = (double)list[0];
                    addNumber = 0;
                    return;
                }
                else
                {
                    baseNumber = (double)list[0] + gap;
                    addNumber = gap;
                }
            }
            else if (list.Count > 1)
            {
                // Text-with-number types step from the edge of the source. Forward uses the last
                // difference from the last value; backward uses first minus second from the first
                // value. Example: 1, 2, 3 forward give step 1 and base 4; backward gives step -1
                // and base 0.
                if (this.typeAndFormat.FillType == DataIncrementSeriesType.CompositeFillSeries || this.typeAndFormat.FillType == DataIncrementSeriesType.OrdinalFill)
                {
                    double addNumber1 = (double)list[list.Count - 1] - (double)list[list.Count - 2];
                    double addNumber2 = (double)list[0] - (double)list[1];
                    if (Math.Abs(addNumber1) != Math.Abs(addNumber2))
                    {
                        double value = (double)list[list.Count - 1] +(double) list[list.Count - 2];
                        addNumber1 = value;
                        addNumber2 = value;
                    }
                    this.addNumber = typeAndFormat.IsIncrement ? addNumber1 : addNumber2;
                    this.baseNumber = typeAndFormat.IsIncrement ? (double)list[list.Count - 1] : (double)list[0];
                    this.baseNumber += this.addNumber;
                }
                else
                {
                    // Other types fit the source as a line (Trend) or exponential curve (Growth)
                    // over x = 0..n-1, with the values reversed for a backward fill.
                    int length = list.Count;
                    double[] vals = new double[length];
                    int[] times = new int[length];
                    // The new x values: the two positions just past the source.
                    int[] marginalarr = new int[] { length, length + 1 };
                    if (this.typeAndFormat.IsIncrement)
                    {
                        for (int i = 0; i < list.Count; i++)
                        {
                            vals[i] = (double)list[i];
                            times[i] = i;
                        }
                    }
                    else
                    {
                        int index = list.Count - 1;
                        var newindex = 0;
                        while (index > -1)
                        {
                            vals[newindex] = (double)list[index];
                            times[newindex] = newindex;
                            index--;
                            newindex++;
                        }
                    }
                    var isGrowthFill = this.typeAndFormat.FillType == DataIncrementSeriesType.DoubleGrowthFill;
                    var evalRes1 = isGrowthFill ? sheetview._workbookSet.WorksheetFunction.Growth(vals, times, marginalarr, null, null, -1, -1) : sheetview._workbookSet.WorksheetFunction.Trend(vals, times, marginalarr, null, null, -1, -1);
                    var evalRes2 = evalRes1 as ArrayConstants;
                    if (evalRes2 != null && evalRes2.GetArrayItems()[0].Type2 == GrapeCity.CalcEngine.ValueType.Number && evalRes2.GetArrayItems()[1].Type2 == GrapeCity.CalcEngine.ValueType.Number)
                    {
                        var value = Math.Round(evalRes2.GetArrayItems()[0].GetNumber(null), 15);
                        var value2 = Math.Round(evalRes2.GetArrayItems()[1].GetNumber(null), 15);
                        // The two predictions give the step as their ratio (growth) or difference,
                        // and the first prediction becomes the base. Example: 2, 4, 6 predict 8
                        // and 10, giving step 2 and base 8. Growth on 2, 4, 8 predicts 16 and 32,
                        // giving ratio 2 and base 16.
                        this.addNumber = isGrowthFill ? value2 / value : value2 - value;
                        this.baseNumber = value;
                    }
                    else
                    {
                        // If the fit does not yield two numbers, every fill value is 0.
                        this.addNumber = this.baseNumber = 0;
                    }
                }
            }
        }
        public double BaseNumber
        {
            get
            {
                return this.baseNumber;
            }
        }

        /// <summary>
        /// Returns true only for DoubleFill when the value's integer truncation is below it, i.e. a
        /// positive value with a fraction: 2.5 gives true, 3.0 and -2.5 give false. value stays NaN
        /// for other fill types.
        /// </summary>
        bool IsValueWholeNumber(int seriesIndex, out double value)
        {
            value = double.NaN;
            if (this.typeAndFormat.FillType == DataIncrementSeriesType.DoubleFill)
            {
                var obj = this.GetFillItemAtIndex(seriesIndex);
                IFormattedCellValue fcv = obj as IFormattedCellValue;
                if (fcv != null)
                {
                    value = fcv.GetNumber(null, false);
                }
                else
                {
                    value = (double)obj;
                }
                var intPart = (int)value;
                if (intPart < value)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// When formats may be written (dataOnly false), a DoubleFill value for which
        /// IsValueWholeNumber is true adds NumberFormats to the options before the base copies
        /// attributes and writes the value.
        /// </summary>
        public override void SetFillItem(int row, int column, int seriesIndex, ManipulationOptions copyType)
        {
            double value;
            if (!this.dataOnly && this.typeAndFormat.FillType == DataIncrementSeriesType.DoubleFill && IsValueWholeNumber(seriesIndex, out value))
            {
                copyType |= ManipulationOptions.NumberFormats;
            }
            base.SetFillItem(row, column, seriesIndex, copyType);
        }

        public override object GetFillItemAtIndex(int index)
        {
            bool isGrowthFill = this.typeAndFormat.FillType == DataIncrementSeriesType.DoubleGrowthFill;
            // Growth gives base × ratio^index, or the base alone when the ratio is 0; linear gives
            // base + index × step. Example: base 16, ratio 2, index 2 gives 64.
            double value = isGrowthFill ? (this.addNumber == 0) ? this.baseNumber : Math.Pow(this.addNumber, index) * this.baseNumber : (double)(index * this.addNumber + this.baseNumber);
            if (typeAndFormat.FillType == DataIncrementSeriesType.OrdinalFill)
            {
                // Ordinals use the magnitude with fractions truncated, so a backward fill of 1st,
                // 2nd, 3rd gives 0th, 1st, 2nd.
                value = Math.Abs(value);

                if (string.IsNullOrEmpty(this.formatOfValue))
                {
                    return GetOrdinalString((int)value);
                }
                else
                {
                    return string.Format(this.formatOfValue, GetOrdinalString((int)value));
                }
            }
            else if (typeAndFormat.FillType == DataIncrementSeriesType.CompositeFillSeries)
            {
                // Composite text also uses the magnitude, inserted through formatOfValue.
                return string.Format(this.formatOfValue, Math.Abs(value));
            }
            return this.CreateFormattedCellValueIfNeed(value, index);
        }

        /// <summary>
        /// The last two digits decide: 11 to 13 take th, otherwise the last digit picks st, nd, rd
        /// or th. E.g. 112 gives th and 22 gives nd. A negative number's remainder is negative and
        /// falls to th.
        /// </summary>
        public static string GetOrdinalSuffix(int ordinalNumber)
        {
            string number = ordinalNumber.ToString();

            int tensComponent = ordinalNumber % 100;
            if (tensComponent >= 11 && tensComponent <= 13)
                return "th";

            switch (ordinalNumber % 10)
            {
                case 1: return "st";
                case 2: return "nd";
                case 3: return "rd";
                default: return "th";
            }
        }

        /// <summary>
        /// Negative numbers yield an empty string; zero yields 0th.
        /// </summary>
        public static string GetOrdinalString(int ordinalNumber)
        {
            if (ordinalNumber < 0)
            {
                return string.Empty;
            }
            int lastDigit = ordinalNumber % 10;

            return ordinalNumber.ToString() + GetOrdinalSuffix(ordinalNumber);
        }
    }
    /// <summary>
    /// Cycles through a list of names matched to the source text. The step comes from the first two
    /// source items, and the output uses the requested casing and left padding.
    /// </summary>
    class NameDISeries : SeriesDIBase
    {
        private int baseIndex = 0;
        private int addNumber = 0;
        string[] listOfNames;
        /// <summary>
        /// Position of the trimmed name compared by current culture ignoring case, or -1 when
        /// absent; with duplicates the first match wins.
        /// </summary>
        int IndexOfItem(string name)
        {
            name = name.Trim();
            for (int i = 0; i < listOfNames.Length; i++)
            {
                if (string.Equals(listOfNames[i], name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
        public NameDISeries(Worksheet sheetview, List<object> list, List<CellReference> listLocation, string[] listOfNames, TypeAndFormatFillInfo typeAndFormat, bool dataOnly)
            : base(sheetview,listLocation, dataOnly, typeAndFormat)
        {

            this.typeAndFormat = typeAndFormat;
            this.listOfNames = listOfNames;
            var InIncrement = typeAndFormat.IsIncrement;
            int gap = InIncrement ? 1 : -1;
            // One name: the base is the next or previous name. Backward from index 0 gives -1,
            // since C# % keeps the sign, and GetFillItemAtIndex wraps it.
            if (list.Count == 1)
            {
                int index = this.IndexOfItem((string)list[0]);
                if (index > -1)
                {
                    baseIndex = (index + gap) % listOfNames.Length;
                    addNumber = gap;
                }
            }
            else if (list.Count > 1)
            {
                int index1 = this.IndexOfItem((string)list[0]);
                int index2 = this.IndexOfItem((string)list[1]);
                // If either name is missing from the list, base and step stay 0, so outside
                // weekday fills every cell gets listOfNames[0].
                if (index1 > -1 && index2 > -1)
                {
                    var length1 = listOfNames.Length;
                    // The second name is moved one cycle ahead when it comes earlier in the list,
                    // so the step lies in 0..length-1. Example: with 12 month names, Nov (10) then
                    // Feb (1) gives 13 - 10 = 3.
                    index2 = (index2 < index1) ? (index2 + length1) : index2;
                    addNumber = this.typeAndFormat.IsIncrement ? index2 - index1 : -(index2 - index1);

                    int blockold = 0;
                    blockold = this.typeAndFormat.IsIncrement ? list.Count - 1 : 0;
                    // The base is one step past the last name (forward) or past the first name in
                    // the backward direction. Adding length once is enough because the step's
                    // magnitude is below length.
                    blockold = this.IndexOfItem((string)list[blockold]) + addNumber;

                    if (blockold < 0)
                    {
                        blockold = length1 + blockold;
                    }
                    this.baseIndex = blockold % length1;
                }
            }
            if (typeAndFormat.FillType == DataIncrementSeriesType.WeekdayFill)
            {//WeekdayName属性 不显示周末
                // Keeps entries 1 to 5 of listOfNames, so the list must have at least six names.
                // The base index is shifted down by one, and the cases below remap -1, 0 and 6,
                // which fall outside the kept entries, by direction.
                string[] arr = new string[5];
                Array.Copy(this.listOfNames, 1, arr, 0, 5);//周一引子，0->4
                this.listOfNames = arr;
                switch (this.baseIndex)//起始项
                {
                    case -1:
                        this.baseIndex = InIncrement ? this.baseIndex - 1 : 4;
                        break;
                    case 0:
                        this.baseIndex = InIncrement ? this.baseIndex : 4;
                        break;
                    case 6:
                        this.baseIndex = InIncrement ? this.baseIndex = 0 : 4;
                        break;
                    default:
                        this.baseIndex = this.baseIndex - 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Index i gives name (i × step + base) mod length. Example: base 1, step 3, length 12
        /// gives name 1 at index 0 and name 13 mod 12 = 1 at index 4. A negative remainder is
        /// wrapped only for a backward fill.
        /// </summary>
        public override object GetFillItemAtIndex(int index)
        {
            int length = this.listOfNames.Length;
            int itemIndex = (index * this.addNumber + this.baseIndex) % length;
            if (!typeAndFormat.IsIncrement && itemIndex < 0)
            {
                itemIndex = length + itemIndex;
            }

            // PadLeft to the name length plus PaddingLeft puts exactly PaddingLeft spaces before
            // the name.
            int totalLength = this.listOfNames[itemIndex].Length + typeAndFormat.PaddingLeft;
            if (typeAndFormat.FillSeriesNameFormat == FillSeriesNameFormat.Upper)
            {
                return this.listOfNames[itemIndex].ToUpper().PadLeft(totalLength);
            }
            else if (typeAndFormat.FillSeriesNameFormat == FillSeriesNameFormat.Lower)
            {
                return this.listOfNames[itemIndex].ToLower().PadLeft(totalLength);
            }
            else if (typeAndFormat.FillSeriesNameFormat == FillSeriesNameFormat.Capital)
            {
                // Capital: the first character is upper-cased and the rest lower-cased, both by
                // the current culture.
                string result = this.listOfNames[itemIndex];
                if (!string.IsNullOrEmpty(result))
                {
                    char firstString = char.ToUpper(result[0]);
                    result = firstString + result.Substring(1).ToLower();
                }
                return result.PadLeft(totalLength);
            }
            else
            {
                return this.listOfNames[itemIndex].PadLeft(totalLength);
            }
        }
    }
    /// <summary>
    /// Quarter series: quarters 1 to 4 are held 0-based internally and written through
    /// formatString, which receives the 1-based quarter.
    /// </summary>
    class QuarterDISeries : SeriesDIBase
    {
        string formatString = string.Empty;
        private int baseNumber = -1;
        private int addNumber = -1;
        public QuarterDISeries(Worksheet sheetview, List<object> list, List<CellReference> listLocation, TypeAndFormatFillInfo typeAndFormat, string formatString, bool dataOnly)
            : base(sheetview, listLocation, dataOnly, typeAndFormat)
        {
            this.typeAndFormat = typeAndFormat;
            this.formatString = formatString;
            int gap = this.typeAndFormat.IsIncrement ? 1 : -1;
            // One quarter: the next or previous one. E.g. 4 forward gives (3 + 1) % 4 = 0, i.e.
            // quarter 1; 1 backward gives -1, which GetFillItemAtIndex wraps to quarter 4.
            if (list.Count == 1)
            {
                baseNumber = ((int)(double)list[0] - 1 + gap) % 4;
                addNumber = gap;
            }
            else if (list.Count > 1)
            {
                int baseQu1 = (int)(double)list[0] - 1;
                int baseQu2 = (int)(double)list[1] - 1;
                // Same wrap rule as NameDISeries with a cycle of 4; e.g. quarter 4 then quarter 2
                // gives step 1 + 4 - 3 = 2. The base is one step past the last quarter, or past
                // the first one backward.
                baseQu2 = (baseQu2 < baseQu1) ? baseQu2 + 4 : baseQu2;
                this.addNumber = this.typeAndFormat.IsIncrement ? (baseQu2 - baseQu1) : -(baseQu2 - baseQu1);
                int blockold = -1;
                blockold = typeAndFormat.IsIncrement ? (int)(double)list[list.Count - 1] - 1 + this.addNumber : (int)(double)list[0] - 1 + this.addNumber;
                blockold = blockold < 0 ? 4 + blockold : blockold;
                this.baseNumber = blockold % 4;
            }
        }

        /// <summary>
        /// Tries the prefixes longest first on the lower-cased text. It returns the matching prefix
        /// in checkValue's own casing, with the quarter number 1 to 4 in postfixInt; e.g. Qtr3
        /// gives Qtr and 3. With no match it returns an empty string and -1.
        /// </summary>
        public static string GetQuarterStringIndex(string checkValue, string originalString, out int postfixInt)
        {
            string[] prefixs = new string[] { QuarterDefaultPrefix, QuarterShortPrefix, QuarterPrefix };
            string value = checkValue.ToLower();
            for (int i = 0; i < prefixs.Length; i++)
            {
                if (IsQuarterString(value, originalString, prefixs[i], out postfixInt))
                {
                    return checkValue.Substring(0, prefixs[i].Length);
                }
            }
            postfixInt = -1;
            return string.Empty;
        }

        /// <summary>
        /// Matches only when originalString contains the prefix (an ordinal, case-sensitive
        /// Contains), checkString starts with it, and the rest parses as an integer from 1 to 4;
        /// otherwise postfixInt is -1.
        /// </summary>
        static bool IsQuarterString(string checkString, string originalString, string prefix, out int postfixInt)
        {
            if (originalString.Contains(prefix))
            {
                if (checkString.StartsWith(prefix))
                {
                    if (checkString.Length > prefix.Length)
                    {
                        var postfixString = checkString.Substring(prefix.Length);
                        if (Int32.TryParse(postfixString, out postfixInt) && postfixInt < 5 && postfixInt > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            postfixInt = -1;
            return false;
        }

        const string QuarterDefaultPrefix = "quarter";
        const string QuarterShortPrefix = "qtr";
        const string QuarterPrefix = "q";

        public override object GetFillItemAtIndex(int index)
        {
            // Same mapping as NameDISeries with a cycle of 4, then shifted to 1-based before
            // formatting.
            int quIndex = (index * this.addNumber + this.baseNumber) % 4;
            if (!typeAndFormat.IsIncrement && quIndex < 0)
            {
                quIndex = 4 + quIndex;
            }
            quIndex++;
            return string.Format(this.formatString, quIndex);
        }
    }
    /// <summary>
    /// Shared base of the series. It keeps the worksheet, the source cell locations in source
    /// order, and the original values used to reuse formats. Subclasses override
    /// GetFillItemAtIndex, whose base version returns null.
    /// </summary>
    abstract class SeriesDIBase : IDataIncrementSeries
    {
        List<CellReference> listLocationInternal;
        internal Worksheet sheetview;
        protected bool dataOnly;
        protected TypeAndFormatFillInfo typeAndFormat;
        internal List<object> _oldListObject;
        public SeriesDIBase(Worksheet sheetview, List<CellReference> listLocation, bool dataOnly, TypeAndFormatFillInfo typeAndFormat, List<object> oldListObject = null)
        {
            this.sheetview = sheetview;
            this.listLocationInternal = listLocation;
            this.dataOnly = dataOnly;
            this.typeAndFormat = typeAndFormat;
            this._oldListObject = oldListObject;
        }
        /// <summary>
        /// Maps a position in the source block to its cell, counted from the end for a backward
        /// fill; outside the block it returns CellReference(-1, -1).
        /// </summary>
        public virtual CellReference GetBaseLocation(int index)
        {
            index = typeAndFormat.IsIncrement?index : listLocationInternal.Count - 1 - index;
            if (index >= 0 && index < listLocationInternal.Count)
            {
                return listLocationInternal[index];
            }
            else
            {
                return new CellReference(-1, -1);
            }
        }
        public virtual object GetFillItemAtIndex(int index)
        {
            return null;
        }
        /// <summary>
        /// Number of source cells; used as the block length for format lookups and cell copies, so
        /// it must be non-zero there.
        /// </summary>
        public virtual int BaseCount
        {
            get
            {
                return this.listLocationInternal.Count;
            }
        }

        /// <summary>
        /// Reuses the format of the original value at the same block position, picked by
        /// seriesIndex mod BaseCount without reversal for backward fills. If that original is a
        /// FormattedCellValue, the new value is wrapped with its format. Example: with 3 sources,
        /// position 4 takes source 1's format. Without original values the value is returned
        /// unchanged.
        /// </summary>
        internal object CreateFormattedCellValueIfNeed(object value, int seriesIndex)
        {
            var index = seriesIndex % this.BaseCount;
            if (_oldListObject != null && index < _oldListObject.Count)
            {
                var formattedCellValue = _oldListObject[index] as FormattedCellValue;
                if (formattedCellValue != null)
                {
                    return GrapeCity.CalcEngine.FormattedCellValue.Create(sheetview.Workbook, value, formattedCellValue.Format);
                }
            }
            return value;
        }

        public virtual void SetFillItem(int row, int column, int seriesIndex, ManipulationOptions copyType)
        {
            if (((copyType & ManipulationOptions.AdditionalOptions) != 0))
            {
                // Everything except values and number formats is copied from the source cell at
                // the same block position. E.g. with 2 sources, fill position 5 copies from source
                // 1, or from source 0 when backward.
                int index = seriesIndex % this.listLocationInternal.Count;
                CellReference cellLocation = GetBaseLocation(index);
                ManipulationOptions specialCopyType = (copyType & ~ManipulationOptions.ValuesAndNumberFormats);
                this.sheetview.CopyInternal(cellLocation.Row, cellLocation.Column, row, column, 1, 1, specialCopyType, sheetview, false);

            }
            // The value is written last, after any attribute copy from the source cell.
            var obj = GetFillItemAtIndex(seriesIndex);
            this.sheetview.SetValue(row, column, obj);
        }
    }
}
