/*
 * Evaluates DATEDIF from a start serial, an end serial and a unit text. The unit is dispatched
 * first by its length and then by its characters, matched case-insensitively. Single-letter units
 * give whole years, whole months or days. Two-letter units YD, YM and MD measure the remainder
 * below the next larger unit. Date conversion goes through context.ConvertToDate, and the code
 * checks context errors after it.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DateDifFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public DateDifFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double operand1 = context.GetValue(startIndex).GetNumber(context, true);
            double operand2 = context.GetValue(startIndex + 1).GetNumber(context, true);
            string operand3 = context.GetValue(startIndex + 2).GetText(context, true);

            double ret = double.PositiveInfinity;
            // An end date before the start gives #NUM!. Equal dates are allowed and yield zero.
            if (operand2 < operand1)
            {
                context.Error = CalcError.Number;
                return;
            }

            switch (operand3.Length)
            {
                case 1:
                    {
                        switch (operand3[0])
                        {
                            case 'Y':
                            case 'y':
                                {
                                    var date1 = context.ConvertToDate(context.CastToInt(operand1));
                                    var date2 = context.ConvertToDate(context.CastToInt(operand2));
                                    // ConvertToDate can set a context error. In that case the
                                    // branch stops without computing a value.
                                    if (context._calcError != CalcError.None) break;

                                    // Counts completed years and subtracts one if the start's
                                    // month and day have not been reached in the end year. For
                                    // example, 2020-03-15 to 2023-03-14 gives 3 − 1 = 2.
                                    ret = date2.Year - date1.Year + (date2.Month < date1.Month || date2.Month == date1.Month && date2.Day < date1.Day ? -1 : 0);
                                    break;
                                }
                            case 'M':
                            case 'm':
                                {
                                    var date1 = context.ConvertToDate(context.CastToInt(operand1));
                                    var date2 = context.ConvertToDate(context.CastToInt(operand2));
                                    if (context._calcError != CalcError.None) break;
                                    // Counts completed months and subtracts one when the end day
                                    // is before the start day. For example, 2023-01-31 to
                                    // 2023-03-30 gives 0*12 + 2 − 1 = 1.
                                    ret = (date2.Year - date1.Year) * 12 + (date2.Month - date1.Month) + (date2.Day < date1.Day ? -1 : 0);
                                    break;
                                }
                            case 'D':
                            case 'd':
                                {
                                    // The day count uses the truncated serials directly, with no
                                    // date conversion. Note that d1 holds the end and d2 the
                                    // start, so for example 45010 − 45000 = 10.
                                    int d1 = context.CastToInt(operand2);
                                    int d2 = context.CastToInt(operand1);
                                    var isExcelDateCompatible = context.ExcelDateTimeCompatible;
                                    if (!CalcHelper.IsDateValid(d2, context._date1904, isExcelDateCompatible) ||
                                        !CalcHelper.IsDateValid(d1, context._date1904, isExcelDateCompatible))
                                    {
                                        context.Error = CalcError.Number;
                                        break;
                                    }
                                    ret = d1 - d2;
                                    break;
                                }
                            default:
                                context.Error = CalcError.Number;
                                break;
                        }
                        break;
                    }
                case 2:
                    {
                        // Both dates are converted once for all two-letter units.
                        var date1 = context.ConvertToDate(context.CastToInt(operand1));
                        var date2 = context.ConvertToDate(context.CastToInt(operand2));
                        if (context._calcError != CalcError.None) break;
                        switch (operand3[0])
                        {
                            case 'Y':
                            case 'y':
                                switch (operand3[1])
                                {
                                    case 'D':
                                    case 'd':
                                        {
                                            // Finds the most recent anniversary of the start's
                                            // month and day on or before the end date. It starts
                                            // from January 1 of the end year, steps back a year if
                                            // needed, then adds months and days. Adding day−1 days
                                            // lets a day missing from the target month roll over
                                            // instead of throwing. For example, start 2020-03-15
                                            // and end 2023-02-10 give 332.
                                            var date2_ = date2;
                                            var vFirstDateOfThisYear = new DateTime(date2.Year, 1, 1);
                                            vFirstDateOfThisYear = vFirstDateOfThisYear.AddYears(date2.Month < date1.Month || date2.Month == date1.Month && date2.Day < date1.Day ? -1 : 0);
                                            vFirstDateOfThisYear = vFirstDateOfThisYear.AddMonths(date1.Month - 1);
                                            ret = (date2_ - vFirstDateOfThisYear.AddDays(date1.Day - 1)).Days;
                                            break;
                                        }
                                    case 'M':
                                    case 'm':
                                        // Counts months ignoring years, adding 12 when the start's
                                        // month and day have not been reached and subtracting one
                                        // for an unreached day. For example, start 2020-11-20 and
                                        // end 2023-02-10 give 2 − 11 + 12 − 1 = 2.
                                        ret = date2.Month - date1.Month +
                                        (date2.Month < date1.Month || date2.Month == date1.Month && date2.Day < date1.Day ? 12 : 0) +
                                        (date2.Day < date1.Day ? -1 : 0);
                                        break;
                                }
                                break;
                            case 'M':
                            case 'm':
                                // The second letter is upper-cased so that md, mD and MD all
                                // match.
                                if (FormulaEngine.ToUpperAsciiInvariant(operand3[1]) == 'D')
                                {
                                    var date2_ = date2;
                                    // Counts days since the start's day of month in the latest
                                    // month where it has been reached. For example, start
                                    // 2023-01-31 and end 2023-03-05 step back to 2023-02-01, and
                                    // adding 30 days gives 2023-03-03, so the result is 2.
                                    var firstDateOfThisMonth = new DateTime(date2.Year, date2.Month, 1);
                                    firstDateOfThisMonth = firstDateOfThisMonth.AddMonths(date2.Day < date1.Day ? -1 : 0);
                                    ret = (date2_ - firstDateOfThisMonth.AddDays(date1.Day - 1)).Days;
                                }
                                break;
                            default:
                                context.Error = CalcError.Number;
                                break;
                        }
                        break;
                    }
                // A unit text of any length other than 1 or 2, including empty, gives #NUM!.
                default:
                    context.Error = CalcError.Number;
                    break;
            }

            result.SetValue(context, ret);
        }
    }
}
