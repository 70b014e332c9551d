/*
 * Lets the property grid show a barcode's supplement options as an expandable row that accepts no
 * typed text and always displays empty, so its five sub-properties are edited one by one. After a
 * sub-property changes, CreateInstance rebuilds a whole DesignSupplementOptions from the collected
 * values.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    internal sealed class BarCodeSupplementOptionsConverter : BaseExpandableConverter
    {
        /// <inheritdoc />
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return false;
        }

        /// <inheritdoc />
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return false;
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return "";
        }

        /// <inheritdoc />
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // The same five names are read back as keys in CreateInstance, so a name added here
            // needs a matching read there.
            return GetProperties(context, value, attributes, new[] { "Text", "DataField", "BarHeight", "CaptionPosition", "Spacing" });
        }

        /// <inheritdoc />
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // Each key must be present with the cast type; a missing BarHeight or Spacing unboxes
            // null into Single and throws.
            var barHeight = (Single) propertyValues["BarHeight"];
            var captionPosition = (BarCodeCaptionPosition) propertyValues["CaptionPosition"];
            var text = (string) propertyValues["Text"];
            var dataField = (string) propertyValues["DataField"];
            var spacing = (Single) propertyValues["Spacing"];
            // The constructor takes the values in a different order from the property list:
            // height, caption position, text, field, then spacing.
            return new DesignSupplementOptions(barHeight, captionPosition, text, dataField, spacing);
        }
    }
}
