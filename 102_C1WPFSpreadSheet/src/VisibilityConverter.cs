using System;
using System.Text;

namespace C1.WPF.SpreadSheet
{
	#if !SILVERLIGHT
	using System.Windows;
	using System.Windows.Data;
	using System.Globalization;

	/// <summary>
	/// Provides converter for visibility flag.
	/// <remarks>
	/// If the paramter is 'not', the result is opposite. 
	/// If target type is Visibility, True to Visible, False to Collapsed
	/// If target type is bool or Boolean, Visible to True, Collapsed to False
	/// </remarks>
	/// </summary>
	public class VisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Initialize VisibilityConverter.
		/// </summary>
		public VisibilityConverter()
		{
			Opposite = false;
		}

		/// <summary>
		/// Get or set whether the converter has opposite effect.
		/// If the paramter of the Convert method is "not", the result is opposite.
		/// </summary>
		public bool Opposite { get; set; }

		/// <summary>
		/// The Convert method as specified in IValueConverter.
		/// </summary>
		/// <param name="value">The input value.</param>
		/// <param name="targetType">The expected target type.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool inverse = Object.Equals(parameter, "not") || Opposite;
			if (value is bool && targetType == typeof(Visibility))
			{
				return ((bool)value != inverse) ? Visibility.Visible : Visibility.Collapsed;
			}
			else if (value is Visibility && targetType.GetNonNullableType() == typeof(bool))
			{
				return !((((Visibility)value) == Visibility.Visible) == inverse);
			}
			else
				return value;
		}

		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">The value that is produced by the binding target.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return this.Convert(value, targetType, parameter, culture);
		}
	}

	#endif
}
