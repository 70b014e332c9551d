/*
 * Shows QR code options as an expandable property-grid row with seven children: connection flag,
 * connection number, version, error level, mask, model and encoding. CreateInstance builds a new
 * DesignQRCodeOptions from all seven current values. The row itself cannot be typed into and shows
 * empty text.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class QRCodeOptionsRootConverter : BaseExpandableConverter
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
            return "";
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Each name is also a key in CreateInstance, so a change here needs the matching
            // change there.
            return GetProperties(context, value, attributes,
                new[] { "Connection", "ConnectionNumber", "Version", "ErrorLevel", "Mask", "Model", "Encoding" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The values are read in a different order from the list above, but the connection
            // flag is passed to the constructor first. Version is a plain int here, not an enum as
            // in the Micro QR converter.
            var connectionNumber = (int)propertyValues["ConnectionNumber"];
            var version = (int)propertyValues["Version"];
            var connection = (bool)propertyValues["Connection"];
            var errorLevel = (ErrorLevel)propertyValues["ErrorLevel"];
            var mask = (Mask)propertyValues["Mask"];
            var model = (Model)propertyValues["Model"];
            var encoding = (int)propertyValues["Encoding"];

            return new DesignQRCodeOptions(connection, connectionNumber, version, errorLevel, mask, model, encoding);
        }
    }
}
