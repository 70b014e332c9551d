/*
 * Computes the y-intercept of the least-squares line through paired values. The first argument
 * supplies the y values and the second the x values, and both are evaluated with spilling allowed.
 * Scalars, error values and unsupported kinds are turned into an error up front, and a scalar
 * paired with an array gives DivisionByZero or NAError depending on the array's item count. For
 * two arrays, a pair of SpreadsheetBufferLoader objects stream matching blocks of numbers, running
 * sums are kept across blocks, and the intercept is written into result. Every path ends at the
 * EXIT label, which releases the scratch value and restores the single-cell flag.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// result first receives the first argument and is overwritten with the intercept only on
    /// success; a value borrowed from the context holds the second argument.
    /// </summary>
    sealed class InterceptFunctionExpression : TwoArgumentsFunctionExpression
    {
        public InterceptFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// allowSpilling is ignored: both arguments are always evaluated with spilling enabled.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// Same logic as EvaluateCore, but the arguments go through their rebuild path.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The previous single-cell flag is put back at EXIT on every path, including the error
            // paths.
            var current = context.RequestSingleCellEvaluating();

            // Scratch value for the second argument, released by DeallocValue at EXIT, so no path
            // may leave without passing that label.
            var temp = context.AllocValue();
            if (rebuild)
            {
                this.FirstArgument.EvaluateRebuild(context, result);
                this.SecondArgument.EvaluateRebuild(context, temp);
            }
            else
            {
                this.FirstArgument.EvaluateCore(context, result, true);
                this.SecondArgument.EvaluateCore(context, temp, true);
            }

            // 1 marks a plain scalar (number, date or time span); 0 marks an array-like value that
            // must be read through a buffer loader.
            int r1k = 0;
            int r2k = 0;

            // Kinds with no numeric series end here with an error, and an error value passes its
            // own code through; any kind not listed, such as a reference or values array, falls to
            // the default and counts as array-like.
            switch (result._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.MultiRange:
                    context.Error = CalcError.ValueError;
                    goto EXIT;
                case ValueType.ExternalArray:
                    context.Error = CalcError.ReferenceError;
                    goto EXIT;
                case ValueType.Number:
                case ValueType.Date:
                case ValueType.TimeSpan:
                    r1k = 1;
                    break;
                default:
                    if (result._valueType == ValueType.Error)
                    {
                        context.Error = result._error;
                        goto EXIT;
                    }
                    r1k = 0;
                    break;
            }

            // Same classification for the second (x) argument.
            switch (temp._valueType)
            {
                case ValueType.Empty:
                case ValueType.Boolean:
                case ValueType.Text:
                case ValueType.MultiRange:
                    context.Error = CalcError.ValueError;
                    goto EXIT;
                case ValueType.ExternalArray:
                    context.Error = CalcError.ReferenceError;
                    goto EXIT;
                case ValueType.Number:
                case ValueType.Date:
                case ValueType.TimeSpan:
                    r2k = 1;
                    break;
                default:
                    if (temp._valueType == ValueType.Error)
                    {
                        context.Error = temp._error;
                        goto EXIT;
                    }
                    r2k = 0;
                    break;
            }

            // When either side is a scalar no sums are formed; the loader is used only to count
            // the array's items, so one item gives DivisionByZero and any other count NAError.
            if (r1k == 1)
            {
                // Two scalars: always DivisionByZero.
                if (r2k == 1)
                    context.Error = CalcError.DivisionByZero;
                else
                {
                    //Temp is array
                    var _firstArrBufLoader = new SpreadsheetBufferLoader(temp, context, false);
                    if (_firstArrBufLoader._remainCount == 1)
                    {
                        context.Error = CalcError.DivisionByZero;
                    }
                    else
                    {
                        context.Error = CalcError.NAError;
                    }
                    _firstArrBufLoader.Dispose();
                }
            }
            else if (r2k == 1)
            {
                //Result is array
                var _firstArrBufLoader = new SpreadsheetBufferLoader(result, context, false);
                if (_firstArrBufLoader._remainCount == 1)
                {
                    context.Error = CalcError.DivisionByZero;
                }
                else
                {
                    context.Error = CalcError.NAError;
                }
                _firstArrBufLoader.Dispose();
            }
            else
            {
                // both are arrays

                //First argument  
                var _FirstArrBufLoader = new SpreadsheetBufferLoader(result, context, false);

                //Second argument
                var _SecondArrBufLoader = new SpreadsheetBufferLoader(temp, context, false);

                // Both loaders must report the same non-zero item count; mismatched or empty
                // ranges give NAError before any value is read.
                var rem1 = _FirstArrBufLoader._remainCount;
                var rem2 = _SecondArrBufLoader._remainCount;

                if ((rem1 != rem2) || (rem1 == 0) || (rem2 == 0))
                {
                    context.Error = CalcError.NAError;
                    _FirstArrBufLoader.Dispose();
                    _SecondArrBufLoader.Dispose();
                    goto EXIT;
                }

                // Names are crossed: fx sums the y values (first argument), fy the x values
                // (second), fx2 the squares of x and fxy the products x·y; no counts the pairs
                // used.
                double fx = 0, fy = 0, fxy = 0, fx2 = 0, slope, no = 0;

                do
                {
                    // Both loaders advance together so index i points at the same position in each
                    // buffer; an error raised while fetching ends the evaluation.
                    _FirstArrBufLoader.FetchValues(result, context);
                    _SecondArrBufLoader.FetchValues(temp, context);
                    if (context.Error != CalcError.Zero)
                    {
                        _FirstArrBufLoader.Dispose();
                        _SecondArrBufLoader.Dispose();
                        goto EXIT;
                    }

                    // Items in this block are the remainder of FetchCount by 8192, with a zero
                    // remainder meaning a full block; for example 10000 gives 1808 and 16384 gives
                    // 8192.
                    int len = _FirstArrBufLoader.FetchCount % 8192;
                    len = (len == 0) ? 8192 : len;

                    for (int i = 0; i < len; i++)
                    {
                        // A pair is skipped when either side is infinite, so it adds to neither
                        // the sums nor the count.
                        if (Double.IsInfinity(_FirstArrBufLoader.NumberBufferArray[i]) == false
                            && Double.IsInfinity(_SecondArrBufLoader.NumberBufferArray[i]) == false)
                        {
                            double yVal = _FirstArrBufLoader.NumberBufferArray[i];
                            double xVal = _SecondArrBufLoader.NumberBufferArray[i];

                            fx += yVal;
                            fy += xVal;
                            fx2 += (xVal * xVal);
                            fxy += (yVal * xVal);
                            no += 1;
                        }
                    }
                } while (_FirstArrBufLoader._remainCount > 0);

                // Every pair was skipped, leaving nothing to average.
                if (no == 0)
                {
                    context.Error = CalcError.DivisionByZero;
                    _FirstArrBufLoader.Dispose();
                    _SecondArrBufLoader.Dispose();
                    goto EXIT;
                }

                // The denominator n·Σx² − (Σx)² is zero when all x values are equal; for x = {2,
                // 2, 2} it is 3·12 − 36 = 0.
                if (((no * fx2) - (fy * fy)) == 0)
                {
                    context.Error = CalcError.DivisionByZero;
                    _FirstArrBufLoader.Dispose();
                    _SecondArrBufLoader.Dispose();
                    goto EXIT;
                }

                // For y = {3, 5, 7} and x = {1, 2, 3}: n = 3, Σy = 15, Σx = 6, Σx² = 14, Σxy = 34,
                // so slope = (102 − 90) / (42 − 36) = 2.
                slope = ((no * fxy) - (fy * fx)) / ((no * fx2) - (fy * fy));

                // Intercept is mean(y) − slope·mean(x); the example above gives 5 − 2·2 = 1.
                if (context.Error == CalcError.Zero)
                    result.SetValue(context, (fx / no) - (slope * (fy / no)));

                _FirstArrBufLoader.Dispose();
                _SecondArrBufLoader.Dispose();
            }

        // Every path that created loaders disposes them before jumping here.
        EXIT:
            context.DeallocValue();
            context._isCalculatingSingleCellFormula = current;
        }

        /// <summary>
        /// Both arguments are read as whole series, and this hook and the two below return false
        /// for every argument index.
        /// </summary>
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
    }
}
