/*
 * Exposes one conditional-format rule through IFormatCondition, reading and replacing the CfRule
 * stored at _conditions[_index] in an array of conditions taken from a FormatConditionsImpl.
 * Getters read the rule's fields, and return null, an empty string or a -1 enum value when the
 * rule is not of the needed kind. Setters change the rule and then call RefreshUI, which redraws
 * the rule's direct references on its worksheet. Modify builds a new rule of the requested kind,
 * fills it from parsed formulas, and swaps it into both the conditional objects and the array
 * slot. Delete removes the rule, re-adds it over any cells left outside the parent's references,
 * and shortens this object's array.
 */
using System;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.API
{
    internal class FormatConditionImpl : IFormatCondition
    {
        /// <summary>
        /// Parent collection; Delete reads its _references and _reference to decide which part of
        /// the rule's area is being cleared.
        /// </summary>
        private FormatConditionsImpl _formatConditionImpl;
        /// <summary>
        /// Set from the parent at construction. Delete replaces it with the shorter array from
        /// Array.Resize, so after a Delete this field and the parent's field no longer refer to the
        /// same array object.
        /// </summary>
        internal ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition[] _conditions;
        /// <summary>
        /// Position of the wrapped rule in _conditions; every member indexes _conditions with it,
        /// so it must stay within the array's bounds.
        /// </summary>
        internal int _index;
        /// <summary>
        /// Style storage handed to the Borders, Font and Interior wrappers, which are built over
        /// the rule's differential format.
        /// </summary>
        internal WorkbookStyleStorage _workbookStyleStorage;

        internal FormatConditionImpl(FormatConditionsImpl formatConditionImpl, int index, WorkbookStyleStorage workbookStyleStorage)
        {
            // Stores the parent and reads its conditions array in one expression, so this object
            // starts out seeing the same condition slots as the parent.
            _conditions = (_formatConditionImpl = formatConditionImpl)._conditions;
            _index = index;
            _workbookStyleStorage = workbookStyleStorage;
        }

        public IRange AppliesTo
        {
            get
            {
                // One reference yields a plain Range; any other count yields a MultiRange with one
                // Range per reference. For example, two references give a MultiRange of two Ranges
                // on the same worksheet.
                var condition = _conditions[_index];
                Reference[] refs = condition.References;
                int length = refs.Length;
                if (length == 1)
                    return new Range(condition._ConditionalObjects._worksheet, refs[0]);
                else
                {
                    var ranges = new Range[length];
                    Worksheet worksheet = condition._ConditionalObjects._worksheet;
                    for (int i = 0; i < length; i++)
                        ranges[i] = new Range(worksheet, refs[i]);
                    return new MultiRange(_conditions[_index]._ConditionalObjects._worksheet, ranges);
                }
            }
        }

        /// <summary>
        /// Finds the top-left cell across all of the rule's references and returns it through the
        /// two out parameters.
        /// </summary>
        internal void GetAnchorCell(out int row, out int column)
        {
            ArrayHelper.FindTopLeft(_conditions[_index].References, out row, out column);
        }

        public IBorders Borders
        {
            get
            {
                // Only rules whose Item is an IDxf have border formatting; for any other rule this
                // returns null. Each call builds a new BordersImpl over the same dxf object.
                IDxf dxf = _conditions[_index].Item as IDxf;
                if (dxf == null)
                    return null;
                return new BordersImpl(_workbookStyleStorage, BordersIndex.All,
                    dxf, false, false);
            }
        }

        public IFont Font
        {
            get
            {
                // Same IDxf check as Borders: null for rules without a differential format,
                // otherwise a new FontImpl over that format.
                IDxf dxf = _conditions[_index].Item as IDxf;
                if (dxf == null)
                    return null;
                return new API.FontImpl(_workbookStyleStorage, dxf, false, false);
            }
        }

        public string Formula1
        {
            // Formula1 reads expression slot 0 of the rule, and Formula2 reads slot 1.
            get { return GetFormula(0); }
        }

        public string Formula2
        {
            get { return GetFormula(1); }
        }

        private string GetFormula(int expressionIndex)
        {
            var condition = _conditions[_index];
            CfRule rule = condition._item;
            var worksheet = condition._ConditionalObjects._worksheet;
            var reference = condition.References[0];
            // The helper gets the worksheet, every reference of the condition and the rule;
            // expressionIndex selects which of the rule's expressions becomes text.
            return FormatConditionalHelper.GetFormula(worksheet, condition.References, rule, expressionIndex);
        }

        public IInterior Interior
        {
            get
            {
                IDxf dxf = _conditions[_index].Item as IDxf;
                if (dxf == null)
                    return null;
                // Same IDxf check as Borders and Font, returning a new FillImpl or null.
                return new API.FillImpl(_workbookStyleStorage, dxf, false, false);
            }
        }

        public string NumberFormat
        {
            get
            {
                var condition = _conditions[_index];
                // A number format is exposed only for non-Custom rules that are ClassicCfRule
                // instances; every other rule reads as null.
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null)
                        return rule.Formatting.NumberFormat;
                }
                return null;
            }
            set
            {
                // The setter ignores non-classic and Custom rules without raising an error and
                // without a refresh; only a stored change triggers RefreshUI.
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null)
                    {
                        rule.Formatting.NumberFormat = value;
                        RefreshUI();
                    }
                }
            }
        }

        public FormatConditionOperator Operator
        {
            get
            {
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null)
                        return (FormatConditionOperator)rule.Operator;
                }
                // -1 is the "no operator" result for Custom or non-classic rules; callers must
                // compare against it, because it is not a named member.
                return (FormatConditionOperator)(-1);
            }
        }

        public ContainsOperator TextOperator
        {
            get
            {
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null)
                    {
                        // The four text rule types map directly to a ContainsOperator.
                        // ContainsErrors, DuplicateValues and any unlisted type fall through to
                        // the -1 result.
                        switch (rule.RuleType)
                        {
                            case ClassicCfRuleType.ContainsErrors:
                            case ClassicCfRuleType.DuplicateValues:
                                break;
                            case ClassicCfRuleType.BeginsWith:
                                return ContainsOperator.BeginsWith;
                            case ClassicCfRuleType.ContainsText:
                                return ContainsOperator.Contains;
                            case ClassicCfRuleType.EndsWith:
                                return ContainsOperator.EndsWith;
                            case ClassicCfRuleType.ContainsNoText:
                                return ContainsOperator.DoesNotContains;
                            case ClassicCfRuleType.CellIs:
                                Operator op = rule.Operator;
                                // A CellIs rule counts as a text rule when its operator is
                                // numerically at or above TextContains. That numeric value is then
                                // reused unchanged as the ContainsOperator result. Only the lower
                                // bound is checked here.
                                if ((FormatConditionOperator)op >= FormatConditionOperator.TextContains)
                                    return (ContainsOperator)op;
                                break;
                        }
                    }
                }
                return (ContainsOperator)(-1);
            }
            set
            {
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null)
                    {
                        // For the four text rule types, the setter rewrites the rule's
                        // BaseFormatConditionType field. A value outside the four listed operators
                        // leaves the type unchanged.
                        ClassicCfRuleType ruleType = rule.RuleType;
                        switch (ruleType)
                        {
                            case ClassicCfRuleType.BeginsWith:
                            case ClassicCfRuleType.ContainsText:
                            case ClassicCfRuleType.EndsWith:
                            case ClassicCfRuleType.ContainsNoText:
                                switch (value)
                                {
                                    case ContainsOperator.BeginsWith:
                                        rule._ruleType = BaseFormatConditionType.BeginsWith;
                                        break;
                                    case ContainsOperator.Contains:
                                        rule._ruleType = BaseFormatConditionType.ContainsText;
                                        break;
                                    case ContainsOperator.DoesNotContains:
                                        rule._ruleType = BaseFormatConditionType.DoesNotContainsText;
                                        break;
                                    case ContainsOperator.EndsWith:
                                        rule._ruleType = BaseFormatConditionType.EndsWith;
                                        break;
                                }
                                break;
                            case ClassicCfRuleType.CellIs:
                                Operator op = rule.Operator;
                                // For CellIs, the operator is replaced only when it already lies
                                // between TextContains and EndsWith. The new value is cast by
                                // number, so a non-text CellIs rule keeps its comparison operator.
                                if ((FormatConditionOperator)op >= FormatConditionOperator.TextContains && (FormatConditionOperator)op <= FormatConditionOperator.EndsWith)
                                    rule.Operator = (Operator)value;
                                break;
                        }
                        // The refresh runs for every classic non-Custom rule, even when neither
                        // branch above changed anything.
                        RefreshUI();
                    }
                }
            }
        }

        public TimePeriods DateOperator
        {
            get
            {
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    // Only TimePeriod rules carry a date operator; all other rules read as -1 and
                    // their setter does nothing.
                    if (rule != null && rule.RuleType == ClassicCfRuleType.TimePeriod)
                        return rule.DateOperator;
                }

                return (TimePeriods)(-1);
            }
            set
            {
                var condition = _conditions[_index];
                if (condition._item._ruleType != BaseFormatConditionType.Custom)
                {
                    var rule = condition._item as ClassicCfRule;
                    if (rule != null && rule.RuleType == ClassicCfRuleType.TimePeriod)
                    {
                        rule.DateOperator = value;
                        RefreshUI();
                    }
                }
            }
        }

        public int Priority
        {
            // Reads the stored priority number directly from the rule.
            get { return _conditions[_index]._item._priority; }
            set
            {
                var rule = _conditions[_index]._item;
                // The change goes through ModifyPriority on the rule's owning range items instead
                // of writing _priority directly.
                rule._conditionalObj._rangeItems.ModifyPriority(rule, value);
                RefreshUI();
            }
        }

        public bool StopIfTrue
        {
            // Reading and writing StopIfTrue both go through the rule's own methods; the setter
            // always refreshes.
            get { return _conditions[_index]._item.GetStopIfTrue(); }
            set
            {
                _conditions[_index]._item.SetStopIfTrue(value);
                RefreshUI();
            }
        }

        public string Text
        {
            get
            {
                var condition = _conditions[_index];
                // Only the four text rule types carry match text, held in value slot 0. A missing
                // value or a non-text primitive gives an empty string, and so does every other
                // rule type.
                switch (condition._item._ruleType)
                {
                    case BaseFormatConditionType.BeginsWith:
                    case BaseFormatConditionType.ContainsText:
                    case BaseFormatConditionType.EndsWith:
                    case BaseFormatConditionType.DoesNotContainsText:
                        PrimitiveValue pv = condition._item.GetValue(0)._primitiveValue;
                        if (pv == null || pv._valueType != ValueType.Text)
                            return "";
                        return pv._text;
                }
                return "";
            }
            set
            {
                // A null or empty value is ignored with no refresh, so text cannot be cleared
                // through this setter.
                if (string.IsNullOrEmpty(value))
                    return;
                var condition = _conditions[_index];
                switch (condition._item._ruleType)
                {
                    case BaseFormatConditionType.BeginsWith:
                    case BaseFormatConditionType.ContainsText:
                    case BaseFormatConditionType.EndsWith:
                    case BaseFormatConditionType.DoesNotContainsText:
                        // The string is stored as a primitive text value in slot 0. For a rule
                        // outside the four text types nothing is stored, but the refresh below
                        // still runs.
                        condition._item.SetValue(0, CfValue.FromPrimitiveValue((string)value));
                        break;
                }
                RefreshUI();
            }
        }

        public FormatConditionType Type
        {
            get
            {
                CfRule rule = _conditions[_index]._item;
                BaseFormatConditionType ruleType = rule._ruleType;
                // The four text types collapse to TextString, and Duplicate and Unique both report
                // UniqueValues. Every unlisted type is returned by numeric cast of its
                // BaseFormatConditionType.
                switch (ruleType)
                {
                    case BaseFormatConditionType.BeginsWith:
                    case BaseFormatConditionType.ContainsText:
                    case BaseFormatConditionType.EndsWith:
                    case BaseFormatConditionType.DoesNotContainsText:
                        return FormatConditionType.TextString;
                    case BaseFormatConditionType.DuplicateValues:
                    case BaseFormatConditionType.UniqueValues:
                        return FormatConditionType.UniqueValues;
                    case BaseFormatConditionType.CellIs:
                        // A CellIs rule is cast directly to ClassicCfRule here. An operator from
                        // TextContains to EndsWith reports TextString; any other operator reports
                        // CellValue.
                        Operator op = ((ClassicCfRule)rule)._operator;
                        if ((FormatConditionOperator)op >= FormatConditionOperator.TextContains && (FormatConditionOperator)op <= FormatConditionOperator.EndsWith)
                            return FormatConditionType.TextString;
                        return FormatConditionType.CellValue;
                }
                return (FormatConditionType)ruleType;
            }
        }

        public void Delete()
        {
            // Copies fields into locals because _conditions is resized further down, while the
            // remaining steps keep using the original array and index.
            FormatConditionsImpl formatConditionsImpl = _formatConditionImpl;
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition[] conditions = _conditions;
            int index = _index;
            Worksheet worksheet = conditions[index].Container.GetWorksheet();
            Reference[] refs = formatConditionsImpl._references;
            var cfs = conditions[index].Container;
            Reference[] clrRefs;
            // A clear region is computed when the parent holds a list of references, or when
            // Isoverlapped returns false for its single reference. Otherwise clrRefs stays null
            // and the rule is not re-added.
            if (refs != null || !cfs.Isoverlapped(ref formatConditionsImpl._reference))
            {
                if (refs == null)
                    refs = new Reference[] { formatConditionsImpl._reference };
                Reference[] rgArrs = cfs._refs;
                int rlen = refs.Length;
                // Each parent reference is subtracted in turn from the container's references. If
                // a step leaves nothing (null), the loop stops and clrRefs is null.
                for (int i = 0; i < rlen; i++)
                {
                    rgArrs = ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject.GetRemainedClearRange(rgArrs, refs[i]);
                    if (rgArrs == null)
                        break;
                }
                clrRefs = rgArrs;
            }
            else
                clrRefs = null;
            var rule = conditions[index]._item;
            // The priority is recorded before removal so that a rule re-added over the leftover
            // cells can take it back.
            int currentPriority = rule._priority;
            rule.IncreasePriority();
            worksheet.FormatConditions.RemoveItem(rule, true);
            // Clears the slot in the original array, then shifts the later slots left by one. For
            // length 4 and index 1, slots 2..3 move into 1..2 and the array is resized to 3. For
            // the last index, no copy happens and the resize simply drops it.
            conditions[index] = new ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition();
            int length = _conditions.Length;
            if (index == 0)
                Array.Copy(_conditions, 1, _conditions, 0, length - 1);
            else if (index < length - 1)
                Array.Copy(_conditions, index + 1, _conditions, index, length - index - 1);
            // Array.Resize allocates a new array and stores it only in this object's _conditions
            // field.
            Array.Resize(ref _conditions, length - 1);
            if (clrRefs != null)
            {
                // The rule is added with priority 0 during Add, and the recorded priority is
                // written back right after.
                rule._priority = 0;
                worksheet.FormatConditions.Add(clrRefs, rule, false);
                rule._priority = currentPriority;
            }
            // Redraws every parent reference when a list exists, otherwise the parent's single
            // reference.
            if (refs != null)
                worksheet.RefreshUI(refs, ActionCategory.General);
            else
                worksheet.RefreshUI(ref _formatConditionImpl._reference, ActionCategory.General, null);
        }

        public bool Modify(FormatConditionType type, FormatConditionOperator @operator = FormatConditionOperator.Equal,
            string formula1 = null, string formula2 = null,
            ContainsOperator textOperator = ContainsOperator.Contains,
            TimePeriods dateOperator = TimePeriods.Today)
        {
            var condition = _conditions[_index];
            // The top-left cell of AppliesTo is the anchor from which the formula text for the new
            // rule's values is parsed.
            IRange range = AppliesTo;
            int row = range.Row;
            int col = range.Column;
            var worksheet = condition._ConditionalObjects._worksheet;

            bool textTypeChange = false;
            bool isClassicRule = false;
            CfRule rule;
            switch (type)
            {
                case FormatConditionType.ColorScale:
                    rule = ColorScaleCfRule.Create2ColorScaleCfRule();
                    rule.AutoGenerateValues();
                    if (!string.IsNullOrEmpty(formula1))
                        rule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, ParseInputMode.Auto, CfValueType.None));
                    if (!string.IsNullOrEmpty(formula2))
                        rule.SetValue(1, ConditionalFormatting.GetCfValue(worksheet, row, col, formula2, ParseInputMode.Auto, CfValueType.None));
                    break;
                case FormatConditionType.Databar:
                    // A data bar follows the same pattern: auto values first, then formulas
                    // override slots 0 and 1.
                    rule = new DatabarCfRule();
                    rule.AutoGenerateValues();
                    if (!string.IsNullOrEmpty(formula1))
                        rule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, ParseInputMode.Auto, CfValueType.None));
                    if (!string.IsNullOrEmpty(formula2))
                        rule.SetValue(1, ConditionalFormatting.GetCfValue(worksheet, row, col, formula2, ParseInputMode.Auto, CfValueType.None));
                    break;
                case FormatConditionType.IconSet:
                    // A three-arrow icon set keeps its auto value in slot 0. formula1 fills slot 1
                    // and formula2 fills slot 2, and any parsed value that is not a formula is
                    // retyped as Percent.
                    rule = new IconSetCfRule(IconSetType.ThreeArrows);
                    rule.AutoGenerateValues();
                    {
                        CfValue value;
                        if (!string.IsNullOrEmpty(formula1))
                        {
                            value = ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, ParseInputMode.Auto, CfValueType.None);
                            if (value._type != CfValueType.Formula)
                                value._type = CfValueType.Percent;
                            rule.SetValue(1, value);
                        }
                        if (!string.IsNullOrEmpty(formula2))
                        {
                            value = ConditionalFormatting.GetCfValue(worksheet, row, col, formula2, ParseInputMode.Auto, CfValueType.None);
                            if (value._type != CfValueType.Formula)
                                value._type = CfValueType.Percent;
                            rule.SetValue(2, value);
                        }
                    }
                    break;
                default:
                    // TextString is rewritten to a concrete text type and the matching operator.
                    // Any unlisted textOperator, including BeginsWith, becomes BeginsWith, and the
                    // passed-in operator is replaced in every case.
                    if (type == FormatConditionType.TextString)
                    {
                        textTypeChange = true;
                        switch (textOperator)
                        {
                            case ContainsOperator.Contains:
                                type = FormatConditionType.ContainsText;
                                @operator = FormatConditionOperator.TextContains;
                                break;
                            case ContainsOperator.DoesNotContains:
                                type = FormatConditionType.DoesNotContainsText;
                                @operator = FormatConditionOperator.TextDoesNotContain;
                                break;
                            case ContainsOperator.EndsWith:
                                type = FormatConditionType.EndsWith;
                                @operator = FormatConditionOperator.EndsWith;
                                break;
                            default:
                                type = FormatConditionType.BeginsWith;
                                @operator = FormatConditionOperator.BeginsWith;
                                break;
                        }
                    }
                    isClassicRule = true;
                    // The FormatConditionType is cast by number into ClassicCfRuleType. The
                    // operator and the date operator are stored whatever the type is, including
                    // types that do not use them.
                    rule = new ClassicCfRule((ClassicCfRuleType)type, null);
                    ((ClassicCfRule)rule)._operator = (Operator)@operator;
                    ((ClassicCfRule)rule)._dateOperator = dateOperator;
                    // The new classic rule takes over the existing rule's formatting object
                    // instead of copying it. The old rule's field is set to null once the new rule
                    // replaces it, so the two rules never share one formatting instance.
                    if (condition._item is ClassicCfRule)
                    {
                        ((ClassicCfRule)rule)._formatting = ((ClassicCfRule)condition._item)._formatting;
                    }
                    break;
            }
            if (isClassicRule)
            {
                switch (type)
                {
                    case FormatConditionType.AboveAverageCondition:
                        // For AboveAverage, formula1 holds the number of standard deviations. It
                        // must parse as a number from 0 to 3, or Modify returns false. It is
                        // truncated to an int, so 2.7 becomes 2. On that failure path the old
                        // rule keeps its formatting.
                        var cfvalue = ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, ParseInputMode.Value, CfValueType.Numeric);
                        if (cfvalue.ValueType != CfValueType.Numeric)
                            return false;
                        double d = cfvalue.Value.GetNumber(null, true);
                        if (d > 3 || d < 0)
                            return false;
                        ((ClassicCfRule)rule).StdDev = (int)d;
                        break;
                }
                // Expression rules parse their formulas strictly as formulas. All other classic
                // rules use Auto mode, which accepts either a value or a formula.
                ParseInputMode inputMode = type == FormatConditionType.Expression ? ParseInputMode.Formula : ParseInputMode.Auto;
                if (!string.IsNullOrEmpty(formula1))
                {
                    if (textTypeChange)
                    {
                        // For text rules, a leading '=' makes formula1 a formula; otherwise it is
                        // stored as literal text. For example, "abc" is stored as text, while
                        // "=A1" is parsed as a formula from the anchor cell.
                        if (formula1[0] == '=')
                            rule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, ParseInputMode.Formula, CfValueType.Formula));
                        else
                            rule.SetValue(0, CfValue.FromPrimitiveValue(formula1));
                    }
                    else
                        rule.SetValue(0, ConditionalFormatting.GetCfValue(worksheet, row, col, formula1, inputMode, CfValueType.None));
                }
                // formula2 is parsed with the same mode for every classic rule; text rules take no
                // special path for it.
                if (!string.IsNullOrEmpty(formula2))
                    rule.SetValue(1, ConditionalFormatting.GetCfValue(worksheet, row, col, formula2, inputMode, CfValueType.None));
            }
            // Detaching the old rule's formatting happens only after every early return above. A
            // Modify that returns false therefore leaves the old rule exactly as it was.
            if (isClassicRule && condition._item is ClassicCfRule)
                ((ClassicCfRule)condition._item)._formatting = null;
            var conditionalObjects = condition._ConditionalObjects;
            // Replaces the rule inside the conditional objects first, then updates the array slot,
            // so later property reads on this object see the new rule.
            conditionalObjects.ReplaceItem(condition._item, rule);
            _conditions[_index]._item = rule;
            // Redraws the direct references of the updated slot; the rule's area does not change,
            // so one refresh covers it.
            worksheet.RefreshUI(_conditions[_index].DirectReferences, ActionCategory.General);
            return true;
        }

        public bool Modify(ContainsOperator @operator, string text)
        {
            // The Equal operator passed here has no effect, because the TextString branch of
            // Modify always replaces the operator.
            return Modify(FormatConditionType.TextString,
                FormatConditionOperator.Equal,
                text, null, @operator, TimePeriods.Today);
        }

        public bool Modify(TimePeriods dateOperator)
        {
            // With null formulas no values are parsed; the TimePeriod rule gets only the given
            // date operator.
            return Modify(FormatConditionType.TimePeriod, FormatConditionOperator.Equal,
                null, null, ContainsOperator.Contains, dateOperator);
        }

        public void ModifyAppliesToRange(Reference range)
        {
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition[] conditions = _conditions;

            int index = _index;

            // The old direct references are captured before any change, so both the old area and
            // the new area can be redrawn at the end.
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition con = conditions[index];
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> condObjs = con._ConditionalObjects;
            ConditionalFormatting cfs = conditions[index].Container;
            Reference[] refs = conditions[index].DirectReferences;
            CfRule item = con.Item;

            // When the container holds only this rule, its references are replaced in place and
            // the condition's cached references are reset. Otherwise the rule is removed from the
            // shared container and added again under the new range on its own.
            if (cfs._itemLength == 1)
            {
                condObjs._objList[con._objIndex].ReplaceReferences(new Reference[] { range });
                conditions[index].ResetReferences();
            }
            else
            {
                cfs.RemoveItem(item, false);
                condObjs.Add(range, item, false);
            }

            // Set the last priority
            item.SetLastPriority();

            // Refreshes the old area to clear stale formatting, then the new range to draw the
            // rule there.
            Worksheet sheet = conditions[index].Container.GetWorksheet();
            sheet.RefreshUI(refs, ActionCategory.General);
            sheet.RefreshUI(ref range, ActionCategory.General, null);
        }

        public void ModifyAppliesToRange(string range)
        {
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition[] conditions = _conditions;

            int index = _index;
            // The text is parsed as a comma-separated list of references. A null result makes the
            // call delete the rule instead of moving it.
            Reference[] refs = IO.OpenXml.OpenXmlHelper.ParseSequenceReferences(range, ',', true, false);
            if (refs == null)
            {
                Delete();
                return;
            }

            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.Condition con = conditions[index];
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult> condObjs = con._ConditionalObjects;
            ConditionalFormatting cfs = conditions[index].Container;
            Reference[] dRefs = conditions[index].DirectReferences;
            CfRule item = con.Item;

            // Follows the Reference overload, except that the split path zeroes the priority and
            // passes true to RemoveItem before the rule is re-added. In both overloads
            // SetLastPriority then runs.
            if (cfs._itemLength == 1)
            {
                condObjs._objList[con._objIndex].ReplaceReferences(refs);
                conditions[index].ResetReferences();
            }
            else
            {
                item._priority = 0;
                cfs.RemoveItem(item, true);
                condObjs.Add(refs, item, false);
            }

            // Set the last priority
            item.SetLastPriority();

            Worksheet sheet = conditions[index].Container.GetWorksheet();
            sheet.RefreshUI(dRefs, ActionCategory.General);
            sheet.RefreshUI(refs, ActionCategory.General);
        }

        public void SetFirstPriority()
        {
            // Moves the rule to the first priority through the rule itself, then redraws its area.
            _conditions[_index]._item.SetFirstPriority();
            RefreshUI();
        }

        public void SetLastPriority()
        {
            // Moves the rule to the last priority, then redraws its area.
            _conditions[_index]._item.SetLastPriority();
            RefreshUI();
        }

        internal void RefreshUI()
        {
            var conditions = _conditions;
            int index = _index;
            // Redraws only the condition's direct references, on the worksheet of the condition's
            // container, using the current _index.
            conditions[index].Container.GetWorksheet().RefreshUI(conditions[index].DirectReferences, ActionCategory.General);
        }
    }
}
