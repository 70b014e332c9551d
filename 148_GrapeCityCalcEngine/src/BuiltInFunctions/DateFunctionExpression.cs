/*
 * Evaluates DATE from year, month and day numbers. It bounds-checks them before casting to int,
 * builds a day count with CalcHelper.ToDate, and returns either that count or a date value
 * depending on ExcelDateTimeCompatible. Any rejected case falls through to #NUM!.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class DateFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public DateFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            double year = context.GetValue(startIndex).GetNumber(context, true);
            double month = context.GetValue(startIndex + 1).GetNumber(context, true);
            double day = context.GetValue(startIndex + 2).GetNumber(context, true);
            // The bounds are exclusive and are checked before CastToInt, so out-of-range doubles
            // never reach the int conversion.
            if (year > -32768 && year < 32767 &&
                month > -32768 && month < 32767 &&
                day > -2147483648 && day < 2147483647)
            {
                var isExcelDateCompatible = context.ExcelDateTimeCompatible;
                int days = CalcHelper.ToDate(context.CastToInt(year), context.CastToInt(month), context.CastToInt(day), context._date1904, isExcelDateCompatible);
                // In Excel-compatible mode only non-negative day counts are accepted, and they are
                // returned as a plain number. Otherwise counts down to −657435 are converted back
                // into a date value.
                if (isExcelDateCompatible)
                {
                    if (days >= 0)
                    {
                        result.SetValue((double)days);
                        return;
                    }
                }
                else if (days >= -657435)
                {
                    result.SetValue(CalcHelper.ToDate((double)days, context.Date1904, context.ExcelDateTimeCompatible));
                    return;
                }
            }
            context.Error = CalcError.Number;
        }

        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 14; // yyyy/m/d
        }
    }
}
