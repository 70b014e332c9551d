/*
 * Represents one pivot cache field inside a calculated item or calculated field formula and
 * evaluates to that field's aggregate under the current PivotTableEvaluationContext. Evaluation
 * follows one of three paths. When calculated item data is present, it goes through the cache's
 * calculated-field or calculated-item routines. When a calculated field context is present, it
 * asks that context for a Sum. Otherwise it totals the cache field over the intersected records.
 * In every path the PivotValue is turned into a calc Value, and any error is also recorded on the
 * context. The node is a leaf with no child expressions, and it holds nothing but the field index.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables.CalcEngine
{
    internal class PivotCacheFieldExpression : Expression
    {
        /// <summary>
        /// Index into the pivot cache's fields. It is used both to fetch the cache field and to
        /// find the data field bound to it.
        /// </summary>
        private int _cacheFieldIndex;

        public PivotCacheFieldExpression(int cacheFieldIndex) : base(ExpressionTypes.CacheField, ExpressionFlags.EvaluateWhenLoading)
        {
            _cacheFieldIndex = cacheFieldIndex;
        }

        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling = true)
        {
            // A nonzero Error means an earlier step already failed, so the result is left
            // untouched.
            if (context.Error == 0)
            {
                // The cast throws if this expression is evaluated under any context other than a
                // pivot table context.
                var ptContext = (PivotTableEvaluationContext) context;
                PivotValue sum;
                if (ptContext.CalculatedItemData != null)
                {
                    PivotCacheDefinition cache = ptContext.PivotCache;
                    PivotCacheField field = cache[_cacheFieldIndex];
                    // A calculated field referenced from a calculated item is computed directly
                    // from the intersected record indexes.
                    if (field.IsCalculatedField)
                    {
                        sum = cache.GetCalculatedFieldValue(field, ptContext.IntersectedIndexes, ptContext.IntersectedCount, null);
                    }
                    else
                    {
                        var ptbl = ptContext.CalculatedItemData.CalculatedItemParent.PivotTable;
                        // The function of the value field built on this source field is preferred;
                        // without one, the context's current function is used. The Enter and Exit
                        // calls bracket the item calculation and must stay paired.
                        PivotDataField df = ptbl.GetDataFieldFromSourceField(_cacheFieldIndex);
                        ptContext.EnterCalculatedItemContext(_cacheFieldIndex,
                            df != null ? df.Function : ptContext.Function,
                            ptContext.CalculatedItemData, ptContext.CalculatedItemData2);
                        sum = cache.GetCalculatedItemValueCore(ptContext.CalculatedItemData, ptContext.Function);
                        ptContext.ExitCalculatedItemContext();
                    }
                }
                else
                {
                    var calcContext = ptContext.CalculatedFieldCalculationContext;
                    if (calcContext != null)
                    {
                        PivotTable pivotTable = calcContext.PivotTable;
                        PivotDataField dataField = pivotTable.GetDataFieldFromSourceField(_cacheFieldIndex);

                        // Dummy value field when no value field has been added for this cache field
                        if (dataField == null)
                        {
                            dataField = new PivotDataField(_cacheFieldIndex)
                            {
                                PivotTable = pivotTable,
                                IsCalculatingField = true
                            };
                        }

                        // A cache field referenced inside a calculated field is always aggregated
                        // with Sum, whatever function the matched value field has.
                        sum = calcContext.Calculate(ptContext, dataField, ConsolidationFunction.Sum);
                    }
                    else
                    {
                        // With no calculated field context, the total comes straight from the
                        // cache over the current intersected records.
                        sum = PivotTableHelper.CalculateTotal(ptContext.PivotCache, _cacheFieldIndex, ConsolidationFunction.Sum, ptContext.IntersectedIndexes, ptContext.IntersectedCount);
                    }
                }

                SetEvaluatedValue(ptContext, sum, result);
            }
        }

        internal static void SetEvaluatedValue(EvaluationContext pivotContext, PivotValue sum, Value result)
        {
            switch (sum.Type)
            {
                case PivotValueType.Error:
                    // Setting the error on the context as well makes later EvaluateCore calls on
                    // the same context skip their work.
                    pivotContext.SetErrorDirect(sum.Error);
                    result.SetValue(sum.Error);
                    break;
                case PivotValueType.Empty:
                    // An empty pivot value gives an empty result, not zero.
                    result.Reset();
                    break;
                case PivotValueType.Number:
                    result.SetValue(sum.Number);
                    break;
                default:
                    // Any other pivot value type becomes CalcError.Value on both the context and
                    // the result.
                    pivotContext.SetErrorDirect(CalcError.Value);
                    result.SetValue(CalcError.Value);
                    break;
            }
        }

        protected internal override int ExpressionCount => 0;

        /// <summary>
        /// Equality is by identity only, so two nodes for the same field index are not equal.
        /// </summary>
        public override bool Equals(Expression other) => ReferenceEquals(other, this);

        protected internal override Expression Clone(FormulaEngine engine)
        {
            // Sharing the instance is possible because its only state is a field index that
            // nothing here changes.
            return this;
        }

        protected internal override Expression GetExpression(int index)
        {
            return null;
        }

        protected internal override void SetExpression(int index, Expression expression) { }
    }
}
