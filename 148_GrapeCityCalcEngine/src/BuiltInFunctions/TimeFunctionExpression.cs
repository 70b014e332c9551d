/*
 * Computes TIME. Hour, minute and second are converted with CastToInt and combined into a fraction
 * of a day, and the sum must pass the serial-date check. Only the fractional part is returned, as
 * a number or as a TimeSpan depending on ExcelDateTimeCompatible.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class TimeFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public TimeFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            var hourOperand = context.GetValue(startIndex);
            var minuteOperand = context.GetValue(startIndex + 1);
            var secondOperand = context.GetValue(startIndex + 2);
            var hour = hourOperand.GetNumber(context, true);
            var minute = minuteOperand.GetNumber(context, true);
            var second = secondOperand.GetNumber(context, true);
            // Each argument must lie in -32768..32767; anything outside, or a failed date check,
            // falls through to #NUM!.
            if (hour >= -32768.0 && hour <= 32767.0 &&
                minute >= -32768.0 && minute <= 32767.0 &&
                second >= -32768.0 && second <= 32767.0)
            {
                // For example, 25, 30, 0 gives (90000 + 1800) / 86400 = 1.0625; removing the floor
                // leaves 0.0625, which is 1:30 and wraps past a whole day.
                var number = ((context.CastToInt(hour) * 3600 + context.CastToInt(minute) * 60) + context.CastToInt(second)) * (1.0 / 86400.0);
                var exceldt = context.ExcelDateTimeCompatible;
                if (CalcHelper.IsExcelDateValid(number, context._date1904, exceldt))
                {
                    if (exceldt)
                        result.SetValue(number - Math.Floor(number));
                    else
                        result.SetValue(CalcHelper.ToTimeSpan(number - Math.Floor(number)));
                    return;
                }
            }
            context.Error = CalcError.Number;
        }

        /// <summary>
        /// Returns the fixed format code 18 with isFromCell false, whatever the worksheet, row or
        /// column.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            isFromCell = false;
            return 18;
        }
    }
}
