/*
 * Evaluates a two-argument spreadsheet function that adds up the squared difference of each pair
 * of entries. Both evaluation entry points run one private routine, which evaluates the two
 * arguments and rejects unsupported or error types. When both are single numbers it squares their
 * difference. Otherwise two SpreadsheetBufferLoader instances read the arguments in step, chunk by
 * chunk, and the squared differences are added into a double. The routine reports failures through
 * context.Error or as an error value in result, and the finally block always releases the scratch
 * value and restores the single-cell flag.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class SumXMY2FunctionExpression : TwoArgumentsFunctionExpression
    {
        #region ctors
        public SumXMY2FunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }
        #endregion

        #region properties

        #endregion

        #region methods
        /// <summary>
        /// Neither argument is marked for implicit intersection, so the routine receives whole
        /// argument values.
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
        /// The allowSpilling parameter is ignored; arguments are evaluated through EvaluateCore
        /// with spilling allowed.
        /// </summary>
        internal sealed override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        /// <summary>
        /// This rebuild entry evaluates both arguments through EvaluateRebuild instead.
        /// </summary>
        internal sealed override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        /// <summary>
        /// The result value receives the first argument and is later overwritten with the answer.
        /// When an argument check fails it keeps the argument's value, and only context.Error
        /// reports the failure.
        /// </summary>
        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The previous flag is returned here and restored in the finally block.
            var oldIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // This scratch value holds the second argument until DeallocValue releases it.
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
                    this.FirstArgument.EvaluateCore(context, result, true);
                    this.SecondArgument.EvaluateCore(context, argument2, true);
                }
                // The value -1 marks a single number; 0 routes the argument to the buffer loaders.
                int number1Sign = 0, number2Sign = 0;
                // The types listed here are rejected or accepted; any other type falls to default
                // and is summed by the loaders.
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
                    // An error value in the argument becomes the context error as it stands.
                    case ValueType.Error:
                        context.Error = ((PrimitiveValue)result)._error;
                        return;
                    default:
                        number1Sign = 0;
                        break;
                }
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
                // When argument evaluation has already set an error, the computation is skipped.
                if (context.Error == CalcError.None)
                {
                    // For two single numbers, 5 and 2 give (5 - 2)^2 = 9 through Math.Pow.
                    if (number1Sign == -1 && number2Sign == -1)
                    {
                        ((PrimitiveValue)result).SetValue(Math.Pow(((PrimitiveValue)result).GetNumber(context, true) - ((PrimitiveValue)argument2).GetNumber(context, true), 2));
                        return;
                    }

                    var hasValidNumber = false;
                    var sum = 0.0;

                    var spreadsheetBufferLoader1 = new SpreadsheetBufferLoader(result, context, false);
                    var spreadsheetBufferLoader2 = new SpreadsheetBufferLoader(argument2, context, false);
                    var remainCount1 = spreadsheetBufferLoader1._remainCount;
                    var remainCount2 = spreadsheetBufferLoader2._remainCount;
                    // The two sides need the same non-zero entry count. On failure the error is
                    // Value when either argument refers to a single cell, and Null otherwise.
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
                    // The loop continues while the first loader still has entries left. The equal
                    // counts keep both loaders in step.
                    do
                    {
                        spreadsheetBufferLoader1.FetchValues(result, context);
                        spreadsheetBufferLoader2.FetchValues(argument2, context);
                        if (context.Error != CalcError.None)
                        {
                            spreadsheetBufferLoader1.Dispose();
                            spreadsheetBufferLoader2.Dispose();
                            return;
                        }
                        // This is the current chunk's entry count, capped at 8192. For example,
                        // 10000 becomes 1808, and 8192 becomes 0 and is mapped back to 8192.
                        var fetchCount = spreadsheetBufferLoader1.FetchCount % 8192;
                        fetchCount = fetchCount == 0 ? 8192 : fetchCount;
                        for (var i = 0; i < fetchCount; i++)
                        {
                            // A pair with an infinite entry on either side is skipped and does not
                            // count as a valid number.
                            if (double.IsInfinity(spreadsheetBufferLoader1.NumberBufferArray[i]) ||
                                double.IsInfinity(spreadsheetBufferLoader2.NumberBufferArray[i])) continue;
                            // The difference is squared, so the order inside a pair does not
                            // matter: both (4, 1) and (1, 4) add 9.
                            var deltaValue = spreadsheetBufferLoader1.NumberBufferArray[i] - spreadsheetBufferLoader2.NumberBufferArray[i];
                            sum = sum + deltaValue * deltaValue;
                            hasValidNumber = true;
                        }
                    } while (spreadsheetBufferLoader1._remainCount > 0);

                    if (context.Error == CalcError.None)
                    {
                        // Only when every pair was skipped does the function yield an error
                        // instead of the sum.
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

                    // Normal-path disposal of both loaders; the earlier exits dispose them before
                    // they return.
                    spreadsheetBufferLoader1.Dispose();
                    spreadsheetBufferLoader2.Dispose();
                }
            }
            finally
            {
                // Runs after every return above, including the early ones from the type checks.
                context.DeallocValue();
                context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
            }
        }
        #endregion
    }

}
