/*
 * Converts a border colour setting between one line of list text and a BorderColorDesigner that
 * holds a default colour plus optional Left, Right, Top and Bottom colours, so the setting can be
 * typed as one line in a property grid or expanded into sub-properties. ConvertFrom splits the
 * text with the inherited GetValuesFromList. It parses the first item as a plain colour expression
 * and the rest as nullable colour expressions. ConvertTo writes the values back in Default, Left,
 * Right, Top, Bottom order, and GetProperties and CreateInstance use the same names in the same
 * order.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class BorderColorRootConverter : BaseExpandableConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Anything that is not a string, including null, is handed to the base converter.
            var str = value as string;
            if (str == null)
                return base.ConvertFrom(context, culture, value);

            string strValue = str.Trim();
            // Blank or whitespace-only text resets the border to the designer default colour
            // instead of failing.
            if (string.IsNullOrEmpty(strValue))
                return new BorderColorDesigner(DesignerDefaults.DefaultBorderColor);

            // The culture supplies the list separator used to split and join items, so a missing
            // culture falls back to the current UI culture before splitting.
            if (culture == null)
                culture = CultureInfo.CurrentUICulture;

            var values = GetValuesFromList(strValue, culture);
            int count = values.Length;
            var colorConverter = new ColorExpressionInfoConverter();
            var nullableColorConverter = new NullableColorExpressionInfoConverter();

            // A single value sets only the default colour with no per-side overrides, which is the
            // form ConvertTo writes when all sides are empty. This path calls the colour converter
            // with its extra true argument, unlike the default slot in the multi-value path below.
            if (count == 1)
                return new BorderColorDesigner(colorConverter.ConvertFrom(context, culture, values[0], true) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo);

            // Two to five values fill five slots in Default, Left, Right, Top, Bottom order. For
            // example, "Red, Blue" gives Default Red, Left Blue, and Right, Top and Bottom from
            // DesignerDefaults.BorderColor.
            if (count < 6)
            {
                var colors = new GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[5];
                colors[0] = colorConverter.ConvertFrom(context, culture, values[0]) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
                for (int i = 1; i < 5; i++)
                {
                    // Slots past the end of the list take the default border colour text, so a
                    // short list still yields five expressions.
                    var v = i > count - 1 ? (string)DesignerDefaults.BorderColor : values[i];
                    colors[i] = nullableColorConverter.ConvertFrom(context, culture, v) as GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
                }

                return new BorderColorDesigner(colors[0], colors[1], colors[2], colors[3], colors[4]);
            }

            // Six or more values cannot be mapped onto the five slots.
            throw new ArgumentException(CommonResources.ParameterCountMismatch);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var designer = value as BorderColorDesigner;
                if (designer == null)
                    return string.Empty;

                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                // Items are joined with the culture's list separator plus a space, for example ",
                // " under en-US.
                string sep = culture.TextInfo.ListSeparator + " ";
                var colorConverter = new ColorExpressionInfoConverter();
                var nullableColorConverter = new NullableColorExpressionInfoConverter();

                // When no side override is set, only the default is written, so the text stays a
                // single value and parses back through the single-value branch.
                if (Utils.IsEmptyExpression(designer.Left) &&
                    Utils.IsEmptyExpression(designer.Right) &&
                    Utils.IsEmptyExpression(designer.Top) &&
                    Utils.IsEmptyExpression(designer.Bottom))
                {
                    return colorConverter.ConvertTo(context, culture, designer.Default, typeof(string));
                }

                var sb = new StringBuilder(50);
                sb.Append(colorConverter.ConvertTo(context, culture, designer.Default, typeof(string)));
                sb.Append(sep);
                sb.Append(nullableColorConverter.ConvertTo(context, culture, designer.Left, typeof(string)));
                sb.Append(sep);
                sb.Append(nullableColorConverter.ConvertTo(context, culture, designer.Right, typeof(string)));
                sb.Append(sep);
                sb.Append(nullableColorConverter.ConvertTo(context, culture, designer.Top, typeof(string)));
                sb.Append(sep);
                sb.Append(nullableColorConverter.ConvertTo(context, culture, designer.Bottom, typeof(string)));

                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes the five colour expressions as sub-properties, in the same order as the text
            // form.
            return this.GetProperties(context, value, attributes, new string[] { "Default", "Left", "Right", "Top", "Bottom" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Rebuilds the designer from the grid's edited sub-property values, keyed by name.
            // Each entry is cast directly, so a null stays null but a value that is not an
            // ExpressionInfo throws InvalidCastException.
            return new BorderColorDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Left"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Right"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Top"],
                (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Bottom"]);
        }
    }
}
