using System;
using System.Globalization;
using System.Windows.Data;
using WpfSize = System.Windows.Size;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Represents the Viewer Size to WPF Size converter.
	/// </summary>
	public class SizeConverter : IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value produced by the binding source.</param>
		/// <param name="targetType">The type of the binding target property.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A direct cast, so a null or non-Size value throws instead of falling back.
			var size = (GrapeCity.Viewer.Common.Size)value;
			// Scales by 96, treating the source size as inches and WPF units as 96 per inch; for
			// example 8.5 by 11 becomes 816 by 1056.
			return new WpfSize(size.Width * 96, size.Height * 96);
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// One-way only; a two-way binding fails here.
			throw new NotImplementedException();
		}
	}
}
