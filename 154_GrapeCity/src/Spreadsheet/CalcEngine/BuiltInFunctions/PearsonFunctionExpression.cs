/*
 * Computes the Pearson correlation of two sets of values of equal size. The first argument is
 * evaluated into result and the second into a Value borrowed from the context. Each is then
 * classed as a single number-like value, a type that yields an error, or a set of values. Only
 * when both are sets are the two streamed in step through SpreadsheetBufferLoader and summed;
 * every other combination ends in an error. The borrowed Value and the single-cell flag are given
 * back at the end on every path.
 */
#nullable disable
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    internal sealed class PearsonFunctionExpression : TwoArgumentsFunctionExpression
    {

        public PearsonFunctionExpression(GrapeCity.CalcEngine.Function function, GrapeCity.CalcEngine.Expression[] args)
            : base(function, args)
        {
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            this.EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            this.EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // RequestSingleCellEvaluating is called unconditionally here, and its return value is
            // written back into _isCalculatingSingleCellFormula at the end.
            bool isCalculatingArrayFormula = context.RequestSingleCellEvaluating();

            // AllocValue is paired with the DeallocValue at the end, and every path reaches that
            // line; no early return may be added between them.
            Value value2 = context.AllocValue();
            if (rebuild)
            {
                FirstArgument.EvaluateRebuild(context, result);
                SecondArgument.EvaluateRebuild(context, value2);
            }
            else
            {
                FirstArgument.EvaluateCore(context, result, allowSpilling: true);
                SecondArgument.EvaluateCore(context, value2, allowSpilling: true);
            }
            // Category 1 marks a single number, date or time span. Category 0 marks any type not
            // listed, which is treated as a set of values to load.
            int category1 = 0, category2 = 0;
            bool finished = false;
            switch (result._valueType)
            {
                // Text, logical, empty and multi-area operands give #VALUE!, a 3-D reference gives
                // #REF!, and an error operand passes its own error on. The second operand is
                // classed only if the first passes.
                case ValueType.Text:
                case ValueType.Logical:
                case ValueType.Empty:
                case ValueType.ReferenceMulti:
                    context.Error = CalcError.Value;
                    finished = true;
                    break;
                case ValueType.ReferenceMulti3D:
                    context.Error = CalcError.Ref;
                    finished = true;
                    break;
                case ValueType.Number:
                case ValueType.DateTime:
                case ValueType.TimeSpan:
                    category1 = 1;
                    break;
                case ValueType.Error:
                    context.Error = result._error;
                    finished = true;
                    break;
                default:
                    category1 = 0;
                    break;
            }

            if (!finished)
            {
                switch (value2._valueType)
                {
                    case ValueType.Text:
                    case ValueType.Logical:
                    case ValueType.Empty:
                    case ValueType.ReferenceMulti:
                        context.Error = CalcError.Value;
                        finished = true;
                        break;
                    case ValueType.ReferenceMulti3D:
                        context.Error = CalcError.Ref;
                        finished = true;
                        break;
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                        category2 = 1;
                        break;
                    case ValueType.Error:
                        context.Error = value2._error;
                        finished = true;
                        break;
                    default:
                        category2 = 0;
                        break;
                }
            }

            if (!finished)
            {
                // Two single values give #DIV/0!. A single value against a set gives #DIV/0! when
                // the set's loader holds exactly one item, and #N/A otherwise.
                if (category1 == 1)
                {
                    if (category2 == 1)
                        context.Error = CalcError.Div0;
                    else
                    {
                        SpreadsheetBufferLoader resultLoader = new SpreadsheetBufferLoader(value2, context, false);
                        if (resultLoader._remainCount == 1)
                            context.Error = CalcError.Div0;
                        else
                            context.Error = CalcError.NA;
                        resultLoader.Dispose();
                    }
                }
                else
                {
                    if (category2 == 1)
                    {
                        SpreadsheetBufferLoader resultLoader = new SpreadsheetBufferLoader(result, context, false);
                        if (resultLoader._remainCount == 1)
                            context.Error = CalcError.Div0;
                        else
                            context.Error = CalcError.NA;
                        resultLoader.Dispose();
                    }
                    else
                    {
                        SpreadsheetBufferLoader resultLoader = new SpreadsheetBufferLoader(result, context, false);
                        SpreadsheetBufferLoader resultLoader2 = new SpreadsheetBufferLoader(value2, context, false);
                        int count1 = resultLoader._remainCount;
                        int count2 = resultLoader2._remainCount;
                        // Two sets need the same non-zero count; different sizes or an empty set
                        // give #N/A.
                        if (count1 != count2 || count1 == 0 || count2 == 0)
                        {
                            context.Error = CalcError.NA;
                            resultLoader.Dispose();
                            resultLoader2.Dispose();
                        }
                        else
                        {
                            double sumX = 0;
                            double sumY = 0;
                            double sumXX = 0;
                            double sumYY = 0;
                            double sumXY = 0;
                            int remainCount = 0;
                            do
                            {
                                // Both loaders fetch one chunk on each pass. The loop is driven by
                                // the first loader's remaining count, which matches the second's
                                // because the totals were checked equal.
                                resultLoader.FetchValues(result, context);
                                resultLoader2.FetchValues(value2, context);
                                if (context.Error != CalcError.None)
                                    break;

                                // The number of items read this pass is FetchCount modulo 8192,
                                // with 0 mapped to 8192. FetchCount 10000 gives 1808, and
                                // FetchCount 16384 gives 8192.
                                int loop = resultLoader.FetchCount % 8192;
                                loop = loop == 0 ? 8192 : loop;
                                for (int i = 0; i < loop; i++)
                                {
                                    // A pair is skipped when either buffer holds an infinity at
                                    // that index. remainCount counts only the pairs used, so the n
                                    // in the formula can be smaller than the loaded count.
                                    if (double.IsInfinity(resultLoader.NumberBufferArray[i]) || double.IsInfinity(resultLoader2.NumberBufferArray[i]))
                                        continue;

                                    double x = resultLoader.NumberBufferArray[i];
                                    double y = resultLoader2.NumberBufferArray[i];
                                    sumX += x;
                                    sumY += y;
                                    sumXX += x * x;
                                    sumYY += y * y;
                                    sumXY += x * y;
                                    remainCount++;
                                }
                            }
                            while (resultLoader._remainCount > 0);
                            if (context.Error != CalcError.None)
                            {
                                resultLoader.Dispose();
                                resultLoader2.Dispose();
                            }
                            else if ((remainCount * sumXX) - (sumX * sumX) == 0 || (remainCount * sumYY) - (sumY * sumY) == 0)
                            {
                                context.Error = CalcError.Div0;
                                resultLoader.Dispose();
                                resultLoader2.Dispose();
                            }
                            else
                            {
                                // r = (n·Σxy − Σx·Σy) / sqrt((n·Σx² − (Σx)²)(n·Σy² − (Σy)²)). For
                                // x = 1, 2, 3 and y = 2, 4, 6, n is 3 and the numerator is 84 − 72
                                // = 12. The variance terms are 42 − 36 = 6 and 168 − 144 = 24, so
                                // r = 12 / sqrt(144) = 1.
                                result.SetValue(context, (((remainCount * sumXY) - (sumX * sumY)) / Math.Sqrt(((remainCount * sumXX) - (sumX * sumX)) * ((remainCount * sumYY) - (sumY * sumY)))));
                                resultLoader.Dispose();
                                resultLoader2.Dispose();
                            }
                        }
                    }
                }
            }

            context.DeallocValue();
            context._isCalculatingSingleCellFormula = isCalculatingArrayFormula;
        }

        /// <summary>
        /// Neither argument is wrapped or implicitly intersected; both are taken whole.
        /// </summary>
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
