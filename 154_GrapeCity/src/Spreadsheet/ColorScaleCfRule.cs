/*
 * Implements a color-scale conditional format rule that maps each numeric cell onto a gradient
 * between two or three colors. `_length` (2 or 3) sets how many threshold values and colors are
 * active, and every accessor, matcher and exporter checks it before it touches the third slot. At
 * render time `IsMatchedInternal` accepts only finite numbers. `ApplyFormat` then calls
 * `MatchColor`, which resolves the thresholds for the cell, sorts them and blends the two
 * neighbouring colors. Thresholds and colors are loaded from OpenXML or BIFF12 import or from
 * `AutoGenerateValues`, and `Export` writes them back out as a `colorScale` element.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    using ValueType = GrapeCity.CalcEngine.ValueType;

    /// <summary>
    /// Represents an conditional format rule of color-scale type.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ColorScaleCfRule : BuiltInCfRule
    {
        /// <summary>
        /// The colors are stored separately from the thresholds, and `_color1` belongs to whichever
        /// threshold resolves lowest in `MatchColor`.
        /// </summary>
        private Color _color1, _color2, _color3;
        /// <summary>
        /// The third threshold is used only while `_length` is 3. Otherwise it is kept at
        /// `CfValue.Default`.
        /// </summary>
        internal CfValue _value3;

        /// <summary>
        /// The number of active threshold/color pairs. The factories and `ChangeScales` set it to 2
        /// or 3, and the import methods set it from the number of values read.
        /// </summary>
        internal int _length;

        /// <summary>
        /// `_value3` is set to `CfValue.Default` so that a rule created with 2 scales and widened
        /// later by `ChangeScales` starts its third threshold from a known value.
        /// </summary>
        internal ColorScaleCfRule(int colorScales = 2)
            : base(BaseFormatConditionType.ColorScale, true)
        {
            // _value1 and _value2 are initialized as the default value of CfValue by default constructor.
            _value3 = CfValue.Default;
            _length = colorScales;
        }

        /// <summary>
        /// Creates a 2-color color scale cf rule.
        /// </summary>
        /// <returns>A 2-color color scale cf rule.</returns>
        public static ColorScaleCfRule Create2ColorScaleCfRule()
        {
            ColorScaleCfRule rule = new ColorScaleCfRule(2);

            return rule;
        }

        /// <summary>
        /// Creates a 3-color color scale cf rule.
        /// </summary>
        /// <returns>A 3-color color scale cf rule.</returns>
        public static ColorScaleCfRule Create3ColorScaleCfRule()
        {
            ColorScaleCfRule rule = new ColorScaleCfRule(3);

            return rule;
        }

        /// <summary>
        /// The colors are copied directly. `_value3` is copied as it is when both engines are the
        /// same, and is cloned into the target engine when they differ, because its expression must
        /// belong to the engine that will evaluate it.
        /// </summary>
        internal ColorScaleCfRule(ColorScaleCfRule referCfRule,
            ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject,
            FormulaEngine originEngine, FormulaEngine targetEngine)
            : base(referCfRule, targetConditionalObject, originEngine, targetEngine, false)
        {
            _color1 = referCfRule._color1;
            _color2 = referCfRule._color2;
            _color3 = referCfRule._color3;

            if (originEngine == targetEngine)
            {
                _value3 = referCfRule._value3;
            }
            else
            {
                _value3 = referCfRule._value3.Clone(originEngine, targetEngine);
            }

            _length = referCfRule._length;
        }

        /// <summary>
        /// Creates a cloned rule for the conditional formatting.
        /// </summary>
        /// <param name="targetConditionalObject">The target <see cref="ConditionalFormatting"/> which owns the result rule object.</param>
        /// <param name="originEngine">The origin management object of the references in the result <see cref="CfValue"/>.</param>
        /// <param name="targetEngine">The target management object of the references of the result <see cref="CfValue"/>.</param>
        /// <returns>A cloned rule for the conditional formatting.</returns>
        internal protected override CfRule Clone(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            // Delegates to the copy constructor, which copies the colors, `_value3` and `_length`
            // itself.
            return new ColorScaleCfRule(this, targetConditionalObject, originEngine, targetEngine);
        }

        internal sealed override void SetStopIfTrue(bool stopIfTrue)
        {
            //does nothing.
        }

        /// <inheritdoc/>
        public sealed override int ValuesCount
        {
            // The setter ignores assignments, so the count changes only through `_length`.
            get { return _length; }
            internal set { }
        }

        /// <summary>
        /// Accepts only 2 or 3; any other count, or the current count, leaves the rule unchanged.
        /// Shrinking to 2 resets the third threshold and color, so widening back to 3 starts from
        /// those defaults rather than the old values.
        /// </summary>
        internal void ChangeScales(int colorScales)
        {
            if (_length == colorScales)
            {
                return;
            }

            if (colorScales == 2)
            {
                _value3 = CfValue.Default;

                _color3 = Color.AutoInternal;
                _length = colorScales;
            }
            else if (colorScales == 3)
            {
                _length = colorScales;
            }
        }

        /// <summary>
        /// The third slot is allowed for here even when `_length` is 2.
        /// </summary>
        protected sealed override int MaxValuesCount { get { return 3; } }

        /// <inheritdoc/>
        public sealed override CfValue GetValue(int index)
        {
            // Index 2 returns `Undefined` on a 2-color rule, and so does any index outside 0 to 2.
            switch (index)
            {
                case 0:
                    return _value1;
                case 1:
                    return _value2;
                case 2:
                    return (_length == 3) ? _value3 : CfValue.Undefined;
                default:
                    return CfValue.Undefined;
            }
        }

        /// <inheritdoc/>
        public override bool SetValue(int index, CfValue value)
        {
            // `AutoMin` and `AutoMax` are rejected here in addition to invalid values. The checks
            // short-circuit, so a rejected value never reaches `SetValueDirect` and the rule is
            // left unchanged.
            return (!value.IsInvalid(this)) && value.ValueType != CfValueType.AutoMin && value.ValueType != CfValueType.AutoMax && SetValueDirect(index, value);
        }

        internal sealed override bool SetValueDirect(int index, CfValue value)
        {
            // A relative reference is converted to absolute form through the owning engine, which
            // requires the rule to be attached to a conditional object. A detached rule stores the
            // expression as given.
            if (value._expression != null && value._expression.ContainsRelativeReference() && _conditionalObj != null)
            {
                value._expression = value._expression.ToAbsoluteExpression(_conditionalObj.GetFormulaEngine());
            }

            switch (index)
            {
                case 0:
                    // The cached data for this index is dropped only when the old value needed the
                    // calc engine, before the old value is overwritten.
                    if (_value1.RequiresUsingCalcEngine())
                    {
                        _conditionalObj?.RemoveCachedData(this, index);
                    }

                    _value1 = value;

                    return true;
                case 1:
                    if (_value2.RequiresUsingCalcEngine())
                    {
                        _conditionalObj?.RemoveCachedData(this, index);
                    }

                    _value2 = value;

                    return true;
                case 2:
                    // The third threshold can be written only on a 3-color rule. On a 2-color rule
                    // the method returns false, just as it does for any other index.
                    if (_length == 3)
                    {
                        if (_value3.RequiresUsingCalcEngine())
                        {
                            _conditionalObj?.RemoveCachedData(this, index);
                        }

                        _value3 = value;

                        return true;
                    }
                    else return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Gets the color of a color scale cf rule's color component by its index.
        /// </summary>
        /// <param name="index">The zero-based index of the color component.</param>
        /// <returns>The color of a color scale cf rule's color component when the component exists; otherwise, the default color which means <see cref="Colors.Automatic"/>.</returns>
        public Color GetColor(int index)
        {
            switch (index)
            {
                case 0:
                    return _color1;
                case 1:
                    return _color2;
                case 2:
                    // A 2-color rule reports `AutoInternal` for index 2 even if a third color was
                    // stored earlier.
                    return (_length == 3) ? _color3 : Color.AutoInternal;
                default:
                    return Color.AutoInternal;
            }
        }

        /// <summary>
        /// Sets the color of a color scale cf rule's color component by its index.
        /// </summary>
        /// <param name="index">The zero-based index of the color component.</param>
        /// <param name="color">The <see cref="Color"/> value used to set the color of a color scale cf rule's color component.</param>
        public void SetColor(int index, Color color)
        {
            switch (index)
            {
                case 0:
                    _color1 = color;
                    break;
                case 1:
                    _color2 = color;
                    break;
                case 2:
                    // Writes to index 2 on a 2-color rule, and any index outside 0 to 2, are
                    // silently ignored.
                    if (_length == 3)
                    {
                        _color3 = color;
                    }

                    break;
            }
        }

        internal sealed override bool RequiresUsingCalcEngine()
        {
            // All three thresholds are checked whatever `_length` is.
            return _value1.RequiresUsingCalcEngine() ||
                _value2.RequiresUsingCalcEngine() ||
                _value3.RequiresUsingCalcEngine();
        }

        internal sealed override bool ContainFormula(int valueIndex)
        {
            // Any index other than 0 or 1 is answered from `_value3`.
            switch (valueIndex)
            {
                case 0: return _value1.ContainFormula();
                case 1: return _value2.ContainFormula();
                default: return _value3.ContainFormula();
            }
        }

        internal sealed override bool IsMatchedInternal(ref MatchData matchingData)
        {
            // The cell value is refreshed before it is read, so the check sees the cell's current
            // value.
            matchingData.RefreshCellValue();
            PrimitiveValue cellValue = matchingData._cellValue;

            // Only finite numbers match. Text, blanks, errors, infinities and NaN get no color.
            return cellValue._valueType == ValueType.Number && !CoreRT.IsInfinityOrNaN(cellValue._number);
        }

        /// <inheritdoc/>
        internal protected override void ApplyFormat(ref MatchData matchData, ref StyleFormat result)
        {
            // `MatchColor` returns an empty color when a threshold resolves to an empty cell, and
            // in that case the fill is left untouched.
            Color color = MatchColor(_conditionalObj._rangeItems._worksheet, ref matchData);

            if (!color.IsEmpty())
            {
                PatternType patternType = result._fill._patternType;

                // When the current fill already has a real pattern, only its background color is
                // replaced so the pattern is kept. Otherwise a new fill is built from the matched
                // color.
                bool patternFillExists = (patternType != PatternType.Automatic)
                    && (patternType != PatternType.Unused0)
                    && (patternType != PatternType.Unused1)
                    && (patternType != PatternType.Unused2)
                    && (patternType != PatternType.Unused3);

                if (patternFillExists)
                {
                    result._fill._backgroundColor = color;
                }
                else
                {
                    result._fill = new Fill(color);
                }

                // The fill id and attribute bits are changed together with the fill. The
                // attributes are masked with `int.MaxValue`, which clears the highest bit, and
                // then the bit with value 4 is set.
                result._fillId = int.MinValue;

                result._attributes &= int.MaxValue;
                result._attributes |= 4;
            }
        }

        internal Color MatchColor(Worksheet worksheet, ref MatchData matchData)
        {
            double cellValue = matchData._cellValue._number; PrimitiveValue v1, v2, v3; double value1, value2, value3, maxValue; ValueType vt1, vt2, vt3;

            // Each threshold is resolved for the current cell. A number is used as it is. Text
            // becomes `ConditionalFormatting.MinValue` for a Percent value and 0 otherwise. An
            // empty cell returns an empty color, and any other type returns `AutoInternal`.
            v1 = matchData._splitableObj.GetValueInternal(ref matchData, 0); vt1 = v1._valueType;

            switch (vt1)
            {
                case ValueType.EmptyCell:
                    return Color.EmptyInternal;
                case ValueType.Number:
                    value1 = v1._number;
                    break;
                case ValueType.Str:
                    // The resolved value is checked, but the rule's stored `_type` decides the
                    // fallback number.
                    value1 = (_value1._type == CfValueType.Percent) ? (ConditionalFormatting.MinValue._number) : 0;
                    break;
                default:
                    return Color.AutoInternal;
            }

            if (_length == 2)
            {
                v2 = matchData._splitableObj.GetValueInternal(ref matchData, 1); vt2 = v2._valueType;

                switch (vt2)
                {
                    case ValueType.EmptyCell:
                        return Color.EmptyInternal;
                    case ValueType.Number:
                        value2 = v2._number;
                        break;
                    case ValueType.Str:
                        value2 = (_value2._type == CfValueType.Percent) ? (ConditionalFormatting.MinValue._number) : 0;
                        break;
                    default:
                        return Color.AutoInternal;
                }

                // The thresholds are swapped if they arrive reversed, but the colors are not.
                // `_color1` always stays with the lower bound, so reversed thresholds 30 and 10
                // behave like 10 and 30.
                if (value2 < value1)
                {
                    maxValue = value1;
                    value1 = value2;
                }
                else
                {
                    maxValue = value2;
                }

                // The two bound checks come before blending, so a zero-width range never reaches
                // the division. For example, with bounds 10 and 30 and a cell of 15, the blend
                // fraction is (15 - 10) / (30 - 10) = 0.25 toward `_color2`.
                if (cellValue >= maxValue)
                {
                    return _color2;
                }
                else if (cellValue <= value1)
                {
                    return _color1;
                }
                else
                {
                    Workbook workbook = worksheet._workbook;

                    return workbook._workbookSet._colorManager.BlendColor(workbook, ref _color1, ref _color2, (cellValue - value1) / (maxValue - value1));
                }
            }
            else
            {
                v2 = matchData._splitableObj.GetValueInternal(ref matchData, 1); vt2 = v2._valueType;

                switch (vt2)
                {
                    case ValueType.EmptyCell:
                        return Color.EmptyInternal;
                    case ValueType.Number:
                        value2 = v2._number;
                        break;
                    case ValueType.Str:
                        value2 = (_value2._type == CfValueType.Percent) ? (ConditionalFormatting.MinValue._number) : 0;
                        break;
                    default:
                        return Color.AutoInternal;
                }

                v3 = matchData._splitableObj.GetValueInternal(ref matchData, 2); vt3 = v3._valueType;

                switch (vt3)
                {
                    case ValueType.EmptyCell:
                        return Color.EmptyInternal;
                    case ValueType.Number:
                        value3 = v3._number;
                        break;
                    case ValueType.Str:
                        value3 = (_value3._type == CfValueType.Percent) ? (ConditionalFormatting.MinValue._number) : 0;
                        break;
                    default:
                        return Color.AutoInternal;
                }

                // The three thresholds are sorted in place into `value1 <= value2 <= value3`. The
                // branches move the smallest into `value1`, and the final check orders the other
                // two. For example, 50, 10, 30 becomes 10, 50, 30 after swapping 1 and 2, and then
                // 10, 30, 50.
                if (value1 < value2)
                {
                    if (value3 < value1)
                    {
                        Swap(ref value1, ref value3);
                    }
                }
                else if (value2 < value3)
                {
                    Swap(ref value1, ref value2);
                }
                else
                {
                    Swap(ref value1, ref value3);
                }

                if (value3 < value2)
                {
                    Swap(ref value2, ref value3);
                }

                // The bounds are tested before the midpoint, so values at or beyond either end get
                // the end color. Because of this order, neither blend below can divide by zero
                // when two thresholds are equal.
                if (cellValue >= value3)
                {
                    return _color3;
                }

                if (cellValue <= value1)
                {
                    return _color1;
                }

                if (cellValue == value2)
                {
                    return _color2;
                }

                Workbook workbook = worksheet._workbook;

                // For example, with sorted thresholds 10, 30 and 50 and a cell of 40, the cell is
                // above the midpoint, so it blends from `_color2` to `_color3` by (40 - 30) / (50
                // - 30) = 0.5.
                if (cellValue < value2)
                {
                    return workbook._workbookSet._colorManager.BlendColor(workbook, ref _color1, ref _color2, (cellValue - value1) / (value2 - value1));
                }
                else
                {
                    return workbook._workbookSet._colorManager.BlendColor(workbook, ref _color2, ref _color3, (cellValue - value2) / (value3 - value2));
                }
            }
        }

        private void Swap(ref double a, ref double b)
        {
            double tmp = a; a = b; b = tmp;
        }

        /// <summary>
        /// Each threshold that needs the calc engine gets an expression view at its own index, and
        /// the threshold's expression is replaced with the one the view holds. The assert checks
        /// that the view kept the same expression object. The third view is built only for a
        /// 3-color rule.
        /// </summary>
        internal sealed override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
            if (_value1.RequiresUsingCalcEngine())
            {
                expressionViewArray.CreateExpressionView(0, _value1.GetCalcEngineExpression(ConditionalFormatting), true);
                if (_value1._expression != null)
                {
                    Debug.Assert((ReferenceEquals(_value1._expression, expressionViewArray._expressionViews[0]._expression)));
                    _value1._expression = expressionViewArray._expressionViews[0]._expression;
                }
            }

            if (_value2.RequiresUsingCalcEngine())
            {
                expressionViewArray.CreateExpressionView(1, _value2.GetCalcEngineExpression(ConditionalFormatting), true);
                if (_value2._expression != null)
                {
                    Debug.Assert((ReferenceEquals(_value2._expression, expressionViewArray._expressionViews[1]._expression)));
                    _value2._expression = expressionViewArray._expressionViews[1]._expression;
                }
            }

            if (_length == 3 && _value3.RequiresUsingCalcEngine())
            {
                expressionViewArray.CreateExpressionView(2, _value3.GetCalcEngineExpression(ConditionalFormatting), true);
                if (_value3._expression != null)
                {
                    Debug.Assert((ReferenceEquals(_value3._expression, expressionViewArray._expressionViews[2]._expression)));
                    _value3._expression = expressionViewArray._expressionViews[2]._expression;
                }
            }
        }

        internal sealed override void ImportX14DefaultValues()
        {
        }

        internal sealed override void ImportExtraData(XmlReader reader, ImportContext context)
        {
            // `cfvo` and `color` children are counted separately, because the schema lists all the
            // `cfvo` elements first and then all the `color` elements. Any `cfvo` or `color`
            // beyond the third overwrites the third slot.
            int colorIndex = 0, cfvoIndex = 0;

            // Reading stops at the first end element, which closes the `colorScale` element.
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                // Children are told apart by their second letter: `cfvo` has 'f', and every other
                // child is read as a color.
                if (reader.LocalName[1] == 'f')
                {
                    switch (cfvoIndex)
                    {
                        case 0:
                            OpenXmlHelper.ReadCfvo(reader, ref _value1);
                            ++cfvoIndex;
                            break;
                        case 1:
                            OpenXmlHelper.ReadCfvo(reader, ref _value2);
                            ++cfvoIndex;
                            break;
                        default:
                            OpenXmlHelper.ReadCfvo(reader, ref _value3);
                            cfvoIndex = 3;
                            break;
                    }
                }
                else
                {
                    switch (colorIndex)
                    {
                        case 0:
                            OpenXmlHelper.ReadCT_Color(reader, ref _color1);
                            ++colorIndex;
                            break;
                        case 1:
                            OpenXmlHelper.ReadCT_Color(reader, ref _color2);
                            ++colorIndex;
                            break;
                        default:
                            OpenXmlHelper.ReadCT_Color(reader, ref _color3);
                            colorIndex = 3;
                            break;
                    }
                }
            }

            // The active count comes from the number of `cfvo` elements read, capped at 3. The
            // number of colors read does not affect it.
            _length = cfvoIndex;
        }

        internal void ImportBiff12(Biff12RecordVisitor @record,
            int cfTopRow, int cfLeftColumn,
            ref ParsedFormula parsedFormula)
        {
            // The value and color indexes advance independently, each in the order its records
            // appear.
            int valueIndex = 0, colorIndex = 0;

            Color color = default; CfValue value = default;
            while (@record.MoveNextRecord())
            {
                switch (@record.Type)
                {
                    case RecordType.BrtEndColorScale:
                    case RecordType.BrtEndColorScale14:
                        return;

                    case RecordType.BrtCFVO:
                        value.ImportBiff12(@record, cfTopRow, cfLeftColumn, ref parsedFormula);
                        // `_length` is raised before the value is stored, because `SetValueDirect`
                        // rejects index 2 unless `_length` is already 3.
                        _length = valueIndex + 1;
                        SetValueDirect(valueIndex, value);
                        ++valueIndex;
                        // The reused `value` has its expression cleared, so a later record does
                        // not carry this record's expression over.
                        value._expression = null;
                        break;
                    case RecordType.BrtCFVO14:
                        value.ImportBiff12_14(@record, cfTopRow, cfLeftColumn, ref parsedFormula);
                        _length = valueIndex + 1;
                        SetValueDirect(valueIndex, value);
                        ++valueIndex;
                        value._expression = null;
                        break;

                    case RecordType.BrtColor:
                        color.ImportBiff12(@record);
                        // Colors go through `SetColor`, which depends on `_length`. A third color
                        // is therefore kept only if a third value record came before it.
                        SetColor(colorIndex++, color);
                        break;
                    case RecordType.BrtColor14:
                        color.ImportBiff12_14(@record);
                        SetColor(colorIndex++, color);
                        continue;

                    default:
                        continue;
                }
            }
        }

        internal sealed override void Export(XmlWriter writer, ExportContext exportContext, IExtensibleObject<Worksheet> extensionProvider, string id = null)
        {
            writer.WriteStartElement("cfRule");

            // The priority is written with the invariant culture, so the number does not depend on
            // the machine's locale.
            writer.WriteAttributeString("type", CF_RULE_TYPES[15]);
            writer.WriteAttributeString("priority", _priority.ToString(SpreadsheetHelper.InvariantCultureInfo));

            writer.WriteStartElement("colorScale");

            // All `cfvo` elements are written before any `color` element, which matches the order
            // `ImportExtraData` expects when reading them back. `_length` decides whether two or
            // three of each are written.
            if (_length == 2)
            {
                OpenXmlHelper.WriteCfvo(writer, exportContext, ref _value1);
                OpenXmlHelper.WriteCfvo(writer, exportContext, ref _value2);
                OpenXmlHelper.WriteCT_Color(writer, exportContext, "color", _color1);
                OpenXmlHelper.WriteCT_Color(writer, exportContext, "color", _color2);
            }
            else
            {
                OpenXmlHelper.WriteCfvo(writer, exportContext, ref _value1);
                OpenXmlHelper.WriteCfvo(writer, exportContext, ref _value2);
                OpenXmlHelper.WriteCfvo(writer, exportContext, ref _value3);
                OpenXmlHelper.WriteCT_Color(writer, exportContext, "color", _color1);
                OpenXmlHelper.WriteCT_Color(writer, exportContext, "color", _color2);
                OpenXmlHelper.WriteCT_Color(writer, exportContext, "color", _color3);
            }

            writer.WriteEndElement(); // colorScale.

            writer.WriteEndElement(); // cfRule.
        }

        /// <inheritdoc/>
        public sealed override void AutoGenerateValues()
        {
            // Fills in default colors and thresholds for the current count without changing
            // `_length`. A 3-color rule gets Min, the 50th percentile and Max, and a 2-color rule
            // gets Min and Max.
            if (_length == 3)
            {
                _color1 = Color.FromArgb(255, 248, 105, 107);
                _color2 = Color.FromArgb(255, 255, 235, 132);
                _color3 = Color.FromArgb(255, 99, 190, 123);

                _value1 = CfValue.Min;
                _value2 = CfValue.FromPercentile(50);
                _value3 = CfValue.Max;
            }
            else
            {
                _color1 = Color.FromArgb(255, 255, 113, 40);
                _color2 = Color.FromArgb(255, 255, 239, 156);

                _value1 = CfValue.Min;
                _value2 = CfValue.Max;
            }
        }
    }
}
