/*
 * Evaluates a two-argument spreadsheet function that adds up, over paired entries, the square of
 * the first value minus the square of the second. Both entry points call one private routine,
 * which evaluates the arguments with either EvaluateRebuild or EvaluateCore. The routine checks
 * each argument's type. When both arguments are single numbers it computes the answer directly.
 * Otherwise it reads both arguments in chunks through two SpreadsheetBufferLoader instances, in
 * step, and adds the terms into a double sum. The routine reports failures either in context.Error
 * or as an error value in result, and a finally block releases the scratch value and restores the
 * single-cell flag.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class SumX2MY2FunctionExpression : TwoArgumentsFunctionExpression
    {
        #region ctors
        public SumX2MY2FunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
        #endregion

        #region properties

        #endregion

        #region methods
        /// <summary>
        /// No argument index is marked for implicit intersection, so each argument is evaluated
        /// whole.
        /// </summary>
        internal sealed override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal sealed override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// The allowSpilling parameter is ignored here; the routine runs with rebuild set to false.
        /// </summary>
        internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// This runs the same routine, but the arguments are evaluated through EvaluateRebuild.
        /// </summary>
        internal sealed override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The first argument is evaluated straight into result, which also holds the answer. On
        /// early returns it keeps the argument's value, and the failure is reported only through
        /// context.Error.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The previous flag is kept so the finally block can restore it on every exit.
            var oldIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // This is the scratch slot for the second argument, and the finally block must release
            // it with DeallocValue.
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
                    // Both arguments are evaluated with allowSpilling set to true, whatever the
                    // caller passed.
                    this.FirstArgument.EvaluateCore(context, result, true);
                    this.SecondArgument.EvaluateCore(context, argument2, true);
                }
                // The value -1 marks an argument that evaluated to a single number; 0 sends it to
                // the buffered path below.
                int number1Sign = 0;
                // Any type not listed here reaches default and leaves the sign at 0, so it goes to
                // the buffer loaders instead of being rejected.
                switch (((PrimitiveValue)result)._valueType)
                {
                    case ValueType.Boolean:
                    case ValueType.Empty:
                    case ValueType.Text:
                    case ValueType.Array:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Reference:
                        context.Error = CalcError.Reference;
                        return;
                    case ValueType.Double:
                    case ValueType.Decimal:
                    case ValueType.Int32:
                        number1Sign = -1;
                        break;
                    // An error value that the argument already holds is passed on unchanged.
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
                    case ValueType.Boolean:
                    case ValueType.Empty:
                    case ValueType.Text:
                    case ValueType.Array:
                        context.Error = CalcError.Value;
                        return;
                    case ValueType.Reference:
                        context.Error = CalcError.Reference;
                        return;
                    case ValueType.Double:
                    case ValueType.Decimal:
                    case ValueType.Int32:
                        number2Sign = -1;
                        break;
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)argument2)._error;
                        return;
                    default:
                        number2Sign = 0;
                        break;
                }

                // An error set while evaluating the arguments skips all computation.
                if (context.Error == CalcError.None)
                {
                    // For two single numbers, 3 and 2 give 3*3 - 2*2 = 5, and no loaders are
                    // created.
                    if (number1Sign == -1 && number2Sign == -1)
                    {
                        var number11 = ((PrimitiveValue)result).GetNumber(context, true);
                        var number22 = ((PrimitiveValue)argument2).GetNumber(context, true);
                        ((PrimitiveValue)result).SetValue(number11 * number11 - number22 * number22);
                        return;
                    }

                    var hasValidNumber = false;
                    var sum = 0.0;

                    var spreadsheetBufferLoader1 = new SpreadsheetBufferLoader(result, context, false);
                    var spreadsheetBufferLoader2 = new SpreadsheetBufferLoader(argument2, context, false);
                    // Both sides must hold the same number of entries, and that number must not be
                    // zero.
                    var remainCount1 = spreadsheetBufferLoader1._remainCount;
                    var remainCount2 = spreadsheetBufferLoader2._remainCount;
                    // A size mismatch or an empty side gives Value when either argument refers to
                    // a single cell, and Null otherwise.
                    if (remainCount1 != remainCount2 || remainCount1 == 0 || remainCount2 == 0)
                    {
                        if (result.IsReferredOneCell() || argument2.IsReferredOneCell())
                        {
                            context.Error = CalcError.Value;
                        }
                        else
                        {
                            context.Error = CalcError.Null;
                        }

                        spreadsheetBufferLoader1.Dispose();
                        spreadsheetBufferLoader2.Dispose();
                        return;
                    }

                    // The loop runs until the first loader has no entries left. The equal counts
                    // make the second loader run out at the same time.
                    do
                    {
                        // Both loaders advance together, so index i in one buffer pairs with index
                        // i in the other.
                        spreadsheetBufferLoader1.FetchValues(result, context);
                        spreadsheetBufferLoader2.FetchValues(argument2, context);
                        if (context.Error != CalcError.None)
                        {
                            spreadsheetBufferLoader1.Dispose();
                            spreadsheetBufferLoader2.Dispose();
                            return;
                        }

                        // This gives the number of entries in the current chunk of at most 8192.
                        // For example, 10000 gives 1808, while 8192 gives 0 and is mapped back to
                        // 8192.
                        var fetchCount = spreadsheetBufferLoader1.FetchCount % 8192;
                        fetchCount = fetchCount == 0 ? 8192 : fetchCount;
                        for (var i = 0; i < fetchCount; i++)
                        {
                            // A pair is skipped when either side is infinite, and a skipped pair
                            // does not count as a valid number.
                            if (double.IsInfinity(spreadsheetBufferLoader1.NumberBufferArray[i]) ||
                                double.IsInfinity(spreadsheetBufferLoader2.NumberBufferArray[i])) continue;
                            // Terms can be negative: the pair (4, 1) adds 15, and the pair (2, 3)
                            // adds -5.
                            sum = sum + 
                                  (spreadsheetBufferLoader1.NumberBufferArray[i] *
                                  spreadsheetBufferLoader1.NumberBufferArray[i] - 
                                  spreadsheetBufferLoader2.NumberBufferArray[i] *
                                  spreadsheetBufferLoader2.NumberBufferArray[i]);
                            hasValidNumber = true;
                        }
                    } while (spreadsheetBufferLoader1._remainCount > 0);

                    if (context.Error == CalcError.None)
                    {
                        // The result is an error only when every pair was skipped, not when the
                        // sum is zero.
                        if (hasValidNumber)
                        {
                            ((PrimitiveValue)result).SetValue(context, sum);
                        }
                        else
                        {
                            // The error is Value when either argument refers to a single cell, and
                            // NotAvailable otherwise.
                            if (result.IsReferredOneCell() || argument2.IsReferredOneCell())
                            {
                                ((PrimitiveValue)result).SetValue(CalcError.Value);
                            }
                            else
                                ((PrimitiveValue)result).SetValue(CalcError.NotAvailable);
                        }
                    }

                    // This disposal covers the normal path; the earlier exits dispose both loaders
                    // before they return.
                    spreadsheetBufferLoader1.Dispose();
                    spreadsheetBufferLoader2.Dispose();
                }
            }
            finally
            {
                // The scratch value is released and the saved flag restored, including after the
                // early returns from the type checks.
                context.DeallocValue();
                context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
            }
        }
        #endregion
    }
}
