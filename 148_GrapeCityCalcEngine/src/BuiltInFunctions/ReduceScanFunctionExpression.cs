/*
 * Runs a two-parameter lambda over an array, either reducing it to one value (REDUCE) or keeping
 * every intermediate accumulator as an array of the same shape (SCAN). UpdateArrayDimensions sizes
 * the spill from the non-initial arguments. EvaluateCore walks the array row by row, feeding the
 * accumulator and the current item into the delegate's two parameters. It copies each lambda
 * result back into the accumulator before the next call. Errors from individual steps are stored
 * as values and cleared, so the remaining items are still processed. A scalar array argument takes
 * a separate path with a single lambda call.
 */
using System;
using System.Diagnostics;


namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class ReduceScanFunctionExpression : LambdaHelperFunctionExpression
    {
        public ReduceScanFunctionExpression(Function function, Expression[]? args) : base(function, args)
        {
        }

        internal override bool IsAlwaysEvaluatedAsArrayFormula(int expressionIndex)
            => expressionIndex > 0; // 0th: InitialValue -> just use the original behavior

        /// <summary>
        /// Only the initial value (index 0) may be reduced to a single cell; every later index is
        /// forced into array-formula evaluation by IsAlwaysEvaluatedAsArrayFormula.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
            => expressionIndex == 0;

        /// <summary>
        /// Starts at index 1, so the initial value never widens the result size; only arguments
        /// flagged IsSingleCellsEvaluating contribute, each delegating to its own expression to
        /// grow rowCount and columnCount.
        /// </summary>
        private protected override void UpdateArrayDimensions(EvaluationContext context, Arguments arguments, Value[] contextValues, int startIndex, int expressionCount, ref int rowCount, ref int columnCount)
        {
            for (int expressionIndex = 1; expressionIndex < expressionCount; expressionIndex++)
            {
                Value argResultValue = contextValues[startIndex + expressionIndex];
                if (argResultValue.IsSingleCellsEvaluating)
                {
                    _arguments[expressionIndex]
                        .UpdateArrayDimensions(context, ref rowCount, ref columnCount, argResultValue);
                }
            }
        }

        /// <summary>
        /// The lambda's first parameter receives the accumulator and its second the current item;
        /// the value the lambda leaves in result becomes the next accumulator. An error already on
        /// the context skips all work.
        /// </summary>
        private protected override void EvaluateCore(EvaluationContext context, int startArgValueIndex, DelegateValue @delegate, Value result, bool rebuild)
        {
            if (context._calcError != CalcError.None)
            {
                return;
            }

            Debug.Assert(@delegate._parameters.Length == 2);

            bool isScan = _function._functionId == BuiltinFunction.SCAN;

            Value initialValue = context.GetValue(startArgValueIndex);
            // An Empty initial value only changes REDUCE, where the first array item seeds the
            // accumulator; SCAN still starts from the empty value.
            bool containsEmptyCell = initialValue._valueType == ValueType.Empty;

            EvaluatedNameValue initialAccumulatorParameter = @delegate._parameters[0];
            EvaluatedNameValue currentValueParameter = @delegate._parameters[1];

            Value arrayValue = context.GetValue(startArgValueIndex + 1);
            switch (arrayValue._valueType)
            {
                case ValueType.ValuesArray:
                case ValueType.PrimitiveArray:
                case ValueType.ArrayFormula:
                    {
                        // The erroneous state can be copied from the above (`Value`).
                        if (context._calcError != CalcError.None)
                        {
                            return;
                        }

                        int _arrayRowIndex = 0;
                        int _arrayColumnIndex = 0;

                        ArrayConstants? _valuesArray;
                        CellValue[]? _valuesList;

                        // The number of the arrayValue's rows is same as the result even if '_valuesList'/'!isScan'.
                        int rowCount = arrayValue.GetRowCount(context, false);
                        int columnCount = arrayValue.GetColumnCount(context);

                        if (isScan)
                        {
                            // An array with no rows or columns makes SCAN fail with #VALUE before
                            // any output array is allocated.
                            if (rowCount <= 0 || columnCount <= 0)
                            {
                                context._calcError = CalcError.Value;
                                return;
                            }

                            // Copy the initialValue.
                            initialAccumulatorParameter.SetValue(context, (PrimitiveValue)initialValue);

                            // The output array matches the input's shape and is filled through
                            // outputValuesListIndex in the same row-major order in which items are
                            // read.
                            _valuesArray = result.CreateValuesArray(rowCount, columnCount);
                            _valuesList = _valuesArray._items;
                        }
                        else // Reduce
                        {
                            _valuesArray = null;
                            _valuesList = null;

                            if (containsEmptyCell)
                            {
                                // No initial value: the first array item becomes the accumulator.
                                arrayValue.ExtractArrayItem(context, 0, 0, initialAccumulatorParameter);
                                // Starting at column 1 of row 0 skips the item already used as the
                                // accumulator; e.g. REDUCE with no initial value over {1,2,3} and
                                // a summing lambda seeds 1, then computes 3 and 6.
                                _arrayColumnIndex = 1;
                            }
                            else
                            {
                                // Copy the initialValue.
                                initialAccumulatorParameter.SetValue(context, (PrimitiveValue)initialValue);
                            }
                        }

                        int outputValuesListIndex = 0;
                        while (_arrayRowIndex < rowCount)
                        {
                            while (_arrayColumnIndex < columnCount)
                            {
                                arrayValue.ExtractArrayItem(context, _arrayRowIndex, _arrayColumnIndex, currentValueParameter);

                                // Each call overwrites result, so the step value has to be copied
                                // out before the next item is extracted.
                                context.Evaluate(@delegate, result, rebuild);
                                CalcError calcError = context._calcError;
                                if (isScan)
                                {
                                    // Copy the error reason into the value of this result element.
                                    if (calcError != CalcError.None)
                                    {
                                        // A failing step stores its error in the output cell and
                                        // as the next accumulator, then clears the context error
                                        // so the following items still run.
                                        _valuesList[outputValuesListIndex].SetValue(calcError);
                                        initialAccumulatorParameter.SetValue(calcError);
                                        context._calcError = CalcError.None;
                                    }
                                    else if (CanUseAsArrayItem(context, result))
                                    {
                                        // Copies the step value into the output slot and into the
                                        // accumulator; e.g. SCAN(0,{1,2,3},LAMBDA(a,v,a+v)) gives
                                        // {1,3,6}.
                                        result.AssignValue(context, ref _valuesList[outputValuesListIndex], false, true);
                                        result.AssignValue(context, initialAccumulatorParameter, false);
                                    }
                                    else
                                    {
                                        // A step result that CanUseAsArrayItem rejects abandons
                                        // the scan without storing the output array.
                                        return;
                                    }
                                    outputValuesListIndex++;
                                }
                                else // isReduce...
                                {
                                    if (calcError != CalcError.None)
                                    {
                                        // REDUCE carries the error forward as the accumulator
                                        // value instead of stopping; SetErrorDirect clears it so
                                        // the next lambda call runs.
                                        initialAccumulatorParameter.SetValue(calcError);
                                        context.SetErrorDirect(CalcError.None);
                                    }
                                    else
                                    {
                                        initialAccumulatorParameter.SetValue(context, (PrimitiveValue)result);
                                    }
                                }

                                _arrayColumnIndex++;
                            }

                            _arrayColumnIndex = 0;
                            _arrayRowIndex++;
                        }

                        // SCAN returns the whole filled array, while REDUCE returns only the last
                        // accumulator.
                        if (isScan)
                        {
                            // Store _valuesArray as the result...
                            result.SetValue(_valuesArray);
                        }
                        else
                        {
                            // Store _initialAccumulatorParameter as the result...
                            result.SetValue(context, (PrimitiveValue)initialAccumulatorParameter);
                        }

                        return;
                    }
                case ValueType.Error:
                    {
                        // An error passed as the array argument becomes the function's error.
                        context._calcError = arrayValue._error;
                        break;
                    }
                default:
                    {
                        // initialValue==Empty, but _function!=Scan..?! -> just use the original behavior
                        if (containsEmptyCell && !isScan)
                        {
                            // With no initial value and a scalar instead of an array, REDUCE
                            // returns that scalar itself without calling the lambda.
                            arrayValue.AssignValue(context, result, false);
                            break;
                        }

                        // initialValue: const...
                        initialAccumulatorParameter.SetValue(context, (PrimitiveValue)initialValue);
                        // arrayValue: const or other than...
                        currentValueParameter.SetValue(context, (PrimitiveValue)arrayValue);

                        // Only SCAN inside an array formula requests single-cell evaluation; the
                        // flag is read again after the lambda has run.
                        bool isCellEvaluatingAndCalculateArrayFormula =
                            isScan &&
                            context.IsCalculatingArrayFormula &&
                            context.RequestSingleCellEvaluating();

                        context.Evaluate(@delegate, result, rebuild);

                        if (isCellEvaluatingAndCalculateArrayFormula)
                        {
                            // Because this runs only when the flag is true, it sets
                            // _isCalculatingSingleCellFormula to true and never clears it.
                            context._isCalculatingSingleCellFormula = isCellEvaluatingAndCalculateArrayFormula;
                        }

                        // A scalar SCAN must yield a single value; a lambda result spanning more
                        // than one cell resets result and reports #CALC.
                        if (isScan && (result.GetVerticalCount(context) > 1 || result.GetHorizontalCount(context) > 1))
                        {
                            result.Reset();
                            context.Error = CalcError.Calc;
                        }
                        break;
                    }
            }
        }
    }
}
