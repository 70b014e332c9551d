/*
 * Maps a null or empty-string input to the enum name NotSet and then lets the base EnumConverter
 * parse it, so a blank value in an editor becomes that member rather than a parse error.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class EmptyValueAllowedEnumConverter : EnumConverter
    {
        public EmptyValueAllowedEnumConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value == null || (value as string) == string.Empty)
            {
                value = "NotSet";
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
