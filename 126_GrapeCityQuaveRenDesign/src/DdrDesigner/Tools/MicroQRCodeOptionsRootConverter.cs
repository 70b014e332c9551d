/*
 * Shows Micro QR code options as an expandable property-grid row with version, error level, mask
 * and encoding children. CreateInstance first adjusts the chosen error level to fit the chosen
 * version, then builds a DesignMicroQRCodeOptions. The row has no text form and shows blank.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class MicroQRCodeOptionsRootConverter : BaseExpandableConverter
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
            return GetProperties(context, value, attributes,
                new[] { "Version", "ErrorLevel", "Mask", "Encoding" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var version = (MicroQRVersion)propertyValues["Version"];
            var errorLevel = (MicroQRErrorLevel)propertyValues["ErrorLevel"];

            // These tests compare enum member names as text. M1 forces the level to None, whatever
            // was chosen.
            if (propertyValues["Version"].ToString() == "M1")
            {
                errorLevel = MicroQRErrorLevel.None;
            }
            // For M2 or M3, a chosen Q is lowered to L. For example, M3 with Q becomes M3 with L,
            // while M4 with Q keeps Q.
            if (propertyValues["Version"].ToString() == "M2" || propertyValues["Version"].ToString() == "M3")
            {
                if(propertyValues["ErrorLevel"].ToString()=="Q")
                {
                    errorLevel= MicroQRErrorLevel.L;
                }
            }
            // Any version other than M1 cannot keep None, so it becomes L; for example, M2 with
            // None gives L. This reads the original ErrorLevel entry and excludes M1, so it cannot
            // undo the M1 rule above.
            if(propertyValues["Version"].ToString()!= "M1" && propertyValues["ErrorLevel"].ToString() == "None")
            {
                errorLevel = MicroQRErrorLevel.L;
            }

            var mask = (MicroQRMask)propertyValues["Mask"];
            var encoding = (int)propertyValues["Encoding"];

            return new DesignMicroQRCodeOptions(version, errorLevel, mask, encoding);
        }
    }
}
