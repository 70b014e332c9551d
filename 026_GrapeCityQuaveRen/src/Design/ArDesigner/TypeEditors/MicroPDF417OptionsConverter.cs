/*
 * Lets the property grid edit MicroPDF417 options as an expandable object. A string becomes a
 * MicroPDF417Options, and the sub-properties come from the value's own type descriptor. Because
 * create-instance support is reported, CreateInstance rebuilds a DesignMicroPDF417 from the edited
 * sub-property values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    class MicroPDF417OptionsConverter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new MicroPDF417Options(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(value);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // All five keys must be present and hold the cast types; a missing key gives null and
            // the unboxing cast throws.
            return new DesignMicroPDF417()
            {
                CompactionMode = (MicroPDF417SymbolCompactionMode)propertyValues["CompactionMode"],
                FileID = (int)propertyValues["FileID"],
                SegmentCount = (int)propertyValues["SegmentCount"],
                SegmentIndex = (int)propertyValues["SegmentIndex"],
                Version = (MicroPDF417SymbolVersion)propertyValues["Version"]
            };
        }
    }
}
