/*
 * Shows RSS Expanded Stacked barcode options as an expandable property-grid row with a single
 * RowCount child. CreateInstance creates a new DesignRssExpandedStackedOptions from that child.
 * The row cannot be converted to or from text and displays as an empty string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class RssExpandedStackedOptionsRootConverter : BaseExpandableConverter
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
            return GetProperties(context, value, attributes, new[] { "RowCount" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // RowCount must be a boxed int, and it is passed on unchecked.
            var row = (int)propertyValues["RowCount"];
            return new DesignRssExpandedStackedOptions(row);
        }
    }
}
