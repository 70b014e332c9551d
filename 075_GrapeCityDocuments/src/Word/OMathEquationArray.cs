using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath equation array.
    /// </summary>
    public class OMathEquationArray : OMathStruct
    {
        /// <summary>
        /// Every option stays null until set, so the Has* flags can tell an explicit value from a
        /// default that only the getter supplies.
        /// </summary>
        OMathVerticalAlignment? _verticalAlignment;
        OMathSpacingRule? _rowSpacingRule;
        float? _rowSpacingSpace;
        float? _rowSpacingLines;
        bool? _maxDistribution;
        bool? _objectDistribution;

        /// <summary>
        /// Gets the type of the math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.EquationArray;

        /// <summary>
        /// Gets or sets the array of items of the equation array.
        /// </summary>
        public OMathElementCollection Items { get; private set; }

        /// <summary>
        /// Gets or sets the vertical alignment of the equation array.
        /// </summary>
        public OMathVerticalAlignment VerticalAlignment
        {
            // An unset alignment reads as Center; an unset spacing rule reads as the enum's
            // default value.
            get => _verticalAlignment ?? OMathVerticalAlignment.Center;
            set => _verticalAlignment = value;
        }

        /// <summary>
        /// Gets or sets the spacing rule between rows of the equation array.
        /// </summary>
        public OMathSpacingRule RowSpacingRule
        {
            get => _rowSpacingRule ?? default(OMathSpacingRule);
            set => _rowSpacingRule = value;
        }

        /// <summary>
        /// <para>Gets or sets the value between rows of the equation array.</para>
        /// <para>If the spacing rule is <see cref="OMathSpacingRule.Single"/>,
        /// <see cref="OMathSpacingRule.OneAndHalf"/>, or <see cref="OMathSpacingRule.Double"/>
        /// this value is ignored.</para>
        /// <para>If the spacing rule is <see cref="OMathSpacingRule.Exactly"/>, then
        /// the range of the property is 0 to 1584 points.</para>
        /// <para>If the spacing rule is <see cref="OMathSpacingRule.Multiple"/>, then
        /// the range of the property is 0 to 132 lines.</para>
        /// </summary>
        public float RowSpacing
        {
            get
            {
                // The fixed rules report their multiplier, so Single reads as 1 and Double as 2
                // whatever was stored for the other rules.
                switch (RowSpacingRule)
                {
                    case OMathSpacingRule.Single:
                        return 1;
                    case OMathSpacingRule.OneAndHalf:
                        return 1.5f;
                    case OMathSpacingRule.Double:
                        return 2;
                    case OMathSpacingRule.Exactly:
                        return _rowSpacingSpace ?? default(float);
                    case OMathSpacingRule.Multiple:
                    default:
                        // Any rule not listed above falls through to the lines value.
                        return _rowSpacingLines ?? default(float);
                }
            }
            set
            {
                // The rule must be set before the spacing; under Single, OneAndHalf or Double an
                // assigned value is silently ignored and never stored.
                switch (RowSpacingRule)
                {
                    // Points and lines are kept in separate fields, so switching the rule back
                    // restores the value last set under that rule.
                    case OMathSpacingRule.Exactly:
                        if (value < 0 || value > 1584)
                            throw new ArgumentOutOfRangeException(
                                string.Format(LocalizedMessages.Message032, 0f, 1584f));
                        _rowSpacingSpace = value;
                        break;
                    case OMathSpacingRule.Multiple:
                        if (value < 0 || value > 132)
                            throw new ArgumentOutOfRangeException(
                                string.Format(LocalizedMessages.Message032, 0f, 132f));
                        _rowSpacingLines = value;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// <para>Specifies whether to enable maximum row height distribution in equation array.
        /// If true, maximum row height distribution in equation array is enabled.
        /// If false, maximum row height distribution in equation array is disabled.</para>
        /// <para>If this element is set to true, the command will distribute the space around
        /// each row of the equation array by the height of the tallest row.</para>
        /// </summary>
        public bool MaxDistribution
        {
            get => _maxDistribution ?? default(bool);
            set => _maxDistribution = value;
        }

        /// <summary>
        /// Specifies whether to enable object height distribution in the equation array.
        /// If true, object height distribution in equation array is enabled.
        /// If false, object height distribution in equation array is disabled.
        /// </summary>
        public bool ObjectDistribution
        {
            get => _objectDistribution ?? default(bool);
            set => _objectDistribution = value;
        }

        internal OMathEquationArray(Body parent) : base(parent) { }

        internal override void CreateChildren()
        {
            Items = new OMathElementCollection(this);
        }

        internal bool HasVerticalAlignment => _verticalAlignment != null;

        internal bool HasRowSpacingRule => _rowSpacingRule != null;

        /// <summary>
        /// True when either a points value or a lines value has been stored, whichever the current
        /// rule is.
        /// </summary>
        internal bool HasRowSpacing => _rowSpacingSpace != null || _rowSpacingLines != null;

        internal bool HasMaxDistribution => _maxDistribution != null;

        internal bool HasObjectDistribution => _objectDistribution != null;

        /// <summary>
        /// Nothing is loaded here; the Items collection created in CreateChildren enumerates the
        /// children of this structure directly.
        /// </summary>
        internal override void LoadChildren()
        {
        }

        internal override ContentObject Clone(Body body)
        {
            var e = new OMathEquationArray(body);
            if (HasMaxDistribution)
                e._maxDistribution = _maxDistribution.Value;
            if (HasObjectDistribution)
                e._objectDistribution = _objectDistribution.Value;
            if (HasRowSpacingRule)
                e._rowSpacingRule = _rowSpacingRule.Value;
            if (HasVerticalAlignment)
                e._verticalAlignment = _verticalAlignment.Value;
            if (_rowSpacingSpace != null)
                e._rowSpacingSpace = _rowSpacingSpace.Value;
            if (_rowSpacingLines != null)
                e._rowSpacingLines = _rowSpacingLines.Value;
            // Items must be created on the clone because it would otherwise stay null; the
            // collection enumerates the clone's own children.
            e.CreateChildren();
            return e;
        }
    }
}
