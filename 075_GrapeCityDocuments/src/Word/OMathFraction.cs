using GrapeCity.Documents.Core;
using System.Collections.Generic;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath fraction.
    /// </summary>
    public class OMathFraction : OMathStruct
    {
        OMathFractionType? _fractionType;

        /// <summary>
        /// Gets the type of the math structure.
        /// </summary>
        public override OMathStructType StructType => OMathStructType.Fraction;

        /// <summary>
        /// Gets or sets the math element containing the numerator of the fraction.
        /// </summary>
        public OMathElement Numerator { get; private set; }

        /// <summary>
        /// Gets or sets the math element containing the denominator of the fraction.
        /// </summary>
        public OMathElement Denominator { get; private set; }

        /// <summary>
        /// Gets or sets the type of the fraction.
        /// </summary>
        public OMathFractionType FractionType
        {
            get => _fractionType ?? default(OMathFractionType);
            set => _fractionType = value;
        }

        internal override void Remove(bool inUpdate)
        {
            // Removing the children with inUpdate set to true makes them actually go away, since a
            // non-item element outside an update would only be cleared.
            Numerator.Remove(true);
            Denominator.Remove(true);
            base.Remove(inUpdate);
        }

        internal override void CreateChildren()
        {
            Numerator = new OMathElement(ParentBody, OMathElementType.Numerator);
            // Children are added in order with the numerator first, which gives the order they
            // hold inside the fraction.
            Numerator.Insert(this, InsertLocation.End, false, false);
            Denominator = new OMathElement(ParentBody, OMathElementType.Denominator);
            Denominator.Insert(this, InsertLocation.End, false, false);
        }

        internal bool HasFractionType => _fractionType != null;

        internal override void LoadChildren()
        {
            Numerator = GetNumerator();
            Denominator = GetDenominator();
        }

        internal override ContentObject Clone(Body body)
        {
            var o = new OMathFraction(body);

            if (HasFractionType)
                o._fractionType = _fractionType.Value;

            // The numerator and denominator are not copied here; only the fraction type is carried
            // over when it was explicitly set.
            return o;
        }

        internal OMathFraction(Body parent) : base(parent) { }
    }
}
