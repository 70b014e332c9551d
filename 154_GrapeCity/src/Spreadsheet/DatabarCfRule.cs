/*
 * Models a data bar conditional-format rule and maps a cell's number to a signed bar fraction. The
 * rule holds colors, bar direction, axis position, length limits and two threshold values.
 * MatchBarLength reads values 0 and 1 from the match data as the two thresholds, scales the cell
 * value between them and places the axis. IsMatchedInternal limits bars to finite numbers. The
 * rule is read from plain OpenXML dataBar data, from the x14 extension (defaults first, then
 * ImportExcel) and from BIFF12 records. Export writes a cfRule whose extLst may carry a fresh
 * GUID, and ExportExtension reuses that GUID to write the matching x14 rule.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Conditional;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using GrapeCity.Spreadsheet.IO.OpenXml;
using static System.Math;
using KnownColor = System.Drawing.KnownColor;
using ConditionalObject = GrapeCity.Spreadsheet.Conditional.ConditionalObjects<GrapeCity.Spreadsheet.CfRule, GrapeCity.Spreadsheet.ConditionalFormatting, GrapeCity.Spreadsheet.CfExecutedResult>.ConditionalObject;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Hidden from editors. The rule owns exactly two threshold values (see MaxValuesCount) and
    /// ignores stop-if-true.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DatabarCfRule : BuiltInCfRule
    {
        /// <summary>
        /// Colors start as Color.EmptyInternal and get filled only by AutoGenerateValues, the
        /// setters or import. ExportExtension writes the border, negative and axis colors only when
        /// the matching flags ask for them.
        /// </summary>
        private Color _fillColor, _borderColor, _negativeFillColor, _negativeBorderColor, _axisColor;
        private DatabarDirection _direction;
        private DatabarAxisPosition _axisPosition;
        private int _maxLength, _minLength;
        /// <summary>
        /// _useNegativeFillColor and _useNegativeBorderColor hold the inverse of their public
        /// properties. True means the negative bar reuses the positive color, which matches the
        /// negativeBarColorSameAsPositive and negativeBarBorderColorSameAsPositive attributes read
        /// and written below.
        /// </summary>
        private bool _showValue, _showBorder, _gradient, _useNegativeFillColor, _useNegativeBorderColor;

        /// <summary>
        /// The public constructor takes the non-importing defaults: lengths 0..100, with the axis
        /// position left at its default enum value.
        /// </summary>
        public DatabarCfRule() : this(false)
        {
        }

        /// <summary>
        /// Importing starts from lengths 10..90, negative fill same as positive and no axis. The
        /// API path starts from lengths 0..100 instead. Both paths use context direction, negative
        /// border same as positive, value shown, gradient on, empty colors and automatic min/max
        /// thresholds.
        /// </summary>
        internal DatabarCfRule(bool importing) : base(BaseFormatConditionType.Databar, false)
        {
            if(importing)
            {
                _useNegativeFillColor = true;
                _axisPosition = DatabarAxisPosition.None;
                _maxLength = 90;
                _minLength = 10;
            }
            else
            {
                _maxLength = 100;
                _minLength = 0;
            }
            _direction = DatabarDirection.Context;
            _useNegativeBorderColor = true;
            _showValue = _gradient = true;
            _fillColor = _borderColor = _negativeFillColor = _negativeBorderColor = _axisColor = Color.EmptyInternal;
            _value1 = CfValue.AutoMin;
            _value2 = CfValue.AutoMax;
        }

        /// <summary>
        /// Used by Clone. The engines go to the base constructor, and this body copies each data
        /// bar field.
        /// </summary>
        internal DatabarCfRule(DatabarCfRule referCfRule, ConditionalObject targetConditionalObject,
            FormulaEngine originEngine, FormulaEngine targetEngine) : base(referCfRule, targetConditionalObject,
                originEngine, targetEngine, false)
        {
            _fillColor = referCfRule._fillColor;
            _borderColor = referCfRule._borderColor;
            _negativeFillColor = referCfRule._negativeFillColor;
            _negativeBorderColor = referCfRule._negativeBorderColor;
            _axisColor = referCfRule._axisColor;
            _direction = referCfRule._direction;
            _axisPosition = referCfRule._axisPosition;
            _maxLength = referCfRule._maxLength;
            _minLength = referCfRule._minLength;
            _showValue = referCfRule._showValue;
            _showBorder = referCfRule._showBorder;
            _gradient = referCfRule._gradient;
            _useNegativeFillColor = referCfRule._useNegativeFillColor;
            _useNegativeBorderColor = referCfRule._useNegativeBorderColor;
        }

        protected internal override CfRule Clone(ConditionalObject targetConditionalObject, FormulaEngine originEngine,
            FormulaEngine targetEngine)
        {
            return new DatabarCfRule(this, targetConditionalObject, originEngine, targetEngine);
        }

        /// <summary>
        /// Empty override, so stop-if-true requests have no effect on a data bar.
        /// </summary>
        internal sealed override void SetStopIfTrue(bool stopIfTrue)
        {
        }

        /// <summary>
        /// Index 0 is _value1 (the low threshold) and index 1 is _value2 (the high threshold), as
        /// AttachFormulas and the BIFF12 import order show.
        /// </summary>
        protected sealed override int MaxValuesCount => 2;

        public Color FillColor
        {
            get => _fillColor;
            set => _fillColor = value;
        }

        public Color BorderColor
        {
            get => _borderColor;
            set => _borderColor = value;
        }

        public Color NegativeFillColor
        {
            get => _negativeFillColor;
            set => _negativeFillColor = value;
        }

        public Color NegativeBorderColor
        {
            get => _negativeBorderColor;
            set => _negativeBorderColor = value;
        }

        public Color AxisColor
        {
            get => _axisColor;
            set => _axisColor = value;
        }

        public DatabarDirection Direction
        {
            get => _direction;
            set => _direction = value;
        }

        public DatabarAxisPosition AxisPosition
        {
            get => _axisPosition;
            set => _axisPosition = value;
        }

        /// <summary>
        /// Out-of-range values are dropped silently, which keeps 0 &lt;= MinLength &lt;= MaxLength.
        /// Example: with 10 and 90, setting MinLength to 95 does nothing. Set MaxLength to 100
        /// first, and then 95 is accepted.
        /// </summary>
        public int MinLength
        {
            get => _minLength;
            set
            {
                if(value < 0 || value > _maxLength)
                {
                    return;
                }

                _minLength = value;
            }
        }

        /// <summary>
        /// Accepted only when MinLength &lt;= value &lt;= 100. Example: setting 5 while MinLength
        /// is 10 is ignored.
        /// </summary>
        public int MaxLength
        {
            get => _maxLength;
            set
            {
                if(value > 100 || value < _minLength)
                {
                    return;
                }

                _maxLength = value;
            }
        }

        public bool ShowValue
        {
            get => _showValue;
            set => _showValue = value;
        }

        public bool ShowBorder
        {
            get => _showBorder;
            set => _showBorder = value;
        }

        public bool Gradient
        {
            get => _gradient;
            set => _gradient = value;
        }

        /// <summary>
        /// Returns the inverse of the field: true means the negative bar border has its own color
        /// rather than the positive one.
        /// </summary>
        public bool UseNegativeBorderColor
        {
            get => !_useNegativeBorderColor;
            set => _useNegativeBorderColor = !value;
        }

        /// <summary>
        /// Inverse of the field: true means negative bars use NegativeFillColor instead of the
        /// positive fill.
        /// </summary>
        public bool UseNegativeFillColor
        {
            get => !_useNegativeFillColor;
            set => _useNegativeFillColor = !value;
        }

        /// <summary>
        /// Relative references in a threshold formula are rewritten as absolute before the value is
        /// stored. The owner's formula engine is used, or FormulaEngine.DefaultInternal while the
        /// rule is not attached, so the formula no longer depends on the cell it is evaluated for.
        /// </summary>
        public override bool SetValue(int index, CfValue value)
        {
            if(value._expression != null && value._expression.ContainsRelativeReference())
            {
                if(_conditionalObj != null)
                {
                    value._expression = value._expression.ToAbsoluteExpression(_conditionalObj.GetFormulaEngine());
                }
                else
                {
                    value._expression = value._expression.ToAbsoluteExpression(FormulaEngine.DefaultInternal);
                }
            }

            return base.SetValue(index, value);
        }

        /// <summary>
        /// Returns the bar length as a signed fraction, negative for bars on the negative side, and
        /// sets axisPosition to the axis location as a fraction, or NaN when no axis applies. Both
        /// results are NaN when either threshold is neither empty nor a number.
        /// </summary>
        internal double MatchBarLength(ref MatchData matchData, double value, out double axisPosition)
        {
            // An empty threshold counts as 0. Any other non-number ends the calculation with NaN
            // for both outputs.
            PrimitiveValue val0 = matchData._splitableObj.GetValueInternal(ref matchData, 0);
            double value0;
            switch (val0._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                    value0 = 0;
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    value0 = val0._number;
                    break;
                default:
                    axisPosition = double.NaN;
                    return double.NaN;
            }
            
            PrimitiveValue val1 = matchData._splitableObj.GetValueInternal(ref matchData, 1);
            double value1;
            switch (val1._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                    value1 = 0;
                    break;
                case GrapeCity.CalcEngine.ValueType.Number:
                    value1 = val1._number;
                    break;
                default:
                    axisPosition = double.NaN;
                    return double.NaN;
            }
            double result;
            // Equal thresholds leave no range to scale across, so the value is placed only by
            // comparing it with the threshold: below, equal or above.
            if (value1 == value0)
            {
                switch (_axisPosition)
                {
                    // Automatic: a positive threshold gives no axis, a zero threshold puts the
                    // axis at 0.5, and a negative one puts it at 1.
                    case DatabarAxisPosition.Automatic:
                        if (value0 > 0)
                        {
                            axisPosition = double.NaN;
                        }
                        else if (value0 == 0)
                        {
                            axisPosition = 0.5;
                        }
                        else
                        {
                            axisPosition = 1;
                        }

                        break;
                    // Middle returns ±0.5 for a nonzero threshold and 0 for zero, whatever the
                    // cell value. Example: both thresholds 3 give 0.5 for any value. It then jumps
                    // to ret, skipping the comparison below.
                    case DatabarAxisPosition.Middle:
                        axisPosition = 0.5;
                        result = value0 > 0 ? 0.5 : (value0 < 0 ? -0.5 : 0);
                        goto ret;
                    default:
                        axisPosition = double.NaN;
                        break;
                }

                // Example: both thresholds 5 give 0 for value 2, 0.5 for value 5 and 1 for value
                // 7. Both thresholds -5 mirror this to -1, -0.5 and 0.
                if (value0 > 0)
                {
                    result = value < value0 ? 0 : (value > value0 ? 1 : 0.5);
                }
                else if (value0 < 0)
                {
                    result = value < value0 ? -1 : (value > value0 ? 0 : -0.5);
                }
                else
                {
                    // Both thresholds zero: the automatic axis gives -0.5, 0 and 1 for negative,
                    // zero and positive values. Other axis modes give 0, 0.5 and 1.
                    result = value < 0 ? (_axisPosition == DatabarAxisPosition.Automatic ? -0.5 : 0) :
                        (value == 0 ? (_axisPosition == DatabarAxisPosition.Automatic ? 0 : 0.5) : 1);
                }
            }
            else
            {
                double length = -1;
                switch (_axisPosition)
                {
                    // Automatic sorts the thresholds, clamps the value into them and measures from
                    // the axis. Example: thresholds -5 and 15 give length 20 and axis 5 / 20 =
                    // 0.25. Value 5 then yields 0.25, and value -5 yields -0.25.
                    case DatabarAxisPosition.Automatic:
                        if (value0 > value1)
                        {
                            var t = value0;
                            value0 = value1;
                            value1 = t;
                        }

                        if (value < value0)
                        {
                            value = value0;
                        }

                        if (value > value1)
                        {
                            value = value1;
                        }

                        length = value1 - value0;
                        if (value1 > 0 && value0 < 0)
                        {
                            axisPosition = -value0 / length;
                            value0 = 0;
                        }
                        else if (value1 <= 0 && value0 <= 0)
                        {
                            // All thresholds at or below zero put the axis at 1 and measure from
                            // the high end. Example: thresholds -10 and -2 with value -6 give (-6
                            // + 2) / 8 = -0.5.
                            axisPosition = 1;
                            value0 = value1;
                        }
                        else
                        {
                            // Here both sorted thresholds are at or above zero, so there is no
                            // axis and the bar runs from the low threshold. Example: 10 and 30
                            // with value 20 give 0.5.
                            axisPosition = double.NaN;
                        }

                        break;
                    // Middle fixes the axis at 0.5 and spans twice the larger magnitude. Example:
                    // thresholds -5 and 15 give length 30, so value 5 yields 5 / 30 ≈ 0.167.
                    case DatabarAxisPosition.Middle:
                        if (value0 > value1)
                        {
                            var t = value0;
                            value0 = value1;
                            value1 = t;
                        }

                        if (value < value0)
                        {
                            value = value0;
                        }

                        if (value > value1)
                        {
                            value = value1;
                        }

                        axisPosition = 0.5;
                        length = 2 * Max(Abs(value1), Abs(value0));
                        value0 = 0;
                        break;
                    // No axis: the fraction is measured from value0. With reversed thresholds the
                    // value is mirrored around value0. Example: thresholds 10 and 0 with value 5
                    // give length 10, value becomes 15 and the result is 0.5. Value 0 takes the
                    // low branch, length turns -10 and the result is (0 - 10) / -10 = 1. Value 12
                    // gives 0.
                    default:
                        axisPosition = double.NaN;
                        if (value1 < value0)
                        {
                            length = value >= 0 ? value0 - value1 : value1 - value0;
                            if (value >= value0)
                            {
                                value = value0;
                            }
                            else if (value <= value1)
                            {
                                value = value1;
                                length = -length;
                            }
                            else
                            {
                                value = 2 * value0 - value;
                            }
                        }
                        else
                        {
                            // Ordered thresholds: 0 and 10 with value 5 give 0.5, and values
                            // outside clamp to 0 or 1. A negative value flips the length sign.
                            // Example: thresholds -10 and 10 with value -5 give (-5 + 10) / -20 =
                            // -0.25.
                            length = value >= 0 ? value1 - value0 : value0 - value1;
                            if (value < value0)
                            {
                                value = value0;
                            }
                            else if (value > value1)
                            {
                                value = value1;
                            }
                        }
                        break;
                }

                // At this point value0 holds the origin the bar grows from: the axis, the high end
                // or the low threshold, depending on the branch above.
                result = (value - value0) / length;
            }

        // Only when MinLength is not 0 and MaxLength is not 100, the result is kept within the
        // constant bounds 0.1 and 0.9, scaled by the room on the result's side of the axis.
        ret:
            if (_minLength != 0 &&
                _maxLength != 100)
            {
                double min = 0.1, max = 0.9;
                double axisPosition0;
                // With no axis, the whole width counts as the positive side (axisPosition0 = 0).
                // Otherwise the axis is first clamped to 0.1..0.9, which also changes the
                // axisPosition handed back to the caller.
                if (double.IsNaN(axisPosition))
                {
                    axisPosition0 = 0;
                }
                else
                {
                    if (axisPosition > max)
                    {
                        axisPosition = max;
                    }
                    else if (axisPosition < min)
                    {
                        axisPosition = min;
                    }
                    axisPosition0 = axisPosition;
                }
                // Negative bars are bounded by the share left of the axis. Example: axis 0.25
                // gives bounds -0.025 and -0.225, so a result of -0.25 comes back as -0.225.
                if (result < 0 && !double.IsNaN(axisPosition))
                {
                    var minValue = -min * (axisPosition0);
                    var maxValue = -max * (axisPosition0);
                    if (result <= maxValue)
                    {
                        return maxValue;
                    }

                    if (result >= minValue)
                    {
                        return minValue;
                    }

                    return result;
                }

                // Positive side, and also negative results when there is no axis. Example: axis
                // 0.25 leaves 0.75, giving bounds 0.075 and 0.675, so 0.25 passes unchanged and
                // 0.9 becomes 0.675. With no axis the bounds are 0.1 and 0.9, so a negative result
                // returns 0.1.
                var minValue2 = min * (1 - axisPosition0);
                var maxValue2 = max * (1 - axisPosition0);
                if (result <= minValue2)
                {
                    return minValue2;
                }

                if (result >= maxValue2)
                {
                    return maxValue2;
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Only finite numeric cell values get a bar. Any other value type, infinity or NaN does
        /// not match.
        /// </summary>
        internal sealed override bool IsMatchedInternal(ref MatchData matchingData)
        {
            // The cell value is refreshed first so _cellValue reflects the cell being matched.
            matchingData.RefreshCellValue();
            var cellValue = matchingData._cellValue;
            return cellValue._valueType == GrapeCity.CalcEngine.ValueType.Number &&
                   !CoreRT.IsInfinityOrNaN(cellValue._number);
        }

        /// <summary>
        /// Reads a dataBar element. Attributes are told apart by first letter, with the second
        /// letter or the name length where two names share a letter. Direction values map by first
        /// character: 'l' to left-to-right, 'r' to right-to-left, anything else to context. Axis
        /// values map 'a' to automatic, 'm' to middle, anything else to none.
        /// </summary>
        internal sealed override void ImportExtraData(XmlReader reader, ImportContext context)
        {
            int cfvoXIndex = 0;

            // Read before moving to the attributes, since IsEmptyElement reports false once the
            // reader sits on an attribute node.
            var emptyElement = reader.IsEmptyElement;
            if(reader.MoveToFirstAttribute())
            {
                do
                {
                    switch(reader.LocalName[0])
                    {
                        case 'm':
                            // A second letter 'a' marks maxLength. Every other 'm' name is taken
                            // as minLength.
                            if(reader.LocalName[1] == 'a')
                            {
                                _maxLength = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            }
                            else
                            {
                                _minLength = int.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            }

                            break;
                        case 's':
                            _showValue = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case 'b':
                            _showBorder = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case 'g':
                            _gradient = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            break;
                        case 'n':
                            // A 30-character name is negativeBarColorSameAsPositive. Other 'n'
                            // names set the border flag.
                            if(reader.LocalName.Length == 30)
                            {
                                _useNegativeFillColor = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            }
                            else
                            {
                                _useNegativeBorderColor = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                            }

                            break;
                        case 'd':
                            switch(reader.Value[0])
                            {
                                case 'l':
                                    _direction = DatabarDirection.LeftToRight;
                                    break;
                                case 'r':
                                    _direction = DatabarDirection.RightToLeft;
                                    break;
                                default:
                                    _direction = DatabarDirection.Context;
                                    break;
                            }

                            break;
                        case 'a':
                            switch(reader.Value[0])
                            {
                                case 'a':
                                    _axisPosition = DatabarAxisPosition.Automatic;
                                    break;
                                case 'm':
                                    _axisPosition = DatabarAxisPosition.Middle;
                                    break;
                                default:
                                    _axisPosition = DatabarAxisPosition.None;
                                    break;
                            }

                            break;
                    }
                }
                while(reader.MoveToNextAttribute());
            }

            // Child elements are read until the closing tag. An empty element has no children, so
            // reading would run past it.
            if(!emptyElement)
            {
                while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    switch(reader.LocalName[0])
                    {
                        case 'c':
                            // A 4-character name is cfvo. The first one fills _value1, and every
                            // later one overwrites _value2. Other 'c' children (color) set the
                            // fill color.
                            if(reader.LocalName.Length == 4)
                            {
                                if(cfvoXIndex == 0)
                                {
                                    reader.ReadCfvo(ref _value1);
                                    cfvoXIndex++;
                                }
                                else
                                {
                                    reader.ReadCfvo(ref _value2);
                                }
                            }
                            else
                            {
                                reader.ReadCT_Color(ref _fillColor);
                            }

                            break;
                        case 'f':
                            reader.ReadCT_Color(ref _fillColor);
                            break;
                        case 'b':
                            reader.ReadCT_Color(ref _borderColor);
                            break;
                        case 'n':
                            // 17 characters is negativeFillColor. Any other 'n' child is read as
                            // the negative border color.
                            if(reader.LocalName.Length == 17)
                            {
                                reader.ReadCT_Color(ref _negativeFillColor);
                            }
                            else
                            {
                                reader.ReadCT_Color(ref _negativeBorderColor);
                            }

                            break;
                        case 'a':
                            reader.ReadCT_Color(ref _axisColor);
                            break;
                        // Unrecognized children are skipped so the reader stays aligned for the
                        // next sibling.
                        default:
                            reader.IgnoreReadingElement();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Only the fill color is taken over from the other rule. Every other setting of this rule
        /// stays as it is.
        /// </summary>
        internal override void CopyFromBiff12(BuiltInCfRule existedRule)
        {
            var incoming = (DatabarCfRule)existedRule;
            _fillColor = incoming._fillColor;
        }

        /// <summary>
        /// Reads three leading bytes: min length, max length and showValue (1 means shown). Child
        /// records follow until BrtEndDatabar. CFVO records are stored in arrival order at indexes
        /// 0, 1 and so on. Each BrtColor overwrites the fill color, and other record types are
        /// passed over.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn,
            ref ParsedFormula parsedFormula)
        {
            _minLength = record.ReadByte();
            _maxLength = record.ReadByte();
            _showValue = record.ReadByte() == 1;
            int cfvoIndex = 0;

            while(record.MoveNextRecord())
            {
                switch(record.Type)
                {
                    case RecordType.BrtEndDatabar:
                        return;
                    case RecordType.BrtCFVO:
                        CfValue value = new CfValue();
                        value.ImportBiff12(record, cfTopRow, cfLeftColumn, ref parsedFormula);
                        SetValueDirect(cfvoIndex++, value);
                        break;
                    case RecordType.BrtColor:
                        _fillColor.ImportBiff12(record);
                        break;
                }
            }
        }

        /// <summary>
        /// After skipping 4 bytes, reads lengths, showValue, direction and axis as raw bytes, then
        /// a flag word. Bit 1 is border and bit 2 is gradient. When bits 4 and 8 are set the
        /// negative colors are separate, so the "same as positive" fields are stored cleared.
        /// </summary>
        internal void ImportBiff12_14(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn,
            ref ParsedFormula parsedCfvoFormulaInfo)
        {
            record.Skip(4);
            _minLength = record.ReadByte();
            _maxLength = record.ReadByte();
            _showValue = record.ReadByte() == 1;
            _direction = (DatabarDirection)record.ReadByte();
            _axisPosition = (DatabarAxisPosition)record.ReadByte();
            var flags = record.ReadUInt16();
            _showBorder = (flags & 1) != 0;
            _gradient = (flags & 2) != 0;
            _useNegativeFillColor = (flags & 4) == 0;
            _useNegativeBorderColor = (flags & 8) == 0;

            int cfvoIndex = 0, colorIndex = 0;
            while(record.MoveNextRecord())
            {
                switch(record.Type)
                {
                    case RecordType.BrtEndDatabar14:
                        return;
                    case RecordType.BrtCFVO14:
                        CfValue value = new CfValue();
                        value.ImportBiff12_14(record, cfTopRow, cfLeftColumn, ref parsedCfvoFormulaInfo);
                        SetValueDirect(cfvoIndex++, value);
                        break;
                    case RecordType.BrtColor14:
                        // Colors arrive in the slot order fill, border, negative fill, negative
                        // border, axis, with slots missing when their setting is off. Each skip
                        // advances colorIndex so the next record lands after the slot just used.
                        // Example: priority -1, no border and a separate negative fill make the
                        // first color record skip slots 0 and 1 and fill the negative fill,
                        // leaving colorIndex at 3.
                        switch(colorIndex++)
                        {
                            case 0:
                                // When _priority is -1, the fill slot is treated as absent.
                                if(_priority == -1)
                                {
                                    colorIndex++;
                                    goto case 1;
                                }

                                _fillColor.ImportBiff12_14(record);
                                break;
                            case 1:
                                if(_showBorder)
                                {
                                    _borderColor.ImportBiff12_14(record);
                                    break;
                                }

                                colorIndex++;

                                goto case 2;
                            case 2:
                                if(_useNegativeFillColor)
                                {
                                    colorIndex++;
                                    goto case 3;
                                }

                                _negativeFillColor.ImportBiff12_14(record);
                                break;
                            case 3:
                                if(_useNegativeBorderColor)
                                {
                                    colorIndex++;
                                    goto case 4;
                                }

                                _negativeBorderColor.ImportBiff12_14(record);
                                break;
                            case 4:
                                _axisColor.ImportBiff12_14(record);

                                break;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// x14 defaults: a separate negative fill color, an automatic axis and context direction.
        /// </summary>
        internal sealed override void ImportX14DefaultValues()
        {
            _useNegativeFillColor = false;
            _axisPosition = DatabarAxisPosition.Automatic;
            _direction = DatabarDirection.Context;
        }

        /// <summary>
        /// Walks two element levels. An element whose name starts with 'i' holds a braced GUID ("B"
        /// format), and the rule is registered under it in the import context so it can be looked
        /// up by that id. Everything else is skipped.
        /// </summary>
        internal sealed override void ImportExtensionList(XmlReader reader, ImportContext context)
        {
            while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                while(reader.Read() && reader.NodeType != XmlNodeType.EndElement)
                {
                    if(reader.LocalName[0] == 'i')
                    {
                        Guid.TryParseExact(reader.ReadString(), "B", out var guid);
                        context.Add(guid, this);
                    }
                    else
                    {
                        reader.IgnoreReadingElement();
                    }
                }
            }
        }

        /// <summary>
        /// True when neither threshold formula refers to another worksheet. ExportExtension then
        /// leaves out priority, showValue and the fill color.
        /// </summary>
        internal sealed override bool CanExportDirectly()
        {
            return IsVisibleCfvo(_value1) && IsVisibleCfvo(_value2);
        }

        /// <summary>
        /// A threshold without a formula always qualifies. Otherwise _conditionalObj must be set to
        /// supply the worksheet.
        /// </summary>
        private bool IsVisibleCfvo(in CfValue value)
        {
            var expression = value._expression;
            return expression == null || !expression.ContainsOtherSheetReference(_conditionalObj.GetWorksheet());
        }

        /// <summary>
        /// Writes the plain cfRule: priority, showValue only when hidden, both cfvo elements and
        /// the fill color inside dataBar.
        /// </summary>
        internal sealed override void Export(XmlWriter writer, ExportContext exportContext,
            IExtensibleObject<Worksheet> extensionProvider, string id = null)
        {
            writer.WriteStartElement("cfRule");
            writer.WriteAttributeString("type", CF_RULE_TYPES[16]);
            writer.WriteAttributeString("priority", _priority.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteStartElement("dataBar");
            if(!_showValue)
            {
                writer.WriteAttributeString("showValue", "0");
            }

            writer.WriteCfvo(exportContext, ref _value1);
            writer.WriteCfvo(exportContext, ref _value2);
            writer.WriteCT_Color(exportContext, "color", _fillColor);
            writer.WriteEndElement();
            // The extension is left out only when every setting here equals the listed value and
            // both thresholds pass IsCompatibleCfvo. The listed values are: border off, gradient
            // on, no axis, direction 0, lengths 10 and 90, and the extra colors empty.
            if (_useNegativeBorderColor
                && _gradient
                && !_showBorder
                && !_useNegativeFillColor
                && _axisPosition == DatabarAxisPosition.None
                && _direction == 0
                && _maxLength == 90
                && _minLength == 10
                && _borderColor.IsEmpty()
                && _negativeFillColor.IsEmpty()
                && _negativeBorderColor.IsEmpty()
                && _axisColor.IsEmpty()
                && _value1.IsCompatibleCfvo()
                && _value2.IsCompatibleCfvo())
            {
                // No need to export extLst.
                writer.WriteEndElement();
                return;
            }

            // Otherwise writes extLst/ext in the x14 namespace with a new GUID on each call. The
            // GUID is recorded in exportContext so ExportExtension can later write the x14 rule
            // under the same id. The final calls close x14:id, ext, extLst and cfRule in that
            // order.
            writer.WriteStartElement("extLst");
            writer.WriteStartElement("ext");
            writer.WriteAttributeString("uri", "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}");
            writer.WriteAttributeString("xmlns", "x14", null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
            var rand = Guid.NewGuid();
            writer.WriteStartElement("x14", "id", null);
            writer.WriteRaw(OpenXmlHelper.ToString(rand, false));
            writer.WriteEndElement();
            writer.WriteEndElement();
            exportContext.Add(rand, this);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes x14:cfRule. Attributes appear only when they differ from the x14 defaults: min
        /// 10, max 90, border off, gradient on, context direction, automatic axis, negative border
        /// same as positive and a separate negative fill.
        /// </summary>
        internal sealed override void ExportExtension(XmlWriter writer, ExportContext exportContext, Guid id)
        {
            writer.WriteStartElement("x14", "cfRule", null);
            // When a threshold references another sheet, this entry also carries priority,
            // showValue and fill color.
            var needExportBasicInfo = !CanExportDirectly();
            writer.WriteAttributeString("type", "dataBar");
            writer.WriteAttributeString("id", OpenXmlHelper.ToString(id, false));
            if (needExportBasicInfo)
            {
                writer.WriteAttributeString("priority", _priority.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteStartElement("x14", "dataBar", null);
            if(needExportBasicInfo && !_showValue)
            {
                writer.WriteAttributeString("showValue", "0");
            }

            if(_minLength != 10)
            {
                writer.WriteAttributeString("minLength", _minLength.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }

            if(_maxLength != 90)
            {
                writer.WriteAttributeString("maxLength", _maxLength.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }

            if(_showBorder)
            {
                writer.WriteAttributeString("border", "1");
            }

            if(!_gradient)
            {
                writer.WriteAttributeString("gradient", "0");
            }

            switch(_direction)
            {
                case DatabarDirection.LeftToRight:
                    writer.WriteAttributeString("direction", "leftToRight");
                    break;
                case DatabarDirection.RightToLeft:
                    writer.WriteAttributeString("direction", "rightToLeft");
                    break;
            }

            if(_useNegativeFillColor)
            {
                writer.WriteAttributeString("negativeBarColorSameAsPositive", "1");
            }

            if(!_useNegativeBorderColor)
            {
                writer.WriteAttributeString("negativeBarBorderColorSameAsPositive", "0");
            }

            switch(_axisPosition)
            {
                case DatabarAxisPosition.Middle:
                    writer.WriteAttributeString("axisPosition", "middle");
                    break;
                case DatabarAxisPosition.None:
                    writer.WriteAttributeString("axisPosition", "none");
                    break;
            }

            writer.WriteCfvoX14(exportContext, ref _value1);
            writer.WriteCfvoX14(exportContext, ref _value2);

            if(needExportBasicInfo)
            {
                writer.WriteCT_Color(exportContext, "fillColor", _fillColor, "x14");
            }

            // Each extra color is written only when its setting uses it, which matches the slot
            // skipping in ImportBiff12_14.
            if(_showBorder)
            {
                writer.WriteCT_Color(exportContext, "borderColor", _borderColor, "x14");
            }

            if(!_useNegativeFillColor)
            {
                writer.WriteCT_Color(exportContext, "negativeFillColor", _negativeFillColor, "x14");
            }

            if(!_useNegativeBorderColor)
            {
                writer.WriteCT_Color(exportContext, "negativeBorderColor", _negativeBorderColor, "x14");
            }

            if(_axisPosition != DatabarAxisPosition.None)
            {
                writer.WriteCT_Color(exportContext, "axisColor", _axisColor, "x14");
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Resets the thresholds to automatic min/max and assigns fixed colors: red negative fill;
        /// black negative border, border and axis; and a fixed RGB fill. Lengths, axis position and
        /// flags are left unchanged.
        /// </summary>
        public sealed override void AutoGenerateValues()
        {
            _value1 = CfValue.AutoMin;
            _value2 = CfValue.AutoMax;
            _negativeFillColor = Color.FromKnownColor(KnownColor.Red);
            _negativeBorderColor = Color.FromKnownColor(KnownColor.Black);
            _fillColor = Color.FromArgb(99, 142, 198);
            _axisColor = _negativeBorderColor;
            _borderColor = _negativeBorderColor;
        }

        /// <summary>
        /// API defaults put the full 0..100 length range and no axis on top of the generated
        /// values.
        /// </summary>
        internal void ApplyDefaultValuesFromAPI()
        {
            AutoGenerateValues();
            _minLength = 0;
            _maxLength = 100;
            _axisPosition = DatabarAxisPosition.None;
        }

        /// <summary>
        /// Thresholds that need the calc engine get expression views at slots 0 and 1. A threshold
        /// with its own expression is then repointed to the view's expression.
        /// </summary>
        internal sealed override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
            if (_value1.RequiresUsingCalcEngine())
            {
                expressionViewArray.CreateExpressionView(0, _value1.GetCalcEngineExpression(this.ConditionalFormatting), true);
                if (_value1._expression != null)
                {
                    _value1._expression = expressionViewArray._expressionViews[0]._expression;
                }
            }

            if (_value2.RequiresUsingCalcEngine())
            {
                expressionViewArray.CreateExpressionView(1, _value2.GetCalcEngineExpression(this.ConditionalFormatting), true);
                if (_value2._expression != null)
                {
                    _value2._expression = expressionViewArray._expressionViews[1]._expression;
                }
            }
        }

        /// <summary>
        /// x14 defaults are applied before ImportExcel reads the element, so reading starts from
        /// them.
        /// </summary>
        internal void ImportExtensionData(XmlReader reader, ImportContext context,
            IExtensibleObject<Worksheet> extensibleObject)
        {
            ImportX14DefaultValues();
            ImportExcel(reader, (Worksheet) extensibleObject, context);
        }

        internal override bool ApplyInReversedOrder => false;
    }
}
