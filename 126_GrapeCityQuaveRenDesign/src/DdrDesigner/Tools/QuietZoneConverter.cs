/*
 * Lets a barcode quiet zone be edited either as one line of text or as four Length children: Left,
 * Right, Top and Bottom. Text is trimmed and split into at most four values, taken in that order,
 * and any missing trailing sides use the barcode defaults. CreateInstance rebuilds a
 * DesignQuietZone from the four child values.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class QuietZoneConverter : BaseExpandableConverter
    {
        private const string LeftProp = "Left";
        private const string RightProp = "Right";
        private const string TopProp = "Top";
        private const string BottomProp = "Bottom";

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Only strings are parsed here; null and every other type go to the base converter.
            if (value is string s)
            {
                var val = s.Trim();

                return Convert(context, culture, val);
            }

            return base.ConvertFrom(context, culture, value);
        }

        private static object Convert(ITypeDescriptorContext context, CultureInfo culture, string value)
        {
            // The defaults are listed in Left, Right, Top, Bottom order. Left and right share one
            // default, while top and bottom each have their own.
            var defaultVal = new[]
            {
                BarcodeConstants.QuietZoneDefault, BarcodeConstants.QuietZoneDefault,
                BarcodeConstants.QuietZoneTopDefault, BarcodeConstants.QuietZoneBottomDefault
            };

            // An empty or whitespace-only string, after trimming, yields the all-default zone.
            if (string.IsNullOrEmpty(value))
                return new DesignQuietZone(defaultVal[0], defaultVal[1], defaultVal[2], defaultVal[3]);

            var tmp = GetValuesFromList(value, culture);
            int valuesNumber = tmp.Length;

            bool throwParCountEx = valuesNumber > 4;

            if(throwParCountEx)
                throw new ArgumentException(CommonResources.ParameterCountMismatch);

            var lconv = new LengthConverter();
            var parameters = new Length[4];

            for (int i = 0; i < 4; i++)
            {
                // Each given value is parsed by LengthConverter with the same context and culture,
                // and missing ones fall back to the defaults. For example, two values set Left and
                // Right from the text, and Top and Bottom come from the defaults.
                parameters[i] = i < valuesNumber ? (Length)lconv.ConvertFrom(context, culture, tmp[i]) : defaultVal[i];

            }

            return new DesignQuietZone(parameters[0], parameters[1], parameters[2], parameters[3]);
        }

        public override PropertyDescriptorCollection GetProperties(
            ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            return GetProperties(context, value, attributes, new[] { LeftProp, RightProp, TopProp, BottomProp });
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            var left = (Length)propertyValues[LeftProp];
            var right = (Length)propertyValues[RightProp];
            var top = (Length)propertyValues[TopProp];
            var bottom = (Length)propertyValues[BottomProp];
            return new DesignQuietZone(left, right, top, bottom);
        }
    }
}
