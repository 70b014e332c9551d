/*
 * Evaluates MEDIAN. All arguments are evaluated into temporary value-stack slots, and their
 * numbers are collected into a new segment of the context's shared double array. After sorting,
 * the middle value, or the mean of the two middle values, is returned. An evaluation error skips
 * the calculation, and collecting no numbers sets CalcError.NoValue. The slots and the segment are
 * released before returning, and the single-cell flag requested inside array formulas is restored
 * at the end.
 */
using System;

using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using SpreadValue = GrapeCity.CalcEngine.Value;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    sealed class MedianFunctionExpression : MultiArgumentsFunctionExpression
    {
        public MedianFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int k = 0, count = ExpressionCount; k < count; ++k)
            {
                if (GetExpression(k).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, SpreadValue result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }
        internal override void EvaluateRebuild(EvaluationContext context, SpreadValue result)
        {
            EvaluateCoreInternal(context, result, true);
        }
        void EvaluateCoreInternal(EvaluationContext context, SpreadValue result, bool rebuild)
        {
            bool isArrayFormula = context.IsCalculatingArrayFormula;
            bool requestedSingleCell = isArrayFormula && context.RequestSingleCellEvaluating();
            GettingNumberOptions options = GettingNumberOptions.Default;
            // Both options are switched off, so empty, text and logical arguments given directly
            // are not turned into errors by these settings while numbers are collected.
            options.DirectEmptyAsError = false;
            options.DirectTextAndLogicalAsError = false;

            int argsLength = this.ExpressionCount;
            int allocIndex = context.AllocValue(argsLength);
            SpreadValue[] values = context.Values;
            Expression[] args = this._arguments;
            bool interrupted = false;

            // In rebuild mode, an error or an unhandled circular reference stops normal
            // evaluation. The remaining arguments are still rebuilt into the current slot, whose
            // content is no longer read, and interrupted then keeps the median from being
            // computed.
            if (rebuild)
            {
                for (int i = 0; i < argsLength; i++)
                {
                    var cur = values[allocIndex + i];
                    args[i].EvaluateRebuild(context, cur);
                    if ((context._calcError != CalcError.None) || (!context._continueIfCircular && context._circularDetected))
                    {
                        while (++i < argsLength)
                        {
                            args[i].EvaluateRebuild(context, cur);
                        }
                        interrupted = true;
                        break;
                    }
                }
            }
            else
            {
                // In normal mode evaluation simply stops at the first error, and the error check
                // below skips the calculation.
                for (int i = 0; i < argsLength; i++)
                {
                    args[i].EvaluateCore(context, values[allocIndex + i], /*allowSpilling*/ true);
                    if (context._calcError != CalcError.None)
                        break;
                }
            }

            if (!interrupted && context._calcError == CalcError.None)
            {
                result.SetValue(context, Calculate(this, context, allocIndex, argsLength, ref options));
            }

            // The slots reserved by AllocValue are released on every path, whether or not a median
            // was computed.
            context.DeallocValue(argsLength);

            if (context.IsCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = requestedSingleCell;
            }
        }

        /// <summary>
        /// Collects numbers from the evaluated values at startValueIndex..startValueIndex + length
        /// - 1 and returns their median. On failure it returns 0 with context.Error set.
        /// </summary>
        internal static double Calculate(MedianFunctionExpression funcExpr, EvaluationContext context, int startValueIndex, int length, ref GettingNumberOptions options)
        {
            double ret = 0;

            int end = startValueIndex + length;

            var values = context.Values;

            // Numbers are appended after initialCount inside a new segment. Restore(ref state)
            // discards them again, and every return path calls it.
            var state = context._doubleArray.StartNewSegment();
            int initialCount = context._doubleArray.UsedCount;

            for (int i = startValueIndex; i < end; ++i)
            {
                var value = values[i];
                // When the options demand references, a value ordered before Reference aborts with
                // its own error, if it is NumberOrError, or with CalcError.Value.
                if (options.AllowOnlyReference && (value._valueType < ValueType.Reference))
                {
                    if (value._valueType == ValueType.NumberOrError)
                    {
                        context.Error = value._error;
                    }
                    else
                    {
                        context.Error = CalcError.Value;
                    }
                    context._doubleArray.Restore(ref state);
                    return ret;
                }
                else
                {
                    context.AddNumbers(value, ref options);
                }
            }

            int count;
            // An error raised while collecting, or zero numbers collected, both end in
            // CalcError.NoValue.
            if ((context.Error != CalcError.None) || ((count = (context._doubleArray.UsedCount - initialCount)) == 0))
            {
                context._doubleArray.Restore(ref state);
                context.Error = CalcError.NoValue;
            }
            else
            {
                context._doubleArray.Sort();
                // Even count: sorted values 1, 3, 5, 8 give count 4, halved to 2, so positions
                // initialCount + 1 and initialCount + 2 average to (3 + 5) / 2 = 4. Halving each
                // term before adding keeps the sum of two very large values from overflowing.
                if ((count & 1) == 0)
                {
                    count >>= 1;
                    ret = (context._doubleArray.Values[initialCount + count - 1] / 2) + (context._doubleArray.Values[initialCount + count] / 2);
                }
                else
                {
                    // Odd count: with 5 sorted values, count >> 1 is 2, which selects the third
                    // value.
                    ret = context._doubleArray.Values[initialCount + (count >> 1)];
                }
            }

            context._doubleArray.Restore(ref state);
            return ret;
        }

        /// <summary>
        /// The result's formatting comes from the shared base implementation.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return GetAutoFormattingCore(worksheet, row, column, out isFromCell);
        }
    }
}
