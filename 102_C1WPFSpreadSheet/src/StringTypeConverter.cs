using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// A type converter to and from text: subclasses give ConvertFromString and ConvertToString,
    /// and the TypeConverter conversions of strings go through them.
    /// </summary>
    public abstract class StringTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            return text != null ? ConvertFromString(context, culture, text) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) ? ConvertToString(context, culture, value) : base.ConvertTo(context, culture, value, destinationType);
        }

        public new abstract object ConvertFromString(ITypeDescriptorContext context, CultureInfo culture, string text);

        public new abstract string ConvertToString(ITypeDescriptorContext context, CultureInfo culture, object value);
    }
}
