using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Offers the values of RibbonNumericBoxItem.PositivePattern in the property grid: -1 (the culture's pattern) and the
    /// indices that NumberFormatInfo accepts for the item's StandardFormat (CurrencyPositivePattern or
    /// PercentPositivePattern: 0 to 3); other formats use no positive pattern.
    /// </summary>
    internal class PositivePatternConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            RibbonNumberFormat format = (context?.Instance as RibbonNumericBoxItem)?.StandardFormat ?? RibbonNumberFormat.Currency;
            int count = format == RibbonNumberFormat.Currency || format == RibbonNumberFormat.Percent ? 4 : 0;
            return PatternValues.Make(count);
        }
    }

    /// <summary>
    /// Offers the values of RibbonNumericBoxItem.NegativePattern: -1 and the indices of NumberFormatInfo's
    /// CurrencyNegativePattern (0 to 15), PercentNegativePattern (0 to 11) or NumberNegativePattern (0 to 4), by StandardFormat.
    /// </summary>
    internal class NegativePatternConverter : Int32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            RibbonNumberFormat format = (context?.Instance as RibbonNumericBoxItem)?.StandardFormat ?? RibbonNumberFormat.Currency;
            int count;
            switch (format)
            {
                case RibbonNumberFormat.Currency: count = 16; break;
                case RibbonNumberFormat.Percent: count = 12; break;
                case RibbonNumberFormat.Number: count = 5; break;
                default: count = 0; break;
            }
            return PatternValues.Make(count);
        }
    }

    internal static class PatternValues
    {
        internal static TypeConverter.StandardValuesCollection Make(int count)
        {
            var values = new List<int> { -1 };
            for (int i = 0; i < count; i++)
                values.Add(i);
            return new TypeConverter.StandardValuesCollection(values);
        }
    }
}
