/*
 * Defines a value type naming one icon by icon set and index, and the icon-set conditional
 * formatting rule that maps a numeric cell value to an icon. The rule compares the value with an
 * ordered list of thresholds. It runs either on a built-in set, whose icons come from a lazily
 * filled per-set cache and may be read in reverse, or in custom mode. In custom mode an explicit
 * icon array is kept alongside the thresholds, and the icon count equals the value count.
 * Thresholds and icons are read from OpenXml attributes and child elements or from BIFF12 records,
 * and written back as a cfRule element or an x14 extension element.
 */
using System;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    using GrapeCity.CalcEngine;
    using System.ComponentModel;

    using Conditional;

    using IO.Exchangeable;
    using IO.OpenXml;
    using IO.Biff12;

    /// <summary>
    /// Equality compares set, id and name ordinally; the hash uses set and id only, which stays
    /// consistent because equal icons share both.
    /// </summary>
    public struct CfIcon : IEquatable<CfIcon>
    {
        public static readonly CfIcon NoIcon;

        internal static CfIcon NoIconInternal;

        /// <summary>
        /// Left null by the public constructor and compared ordinally by every equality member.
        /// </summary>
        internal string _name;
        internal IconSetType _iconSet;
        internal sbyte _iconId;

        static CfIcon()
        {
            // NoIcon is assigned from NoIconInternal inside the static constructor, so both hold
            // the same NoIcons value.
            NoIconInternal = new CfIcon(IconSetType.NoIcons, 0);
            NoIcon = NoIconInternal;
        }

        public CfIcon(IconSetType iconSet, int iconId)
        {
            _name = null;
            _iconSet = iconSet;
            // Narrowed to sbyte without a range check, so ids outside -128 to 127 wrap, e.g. 200
            // becomes -56.
            _iconId = (sbyte)iconId;
        }

        public bool IsNoIcon()
        {
            // Only the set is checked; the id is ignored.
            return _iconSet == IconSetType.NoIcons;
        }

        public IconSetType IconSet
        {
            get { return _iconSet; }
        }

        public int IconId
        {
            get { return _iconId; }
        }

        public bool Equals(CfIcon other)
        {
            return _iconSet == other._iconSet && _iconId == other._iconId && CoreRT.EqualsOrdinal(_name, other._name);
        }

        internal bool Equals(ref CfIcon other)
        {
            return _iconSet == other._iconSet && _iconId == other._iconId && CoreRT.EqualsOrdinal(_name, other._name);
        }

        public override int GetHashCode()
        {
            return (byte)_iconSet ^ _iconId;
        }

        public static bool operator ==(CfIcon icon1, CfIcon icon2)
        {
            return icon1._iconSet == icon2._iconSet && icon1._iconId == icon2._iconId &&
                CoreRT.EqualsOrdinal(icon1._name, icon2._name);
        }

        public static bool operator !=(CfIcon icon1, CfIcon icon2)
        {
            return icon1._iconSet != icon2._iconSet || icon1._iconId != icon2._iconId ||
                    !CoreRT.EqualsOrdinal(icon1._name, icon2._name);
        }

        public override bool Equals(object obj)
        {
            return obj is CfIcon && Equals((CfIcon)obj);
        }

        internal void ImportBiff12(Biff12RecordVisitor record)
        {
            // The stored integer is one below the IconSetType value, so a stored 0 yields set
            // value 1; the sum is truncated to a byte before the cast.
            _iconSet = (IconSetType)(byte)(record.ReadInt32() + 1);
            _iconId = (sbyte)record.ReadInt32();
        }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class IconSetCfRule : BuiltInCfRule
    {
        /// <summary>
        /// A 0 percent threshold compared with &gt;=. MatchIcon treats a first value equal to this
        /// one as matched by any value that reaches it.
        /// </summary>
        public static readonly CfValue OtherIcons;

        /// <summary>
        /// Per-set icon arrays indexed by the byte value of IconSetType, filled on first use by
        /// GetBuiltInIcons.
        /// </summary>
        private static CfIcon[][] _builtInIcons;

        /// <summary>
        /// Read by GetIcon and export only in custom mode; import and SetIcon may also fill it
        /// while the set is built-in, and its length can exceed the icon count.
        /// </summary>
        private CfIcon[] _customIcons;
        private IconSetType _iconSet;
        private bool _showValue, _reversed;

        static IconSetCfRule()
        {
            _builtInIcons = new CfIcon[21][];
            OtherIcons = CfValue.FromPercent(0);
            OtherIcons._greaterThanOrEqual = true;
        }

        internal IconSetCfRule(IconSetCfRule originRule, ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
            : base(originRule, targetConditionalObject, originEngine, targetEngine, false)
        {
            if (originRule._customIcons != null)
            {
                // Copies just the first _valueLength icons.
                _customIcons = ArrayHelper.Clone(originRule._customIcons, 0, _valueLength);
            }
            _iconSet = originRule._iconSet;
            _showValue = originRule._showValue;
            _reversed = originRule._reversed;
        }

        /// <summary>
        /// Clones this instance. For internal use only.
        /// </summary>
        /// <param name="targetConditionalObj"></param>
        /// <param name="originEngine"></param>
        /// <param name="targetEngine"></param>
        /// <returns></returns>
        protected internal override CfRule Clone(ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine)
        {
            return new IconSetCfRule(this, targetConditionalObject, originEngine, targetEngine);
        }

        internal sealed override void SetStopIfTrue(bool stopIfTrue)
        {
            // StopIfTrue setting is ignored in this rule.
        }

        /// <summary>
        /// Sets not listed, including Custom, report zero icons, which callers treat as having no
        /// built-in icons.
        /// </summary>
        private static int GetBuiltInIconCount(IconSetType iconSet)
        {
            switch (iconSet)
            {
                case IconSetType.ThreeArrows:
                case IconSetType.ThreeArrowsGray:
                case IconSetType.ThreeFlags:
                case IconSetType.ThreeTrafficLights1:
                case IconSetType.ThreeTrafficLights2:
                case IconSetType.ThreeSigns:
                case IconSetType.ThreeSymbols:
                case IconSetType.ThreeSymbols2:
                case IconSetType.ThreeStars:
                case IconSetType.ThreeTriangles:
                    return 3;

                case IconSetType.FourArrows:
                case IconSetType.FourArrowsGray:
                case IconSetType.FourRedToBlack:
                case IconSetType.FourRating:
                case IconSetType.FourTrafficLights:
                    return 4;

                case IconSetType.FiveArrows:
                case IconSetType.FiveArrowsGray:
                case IconSetType.FiveRating:
                case IconSetType.FiveQuarters:
                case IconSetType.FiveBoxes:
                    return 5;
            }
            return 0;
        }

        private static CfIcon[] GetBuiltInIcons(IconSetType iconSet)
        {
            var i = (byte)iconSet;
            // Empty results are not cached, so sets with no icons repeat the count lookup on every
            // call.
            if (_builtInIcons[i] == null)
            {
                int length;
                if ((length = GetBuiltInIconCount(iconSet)) == 0)
                    return EmptyArray<CfIcon>.Instance;
                CfIcon[] icons = new CfIcon[length];
                for (int j = 0; j < length; j++)
                {
                    // Icon ids run from 0 to count - 1 in set order.
                    icons[j]._iconSet = iconSet;
                    icons[j]._iconId = (sbyte)j;
                }
                _builtInIcons[i] = icons;
                return icons;
            }
            return _builtInIcons[i];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IconSetCfRule" /> class.
        /// </summary>
        /// <param name="iconSet">The icon set.</param>
        public IconSetCfRule(IconSetType iconSet) : base(BaseFormatConditionType.IconSet, false)
        {
            _iconSet = iconSet;
            _showValue = true; // showing values by default
            // For a built-in set the value count is the set's icon count, e.g. three thresholds
            // for ThreeArrows, and every slot starts as the catch-all OtherIcons.
            _valueLength = GetIconsCount();
            _values = new CfValue[_valueLength];
            for (int i = 0; i < _valueLength; i++)
            {
                _values[i] = OtherIcons;
            }
        }

        public void Reverse()
        {
            // Custom icons are reversed in place, so the new order is permanent. Built-in sets
            // only flip a flag that GetIcon and SetIcon apply when indexing.
            if (_iconSet == IconSetType.Custom)
                Array.Reverse(_customIcons, 0, GetIconsCount());
            else
                _reversed = !_reversed;
        }

        public bool IsReversed()
        {
            return _reversed;
        }

        /// <summary>
        /// Gets or sets a value indicating whether show icon only.
        /// </summary>
        /// <value><c>true</c> if show icon only; otherwise, <c>false</c>.</value>
        public bool ShowIconOnly
        {
            get { return !_showValue; }
            set { _showValue = !value; }
        }

        /// <summary>
        /// Gets or sets the icon set.
        /// </summary>
        /// <value>The icon set.</value>
        public IconSetType IconSet
        {
            get { return _iconSet; }
            set
            {
                if (_iconSet != value)
                {
                    // Both counts are taken before _iconSet changes, because GetIconsCount depends
                    // on it.
                    int originalCount = GetIconsCount();
                    int newCount = GetBuiltInIconCount(value);
                    _iconSet = value;
                    if (newCount > originalCount)
                    {
                        // New slots copy the highest existing threshold: going from 3 to 5 icons
                        // fills slots 3 and 4 with the value at slot 2.
                        var lastValue = GetValue(originalCount - 1);
                        for (int i = newCount - 1; i >= originalCount; i--)
                        {
                            SetValue(i, lastValue);
                        }
                    }
                    else if (value != IconSetType.Custom)
                    {
                        // A custom set keeps its values; its icon count is the value length.
                        for (int i = newCount; i < originalCount && i < _values.Length; i++)
                        {
                            // Dropped values release cached calculation data before becoming
                            // Undefined.
                            if (_conditionalObj != null && _values[i].RequiresUsingCalcEngine())
                            {
                                _conditionalObj.RemoveCachedData(this, i);
                            }
                            _values[i] = CfValue.Undefined;
                        }
                        // Trims the active count so GetValue and export ignore the cleared slots.
                        if (_valueLength > newCount)
                        {
                            _valueLength = newCount;
                        }
                    }
                }
            }
        }

        protected sealed override int MaxValuesCount
        {
            get { return GetMaxValuesCountInternal(); }
        }

        internal virtual int GetMaxValuesCountInternal()
        {
            // A custom set accepts up to five thresholds whatever its current count.
            return _iconSet == IconSetType.Custom ? 5 : GetIconsCount();
        }

        public sealed override CfValue GetValue(int index)
        {
            // Out-of-range indexes yield Undefined instead of throwing.
            return index < 0 || index >= _valueLength ? CfValue.Undefined : _values[index];
        }

        public override bool SetValue(int index, CfValue value)
        {
            // Validation happens only here; the BIFF12 imports call SetValueDirect and skip it.
            if (!value.IsInvalid(this))
            {
                return SetValueDirect(index, value);
            }
            return false;
        }

        internal sealed override bool SetValueDirect(int index, CfValue value)
        {
            int maxCount = GetMaxValuesCountInternal();
            if (index >= 0 && index < maxCount)
            {
                // Relative references are turned into absolute ones, using the owning object's
                // formula engine when attached and the default engine otherwise.
                if (value._expression != null && value._expression.ContainsRelativeReference())
                {
                    if (_conditionalObj != null)
                        value._expression = value._expression.ToAbsoluteExpression(_conditionalObj.GetFormulaEngine());
                    else
                        value._expression = value._expression.ToAbsoluteExpression(FormulaEngine.DefaultInternal);
                }
                if (_values.Length <= index)
                {
                    // Growth doubles but is capped at the maximum count and always reaches index:
                    // length 3, index 4, maximum 5 gives Math.Min(5, Math.Max(5, 6)) = 5.
                    Array.Resize(ref _values, Math.Min(maxCount, Math.Max(index + 1, _values.Length << 1)));
                }
                if (_valueLength <= index)
                {
                    // Writing past the active count extends it; slots skipped in between keep
                    // their existing or default contents.
                    _valueLength = index + 1;
                }
                // Cached calculation data belongs to the old value, so it is released before the
                // overwrite.
                if (_conditionalObj != null && _values[index].RequiresUsingCalcEngine())
                {
                    _conditionalObj.RemoveCachedData(this, index);
                }
                _values[index] = value;
                return true;
            }
            return false;
        }

        public sealed override void AutoGenerateValues()
        {
            // Thresholds are spaced evenly in percent and rounded away from zero: three icons give
            // 33 and 67, five give 20, 40, 60 and 80. Slot 0 is the catch-all.
            int count = _valueLength = ValuesCount;
            if (_values.Length < count)
            {
                Array.Resize(ref _values, count);
            }
            for (int i = 1; i < count; i++)
            {
                _values[i] = CfValue.FromPercent(Math.Round(100.0 * i / count, MidpointRounding.AwayFromZero));
            }
            _values[0] = OtherIcons;
        }

        internal sealed override bool RequiresUsingCalcEngine()
        {
            // Scans the whole array, including slots beyond the active count.
            for (int i = 0; i < _values.Length; i++)
            {
                if (_values[i].RequiresUsingCalcEngine())
                    return true;
            }
            return false;
        }

        internal sealed override bool ContainFormula(int valueIndex)
        {
            return _values[valueIndex].ContainFormula();
        }

        internal sealed override void AttachFormulas(ref ConditionalExpressionViewArray expressionViewArray)
        {
            for (int i = 0; i < _values.Length; i++)
            {
                CfValue value = _values[i];
                if (_values[i].RequiresUsingCalcEngine())
                {
                    // After a view is created, the stored value takes the view's expression
                    // object, so both refer to the same expression.
                    expressionViewArray.CreateExpressionView(i, value.GetCalcEngineExpression(ConditionalFormatting), true);
                    if (value._expression != null)
                    {
                        _values[i]._expression = expressionViewArray._expressionViews[i]._expression;
                    }
                }
            }
        }

        internal void NotifyIconCountChanged(int iconCount)
        {
            // Keeps the custom icon array length and the value count equal.
            Array.Resize(ref _customIcons, iconCount);
            _valueLength = iconCount;
        }

        public int GetIconsCount()
        {
            // In custom mode the icon count follows the number of thresholds.
            return _iconSet == IconSetType.Custom ? _valueLength : GetBuiltInIconCount(_iconSet);
        }

        public CfIcon GetIcon(int index)
        {
            if (_iconSet == IconSetType.Custom)
            {
                return index < 0 || index >= GetIconsCount() ? CfIcon.NoIconInternal : _customIcons[index];
            }
            int count = GetBuiltInIconCount(_iconSet);
            if (index < 0 || index >= count)
                return CfIcon.NoIconInternal;
            // A reversed set maps index to icon id backwards: with three icons, index 0 returns id
            // 2.
            return GetBuiltInIcons(_iconSet)[_reversed ? (count - 1 - index) : index];
        }

        public sealed override int ValuesCount
        {
            get { return GetIconsCount(); }
            internal set { /* do nothing */ }
        }

        /// <summary>
        /// Walks thresholds from the highest index down and stops at the first one the value meets,
        /// using &gt;= or &gt; per threshold. Thresholds come from matchData._splitableObj per
        /// index; Undefined counts as 0, and any other non-number means no icon. Example with
        /// thresholds 0 (catch-all), 10 and 20, all &gt;=: 15 fails 20 and meets 10, giving icon 1.
        /// 5 fails 20 and 10, reaches index 0 and returns icon 0 without comparing.
        /// </summary>
        internal virtual CfIcon MatchIcon(ref MatchData matchData, double value)
        {
            int index = ValuesCount - 1;
            while (true)
            {
                PrimitiveValue threshold = matchData._splitableObj.GetValueInternal(ref matchData, index);
                if (threshold._valueType != ValueType.Number && threshold._valueType != ValueType.Undefined)
                    return CfIcon.NoIconInternal;
                double number = threshold._valueType == ValueType.Number ? threshold._number : 0;
                if (_values[index]._greaterThanOrEqual ? value >= number : value > number)
                    break;
                index--;
                if (index < 0)
                    return CfIcon.NoIconInternal;
                if (index == 0 && _values[0].Equals(OtherIcons))
                    return GetIcon(0);
            }
            // Even after a match, every lower threshold must resolve to a number or Undefined,
            // otherwise no icon is shown.
            for (int j = index - 1; j >= 0; j--)
            {
                ValueType valueType = matchData._splitableObj.GetValueInternal(ref matchData, j)._valueType;
                if (valueType != ValueType.Number && valueType != ValueType.Undefined)
                    return CfIcon.NoIconInternal;
            }
            return GetIcon(index);
        }

        internal override bool IsMatchedInternal(ref MatchData matchingData)
        {
            matchingData.RefreshCellValue();
            var primitiveValue = matchingData._cellValue;
            // Only finite numbers match; non-numeric values, infinities and NaN get no icon.
            return primitiveValue._valueType == ValueType.Number && !CoreRT.IsInfinityOrNaN(primitiveValue._number);
        }

        public bool SetIcon(int index, CfIcon icon)
        {
            int maxCount = GetMaxValuesCountInternal();
            if (index >= maxCount)
                return false;
            if (_customIcons == null || index >= _customIcons.Length)
            {
                // Grows by doubling from one, capped at the maximum count.
                Array.Resize(ref _customIcons, Math.Min(maxCount, Math.Max(index + 1, _customIcons == null ? 1 : _customIcons.Length << 1)));
            }
            if (_iconSet == IconSetType.Custom)
            {
                _customIcons[index] = icon;
            }
            else
            {
                // Setting the icon a built-in set already shows at that index, after reversal,
                // changes nothing. Any other icon turns the rule into a custom set.
                if (_iconSet != icon._iconSet || (_reversed ? (GetBuiltInIconCount(_iconSet) - 1 - index) : index) != icon._iconId)
                {
                    var originalIcons = GetBuiltInIcons(_iconSet);
                    _customIcons = new CfIcon[originalIcons.Length];
                    // The built-in icons are copied in displayed order, e.g. reversed [a, b, c]
                    // becomes [c, b, a], so the reverse flag can be cleared without changing what
                    // is shown.
                    if (_reversed)
                    {
                        int k = 0;
                        for (int j = originalIcons.Length - 1; j >= 0; j--)
                        {
                            _customIcons[j] = originalIcons[k];
                            k++;
                        }
                    }
                    else
                    {
                        Array.Copy(originalIcons, _customIcons, originalIcons.Length);
                    }
                    _customIcons[index] = icon;
                    _iconSet = IconSetType.Custom;
                    // The custom set keeps the built-in icon count as its value count.
                    _valueLength = originalIcons.Length;
                    _reversed = false;
                }
            }
            return true;
        }

        internal sealed override void ImportX14DefaultValues()
        {
        }

        internal sealed override void ImportExtraData(XmlReader reader, ImportContext context)
        {
            // Attributes are told apart by their first letter: i for iconSet, s for showValue, r
            // for reverse, c for custom.
            if (reader.MoveToFirstAttribute())
            {
                // parsing attributes
                do
                {
                    switch (reader.LocalName[0])
                    {
                        case 'i':
                            // An iconSet text not found in the map leaves the default IconSetType.
                            SwitchMapper.ST_IconSetType.TryGetValue(reader.Value, out var st_iconSetType);
                            _iconSet = st_iconSetType; // iconSet
                            break;
                        case 's':
                            _showValue = OpenXmlHelper.ReadAttributeAsBoolean(reader); // showValue
                            break;
                        case 'r':
                            _reversed = OpenXmlHelper.ReadAttributeAsBoolean(reader); // reverse
                            break;
                        case 'c':
                            if (OpenXmlHelper.ReadAttributeAsBoolean(reader)) // custom
                            {
                                _iconSet = IconSetType.Custom;
                            }
                            break;
                    }
                }
                while (reader.MoveToNextAttribute());
            }
            int valuesCount = 0;
            int iconsCount = 0;
            // parsing children
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                switch (reader.LocalName[2]) // parsing element name
                {
                    case 'v':
                        int originalValueLength = _values.Length;
                        if (originalValueLength == valuesCount)
                        {
                            // Value storage grows by doubling, to at least four slots.
                            Array.Resize(ref _values, Math.Max(4, originalValueLength << 1));
                        }
                        OpenXmlHelper.ReadCfvo(reader, ref _values[valuesCount++]); // cfvo element
                        break;

                    case 'I':
                        if (_iconSet == IconSetType.Custom)
                        {
                            // Custom icons grow by doubling, or start at the number of values read
                            // so far, at least one.
                            if (_customIcons == null || _customIcons.Length == iconsCount)
                            {
                                Array.Resize(ref _customIcons, _customIcons == null ? Math.Max(1, valuesCount) : _customIcons.Length << 1);
                            }
                        }
                        else if (_customIcons == null)
                        {
                            // For a built-in set the array is sized to that set's count; the check
                            // below still grows it if more icons follow.
                            _customIcons = new CfIcon[GetBuiltInIconCount(_iconSet)];
                        }
                        if (iconsCount >= _customIcons.Length)
                        {
                            Array.Resize(ref _customIcons, iconsCount + 1);
                        }
                        bool isEmptyElement = reader.IsEmptyElement;
                        reader.MoveToFirstAttribute();
                        do
                        {
                            SwitchMapper.ST_IconSetType.TryGetValue(reader.Value, out IconSetType iconSet);
                            // The fifth letter of the attribute name tells iconId (I) from iconSet
                            // (S). The set text is looked up for every attribute but used only for
                            // iconSet.
                            switch (reader.LocalName[4])
                            {
                                case 'I':
                                    _customIcons[iconsCount]._iconId = (sbyte)sbyte.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo); // iconId attribute
                                    break;
                                case 'S':
                                    _customIcons[iconsCount]._iconSet = iconSet;// iconSet attribute
                                    break;
                            }
                        }
                        while (reader.MoveToNextAttribute());
                        // Empty elements have no end tag, so only non-empty ones need their
                        // content skipped.
                        if (!isEmptyElement)
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader); // cfIcon element
                        }
                        iconsCount++;
                        break;
                    default:
                        OpenXmlHelper.IgnoreReadingElement(reader); // extLst element
                        break;
                }
            }
            // The active count becomes the number of cfvo elements, which in custom mode is also
            // the icon count.
            _valueLength = valuesCount;
        }

        /// <summary>
        /// The set is assigned through the IconSet property so value slots are adjusted for it.
        /// Thresholds then go in order through SetValueDirect, skipping SetValue's validation.
        /// </summary>
        internal void ImportBiff12(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn, ref ParsedFormula parsedFormula)
        {
            // ImportGeneralData
            IconSet = (IconSetType)(byte)(record.ReadInt32() + 1);
            // Bit 0x0002 set hides the value; bit 0x0004 set reverses the icons.
            ushort flags = record.ReadUInt16();
            _showValue = ((flags & 0x0002) == 0);
            _reversed = (flags & 0x0004) != 0;
            int cfvoIndex = 0;

            // continue parse CF records until the CFRuleEnd is reached
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndIconSet:
                        return;
                    case RecordType.BrtCFVO:
                        CfValue item;
                        item = default;
                        item.ImportBiff12(record, cfTopRow, cfLeftColumn, ref parsedFormula);
                        SetValueDirect(cfvoIndex++, item);
                        break;
                    default:
                        // Blocks from BrtFRTBegin to BrtFRTEnd are skipped whole, or until the
                        // records run out.
                        if (record.Type == RecordType.BrtFRTBegin)
                        {
                            do
                            {
                                if (!record.MoveNextRecord())
                                    break;
                            }
                            while (record.Type != RecordType.BrtFRTEnd);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same layout as ImportBiff12 after four leading bytes are skipped, with icon records
        /// added.
        /// </summary>
        internal void ImportBiff12_14(Biff12RecordVisitor record, int cfTopRow, int cfLeftColumn, ref ParsedFormula parsedFormula)
        {
            // ImportGeneralData
            record.Skip(4);
            IconSet = (IconSetType)(byte)(record.ReadInt32() + 1);
            ushort flags = record.ReadUInt16();
            _showValue = ((flags & 0x0002) == 0);
            _reversed = (flags & 0x0004) != 0;
            int cfvoIndex = 0;
            int cfIconIndex = 0;

            // continue parse CF records until the CFRuleEnd is reached
            while (record.MoveNextRecord())
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndIconSet:
                    case RecordType.BrtEndIconSet14:
                        return;
                    case RecordType.BrtCFVO14:
                        CfValue item;
                        item = default;
                        item.ImportBiff12_14(record, cfTopRow, cfLeftColumn, ref parsedFormula);
                        // The first threshold record is read but not stored; the index still
                        // advances, so slot 0 keeps its existing value.
                        if (cfvoIndex == 0) // MS-XLSB 2.4.852 BrtCfvo14
                            cfvoIndex++;
                        else
                            SetValueDirect(cfvoIndex++, item);
                        break;
                    case RecordType.BrtCFIcon:
                        // Four bytes precede the icon fields. Each icon goes through SetIcon in
                        // order, which can convert the rule to a custom set.
                        record.Skip(4);
                        CfIcon icon;
                        icon = default;
                        icon.ImportBiff12(record);
                        SetIcon(cfIconIndex++, icon);
                        break;
                    default:
                        if (record.Type == RecordType.BrtFRTBegin)
                        {
                            do
                            {
                                if (!record.MoveNextRecord())
                                    break;
                            }
                            while (record.Type != RecordType.BrtFRTEnd);
                        }
                        break;
                }
            }
        }

        internal sealed override void Export(XmlWriter writer, ExportContext exportContext, IExtensibleObject<Worksheet> extensionProvider, string id = null)
        {
            writer.WriteStartElement("cfRule");
            writer.WriteAttributeString("type", CF_RULE_TYPES[17]);
            writer.WriteAttributeString("priority", _priority.ToString(SpreadsheetHelper.InvariantCultureInfo));
            // The iconSet element body is shared with the x14 export through ExportExtraData.
            ExportExtraData(writer, exportContext, extensionProvider);
            writer.WriteEndElement();
        }

        internal sealed override bool CanExportDirectly()
        {
            return (byte)_iconSet < 18; // ex: Symbols, Stars
        }

        internal virtual void ExportExtraData(XmlWriter writer, ExportContext exportContext, IExtensibleObject<Worksheet> extensionProvider, string prefix = null)
        {
            writer.WriteStartElement(prefix, "iconSet", null);
            if (!_showValue)
            {
                // showValue and reverse are written only when values are hidden or the order is
                // reversed.
                writer.WriteAttributeString("showValue", "0");
            }
            if (_reversed)
            {
                writer.WriteAttributeString("reverse", "1");
            }
            string[] texts = OpenXmlHelper.IconSetTypeTexts;
            IconSetType type = _iconSet;
            bool hasCustomIcon;

            hasCustomIcon = type == IconSetType.Custom;
            // A custom set names a base set only for four or five values, taken from fixed entries
            // of the text table; other counts write no iconSet attribute.
            if (hasCustomIcon)
            {
                switch (_valueLength)
                {
                    case 4:
                        writer.WriteAttributeString("iconSet", texts[9]);
                        break;
                    case 5:
                        writer.WriteAttributeString("iconSet", texts[14]);
                        break;
                }
                writer.WriteAttributeString("custom", "1");
            }
            else if (type != IconSetType.ThreeTrafficLights1)
            {
                writer.WriteAttributeString("iconSet", texts[(int)type]);
            }

            #region export custom icon
            // With a prefix the thresholds use the x14 cfvo writer, otherwise the plain one.
            if (prefix != null)
            {
                for (int i = 0; i < _valueLength; ++i)
                {
                    OpenXmlHelper.WriteCfvoX14(writer, exportContext, ref _values[i]);
                }
            }
            else
            {
                for (int i = 0; i < _valueLength; ++i)
                {
                    OpenXmlHelper.WriteCfvo(writer, exportContext, ref _values[i], prefix);
                }
            }
            if (hasCustomIcon)
            {
                for (int i = 0; i < _valueLength; ++i)
                {
                    writer.WriteStartElement(prefix, "cfIcon", null);
                    int iconset = (byte)_customIcons[i]._iconSet;
                    // Icon-set bytes 0 and 21 are written as NoIcons with id 0; every other set
                    // uses its table text and stored id.
                    if (iconset == 0 || iconset == 21)
                    {
                        writer.WriteAttributeString("iconSet", "NoIcons");
                        writer.WriteAttributeString("iconId", "0");
                    }
                    else
                    {
                        writer.WriteAttributeString("iconSet", texts[iconset]);
                        writer.WriteAttributeString("iconId", _customIcons[i]._iconId.ToString(SpreadsheetHelper.InvariantCultureInfo));
                    }
                    writer.WriteEndElement();
                }
            }
            #endregion

            writer.WriteEndElement();
        }

        internal sealed override void ExportExtension(XmlWriter writer, ExportContext exportContext, Guid id)
        {
            writer.WriteStartElement("x14", "cfRule", null);
            writer.WriteAttributeString("id", OpenXmlHelper.ToString(id, false));
            writer.WriteAttributeString("priority", _priority.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteAttributeString("type", "iconSet");
            ExportExtraData(writer, exportContext, null, "x14"); // ignore 'pivot' attribute
            writer.WriteEndElement();
        }

        internal override bool CanExportExtension()
        {
            // Built-in sets always qualify; custom sets only with three to five values.
            return _iconSet != IconSetType.Custom || (_valueLength >= 3 && _valueLength <= 5);
        }

        internal override bool ApplyInReversedOrder => false;
    }
}
