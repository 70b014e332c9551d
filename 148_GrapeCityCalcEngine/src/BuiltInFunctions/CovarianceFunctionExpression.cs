/*
 * Computes covariance of two same-sized sets of values, both COVARIANCE_S and the other function
 * id sharing this class. EvaluateCore and EvaluateRebuild both go through one internal routine.
 * That routine evaluates the first argument into the result, then allocates three scratch slots
 * and evaluates the second argument into the first of them. It checks both operands, and
 * CalculateCovariance then makes two passes over paired elements: one for the means and one for
 * the sum of products. The single-cell flag is saved first and restored last, and the three slots
 * are freed on every path.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class CovarianceFunctionExpression : TwoArgumentsFunctionExpression
    {
        public CovarianceFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The returned flag is written back to _isCalculatingSingleCellFormula at the end of
            // this method. That keeps the request scoped to this evaluation, because the method
            // has no early return.
            bool allowOneCellToMulti = context.RequestSingleCellEvaluating();
            if (rebuild)
            {
                this.FirstArgument.EvaluateRebuild(context, result);
            }
            else
            {
                this.FirstArgument.EvaluateCore(context, result, true);
            }
            // Slot valueIndex holds the second operand. Slots +1 and +2 are per-element scratch
            // for X and Y in CalculateCovariance. DeallocValue(3) below must stay paired with this
            // call.
            int valueIndex = context.AllocValue(3);
            // If the first operand is an error, PrepareOperand copies it to context.Error and the
            // second argument is never evaluated.
            if (PrepareOperand(context, result))
            {
                Value array2 = context.GetValue(valueIndex);
                if (rebuild)
                {
                    this.SecondArgument.EvaluateRebuild(context, array2);
                }
                else
                {
                    this.SecondArgument.EvaluateCore(context, array2, true);
                }
                if (PrepareOperand(context, array2))
                {
                    this.CalculateCovariance(context, result, array2, valueIndex);
                }
            }
            context.DeallocValue(3);
            context._isCalculatingSingleCellFormula = allowOneCellToMulti;
        }

        /// <summary>
        /// Returns true when an operand can be walked element by element. Errors are propagated,
        /// multi-cell references are kept as references, and a single-cell reference is read and
        /// accepted only if it yields a logical, number or text. Anything else gives #VALUE!.
        /// </summary>
        private static bool PrepareOperand(EvaluationContext context, Value operand)
        {
            switch (operand._valueType)
            {
                case ValueType.Error:
                    context.Error = operand._error;
                    return false;

                case ValueType.Logical:
                case ValueType.Number:
                case ValueType.Text:
                case ValueType.ValuesArray:
                case ValueType.Reference3D:
                    return true;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                    // Only a reference of exactly one cell (1×1) is dereferenced here. Larger
                    // ranges pass through unchanged for element-wise access.
                    if (operand.GetRowCount(context, false) * operand.GetColumnCount(context) != 1)
                    {
                        return true;
                    }
                    operand.ReadValueFromNonPrimitive(context, false);
                    switch (operand._valueType)
                    {
                        case ValueType.Error:
                            context.Error = operand._error;
                            return false;

                        case ValueType.Logical:
                        case ValueType.Number:
                        case ValueType.Text:
                            return true;
                    }
                    context.Error = CalcError.Value;
                    return false;

                default:
                    context.Error = CalcError.Value;
                    return false;
            }
        }

        /// <summary>
        /// Requires equal element counts but allows different shapes. Pairs containing a
        /// non-numeric item are skipped on both sides, and the result is the sum of products of
        /// deviations divided by n or n−1. For example, a 2×2 X against a 1×3 Y gives #N/A.
        /// </summary>
        private void CalculateCovariance(EvaluationContext context, Value result, Value array2, int valueIndex)
        {
            int xRowCount = 1;
            int xColumnCount = 1;
            int yRowCount = 1;
            int yColumnCount = 1;
            // Both dimensions start at 1×1 and are updated from each argument's evaluated value.
            this.FirstArgument.UpdateArrayDimensions(context, ref xRowCount, ref xColumnCount, result);
            this.SecondArgument.UpdateArrayDimensions(context, ref yRowCount, ref yColumnCount, array2);
            if (xRowCount * xColumnCount != yRowCount * yColumnCount)
            {
                context.Error = CalcError.NotAvailable;
                return;
            }
            int indexItemX = valueIndex + 1;
            Value itemX = context.GetValue(indexItemX);
            int indexItemY = valueIndex + 2;
            Value itemY = context.GetValue(indexItemY);
            int countValues = 0;
            double sumX = 0.0;
            double sumY = 0.0;
            // Equal row counts plus equal totals imply equal column counts, so X and Y are read at
            // the same (row, col).
            if (xRowCount == yRowCount)
            {
                // 列同士の比較
                for (int col = 0; col < xColumnCount; col++)
                {
                    for (int row = 0; row < xRowCount; row++)
                    {
                        result.AssignValue(context, row, col, itemX);
                        if (itemX._valueType == ValueType.Error)
                        {
                            context.Error = itemX._error;
                            return;
                        }

                        array2.AssignValue(context, row, col, itemY);
                        if (itemY._valueType == ValueType.Error)
                        {
                            context.Error = itemY._error;
                            return;
                        }

                        // A pair counts only when both items are numeric. For example, a number
                        // paired with text is ignored entirely, and neither value enters the sums.
                        if (CalcHelper.IsNumeric(itemX) && CalcHelper.IsNumeric(itemY))
                        {
                            countValues++;
                            sumX += itemX.GetNumber(context, true);
                            sumY += itemY.GetNumber(context, true);
                        }
                    }
                }
            }
            else
            {
                // The shapes differ here, so Y is walked in row-major linear order. For example,
                // with X 2×3 and Y 3×2, X[1,2] gives y = 1*3+2 = 5, and DivRem(5, 2) gives row 2,
                // column 1.
                for (int col = 0; col < xColumnCount; col++)
                {
                    for (int row = 0; row < xRowCount; row++)
                    {
                        result.AssignValue(context, row, col, itemX);
                        if (itemX._valueType == ValueType.Error)
                        {
                            context.Error = itemX._error;
                            return;
                        }
                        int y = row * xColumnCount + col;
                        array2.AssignValue(context, MathOptimizer.DivRem(y, yColumnCount, out int rem), rem, itemY);
                        if (itemY._valueType == ValueType.Error)
                        {
                            context.Error = itemY._error;
                            return;
                        }

                        if (CalcHelper.IsNumeric(itemX) && CalcHelper.IsNumeric(itemY))
                        {
                            countValues++;
                            sumX += itemX.GetNumber(context, true);
                            sumY += itemY.GetNumber(context, true);
                        }
                    }
                }
            }
            // No numeric pairs at all means the means are undefined, so the result is #DIV/0!.
            if (countValues == 0)
            {
                context.Error = CalcError.DivideByZero;
                return;
            }
            double averageX = sumX / countValues;
            double averageY = sumY / countValues;
            double ret = 0.0;
            // 列同士の比較
            if (xRowCount == yRowCount)
            {
                // The second pass re-reads the same pairs to sum products of deviations. The error
                // checks are not repeated because the first pass returned on any error item.
                for (int col = 0; col < xColumnCount; col++)
                {
                    for (int row = 0; row < xRowCount; row++)
                    {
                        result.AssignValue(context, row, col, itemX);
                        array2.AssignValue(context, row, col, itemY);

                        if (CalcHelper.IsNumeric(itemX) && CalcHelper.IsNumeric(itemY))
                        {
                            double x = itemX.GetNumber(context, true) - averageX;
                            double y = itemY.GetNumber(context, true) - averageY;

                            ret += x * y;
                        }
                    }
                }
            }
            else
            {
                for (int col = 0; col < xColumnCount; col++)
                {
                    for (int row = 0; row < xRowCount; row++)
                    {
                        result.AssignValue(context, row, col, itemX);
                        int y = row * xColumnCount + col;
                        array2.AssignValue(context, MathOptimizer.DivRem(y, yColumnCount, out int rem), rem, itemY);

                        if (CalcHelper.IsNumeric(itemX) && CalcHelper.IsNumeric(itemY))
                        {
                            double x = itemX.GetNumber(context, true) - averageX;
                            double yItem = itemY.GetNumber(context, true) - averageY;

                            ret += x * yItem;
                        }
                    }
                }
            }
            // Sample covariance divides by n−1, and every other function id divides by n. For
            // example, with X {1,2,3} and Y {2,4,6}, the means are 2 and 4 and the product sum is
            // 4. The sample result is then 4/2 = 2 and the population result is 4/3.
            if (this._function._functionId == BuiltinFunction.COVARIANCE_S)
            {
                countValues--;
            }
            // A sample covariance over a single numeric pair leaves n−1 = 0, which gives #DIV/0!.
            if (countValues <= 0)
            {
                context.Error = CalcError.DivideByZero;
                return;
            }
            result.SetValue(context, ret / countValues);
        }
    }
}
