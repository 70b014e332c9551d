/*
 * Computes a Student's t-test probability for two data sets with tails and type arguments, in the
 * manner of the spreadsheet TTEST(array1, array2, tails, type) function. EvaluateCore and
 * EvaluateRebuild force single-cell evaluation around the base evaluation, which passes the
 * evaluated arguments to EvaluateAsMultiCellsCore. That method screens both arrays and the tails
 * and type numbers. It then dispatches to a paired test or to a two-sample test with equal or
 * unequal variances. The two-sample path makes two passes over each array through
 * ProcessArgumentValue, whose numbers reach ProcessValue; pass marker and running totals live in
 * context._sharedData, whose entry value is assigned back before returning.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class TTestFunctionExpression : MultiArgumentsFunctionExpression
    {
        public TTestFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Returns true only for the tails and type arguments (indexes above 1), and only while an
        /// array formula is being calculated; the two data arguments at indexes 0 and 1 always get
        /// false.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return expressionIndex > 1 && context.IsCalculatingArrayFormula;
        }

        /// <summary>
        /// Neither wrapping by a single-value function nor implicit intersection is applied to any
        /// argument.
        /// </summary>
        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex) => false;

        /// <summary>
        /// Asks for single-cell re-evaluation as soon as any argument contains a cell reference;
        /// formulas made only of constants return false.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            for (int i = 0, count = this.ExpressionCount; i < count; i++)
            {
                if (_arguments[i].ContainsReference())
                {
                    return true;
                }
            }
            return false;
        }
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // RequestSingleCellEvaluating returns the previous flag, which is written back after
            // the base evaluation so the enclosing formula continues in its own mode.
            bool oldSingle = context.RequestSingleCellEvaluating();
            base.EvaluateCore(context, result, allowSpilling);
            context._isCalculatingSingleCellFormula = oldSingle;
        }
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            // Same save and restore of the single-cell flag as EvaluateCore, around the rebuild
            // path.
            bool oldSingle = context.RequestSingleCellEvaluating();
            base.EvaluateRebuild(context, result);
            context._isCalculatingSingleCellFormula = oldSingle;
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            // Slots startIndex and startIndex + 1 hold the evaluated arrays; slots + 2 and + 3
            // hold tails and type.
            var value = context.GetValue(startIndex);
            var value2 = context.GetValue(startIndex + 1);
            // An error in array1 propagates as is; blank, boolean, text, argument-list and
            // reference values give NotApplicable. Any other type, such as a number or an array,
            // passes on.
            switch (value._valueType)
            {

                case ValueType.Error:
                    {
                        context.Error = value._error;
                        return;
                    }
                case ValueType.Blank:
                case ValueType.Boolean:
                case ValueType.String:
                case ValueType.Arguments:
                case ValueType.Reference:
                    {
                        context.Error = CalcError.NotApplicable;
                        return;
                    }
            }
            // Same screening for array2, done only after array1 passed, so an error in array1
            // takes precedence.
            switch (value2._valueType)
            {

                case ValueType.Error:
                    {
                        context.Error = value2._error;
                        return;
                    }
                case ValueType.Blank:
                case ValueType.Boolean:
                case ValueType.String:
                case ValueType.Arguments:
                case ValueType.Reference:
                    {
                        context.Error = CalcError.NotApplicable;
                        return;
                    }
            }
            // Both numbers go through CastToInt before the range check below.
            int tails = context.CastToInt(context.GetValue(startIndex + 2).GetNumber(context, true));
            int type = context.CastToInt(context.GetValue(startIndex + 3).GetNumber(context, true));
            // Accepted tails are 1 and 2; type 1 runs the paired test, 2 the equal-variance test
            // and 3 the unequal-variance test. Anything else, for example tails 3 or type 0, gives
            // NumberOutOfRange.
            if (tails >= 1 && tails <= 2 && type >= 1 && type <= 3)
            {
                if (type == 1)
                {
                    TTestPaired(context, value, value2, tails, ref result);
                    return;
                }
                TTest2Sample(context, value, value2, tails, type, ref result);
                return;
            }
            context.Error = CalcError.NumberOutOfRange;
        }

        /// <summary>
        /// Called for each number during ProcessArgumentValue. ContextData 0 marks the first pass,
        /// which counts values and sums them; any other ContextData marks the second pass, where
        /// Sum already holds the mean and Stdev gathers squared deviations from it. Example: values
        /// 1, 2, 3 give Count 3 and Sum 6; with mean 2 the second pass leaves Stdev = 1 + 0 + 1 =
        /// 2.
        /// </summary>
        protected internal override void ProcessValue(EvaluationContext context, double value)
        {
            if (context._sharedData.ContextData == 0)
            {
                context._sharedData.Count++;
                context._sharedData.Sum += value;
            }
            else
            {
                double temp = value - context._sharedData.Sum;
                context._sharedData.Stdev += temp * temp;
            }
        }


        //XLFORMULA:worksheetfunction.htm:TTEST(array1;array2;tails;type)
        private void TTest2Sample(EvaluationContext context, Value array1, Value array2, int tails, int type, ref CellValue result)
        {
            // data holds the value _sharedData had on entry, and every exit path below assigns it
            // back.
            SharedData data = context._sharedData;
            context._sharedData.Stdev = 0.0;
            context._sharedData.Sum = 0.0;
            context._sharedData.Count = 0;
            context._sharedData.ContextData = 0;
            // First pass over array1 fills Count and Sum.
            this.ProcessArgumentValue(context, GettingNumberOptions.Default, array1);
            int n1 = context._sharedData.Count;
            // Each sample needs at least two numbers because its variance divides by n - 1; fewer
            // falls through to ValueNotAvailable.
            if (n1 >= 2)
            {
                // Sum is turned into the mean before the second pass, because ProcessValue
                // subtracts Sum from each value.
                context._sharedData.Sum /= n1;
                double m1 = context._sharedData.Sum;
                context._sharedData.ContextData = 1;
                this.ProcessArgumentValue(context, GettingNumberOptions.Default, array1);
                double s1 = context._sharedData.Stdev;
                // Reset and repeat the same two-pass sequence for array2.
                context._sharedData.Stdev = 0.0;
                context._sharedData.Sum = 0.0;
                context._sharedData.Count = 0;
                context._sharedData.ContextData = 0;
                this.ProcessArgumentValue(context, GettingNumberOptions.Default, array2);
                int n2 = context._sharedData.Count;
                if (n2 >= 2)
                {
                    context._sharedData.Sum /= n2;
                    double m2 = context._sharedData.Sum;
                    context._sharedData.ContextData = 1;
                    this.ProcessArgumentValue(context, GettingNumberOptions.Default, array2);
                    double s2 = context._sharedData.Stdev;
                    // When both sums of squares are zero (both samples constant) no t is computed
                    // and the result is ValueNotAvailable.
                    if (s1 > 0.0 || s2 > 0.0)
                    {
                        double t;
                        double degFreedom;
                        // Equal-variance test: the pooled variance (s1 + s2) / df folds into t =
                        // |m1 - m2| * sqrt(n1 * n2 * df / ((s1 + s2) * (n1 + n2))). Example:
                        // {1,2,3} and {4,5,6} give m1 2, m2 5, s1 = s2 = 2, df 4 and t = 3 / 2 *
                        // sqrt(36 / 6) ≈ 3.674. n1 is cast to double so the product of counts is
                        // formed in double.
                        if (type == 2)
                        {
                            degFreedom = n1 + n2 - 2;
                            // calculate the t
                            t = Math.Abs(m1 - m2) / Math.Sqrt(s1 + s2) * Math.Sqrt((double)n1 * n2 * degFreedom / (n1 + n2));
                        }
                        else
                        {
                            // calculate the variance of each group
                            double variance1 = (s1 / (n1 - 1.0)) / n1;
                            // Each variance here is the sample variance divided by its count, the
                            // squared standard error of that mean.
                            double variance2 = (s2 / (n2 - 1.0)) / n2;
                            // Guards the divisions in t and k; this exit also assigns data back
                            // before returning.
                            if (variance1 + variance2 == 0.0)
                            {
                                context.Error = CalcError.ValueNotAvailable;
                                context._sharedData = data;
                                return;
                            }

                            // calculate the t
                            t = Math.Abs(m1 - m2) / Math.Sqrt(variance1 + variance2);
                            // k is the share of variance1 in the total; the degrees of freedom
                            // below are 1 / (k² / (n1 - 1) + (1 - k)² / (n2 - 1)), generally not a
                            // whole number.
                            double k = variance1 / (variance1 + variance2);
                            double k2 = 1.0 - k;

                            // calculate degrees of freedom
                            degFreedom =
                               1.0 / (
                               k * k / (n1 - 1.0) +
                               k2 * k2 / (n2 - 1.0));
                        }
                        // tails selects the one- or two-tailed probability of t under degFreedom.
                        result.SetValue(context, Distribution.TailedStudentTDistribution(t, degFreedom, tails));
                        context._sharedData = data;
                        return;
                    }
                }
            }

            context.Error = CalcError.ValueNotAvailable;
            context._sharedData = data;
        }

        /// <summary>
        /// Pairs the k-th item of array1 with the k-th item of array2, keeps pairs where both are
        /// numbers and computes t from their differences.
        /// </summary>
        private void TTestPaired(EvaluationContext context, Value array1, Value array2, int tails, ref CellValue result)
        {
            int columnCount1 = 1;
            int rowCount1 = 1;
            array1.UpdateArrayDimensions(context, ref columnCount1, ref rowCount1);
            int columnCount2 = 1;
            int rowCount2 = 1;
            array2.UpdateArrayDimensions(context, ref columnCount2, ref rowCount2);
            // Only a multi-cell array1 is tested. Shapes may differ but cell counts must match: 1
            // × 3 against 3 × 1 passes, 2 × 3 against 2 × 2 gives NotEnoughInformation.
            if ((columnCount1 > 1) || (rowCount1 > 1))
            {
                if ((columnCount1 * rowCount1) != (columnCount2 * rowCount2))
                {
                    context.Error = CalcError.NotEnoughInformation;
                    return;
                }
                else
                {
                    // Two scratch values receive one item of each array per iteration;
                    // DeallocValue(2) releases them on every exit from this branch.
                    int valueIndex = context.AllocValue(2);
                    Value singleValue1 = context.GetValue(valueIndex);
                    Value singleValue2 = context.GetValue(valueIndex + 1);
                    // Same shape means the same column and row index addresses the partner item
                    // directly.
                    bool isOneToOne = columnCount1 == columnCount2 && rowCount1 == rowCount2;
                    int n = 0;
                    double mean1 = 0.0;
                    double mean2 = 0.0;
                    double s = 0.0;
                    for (int row = 0; row < rowCount1; row++)
                    {
                        for (int column = 0; column < columnCount1; column++)
                        {
                            array1.AssignArrayItem(context, column, row, singleValue1);
                            if (isOneToOne)
                            {
                                array2.AssignArrayItem(context, column, row, singleValue2);
                            }
                            else
                            {
                                // There is no possibility that the bigger array has the smaller row count while has the bigger column count.
                                // So the calculation will not overflow int.MaxValue.
                                int lin = column * rowCount1 + row;
                                // For different shapes the item's column-major position in array1,
                                // lin = column * rowCount1 + row, is split by rowCount2 into
                                // column2 and row2. Example: array1 1 × 3 and array2 3 × 1 at
                                // column 2 give lin 2, column2 0 and row2 2.
                                int column2 = MathOptimizer.DivRem(lin, rowCount2, out var row2);
                                array2.AssignArrayItem(context, column2, row2, singleValue2);
                            }

                            // mean1 and mean2 collect plain sums, s the sum of squared
                            // differences, n the pair count. A number paired with a blank is
                            // skipped, and a blank array1 item skips the pair whatever array2
                            // holds.
                            if (singleValue1._valueType == ValueType.Number)
                            {
                                if (singleValue2._valueType == ValueType.Number)
                                {
                                    double temp1 = ((PrimitiveValue)singleValue1)._number;
                                    double temp2 = ((PrimitiveValue)singleValue2)._number;
                                    mean1 += temp1;
                                    mean2 += temp2;
                                    temp1 -= temp2;
                                    s += temp1 * temp1;
                                    n++;
                                }
                                else if (singleValue2._valueType != ValueType.Blank)
                                {
                                    // Any other array2 item next to a number stops the test with
                                    // its own error, or ValueNotAvailable if it is not an error.
                                    if (singleValue2._valueType == ValueType.Error)
                                    {
                                        context.Error = singleValue2._error;
                                    }
                                    else
                                    {
                                        context.Error = CalcError.ValueNotAvailable;
                                    }
                                    context.DeallocValue(2);
                                    return;
                                }
                            }
                            else if (singleValue1._valueType != ValueType.Blank)
                            {
                                // Any non-number, non-blank array1 item stops the test the same
                                // way.
                                if (singleValue1._valueType == ValueType.Error)
                                {
                                    context.Error = singleValue1._error;
                                }
                                else
                                {
                                    context.Error = CalcError.ValueNotAvailable;
                                }
                                context.DeallocValue(2);
                                return;
                            }
                        }
                    }
                    context.DeallocValue(2);
                    // With D = mean1 - mean2 (the sum of differences), t = sqrt(n - 1) * |D| /
                    // sqrt(n * s - D²) on n - 1 degrees of freedom. Example: pairs (1,2), (2,4),
                    // (3,5) give n 3, D -5, s 9, denominator sqrt(27 - 25) and t = sqrt(2) * 5 /
                    // sqrt(2) = 5 with 2 degrees of freedom. A single pair makes the denominator
                    // zero.
                    if (n != 0)
                    {
                        double denominator = Math.Sqrt((n * s) - (mean1 - mean2) * (mean1 - mean2));
                        if (denominator != 0)
                        {
                            result.SetValue(context, Distribution.TailedStudentTDistribution(Math.Sqrt(n - 1) * Math.Abs(mean1 - mean2) / denominator, n - 1, tails));
                            return;
                        }
                    }
                }
            }
            else if ((array1._valueType == ValueType.AreaArray) || (array1._valueType == ValueType.SpilledArray))
            {
                context.Error = CalcError.NotApplicable;
                return;
            }
            // Reached when no numeric pair was found or the denominator was zero.
            context.Error = CalcError.ValueNotAvailable;
        }
    }
}
