/*
 * Lets the property grid edit QR code settings as an expandable object. A string becomes a
 * DesignQRCode, and the sub-properties are shown in a fixed order starting with Model.
 * CreateInstance builds a new DesignQRCode from the seven edited sub-property values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    class QRCodeConverter : TypeConverterBase
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var properties = TypeDescriptor.GetProperties(value)
                .Sort(new[] { "Model", "ErrorLevel", "Version", "Mask", "Connection", "ConnectionNumber", "EncodingCodePage" });

            var props = new System.Collections.Generic.List<PropertyDescriptor>(properties.Count);
            foreach (PropertyDescriptor p in properties)
            {
                props.Add(p);
            }

            // Copying into a new collection with readOnly set to true hands the grid a list that
            // cannot be added to or removed from.
            return new PropertyDescriptorCollection(props.ToArray(), true);
        }

        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new DesignQRCode(value.ToString());
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Each of the seven keys must be present with a value of the cast type, or the
            // unboxing cast throws.
            return new DesignQRCode
            {
                Model = (QRCodeModel)propertyValues["Model"],
                ErrorLevel = (QRCodeErrorLevel)propertyValues["ErrorLevel"],
                Version = (int)propertyValues["Version"],
                Mask = (QRCodeMask)propertyValues["Mask"],
                Connection = (bool)propertyValues["Connection"],
                ConnectionNumber = (int)propertyValues["ConnectionNumber"],
                EncodingCodePage = (int)propertyValues["EncodingCodePage"]
            };
        }
    }
}
