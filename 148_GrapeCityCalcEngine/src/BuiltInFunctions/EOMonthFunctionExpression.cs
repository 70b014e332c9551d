/*
 * Evaluates EOMONTH, the last day of the month a given number of months from a start date. The
 * start serial is validated and moved forward by the month count plus one. It is then snapped to
 * the first of that month and stepped back one day; an invalid start or result gives #NUM. Array
 * constants and range references in either argument are both wrapped and implicitly intersected,
 * while other argument kinds are not.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class EOMonthFunctionExpression : TwoArgumentsFunctionExpression
    {
        public EOMonthFunctionExpression(Function function, Expression[] args)
            : base(function, args) {
            RemoveFlags(ExpressionFlags.AutoFormatting);
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex) {
            // Any argument may be taken as a single cell, whatever its kind.
            return true;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex) {
            // Index 0 checks the first argument and index 1 the second; any other index returns
            // false.
            switch (expressionIndex) {
                case 0:
                    switch (FirstArgument._exprType) {
                        case ExpressionTypes.ArrayConstants:
                        case ExpressionTypes.RangeReference:
                            return true;
                    }
                    break;
                case 1:
                    switch (SecondArgument._exprType) {
                        case ExpressionTypes.ArrayConstants:
                        case ExpressionTypes.RangeReference:
                            return true;
                    }
                    break;
            }
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) {
            switch (expressionIndex) {
                case 0:
                    switch (FirstArgument._exprType) {
                        case ExpressionTypes.ArrayConstants:
                        case ExpressionTypes.RangeReference:
                            return true;
                    }
                    break;
                case 1:
                    switch (SecondArgument._exprType) {
                        case ExpressionTypes.ArrayConstants:
                        case ExpressionTypes.RangeReference:
                            return true;
                    }
                    break;
            }
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result) {
            double num = operand1.GetOneCellAvailableNumberExceptLogical(context);
            double num2 = operand2.GetOneCellAvailableNumberExceptLogical(context);
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            if (CalcHelper.IsDateValid(num, context._date1904, excelDateTimeCompatible)) {
                // Serial 0 is moved to 1 before conversion, so it is handled as the first valid
                // day.
                if (num == 0.0) {
                    num += 1.0;
                }
                DateTime dateTime = CalcHelper.ToDate(num, context._date1904, excelDateTimeCompatible);
                // The month count is truncated toward zero. For January 15 with 0 months, this
                // gives February 15, then February 1, then January 31; with -1 months, it gives
                // January 15, January 1, then December 31 of the year before.
                dateTime = dateTime.AddMonths((int)num2 + 1);
                dateTime = new DateTime(dateTime.Year, dateTime.Month, 1).AddDays(-1.0);
                num = CalcHelper.ToNumber(dateTime, context._date1904, context.ExcelDateTimeCompatible);
                if (CalcHelper.IsDateValid(num, context._date1904, excelDateTimeCompatible)) {
                    // In Excel-compatible mode the serial number is returned; otherwise the value
                    // is stored as a DateTime.
                    if (excelDateTimeCompatible) {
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
