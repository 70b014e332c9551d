/*
 * Implements the date and time worksheet functions. Each turns its arguments into serial day
 * numbers or System.DateTime values through DateConverter, DateSerial and the DateFunctions
 * helpers, and returns a double. Errors are written to context.Error rather than thrown, and many
 * bodies wrap their conversions in try/catch, turning any exception into #NUM!. DATEVALUE, DAYS360
 * and YEARFRAC expose static helpers taking a ref CalcError. Their instance methods copy
 * context.Error in, call the helper and copy it back; the DATEVALUE and DAYS360 helpers set an
 * error only when none is already pending. TODAY and NOW are flagged through IsVolatile2 and read
 * the calc engine's NowTimestamp.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// DATE(year, month, day) as a serial number; month and day may overflow or go below 1, and
    /// DateTime arithmetic carries them over.
    /// </summary>
    internal class DateFunction : NumberFunction
    {
        /// <inheritdoc/>
        public DateFunction() : base(new[] { "DATE" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        ///<inheritdoc />
        public override bool IsInlineResult => true;

        /// <inheritdoc />
        public override string FormatResult(InvariantFormats formats)
        {
            return formats.FormatCodes[13];
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double yearValue = args.GetNumberAt(context, 0);
            double monthValue = args.GetNumberAt(context, 1);
            double dayValue = args.GetNumberAt(context, 2);

            // Fractions are truncated toward zero, so DATE(2020.9, 1.5, 1.7) is DATE(2020, 1, 1).
            int year = (int)yearValue,
                month = (int)monthValue,
                day = (int)dayValue;

            // Years outside 0 to 9999 give #NUM! before any DateTime is built.
            if (year < 0 || year > 9999)
            {
                context.Error = CalcError.Num;
                return 0;
            }

            // Years below 1899 are offsets from 1900: 99 becomes 1999, 0 becomes 1900 and 1898
            // becomes 3798.
            if (year < 1899)
                year += 1900;

            System.DateTime date = new System.DateTime(year, 1, 1);
            // Adding from 1 January lets out-of-range parts roll over. For example, DATE(2020, 14,
            // 0) is 1 Jan 2020 plus 13 months, which is 1 Feb 2021, minus one day, giving 31 Jan
            // 2021.
            date = date.AddMonths(month - 1).AddDays(day - 1);

            // A result earlier than the serial epoch, such as one produced by a large negative
            // day, gives #NUM!.
            if (DateConverter.IsBeforeEpoch(date))
            {
                context.Error = CalcError.Num;
                return 0;
            }

            return DateSerial.DateTimeToSerialRounded(date);
        }
    }

    /// <summary>
    /// TIME(hour, minute, second) as a fraction of a day, wrapped to less than one day.
    /// </summary>
    internal class TimeFunction : NumberFunction
    {
        ///<inheritdoc />
        public TimeFunction() : base(new[] { "TIME" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        ///<inheritdoc />
        public override bool IsInlineResult => true;

        ///<inheritdoc />
        public override string FormatResult(InvariantFormats formats)
        {
            return formats.FormatCodes[17];
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double hours = args.GetNumberAt(context, 0);
            double minutes = args.GetNumberAt(context, 1);
            double seconds = args.GetNumberAt(context, 2);
            try
            {
                // The parts are truncated to int, and TimeSpan normalises overflow between them,
                // so TIME(0, 90, 0) is 1:30.
                System.TimeSpan time = new System.TimeSpan((int)hours, (int)minutes, (int)seconds);
                // Whole days are dropped: TIME(25, 0, 0) becomes 1:00, which is 1/24 ≈ 0.0417.
                if (time.Days > 0)
                    time = new System.TimeSpan(time.Hours, time.Minutes, time.Seconds);
                // A net negative time such as TIME(0, -1, 0) is #NUM!, while TIME(1, -30, 0) is
                // 0:30 and allowed.
                if (time < System.TimeSpan.Zero)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }
                return time.TotalDays;
            }
            catch
            {
                // TimeSpan throws for totals beyond its range; the exception is reported here as
                // #NUM!.
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// TODAY: the engine's current timestamp with the time fraction removed by Floor.
    /// </summary>
    internal class TodayFunction : NumberFunction
    {
        /// <inheritdoc />
        public TodayFunction() : base(new[] { "TODAY" })
        {
            IsVolatile2 = true;
        }

        /// <inheritdoc />
        public override bool IsInlineResult => true;

        /// <inheritdoc />
        public override string FormatResult(InvariantFormats formats)
        {
            return formats.FormatCodes[13];
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return System.Math.Floor(context.Sheet.Workbook.CalcEngine.NowTimestamp);
        }
    }

    /// <summary>
    /// DATEVALUE: parses date text into a whole serial number.
    /// </summary>
    internal class DateValueFunction : NumberFunction
    {
        ///<inheritdoc />
        public DateValueFunction() : base(new[] { "DATEVALUE" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Text, 1);
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            string text = args.GetTextAt(context, 0);
            // The pending error is passed in so that ParseDate leaves it in place.
            CalcError error = context.Error;
            double result = DateValueFunction.ParseDate(ref error, text, args.Host.Culture);
            context.Error = error;
            return result;
        }

        ///<summary>Converts a date in the form of text to a serial number.</summary>
        public static double ParseDate(ref CalcError error, string text, InvariantFormats formats)
        {
            DateTimeParser parser = new DateTimeParser();
            string remainder;
            double serial;
            if (parser.ParseText(text, out serial, out remainder, formats))
            {
                // A parsed date before serial 0 is #NUM!; text that does not parse is #VALUE!.
                if (serial < 0)
                {
                    if (error == CalcError.None)
                        error = CalcError.Num;
                    return 0;
                }

                // Floor drops any time of day given in the text, so a parse yielding 45000.75
                // returns 45000.
                return System.Math.Floor(serial);
            }
            else
            {
                if (error == CalcError.None)
                    error = CalcError.Value;
                return 0;
            }
        }
    }

    /// <summary>
    /// TIMEVALUE: the time-of-day part of text as a fraction of a day.
    /// </summary>
    internal class TimeValueFunction : NumberFunction
    {
        ///<inheritdoc />
        public TimeValueFunction() : base(new[] { "TIMEVALUE" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Element, 1);
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcValue value = args.GetScalarAt(context, 0);

            string text;
            System.DateTime date;
            ValueKind2 kind;

            try
            {
                // Only text is parsed. An error value passes through, and any other kind, numbers
                // included, is #VALUE!.
                kind = value.Type;
                if (kind == ValueKind2.Text)
                {
                    text = value.GetText(args.Settings);
                }
                else if (kind == ValueKind2.Error)
                {
                    context.Error = value.ErrorValue;
                    return 0;
                }
                else
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                // Parsing uses DateTime.Parse with the host culture, and the date part is
                // discarded, so "1/2/2020 18:00" and "18:00" both give 0.75. Parse failures land
                // in the catch as #VALUE!.
                date = System.DateTime.Parse(text, (IFormatProvider)args.Host.Culture);
                System.TimeSpan time = date.TimeOfDay;
                time = System.TimeSpan.FromDays(time.TotalDays);
                return time.TotalDays;
            }
            catch
            {
                context.Error = CalcError.Value;
                return 0;
            }
        }
    }

    /// <summary>
    /// DAY: the day of the month of a serial, computed by DateFunctions.Day.
    /// </summary>
    internal class DayFunction : NumberFunction
    {
        /// <inheritdoc/>
        public DayFunction() : base(new[] { "DAY" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);
            return DateFunctions.Day(serial, context);
        }
    }

    /// <summary>
    /// DAYS360: the day count between two dates on a basis of 30-day months and a 360-day year; US
    /// method by default, European when the third argument is TRUE.
    /// </summary>
    internal class Days360Function : NumberFunction
    {
        /// <inheritdoc />
        public Days360Function() : base(new[] { "DAYS360" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical, false, false, false) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double startSerial = args.GetNumberAt(context, 0);
            double endSerial = args.GetNumberAt(context, 1);
            bool european = args.GetLogicalAt(context, 2);
            CalcError error = context.Error;
            double result = Days360Function.CalculateDays360(ref error, startSerial, endSerial, european);
            context.Error = error;
            return result;
        }

        /// <summary>Calculates the difference between two dates based on a 360-day year</summary>
        public static double CalculateDays360(ref CalcError error, double startSerial, double endSerial, bool european = false)
        {
            try
            {
                System.DateTime start, end;
                // The defaults describe serial 0 as day 0 of January 1900, which DateTime cannot
                // hold.
                int startDay = 0,
                    startMonth = 1,
                    startYear = 1900,
                    endDay = 0,
                    endMonth = 1,
                    endYear = 1900;

                // The cases use the truncated serial. Serial 60 is written out as 29 February 1900
                // because DateTime has no such day; other serials, fractions included, go through
                // DateConverter.
                switch ((int)startSerial)
                {
                    case 0:
                        break;
                    case 60:
                        startDay = 29;
                        startMonth = 2;
                        startYear = 1900;
                        break;
                    default:
                        start = DateConverter.ToDateTime(startSerial);
                        startDay = start.Day;
                        startMonth = start.Month;
                        startYear = start.Year;
                        break;
                }

                switch ((int)endSerial)
                {
                    case 0:
                        break;
                    case 60:
                        endDay = 29;
                        endMonth = 2;
                        endYear = 1900;
                        break;
                    default:
                        end = DateConverter.ToDateTime(endSerial);
                        endDay = end.Day;
                        endMonth = end.Month;
                        endYear = end.Year;
                        break;
                }

                // European method: a 31st on either side counts as the 30th.
                if (european)
                {
                    endDay = endDay == 31 ? 30 : endDay;
                    startDay = startDay == 31 ? 30 : startDay;
                }
                else
                {
                    // US method: a start on the 31st becomes the 30th. An end on the 31st becomes
                    // the 30th only if the start is now the 30th; otherwise it rolls to the 1st of
                    // the next month, carrying into the next year after December.
                    startDay = startDay == 31 ? 30 : startDay;
                    if (endDay == 31)
                    {
                        if (startDay < 30)
                        {
                            endDay = 1;
                            endMonth++;
                            if (endMonth > 12)
                            {
                                endMonth = 1;
                                endYear++;
                            }
                        }
                        else
                        {
                            endDay = 30;
                        }
                    }
                }

                // Worked example, US method: 15 Jan 2021 to 31 Mar 2021 rolls the end to 1 Apr,
                // giving (0·12 + 3)·30 + (1 − 15) = 76. From 30 Jan the end stays at 30 Mar,
                // giving 2·30 + 0 = 60.
                return ((endYear - startYear) * 12 + (endMonth - startMonth)) * 30 + (endDay - startDay);
            }
            catch
            {
                // A conversion failure gives #NUM! unless an error is already pending.
                if (error == CalcError.None)
                    error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// EDATE: the serial of the same day a number of months before or after a start date, computed
    /// by DateFunctions.EDate.
    /// </summary>
    internal class EDateFunction : NumberFunction
    {
        ///<inheritdoc />
        public EDateFunction() : base(new[] { "EDATE" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Number) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase start = args.EvaluateAt(context, 0);
            try
            {
                CalcError error = context.Error;
                // The start is evaluated as a reference and converted with
                // ToSerialNumberFromRange; the months argument is read only after that succeeds.
                double serial = DateFunctions2.ToSerialNumberFromRange(context, ref error, start.Context, start, start.Calc);
                context.Error = error;
                if (context.Error != CalcError.None)
                    return 0;

                double months = args.GetNumberAt(context, 1);
                return DateFunctions.EDate(serial, months, context);
            }
            catch
            {
                // Any exception, whether from the conversion or from EDate, becomes #NUM!.
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// HOUR, MINUTE and SECOND convert the serial with DateConverter and return that component; a
    /// serial it cannot convert is #NUM!.
    /// </summary>
    internal class HourFunction : NumberFunction
    {
        ///<inheritdoc />
        public HourFunction() : base(new[] { "HOUR" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);

            try
            {
                System.DateTime date = DateConverter.ToDateTime(serial);
                return date.Hour;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// YEAR: the year of a serial, computed by DateFunctions.Year.
    /// </summary>
    internal class YearFunction : NumberFunction
    {
        /// <inheritdoc/>
        public YearFunction() : base(new[] { "YEAR" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);
            return DateFunctions.Year(serial, context);
        }
    }

    /// <summary>
    /// MINUTE: the minute component, handled the same way as HOUR.
    /// </summary>
    internal class MinuteFunction : NumberFunction
    {
        /// <inheritdoc/>
        public MinuteFunction() : base(new[] { "MINUTE" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);

            try
            {
                System.DateTime date = DateConverter.ToDateTime(serial);
                return date.Minute;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// MONTH: the month of a serial, computed by DateFunctions.Month.
    /// </summary>
    internal class MonthFunction : NumberFunction
    {
        /// <inheritdoc/>
        public MonthFunction() : base(new[] { "MONTH" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);
            return DateFunctions.Month(serial, context);
        }
    }

    /// <summary>
    /// NOW: the engine's current timestamp including its time fraction; TODAY is its Floor.
    /// </summary>
    internal class NowFunction : NumberFunction
    {
        /// <inheritdoc />
        public NowFunction() : base(new[] { "NOW" })
        {
            IsVolatile2 = true;
        }

        ///<inheritdoc />
        public override bool IsInlineResult => true;

        /// <inheritdoc />
        public override string FormatResult(InvariantFormats formats)
        {
            return formats.FormatCodes[21];
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            return context.Sheet.Workbook.CalcEngine.NowTimestamp;
        }
    }

    /// <summary>
    /// SECOND: the second component, handled the same way as HOUR.
    /// </summary>
    internal class SecondFunction : NumberFunction
    {
        ///<inheritdoc />
        public SecondFunction() : base(new[] { "SECOND" })
        {
            FixedArguments = new OperandList(ArgumentValueFlags.Number, 1);
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0);

            try
            {
                System.DateTime date = DateConverter.ToDateTime(serial);
                return date.Second;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// WEEKDAY: the day-of-week number for a serial under a return type; DateFunctions.WeekDay
    /// applies the numbering rules.
    /// </summary>
    internal class WeekdayFunction : NumberFunction
    {
        /// <inheritdoc />
        public WeekdayFunction() : base(new[] { "WEEKDAY" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number, 1d, false, false) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double serial = args.GetNumberAt(context, 0),
                returnType = args.GetNumberAt(context, 1);

            CalcError error = context.Error;
            double result = DateFunctions.WeekDay(ref error, serial, returnType);
            context.Error = error;
            return result;
        }
    }

    /// <summary>
    /// WEEKNUM: the week of the year containing a date, with a return type choosing the first
    /// weekday or ISO numbering.
    /// </summary>
    internal class WeekNumFunction : NumberFunction
    {
        /// <inheritdoc />
        public WeekNumFunction() : base(new[] { "WEEKNUM" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element) });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase dateRef = args.EvaluateAt(context, 0), typeRef = args.EvaluateAt(context, 1);

            // Evaluation stops if evaluating either argument has already set an error.
            if (context.Error != CalcError.None)
                return 0;

            try
            {
                CalcError error = context.Error;
                double serial = DateFunctions2.ToSerialNumberFromRange(context, ref error, dateRef.Context, dateRef, dateRef.Calc);
                context.Error = error;
                if (context.Error != CalcError.None)
                    return 0;

                double returnType;
                // An omitted return type means 1, where weeks start on Sunday.
                if (typeRef == null)
                    returnType = 1;
                else
                {
                    // An error in the return-type argument becomes the result unless an error is
                    // already pending.
                    if (typeRef.ValueType == ValueKind2.Error && context.Error == CalcError.None)
                    {
                        context.Error = typeRef.ErrorValue;
                        return 0;
                    }

                    // A multi-cell reference for the return type is #VALUE!.
                    if (typeRef.RefKind == ReferenceKind2.Reference && typeRef.CountCells(CriteriaTypeFlags.All) > 1)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }

                    CalcValue data = typeRef.GetCell(0, 0);

                    // For a single-area reference the value is read at the cell given by the
                    // context's ColumnAnchor and CurrentColumn instead of the top-left cell.
                    if (typeRef.HasSingleArea)
                        data = typeRef.GetCell(context.ColumnAnchor, context.CurrentColumn);

                    returnType = DateFunctions2.ToSerialNumber(ref error, typeRef.Context, data, typeRef.Calc);
                    context.Error = error;
                    if (context.Error != CalcError.None)
                        return 0;
                }

                // Negative serials are #NUM!. The check comes after the return type is read, so
                // errors in that argument are reported first.
                if (serial < 0)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                // A negative return type falls back to 1.
                if (returnType < 0)
                    returnType = 1;

                // A serial below 1 under a supported type (1, 2, 11 to 17, or 21) gives week 0
                // without building a DateTime; for example WEEKNUM(0.5, 2) is 0.
                if (serial < 1)
                {
                    if (returnType >= 1 && returnType <= 2 ||
                        returnType >= 11 && returnType <= 17 || returnType == 21)
                        return 0;
                }

                System.DateTime date = DateConverter.ToDateTime(serial);

                // The host culture's calendar is reached through Culture.cc.
                Calendar calendar = args.Host.Culture.cc.Calendar;
                double week;
                // The type is truncated; 17 behaves like 1 and 11 like 2. With
                // CalendarWeekRule.FirstDay, week 1 holds 1 January and each later week starts on
                // the given weekday. Under type 2, Monday 8 January 2024 is week 2 because 1
                // January 2024 was a Monday.
                switch ((int)returnType)
                {
                    case 1:
                    case 17:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                        break;
                    case 2:
                    case 11:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
                        break;
                    case 21:
                        // Type 21 uses ISO 8601 weeks, which start on Monday and can belong to the
                        // neighbouring year.
                        week = DateFunctions2.GetIsoWeekNumber(date);
                        break;
                    case 12:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Tuesday);
                        break;
                    case 13:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Wednesday);
                        break;
                    case 14:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Thursday);
                        break;
                    case 15:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Friday);
                        break;
                    case 16:
                        week = calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Saturday);
                        break;
                    // Types 0, 3 to 10, 18 to 20 and anything above 21 are #NUM!.
                    default:
                        context.Error = CalcError.Num;
                        week = 0;
                        break;
                }

                return week;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// WORKDAY: the date reached by stepping a given number of working days from a start date,
    /// skipping Saturdays, Sundays and listed holidays.
    /// </summary>
    internal class WorkdayFunction : NumberFunction
    {
        /// <inheritdoc/>
        public WorkdayFunction() : base(new[] { "WORKDAY" })
        {
            // Variable arguments: start, day count, then any number of holiday references.
            VariableArguments = new OperandList(new[] { ArgumentValueFlags.Value });
        }

        /// <inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase startRef = args.EvaluateAt(context, 0);
            CalcReferenceBase daysRef = args.EvaluateAt(context, 1);
            ArgumentReader holidayArgs = args.SliceFrom(2);

            // A pending error from evaluating the arguments ends evaluation before any conversion.
            CalcError error = context.Error;
            if (error != CalcError.None)
                return 0;

            try
            {
                // Start and day count are both read with ToSerialNumberFromRange, and each returns
                // its own error on failure.
                double start = DateFunctions2.ToSerialNumberFromRange(context, ref error, args.Settings, startRef, args.Formatting);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return 0;
                }

                double days = DateFunctions2.ToSerialNumberFromRange(context, ref error, args.Settings, daysRef, args.Formatting);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return 0;
                }

                System.DateTime date = DateConverter.ToDateTime(start);
                List<System.DateTime> holidays = new List<System.DateTime>();
                if (holidayArgs != null)
                {
                    for (int n = 0; n < holidayArgs.Count; n++)
                    {
                        CalcReferenceBase holidayRef = holidayArgs.EvaluateAt(context, n);
                        if (holidayRef != null)
                        {
                            // Each holiday reference is reset, then read repeatedly while
                            // IsNumericValue() holds, and every value is stored as a DateTime for
                            // lookup by exact date.
                            holidayRef.Reset();
                            while (holidayRef.IsNumericValue())
                            {
                                double holiday = DateFunctions2.ToSerialNumber(ref error, args.Settings, holidayRef.GetValue(), args.Formatting);
                                if (error != CalcError.None)
                                {
                                    context.Error = error;
                                    return 0;
                                }

                                holidays.Add(DateConverter.ToDateTime(holiday));
                            }
                        }
                    }
                }

                double weekday;
                // Return type 3 numbers the weekdays 0 to 6 from Monday, so 5 and 6 below are
                // Saturday and Sunday. The loops then track the weekday by arithmetic instead of
                // recomputing it.
                weekday = DateFunctions.WeekDay(ref error, start, 3);
                if (error != CalcError.None)
                {
                    context.Error = error;
                    return 0;
                }

                // Negative days walk backwards. Each step normally brings remaining one nearer to
                // zero; a weekend or holiday decrements it first, so the loop's ++ cancels out and
                // that day is not counted.
                for (int remaining = (int)days; remaining < 0; remaining++)
                {
                    try
                    {
                        // AddDays throws past DateTime's range, and the exception is reported as
                        // #NUM!.
                        date = date.AddDays(-1);
                    }
                    catch
                    {
                        context.Error = CalcError.Num;
                        return 0;
                    }

                    // Stepping back from Monday (0) wraps to Sunday (6).
                    if (weekday == 0)
                        weekday = 6;
                    else
                        weekday--;

                    if (weekday == 5 || weekday == 6)
                        remaining--;
                    else if (holidays.Contains(date))
                        remaining--;
                }

                // Positive days walk forwards the same way. Worked example: from a Friday with
                // days = 1, Saturday and Sunday each push remaining back to 1, and Monday brings
                // it to 0, so the result is that Monday.
                for (int remaining = (int)days; remaining > 0; remaining--)
                {
                    try
                    {
                        date = date.AddDays(1);
                    }
                    catch
                    {
                        context.Error = CalcError.Num;
                        return 0;
                    }

                    if (weekday == 6)
                        weekday = 0;
                    else
                        weekday++;

                    if (weekday == 5 || weekday == 6)
                        remaining++;
                    else if (holidays.Contains(date))
                        remaining++;
                }

                // When days truncates to 0, neither loop runs and the start date is returned, even
                // if it falls on a weekend.
                return DateSerial.DateTimeToSerialRounded(date);
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// YEARFRAC: the fraction of a year between two dates under a day-count basis.
    /// </summary>
    internal class YearFracFunction : NumberFunction
    {
        ///<inheritdoc />
        public YearFracFunction() : base(new[] { "YEARFRAC" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Element) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase startRef = args.EvaluateAt(context, 0);
            CalcReferenceBase endRef = args.EvaluateAt(context, 1);
            CalcReferenceBase basisRef = args.EvaluateAt(context, 2);

            CalcError error = context.Error;
            double result = YearFracFunction.CalculateYearFrac(context, ref error, startRef, endRef, basisRef);
            context.Error = error;
            return result;
        }

        ///<summary>Calculates the fraction of the year represented by the number of whole days between two dates</summary>
        public static double CalculateYearFrac(EvalContext context, ref CalcError error, CalcReferenceBase startRef, CalcReferenceBase endRef, CalcReferenceBase basisRef)
        {
            // Start, end and the optional basis (0 when omitted) are converted in turn, stopping
            // at the first error; DateFunctions2.YearFraction does the counting.
            double start = DateFunctions2.ToSerialNumberFromRange(context, ref error, startRef.Context, startRef, startRef.Calc);
            if (error != CalcError.None)
                return 0;
            double end = DateFunctions2.ToSerialNumberFromRange(context, ref error, endRef.Context, endRef, endRef.Calc);
            if (error != CalcError.None)
                return 0;

            double basis;
            if (basisRef == null)
                basis = 0;
            else
            {
                basis = DateFunctions2.ToSerialNumberFromRange(context, ref error, basisRef.Context, basisRef, basisRef.Calc);
                if (error != CalcError.None)
                    return 0;
            }

            return DateFunctions2.YearFraction(ref error, start, end, basis);
        }
    }

    /// <summary>
    /// DATEDIF: whole years, months or days between two dates, chosen by a unit text.
    /// </summary>
    internal class DateDifFunction : NumberFunction
    {
        /// <inheritdoc />
        public DateDifFunction() : base(new[] { "DATEDIF" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Text) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            double startSerial = args.GetNumberAt(context, 0);
            double endSerial = args.GetNumberAt(context, 1);
            string unit = args.GetTextAt(context, 2);

            double result = 0;

            try
            {
                System.DateTime start = DateConverter.ToDateTime(startSerial);
                // Rebuilding the date from year, month and day drops the time of day, so partial
                // days never count.
                start = new System.DateTime(start.Year, start.Month, start.Day);

                System.DateTime end = DateConverter.ToDateTime(endSerial);
                end = new System.DateTime(end.Year, end.Month, end.Day);

                // A start after the end is #NUM!.
                if (end < start)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                InvariantFormats formats = args.Formatting;
                CompareInfo comparer = formats.Comparer;
                CompareOptions options = CompareOptions.IgnoreCase;
                // Units match ignoring case using the formats' comparer, and also ignoring
                // character width when formats.cb is set.
                if (formats.cb)
                    options |= CompareOptions.IgnoreWidth;

                if (comparer.Compare(unit, "Y", options) == 0)
                {
                    // Y: full years. 15 Mar 2020 to 14 Mar 2023 is 3 − 1 = 2 because the
                    // anniversary has not yet been reached.
                    result = end.Year - start.Year +
                        (end.Month < start.Month || end.Month == start.Month && end.Day < start.Day ? -1 : 0);
                }
                else if (comparer.Compare(unit, "M", options) == 0)
                {
                    // M: full months. 31 Jan to 30 Mar of the same year is 0 + 2 − 1 = 1.
                    result = 12 * (end.Year - start.Year) +
                        (end.Month - start.Month) +
                        (end.Day < start.Day ? -1 : 0);
                }
                else if (comparer.Compare(unit, "D", options) == 0)
                {
                    // D: total days between the two dates.
                    result = (end - start).Days;
                }
                else if (comparer.Compare(unit, "MD", options) == 0)
                {
                    // MD: days ignoring months and years. When the end's day is smaller, counting
                    // starts from the start's day in the month before the end's month, so 20 Jan
                    // 2021 to 5 Mar 2021 anchors at 20 Feb 2021 and gives 13.
                    if (start.Day <= end.Day)
                    {
                        result = end.Day - start.Day;
                    }
                    else
                    {
                        System.DateTime anchor = new System.DateTime(end.Year, end.Month, 1);
                        anchor = anchor.AddMonths(-1);
                        anchor = anchor.AddDays(start.Day - 1);
                        result = (end - anchor).Days;
                    }
                }
                else if (comparer.Compare(unit, "YM", options) == 0)
                {
                    // YM: months ignoring years. 20 Nov 2019 to 10 Feb 2021 is 2 − 11 + 12 − 1 =
                    // 2.
                    result = end.Month - start.Month +
                        (end.Month < start.Month || end.Month == start.Month && end.Day < start.Day ? 12 : 0) +
                        (end.Day < start.Day ? -1 : 0);
                }
                else if (comparer.Compare(unit, "YD", options) == 0)
                {
                    // YD: days ignoring years. If the end's month and day fall on or after the
                    // start's, the count runs to that date in the start's year, using 1 March for
                    // a 29 February end when the start year is not a leap year. Otherwise it adds
                    // the days from 1 January of the end's year to the days left before the next 1
                    // January: 20 Dec 2020 to 5 Jan 2022 gives 12 + 4 = 16.
                    if (start.Month < end.Month || start.Month == end.Month && start.Day <= end.Day)
                    {
                        if (end.Month == 2 && end.Day == 29 && !System.DateTime.IsLeapYear(start.Year))
                            result = (new System.DateTime(start.Year, 3, 1) - start).Days;
                        else
                            result = (new System.DateTime(start.Year, end.Month, end.Day) - start).Days;
                    }
                    else
                    {
                        result = (end - new System.DateTime(end.Year, 1, 1)).Days +
                            (new System.DateTime(start.Year + 1, 1, 1) - start).Days;
                    }
                }
                else
                {
                    // An unknown unit gives #NUM!, with the result left at 0.
                    context.Error = CalcError.Num;
                }
            }
            catch
            {
                // Exceptions from conversion or date construction give #NUM!, and the result is
                // returned as it stands.
                context.Error = CalcError.Num;
            }

            return result;
        }
    }

    /// <summary>
    /// EOMONTH: the serial of the last day of the month that lies a number of months from a start
    /// date.
    /// </summary>
    internal class EOMonthFunction : NumberFunction
    {
        /// <inheritdoc/>
        public EOMonthFunction() : base(new[] { "EOMONTH" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Element), new Operand(ArgumentValueFlags.Number) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase start = args.EvaluateAt(context, 0);

            try
            {
                double serial = 0;

                // When the start is given as a reference it must be a single cell; otherwise the
                // result is #VALUE!.
                if (start.RefKind == ReferenceKind2.Reference && start.CountCells(CriteriaTypeFlags.All) > 1)
                {
                    context.Error = CalcError.Value;
                    return 0;
                }

                // An empty start gives #N/A. Numbers are used directly, and text is parsed as a
                // number with the host culture. Logical values are #VALUE!, and errors pass
                // through.
                switch (start.ValueType)
                {
                    case ValueKind2.Empty:
                        context.Error = CalcError.NA;
                        return 0;
                    case ValueKind2.Number:
                        serial = start.NumberValue;
                        break;
                    case ValueKind2.Text:
                        CalcError error = context.Error;
                        serial = ValueConversion.ParseNumber(start.EvaluateText(context), ref error, args.Host.Culture);
                        context.Error = error;

                        if (context.Error != CalcError.None)
                            return 0;
                        break;
                    case ValueKind2.Logical:
                        context.Error = CalcError.Value;
                        return 0;
                    case ValueKind2.Error:
                        context.Error = start.ErrorValue;
                        return 0;
                    default:
                        context.Error = CalcError.Value;
                        return 0;
                }

                // A serial whose whole part is 0 is moved up one day before conversion, so 0.25
                // becomes 1.25.
                if ((int)serial == 0)
                    serial++;

                System.DateTime date = DateConverter.ToDateTime(serial);

                double months = args.GetNumberAt(context, 1);

                // Months truncate toward zero. AddMonths clamps to the target month's length, so
                // 31 Jan 2021 plus one month is 28 Feb 2021.
                System.DateTime target = date.AddMonths((int)months);
                int daysInMonth = args.Host.Culture.cc.Calendar.GetDaysInMonth(target.Year, target.Month);
                // The days left in the month come from the host calendar: 15 Jan 2021 plus one
                // month is 15 Feb, and adding 28 − 15 = 13 days gives 28 Feb 2021.
                return DateSerial.DateTimeToSerialRounded(target.AddDays(daysInMonth - target.Day));
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }

    /// <summary>
    /// NETWORKDAYS: the working days between two dates inclusive, negative when the end comes
    /// before the start.
    /// </summary>
    internal class NetworkDaysFunction : NumberFunction
    {
        /// <inheritdoc />
        public NetworkDaysFunction() : base(new[] { "NETWORKDAYS" })
        {
            FixedArguments = new OperandList(new[] { new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value), new Operand(ArgumentValueFlags.Value, null, false, false) });
        }

        ///<inheritdoc />
        protected override double EvaluateNumber(EvalContext context, ArgumentReader args)
        {
            CalcReferenceBase startRef = args.EvaluateAt(context, 0);
            CalcReferenceBase endRef = args.EvaluateAt(context, 1);
            CalcReferenceBase holidays = args.EvaluateAt(context, 2);

            try
            {
                CalcError error = context.Error;
                double startSerial = DateFunctions2.ToSerialNumberFromRange(context, ref error, startRef.Context, startRef, startRef.Calc);
                context.Error = error;
                if (context.Error != CalcError.None)
                    return 0;

                double endSerial = DateFunctions2.ToSerialNumberFromRange(context, ref error, endRef.Context, endRef, endRef.Calc);
                context.Error = error;
                if (context.Error != CalcError.None)
                    return 0;

                // Both serials must lie from 0 up to but not including 2958466; otherwise the
                // result is #NUM!.
                if (startSerial < 0 || endSerial < 0 || startSerial >= 2958466 || endSerial >= 2958466)
                {
                    context.Error = CalcError.Num;
                    return 0;
                }

                bool reversed = false;
                int start = (int)startSerial, end = (int)endSerial;

                // The bounds are put in order and the swap is remembered so the count can be
                // negated at the end.
                if (start > end)
                {
                    int temp = start;
                    start = end;
                    end = temp;
                    reversed = true;
                }

                // The span is inclusive: start 100 and end 106 give 7 days before weekends and
                // holidays are removed.
                int count = end - start + 1;

                // CountWorkdays turns the span into a working-day count; a count of 0 or less
                // returns 0 before the holidays are applied.
                count = DateFunctions2.CountWorkdays(ref error, start, end, count, 1);
                context.Error = error;
                if (count <= 0)
                    return 0;

                // SubtractListedWorkdays adjusts the count using the holidays argument and the
                // start and end bounds.
                count = DateFunctions2.SubtractListedWorkdays(ref error, holidays, start, end, count, args.Settings, null);
                context.Error = error;

                // Reversed input gives the negated count.
                count = reversed ? -count : count;
                return count;
            }
            catch
            {
                context.Error = CalcError.Num;
                return 0;
            }
        }
    }
}
