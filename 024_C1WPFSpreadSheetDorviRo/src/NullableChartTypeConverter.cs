using System;
using System.Windows;
using System.ComponentModel;
using System.Globalization;
using C1.Util.Licensing;

namespace C1.WPF.SpreadSheet.DorviRo
{
	#region NullableChartTypeConverter
	/// <summary>
	/// Provides type conversion support for <see cref="ChartType"/> nullable enumerator.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class NullableChartTypeConverter : TypeConverter
	{
        /// <summary>
        /// Determines whether the type converter can convert an object of the specified type to <see cref="ChartType"/> nullable enumerator.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="sourceType">A <see cref="Type"/> that represents the type from which you want to convert.</param>
        /// <returns>Always true.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Every source type is accepted here. Values other than ChartType, null and non-empty
            // strings still reach the base ConvertFrom, which reports them as not convertible.
            return true;
        }
		/// <summary>
		/// Converts from an specified value to <see cref="ChartType"/> nullable enumerator.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The culture to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert to <see cref="ChartType"/> nullable enumerator.</param>
		/// <returns>An <see cref="Object"/>.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A non-null ChartType? arrives boxed as a plain ChartType and passes this test. A
			// null reference fails it, so null is handled by the next check.
			if (value is ChartType?)
				return (ChartType?)value;

			if (value == null)
				return (ChartType?)null;

			string strValue = value as string;
			// Text is matched to ChartType member names ignoring case. Enum.Parse throws for text
			// that names no member. An empty string falls through to the base converter.
			if (!string.IsNullOrEmpty(strValue))
				return Enum.Parse(typeof(ChartType), strValue, true);

			return base.ConvertFrom(context, culture, value);
		}
    }
	#endregion
}
