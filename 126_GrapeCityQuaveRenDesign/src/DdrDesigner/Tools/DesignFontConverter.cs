/*
 * Converts a FontDesigner to and from a single line of property-grid text; its style, family, size
 * and weight are each an ExpressionInfo. It also exposes those four parts as sub-properties.
 * ConvertTo writes the parts in the order style, family, size, weight, joined by the culture's
 * list separator and a space. ConvertFrom reads the list back in that same order and checks style,
 * weight and size with their own converters. GetCreateInstanceSupported returning true makes the
 * grid call CreateInstance to build a new FontDesigner from all four values when one of them
 * changes.
 */
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DesignFontConverter : BaseExpandableConverter
    {
        // Methods
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value != null))
            {
                // Any non-null value is cast to FontDesigner. A null part becomes an empty field,
                // so with a comma separator a missing family gives "<style>, , <size>, <weight>".
                Designers.FontDesigner designer = (Designers.FontDesigner)value;

                string fontStyle = designer.FontStyle != null ? designer.FontStyle.ToString() : string.Empty;
                string fontFamily = designer.FontFamily != null ? designer.FontFamily.ToString() : string.Empty;
                string fontSize = designer.FontSize != null ? designer.FontSize.ToString() : string.Empty;
                string fontWeight = designer.FontWeight != null ? designer.FontWeight.ToString() : string.Empty;

                // The invariant culture governs only the format call itself. The separator comes
                // from the culture passed in.
                return string.Format(CultureInfo.InvariantCulture, "{0}{4} {1}{4} {2}{4} {3}",
                    fontStyle, fontFamily, fontSize, fontWeight, culture.TextInfo.ListSeparator);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string stringValue = (value as string);
            if (stringValue != null)
            {
                string tString = ((string)value).Trim();
                // Blank or whitespace-only text yields a font built from DesignerDefaults rather
                // than an error.
                if (string.IsNullOrEmpty(tString))
                {
                    return new Designers.FontDesigner(DesignerDefaults.FontStyle, DesignerDefaults.FontFamily, DesignerDefaults.FontSize, DesignerDefaults.FontWeight);
                }

                // Positions are fixed: 0 is style, 1 is family, 2 is size and 3 is weight,
                // mirroring the layout ConvertTo writes.
                string[] valueStrs = BaseExpandableConverter.GetValuesFromList(tString, culture);

                // Style and weight are checked against their enums, and size by the font-size
                // converter. A result that is not an ExpressionInfo becomes null through the "as"
                // cast.
                ExpressionInfo fontStyle = EnumExpressionInfoConverter.CreateForEnum(typeof(Enums.FontStyle))
                    .ConvertFrom(context, culture, valueStrs[0]) as ExpressionInfo;
                ExpressionInfo fontWeight = EnumExpressionInfoConverter.CreateForEnum(typeof(Enums.FontWeight))
                    .ConvertFrom(context, culture, valueStrs[3]) as ExpressionInfo;
                ExpressionInfo fontSize = new FontSizeExpressionInfoConverter()
                    .ConvertFrom(context, culture, valueStrs[2]) as ExpressionInfo;

                // we don't need to validate family - all string values seem to be valid
                var fontFamily = ExpressionInfo.FromString(valueStrs[1]);

                return new Designers.FontDesigner(fontStyle, fontFamily, fontSize, fontWeight);
            }

            return base.ConvertFrom(context, culture, value);
        }

        // Methods
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(context, value, attributes, new string[]
                {
                    nameof(Designers.FontDesigner.FontStyle),
                    nameof(Designers.FontDesigner.FontFamily),
                    nameof(Designers.FontDesigner.FontSize),
                    nameof(Designers.FontDesigner.FontWeight)
                });
        }

        /// <summary>
        /// Returning true tells the grid that an edit to any sub-property rebuilds the whole value
        /// through CreateInstance.
        /// </summary>
        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            if (propertyValues != null)
            {
                // Values are looked up by the same property names GetProperties exposes. A null
                // dictionary returns null instead of a font.
                var style = (ExpressionInfo)propertyValues[nameof(Designers.FontDesigner.FontStyle)];
                var family = (ExpressionInfo)propertyValues[nameof(Designers.FontDesigner.FontFamily)];
                var size = (ExpressionInfo)propertyValues[nameof(Designers.FontDesigner.FontSize)];
                var weight = (ExpressionInfo)propertyValues[nameof(Designers.FontDesigner.FontWeight)];

                return new Designers.FontDesigner(style, family, size, weight);
            }

            return null;
        }

    }
}
