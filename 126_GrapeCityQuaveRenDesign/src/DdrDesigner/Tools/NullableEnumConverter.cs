/*
 * Shows an enum value whose numeric value is -1 as an empty string, treating it as unset. All
 * other values and conversions use the standard EnumConverter behaviour.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class NullableEnumConverter : EnumConverter
    {
        // Methods
        public NullableEnumConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && value is Enum && (int)value == -1)
            {
                return string.Empty;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
