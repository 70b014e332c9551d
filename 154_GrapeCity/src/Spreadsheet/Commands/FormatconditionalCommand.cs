/*
 * Adds one conditional-format rule to a set of worksheet ranges. A static Create method fills in
 * only the fields its rule kind needs and fixes that kind. On execution, CreateRule turns those
 * fields into a detached rule object (ClassicCfRuleData, ColorScaleCfRule, DatabarCfRule or
 * IconSetCfRule). Process then adds a matching condition to the range's FormatConditions, puts it
 * at first priority and copies the settings across, resolving threshold texts against the top-left
 * cell of the references. Process is static and is also used by FormatConditionalManagerCommand
 * with rules built elsewhere.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.Spreadsheet.Commands
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class FormatConditionalCommand : MultiRangeCommand
    {
        /// <summary>
        /// Icon set requested for an icon-set rule. Custom means the icons are taken one by one
        /// from _icons, and the rule's size is derived from their count.
        /// </summary>
        internal IconSetType _iconType;
        internal bool _showIconOnly;
        internal bool _reverseIconOrder;

        /// <summary>
        /// Threshold or operand texts, indexed like _valueTypes and, for icon sets,
        /// _isGreaterThans. Which slots are read depends on the kind: slot 0 for expressions and
        /// text rules, 0 and 1 for cell values and data bars, 0 to 2 for a three-colour scale, and
        /// 1 upward for icon sets.
        /// </summary>
        internal string[] _values;
        internal CfValueType[] _valueTypes;
        internal CfIcon[] _icons;
        /// <summary>
        /// Per icon threshold: true gives GreaterThan and false gives GreaterThanOrEqual. Slot 0 is
        /// never read.
        /// </summary>
        internal bool[] _isGreaterThans;

        /// <summary>
        /// Set only by the private constructor; it selects the branch taken in CreateRule.
        /// </summary>
        private FormatConditionType _conditionType;
        /// <summary>
        /// Chooses a three-point or two-point colour scale, and so how many entries of _values,
        /// _valueTypes and _colors are read.
        /// </summary>
        private bool _isThreeColorScale;
        private Color[] _colors;

        /// <summary>
        /// This and the data-bar fields below are read only by the Databar branch of CreateRule.
        /// </summary>
        internal DatabarFillType _barFillType;

        /// <summary>
        /// With None, neither the border type nor the negative border settings are written to the
        /// rule.
        /// </summary>
        internal DatabarBorderType _borderType;

        internal Color _fillColor;

        internal bool _showValue;

        internal DatabarDirection _direction;

        internal Color _borderColor;

        internal Color _negativeFillColor;

        internal Color _negativeBorderColor;

        /// <summary>
        /// When SameAsPositive, _negativeFillColor is not copied, although the type itself is still
        /// set.
        /// </summary>
        internal DatabarNegativeColorType _negativeColorType;

        /// <summary>
        /// Only consulted when _borderType is not None; SameAsPositive skips copying
        /// _negativeBorderColor.
        /// </summary>
        internal DatabarNegativeColorType _negativeBorderColorType;

        internal DatabarAxisPosition _axisPosition;

        internal Color _axisColor;

        /// <summary>
        /// Cell-value comparison. It is converted to Operator by a numeric cast, which relies on
        /// the two enums lining up value for value.
        /// </summary>
        internal FormatConditionOperator _operator;

        /// <summary>
        /// Picks which text-match rule type CreateRule builds. Any value other than Contains,
        /// DoesNotContains and EndsWith yields a BeginsWith rule.
        /// </summary>
        internal ContainsOperator _textOperator;

        internal TimePeriods _dateOperator;
        /// <summary>
        /// Style copied onto classic rules, whose non-empty parts Process later applies to the
        /// added condition. Colour-scale, data-bar and icon-set rules do not use it.
        /// </summary>
        private StyleFormat _styleFormat;

        /// <summary>
        /// Only Top10Bottom makes the rule a bottom-N rule; every other value leaves Bottom false.
        /// </summary>
        internal TopBottom _type;

        internal Int32 _rank;

        internal Boolean _isPercent;

        /// <summary>
        /// Read only when _aboveBellow is AboveStdDev or BelowStdDev.
        /// </summary>
        internal Int32 _numberStdDev;

        internal AboveBelow _aboveBellow;

        /// <summary>
        /// Duplicate turns the rule into a DuplicateValues rule; any other value keeps
        /// UniqueValues.
        /// </summary>
        internal DupeUnique _dupeUnique;

        /// <summary>
        /// Builds a detached rule from the fields for the kind held in _conditionType and passes
        /// the given stop-if-true flag to every rule it makes. Kinds not listed here return null.
        /// The rule is not attached to any range until Process handles it.
        /// </summary>
        public BuiltInCfRule CreateRule(bool _stopIfTrue = false)
        {
            switch (_conditionType)
            {
                case FormatConditionType.AboveAverageCondition:
                    var rule = new ClassicCfRuleData(BaseFormatConditionType.Average);
                    AboveAverageImpl.SetAboveBelow(rule, _aboveBellow);
                    // The standard-deviation count is set only for the two StdDev variants. Plain
                    // above/below-average rules keep the rule's own default.
                    if (_aboveBellow == AboveBelow.AboveStdDev || _aboveBellow == AboveBelow.BelowStdDev)
                    {
                        AboveAverageImpl.SetNumStdDev(rule, _numberStdDev);
                    }

                    rule._stopIfTrue = _stopIfTrue;
                    rule._styleFormat = this._styleFormat;
                    return rule;
                case FormatConditionType.CellValue:
                    // The FormatConditionType value is cast straight to the base rule type. Both
                    // operands are stored as text in _importingFormula at slots 0 and 1, which is
                    // where Process reads them back, so _values must hold two entries.
                    var ccrule = new ClassicCfRuleData((BaseFormatConditionType)_conditionType)
                    {
                        _operator = (Operator)_operator,
                    };
                    var v0 = new CfValue { _importingFormula = _values[0] };
                    ccrule.SetValueDirect(0, v0);
                    var v1 = new CfValue { _importingFormula = _values[1] };
                    ccrule.SetValueDirect(1, v1);
                    ccrule._styleFormat = this._styleFormat;
                    ccrule._stopIfTrue = _stopIfTrue;
                    return ccrule;
                case FormatConditionType.ColorScale:
                    // The point count is 3 or 2, and _values, _valueTypes and _colors must each
                    // have at least that many entries. For example, a two-colour scale reads
                    // indexes 0 and 1 of each array.
                    var ruleCs = new ColorScaleCfRule(_isThreeColorScale ? 3 : 2);
                    var v0Cs = new CfValue { _importingFormula = _values[0], _type = _valueTypes[0] };
                    ruleCs.SetValueDirect(0, v0Cs);
                    ruleCs.SetColor(0, _colors[0]);
                    var v1Cs = new CfValue { _importingFormula = _values[1], _type = _valueTypes[1] };
                    ruleCs.SetValueDirect(1, v1Cs);
                    ruleCs.SetColor(1, _colors[1]);
                    if (_isThreeColorScale)
                    {
                        var v2Cs = new CfValue { _importingFormula = _values[2], _type = _valueTypes[2] };
                        ruleCs.SetValueDirect(2, v2Cs);
                        ruleCs.SetColor(2, _colors[2]);
                    }
                    ruleCs._stopIfTrue = _stopIfTrue;
                    return ruleCs;
                case FormatConditionType.Databar:
                    // The two thresholds go into slots 0 and 1 together with their value types.
                    // Process later re-resolves them against the top-left cell.
                    var ruleDb = new DatabarCfRule(true);
                    var v0Db = new CfValue { _importingFormula = _values[0], _type = _valueTypes[0] };
                    var v1Db = new CfValue { _importingFormula = _values[1], _type = _valueTypes[1] };
                    ruleDb.SetValueDirect(0, v0Db);
                    ruleDb.SetValueDirect(1, v1Db);
                    ruleDb.FillColor = _fillColor;
                    ruleDb.ShowValue = _showValue;
                    DatabarImpl.SetBarFillTypeInternal(ruleDb, _barFillType);
                    ruleDb.BorderColor = _borderColor;
                    // Border type and negative border color are only applied when a border is
                    // drawn; with None the negative border settings are left at the rule's
                    // defaults.
                    if (_borderType != DatabarBorderType.None)
                    {
                        DatabarImpl.SetBorderType(ruleDb, _borderType);
                        if (_negativeBorderColorType != DatabarNegativeColorType.SameAsPositive)
                        {
                            ruleDb.NegativeBorderColor = _negativeBorderColor;
                        }
                        DatabarImpl.SetNegativeBorderColorType(ruleDb, _negativeBorderColorType);
                    }
                    // The negative fill colour is copied only when it differs from the positive
                    // colour, but the colour type is always set afterwards.
                    if (_negativeColorType != DatabarNegativeColorType.SameAsPositive)
                    {
                        ruleDb.NegativeFillColor = _negativeFillColor;
                    }
                    DatabarImpl.SetNegativeColorType(ruleDb, _negativeColorType);
                    ruleDb.AxisColor = _axisColor;
                    ruleDb.AxisPosition = _axisPosition;
                    ruleDb._stopIfTrue = _stopIfTrue;
                    ruleDb.Direction = _direction;
                    return ruleDb;
                case FormatConditionType.Expression:
                    var ruleE = new ClassicCfRuleData(BaseFormatConditionType.Expression);
                    ruleE._styleFormat = this._styleFormat;
                    ruleE._stopIfTrue = _stopIfTrue;
                    var v0E = new CfValue { _importingFormula = _values[0], _type = CfValueType.Formula };
                    ruleE.SetValueDirect(0, v0E);
                    return ruleE;
                case FormatConditionType.IconSet:
                    // For a custom set, the rule is sized from the icon count through
                    // GetIconSetType; for example, 4 icons give a four-icon set. The IconSet
                    // property is then set to the requested type, Custom included.
                    var ruleIso = new IconSetCfRule(_iconType == IconSetType.Custom ? GetIconSetType(_icons.Length) : _iconType);
                    ruleIso.ShowIconOnly = _showIconOnly;
                    ruleIso.IconSet = _iconType;
                    if (_iconType == IconSetType.Custom)
                    {
                        // Custom icons are copied by position, in the order given in _icons.
                        for (int i = 0; i < _icons.Length; i++)
                        {
                            ruleIso.SetIcon(i, _icons[i]);
                        }
                    }
                    // _values may be null, which gives no thresholds at all. Slot 0 is skipped, so
                    // only slots 1 to count-1 get a threshold; for example, three values fill
                    // slots 1 and 2.
                    var count = _values != null ? _values.Length : 0;
                    if (count != 0)
                    {
                        for (int i = 1; i < count; ++i)
                        {
                            var v0IS = new CfValue { _importingFormula = _values[i], _type = _valueTypes[i] };
                            ruleIso.SetValueDirect(i, v0IS);
                            // The operator for each slot comes from the matching _isGreaterThans
                            // entry, so that array must be at least as long as _values.
                            IconCriterionImpl.SetIIconCriterionOperator(ruleIso, i, _isGreaterThans[i] ? Operator.GreaterThan : Operator.GreaterThanOrEqual);
                        }
                    }

                    ruleIso._stopIfTrue = _stopIfTrue;
                   
                        // Reversal runs after the icons and thresholds are set, so it acts on the
                        // fully built rule.
                        if (_reverseIconOrder)
                        {
                            ruleIso.Reverse();
                        }
                    return ruleIso;
                case FormatConditionType.BlanksCondition:
                case FormatConditionType.NoBlanksCondition:
                case FormatConditionType.ErrorsCondition:
                case FormatConditionType.NoErrorsCondition:
                    // The four blank and error kinds carry no values. The FormatConditionType
                    // value is cast straight to the base rule type.
                    var ruleB = new ClassicCfRuleData((BaseFormatConditionType)_conditionType);
                    ruleB._styleFormat = this._styleFormat;
                    ruleB._stopIfTrue = _stopIfTrue;
                    return ruleB;
                case FormatConditionType.TextString:
                    BaseFormatConditionType baseType;
                    switch (_textOperator)
                    {
                        case ContainsOperator.Contains:
                            baseType = BaseFormatConditionType.ContainsText;
                            break;
                        case ContainsOperator.DoesNotContains:
                            baseType = BaseFormatConditionType.DoesNotContainsText;
                            break;
                        case ContainsOperator.EndsWith:
                            baseType = BaseFormatConditionType.EndsWith;
                            break;
                        default:
                            baseType = BaseFormatConditionType.BeginsWith;
                            break;
                    }
                    // _textOperator is also cast to Operator, and the single operand is taken from
                    // _values[0]; value2 is ignored for text rules.
                    var ruleT = new ClassicCfRuleData(baseType)
                    {
                        _operator = (Operator)_textOperator,
                    };
                    var v0T = new CfValue { _importingFormula = _values[0] };
                    ruleT.SetValueDirect(0, v0T);
                    ruleT._styleFormat = this._styleFormat;
                    ruleT._stopIfTrue = _stopIfTrue;
                    return ruleT;
                case FormatConditionType.TimePeriod:
                    // Time-period rules always use Equal. The period itself comes from
                    // _dateOperator.
                    var ruleTp = new ClassicCfRuleData(BaseFormatConditionType.TimePeriod)
                    {
                        _operator = Operator.Equal,
                        _dateOperator = _dateOperator,
                    };
                    // Process reads _stopIfTrue, which is assigned from the argument two lines
                    // later.
                    ruleTp.StopIfTrue = false;
                    ruleTp._styleFormat = this._styleFormat;
                    ruleTp._stopIfTrue = _stopIfTrue;
                    return ruleTp;
                case FormatConditionType.Top10:
                    var ruleTb = new ClassicCfRuleData(BaseFormatConditionType.Top10)
                    {
                        Rank = _rank,
                        IsPercent = _isPercent,
                        Bottom = _type == TopBottom.Top10Bottom,
                        _styleFormat = this._styleFormat,
                        _stopIfTrue = _stopIfTrue,
                    };
                    return ruleTb;
                case FormatConditionType.UniqueValues:
                    // The rule is created as UniqueValues, and its _ruleType is then overwritten
                    // with DuplicateValues when requested. Process handles both types in one
                    // branch and copies _ruleType across.
                    var ruleU = new ClassicCfRuleData(BaseFormatConditionType.UniqueValues) { StopIfTrue = false, _ruleType = _dupeUnique == DupeUnique.Duplicate ? BaseFormatConditionType.DuplicateValues : BaseFormatConditionType.UniqueValues , _styleFormat = this._styleFormat, _stopIfTrue = _stopIfTrue};
                    return ruleU;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Only the icon count matters: 4 gives FourArrows, 5 gives FiveArrows, and any other
        /// count, 3 included, gives ThreeTrafficLights1.
        /// </summary>
        private IconSetType GetIconSetType(int count)
        {
            switch (count)
            {
                case 4: return IconSetType.FourArrows;
                case 5: return IconSetType.FiveArrows;
                default: return IconSetType.ThreeTrafficLights1;
            }
        }

        /// <summary>
        /// Expression rule whose formula is the only value read, stored as _values[0].
        /// </summary>
        public static FormatConditionalCommand CreateFormulaRuleCommand(Worksheet worksheet, Reference[] references, string formula, StyleFormat styleFormat)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.Expression, worksheet, references);
            command._styleFormat = styleFormat;
            command._values = new string[] { formula };
            return command;
        }

        /// <summary>
        /// Needs no values; only the duplicate/unique choice and the style are used.
        /// </summary>
        public static FormatConditionalCommand CreateUniqueValuesRuleCommand(Worksheet worksheet, Reference[] references, DupeUnique dupeUnique, StyleFormat styleFormat)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.UniqueValues, worksheet, references);
            command._styleFormat = styleFormat;
            command._dupeUnique = dupeUnique;
            return command;
        }

        /// <summary>
        /// The standard-deviation count is stored in every case but is read only for the StdDev
        /// variants.
        /// </summary>
        public static FormatConditionalCommand CreateAverageRuleCommand(Worksheet worksheet, Reference[] references, AboveBelow aboveBellow, int _numberStdDev, StyleFormat styleFormat)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.AboveAverageCondition, worksheet, references);
            command._aboveBellow = aboveBellow;
            command._styleFormat = styleFormat;
            command._numberStdDev = _numberStdDev;
            return command;
        }

        /// <summary>
        /// Rank and isPercent are copied onto the rule unchanged; type only decides whether Bottom
        /// is set.
        /// </summary>
        public static FormatConditionalCommand CreateTopBotomRuleCommand(Worksheet worksheet, Reference[] references, TopBottom type, bool isPercent, int rank, StyleFormat styleFormat)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.Top10, worksheet, references);
            command._type = type;
            command._isPercent = isPercent;
            command._styleFormat = styleFormat;
            command._rank = rank;
            return command;
        }

        /// <summary>
        /// Shared by the cell-value, text, time-period and blank/error kinds. cfType picks the
        /// branch in CreateRule, and each branch reads only what it needs. For example, TextString
        /// uses textOperator and value1, TimePeriod uses only dateOperator, and the blank/error
        /// kinds use only the style.
        /// </summary>
        public static FormatConditionalCommand CreateCellValueCfRuleCommand(Worksheet worksheet, Reference[] references,
            FormatConditionType cfType, FormatConditionOperator cellOperator, string value1, string value2,
            ContainsOperator textOperator, TimePeriods dateOperator, StyleFormat styleFormat)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(cfType, worksheet, references);
            command._values = new string[] { value1, value2 };
            command._operator = cellOperator;
            command._textOperator = textOperator;
            command._dateOperator = dateOperator;
            command._styleFormat = styleFormat;
            return command;
        }

        /// <summary>
        /// The arrays are kept by reference, not copied. CreateRule reads indexes 0 and 1 of values
        /// and valueTypes.
        /// </summary>
        public static FormatConditionalCommand CreateDatabarCfRuleCommand(Worksheet worksheet, Reference[] references,
            string[] values, CfValueType[] valueTypes,
            DatabarFillType barFillType, Color fillColor, DatabarBorderType borderType, Color borderColor,
            DatabarNegativeColorType negativeColorType, Color negativeFillColor,
            DatabarNegativeColorType negativeBorderColorType, Color negativeBorderColor,
            DatabarAxisPosition axisPosition, Color axisColor, bool showValue,
            DatabarDirection direction)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.Databar, worksheet, references);
            command._values = values;
            command._valueTypes = valueTypes;
            command._barFillType = barFillType;
            command._fillColor = fillColor;
            command._borderType = borderType;
            command._borderColor = borderColor;
            command._negativeColorType = negativeColorType;
            command._negativeFillColor = negativeFillColor;
            command._negativeBorderColorType = negativeBorderColorType;
            command._negativeBorderColor = negativeBorderColor;
            command._axisPosition = axisPosition;
            command._showValue = showValue;
            command._direction = direction;
            command._axisColor = axisColor;
            return command;
        }

        /// <summary>
        /// The constructor is private, so commands are made only through the static Create methods,
        /// each of which fixes the condition kind.
        /// </summary>
        FormatConditionalCommand(FormatConditionType t, Worksheet worksheet, Reference[] references)
            : base(worksheet, references)
        {
            this._conditionType = t;
        }

        /// <summary>
        /// colors must line up with values and valueTypes and hold 3 entries when isThreeColor is
        /// true, otherwise 2.
        /// </summary>
        public static FormatConditionalCommand CreateColorScaleCfRuleCommand(Worksheet worksheet, Reference[] references,
            bool isThreeColor, string[] values, CfValueType[] valueTypes, Color[] colors)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.ColorScale, worksheet, references);
            command._isThreeColorScale = isThreeColor;
            command._values = values;
            command._valueTypes = valueTypes;
            command._colors = colors;
            return command;
        }

        /// <summary>
        /// values, valueTypes and isGreaterThans are indexed together, with slot 0 unused. icons is
        /// read only when iconType is Custom.
        /// </summary>
        public static FormatConditionalCommand CreateIconSetCfRuleCommand(Worksheet worksheet, Reference[] references,
            IconSetType iconType, bool showIconOnly, bool reverseIconOrder, string[] values, CfValueType[] valueTypes,
            CfIcon[] icons, bool[] isGreaterThans)
        {
            FormatConditionalCommand command = new FormatConditionalCommand(FormatConditionType.IconSet, worksheet, references);
            command._iconType = iconType;
            command._showIconOnly = showIconOnly;
            command._reverseIconOrder = reverseIconOrder;
            command._values = values;
            command._valueTypes = valueTypes;
            command._icons = icons;
            command._isGreaterThans = isGreaterThans;
            return command;
        }

        /// <summary>
        /// Does nothing when the rule is not a ClassicCfRuleData, because the as-cast in Process
        /// then yields null. This means only rules carrying a style format pass one on.
        /// </summary>
        private static void SetStyleFormatting(ClassicCfRule cfRule, ClassicCfRuleData ruleData)
        {
            if (ruleData == null) return;
            SetCellFormatting(cfRule, ref ruleData._styleFormat);
        }

        /// <summary>
        /// Adds a new condition to the range for references, puts it at first priority and copies
        /// the rule's settings into it. r and c are the top-left cell of the references; they serve
        /// as the context cell when colour-scale, data-bar and icon-set thresholds are resolved
        /// through GetCfValue. Rule types not listed in the switch add nothing.
        /// </summary>
        internal static void Process(Worksheet worksheet, Reference[] references, BuiltInCfRule rule)
        {
            var range = worksheet.Range(references);
            var fc = ((FormatConditionsImpl)range.FormatConditions);
            int r, c;
            ArrayHelper.FindTopLeft(references, out r, out c);
            switch (rule._ruleType)
            {
                case BaseFormatConditionType.Average:
                    var avrg = ((ClassicCfRule)rule);
                    var avrgFc = fc.AddAboveAverageInternal();
                    avrgFc.SetFirstPriority();
                    avrgFc.StopIfTrue = avrg._stopIfTrue;
                    avrgFc.AboveAverage = avrg.AboveAverage;
                    avrgFc.EqualsIncluded = avrg._equalsIncluded;
                    avrgFc.StdDev = avrg.StdDev;
                    SetStyleFormatting(avrgFc, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.CellIs:
                    // The stored operand texts from slots 0 and 1 are handed over as they are. The
                    // rule's Operator is cast back to FormatConditionOperator.
                    var cell = fc.AddInternal((FormatConditionType)rule._ruleType, (FormatConditionOperator)rule._operator, rule.GetValue(0)._importingFormula, rule.GetValue(1)._importingFormula, ContainsOperator.Contains, TimePeriods.Today) as ClassicCfRule;
                    cell.SetFirstPriority();
                    cell.StopIfTrue = rule._stopIfTrue;
                    SetStyleFormatting(cell, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.BeginsWith:
                case BaseFormatConditionType.ContainsText:
                case BaseFormatConditionType.EndsWith:
                case BaseFormatConditionType.DoesNotContainsText:
                    // Maps the base rule type back to the matching ContainsOperator, the inverse
                    // of the TextString branch in CreateRule.
                    ContainsOperator type = ContainsOperator.BeginsWith;
                    switch (rule._ruleType)
                    {
                        case BaseFormatConditionType.ContainsText: type = ContainsOperator.Contains; break;
                        case BaseFormatConditionType.DoesNotContainsText: type = ContainsOperator.DoesNotContains; break;
                        case BaseFormatConditionType.EndsWith: type = ContainsOperator.EndsWith; break;
                        default: type = ContainsOperator.BeginsWith; break;
                    }
                    var containesText = fc.AddInternal(type, rule.GetValue(0)._importingFormula);
                    containesText.SetFirstPriority();
                    containesText.StopIfTrue = rule._stopIfTrue;
                    SetStyleFormatting(containesText, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.Expression:
                    // Only the formula in slot 0 is passed, with the operator fixed at Equal.
                    var exp = fc.AddInternal(FormatConditionType.Expression, FormatConditionOperator.Equal, rule.GetValue(0)._importingFormula, null, ContainsOperator.Contains, TimePeriods.Today) as ClassicCfRule;
                    exp.SetFirstPriority();
                    exp.StopIfTrue = rule._stopIfTrue;
                    SetStyleFormatting(exp, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.ContainsBlank:
                case BaseFormatConditionType.ContainsNoBlank:
                case BaseFormatConditionType.ContainsErrors:
                case BaseFormatConditionType.ContainsNoErrors:

                    // The four blank and error kinds pass no operands; the rule type alone selects
                    // the condition.
                    var exp2 = fc.AddInternal((FormatConditionType)rule._ruleType, FormatConditionOperator.Equal, null, null, ContainsOperator.Contains, TimePeriods.Today) as ClassicCfRule;
                    exp2.SetFirstPriority();
                    exp2.StopIfTrue = rule._stopIfTrue;
                    SetStyleFormatting(exp2, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.TimePeriod:
                    // The only rule-specific input here is the period taken from _dateOperator.
                    var tp = fc.AddInternal(FormatConditionType.TimePeriod, FormatConditionOperator.Equal, null, null, ContainsOperator.Contains, rule._dateOperator) as ClassicCfRule;
                    tp.SetFirstPriority();
                    tp.StopIfTrue = rule._stopIfTrue;
                    SetStyleFormatting(tp, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.Top10:
                    var t10 = ((ClassicCfRule)rule);
                    var t10Fc = fc.AddTop10Internal();
                    t10Fc.SetFirstPriority();
                    t10Fc.StopIfTrue = rule._stopIfTrue;
                    t10Fc.Rank = t10.Rank;
                    t10Fc.IsPercent = t10._isPercent;
                    t10Fc.Bottom = t10.Bottom;
                    SetStyleFormatting(t10Fc, rule as ClassicCfRuleData);
                    break;
                // Both types share AddUniqueValuesInternal.
                case BaseFormatConditionType.DuplicateValues:
                case BaseFormatConditionType.UniqueValues:
                    var fcDu = fc.AddUniqueValuesInternal();
                    var du = ((ClassicCfRule)rule);
                    fcDu.SetFirstPriority();
                    fcDu.StopIfTrue = du._stopIfTrue;
                    // _ruleType is copied so that a duplicate rule stays a duplicate rule even
                    // though it was added through AddUniqueValuesInternal.
                    fcDu._ruleType = du._ruleType;
                    SetStyleFormatting(fcDu, rule as ClassicCfRuleData);
                    break;
                case BaseFormatConditionType.ColorScale:
                    ColorScaleCfRule colorRule = (ColorScaleCfRule)rule;
                    // The point count comes from the rule, and the third point is copied only when
                    // that count is 3.
                    var css = fc.AddColorScaleInternal(colorRule.ValuesCount);
                    css.SetFirstPriority();
                    css.StopIfTrue = colorRule._stopIfTrue;
                    var o1 = colorRule.GetValue(0);
                    var o2 = colorRule.GetValue(1);
                    // Each stored threshold text is resolved again into a CfValue relative to the
                    // top-left cell. Min and max kinds skip parsing; see GetCfValue.
                    css.SetValue(0, GetCfValue(worksheet, r, c, o1._importingFormula, ParseInputMode.Auto, o1.ValueType));
                    css.SetColor(0, colorRule.GetColor(0));
                    css.SetValue(1, GetCfValue(worksheet, r, c, o2._importingFormula, ParseInputMode.Auto, o2.ValueType));
                    css.SetColor(1, colorRule.GetColor(1));
                    if (colorRule.ValuesCount == 3)
                    {
                        var o3 = colorRule.GetValue(2);
                        css.SetValue(2, GetCfValue(worksheet, r, c, o3._importingFormula, ParseInputMode.Auto, o3.ValueType));
                        css.SetColor(2, colorRule.GetColor(2));
                    }
                    break;
                case BaseFormatConditionType.Databar:
                    // No style format is applied here; the bar's look comes entirely from the
                    // properties copied below.
                    var databarRule = (DatabarCfRule)rule;
                    var db = fc.AddDatabarInternal();
                    db.SetFirstPriority();
                    db.StopIfTrue = databarRule._stopIfTrue;
                    var value0 = databarRule.GetValue(0);
                    var value1 = databarRule.GetValue(1);
                    db.SetValue(0, GetCfValue(worksheet, r, c, value0._importingFormula, ParseInputMode.Auto, value0._type));
                    db.SetValue(1, GetCfValue(worksheet, r, c, value1._importingFormula, ParseInputMode.Auto, value1._type));
                    db.FillColor = databarRule.FillColor;
                    db.ShowValue = databarRule.ShowValue;
                    db.Gradient = databarRule.Gradient;
                    db.BorderColor = databarRule.BorderColor;
                    db.ShowBorder = databarRule.ShowBorder;
                    db.NegativeBorderColor = databarRule.NegativeBorderColor;
                    db.UseNegativeBorderColor = databarRule.UseNegativeBorderColor;
                    db.NegativeFillColor = databarRule.NegativeFillColor;
                    db.UseNegativeFillColor = databarRule.UseNegativeFillColor;
                    db.AxisColor = databarRule.AxisColor;
                    db.AxisPosition = databarRule.AxisPosition;
                    db.Direction = databarRule.Direction;
                    break;
                case BaseFormatConditionType.IconSet:
                    IconSetCfRule iconRule = (IconSetCfRule)rule;
                    var icon = fc.AddIconSetConditionInternal();
                    icon.SetFirstPriority();
                    icon.StopIfTrue = iconRule._stopIfTrue;
                    // Reverse is called only when the two reversal states differ, so the new
                    // condition ends up matching the rule.
                    if (icon.IsReversed() != iconRule.IsReversed())
                    {
                        icon.Reverse();
                    }
                    icon.ShowIconOnly = iconRule.ShowIconOnly;
                    icon.IconSet = iconRule.IconSet;
                    var count = iconRule.GetIconsCount();
                    // Icons are copied only for a custom set. The count taken from the rule also
                    // bounds the threshold loop below.
                    if (icon.IconSet == IconSetType.Custom)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            icon.SetIcon(i, iconRule.GetIcon(i));
                        };
                    }
                    if (count != 0)
                    {
                        // As in CreateRule, slot 0 gets no threshold. The greater-than-or-equal
                        // flag is copied onto the resolved value separately from the value itself.
                        for (int i = 1; i < count; ++i)
                        {
                            var o = iconRule.GetValue(i);
                            var v = GetCfValue(worksheet, r, c, o._importingFormula, ParseInputMode.Auto, o._type);
                            v._greaterThanOrEqual = o._greaterThanOrEqual;
                            icon.SetValue(i, v);
                        }
                    } 
                   
                    break;
            }
        }

        /// <summary>
        /// Builds the rule from this command's fields and adds it. Unlike
        /// FormatConditionalManagerCommand, it leaves the existing conditions on the range in
        /// place.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Worksheet worksheet = (Worksheet)(this.Worksheet);
            Reference[] references = GetReferences();
            var rule = this.CreateRule();
            Process(worksheet, references, rule);
            worksheet.RefreshUI(references, ActionCategory.ConditionalFormatting);
        }

        /// <summary>
        /// Min, Max, AutoMin and AutoMax return the static CfValue members without reading formula.
        /// Every other type is parsed by ConditionalFormatting.GetCfValue in the context of the
        /// given cell.
        /// </summary>
        internal static CfValue GetCfValue(Worksheet worksheet, int contextRow, int contextColumn, string formula, ParseInputMode parseInputMode, CfValueType type)
        {
            switch (type)
            {
                case CfValueType.Max:
                    return CfValue.Max;
                case CfValueType.Min:
                    return CfValue.Min;
                case CfValueType.AutoMin:
                    return CfValue.AutoMin;
                case CfValueType.AutoMax:
                    return CfValue.AutoMax;
                default:
                    return ConditionalFormatting.GetCfValue(worksheet, contextRow, contextColumn, formula, parseInputMode, type);
            }
        }

        /// <summary>
        /// Copies only the non-empty parts of the style onto the rule's Formatting, so parts left
        /// empty keep whatever the new condition already had, and an empty style changes nothing.
        /// The number format is applied through its format code.
        /// </summary>
        private static void SetCellFormatting(ClassicCfRule cfRule, ref StyleFormat fmt)
        {
            if (cfRule == null) return;
            if (cfRule != null && !fmt.IsEmpty())
            {
                if (!fmt.NumberFormat.IsEmpty())
                {
                    cfRule.Formatting.NumberFormat = fmt.NumberFormat.FormatCode;
                }
                if (!fmt.Font.IsEmpty())
                {
                    cfRule.Formatting.Font = fmt.Font;
                }
                if (!fmt.Border.IsEmpty())
                {
                    cfRule.Formatting.Border = fmt.Border;
                }
                if (!fmt.Fill.IsEmpty())
                {
                    cfRule.Formatting.Fill = fmt.Fill;
                }
            }
        }

        protected internal override void SaveUndoStateCore()
        {
        }
    }
}
