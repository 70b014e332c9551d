/*
 * Extends the core conditional-formatting object with internal accessors for its ranges, rules and
 * owning manager, plus helpers that reshape and copy it. IntersectWith narrows the stored ranges
 * to a given reference and drops ranges that do not meet it. CloneWithRangesRules builds a copy
 * through CloneInstance and the virtual CreateNewInstance, then clones each rule into it; it can
 * switch colors to ARGB and passes every rule to the AdjustRuleData hook before adding it. CfUtils
 * holds static helpers for date and time values, rule-type checks, formula text of a CfValue, cell
 * values read from an ExpressionView, and copying style parts between DifferentialFormat and
 * StyleFormat.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SpreadConditionalFormatting : GrapeCity.Spreadsheet.ConditionalFormatting
    {
        /// <summary>
        /// Adjust the spreadjs conidtion data after cloning
        /// </summary>
        internal virtual void AdjustRuleData(CfRule rule) { }

        internal SpreadConditionalFormatting() { }

        internal SpreadConditionalFormatting(FormatConditions cfManager) : base(cfManager) { }

        /// <summary>
        /// Exposes the base class's _itemIndex unchanged.
        /// </summary>
        internal int CfIndex
        {
            get { return this._itemIndex; }
        }

        internal Reference[] RangeReferences
        {
            get
            {
                return _refs;
            }
        }

        /// <summary>
        /// Stores the given array itself, not a copy, so later writes to the caller's array show up
        /// in RangeReferences.
        /// </summary>
        internal void SetRangesReferenceInternal(Reference[] rangeReferences)
        {
            this._refs = rangeReferences;
        }

        /// <summary>
        /// _refs must be non-null. An empty _refs ends as a new empty array.
        /// </summary>
        internal void IntersectWith(Reference rangeReference)
        {
            int length = _refs.Length;
            Reference[] intersectRefs = new Reference[length];
            if (length > 0)
            {
                int nHasIntersectedRef = 0;
                // Walking from the last range to the first stores the kept ranges in reverse
                // order: with ranges A, B, C where B misses, the result is C∩r, A∩r.
                for (int i = length - 1; i >= 0; i--)
                {
                    // A range is kept and clipped when it overlaps the reference. A reference with
                    // Row -1 is tested by column span only, and one with Column -1 by row span
                    // only.
                    if (rangeReference.IsIntersected(ref _refs[i]) ||
                        (rangeReference.Row == -1 && rangeReference.IsColumnIntersected(_refs[i].Column, _refs[i].Column2)) ||
                        (rangeReference.Column == -1 && rangeReference.IsRowIntersected(_refs[i].Row, _refs[i].Row2)))
                    {
                        intersectRefs[nHasIntersectedRef] = _refs[i].IntersectWith(ref rangeReference);
                        nHasIntersectedRef++;
                    }
                    else if (rangeReference.Row == -1 && rangeReference.Column == -1)
                    {
                        // When the reference has both Row and Column at -1, a range that failed
                        // the tests above is still kept, unclipped.
                        intersectRefs[nHasIntersectedRef] = _refs[i];
                        nHasIntersectedRef++;
                    }
                }
                // The array is shrunk to the kept count when something is dropped. With 5 ranges
                // and 2 kept, the length becomes 2.
                if (nHasIntersectedRef < length)
                {
                    Array.Resize(ref intersectRefs, nHasIntersectedRef);
                }
            }
            // Assigned even when nothing was kept, leaving an empty array rather than the old
            // ranges.
            this._refs = intersectRefs;
        }

        /// <summary>
        /// Returns the backing array itself; the code here reads only its first _itemLength
        /// entries, the count GetRuleLength returns.
        /// </summary>
        internal CfRule[] SpreadCommonRules
        {
            get
            {
                return this._items;
            }
        }

        internal int GetRuleLength()
        {
            return this._itemLength;
        }

        /// <summary>
        /// The "as" cast yields null when no manager is set, as after RemoveManager, or when the
        /// manager is of another type.
        /// </summary>
        internal SpreadCfManager FormatConditions
        {
            get
            {
                return this._rangeItems as SpreadCfManager;
            }
        }

        internal void RemoveRule(CfRule cfRule)
        {
            base.RemoveItem(cfRule, false);
        }

        /// <summary>
        /// After this, FormatConditions returns null.
        /// </summary>
        internal void RemoveManager()
        {
            this._rangeItems = null;
        }

        /// <summary>
        /// The result is true whatever AddNewItem does, as long as it does not throw.
        /// </summary>
        internal bool AddSpreadCommonRule(CfRule cfRule)
        {
            base.AddNewItem(cfRule);
            return true;
        }

        internal GrapeCity.Spreadsheet.ConditionalFormatting CloneWithRangesRules(bool toArgbColor = false)
        {
            // The same engine serves as both origin and target, so the copy stays bound to this
            // object's formula engine.
            var engine = GetFormulaEngine();
            // CloneInstance returns whatever CreateNewInstance gives; this base version returns
            // a new plain instance, and a subclass overrides CreateNewInstance for its own type.
            var result = CloneInstance(null, engine, engine);
            // The range array is copied, so later IntersectWith or SetRangesReferenceInternal
            // calls on either object leave the other's array alone.
            result._refs = GrapeCity.CalcEngine.ArrayHelper.Clone(this._refs);
            for (var i = 0; i < _itemLength; i++)
            {
                // Each rule is cloned with the new object as its owner.
                var localCfRule = _items[i].Clone(result, engine, null);
                // In ARGB mode, only data-bar, color and classic rules are switched, each reading
                // colors from its source rule; the first matching case wins and other rule types
                // are left as cloned.
                if (toArgbColor)
                {
                    switch (localCfRule)
                    {
                        case SpreadDataBarCfRule spreadDataBarCfRule:
                            spreadDataBarCfRule.UseArgbColors(this._items[i]);
                            break;
                        case SpreadColorCfRule spreadColorCfRule:
                            spreadColorCfRule.UseArgbColors(this._items[i]);
                            break;
                        case SpreadClassicRule spreadClassicRule:
                            spreadClassicRule.UseArgbColors(this._items[i]);
                            break;
                    }
                }
                // The hook runs before the rule is added, so a subclass can change the rule's data
                // first.
                AdjustRuleData(localCfRule);
                result.AddNewItem(localCfRule);
            }

            // Priorities are copied by index in a second pass, after all rules are added, so the
            // copy ends with the source's values whatever was set while adding.
            for (var i = 0; i < _itemLength; i++)
            {
                result._items[i]._priority = this._items[i]._priority;
            }

            return result;
        }

        /// <summary>
        /// The target object and both engines are ignored; only _pivot is carried over, and ranges
        /// and rules are left to the caller.
        /// </summary>
        internal override GrapeCity.Spreadsheet.ConditionalFormatting CloneInstance(GrapeCity.Spreadsheet.Conditional.ConditionalObjects<CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, CfExecutedResult> targetConditionalObject,
        GrapeCity.CalcEngine.FormulaEngine originEngine, GrapeCity.CalcEngine.FormulaEngine targetEngine)
        {
            var result = CreateNewInstance();
            result._pivot = _pivot;
            return result;
        }

        /// <summary>
        /// Factory that subclasses override so that cloning produces their own type.
        /// </summary>
        internal virtual GrapeCity.Spreadsheet.ConditionalFormatting CreateNewInstance()
        {
            return new SpreadConditionalFormatting();
        }
    }

    internal class CfUtils
    {
        /// <summary>
        /// Bit masks tested against StyleFormat._attributes in CopyToDifferentialFormat; a set bit
        /// means that part of the style is present.
        /// </summary>
        private const int FontAttr = 2;
        private const int BackgroundAttr = 4;
        private const int BorderAttr = 8;
        private const int NumberFormatAttr = 16;

        /// <summary>
        /// value must be non-null. Only a boxed DateTime or TimeSpan is converted; any other type,
        /// a PrimitiveValue included, yields -1. Dates use the worksheet's 1904 and Lotus settings.
        /// </summary>
        public static double GetNumberFromDateTimeOrTimeSpanType(object value, Worksheet worksheet)
        {
            if (value.GetType() == typeof(DateTime))
            {
                return GrapeCity.CalcEngine.CalcHelper.ToNumber((DateTime)value, worksheet.Date1904, worksheet.LotusCompatible);
            }
            else if (value.GetType() == typeof(TimeSpan))
            {
                return GrapeCity.CalcEngine.CalcHelper.ToNumber((TimeSpan)value);
            }
            else
            {
                return -1;
            }
        }

        public static bool IsValueTypeDateTimeOrTimeSpan(object value)
        {
            if (value == null)
                return false;

            // A PrimitiveValue is judged by its type tag, not its CLR type.
            if (value is GrapeCity.CalcEngine.PrimitiveValue pv)
            {
                return pv._valueType == GrapeCity.CalcEngine.ValueType.Date ||
                    pv._valueType == GrapeCity.CalcEngine.ValueType.TimeSpan;
            }
            else if (value.GetType() == typeof(DateTime) ||
                 value.GetType() == typeof(TimeSpan))
            {
                return true;
            }

            return false;
        }



        public static bool IsColorScaleTypeRule(CfRule cfRule)
        {
            return cfRule._ruleType == BaseFormatConditionType.ColorScale;
        }

        public static bool IsDataBarTypeRule(CfRule cfRule)
        {
            return cfRule._ruleType == BaseFormatConditionType.Databar;
        }

        public static bool IsIconSetTypeRule(CfRule cfRule)
        {
            return cfRule._ruleType == BaseFormatConditionType.IconSet;
        }

        /// <summary>
        /// Only the formula text is kept; the cached primitive value and parsed expression are
        /// cleared.
        /// </summary>
        public static void SetFormula(ref CfValue cfValue, string formula, CfValueType type)
        {
            cfValue._importingFormula = formula;

            cfValue._primitiveValue = null;
            cfValue._expression = null;
            cfValue._type = type;
        }

        /// <summary>
        /// With a worksheet, the engine enters a context at the base row and column, in A1 style
        /// when the workbook uses A1, and index wrapping is switched on. Both are restored after
        /// the call. With no worksheet the engine is null and only the stored importing text can be
        /// returned.
        /// </summary>
        public static string GetFormula(CfValue cfValue, Worksheet worksheet = null, int baseRow = 0, int baseColumn = 0)
        {
            var formulaEngine = worksheet != null ? worksheet.Workbook.FormulaEngine : null;
            bool indexWrappingEnabled;
            if (formulaEngine != null)
            {
                formulaEngine.EnterContext(worksheet, baseRow, baseColumn, worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
                indexWrappingEnabled = formulaEngine.IndexesWrappingEnabled;
                formulaEngine.IndexesWrappingEnabled = true;
            }
            else
            {
                indexWrappingEnabled = false;
            }

            var result = GetFormula(cfValue, formulaEngine, worksheet != null);

            if (formulaEngine != null)
            {
                formulaEngine.IndexesWrappingEnabled = indexWrappingEnabled;
                formulaEngine.ExitContext();
            }

            return result;
        }

        /// <summary>
        /// The result is never null: a detached value gives its importing text, or "" when that is
        /// null or empty.
        /// </summary>
        public static string GetFormula(CfValue cfValue, GrapeCity.CalcEngine.FormulaEngine formulaParser, bool isAttachedWorksheet)
        {
            if (isAttachedWorksheet)
                return cfValue.GetFormula(formulaParser);

            // This is not valid for Excel, but keep it for API backwark compatiablity
            if (!string.IsNullOrEmpty(cfValue._importingFormula))
                return cfValue._importingFormula;

            return "";
        }

        /// <summary>
        /// Returns null for an empty cell, an error or any unlisted value type; error is set only
        /// for an error value and is the default otherwise.
        /// </summary>
        public static object GetValue(ExpressionView ev, int row, int column, out GrapeCity.CalcEngine.CalcError error)
        {
            var cv = ev.GetLightweightCell(row, column).Value;
            var pV = (GrapeCity.CalcEngine.PrimitiveValue)cv;
            error = default(GrapeCity.CalcEngine.CalcError);
            if (pV != null)
            {
                switch (pV._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        error = pV._error;
                        return null;
                    case GrapeCity.CalcEngine.ValueType.Boolean:
                        return pV._boolean;
                    case GrapeCity.CalcEngine.ValueType.Text:
                        return pV._text;
                    case GrapeCity.CalcEngine.ValueType.Number:
                        return pV._number;
                    case GrapeCity.CalcEngine.ValueType.Date:
                        return pV._date;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        return pV._timeSpan;
                }
            }
            return null;
        }

        public static void CopyToDifferentialFormat(DifferentialFormat differentialFormat, ref StyleFormat styleFormat, ref GradientFillEffect gradientFillEffect)
        {
            bool hasGradientEffect = false;
            var workbook = differentialFormat._storage._workbookStyleStorage._workbook;
            // A non-empty gradient becomes the fill and takes precedence over the background bit
            // below.
            if (!gradientFillEffect.Equals(Spreadsheet.GradientFillEffect.Empty))
            {
                hasGradientEffect = true;
                differentialFormat.Fill = workbook.Styles.CreateGradientFill(gradientFillEffect);
            }

            // Only flagged parts are copied. For example, _attributes 6 (2|4) copies Font and Fill
            // but not Border or the number format.
            if ((styleFormat._attributes & BackgroundAttr) != 0 && !hasGradientEffect)
                differentialFormat.Fill = styleFormat.Fill;

            if ((styleFormat._attributes & FontAttr) != 0)
                differentialFormat.Font = styleFormat.Font;

            if ((styleFormat._attributes & BorderAttr) != 0)
                differentialFormat.Border = styleFormat.Border;

            if ((styleFormat._attributes & NumberFormatAttr) != 0)
                differentialFormat.NumberFormatRaw = styleFormat.NumberFormat;
        }


        /// <summary>
        /// All four parts are copied without any flag check. gradientFillEffect changes only when
        /// the fill has a gradient; otherwise the caller's value stays.
        /// </summary>
        public static void CopyFromDifferentialFormat(Workbook workbook, DifferentialFormat differentialFormat, ref StyleFormat styleFormat, ref GradientFillEffect gradientFillEffect)
        {
            styleFormat.NumberFormat = new NumberFormat(differentialFormat.NumberFormat);
            styleFormat.Font = differentialFormat.Font;
            styleFormat.Border = differentialFormat.Border;
            styleFormat.Fill = differentialFormat.Fill;
            if (styleFormat.Fill.HasGradientEffect)
                gradientFillEffect = workbook.Styles.GetGradientEffect(styleFormat.Fill);
        }
        /// <summary>
        /// Gives the context row of the match, with its column read the same way below.
        /// </summary>
        public static int GetMatchDataRow(ref GrapeCity.Spreadsheet.Conditional.MatchData matchData)
        {
            return matchData._contextRow;
        }

        public static int GetMatchDataColumn(ref GrapeCity.Spreadsheet.Conditional.MatchData matchData)
        {
            return matchData._contextColumn;
        }
    }
}
