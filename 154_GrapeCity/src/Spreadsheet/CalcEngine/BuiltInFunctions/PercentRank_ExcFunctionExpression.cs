/*
 * Evaluates an exclusive percent rank of x within the first argument. The data set is flattened
 * into a fresh segment of the context's shared double buffer, x and an optional digits argument
 * are read, and context.PercentRank computes the result with its exclusive flag set. Text,
 * logicals and empties in the data are not made errors while the numbers are collected.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class PercentRank_ExcFunctionExpression : MultiArgumentsFunctionExpression
    {
        public PercentRank_ExcFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Only x and digits may be reduced to a single cell; the data set at index 0 is used
        /// whole.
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
        /// Per-cell reevaluation is requested when x, or digits if present, refers to cells.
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
                // The segment marks where this call's numbers begin. AddNumbers appends the data
                // set to it, and Restore below returns the shared buffer to its prior state.
                var index = context._doubleArray.StartNewSegment();
                GettingNumberOptions options = GettingNumberOptions.Default;
                options.DirectTextAndLogicalAsError = false;
                options.DirectEmptyAsError = false;
                context.AddNumbers(argument0, ref options);
                if (context.Error == CalcError.NoError)
                {
                    int digits;
                    // An empty expression in the third position also falls back to 3 digits. A
                    // count of 0 or below gives an operation error instead of a result.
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
                        result.SetValue(context, context.PercentRank(x, digits, true));
                    }
                }

                context._doubleArray.Restore(ref index);
            }
        }
    }
}
