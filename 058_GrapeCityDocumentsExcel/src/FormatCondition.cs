/*
 * Wraps one cell-value, text, time-period, expression, blank or error rule from the sheet's rule
 * list and exposes its operator, formulas, text and date settings through the public condition
 * interface. Each getter casts Rule to the rule class picked by Type or by a type test and reads
 * one member of it. Each setter writes that member back and then calls Refresh. Before storing,
 * the formula setters pass strings that begin with "=" through HasInvalidFormula and
 * IsUnsupportedFormula. Borders, Font and Interior are created lazily; OnDeleted clears them, and
 * so does FromJson, which swaps the rule in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Conditional formatting
    /// </summary>
    internal class FormatCondition : FormatConditionBase, IFormatCondition
    {
        #region 属性成员

        /// <summary>
        /// Lazily created format wrappers. Each is null until its first read and is reset to null
        /// by OnDeleted and FromJson, so the next read builds a fresh object.
        /// </summary>
        private Borders borders;
        private FontFormat font;
        private InteriorFormat interior;
        /// <summary>
        /// create instance
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="sheet"></param>
        /// <param name="conditions"></param>
        public FormatCondition(ConditionalFormatRule2 condition, CellRange sheet, FormatConditionCollection conditions) : base(condition, sheet, conditions) { }

        /// <summary>
        /// Gets an <see cref="IBorders">IBorders</see> object that represents
        /// the borders for the object.
        /// </summary>
        public IBorders Borders
        {
            get
            {
                // Created once on first read and cached; unlike Font, the border wrapper gets null
                // as its second constructor argument.
                if (borders == null)
                {
                    borders = new Borders(this, null);
                }

                return borders;
            }
        }

        /// <summary>
        /// Gets an <see cref="IFont">IFont</see> object that represents
        /// the font for the object.
        /// </summary>
        public IFont Font
        {
            get
            {
                if (font == null)
                {
                    // Unlike Borders and Interior, the font wrapper also receives the owning
                    // workbook taken from Sheet.
                    font = new FontFormat(this, Sheet.Book);
                }

                return font;
            }
        }

        /// <summary>
        /// Gets the interior of an object.
        /// </summary>
        public IInterior Interior
        {
            get
            {
                if (this.interior == null)
                {
                    this.interior = new InteriorFormat(this);
                }
                return this.interior;
            }
        }

        /// <summary>
        /// Gets or sets the first formula for the condition.
        /// </summary>
        public object Formula1
        {
            get
            {
                object value = null;
                // Type decides the rule class and which member holds the first formula: CellValue
                // reads the first entry of Formulas, TextString reads Bounds, TimePeriod reads
                // Priority, and the expression, blank and error types share PriorityIndex. Any
                // other Type leaves the result null.
                switch (this.Type)
                {
                    case FormatConditionType.CellValue:
                        // Formulas[0] is the first operand; AddCellValue in the collection always
                        // stores one, so index 0 exists for rules created there.
                        value = ((CellValueRule)this.Rule).Formulas[0].DisplayValue;
                        break;
                    case FormatConditionType.TextString:
                        value = ((ExpressionRule)this.Rule).Bounds.DisplayValue;
                        break;
                    case FormatConditionType.TimePeriod:
                        value = ((DateOccurringRule)this.Rule).Priority.DisplayValue;
                        break;
                    case FormatConditionType.Expression:
                    case FormatConditionType.BlanksCondition:
                    case FormatConditionType.NoBlanksCondition:
                    case FormatConditionType.ErrorsCondition:
                    case FormatConditionType.NoErrorsCondition:
                        value = ((BlankOrErrorRule)this.Rule).PriorityIndex.DisplayValue;
                        break;
                }
                return value;
            }
            set
            {
                var origValue = value;

                var thecase = this.Type;
                // Only CellValue and Expression values go through the formula checks; text,
                // time-period, blank and error values are converted and stored without them.
                if (thecase == FormatConditionType.CellValue || thecase == FormatConditionType.Expression)
                {
                    // Both checks act only on strings that start with "=", so a plain value such
                    // as 5 passes straight through. If either check reports a problem,
                    // ArgumentException is thrown with the rejected value appended to the message.
                    // Both checks can also throw InvalidFormulaException themselves when
                    // evaluating or compiling the formula fails.
                    if (this.HasInvalidFormula(origValue, this) || this.IsUnsupportedFormula(origValue, AppliesTo.Row, AppliesTo.Column))
                    {
                        throw new ArgumentException(string.Concat(ResourceStrings.ExceptionInvalidArgument2, origValue != null ? origValue.ToString() : null));
                    }
                }

                // Conversion runs after validation, so the checks see the caller's original object
                // while the rule stores the converted form.
                origValue = ValueFormatter.ConvertValue(origValue);
                // Mirrors the getter's dispatch, so a value written here is read back from the
                // same member. For types outside these cases nothing is stored, but Refresh still
                // runs.
                switch (thecase)
                {
                    case FormatConditionType.CellValue:
                        ((CellValueRule)this.Rule).Formulas[0].SetValue(origValue, InvariantFormats.e);
                        break;
                    case FormatConditionType.TextString:
                        ((ExpressionRule)this.Rule).Bounds.SetValue(origValue, InvariantFormats.e);
                        break;
                    case FormatConditionType.TimePeriod:
                        ((DateOccurringRule)this.Rule).Priority.SetValue(origValue, InvariantFormats.e);
                        break;
                    case FormatConditionType.Expression:
                    case FormatConditionType.BlanksCondition:
                    case FormatConditionType.NoBlanksCondition:
                    case FormatConditionType.ErrorsCondition:
                    case FormatConditionType.NoErrorsCondition:
                        ((BlankOrErrorRule)this.Rule).PriorityIndex.SetValue(origValue, InvariantFormats.e);
                        break;
                }

                this.Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the second formula for the condition.
        /// </summary>
        public object Formula2
        {
            get
            {
                // A second formula exists only for CellValue rules whose operator is Between or
                // NotBetween; every other combination reads as null.
                if (this.Type == FormatConditionType.CellValue)
                {
                    if (this.Operator == FormatConditionOperator.Between || this.Operator == FormatConditionOperator.NotBetween)
                    {
                        // A Between rule can still hold a single formula, for example after
                        // Operator was changed from Equal, which leaves Formulas untouched. A
                        // missing second entry therefore returns null instead of indexing past the
                        // end.
                        if (((CellValueRule)this.Rule).Formulas.Count <= 1)
                        {
                            return null;
                        }
                        return ((CellValueRule)this.Rule).Formulas[1].DisplayValue;
                    }
                }

                return null;
            }
            set
            {
                // Writes are ignored, with no Refresh, unless the rule is CellValue with Between
                // or NotBetween, so Operator must be set before Formula2.
                if (this.Type == FormatConditionType.CellValue)
                {
                    if (this.Operator == FormatConditionOperator.Between || this.Operator == FormatConditionOperator.NotBetween)
                    {
                        var origValue = value;
                        // Unlike Formula1, a rejected value here raises NotSupportedException, and
                        // the value is not included in the message.
                        if (this.HasInvalidFormula(origValue, this) || this.IsUnsupportedFormula(origValue, AppliesTo.Row, AppliesTo.Column))
                        {
                            throw new NotSupportedException(ResourceStrings.ExceptionNotSupportedValue2);
                        }

                        origValue = ValueFormatter.ConvertValue(origValue);
                        var val1 = (CellValueRule)this.Rule;
                        // If only one formula is stored, a new ValidationCell is appended at index
                        // 1, anchored at the first row and column of the rule's AppliesTo.
                        // Otherwise the existing second entry is overwritten.
                        if (val1.Formulas.Count <= 1)
                        {
                            var item = new ValidationCell(origValue, InvariantFormats.e, Excel.ValidationType.Custom)
                            {
                                row = val1.AppliesTo.FirstRow,
                                column = val1.AppliesTo.FirstColumn
                            };

                            val1.Formulas.Add(item);
                        }
                        else
                        {
                            val1.Formulas[1].SetValue(origValue, InvariantFormats.e);
                        }

                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="FormatConditionOperator">FormatConditionOperator</see>
        /// value that represents the operator for the format condition.
        /// </summary>
        public FormatConditionOperator Operator
        {
            get
            {
                // Starts at None, which is returned for rules that are not CellValue and for any
                // internal operator outside the eight mapped ones.
                var value = FormatConditionOperator.None;
                if (this.Type == FormatConditionType.CellValue)
                {
                    switch (((CellValueRule)this.Rule).Operator)
                    {
                        case CellIsOperator.Between:
                            value = FormatConditionOperator.Between;
                            break;
                        case CellIsOperator.Equal:
                            value = FormatConditionOperator.Equal;
                            break;
                        case CellIsOperator.GreaterThan:
                            value = FormatConditionOperator.Greater;
                            break;
                        case CellIsOperator.GreaterThanOrEqual:
                            value = FormatConditionOperator.GreaterEqual;
                            break;
                        case CellIsOperator.LessThan:
                            value = FormatConditionOperator.Less;
                            break;
                        case CellIsOperator.LessThanOrEqual:
                            value = FormatConditionOperator.LessEqual;
                            break;
                        case CellIsOperator.NotBetween:
                            value = FormatConditionOperator.NotBetween;
                            break;
                        case CellIsOperator.NotEqual:
                            value = FormatConditionOperator.NotEqual;
                            break;
                    }
                }
                return value;
            }
            set
            {
                // Rules that are not CellValue ignore the assignment and skip Refresh. For
                // CellValue rules, None or any unmapped value throws ArgumentOutOfRangeException
                // before the rule or Refresh is touched.
                if (this.Type == FormatConditionType.CellValue)
                {
                    var val = (CellValueRule)(this.Rule);
                    switch (value)
                    {
                        case FormatConditionOperator.Between:
                            val.Operator = CellIsOperator.Between;
                            break;
                        case FormatConditionOperator.NotBetween:
                            val.Operator = CellIsOperator.NotBetween;
                            break;
                        case FormatConditionOperator.Equal:
                            val.Operator = CellIsOperator.Equal;
                            break;
                        case FormatConditionOperator.NotEqual:
                            val.Operator = CellIsOperator.NotEqual;
                            break;
                        case FormatConditionOperator.Greater:
                            val.Operator = CellIsOperator.GreaterThan;
                            break;
                        case FormatConditionOperator.Less:
                            val.Operator = CellIsOperator.LessThan;
                            break;
                        case FormatConditionOperator.GreaterEqual:
                            val.Operator = CellIsOperator.GreaterThanOrEqual;
                            break;
                        case FormatConditionOperator.LessEqual:
                            val.Operator = CellIsOperator.LessThanOrEqual;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    this.Refresh();
                }
            }
        }

        #endregion

        /// <inheritdoc />
        public override void OnDeleted()
        {
            // Releases this wrapper's references to its rule, its owner and the cached Borders,
            // Font and Interior objects.
            this.Rule = null;
            this.Owner = null;
            borders = null;
            font = null;
            this.interior = null;
        }

        /// <summary>
        /// Gets or sets the time period for the conditional format.
        /// </summary>
        public TimePeriods DateOperator
        {
            get
            {
                // Today is the fallback both when the rule is not a DateOccurringRule and when its
                // stored range matches none of the ten listed cases.
                var value = TimePeriods.Today;
                if (this.Rule is DateOccurringRule)
                {
                    var type = ((DateOccurringRule)this.Rule).PriorityIndex;
                    switch (type)
                    {
                        case DateRangeType.Today:
                            value = TimePeriods.Today;
                            break;
                        case DateRangeType.Yesterday:
                            value = TimePeriods.Yesterday;
                            break;
                        case DateRangeType.Last7Days:
                            value = TimePeriods.Last7Days;
                            break;
                        case DateRangeType.ThisWeek:
                            value = TimePeriods.ThisWeek;
                            break;
                        case DateRangeType.LastWeek:
                            value = TimePeriods.LastWeek;
                            break;
                        case DateRangeType.LastMonth:
                            value = TimePeriods.LastMonth;
                            break;
                        case DateRangeType.Tomorrow:
                            value = TimePeriods.Tomorrow;
                            break;
                        case DateRangeType.NextWeek:
                            value = TimePeriods.NextWeek;
                            break;
                        case DateRangeType.NextMonth:
                            value = TimePeriods.NextMonth;
                            break;
                        case DateRangeType.ThisMonth:
                            value = TimePeriods.ThisMonth;
                            break;
                    }
                }
                return value;
            }
            set
            {
                // Unlike Operator, an unmapped TimePeriods value is ignored without an exception,
                // yet Refresh still runs; rules of other classes skip both.
                if (this.Rule is DateOccurringRule)
                {
                    var val = (DateOccurringRule)this.Rule;
                    switch (value)
                    {
                        case TimePeriods.Today:
                            val.PriorityIndex = DateRangeType.Today;
                            break;
                        case TimePeriods.Yesterday:
                            val.PriorityIndex = DateRangeType.Yesterday;
                            break;
                        case TimePeriods.Last7Days:
                            val.PriorityIndex = DateRangeType.Last7Days;
                            break;
                        case TimePeriods.ThisWeek:
                            val.PriorityIndex = DateRangeType.ThisWeek;
                            break;
                        case TimePeriods.LastWeek:
                            val.PriorityIndex = DateRangeType.LastWeek;
                            break;
                        case TimePeriods.LastMonth:
                            val.PriorityIndex = DateRangeType.LastMonth;
                            break;
                        case TimePeriods.Tomorrow:
                            val.PriorityIndex = DateRangeType.Tomorrow;
                            break;
                        case TimePeriods.NextWeek:
                            val.PriorityIndex = DateRangeType.NextWeek;
                            break;
                        case TimePeriods.NextMonth:
                            val.PriorityIndex = DateRangeType.NextMonth;
                            break;
                        case TimePeriods.ThisMonth:
                            val.PriorityIndex = DateRangeType.ThisMonth;
                            break;
                    }

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the text string to compare.
        /// </summary>
        public string Text
        {
            get
            {
                string value = null;
                // Returns null for any rule that is not an ExpressionRule, and the setter ignores
                // assignments for such rules.
                if (this.Rule is ExpressionRule)
                {
                    value = ((ExpressionRule)this.Rule).PriorityIndex;
                }

                return value;
            }
            set
            {
                if (this.Rule is ExpressionRule)
                {
                    ((ExpressionRule)this.Rule).PriorityIndex = value;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the comparison operator for the text condition.
        /// </summary>
        public ContainsOperator TextOperator
        {
            get
            {
                // Contains is the fallback when the rule is not an ExpressionRule or when its
                // stored operator is none of the four mapped ones.
                var value = ContainsOperator.Contains;
                if (this.Rule is ExpressionRule)
                {
                    var type = ((ExpressionRule)this.Rule).Priority;
                    switch (type)
                    {
                        case TextRuleOperator.ContainsText:
                            value = ContainsOperator.Contains;
                            break;
                        case TextRuleOperator.NotContains:
                            value = ContainsOperator.DoesNotContain;
                            break;
                        case TextRuleOperator.BeginsWith:
                            value = ContainsOperator.BeginsWith;
                            break;
                        case TextRuleOperator.EndsWith:
                            value = ContainsOperator.EndsWith;
                            break;
                    }
                }
                return value;
            }
            set
            {
                if (this.Rule is ExpressionRule)
                {
                    var val = (ExpressionRule)(this.Rule);
                    // Each case writes the rule's Type and its operator together so the two always
                    // agree. An unmapped value changes neither, but Refresh still runs.
                    switch (value)
                    {
                        case ContainsOperator.Contains:
                            val.Type = ConditionalRuleType.ContainsText;
                            val.Priority = TextRuleOperator.ContainsText;
                            break;
                        case ContainsOperator.DoesNotContain:
                            val.Type = ConditionalRuleType.NotContainsText;
                            val.Priority = TextRuleOperator.NotContains;
                            break;
                        case ContainsOperator.BeginsWith:
                            val.Type = ConditionalRuleType.BeginsWith;
                            val.Priority = TextRuleOperator.BeginsWith;
                            break;
                        case ContainsOperator.EndsWith:
                            val.Type = ConditionalRuleType.EndsWith;
                            val.Priority = TextRuleOperator.EndsWith;
                            break;
                    }

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns true when DataValidation2 finds an error in the formula at the rule's anchor row
        /// and column. Values that are not strings, strings without a leading "=", and a wrapper
        /// with no Range all return false. Any exception from the check is rethrown as
        /// InvalidFormulaException, with the anchor cell and the original message in its text.
        /// </summary>
        private bool HasInvalidFormula(object rule, FormatCondition formatCondContext)
        {
            if (rule is string && rule.ToString().StartsWith("=", StringComparison.Ordinal) && this.Range != null)
            {
                var context = Range.OwnerSheet.Core.CalculationOptions;
                try
                {
                    if (DataValidation2.HasFormulaError(context, rule.ToString(), formatCondContext.AppliesTo.Row, formatCondContext.AppliesTo.Column))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidFormulaException("The condition's formula in " + new CellRange4(formatCondContext.AppliesTo.Row, formatCondContext.AppliesTo.Column, 1, 1) + " is invalid! [" + ex.Message + "]");
                }
            }

            return false;
        }

        /// <summary>
        /// Compiles the formula text without its leading "=" at the given row and column. It
        /// reports the formula as unsupported when the workbook calculation engine's IsRegistered
        /// returns true for the compiled result. A compile failure becomes InvalidFormulaException
        /// naming the cell, and values that are not "=" strings return false.
        /// </summary>
        private bool IsUnsupportedFormula(object value, int row, int column)
        {
            if (value is string && value.ToString().StartsWith("=", StringComparison.Ordinal))
            {
                var context = this.Range.OwnerSheet.Core.CalculationOptions;
                object formula;
                var val = value.ToString();
                try
                {
                    formula = context.CompileFormula(val.StartsWith("=", StringComparison.Ordinal) ? val.Substring(1) : val, row, column, null, false, FormulaContext3.General, true);
                }
                catch (InvalidFormulaException ex)
                {
                    throw new InvalidFormulaException("The condition format's formula in " + new CellRange4(row, column, 1, 1) + " is invalid! [" + ex.Message + "]");
                }

                var rp = this.Range.OwnerSheet.Book.WorkbookModel.CalculationEngine;
                if (rp.IsRegistered(formula))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets the first formula for the condition.
        /// </summary>
        /// <param name="pstrCondition">The first formula for the condition.</param>
        public void FromJson(string pstrCondition)
        {
            // The JSON is parsed into a new rule first, so malformed input or a refused rule kind
            // fails before the sheet's rule list is changed.
            var format = new ConditionalFormatSerializer().ReadRule(this.Sheet.Core as Worksheet3, pstrCondition);
            // Only the rule kinds this class handles are accepted. Average, color scale, unique,
            // top-ten, duplicate, data bar and icon set rules are refused; LoadConditions wraps
            // those in other condition classes.
            if (format.Type == ConditionalRuleType.AboveAverage || format.Type == ConditionalRuleType.ColorScale || format.Type == ConditionalRuleType.UniqueValues || format.Type == ConditionalRuleType.Top10 || format.Type == ConditionalRuleType.DuplicateValues || format.Type == ConditionalRuleType.DataBar || format.Type == ConditionalRuleType.IconSet)
            {
                throw new InvalidOperationException(string.Format(ResourceStrings.ExceptionWrongTypeCFFromJson, "IFormatCondition"));
            }

            // The new rule is inserted at the old rule's position, so its place among the sheet's
            // rules is unchanged. It is also re-anchored to this wrapper's range, replacing any
            // range the JSON carried.
            var idx = this.RuleSet.Rules.IndexOf(this.Rule);
            this.RuleSet.Rules.Remove(this.Rule);
            format.AppliesTo = new RangeList(this.Range.CellRanges);
            this.RuleSet.Rules.Insert(idx, format);
            this.Rule = format;
            // The cached wrappers are cleared so that later reads of Borders, Font and Interior
            // create new objects over the replacement rule.
            borders = null;
            font = null;
            this.interior = null;
            this.Refresh();
        }

        /// <summary>
        /// Returns a string that represents the first formula for the condition.
        /// </summary>
        /// <returns>The first formula for the condition.</returns>
        public string ToJson()
        {
            // Writes only this condition's rule, with the sheet as context, into a string JSON
            // writer and returns the resulting text.
            var val = JsonWriterFactory.CreateString();
            ConditionalFormatSerializer.WriteRule(this.Sheet.Core as Worksheet3, this.Rule, val);
            return val.ToString();
        }
        // end class
    }
}
