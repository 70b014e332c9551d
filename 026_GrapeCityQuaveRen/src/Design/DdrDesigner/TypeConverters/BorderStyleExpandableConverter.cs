/*
 * Converts a border style between one text value and a BorderStyleDesigner that holds five
 * ExpressionInfo parts in the order Default, Left, Right, Top, Bottom. ConvertFrom splits the text
 * into parts and fills any missing sides with the designer default. ConvertTo joins the parts with
 * the culture's list separator, or gives just the default when all four sides are empty, so a
 * uniform border shows as one value and reads back through the one-part path. GetProperties and
 * CreateInstance expose the same five names as sub-properties and rebuild the designer from them.
 * Standard values come from the enum named by the property's ExpressionBaseTypeAttribute and are
 * cached after the first successful build.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
    internal sealed class BorderStyleExpandableConverter : BaseExpandableConverter
    {
        /// <summary>
        /// Cache for GetStandardValues. It stays null until a build succeeds, so a failed or
        /// attribute-less call is retried the next time.
        /// </summary>
        private TypeConverter.StandardValuesCollection _enumValues;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Trimming first means text made only of whitespace counts as empty.
                string inputString = ((string)value).Trim();

                if (string.IsNullOrEmpty(inputString))
                {
                    // Empty text gives a designer built from the default border style, not an
                    // error.
                    return new BorderStyleDesigner(DesignerDefaults.DefaultBorderStyle);
                }

                // The base class helper splits the trimmed text into parts using the given
                // culture.
                string[] values = GetValuesFromList(inputString, culture);
                int len = values.Length;
                var enumConverter = new EnumExpressionInfoConverter();

                // A single part becomes the Default only, through the one-argument constructor.
                if (len == 1)
                {
                    return new BorderStyleDesigner(enumConverter.ConvertFrom(context, culture, values[0], false) as ExpressionInfo);
                }
                
                // Two to five parts fill the five slots in order, and any slot past the last part
                // gets DesignerDefaults.BorderStyle. For example, two parts give Default = part 0
                // and Left = part 1, while Right, Top and Bottom take the default.
                if (len < 6)
                {
                    var infos = new ExpressionInfo[5];
                    for (int index = 0; index < 5; index++)
                    {
                        var s = index > len - 1 ? (string)DesignerDefaults.BorderStyle : values[index];
                        // The flag passed to the enum converter is false only for the first
                        // (Default) slot and true for every side.
                        infos[index] = enumConverter.ConvertFrom(context, culture, s, index != 0) as ExpressionInfo;
                    }

                    return new BorderStyleDesigner(infos[0], infos[1], infos[2], infos[3], infos[4]);
                }

                // Six or more parts cannot be mapped onto the five slots.
                throw new ArgumentException(CommonResources.ParameterCountMismatch);
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var enumConverter = new EnumExpressionInfoConverter();
                // A bare ExpressionInfo, such as one side shown as a sub-property, is formatted on
                // its own.
                if (value is ExpressionInfo)
                {
                    return enumConverter.ConvertTo(context, culture, value, destinationType);
                }

                if (!(value is BorderStyleDesigner))
                {
                    // Anything that is not a BorderStyleDesigner, null included, formats as an
                    // empty string.
                    return string.Empty;
                }

                var borderStyle = (BorderStyleDesigner)value;
                if (culture == null)
                {
                    culture = CultureInfo.CurrentUICulture;
                }

                // The separator is the culture's list separator plus a space, so en-US output
                // looks like "Solid, Dotted, ...".
                string listSeparator = culture.TextInfo.ListSeparator + @" ";

                if (Design.Utils.IsEmptyExpression(borderStyle.Left) &&
                    Design.Utils.IsEmptyExpression(borderStyle.Right) &&
                    Design.Utils.IsEmptyExpression(borderStyle.Top) &&
                    Design.Utils.IsEmptyExpression(borderStyle.Bottom))
                {
                    return enumConverter.ConvertTo(context, culture, borderStyle.Default, destinationType);
                }

                // All five parts are written in the same order that ConvertFrom reads them back.
                var stringBuilder = new StringBuilder(50);
                stringBuilder.Append(enumConverter.ConvertTo(context, culture, borderStyle.Default, destinationType));
                stringBuilder.Append(listSeparator);
                stringBuilder.Append(enumConverter.ConvertTo(context, culture, borderStyle.Left, destinationType));
                stringBuilder.Append(listSeparator);
                stringBuilder.Append(enumConverter.ConvertTo(context, culture, borderStyle.Right, destinationType));
                stringBuilder.Append(listSeparator);
                stringBuilder.Append(enumConverter.ConvertTo(context, culture, borderStyle.Top, destinationType));
                stringBuilder.Append(listSeparator);
                stringBuilder.Append(enumConverter.ConvertTo(context, culture, borderStyle.Bottom, destinationType));

                return stringBuilder.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // These names must match the keys that CreateInstance reads.
            return GetProperties(context, value, attributes, new[] { "Default", "Left", "Right", "Top", "Bottom" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // The argument order matches the ConvertFrom constructor call: Default, Left, Right,
            // Top, Bottom.
            return new BorderStyleDesigner(
                (ExpressionInfo) propertyValues["Default"],
                (ExpressionInfo) propertyValues["Left"],
                (ExpressionInfo) propertyValues["Right"],
                (ExpressionInfo) propertyValues["Top"],
                (ExpressionInfo) propertyValues["Bottom"]);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always true, so the grid offers a drop-down list of values.
            return true;
        }

        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_enumValues == null)
            {
                try
                {
                    var attribute = context.PropertyDescriptor.Attributes[typeof(ExpressionBaseTypeAttribute)];
                    if (attribute == null)
                    {
                        // Without the attribute there is no enum to list, and the cache stays
                        // null.
                        return null;
                    }

                    // Each enum name becomes a default-only BorderStyleDesigner, so picking one
                    // sets a uniform border.
                    var values = Enum.GetNames(((ExpressionBaseTypeAttribute)attribute).BaseType).Select(v => new BorderStyleDesigner(ExpressionInfo.FromString(v))).ToArray();
                    _enumValues = new TypeConverter.StandardValuesCollection(values);
                }
                catch (ArgumentNullException)
                {
                    // Enum.GetNames throws these when the base type is null or is not an enum. The
                    // cache is still null here, so null is returned.
                    return _enumValues;
                }
                catch (ArgumentException)
                {
                    return _enumValues;
                }
            }

            return _enumValues;
        }
    }
}
