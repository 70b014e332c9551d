/*
 * Lets the property grid edit PDF417 settings as an expandable object. A string becomes a
 * DesignPDF417, and the sub-properties are listed in the fixed order Column, Row, ErrorLevel,
 * Type. CreateInstance copies these four edited values into a new DesignPDF417.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.Design.ArDesigner.Designers.BarcodeDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    class PDF417Converter : TypeConverterBase
    {
        protected override object ConvertFromStringImpl(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return new DesignPDF417(value.ToString());
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Sort puts the named properties first in this order, and any other properties follow
            // them.
            return TypeDescriptor.GetProperties(value)
                .Sort(new[] { "Column", "Row", "ErrorLevel", "Type" });
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return new DesignPDF417()
            {
                ErrorLevel = (int)propertyValues["ErrorLevel"],
                Column = (int)propertyValues["Column"],
                Row = (int)propertyValues["Row"],
                Type = (PDF417Type)propertyValues["Type"]
            };
        }
    }
}
