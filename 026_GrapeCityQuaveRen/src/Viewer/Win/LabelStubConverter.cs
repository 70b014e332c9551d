/*
 * Type converter that shows any value of type T as the name of T in parentheses, while other
 * conversions go to the expandable-object base.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed class LabelStubConverter<T> : ExpandableObjectConverter
    {
        /// <summary>
        /// For T = SearchPanel, this gives "(SearchPanel)".
        /// </summary>
        private const string DecorationFormat = "({0})";

        public override bool CanConvertTo(ITypeDescriptorContext desc, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertTo(desc, sourceType);
        }

        /// <summary>
        /// A value that is not a T, or a non-string target, falls back to the base conversion.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            return destType == typeof(string) && value is T
                       ? string.Format(DecorationFormat, typeof(T).Name)
                       : base.ConvertTo(context, culture, value, destType);
        }
    }
}
