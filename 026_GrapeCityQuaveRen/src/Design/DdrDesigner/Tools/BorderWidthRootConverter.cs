/*
 * Converts a border width setting between list text and a BorderWidthDesigner that holds a default
 * width plus optional Left, Right, Top and Bottom widths. ConvertFrom splits the text with
 * GetValuesFromList, parses every item with one LengthExpressionInfoConverter and pads short lists
 * with the default width. ConvertTo writes the widths back in Default, Left, Right, Top, Bottom
 * order, which is also the order GetProperties and CreateInstance use.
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
    internal sealed class BorderWidthRootConverter : BaseExpandableConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var str = value as string;
            // Non-string input, including null, is handed to the base converter.
            if (str == null)
                return base.ConvertFrom(context, culture, value);

            string strValue = str.Trim();
            // Empty text yields the designer default width with no side overrides.
            if (string.IsNullOrEmpty(strValue))
                return new BorderWidthDesigner(DesignerDefaults.DefaultBorderWidth);

            var values = GetValuesFromList(strValue, culture);
            int count = values.Length;
            var converter = new LengthExpressionInfoConverter();

            // A single width sets only the default, parsed with false just like slot 0 of the loop
            // below.
            if (count == 1)
                return new BorderWidthDesigner(converter.ConvertFrom(context, culture, values[0], false) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo);

            if (count < 6)
            {
                var widths = new GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[5];
                for (int i = 0; i < 5; i++)
                {
                    // For example, "1pt, 2pt" gives Default 1pt, Left 2pt, and Right, Top and
                    // Bottom from DesignerDefaults.BorderWidth.
                    var v = i > count - 1 ? (string)DesignerDefaults.BorderWidth : values[i];
                    // Slot 0 is parsed with false, side slots with true.
                    widths[i] = converter.ConvertFrom(context, culture, v, i == 0 ? false : true) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
                }

                return new BorderWidthDesigner(widths[0], widths[1], widths[2], widths[3], widths[4]);
            }
            // More than five items cannot map onto the five slots.
            throw new ArgumentException(CommonResources.ParameterCountMismatch);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var designer = value as BorderWidthDesigner;
                if (designer == null)
                    return string.Empty;

                var converter = new LengthExpressionInfoConverter();

                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;
                // Items are separated by the culture's list separator plus a space, for example ",
                // " under en-US.
                string sep = culture.TextInfo.ListSeparator + " ";

                // Only the default is written when every side is empty, so one-value text
                // round-trips through the single-value branch.
                if (Utils.IsEmptyExpression(designer.Left) &&
                    Utils.IsEmptyExpression(designer.Right) &&
                    Utils.IsEmptyExpression(designer.Top) &&
                    Utils.IsEmptyExpression(designer.Bottom))
                {
                    return converter.ConvertTo(context, culture, designer.Default, destinationType);
                }

                var sb = new StringBuilder(35);
                sb.Append(converter.ConvertTo(context, culture, designer.Default, typeof(string)));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Left, typeof(string)));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Right, typeof(string)));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Top, typeof(string)));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Bottom, typeof(string)));

                return sb.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes the five width expressions as sub-properties, in text order.
            return this.GetProperties(context, value, attributes, new string[] { "Default", "Left", "Right", "Top", "Bottom" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Rebuilds the designer from edited sub-properties by name. An entry that is not an
            // ExpressionInfo makes its cast throw.
            return new BorderWidthDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Left"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Right"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Top"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Bottom"]);
        }
    }
}
