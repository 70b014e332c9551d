/*
 * Evaluates EDATE. The start serial is validated, converted to a DateTime under the context's 1904
 * and compatibility settings, shifted by whole months and converted back. An invalid start or
 * result date ends with #NUM. The result is stored as a serial number in Excel-compatible mode and
 * as a DateTime otherwise.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class EDateFunctionExpression : TwoArgumentsFunctionExpression
    {
        public EDateFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            double num = operand1.GetOneCellAvailableNumberExceptLogical(context);
            double num2 = operand2.GetOneCellAvailableNumberExceptLogical(context);
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            if (CalcHelper.IsDateValid(num, context._date1904, excelDateTimeCompatible)) {
                DateTime dateTime = CalcHelper.ToDate(num, context._date1904, context.ExcelDateTimeCompatible);
                // Fractional months are truncated toward zero, so 2.9 shifts the date by two
                // months.
                int num3 = (int)num2;
                // Serial 0 with a two-month shift is answered with 60 directly, without going
                // through DateTime.
                if (num == 0.0 && num3 == 2) {
                    result.SetValue(60.0);
                    return;
                }
                // AddMonths clamps to the last day of the target month, so January 31 plus one
                // month lands on the last day of February.
                dateTime = dateTime.AddMonths(num3);
                num = CalcHelper.ToNumber(dateTime, context._date1904, context.ExcelDateTimeCompatible);
                if (CalcHelper.IsDateValid(num, context._date1904, excelDateTimeCompatible)) {
                    if (context.ExcelDateTimeCompatible) {
                        result.SetValue(num);
                        return;
                    }
                    result.SetValue(CalcHelper.ToDate(num, context.Date1904, context.ExcelDateTimeCompatible));
                    return;
                }
            }
            context.Error = CalcError.Number;
        }
    }
}
