/*
 * Shows barcode supplement options as an expandable property-grid row with four children: Value
 * expression, caption location, bar height and spacing. CreateInstance builds a new
 * DesignSupplementOptions from the four current values. The row has no text conversion and shows
 * blank.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class SupplementOptionsRootConverter : BaseExpandableConverter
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
                new[] { "Value", "CaptionLocation", "BarHeight", "Spacing" });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The values are read in a different order from the constructor call, which takes
            // value, caption location, bar height, then spacing. Value is a reference cast and may
            // be null, while CaptionLocation must be an exact boxed BarCodeCaptionPosition.
            var v = (ExpressionInfo)propertyValues["Value"];
            var b = (Length)propertyValues["BarHeight"];
            var l = (BarCodeCaptionPosition)propertyValues["CaptionLocation"];
            var s = (Length)propertyValues["Spacing"];

            return new DesignSupplementOptions(v, l, b, s);
        }
    }
}
