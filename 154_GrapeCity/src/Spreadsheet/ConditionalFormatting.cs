/*
 * Turns threshold text into CfValue settings and works out each rule's threshold value at match
 * time for a set of formatted ranges (_refs). Aggregates over all those ranges (MIN, MAX, AVERAGE,
 * STDEV_P, or a plain union) are built as formulas by GetAggregateExpression. Each aggregate is
 * wrapped in a one-cell AggregateExpressionView, created lazily the first time its property is
 * read. When such a view is invalidated, it queues a UI refresh of every formatted range.
 * RemoveExpressionViews deletes these views and nulls the fields, so the next property read
 * rebuilds them.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using System;
using GrapeCity.Spreadsheet.UI;
using Expression = GrapeCity.CalcEngine.Expression;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ConditionalFormatting : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject
    {
        /// <summary>
        /// Means "no aggregate": GetAggregateExpression returns the bare union of the formatted
        /// ranges for it, as ListenAllCellValueChanges uses.
        /// </summary>
        internal const byte AggregateFunction_None = 0;

        /// <summary>
        /// This is the only state CloneInstance copies into the new instance.
        /// </summary>
        internal bool _pivot;

        internal ConditionalFormatting(FormatConditions formatConditions)
            : base(formatConditions)
        {
        }

        internal ConditionalFormatting()
        {
        }

        /// <summary>
        /// Parses formula text relative to contextRow/contextColumn and builds a CfValue of the
        /// requested type. If parsing fails, or the type is not handled for the result, it returns
        /// CfValue.Undefined. A parsed expression is kept as _expression. A literal result (no
        /// expression) is kept as _primitiveValue or wrapped in a constant expression. For example,
        /// a TRUE literal with type None becomes a Formula holding BooleanExpression.True.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static CfValue GetCfValue(Worksheet worksheet, int contextRow, int contextColumn, string formula, UI.ParseInputMode parseInputMode, CfValueType type)
        {
            // When parsing succeeds without producing an expression, ParseInput returns the
            // literal through this variable.
            PrimitiveValue transparvalue = null;
            if (UIHelper.ParseInput(worksheet, formula, null, contextRow, contextColumn, ref transparvalue, out Expression expression, out int parsedLength, parseInputMode, true))
            {
                if (expression != null)
                {
                    CfValue result;
                    switch (type)
                    {
                        // Min and Max take no expression, so they fall out of the switch to
                        // Undefined.
                        case CfValueType.Min:
                        case CfValueType.Max:
                            break;
                        // With no type requested, a parsed expression is treated as a formula
                        // threshold.
                        case CfValueType.None:
                            result = CfValue.Undefined;
                            result._type = CfValueType.Formula;
                            result._expression = expression;
                            return result;
                        case CfValueType.Percent:
                        case CfValueType.Percentile:
                        case CfValueType.Formula:
                        case CfValueType.Numeric:
                            result = CfValue.Undefined;
                            result._type = type;
                            result._expression = expression;
                            return result;
                        default:
                            break;
                    }
                }
                else
                {
                    switch (type)
                    {
                        case CfValueType.None:
                            CfValue value = CfValue.Undefined;
                            // This relies on ParseInput having filled transparvalue whenever it
                            // succeeds without an expression; a null value here would throw.
                            switch (transparvalue._valueType)
                            {
                                case ValueType.Error:
                                    value._expression = ErrorExpression.Get(transparvalue._error);
                                    value._type = CfValueType.Formula;
                                    break;
                                case ValueType.Boolean:
                                    value._expression = transparvalue._boolean ? BooleanExpression.True : BooleanExpression.False;
                                    value._type = CfValueType.Formula;
                                    break;
                                case ValueType.String:
                                    value._expression = new StringExpression(transparvalue._text);
                                    value._type = CfValueType.Formula;
                                    break;
                                case ValueType.Integer:
                                case ValueType.Double:
                                // Numbers and dates stay primitive and become Numeric, so they can
                                // be compared directly without the calc engine.
                                case ValueType.DateTime:
                                    value._primitiveValue = transparvalue;
                                    value._type = CfValueType.Numeric;
                                    break;
                                // Empty or other value kinds give Undefined instead of a
                                // threshold.
                                default:
                                    return CfValue.Undefined;
                            }
                            return value;
                        // These types keep the literal as given, without checking its value kind.
                        case CfValueType.Percent:
                        case CfValueType.Percentile:
                        case CfValueType.Numeric:
                            value = CfValue.Undefined;
                            value._type = type;
                            value._primitiveValue = transparvalue;
                            return value;
                        default:
                            break;
                    }
                }
            }
            return CfValue.Undefined;
        }

        internal override sealed UI.ActionCategory InvalidateCategory => UI.ActionCategory.ConditionalFormatting;

        /// <summary>
        /// Returns the threshold for the matched rule's value slot. Aggregate-based types read the
        /// live aggregate views. Expression-based values come from matchData's calc-engine result.
        /// Stored literals fall back to PrimitiveValue.EMPTY when null.
        /// </summary>
        internal override sealed PrimitiveValue GetValueInternal(ref MatchData matchData, int valueIndex)
        {
            CfValue cfValue = _items[matchData._itemIndex].GetValue(valueIndex);
            switch (cfValue._type)
            {
                case CfValue.AverageType:
                    return AverageValue;
                case CfValue.StdevpType:
                    return StdevValue;
                case CfValueType.Numeric:
                case CfValueType.Percentile:
                case CfValueType.Formula:
                case CfValue.LargeType:
                case CfValue.SmallType:
                case CfValue.LargePercentType:
                case CfValue.SmallPercentType:
                    return cfValue.RequiresUsingCalcEngine() ? matchData.GetLightweightExprValue(valueIndex) : (cfValue._primitiveValue ?? PrimitiveValue.EMPTY);
                // A percent p maps onto the formatted ranges' span as min + p% of (max - min).
                // With min 10, max 30 and p 25, the result is 10 + 0.25 * 20 = 15. An empty value
                // counts as 0, giving min. Any non-double value, such as an error, is returned
                // unchanged.
                case CfValueType.Percent:
                    PrimitiveValue v = (cfValue.RequiresUsingCalcEngine() ? matchData.GetLightweightExprValue(valueIndex) : (cfValue._primitiveValue ?? PrimitiveValue.EMPTY));
                    double y;
                    switch (v._valueType)
                    {
                        case ValueType.Empty:
                            y = 0d;
                            break;
                        case ValueType.Double:
                            y = v._number;
                            break;
                        default:
                            return v;
                    }
                    // The result object is reused per matchData, so the next Percent lookup
                    // overwrites it; callers must not keep the returned reference.
                    if (matchData._cachedValue == null) matchData._cachedValue = new PrimitiveValue();
                    double min = MinValue._number, max = MaxValue._number;
                    matchData._cachedValue.SetValue(min + y * 0.01d * (max - min));
                    return matchData._cachedValue;
                case CfValueType.Max:
                    return MaxValue;
                case CfValueType.Min:
                    return MinValue;
                // AutoMin pulls a positive minimum down to zero so the scale starts at zero. A
                // minimum of 5 gives 0, while -3 stays -3. AutoMax does the same for a negative
                // maximum.
                case CfValueType.AutoMin:
                    PrimitiveValue autoMin = MinValue;
                    return autoMin._valueType == ValueType.Double && autoMin._number > 0 ? PrimitiveValue.ZERO : autoMin;
                case CfValueType.AutoMax:
                    PrimitiveValue autoMax = MaxValue;
                    return autoMax._valueType == ValueType.Double && autoMax._number < 0 ? PrimitiveValue.ZERO : autoMax;
                default:
                    return cfValue._primitiveValue ?? PrimitiveValue.EMPTY;
            }
        }

        /// <summary>
        /// Only _pivot is copied; the clone starts with no rules or aggregate views of its own.
        /// </summary>
        internal override ConditionalFormatting CloneInstance(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> targetConditionalObjects, FormulaEngine originEngine, FormulaEngine targetEngine) => new ConditionalFormatting() { _pivot = _pivot };

        /// <summary>
        /// These are created lazily by MinValue, MaxValue, AverageValue and StdevValue, and deleted
        /// and nulled in RemoveExpressionViews.
        /// </summary>
        ExpressionView _expressionViewMin; ExpressionView _expressionViewMax; ExpressionView _expressionViewAvg; ExpressionView _expressionViewStd;

        AggregateExpressionView _expressionViewAllValues;

        /// <summary>
        /// Creates the union view once and reads its cell; the value is discarded, and the read is
        /// done only so that the view gets evaluated.
        /// </summary>
        internal void ListenAllCellValueChanges()
        {
            if (_expressionViewAllValues == null) _expressionViewAllValues = new AggregateExpressionView(this, AggregateFunction_None);
            _expressionViewAllValues.GetLightweightCellInternal(0, 0, false);
        }

        /// <summary>
        /// Each read returns the current result of a MIN over every formatted range, building the
        /// view on first use.
        /// </summary>
        internal PrimitiveValue MinValue
        {
            get
            {
                if (_expressionViewMin == null) _expressionViewMin = new AggregateExpressionView(this, AggregateFunction.MIN);
                return _expressionViewMin.GetLightweightCellInternal(0, 0, false).Value;
            }
        }

        internal PrimitiveValue MaxValue
        {
            get
            {
                if (_expressionViewMax == null) _expressionViewMax = new AggregateExpressionView(this, AggregateFunction.MAX);
                return _expressionViewMax.GetLightweightCellInternal(0, 0, false).Value;
            }
        }

        internal PrimitiveValue AverageValue
        {
            get
            {
                if (_expressionViewAvg == null) _expressionViewAvg = new AggregateExpressionView(this, AggregateFunction.AVERAGE);
                return _expressionViewAvg.GetLightweightCellInternal(0, 0, false).Value;
            }
        }

        internal PrimitiveValue StdevValue
        {
            get
            {
                if (_expressionViewStd == null) _expressionViewStd = new AggregateExpressionView(this, AggregateFunction.STDEV_P);
                return _expressionViewStd.GetLightweightCellInternal(0, 0, false).Value;
            }
        }

        /// <summary>
        /// A single-cell view at 0,0 holding one aggregate formula over the formatted ranges. Its
        /// invalidation is routed to the whole set of ranges instead of to that cell.
        /// </summary>
        private sealed class AggregateExpressionView : ExpressionView
        {
            private ConditionalFormatting _cf;

            internal AggregateExpressionView(ConditionalFormatting cf, AggregateFunction function)
                : base(cf._rangeItems._worksheet, 0, 0, 0, 0, cf.GetAggregateExpression(function), true, false)
            {
                _cf = cf;
            }

            /// <summary>
            /// The row and column arguments are ignored because a changed aggregate can alter the
            /// result for any formatted cell. For example, a new maximum shifts every Percent
            /// threshold. Each reference in _refs is therefore queued for redraw.
            /// </summary>
            internal override sealed void QueueInvalidateUI(int column, int row, int row2)
            {
                Worksheet ws = _worksheet;
                UIManager manager = ws._workbookSet._uiManager;
                Reference[] rs = _cf._refs;
                for (int n = 0; n < rs.Length; n++)
                {
                    Reference r = rs[n];
                    manager.QueueInvalidate(ws, r.Row, r.Column, r.Row2, r.Column2, ActionCategory.ConditionalFormatting, _cf);
                }
            }

            /// <summary>
            /// Always reports that nothing was adjusted, so the adjustment pass leaves this
            /// aggregate formula unchanged.
            /// </summary>
            internal sealed override bool AdjustExpression(ref AdjustExpressionData adjustData, CalculationEngine calcEngine, ref int nextExprRangeIndex) => false;
        }

        /// <summary>
        /// Appends without calling AddNewItem, so built-in formatting is not interned here. A full
        /// array doubles in size: 4 slots become 8, and an empty array grows to 1.
        /// </summary>
        internal void ImportNewRule(BuiltInCfRule rule)//for import only
        {
            if (_itemLength == _items.Length)
            {
                Array.Resize(ref _items, Math.Max(1, _itemLength << 1));
            }
            rule._conditionalObj = this;
            _items[_itemLength++] = rule;
        }

        /// <summary>
        /// Each rule's data is cleaned up before the base removal runs.
        /// </summary>
        internal override void RemoveInternal()
        {
            for (int i = 0; i < _itemLength; ++i)
            {
                _items[i].CleanupDataAfterRemoved();
            }

            base.RemoveInternal();
        }

        /// <summary>
        /// Runs the same per-rule cleanup as RemoveInternal, then clears the base cache.
        /// </summary>
        internal override void CleanupCacheData()
        {
            for (int i = 0; i < _itemLength; ++i)
            {
                _items[i].CleanupDataAfterRemoved();
            }
            base.CleanupCacheData();
        }

        /// <summary>
        /// After the base views are removed, each aggregate view is deleted and its field nulled.
        /// This lets the lazy properties build fresh views on the next read.
        /// </summary>
        internal override void RemoveExpressionViews()
        {
            base.RemoveExpressionViews();

            if (_expressionViewAllValues != null) { _expressionViewAllValues.Delete(); _expressionViewAllValues = null; }

            if (_expressionViewMin != null) { _expressionViewMin.Delete(); _expressionViewMin = null; }
            if (_expressionViewMax != null) { _expressionViewMax.Delete(); _expressionViewMax = null; }
            if (_expressionViewAvg != null) { _expressionViewAvg.Delete(); _expressionViewAvg = null; }
            if (_expressionViewStd != null) { _expressionViewStd.Delete(); _expressionViewStd = null; }
        }

        /// <summary>
        /// After the base add, the formatting of built-in rules is interned.
        /// </summary>
        internal sealed override void AddNewItem(CfRule item)
        {
            base.AddNewItem(item);

            if (item is BuiltInCfRule builtInRule && builtInRule._formatting != null) builtInRule._formatting.Intern();
        }

        /// <summary>
        /// Builds a formula over the union of all formatted ranges. None gives the bare union. With
        /// isPercent, it builds IF(INT(COUNT(u)*k)&gt;0, LARGE or SMALL(u, INT(COUNT(u)*k)), MAX or
        /// MIN(u)). LARGE selects the LARGE/MAX pair, and any other func selects SMALL/MIN.
        /// </summary>
        internal Expression GetAggregateExpression(AggregateFunction func, double kAsPercentage = double.NaN, bool isPercent = false)
        {
            var ws = _rangeItems._worksheet;
            var calcEngine = ws._workbookSet._calcEngine;
            var formulaEngine = ws._workbook._formulaEngine;
            if (func == AggregateFunction_None) return calcEngine.GetUnionExpressionForRanges(_refs);
            if (isPercent)
            {
                // For example, with 20 numbers and k 0.1, INT(2) = 2 gives LARGE(u,2). With 5
                // numbers, INT(0.5) = 0 falls back to MAX(u), so at least the extreme value
                // qualifies.
                bool isLarge = func == AggregateFunction.LARGE;
                var ge = calcEngine.GetUnionExpressionForRanges(_refs);
                var e1 = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.COUNT), new Expression[] { ge }, false);
                var e2 = formulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.INT), new Expression[] { MultiplyOperatorExpression.Create(e1, new DoubleExpression(kAsPercentage)) }, false);
                var e3 = formulaEngine.CreateFunction(isLarge ? BuiltInDatas.GetFunction(BuiltinFunction.LARGE) : BuiltInDatas.GetFunction(BuiltinFunction.SMALL), new Expression[] { ge, e2 }, false);
                var e4 = formulaEngine.CreateFunction(isLarge ? BuiltInDatas.GetFunction(BuiltinFunction.MAX) : BuiltInDatas.GetFunction(BuiltinFunction.MIN), new Expression[] { ge }, false);
                var cond = LogicalOperatorExpression<BuiltInDatas.GreaterThanOperator>.Create(e2, IntegerExpression.Create(0));
                return ws._workbook._formulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.IF), new Expression[] { cond, e3, e4 }, false);
            }
            else
            {
                // Otherwise this builds AGGREGATE(func, 6, union[, k]). The function number is
                // func's numeric value, and option 6 makes AGGREGATE ignore error values. k is
                // appended only when it is not NaN.
                Expression[] exprs = double.IsNaN(kAsPercentage)
                    ? new Expression[] { IntegerExpression.Create((int)func), IntegerExpression.Create(6), calcEngine.GetUnionExpressionForRanges(_refs) }
                    : new Expression[] { IntegerExpression.Create((int)func), IntegerExpression.Create(6), calcEngine.GetUnionExpressionForRanges(_refs), new DoubleExpression(kAsPercentage) };
                return formulaEngine.CreateFunction(BuiltInDatas.GetFunction(BuiltinFunction.AGGREGATE), exprs, false);
            }
        }

        /// <summary>
        /// Each rule value that needs evaluation gets a CfExpressionView bound to its range, rule
        /// and value index.
        /// </summary>
        internal sealed override ConditionalExpressionView CreateExpressionView(int rangeIndex, int itemIndex, int valueIndex, Expression expression, bool allValueIsDuplicated)
            => new CfExpressionView(this, rangeIndex, itemIndex, valueIndex, expression, allValueIsDuplicated);
    }
}
