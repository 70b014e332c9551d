/*
 * Shows PDF417 barcode options as an expandable property-grid row with Columns, Rows,
 * ErrorCorrectionLevel and Type children. CreateInstance builds a DesignPdf417Options from the
 * four current values. The parent row neither parses nor shows text; it displays as an empty
 * string.
 */
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class Pdf417OptionsRootConverter : BaseExpandableConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        public override object ConvertTo(
            ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return string.Empty;
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(context, value, attributes,
                new[] { "Columns", "Rows", "ErrorCorrectionLevel", "Type" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Columns and Rows must be boxed ints, and the other two must be boxed values of the
            // rendering enums. None is range-checked before it reaches the constructor.
            var columns = (int)propertyValues["Columns"];
            var rows = (int)propertyValues["Rows"];
            var errorCorrectionLevel = (ErrorCorrectionLevel)propertyValues["ErrorCorrectionLevel"];
            var type = (Pdf417Type)propertyValues["Type"];

            return new DesignPdf417Options(columns, rows, errorCorrectionLevel, type);
        }
    }
}
