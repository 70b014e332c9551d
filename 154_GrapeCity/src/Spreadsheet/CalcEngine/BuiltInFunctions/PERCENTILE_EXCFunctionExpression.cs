/*
 * Computes a percentile of the numbers in the first argument at the fraction given by the second,
 * by way of GetPercentileQuartile with its second flag false and its third flag true. The work is
 * in the static Calculate method. It first passes on an error held in the data argument, then
 * reads the fraction. It then collects the data's numbers into a fresh segment of the context's
 * shared double array, asks for the result, and restores the array.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class PERCENTILE_EXCFunctionExpression : TwoArgumentsFunctionExpression
    {
        public PERCENTILE_EXCFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Argument 0, the data, is always taken whole. Only argument 1 may be reduced to a single
        /// cell, wrapped or implicitly intersected.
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
        /// The function is re-evaluated per cell when the second argument holds a reference.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return this.SecondArgument.ContainsReference();
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            // With these options, text, logical and empty values passed directly are not turned
            // into errors while numbers are collected.
            GettingNumberOptions gettingOptions = GettingNumberOptions.Default;
            gettingOptions.DirectTextAndLogicalAsError = false;
            gettingOptions.DirectEmptyAsError = false;
            result.SetValue(context, Calculate(context, operand1, operand2, ref gettingOptions));
        }

        internal static double Calculate(EvaluationContext context, Value operand1, Value operand2, ref GettingNumberOptions options)
        {
            if (operand1._valueType == ValueType.Error)
            {
                context.Error = operand1._error;
                return 0;
            }

            // The fraction is read before any numbers are collected, so a failing fraction leaves
            // the shared double array untouched.
            double quartile = operand2.GetNumber(context, true);
            if (context.Error == CalcError.None)
            {
                // Numbers go into a fresh segment, and Restore returns the shared array to its
                // saved state, so this call's values do not stay behind in it.
                DoubleArray.State state = context._doubleArray.StartNewSegment();
                context.AddNumbers(operand1, ref options);
                double ret = context.GetPercentileQuartile(quartile, false, true);
                context._doubleArray.Restore(ref state);
                return ret;
            }
            return 0;
        }
    }
}
