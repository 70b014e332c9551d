/*
 * LargeFunctionExpression returns the k-th largest number from its first argument, with k taken
 * from the second argument. Argument handling keeps the first argument whole as a range or array.
 * The second argument may be reduced to a single cell and goes through implicit intersection.
 * Calculate collects the numbers into a new segment of the context's shared double array, sorts
 * that segment, reads one position counted from its end, and then restores the array's previous
 * state.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class LargeFunctionExpression : TwoArgumentsFunctionExpression
    {
        public LargeFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return IsSingleCellAllowableCore(context, this, expressionIndex, firstArgResultIndex);
        }

        /// <summary>
        /// Only the second argument, at index 1, may be taken as a single cell; the first argument
        /// always stays multi-cell.
        /// </summary>
        internal static bool IsSingleCellAllowableCore(EvaluationContext context, TwoArgumentsFunctionExpression rowColExpr, int expressionIndex, int firstArgResultIndex)
        {
            if (expressionIndex == 1)
                return true;

            return false;
        }

        /// <summary>
        /// Only a non-constant second argument is wrapped by a single-value function; the first
        /// argument is never wrapped.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex != 0 && SecondArgument._exprType != ExpressionTypes.Constant;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        /// <summary>
        /// Single-cell re-evaluation is needed only when the second argument contains a reference.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            var exp = SecondArgument;
            if (exp.ContainsReference())
                return true;

            return false;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // Empty cells, text and logical values in the data are not turned into errors, so
            // AddNumbers is left to skip or take them.
            var options = GettingNumberOptions.Default;
            options.DirectEmptyAsError = false;
            options.DirectTextAndLogicalAsError = false;
            result.SetValue(context, Calculate(context, operand1, operand2, ref options));
        }

        internal static double Calculate(EvaluationContext context, int position)
        {
            double result;
            // Position must lie between 1 and the segment length; 0, a negative position, or more
            // than the collected count gives #NUM! and a result of 0.
            if (position <= 0 || context._doubleArray.SegmentLength < position)
            {
                context.Error = CalcError.NumberInvalid;
                result = 0d;
            }
            else
            {
                context._doubleArray.Sort();
                // Counts from the end of the sorted segment: with three values, position 1 reads
                // index StartIndex + 2 and position 2 reads StartIndex + 1.
                result = context._doubleArray.Values[context._doubleArray.StartIndex + context._doubleArray.SegmentLength - position];
            }
            return result;
        }

        internal static double Calculate(EvaluationContext context, Value operand1, Value operand2, ref GettingNumberOptions options)
        {
            if (operand1._valueType == ValueType.Error)
            {
                context.Error = operand1._error;
                return 0d;
            }

            // An error while converting k, including one set by CastToInt, returns 0 before
            // anything is added to the shared array.
            int position = context.CastToInt(operand2.GetNumber(context));
            if (context.Error == CalcError.None)
            {
                // A fresh segment keeps these numbers apart from any segment that an enclosing
                // calculation has open on the same shared array.
                var state = context._doubleArray.StartNewSegment();
                context.AddNumbers(operand1, ref options);
                var number = Calculate(context, position);
                // The restore runs even when Calculate set an error, so the shared array is always
                // left as it was found.
                context._doubleArray.Restore(ref state);
                return number;
            }
            return 0d;
        }
    }
}
