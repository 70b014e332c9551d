/*
 * Converts between percentage text and fractional doubles. Text such as "45%" is parsed, checked
 * against MinValue..MaxValue and divided by 100. A double is formatted back with the P0 pattern.
 * Empty text maps to NaN, and NaN formats back to an empty string, so both directions carry the
 * "no value" state. Subclasses change the accepted range by overriding MinValue and MaxValue.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers.Converters
{
    using GrapeCity.QuaveRen.Design.Resources.Ddr;

    internal class PercentageConverter : TypeConverter
    {
        protected virtual int MinValue => 0;

        protected virtual int MaxValue => 100;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string sValue)
            {
                if (string.IsNullOrEmpty(sValue))
                {
                    return Double.NaN;
                }

                double val;
                try
                {
                    // The text is cut at the first character of the current culture's percent
                    // symbol, but the number is parsed with the supplied culture. For example,
                    // "45%" yields 45.
                    val = double.Parse(sValue.Split(CultureInfo.CurrentCulture.NumberFormat.PercentSymbol[0])[0], culture);
                    // The range check applies to the percentage before division, so 0..100 admits
                    // fractions 0..1.
                    if ((val < MinValue) || (val > MaxValue))
                    {
                        throw new ArgumentOutOfRangeException();
                    }
                }
                catch
                {
                    // A parse failure and an out-of-range value both surface as this one
                    // exception, carrying the localized range message.
                    throw new ArgumentOutOfRangeException(string.Format(Resources.GetString(Resources.ResourceKey.InvalidRange), MinValue, MaxValue));
                }

                // For example, 45 becomes 0.45.
                return val / 100;
            }

            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double width)
            {
                if (double.IsNaN(width))
                {
                    return string.Empty;
                }

                // P0 multiplies by 100 and rounds to a whole percent, so 0.456 is shown as 46 with
                // the culture's percent symbol.
                return width.ToString("P0", culture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Every source type is reported as convertible, and only strings are handled here; other
        /// values go to the base TypeConverter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => true;

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) => true;
    }
}
