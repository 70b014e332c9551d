/*
 * Evaluates a two-argument spreadsheet function that adds up, over paired entries, the square of
 * the first value plus the square of the second. EvaluateCore and EvaluateRebuild both call one
 * private routine, which evaluates the arguments into result and a scratch value. When both are
 * single numbers the routine computes the answer directly. For any other argument type not
 * rejected by its switch, it reads both arguments in matching chunks through
 * SpreadsheetBufferLoader and adds the terms into a double. Errors go either to context.Error or
 * into result, and a finally block restores the scratch value and the single-cell flag.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class SumX2PY2FunctionExpression : TwoArgumentsFunctionExpression
    {
        #region ctors
        public SumX2PY2FunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
        #endregion

        #region properties

        #endregion

        #region methods
        /// <summary>
        /// No argument is marked for implicit intersection, so each one reaches the routine whole.
        /// </summary>
        internal sealed override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// This override always answers false, so the expression never asks to be re-evaluated in
        /// single-cell mode.
        /// </summary>
        internal override bool ShouldReevaluateInSingleCell(EvaluationContext context)
        {
            return false;
        }

        /// <summary>
        /// The allowSpilling parameter is not used; the shared routine runs with rebuild set to
        /// false.
        /// </summary>
        internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The answer is written into result, which first holds the first argument. Early exits
        /// leave that value there and report only through context.Error.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The flag this call returns is restored in the finally block.
            var oldIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // This is the scratch slot for the second argument, paired with DeallocValue in the
            // finally block.
            var argument2 = context.AllocValue();
            try
            {
                if (rebuild)
                {
                    this.FirstArgument.EvaluateRebuild(context, result);
                    this.SecondArgument.EvaluateRebuild(context, argument2);
                }
                else
                {
                    // The arguments are evaluated with allowSpilling set to true, independent of
                    // the caller's value.
                    this.FirstArgument.EvaluateCore(context, result, true);
                    this.SecondArgument.EvaluateCore(context, argument2, true);
                }
                // The value -1 means the argument is a single number; 0 means it goes through the
                // buffered path.
                int number1Sign = 0;
                // Booleans, empty values, text and arrays are rejected with Value. Any type not
                // listed reaches default and is handled by the loaders.
                switch (((PrimitiveValue)result)._valueType)
                {
                    case ValueType.Boolean: case ValueType.Empty: case ValueType.Text: case ValueType.Array:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Reference:
                        context.Error = CalcError.Reference;
                        return;
                    case ValueType.Double:case ValueType.Decimal:case ValueType.Int32:
                        number1Sign = -1;
                        break;
                    // An error value inside the argument becomes the context error unchanged.
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)result)._error;
                        return;
                    default:
                        number1Sign = 0;
                        break;
                }
                int number2Sign = 0;
                switch (((PrimitiveValue)argument2)._valueType)
                {
                    case ValueType.Boolean: case ValueType.Empty: case ValueType.Text: case ValueType.Array:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Reference:
                        context.Error = CalcError.Reference;
                        return;
                    case ValueType.Double:case ValueType.Decimal:case ValueType.Int32:
                        number2Sign = -1;
                        break;
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)argument2)._error;
                        return;
                    default:
                        number2Sign = 0;
                        break;
                }
                // When evaluating an argument has already set an error, nothing below runs.
                if (context.Error == CalcError.None)
                {
                    // For two single numbers, 3 and 2 give 9 + 4 = 13.
                    if (number1Sign == -1 && number2Sign == -1)
                    {
                        var number11 = ((PrimitiveValue)result).GetNumber(context, true);
                        var number22 = ((PrimitiveValue)argument2).GetNumber(context, true);
                        ((PrimitiveValue)result).SetValue(number11 * number11 + number22 * number22);
                        return;
                    }

                    var hasValidNumber = false;
                    var sum = 0.0;

                    var spreadsheetBufferLoader1 = new SpreadsheetBufferLoader(result, context, false);
                    var spreadsheetBufferLoader2 = new SpreadsheetBufferLoader(argument2, context, false);
                    var remainCount1 = spreadsheetBufferLoader1._remainCount;
                    var remainCount2 = spreadsheetBufferLoader2._remainCount;
                    // The two sides must have equal entry counts, and neither may be empty. If
                    // either argument refers to a single cell the error is Value, otherwise Null.
                    if (remainCount1 != remainCount2 || remainCount1 == 0 || remainCount2 == 0)
                    {
                        if (result.IsReferredOneCell() || argument2.IsReferredOneCell())
                            context.Error = CalcError.Value;
                        else
                            context.Error = CalcError.Null;
                        spreadsheetBufferLoader1.Dispose();
                        spreadsheetBufferLoader2.Dispose();
                        return;
                    }
                    // The loop ends when the first loader has nothing left. The equal counts keep
                    // the second loader aligned with it.
                    do
                    {
                        // Fetching from both loaders before summing keeps index i paired across
                        // the two buffers.
                        spreadsheetBufferLoader1.FetchValues(result, context);
                        spreadsheetBufferLoader2.FetchValues(argument2, context);
                        if (context.Error != CalcError.None)
                        {
                            spreadsheetBufferLoader1.Dispose();
                            spreadsheetBufferLoader2.Dispose();
                            return;
                        }
                        // This is the size of the current chunk, at most 8192 entries. For
                        // example, 10000 gives 1808, and an exact multiple of 8192 gives 0, which
                        // is turned back into 8192.
                        var fetchCount = spreadsheetBufferLoader1.FetchCount % 8192;
                        fetchCount = fetchCount == 0 ? 8192 : fetchCount;
                        for (var i = 0; i < fetchCount; i++)
                        {
                            // A pair with an infinite entry on either side is skipped and does not
                            // count as valid.
                            if (double.IsInfinity(spreadsheetBufferLoader1.NumberBufferArray[i]) ||
                                double.IsInfinity(spreadsheetBufferLoader2.NumberBufferArray[i])) continue;
                            // Every term is non-negative; the pair (3, 4) adds 9 + 16 = 25.
                            sum += (spreadsheetBufferLoader1.NumberBufferArray[i] *
                                spreadsheetBufferLoader1.NumberBufferArray[i] +
                                spreadsheetBufferLoader2.NumberBufferArray[i] *
                                spreadsheetBufferLoader2.NumberBufferArray[i]);
                            hasValidNumber = true;
                        }
                    } while (spreadsheetBufferLoader1._remainCount > 0);

                    if (context.Error == CalcError.None)
                    {
                        // The result is an error only when no pair was used at all.
                        if (hasValidNumber)
                        {
                            ((PrimitiveValue)result).SetValue(context, sum);
                        }
                        else
                        {
                            // The error is Value when either argument refers to a single cell, and
                            // NotAvailable otherwise.
                            if (result.IsReferredOneCell() || argument2.IsReferredOneCell())
                                ((PrimitiveValue)result).SetValue(CalcError.Value);
                            else
                                ((PrimitiveValue)result).SetValue(CalcError.NotAvailable);
                        }
                    }

                    // The loaders are disposed here on the success path; the failure exits dispose
                    // them before returning.
                    spreadsheetBufferLoader1.Dispose();
                    spreadsheetBufferLoader2.Dispose();
                }
            }
            finally
            {
                // The scratch value is released and the saved flag restored after every return
                // above.
                context.DeallocValue();
                context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
            }
        }
        #endregion
    }
}
