/*
 * Evaluates an inclusive percent rank of x within the first argument. The data set's numbers are
 * gathered into a temporary segment of the context's shared double buffer, with text, logicals and
 * empties not made errors. context.PercentRank then ranks x with its exclusive flag cleared, and
 * the result is adjusted to the requested digits.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class PercentRank_IncFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PercentRank_IncFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// The data set at index 0 stays whole; only x and digits may be reduced to one cell.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex != 0;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return expressionIndex != 0;
        }

        /// <summary>
        /// A reference in x or in the optional digits argument makes the function reevaluate per
        /// cell.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return this._arguments[1].ContainsReference()
                || this._arguments.Length == 3 && this._arguments[2].ContainsReference();
        }

        protected override void EvaluateAsMultiCellsCore(
            EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            Value argument0 = context.GetValue(startIndex);
            if (argument0._valueType == ValueType.Error)
            {
                context.Error = argument0._error;
                return;
            }

            double x = context.GetValue(startIndex + 1).GetNumber(context, true);
            if (context.Error == CalcError.NoError)
            {
                // Numbers added by AddNumbers land after this segment start, and Restore at the
                // end discards them so the shared buffer is unchanged afterwards.
                var index = context._doubleArray.StartNewSegment();
                GettingNumberOptions options = GettingNumberOptions.Default;
                options.DirectEmptyAsError = false;
                options.DirectTextAndLogicalAsError = false;
                context.AddNumbers(argument0, ref options);
                if (context.Error == CalcError.NoError)
                {
                    int digits;
                    // Digits default to 3 when the third argument is missing or is an empty
                    // expression. Values below 1 set an operation error, and no result is written.
                    if (this._arguments.Length == 3 && this._arguments[2]._exprType != ExpressionTypes.Empty)
                    {
                        digits = context.CastToInt(context.Values[startIndex + 2].GetNumber(context, true));
                    }
                    else
                    {
                        digits = 3;
                    }

                    if (digits < 1)
                    {
                        context.Error = CalcError.Operation;
                    }
                    else
                    {
                        result.SetValue(context, context.PercentRank(x, digits, false));
                    }
                }

                context._doubleArray.Restore(ref index);
            }
        }
    }
}
