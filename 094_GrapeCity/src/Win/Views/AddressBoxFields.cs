namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The literal between two parts of an address in the address box (after the prefecture, city, town and area); the
    /// address box editor finds its separators by this type and shows or hides them with the parts they follow.
    /// </summary>
    internal class AddressBoxSeparatorField : MaskLiteralField
    {
        public AddressBoxSeparatorField()
        {
        }

        public AddressBoxSeparatorField(string literalText)
            : base(literalText)
        {
        }

        public override object Clone()
        {
            return new AddressBoxSeparatorField(LiteralText);
        }
    }

    /// <summary>
    /// The pattern field of the address box that takes the block and lot number after the area; the address box editor
    /// finds it by this type.
    /// </summary>
    internal class AddressBoxBlockCodeField : MaskPatternField
    {
        public AddressBoxBlockCodeField()
        {
        }

        public AddressBoxBlockCodeField(string pattern, int minLength, int maxLength)
            : base(pattern, minLength, maxLength)
        {
        }

        public override object Clone()
        {
            return new AddressBoxBlockCodeField(Pattern, MinLength, MaxLength);
        }
    }
}
