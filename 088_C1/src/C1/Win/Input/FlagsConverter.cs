using System;
using System.ComponentModel;

namespace C1.Win.Input
{
    /// <summary>
    /// Type converter of a [Flags] enumeration: a value is written and read as its flag names joined by ", "
    /// (EnumConverter's flags handling), and the designer offers the defined values.
    /// Written from its caller (CharCategoriesConverter).
    /// </summary>
    internal class FlagsConverter : EnumConverter
    {
        public FlagsConverter(Type enumType) : base(enumType)
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // Combinations of flags are valid values too, so the list is not exclusive.
            return false;
        }
    }
}
