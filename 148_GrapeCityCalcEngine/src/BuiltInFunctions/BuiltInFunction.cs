/*
 * Evaluates a group of built-in spreadsheet functions: working-day counting and shifting
 * (NETWORKDAYS, WORKDAY and their INTL forms), the normal distribution and its inverse, NPER,
 * NUMBERVALUE, and the octal-to-binary and octal-to-decimal conversions. Every class overrides
 * EvaluateAsMultiCellsCore and reads its arguments from the context's value slots, starting at
 * startIndex or from the single operand. Most failures are reported by setting context.Error
 * rather than by throwing. In the working-day class, argument parsing resolves a weekend code or a
 * seven-character mask. Evaluate then counts or walks days through GetWeekInfo and IsWorkday.
 * ProcessHolidays gathers holidays into a segment of the context's shared DoubleArray and returns
 * index bounds, which Evaluate reads afterwards.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    using GrapeCity.CalcEngine;
    using System.Globalization;

    /// <summary>
    /// Handles NETWORKDAYS, NETWORKDAYS_INTL, WORKDAY and WORKDAY_INTL in one class by branching on
    /// the function id. The first two return a count of working days in a date range. The last two
    /// return the serial of the date a given number of working days away. A weekend is either a
    /// numeric code (1–7 for two-day weekends, 11–17 for one-day weekends) or a mask, and holidays
    /// may come from a scalar, an array constant or a cell range.
    /// </summary>
    internal class NetWorkdaysIntlFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NetWorkdaysIntlFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
            // The AutoFormatting flag is cleared for all four function ids handled by this class,
            // regardless of which one the expression was built for.
            base.RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        /// <summary>
        /// These three overrides return false for every argument position. As a result, no argument
        /// here is treated as single-cell allowable, wrapped by the single function or subject to
        /// implicit intersection. The octal classes below defer to the base Function* versions
        /// instead.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => 
            false;

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => 
            false;

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => 
            false;

        /// <summary>
        /// NETWORKDAYS re-evaluates in a single cell only when its start or end argument contains a
        /// reference. Every other id also checks the third argument when present. That is the
        /// weekend argument for the INTL forms and the holidays argument for WORKDAY.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context) => 
            (this._function._functionId == BuiltinFunction.NETWORKDAYS) ? (this._arguments[0].ContainsReference() || this._arguments[1].ContainsReference()) : ((this._arguments[0].ContainsReference() || this._arguments[1].ContainsReference()) || ((this._arguments.Length > 2) && this._arguments[2].ContainsReference()));

        /// <summary>
        /// Reads the start date and either the end date or the day count, resolves the weekend rule
        /// into a code (0 meaning mask mode), and finds the holidays slot. Everything is then
        /// handed to Evaluate, and the returned count or serial is stored as a double.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Both numbers are read before the single error check below, so a failure in either
            // one leaves result untouched and stops evaluation.
            double num = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            double num2 = context.GetValue(startIndex + 1).GetOneCellAvailableNumberExceptLogical(context);
            if (context.Error == CalcError.None)
            {
                int num4;
                // index walks the argument slots. It starts on the third slot and moves past the
                // weekend slot only for the INTL forms, so it ends on the holidays slot for all
                // four functions.
                int index = startIndex + 2;
                int num3 = 0;
                string weText = null;
                BuiltinFunction function = this._function._functionId;
                // The non-INTL functions take no weekend argument and use code 1, which
                // GetWeekInfo turns into weekend days 6 and 0 (Saturday and Sunday in DayOfWeek
                // terms).
                if ((function == BuiltinFunction.NETWORKDAYS) || (function == BuiltinFunction.WORKDAY))
                {
                    num3 = 1;
                }
                else
                {
                    // WORKDAY_INTL with a day count whose integer part is 0 returns the start
                    // value exactly as read, fraction included. This happens before the weekend
                    // argument is examined, so an invalid weekend is not reported in that case.
                    if ((function == BuiltinFunction.WORKDAY_INTL) && ((int) num2 == 0))
                    {
                        result.SetValue(num);
                        return;
                    }
                    // An omitted weekend argument, or one written as an empty expression, falls
                    // back to code 1.
                    if ((this._arguments.Length < 3) || (this._arguments[2]._exprType == ExpressionTypes.Empty))
                    {
                        num3 = 1;
                    }
                    else
                    {
                        Value value2 = context.GetValue(index);
                        // Ranges and arrays are first reduced to one primitive value, so the
                        // text-or-number test below sees a single value.
                        if (value2.ValueType >= ValueType.ValuesArray)
                        {
                            value2.ReadValueFromNonPrimitive(context, false);
                        }
                        // A text weekend must be exactly seven characters of '0' and '1'. It is
                        // kept in weText, and code 0 tells GetWeekInfo and IsWorkday to use the
                        // mask. For example, "0000011" marks positions 5 and 6, which IsWorkday
                        // maps to Saturday and Sunday.
                        if (value2.ValueType == ValueType.Text)
                        {
                            weText = value2.Text;
                            if (this.IsNotWeekendString(weText))
                            {
                                context.Error = CalcError.Value;
                                return;
                            }
                            num3 = 0;
                        }
                        else
                        {
                            // Numeric codes are truncated by CastToInt. Only 1–7 and 11–17 are
                            // accepted; 0, 8, 9, 10, negatives and anything above 17 give #NUM. So
                            // codes passed on from here always fit the two ranges GetWeekInfo
                            // distinguishes.
                            double number = value2.GetNumber(context, true);
                            num4 = context.CastToInt(number);
                            if ((num4 < 1) || (num4 > 0x11))
                            {
                                context.Error = CalcError.Number;
                                return;
                            }
                            if ((num4 > 7) && (num4 < 11))
                            {
                                context.Error = CalcError.Number;
                                return;
                            }
                            num3 = num4;
                        }
                    }
                    // The weekend slot is skipped for the INTL forms even when the weekend
                    // argument was omitted or empty. In those cases the argument count is at most
                    // 3, the offset is 3, and no holidays are read.
                    index++;
                }
                // Holidays exist only when there are more arguments than slots consumed. For
                // example, NETWORKDAYS with three arguments has offset 2 and reads slot 2, while
                // NETWORKDAYS_INTL with four arguments has offset 3 and reads slot 3.
                Value holidays = (this._arguments.Length > (index - startIndex)) ? context.GetValue(index) : null;
                // Evaluate reports its failures through context.Error and returns 0 for them, so
                // the value stored here is 0 whenever an error was raised during evaluation.
                num4 = this.Evaluate(context, num, num2, num3, weText, holidays);
                result.SetValue((double)num4);
            }
        }

        /// <summary>
        /// Translates a weekend code into working days per week and weekend day numbers in
        /// DayOfWeek order (Sunday 0 to Saturday 6). Codes 1–7 give a two-day weekend: the start
        /// day is (code + 5) % 7 and the end day is the next one, with 7 wrapping to 0. So code 1
        /// gives 6 and 0, code 2 gives 0 and 1, and code 7 gives 5 and 6. Codes from 11 give a
        /// single day, code − 11, so 11 is Sunday and 17 is Saturday.
        /// </summary>
        protected void GetWeekInfo(int weekend, string weekendStr, out int workdaysPerWeek, out int startWeekendDay, out int endWeekendDay)
        {
            if (weekend < 10)
            {
                // Mask mode counts the '0' characters as working days; weekendStr needs at least
                // seven characters here. The weekend day outputs are set to 0 and are not
                // consulted when the code is 0. An all-'1' mask yields 0 working days, which
                // Evaluate turns into a count of 0 or a #VALUE error.
                if (weekend == 0)
                {
                    workdaysPerWeek = 0;
                    for (int i = 0; i < 7; i++)
                    {
                        if (weekendStr[i] == '0')
                        {
                            workdaysPerWeek++;
                        }
                    }
                    startWeekendDay = 0;
                    endWeekendDay = 0;
                }
                else
                {
                    startWeekendDay = ((weekend + 5) % 7);
                    endWeekendDay = startWeekendDay + 1;
                    if (endWeekendDay == 7)
                    {
                        endWeekendDay = 0;
                    }
                    workdaysPerWeek = 5;
                }
            }
            else
            {
                startWeekendDay = endWeekendDay = weekend - 11;
                workdaysPerWeek = 6;
            }
        }

        /// <summary>
        /// Works on integer date serials for both families. The NETWORKDAYS branch counts working
        /// days in an inclusive range as whole weeks plus a short day-by-day tail, then subtracts
        /// holidays. The WORKDAY branch jumps whole weeks, walks day by day, corrects the landing
        /// day, and finally pushes it past holidays. Invalid dates give #NUM with a return of 0.
        /// </summary>
        protected int Evaluate(EvaluationContext context, double startDate, double endDate, int weekend, string weekendStr, Value holidays)
        {
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            // flag2 carries the 1904 setting into every IsWorkday call of the WORKDAY branch, and
            // excelDateTimeCompatible becomes IsWorkday's compatibility flag.
            bool flag2 = context._date1904;
            switch (this._function._functionId)
            {
                case BuiltinFunction.NETWORKDAYS:
                case BuiltinFunction.NETWORKDAYS_INTL:
                {
                    if (!CalcHelper.IsDateValid(startDate, context._date1904, context.ExcelDateTimeCompatible) || !CalcHelper.IsDateValid(endDate, context._date1904, context.ExcelDateTimeCompatible))
                    {
                        context.Error = CalcError.Number;
                        return 0;
                    }
                    // Fractions are dropped, so start values 10.1 and 10.9 both count as serial
                    // 10.
                    int num4 = (int) startDate;
                    int num5 = (int) endDate;
                    // With the 1904 setting both serials are shifted up by 0x5b6 (1462) days
                    // before counting.
                    if (context._date1904)
                    {
                        num4 += 0x5b6;
                        num5 += 0x5b6;
                    }
                    bool flag = false;
                    // A reversed range is counted forwards and negated at the end, so swapping the
                    // two dates only changes the sign of the result.
                    if (num5 < num4)
                    {
                        flag = true;
                        int num6 = num4;
                        num4 = num5;
                        num5 = num6;
                    }
                    this.GetWeekInfo(weekend, weekendStr, out int num, out int num2, out int num3);
                    // A week with no working days gives a count of 0 straight away, and the
                    // holidays argument is then not read at all.
                    if (num == 0)
                    {
                        return 0;
                    }
                    // Each whole week contributes exactly workdaysPerWeek days, whatever weekday
                    // it starts on. For example, start 100 and end 109 is 10 days. That is 1 whole
                    // week worth 5 days in a five-day week, and the tail starts at 107 with 3 days
                    // left to test.
                    int num7 = ((num5 - num4) + 1) / 7;
                    int num8 = num7 * num;
                    int num9 = num4 + (num7 * 7);
                    // What remains after the whole weeks is a tail of one to six days, and it is
                    // tested day by day.
                    if (num9 <= num5)
                    {
                        // The type-1 weekday is converted in each branch to the numbering the
                        // weekend data uses. (w + 5) % 7 gives the mask position and w − 1 the
                        // DayOfWeek-style number. A return of 1 therefore maps to mask position 6
                        // and weekday 0, both Sunday in IsWorkday's terms.
                        int weekday = context.GetWeekday(num9, 1);
                        if (weekend == 0)
                        {
                            weekday = (weekday + 5) % 7;
                            // num13 runs over tail positions and is reduced modulo 7, so the tail
                            // can wrap past the mask's last character. For example, starting at
                            // position 5 with three days tests positions 5, 6 and 0.
                            int num19 = weekday + (num5 - num9);
                            int num13 = weekday;
                            while (num13 <= num19)
                            {
                                if (weekendStr[num13 % 7] == '0')
                                {
                                    num8++;
                                }
                                num13++;
                            }
                        }
                        else
                        {
                            weekday--;
                            if (num3 == 7)
                            {
                                num3 = 0;
                            }
                            // Tests each tail day from num9 through the end date inclusive, moving
                            // weekday forward with a wrap from 6 back to 0 so it stays aligned
                            // with num9.
                            do
                            {
                                if ((weekday != num2) && (weekday != num3))
                                {
                                    num8++;
                                }
                                weekday++;
                                if (weekday == 7)
                                {
                                    weekday = 0;
                                }
                                num9++;
                            }
                            while (num9 <= num5);
                        }
                    }
                    // ProcessHolidays returns the bounds of the distinct holidays that fall on
                    // working days inside [num4, num5], and their number is subtracted. A holiday
                    // on a weekend day is not subtracted, and a date listed twice is subtracted
                    // once.
                    if (holidays != null)
                    {
                        this.ProcessHolidays(context, holidays, num4, num5, weekend, weekendStr, num2, num3, out int num14, out int num15);
                        num8 -= num15 - num14;
                    }
                    if (flag)
                    {
                        return -num8;
                    }
                    return num8;
                }
                case BuiltinFunction.WORKDAY:
                case BuiltinFunction.WORKDAY_INTL:
                {
                    // Only the start is validated here. endDate holds the signed day count, and
                    // the cast below truncates it toward zero, so 2.9 becomes 2 and -2.9 becomes
                    // -2.
                    if (!CalcHelper.IsDateValid(startDate, context._date1904, context.ExcelDateTimeCompatible))
                    {
                        context.Error = CalcError.Number;
                        return 0;
                    }
                    int num16 = (int) startDate;
                    if (context._date1904)
                    {
                        num16 += 0x5b6;
                    }
                    int num17 = (int) endDate;
                    // A zero day count returns the start serial, truncated and already shifted for
                    // the 1904 setting.
                    if (num17 == 0)
                    {
                        return num16;
                    }
                    this.GetWeekInfo(weekend, weekendStr, out int num23, out int num24, out int num25);
                    // A week without working days could never reach the target count, so it is
                    // rejected with #VALUE instead of walking forever.
                    if (num23 == 0)
                    {
                        context.Error = CalcError.Value;
                        return 0;
                    }
                    // flag3 selects the direction for everything that follows: positive counts
                    // walk forwards and negative counts walk backwards.
                    bool flag3 = num17 > 0;
                    // Whole weeks are jumped arithmetically, but one week is always left for the
                    // day-by-day walk. For example, 12 days in a five-day week is 2 weeks, reduced
                    // to 1. The count then drops to 7, and finalDate moves 7 days past the start.
                    int num26 = System.Math.Abs(num17) / num23;
                    int finalDate = 0;
                    if (num26 > 1)
                    {
                        num26--;
                        if (flag3)
                        {
                            num17 -= num26 * num23;
                            finalDate = num16 + (num26 * 7);
                        }
                        else
                        {
                            num17 += num26 * num23;
                            finalDate = num16 - (num26 * 7);
                        }
                    }
                    else
                    {
                        finalDate = num16;
                    }
                    bool date1904 = context._date1904;
                    // Each working day is counted starting with finalDate itself, and the walk
                    // steps past every tested day. So when the count reaches zero, finalDate sits
                    // one day beyond the last working day counted. The corrections after the loops
                    // account for this offset and for a start date that is not a working day.
                    // Holidays are ignored in this walk. Each step revalidates the date, so
                    // running past the supported range gives #NUM.
                    if (flag3)
                    {
                        while (num17 != 0)
                        {
                            if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                return 0;
                            }
                            if (this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, true, excelDateTimeCompatible, flag2))
                            {
                                num17--;
                            }
                            finalDate++;
                        }
                    }
                    else
                    {
                        // Mirror of the forward walk. IsWorkday with inFuture false accepts days
                        // between finalDate and the start, and each counted working day moves the
                        // negative count one step toward zero.
                        while (num17 != 0)
                        {
                            if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                return 0;
                            }
                            if (this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, false, excelDateTimeCompatible, flag2))
                            {
                                num17++;
                            }
                            finalDate--;
                        }
                    }
                    if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                    {
                        context.Error = CalcError.Number;
                        return 0;
                    }
                    // flag8 records whether the start date itself is a working day by weekday
                    // rules alone, before holidays are known. Together with the landing day, it
                    // decides the correction below.
                    bool flag8 = this.IsWorkday(num16, num16, finalDate, weekend, weekendStr, num24, num25, flag3, excelDateTimeCompatible, flag2);
                    int startIndex = 0;
                    int bottomIndex = 0;
                    // Without a holidays argument, startIndex and bottomIndex stay equal, the
                    // binary search below searches an empty span, and the holiday pass is skipped.
                    if (holidays != null)
                    {
                        // Holidays are collected for an open-ended range from the start date in the
                        // direction of the walk, because the final date is not known until after the
                        // holiday shifts are applied.
                        this.ProcessHolidays(context, holidays, flag3 ? num16 : 0, flag3 ? 0x7fffffff : num16, weekend, weekendStr, num24, num25, out startIndex, out bottomIndex);
                    }
                    // values is the shared buffer that ProcessHolidays filled. Only entries in
                    // [startIndex, bottomIndex) belong to this call, and they are kept sorted,
                    // which the binary search below relies on.
                    double[] values = context._doubleArray.Values;
                    if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                    {
                        context.Error = CalcError.Number;
                        return 0;
                    }
                    // Corrects the landing day; examples use a five-day week. Start Saturday, 1
                    // day: the walk counts Monday and stops on Tuesday, a working day, but the
                    // start was not one, so finalDate steps back to Monday. Start Monday, 1 day:
                    // the walk counts Monday itself and stops on Tuesday, both are working days,
                    // and Tuesday is kept.
                    if (this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, flag3, excelDateTimeCompatible, flag2))
                    {
                        if (!flag8)
                        {
                            if (flag3)
                            {
                                finalDate--;
                            }
                            else
                            {
                                finalDate++;
                            }
                        }
                    }
                    else if (flag8)
                    {
                        if (System.Array.BinarySearch<double>(values, startIndex, bottomIndex - startIndex, (double) num16) < 0)
                        {
                            do
                            {
                                finalDate += flag3 ? 1 : -1;
                                if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                    return 0;
                                }
                            }
                            while (!this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, flag3, excelDateTimeCompatible, flag2));
                        }
                    }
                    else if (flag3)
                    {
                        finalDate--;
                    }
                    else
                    {
                        finalDate++;
                    }
                    // Each listed holiday after the start and on or before the current result
                    // pushes the result to the next working day in the walk direction. Holidays
                    // are taken in sorted order, so one push can bring a later holiday into range.
                    if (startIndex < bottomIndex)
                    {
                        if (flag3)
                        {
                            while (true)
                            {
                                if (startIndex >= bottomIndex)
                                {
                                    break;
                                }
                                // Holidays equal to the start date are passed over without moving
                                // the result; the list holds nothing earlier than the start in
                                // this direction.
                                if (values[startIndex] > num16)
                                {
                                    int num27 = (int) values[startIndex];
                                    // Because of the sorted order, once a holiday lies beyond
                                    // finalDate no later one can matter, so the pass ends. For
                                    // example, start Monday, 1 day gives Tuesday. A holiday on
                                    // Tuesday moves it to Wednesday, and a further holiday on
                                    // Wednesday then moves it to Thursday.
                                    if (num27 > finalDate)
                                    {
                                        break;
                                    }
                                    finalDate++;
                                    if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                                    {
                                        context.Error = CalcError.Number;
                                        return 0;
                                    }
                                    // After the one-day step, non-working days are skipped, and
                                    // the holiday index advances only once a working day has been
                                    // found.
                                    while (true)
                                    {
                                        if (this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, true, excelDateTimeCompatible, flag2))
                                        {
                                            startIndex++;
                                            break;
                                        }
                                        finalDate++;
                                        if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                                        {
                                            context.Error = CalcError.Number;
                                            return 0;
                                        }
                                    }
                                    continue;
                                }
                                startIndex++;
                            }
                        }
                        else
                        {
                            // Going backwards, holidays before the start date and on or after the
                            // current end are the ones that apply; entries on or after the start
                            // are trimmed first, and the loop walks the rest from the nearest one
                            // down.
                            while ((startIndex < bottomIndex) && (values[bottomIndex - 1] >= num16))
                            {
                                bottomIndex--;
                            }
                            // Each remaining holiday at or after finalDate moves the result back
                            // to the previous working day. The first holiday earlier than
                            // finalDate ends the pass, since every entry below it is smaller.
                            for (int num28 = bottomIndex - 1; startIndex <= num28; num28--)
                            {
                                int num29 = (int) values[num28];
                                if (num29 < finalDate)
                                {
                                    break;
                                }
                                finalDate--;
                                if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                    return 0;
                                }
                                while (!this.IsWorkday(finalDate, num16, finalDate, weekend, weekendStr, num24, num25, false, excelDateTimeCompatible, flag2))
                                {
                                    finalDate--;
                                    if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                                    {
                                        context.Error = CalcError.Number;
                                        return 0;
                                    }
                                }
                            }
                        }
                    }
                    // The result is validated once more after the holiday pushes, because they can
                    // move it past the last date checked above.
                    if (!CalcHelper.IsDateValid((double) finalDate, date1904, excelDateTimeCompatible))
                    {
                        context.Error = CalcError.Number;
                        return 0;
                    }
                    return finalDate;
                }
            }
            // Reached only for function ids other than the four handled above; it returns 0
            // without setting an error.
            return 0;
        }

        /// <summary>
        /// Collects holiday serials into a new segment of the context's shared DoubleArray. Only
        /// dates that are working days by the weekend rule and lie in [start, end] are kept, sorted
        /// and without duplicates. IsWorkday is always called with inFuture true, so start must not
        /// exceed end; both callers keep that order. On success startIndex and bottomIndex bound
        /// the kept entries. On error both stay 0 and context.Error is set. The segment state is
        /// restored before returning in every case.
        /// </summary>
        protected virtual void ProcessHolidays(EvaluationContext context, Value holidays, int start, int end, int weekend, string weekendStr, int startWeekendDay, int endWeekendDay, out int startIndex, out int bottomIndex)
        {
            bool date1904 = context._date1904;
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            startIndex = 0;
            bottomIndex = 0;
            DoubleArray.State state = context._doubleArray.StartNewSegment();
            switch (holidays.ValueType)
            {
                // A scalar error value is passed on as the context error, and a scalar logical
                // gives #VALUE.
                case ValueType.Error:
                    context.Error = holidays.Error;
                    break;

                case ValueType.Logical:
                    context.Error = CalcError.Value;
                    break;

                case ValueType.Text:
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                {
                    // Text, numbers, dates and time spans are converted to a serial. A failed
                    // conversion or an invalid date gives #NUM, replacing any different error the
                    // conversion itself set.
                    double number = holidays.GetNumber(context, true);
                    if ((context.Error == CalcError.None) && CalcHelper.IsDateValid(number, context._date1904, excelDateTimeCompatible))
                    {
                        if (this.IsWorkday((int) number, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                        {
                            context._doubleArray.AddSortedUnrepeatedValue(number);
                        }
                    }
                    else
                    {
                        context.Error = CalcError.Number;
                    }
                    break;
                }
                // Array constants are checked item by item in order, and processing stops at the
                // first item that sets an error. Items of types not listed, such as empty ones,
                // add nothing.
                case ValueType.ValuesArray:
                {
                    ArrayConstants valuesArray = holidays.GetValuesArray();
                    CellValue[] arrayItems = valuesArray.GetArrayItems();
                    int length = valuesArray.Length;
                    for (int index = 0; index < length; index++)
                    {
                        switch (arrayItems[index].ValueType)
                        {
                            case ValueType.Error:
                                context.Error = arrayItems[index].Error;
                                break;

                            case ValueType.Logical:
                                context.Error = CalcError.Value;
                                break;

                            case ValueType.Text:
                            {
                                // A text item is converted like the scalar case. A conversion
                                // error or an invalid date gives #NUM and leaves the item out.
                                double num5 = arrayItems[index].GetNumber(context);
                                if ((context.Error != CalcError.None) || !CalcHelper.IsDateValid(num5, context._date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                    break;
                                }
                                if (this.IsWorkday((int) num5, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                {
                                    context._doubleArray.AddSortedUnrepeatedValue(num5);
                                }
                                break;
                            }
                            case ValueType.Number:
                                if (!CalcHelper.IsDateValid(arrayItems[index].Number, context._date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                }
                                else if (this.IsWorkday((int) arrayItems[index].Number, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                {
                                    context._doubleArray.AddSortedUnrepeatedValue(arrayItems[index].Number);
                                }
                                break;

                            case ValueType.DateTime:
                            {
                                // DateTime and TimeSpan items are first turned into serials with
                                // CalcHelper.ToNumber, and then pass the same date check and
                                // working-day filter as numbers.
                                double num7 = CalcHelper.ToNumber(arrayItems[index]._date, date1904, excelDateTimeCompatible);
                                if (!CalcHelper.IsDateValid(num7, context._date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                }
                                else if (this.IsWorkday((int) num7, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                {
                                    context._doubleArray.AddSortedUnrepeatedValue(num7);
                                }
                                break;
                            }
                            case ValueType.TimeSpan:
                            {
                                double num8 = CalcHelper.ToNumber(arrayItems[index]._timeSpan);
                                if (!CalcHelper.IsDateValid(num8, context._date1904, excelDateTimeCompatible))
                                {
                                    context.Error = CalcError.Number;
                                }
                                else if (this.IsWorkday((int) num8, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                {
                                    context._doubleArray.AddSortedUnrepeatedValue(num8);
                                }
                                break;
                            }
                        }
                        if (context.Error != CalcError.None)
                        {
                            break;
                        }
                    }
                    break;
                }
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    // Cell ranges are read cell by cell and appended to the same segment started
                    // above, so the trimming below applies to them too.
                    this.ProcessHolidaysAsReference(context, holidays, start, end, weekend, weekendStr, startWeekendDay, endWeekendDay, ref context._doubleArray);
                    break;

                // Multi-area and 3-D references are not accepted as holidays and give #VALUE.
                case ValueType.MultiReference:
                case ValueType.Reference3D:
                    context.Error = CalcError.Value;
                    break;
            }
            // Computes the returned bounds. Entries below start are skipped from the front and
            // entries above end are dropped from the back, both by comparing the stored values.
            if (context.Error == CalcError.None)
            {
                startIndex = context._doubleArray.StartIndex;
                bottomIndex = context._doubleArray.UsedCount;
                while (startIndex < bottomIndex)
                {
                    if (context._doubleArray.Values[startIndex] >= start)
                    {
                        break;
                    }
                    startIndex++;
                }
                while (((bottomIndex - 1) >= startIndex) && (context._doubleArray.Values[bottomIndex - 1] > end))
                {
                    bottomIndex--;
                }
            }
            context._doubleArray.Restore(ref state);
        }

        /// <summary>
        /// Reads every cell of the holiday range row by row, left to right. It uses the value's own
        /// reference source, or the context's when the value has none. The same per-type rules as
        /// the array branch of ProcessHolidays apply, and qualifying serials are added to
        /// context._doubleArray. The first error stops both loops, and cells of other types, such
        /// as empty ones, are skipped.
        /// </summary>
        protected virtual void ProcessHolidaysAsReference(EvaluationContext context, Value holidays, double startDate, double endDate, int weekend, string weekendStr, int startWeekendDay, int endWeekendDay, ref DoubleArray dblArray)
        {
            bool date1904 = context._date1904;
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            IReferenceSource referenceSource = holidays.ReferenceSource ?? context._contextRefSource;
            RangeReference accessibleReference = holidays.GetAccessibleReference(context);
            // One scratch Value from the context is reused for every cell, and it is paired with
            // the DeallocValue call at the end.
            Value value2 = context.AllocValue();
            int row = accessibleReference.Row;
            int num4 = accessibleReference.Row2;
            while (row <= num4)
            {
                int column = accessibleReference.Column;
                int num6 = accessibleReference.Column2;
                while (column <= num6)
                {
                    // GetValue overwrites the scratch value with the cell's content, so each case
                    // below sees only the current cell.
                    referenceSource.GetValue(context, row, column, value2);
                    switch (value2.ValueType)
                    {
                        case ValueType.Error:
                            context.Error = value2.Error;
                            break;

                        case ValueType.Logical:
                            context.Error = CalcError.Value;
                            break;

                        case ValueType.Text:
                        {
                            double num7 = value2.GetNumber(context, true);
                            if ((context.Error != CalcError.None) || !CalcHelper.IsDateValid(num7, context._date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                break;
                            }
                            if (this.IsWorkday((int) num7, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                            {
                                context._doubleArray.AddSortedUnrepeatedValue(num7);
                            }
                            break;
                        }
                        case ValueType.Number:
                        {
                            if (!CalcHelper.IsDateValid(value2.Number, context._date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                break;
                            }
                            if (this.IsWorkday((int) value2.Number, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                            {
                                context._doubleArray.AddSortedUnrepeatedValue(value2.Number);
                            }
                            break;
                        }
                        case ValueType.DateTime:
                        {
                            double num10 = CalcHelper.ToNumber(value2._date, date1904, excelDateTimeCompatible);
                            if (!CalcHelper.IsDateValid(num10, context._date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                break;
                            }
                            if (this.IsWorkday((int) num10, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                            {
                                context._doubleArray.AddSortedUnrepeatedValue(num10);
                            }
                            break;
                        }
                        case ValueType.TimeSpan:
                        {
                            double num11 = CalcHelper.ToNumber(value2._timeSpan);
                            if (!CalcHelper.IsDateValid(num11, context._date1904, excelDateTimeCompatible))
                            {
                                context.Error = CalcError.Number;
                                break;
                            }
                            if (this.IsWorkday((int) num11, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                            {
                                context._doubleArray.AddSortedUnrepeatedValue(num11);
                            }
                            break;
                        }
                    }
                    if (context.Error != CalcError.None)
                    {
                        break;
                    }
                    column++;
                }
                // Breaking the inner loop alone would continue with the next row, so the outer
                // loop repeats the error check to stop at the first failing cell.
                if (context.Error != CalcError.None)
                {
                    break;
                }
                row++;
            }
            context.DeallocValue();
        }

        /// <summary>
        /// Decides whether a serial is a working day inside a directional window. With inFuture
        /// true the day must lie in [startDate, endDate]; otherwise it must lie in [endDate,
        /// startDate]. Days outside the window return false regardless of weekday, and holidays are
        /// not considered here.
        /// </summary>
        protected bool IsWorkday(int day, double startDate, double endDate, int weekend, string weekendStr, int startWeekendDay, int endWeekendDay, bool inFuture, bool lotusCompatible, bool date1904)
        {
            if ((inFuture && ((day < startDate) || (day > endDate))) || (!inFuture && ((day < endDate) || (day > startDate))))
            {
                return false;
            }
            // When the compatibility flag is set, serials below 61 are moved back one day before
            // the weekday is computed.
            if (lotusCompatible && (day < 0x3d))
            {
                day--;
            }
            // DayOfWeek numbers Sunday 0 to Saturday 6. In mask mode, (num + 6) % 7 makes Monday
            // position 0 and Sunday position 6, so the mask "1000001" makes Monday and Sunday
            // weekend days.
            int num = (int) CalcHelper.ToDate((double) day, date1904, lotusCompatible).DayOfWeek;
            if (weekend == 0)
            {
                int index = (num + 6) % 7;
                return (weekendStr[index] == '0');
            }
            return ((num != startWeekendDay) && (num != endWeekendDay));
        }

        /// <summary>
        /// Returns true for anything other than exactly seven characters that are each '0' or '1'.
        /// "1111111" passes here, which leaves the all-weekend case to the evaluation code.
        /// </summary>
        private bool IsNotWeekendString(string weekendStr)
        {
            if (weekendStr.Length != 7)
            {
                return true;
            }
            for (int i = 0; i < 7; i++)
            {
                if ((weekendStr[i] != '0') && (weekendStr[i] != '1'))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// NORMDIST: the normal cumulative distribution or density of x for a given mean and standard
    /// deviation.
    /// </summary>
    internal sealed class NormDistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NormDistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double x = context.GetValue(startIndex).GetNumber(context, true);
            double mean = context.GetValue(startIndex + 1).GetNumber(context, true);
            double standardDeviation = context.GetValue(startIndex + 2).GetNumber(context, true);
            bool cumulative = context.GetValue(startIndex + 3).GetLogical(context, true);
            if (context.Error == CalcError.None)
            {
                // A standard deviation of zero or below gives #NUM. The cumulative case
                // standardises first: x 12, mean 10 and deviation 2 give z = 1 for the standard
                // normal function.
                if (standardDeviation > 0.0)
                {
                    result.SetValue(context, cumulative ? Distribution.StandardNormalCumulativeDistribution((x - mean) / standardDeviation) : Distribution.NormDist(x, mean, standardDeviation));
                }
                else
                {
                    context.Error = CalcError.Number;
                }
            }
        }
    }

    internal sealed class NormInvFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public NormInvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double prob = context.GetValue(startIndex).GetNumber(context, true);
            double mean = context.GetValue(startIndex + 1).GetNumber(context, true);
            double stdev = context.GetValue(startIndex + 2).GetNumber(context, true);
            if (context.Error == CalcError.None)
            {
                result.SetValue(context, NormInv(context, prob, mean, stdev));
            }
        }

        /// <summary>
        /// Finds the standard normal quantile z for prob with a rational approximation chosen by
        /// region. It refines z with one Newton step against Distribution.NormDistCumulative and
        /// returns mean + stdev·z. A probability outside the open interval (0, 1), or a
        /// non-positive stdev, gives #NUM with 0.
        /// </summary>
        internal static double NormInv(EvaluationContext context, double prob, double mean, double stdev)
        {
            double num2;
            double num = 0.0;
            if ((prob <= 0.0) || (prob >= 1.0))
            {
                context.Error = CalcError.Number;
                return num;
            }
            if (stdev <= 0.0)
            {
                context.Error = CalcError.Number;
                return num;
            }
            // num10 is the distance from the median. Within ±0.42, that is probabilities 0.08 to
            // 0.92, a central rational function of num10² gives the first estimate.
            double num10 = prob - 0.5;
            if (System.Math.Abs(num10) <= 0.42)
            {
                num2 = num10 * num10;
                num = (num10 * ((((((-25.44106049637 * num2) + 41.39119773534) * num2) - 18.61500062529) * num2) + 2.50662823884)) / ((((((((3.13082909833 * num2) - 21.06224101826) * num2) + 23.08336743743) * num2) - 8.4735109309) * num2) + 1.0);
            }
            else
            {
                // The tails work on the smaller tail area, so 0.99 and 0.01 both use 0.01, and the
                // sign is restored from num10.
                num2 = (num10 > 0.0) ? (1.0 - prob) : prob;
                // For areas above about 2.2e-16, a second rational function in sqrt(−ln(area))
                // gives the estimate.
                if (num2 > 2.220446049250313E-16)
                {
                    num2 = System.Math.Sqrt(-context.Log(num2));
                    num = (((((2.32121276858000 * num2) + 4.8501412713500) * num2) - 2.29796479134000) * num2) - 2.7871893113800;
                    num = num / ((((1.6370678189700 * num2) + 3.54388924762000) * num2) + 1.0);
                    if (num10 < 0.0)
                    {
                        num = -num;
                    }
                }
                else
                {
                    // Areas of 1e-300 or less return double.MaxValue for the upper tail and
                    // double.MinValue for the lower, with mean and stdev not applied.
                    if (!(num2 > 1E-300))
                    {
                        return ((num10 < 0.0) ? double.MinValue : double.MaxValue);
                    }
                    // Between those bounds, an asymptotic expansion in −2·ln(prob) is used and
                    // returned directly, skipping the Newton step below.
                    num = -2.0 * context.Log(prob);
                    num2 = context.Log(6.2831853071795862 * num);
                    num2 = ((num2 / num) + ((2.0 - num2) / (num * num))) + (((-14.0 + (6.0 * num2)) - (num2 * num2)) / (((2.0 * num) * num) * num));
                    num = System.Math.Sqrt(num * (1.0 - num2));
                    if (num10 < 0.0)
                    {
                        num = -num;
                    }
                    return mean + (stdev * num);
                }
            }
            // Newton step: num4 is the standard normal density at num, where 0.3989… is
            // 1/sqrt(2π), and num5 is its cumulative value. num therefore moves by (num5 −
            // prob)/num4. For prob 0.5 the estimate is 0 and the correction is (0.5 − 0.5)/0.3989
            // = 0, so the result is the mean.
            double num3 = (num - 0.0) / 1.0;
            double num4 = (0.3989422804014327 * context.Exp(-0.5 * (num3 * num3))) / 1.0;
            double num5 = Distribution.NormDistCumulative(num);
            // A density that underflows to zero would make the step divide by zero, so #DIV/0! is
            // set instead.
            if (num4 == 0.0)
            {
                context.Error = CalcError.DivideByZero;
                return 0.0;
            }
            num -= (num5 - prob) / num4;
            return mean + (stdev * num);
        }
    }

    /// <summary>
    /// NORMSDIST: the standard normal cumulative value of the single argument, stored only when the
    /// conversion raised no error.
    /// </summary>
    internal sealed class NormsDistFunctionExpression : OneArgumentFunctionExpression
    {
        public NormsDistFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double x = operand.GetNumber(context, true);
            if (context.Error == CalcError.None)
            {
                result.SetValue(context, Distribution.NormDistCumulative(x));
            }
        }
    }

    internal sealed class NormsInvFunctionExpression : OneArgumentFunctionExpression
    {
        public NormsInvFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            double probability = operand.GetNumber(context, true);
            if (context.Error == CalcError.None)
            {
                // The probability must lie strictly between 0 and 1; the endpoints themselves give
                // #NUM.
                if ((probability <= 0.0) || (probability >= 1.0))
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    result.SetValue(context, Distribution.CalculateProbability(probability));
                }
            }
        }
    }

    /// <summary>
    /// NPER: the number of periods from rate, payment, present value, and optional future value and
    /// type.
    /// </summary>
    internal sealed class NperFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NperFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double num = context.GetValue(startIndex).GetNumber(context, true);
            double num2 = context.GetValue(startIndex + 1).GetNumber(context, true);
            double num3 = context.GetValue(startIndex + 2).GetNumber(context, true);
            double num4 = 0.0;
            double num5 = 0.0;
            // The future value defaults to 0 and the type to 0. The type is read only when exactly
            // five arguments are given.
            if (this._arguments.Length >= 4)
            {
                num4 = context.GetValue(startIndex + 3).GetNumber(context, true);
                if (this._arguments.Length == 5)
                {
                    num5 = context.GetValue(startIndex + 4).GetNumber(context, true);
                }
            }
            if (context.Error == CalcError.None)
            {
                // Any nonzero type counts as 1, so 2 and −0.5 behave the same as 1 in the formula
                // below.
                if (num5 != 0.0)
                {
                    num5 = 1.0;
                }
                // A zero rate uses the linear form −(pv + fv)/pmt. For example, pmt −100, pv 1000
                // and fv 0 give 10. A zero payment there gives #DIV/0!.
                if (num == 0.0)
                {
                    if (num2 == 0.0)
                    {
                        context.Error = CalcError.DivideByZero;
                    }
                    else
                    {
                        double num6 = -(num3 + num4) / num2;
                        result.SetValue(context, num6);
                    }
                }
                else if (num <= -1.0)
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    // General case: n = ln((pmt·(1 + rate·type) − fv·rate)/(pv·rate + pmt·(1 +
                    // rate·type)))/ln(1 + rate). For example, rate 0.1, pmt 0, pv −100 and fv 121
                    // give ln(−12.1/−10)/ln(1.1) = ln(1.21)/ln(1.1) = 2.
                    double num7 = num2 * (1.0 + (num * num5));
                    double num8 = System.Math.Log((num7 - (num4 * num)) / ((num3 * num) + num7)) / System.Math.Log(1.0 + num);
                    result.SetValue(context, num8);
                }
            }
        }
    }

    /// <summary>
    /// NUMBERVALUE: parses text as a number using optional decimal and group separators, falling
    /// back to the context culture and then to date parsing.
    /// </summary>
    internal sealed class NUMBERVALUEFunctionExpression : MultiArgumentsFunctionExpression
    {
        public NUMBERVALUEFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            string strValue = context.GetValue(startIndex).GetText(context, true);
            string str2 = "";
            int expressionCount = this.ExpressionCount;
            if (expressionCount >= 2)
            {
                Value value2 = context.GetValue(startIndex + 1);
                // Values at or after Reference in the type order are read down to a single value
                // before they are tested.
                if (value2.ValueType >= ValueType.Reference)
                {
                    value2.ReadValueFromNonPrimitive(context, false);
                }
                // A numeric 0 given as the decimal separator is #VALUE, and so is a decimal
                // separator that converts to empty text.
                if ((value2.ValueType == ValueType.Number) && (value2.Number == 0.0))
                {
                    context.Error = CalcError.Value;
                    return;
                }
                str2 = value2.GetText(context, true);
                if (str2.Length == 0)
                {
                    context.Error = CalcError.Value;
                    return;
                }
            }
            string str3 = "";
            if (expressionCount == 3)
            {
                Value value3 = context.GetValue(startIndex + 2);
                if (value3.ValueType >= ValueType.Reference)
                {
                    value3.ReadValueFromNonPrimitive(context, false);
                }
                // The group separator may be empty text, but a numeric 0 is still #VALUE.
                if ((value3.ValueType == ValueType.Number) && (value3.Number == 0.0))
                {
                    context.Error = CalcError.Value;
                    return;
                }
                str3 = value3.GetText(context, true);
            }
            if (context.Error == CalcError.None)
            {
                // Empty text converts to 0 without any parsing, and the culture is left untouched.
                if (strValue.Length == 0)
                {
                    result.SetValue(0.0);
                }
                else
                {
                    // The context culture is replaced for the parse and restored on both the
                    // success and the failure path.
                    CultureInfo culture = context.Culture;
                    // Both separators are empty only with a single argument, because a supplied
                    // decimal separator cannot be empty. In that case the invariant culture is
                    // used.
                    if ((str2.Length == 0) && (str3.Length == 0))
                    {
                        context.Culture = CultureInfo.InvariantCulture;
                    }
                    else
                    {
                        NumberFormatInfo numberFormat = culture.NumberFormat;
                        // The culture is cloned only when a separator differs, and both the number
                        // and currency separators are overwritten. With two arguments the group
                        // separator becomes the empty string.
                        if ((numberFormat.NumberDecimalSeparator != str2) || (numberFormat.NumberGroupSeparator != str3))
                        {
                            CultureInfo provider = (CultureInfo) culture.Clone();
                            numberFormat = provider.NumberFormat;
                            numberFormat.CurrencyDecimalSeparator = numberFormat.NumberDecimalSeparator = str2;
                            numberFormat.CurrencyGroupSeparator = numberFormat.NumberGroupSeparator = str3;
                            provider.NumberFormat = numberFormat;
                            context.Culture = provider;
                        }
                    }
                    double num2 = 0.0;
                    if (context.TryConvertToDouble(strValue, ref num2))
                    {
                        result.SetValue(num2);
                        context.Culture = culture;
                    }
                    else
                    {
                        // flag is true when the original culture's decimal separator equals the
                        // custom group separator; it is read before the culture is restored.
                        bool flag = culture.NumberFormat.NumberDecimalSeparator == context.Culture.NumberFormat.NumberGroupSeparator;
                        context.Culture = culture;
                        // The retry uses the original culture. When flag is set, any fraction read
                        // is turned into integer digits by multiplying by 10 until no fraction
                        // remains, so 1.5 becomes 15.
                        if (context.TryConvertToDouble(strValue, ref num2))
                        {
                            if (flag)
                            {
                                while (System.Math.Floor(num2) != num2)
                                {
                                    num2 *= 10.0;
                                }
                            }
                            result.SetValue(num2);
                        }
                        else if (context.TryConvertToDateTime(strValue, ref num2))
                        {
                            result.SetValue(num2);
                        }
                        else
                        {
                            result.SetValue(CalcError.Value);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// OCT2BIN: converts octal text to binary text, with an optional places argument that sets the
    /// minimum length.
    /// </summary>
    internal class OCT2BINFunctionExpression : MultiArgumentsFunctionExpression
    {
        public OCT2BINFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            int num;
            bool flag = false;
            // With a second argument, places is resolved in a loop until it is primitive. An empty
            // value counts as omitted, giving places 1 with flag set. A single-cell reference or
            // an array is read to its value and tested again. A read that yields empty gives #NUM.
            if (this._arguments.Length == 2)
            {
                Value value3 = context.GetValue(startIndex + 1);
                while (true)
                {
                    ValueType valueType = value3.ValueType;
                    if (valueType == ValueType.Error)
                    {
                        // An error in places is set directly on the context and ends evaluation.
                        context.SetErrorDirect(value3.Error);
                        return;
                    }
                    if (valueType == ValueType.Empty)
                    {
                        num = 1;
                        flag = true;
                        break;
                    }
                    if (valueType == ValueType.Logical)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    if ((valueType == ValueType.Reference) || (valueType == ValueType.AdjustableReference))
                    {
                        if (!value3.GetReference().IsOneCell())
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                    }
                    else if (valueType != ValueType.ValuesArray)
                    {
                        // Numbers and text are converted and truncated by CastToInt, and the loop
                        // ends with places known.
                        num = context.CastToInt(value3.GetNumber(context, true));
                        break;
                    }
                    value3.ReadValueFromNonPrimitive(context, false);
                    if (value3.ValueType == ValueType.Empty)
                    {
                        context.Error = CalcError.Number;
                        return;
                    }
                }
            }
            else
            {
                num = 1;
            }
            // places must lie in 1 to 10; anything else gives #NUM before the octal text is read.
            if ((num < 1) || (10 < num))
            {
                context.Error = CalcError.Number;
            }
            else
            {
                Value value = context.GetValue(startIndex);
                string oneCellAvailableTextExceptLogical = value.GetOneCellAvailableTextExceptLogical(context);
                if (context.Error == CalcError.None)
                {
                    // At most ten octal characters are accepted.
                    if ((oneCellAvailableTextExceptLogical.Length > 10) || ((num < 1) || (10 < num)))
                    {
                        context.Error = CalcError.Number;
                    }
                    else
                    {
                        int num2;
                        long num3 = CalcHelper.StringToLong(oneCellAvailableTextExceptLogical, 8, out num2);
                        // Every character must be consumed by the base-8 read, and the value must
                        // fit the ten-bit signed range −512 to 511.
                        if ((num2 < oneCellAvailableTextExceptLogical.Length) || ((num3 < -512L) || (0x1ffL < num3)))
                        {
                            context.Error = CalcError.Number;
                        }
                        else
                        {
                            // The conversion uses the context's shared string builder, which is
                            // cleared straight after the text is taken.
                            string text = CalcHelper.LongToString(context._stringBuilder, num3, 2, num);
                            context._stringBuilder.Length = 0;
                            // Only non-negative values are checked against places, and only when
                            // places was supplied and not empty. For example, octal 17 is 15,
                            // binary 1111, so places 3 gives #NUM while places 4 or an omitted
                            // places returns 1111.
                            if (((0L <= num3) && (num < text.Length)) && ((this.ExpressionCount == 2) && !flag))
                            {
                                context.Error = CalcError.Number;
                            }
                            else
                            {
                                result.SetValue(context, text);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Argument handling defers to the base Function* rules, unlike the working-day class,
        /// which opts out at every position.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => 
            base.FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => 
            base.FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => 
            base.FunctionIsAppliedImplicitIntersection(expressionIndex);
    }

    /// <summary>
    /// OCT2DEC: converts up to ten characters of octal text to a number.
    /// </summary>
    internal class OCT2DECFunctionExpression : OneArgumentFunctionExpression
    {
        public OCT2DECFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand, ref CellValue result)
        {
            string oneCellAvailableTextExceptLogical = operand.GetOneCellAvailableTextExceptLogical(context);
            if (context.Error == CalcError.None)
            {
                // Text longer than ten characters gives #NUM before any parsing.
                if (oneCellAvailableTextExceptLogical.Length > 10)
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    int num2;
                    long num = CalcHelper.StringToLong(oneCellAvailableTextExceptLogical, 8, out num2);
                    // Any character left unread by the base-8 parse gives #NUM. For example, "17"
                    // reads fully as 15, and that value is stored as a double with no further
                    // range check.
                    if (num2 < oneCellAvailableTextExceptLogical.Length)
                    {
                        context.Error = CalcError.Number;
                    }
                    else
                    {
                        result.SetValue((double) num);
                    }
                }
            }
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) => 
            base.FunctionIsSingleCellAllowable(context, expressionIndex, firstArgResultIndex);

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) => 
            base.FunctionShouldWrapBySingleFunction(expressionIndex);

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => 
            base.FunctionIsAppliedImplicitIntersection(expressionIndex);
    }
}
