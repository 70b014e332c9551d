/*
 * Converts a border style setting between list text and a BorderStyleDesigner with a default style
 * and optional per-side styles, and supplies a drop-down of single-style choices. One
 * EnumExpressionInfoConverter parses and formats every slot. The text order is Default, Left,
 * Right, Top, Bottom, matching the names used by GetProperties and CreateInstance. The drop-down
 * list is built from the enum type named by the property's ExpressionBaseTypeAttribute and is kept
 * in _enumValues after the first successful build.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class BorderStyleRootConverter : BaseExpandableConverter
    {
        /// <summary>
        /// Cache of drop-down choices. It stays null until GetStandardValues finishes without an
        /// argument exception, so a failed build is retried on the next call.
        /// </summary>
        private StandardValuesCollection _enumValues;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Non-string input, including null, goes to the base converter.
            var str = value as string;
            if (str == null)
                return base.ConvertFrom(context, culture, value);

            string strValue = str.Trim();
            // Blank text resets to the designer default style.
            if (string.IsNullOrEmpty(strValue))
                return new BorderStyleDesigner(DesignerDefaults.DefaultBorderStyle);

            var values = GetValuesFromList(strValue, culture);
            int count = values.Length;
            var converter = new EnumExpressionInfoConverter();

            // One value sets only the default style, parsed with false as the converter's flag,
            // the same flag the loop below uses for slot 0.
            if (count == 1)
                return new BorderStyleDesigner(converter.ConvertFrom(context, culture, values[0], false) as ExpressionInfo);

            if (count < 6)
            {
                var styles = new ExpressionInfo[5];
                for (int i = 0; i < 5; i++)
                {
                    // Missing trailing slots take DesignerDefaults.BorderStyle. For example,
                    // "Solid, Dotted" gives Default Solid, Left Dotted, and Right, Top and Bottom
                    // the default style text.
                    var v = i > count - 1 ? (string)DesignerDefaults.BorderStyle : values[i];
                    // Slot 0 (Default) is parsed with false and each side slot with true.
                    styles[i] = converter.ConvertFrom(context, culture, v, i != 0) as ExpressionInfo;
                }

                return new BorderStyleDesigner(styles[0], styles[1], styles[2], styles[3], styles[4]);
            }
            // Six or more items do not fit the five slots.
            throw new ArgumentException(CommonResources.ParameterCountMismatch);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var converter = new EnumExpressionInfoConverter();
                // A bare expression, not wrapped in a designer, is formatted directly by the enum
                // converter.
                if (value is ExpressionInfo)
                    return converter.ConvertTo(context, culture, value, destinationType);

                var designer = value as BorderStyleDesigner;
                if (designer == null)
                    return string.Empty;

                if (culture == null)
                    culture = CultureInfo.CurrentUICulture;

                // The separator is the culture's list separator plus a space, for example ", "
                // under en-US.
                string sep = culture.TextInfo.ListSeparator + " ";

                // With no side overrides, the output is just the default style, which reads back
                // through the single-value branch.
                if (Utils.IsEmptyExpression(designer.Left) &&
                    Utils.IsEmptyExpression(designer.Right) &&
                    Utils.IsEmptyExpression(designer.Top) &&
                    Utils.IsEmptyExpression(designer.Bottom))
                {
                    return converter.ConvertTo(context, culture, designer.Default, destinationType);
                }

                var sb = new StringBuilder(50);
                sb.Append(converter.ConvertTo(context, culture, designer.Default, destinationType));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Left, destinationType));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Right, destinationType));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Top, destinationType));
                sb.Append(sep);
                sb.Append(converter.ConvertTo(context, culture, designer.Bottom, destinationType));

                return sb.ToString();

            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Exposes the five style expressions as sub-properties, in text order.
            return this.GetProperties(context, value, attributes, new string[] { "Default", "Left", "Right", "Top", "Bottom"});
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Rebuilds the designer from the grid's edited sub-property values by name. An entry
            // that is not an ExpressionInfo makes its cast throw.
            return new BorderStyleDesigner((ExpressionInfo)propertyValues["Default"],
                (ExpressionInfo)propertyValues["Left"],
                (ExpressionInfo)propertyValues["Right"],
                (ExpressionInfo)propertyValues["Top"],
                (ExpressionInfo)propertyValues["Bottom"]);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Lets the grid always offer the style list as a drop-down.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_enumValues == null)
            {
                try
                {
                    // The enum type comes from the property's ExpressionBaseTypeAttribute, so the
                    // cached list reflects the context of the first successful call.
                    var baseType = ((ExpressionBaseTypeAttribute)context.PropertyDescriptor.Attributes[typeof(ExpressionBaseTypeAttribute)]).BaseType;
                    string[] names = Enum.GetNames(baseType);
                    // For BorderStyle, names beginning with "DashDot" are left out of the choices.
                    if (baseType == typeof(BorderStyle))
                        names = names.Where(s => !s.StartsWith("DashDot")).ToArray();
                    int count = names.Length;
                    var values = new BorderStyleDesigner[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Each choice is a designer holding only a default style, so picking one
                        // from the list sets no per-side styles.
                        values[i] = new BorderStyleDesigner(ExpressionInfo.FromString(names[i]));
                    }
                    _enumValues = new StandardValuesCollection(values);
                }
                catch (ArgumentNullException)
                {
                    // Enum.GetNames throws ArgumentNullException for a null type and
                    // ArgumentException for a non-enum type. Both cases return the still-null
                    // cache and leave it unset.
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
