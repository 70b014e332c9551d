/*
 * Implements the SLOPE and SMALL statistical functions. SlopeFunctionExpression evaluates both
 * arguments as whole ranges or arrays and rejects scalar or mismatched inputs with specific
 * errors. It then streams the paired numbers through two SpreadsheetBufferLoader instances in
 * chunks of up to 8192 and computes the least-squares slope from running sums.
 * SmallFunctionExpression collects the numbers of its first argument into a new segment of the
 * context's shared double buffer, sorts it and reads the entry at the requested 1-based position.
 * Its static Calculate overloads release that segment before returning.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    #region Slope

    /// <summary>
    /// Represents the SLOPE function.
    /// </summary>
    /// <include file="..\Doc\StatisticalFunctions.xml" path='docs/member[@name="SlopeFunctionExpression"]/*' />
    internal sealed class SlopeFunctionExpression : TwoArgumentsFunctionExpression
    {
        public SlopeFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {

        }

        /// <summary>
        /// Neither argument is reduced by implicit intersection or wrapped for single-cell
        /// evaluation, so ranges reach the calculation whole.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// Computes (nΣxy − ΣxΣy)/(nΣx² − (Σx)²), with x taken from the second argument and y from
        /// the first. Worked: first {2, 4, 6} and second {1, 2, 3} give n=3, Σx=6, Σx²=14, Σxy=28
        /// and Σy=12, so (84 − 72)/(42 − 36) = 2.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            var isSingleCellOldValue = context.RequestSingleCellEvaluating();
            // The first operand uses a pooled Value that is freed by DeallocValue at outFunction;
            // the second reuses result. Every exit must therefore pass through that label.
            var firstOperand = context.AllocValue();
            var secondOperand = result;
            if (rebuild)
            {
                this.FirstArgument.EvaluateRebuild(context, firstOperand);
                this.SecondArgument.EvaluateRebuild(context, secondOperand);
            }
            else
            {
                this.FirstArgument.EvaluateCore(context, firstOperand, true);
                this.SecondArgument.EvaluateCore(context, secondOperand, true);
            }
            var array1 = 0;
            var array2 = 0;
            // A scalar number sets the flag. Empty, Boolean, Text and multi-area values give
            // CalcError.Value, 3D references give CalcError.Ref, and errors propagate. The first
            // argument is checked first, so its error takes precedence.
            switch (firstOperand._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.MultiReference:
                    context.Error = CalcError.Value;
                    goto outFunction;
                case ValueType.Reference3D:
                    context.Error = CalcError.Ref;
                    goto outFunction;
                case ValueType.Number:
                    array1 = 1;
                    break;
                case ValueType.Error:
                    context.Error = firstOperand._error;
                    goto outFunction;
                default:
                    array1 = 0;
                    break;
            }
            switch (secondOperand._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.MultiReference:
                    context.Error = CalcError.Value;
                    goto outFunction;
                case ValueType.Reference3D:
                    context.Error = CalcError.Ref;
                    goto outFunction;
                case ValueType.Number:
                    array2 = 1;
                    break;
                case ValueType.Error:
                    context.Error = secondOperand._error;
                    goto outFunction;
                default:
                    array2 = 0;
                    break;
            }

            // With a scalar on either side, at most one pair can exist. The result is
            // CalcError.Div0 when the other side is also a single cell, and CalcError.NA when it
            // has a different size.
            if (array2 == 1)
            {
                if (array1 == 1)
                {
                    context.Error = CalcError.Div0;
                }
                else if (firstOperand.GetRowCount(context, false) != 1 || firstOperand.GetColumnCount(context) != 1)
                {
                    context.Error = CalcError.NA;
                }
                else
                {
                    context.Error = CalcError.Div0;
                }
            }
            else if (array1 == 1)
            {
                if (secondOperand.GetRowCount(context, false) != 1 || secondOperand.GetColumnCount(context) != 1)
                {
                    context.Error = CalcError.NA;
                }
                else
                {
                    context.Error = CalcError.Div0;
                }
            }
            else
            {
                var firstLoader = new SpreadsheetBufferLoader(firstOperand, context, false);
                var secondLoader = new SpreadsheetBufferLoader(secondOperand, context, false);

                var firstRemainingCount = firstLoader._remainCount;
                var secondRemainingCount = secondLoader._remainCount;
                // Both sides must contain the same non-zero number of cells, otherwise
                // CalcError.NA. The loaders are disposed on this path as well.
                if (firstRemainingCount != secondRemainingCount || firstRemainingCount == 0 || secondRemainingCount == 0)
                {
                    context.Error = CalcError.NA;
                    firstLoader.Dispose();
                    secondLoader.Dispose();
                }
                else
                {
                    double val2, val1;
                    double num3 = 0, num4 = 0;
                    double num5 = 0, num6 = 0;
                    int nCount = 0;
                    double num;
                    do
                    {
                        // first reference
                        firstLoader.FetchValues(firstOperand, context);
                        // second reference
                        secondLoader.FetchValues(secondOperand, context);

                        if (context.Error != CalcError.None)
                        {
                            firstLoader.Dispose();
                            secondLoader.Dispose();
                            goto outFunction;
                        }

                        // The number of values filled by this fetch is _fetchCount modulo 8192,
                        // with an exact multiple meaning a full buffer. For example, 10000 gives
                        // 1808 and 16384 gives 8192.
                        var nCountPerStep = firstLoader._fetchCount % 8192;
                        nCountPerStep = nCountPerStep == 0 ? 8192 : nCountPerStep;
                        double[] numBufX = firstLoader._numberBufferArray;
                        double[] numBufY = secondLoader._numberBufferArray;
                        for (int i = 0; i < nCountPerStep; i++)
                        {
                            val1 = numBufX[i];
                            // A pair is dropped when either side holds infinity, and nCount counts
                            // only the pairs that are kept.
                            if (double.IsInfinity(val1))
                            {
                                continue;
                            }
                            val2 = numBufY[i];
                            if (double.IsInfinity(val2))
                            {
                                continue;
                            }
                            num4 += val1;
                            num3 += val2;
                            num6 += val2 * val2;
                            num5 += val2 * val1;
                            nCount++;
                        }
                    } while (firstLoader._remainCount > 0);

                    // The denominator is zero when the second argument's kept values have no
                    // spread, or when no pair was kept.
                    num = nCount * num6 - num3 * num3;
                    if (num == 0)
                    {
                        context.Error = CalcError.Div0;
                    }
                    else
                    {
                        ((PrimitiveValue)result).SetValue(context, (nCount * num5 - num3 * num4) / num);
                    }
                    firstLoader.Dispose();
                    secondLoader.Dispose();
                }
            }
        outFunction:
            context.DeallocValue();
            // Restores the single-cell flag saved at the start; every path reaches this line.
            context._isCalculatingSingleCellFormula = isSingleCellOldValue;
        }
    }

    #endregion

    #region Small

    /// <summary>
    /// Represents the SMALL function.
    /// </summary>
    /// <include file="..\Doc\StatisticalFunctions.xml" path='docs/member[@name="SmallFunctionExpression"]/*' />
    internal sealed class SmallFunctionExpression : TwoArgumentsFunctionExpression
    {
        public SmallFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Applies the same single-cell rules as LargeFunctionExpression.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return LargeFunctionExpression.IsSingleCellAllowableCore(context, this, expressionIndex, firstArgResultIndex);
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            // Only the position argument is wrapped for single-cell evaluation, and only when it
            // is not a constant.
            return expressionIndex != 0 && (this.SecondArgument._exprType != ExpressionTypes.Constant);
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            // Implicit intersection applies to the position argument alone; the data argument
            // stays a whole range or array.
            return expressionIndex != 0;
        }

        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            // Single-cell re-evaluation is needed only when the position depends on a reference.
            return this.SecondArgument.ContainsReference();
        }

        /// <summary>
        /// Empty, text and logical values given directly are not treated as errors in multi-cell
        /// evaluation.
        /// </summary>
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var options = GettingNumberOptions.Default;
            options.DirectEmptyAsError = false;
            options.DirectTextAndLogicalAsError = false;
            result.SetValue(context, Calculate(context, operand1, operand2, ref options));
        }

        /// <summary>
        /// position is 1-based within the current segment; values outside 1..SegmentLength give
        /// CalcError.Num and 0. Otherwise the buffer is sorted and the entry at StartIndex +
        /// position − 1 is read. For example, with StartIndex 10 and position 2, it reads
        /// Values[11].
        /// </summary>
        internal static double Calculate(EvaluationContext context, int position)
        {
            double fRetVal;
            if (position <= 0 || context._doubleArray.SegmentLength < position)
            {
                context.Error = CalcError.Num;
                fRetVal = 0;
            }
            else
            {
                context._doubleArray.Sort();
                fRetVal = context._doubleArray.Values[context._doubleArray.StartIndex + position - 1];
            }
            return fRetVal;
        }

        internal static double Calculate(EvaluationContext context, Value operand1, Value operand2, ref GettingNumberOptions options)
        {
            // An error in the data argument is propagated before the position is read.
            if (operand1._valueType == ValueType.Error)
            {
                context.Error = operand1._error;
                return 0;
            }
            else
            {
                // The position is converted to an int. If this leaves an error in context, the
                // method returns 0 without touching the buffer.
                var position = context.CastToInt(operand2.GetNumber(context, true));
                if (context.Error == CalcError.None)
                {
                    // The numbers are gathered in a fresh segment, and Restore releases it before
                    // returning, leaving the buffer state as the caller had it.
                    var oldState = context._doubleArray.StartNewSegment();
                    context.AddNumbers(operand1, ref options);
                    var result = Calculate(context, position);
                    context._doubleArray.Restore(ref oldState);
                    return result;
                }
            }
            return 0;
        }
    }

    #endregion
}
