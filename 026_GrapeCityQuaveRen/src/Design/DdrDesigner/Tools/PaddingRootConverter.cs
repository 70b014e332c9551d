/*
 * Converts a padding setting between list text and a PaddingDesigner with Left, Right, Top and
 * Bottom lengths. Text is split with the inherited GetValuesFromList, each item is parsed by a
 * LengthExpressionInfoConverter, and missing items are filled with DesignerDefaults.Padding.
 * ConvertTo always writes all four sides in Left, Right, Top, Bottom order. GetProperties exposes
 * those four names, and CreateInstance rebuilds the designer from them, replacing empty sides with
 * the default padding.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class PaddingRootConverter : BaseExpandableConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string input, including null, goes to the base converter.
            if (!(value is string))
                return base.ConvertFrom(context, culture, value);
            string strValue = ((string)value).Trim();

            // Blank text gives default padding on all four sides.
            if (string.IsNullOrEmpty(strValue))
                return new PaddingDesigner(DesignerDefaults.Padding, DesignerDefaults.Padding, DesignerDefaults.Padding, DesignerDefaults.Padding);

            var values = GetValuesFromList(strValue, culture);
            int count = values.Length;

            var paddingConverter = new LengthExpressionInfoConverter();
            var paddings = new GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[4];

            // Five or more values are rejected before any item is parsed.
            if (count >= 5)
                throw new ArgumentException(CommonResources.ParameterCountMismatch);

            for (int i = 0; i < 4; i++)
            {
                // Items map by position, and a single value is not spread to the other sides. For
                // example, "4pt" sets only Left and leaves Right, Top and Bottom at
                // DesignerDefaults.Padding, while "2pt, 3pt" sets Left and Right.
                paddings[i] = paddingConverter.ConvertFrom(context, culture, i > count - 1 ? (string)DesignerDefaults.Padding : values[i])
                         as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
            }

            return new PaddingDesigner(paddings[0], paddings[1], paddings[2], paddings[3]);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType != typeof(string))
                return base.ConvertTo(context, culture, value, destinationType);

            var paddings = value as PaddingDesigner;
            if (paddings == null)
                return string.Empty;

            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            // The separator is the culture's list separator plus a space, for example ", " under
            // en-US.
            string sep = culture.TextInfo.ListSeparator + " ";
            var sb = new StringBuilder(30);
            var conv = new LengthExpressionInfoConverter();

            // Unlike the border converters there is no collapsed one-value form, so the text
            // always has four items.
            sb.Append(conv.ConvertTo(context, culture, paddings.Left, typeof(string)));
            sb.Append(sep);
            sb.Append(conv.ConvertTo(context, culture, paddings.Right, typeof(string)));
            sb.Append(sep);
            sb.Append(conv.ConvertTo(context, culture, paddings.Top, typeof(string)));
            sb.Append(sep);
            sb.Append(conv.ConvertTo(context, culture, paddings.Bottom, typeof(string)));

            return sb.ToString();
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes the four side lengths as sub-properties, in text order.
            return this.GetProperties(context, value, attributes, new string[] { "Left", "Right", "Top", "Bottom" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // An empty side expression falls back to DesignerDefaults.Padding, so clearing a
            // sub-property in the grid restores the default instead of leaving it blank.
            var top = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Top"];
            if (Utils.IsEmptyExpression(top))
                top = DesignerDefaults.Padding;

            var bottom = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Bottom"];
            if (Utils.IsEmptyExpression(bottom))
                bottom = DesignerDefaults.Padding;

            var left = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Left"];
            if (Utils.IsEmptyExpression(left))
                left = DesignerDefaults.Padding;

            var right = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Right"];
            if (Utils.IsEmptyExpression(right))
                right = DesignerDefaults.Padding;

            // Constructor arguments go in Left, Right, Top, Bottom order, not the order the values
            // were read above.
            return new PaddingDesigner(left, right, top, bottom);
        }
    }
}
