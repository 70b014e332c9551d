using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// XNPV(rate, values, dates): the net present value of cash flows on irregular dates, each amount
    /// discounted by (1 + rate)^(days after the first date / 365), as XIRR discounts them. Amounts and dates
    /// must hold as many items (#NUM! otherwise); text in either is #VALUE!; a date that is no valid date or
    /// lies before the first one is #NUM!.
    /// </summary>
    internal sealed class XNPVFunctionExpression : MultiArgumentsFunctionExpression
    {
        public XNPVFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // XNPV(Rate, Values, Dates): only the rate is a single value.
            return expressionIndex == 0 && Expression.IsAppliedImplicitIntersection(_arguments[0]);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex == 0 && Expression.IsAppliedImplicitIntersection(_arguments[0]);
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double rate = context.GetValue(startIndex).GetOneCellAvailableNumberExceptLogical(context);
            Value values = context.GetValue(startIndex + 1);
            Value dates = context.GetValue(startIndex + 2);
            if (context.Error != CalcError.None)
                return;
            int rowCount1 = 1, columnCount1 = 1, rowCount2 = 1, columnCount2 = 1;
            values.UpdateArrayDimensions(context, ref rowCount1, ref columnCount1);
            dates.UpdateArrayDimensions(context, ref rowCount2, ref columnCount2);
            int valueCount = rowCount1 * columnCount1;
            if (valueCount != rowCount2 * columnCount2)
            {
                context.Error = CalcError.Number;
                return;
            }

            bool date1904 = context._date1904;
            bool dateTime1900Compatible = context.ExcelDateTimeCompatible;
            if (valueCount == 1)
            {
                double amount = values.GetOneCellAvailableNumberExceptLogical(context);
                long date = context.CastToLong(dates.GetOneCellAvailableNumberExceptLogical(context));
                if (context.Error != CalcError.None)
                    return;
                if (!CalcHelper.IsDateValid(date, date1904, dateTime1900Compatible))
                    context.Error = CalcError.Number;
                else
                    result.SetValue(context, amount);
                return;
            }

            Value oneAvailable = context.AllocValue();
            long firstDate = 0;
            double sum = 0;
            double dr = 1.0d + rate;
            for (int k = 0; k < valueCount; k++)
            {
                // Each input is walked row-major on its own, so the two shapes may differ as long as
                // their item counts match.
                values.GetArrayItem(context, k / columnCount1, k % columnCount1, oneAvailable, false);
                if (oneAvailable._valueType == ValueType.Text)
                {
                    context.Error = CalcError.Value;
                    break;
                }
                double amount = oneAvailable.GetNumber(context, true);

                dates.GetArrayItem(context, k / columnCount2, k % columnCount2, oneAvailable, false);
                if (oneAvailable._valueType == ValueType.Text)
                {
                    context.Error = CalcError.Value;
                    break;
                }
                long date = context.CastToLong(oneAvailable.GetNumber(context, true));
                if (context.Error != CalcError.None)
                    break;
                if (!CalcHelper.IsDateValid(date, date1904, dateTime1900Compatible) || (k > 0 && date < firstDate))
                {
                    context.Error = CalcError.Number;
                    break;
                }

                if (k == 0)
                    firstDate = date;
                sum += amount / MathOptimizer.Pow(dr, (date - firstDate) * (1.0 / 365.0));
            }

            if (context.Error == CalcError.None)
                result.SetValue(context, sum);
            context.DeallocValue();
        }
    }
}
