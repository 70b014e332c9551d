/*
 * Parses format-string expressions exactly as StringExpressionInfoConverter does, since its only
 * override passes every call straight to the base converter.
 */
using GrapeCity.QuaveRen.Design.Resources;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class FormatExpressionInfoConverter : StringExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }
    }
}
