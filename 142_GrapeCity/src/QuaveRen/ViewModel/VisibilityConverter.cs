using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace GrapeCity.QuaveRen.ViewModel
{
	/// <summary>
	/// Provides Boolean to Visibility conversion.
	/// </summary>
	public sealed class VisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Converts a Boolean value to a Visibility.
		/// </summary>
		/// <param name="value"> The Boolean value to be converted to a Visibility.</param>
		/// <param name="targetType"> The type being targeted for conversion.</param>
		/// <param name="parameter"> Determines whether or not the result of the conversion is inverted.</param>
		/// <param name="culture"> The culture to use in the converter.</param>
		/// <returns> A Visibility.</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// XOR flips the result when the parameter is Collapsed: true with no parameter gives
			// Visible, true with "Collapsed" gives Collapsed.
			return (bool)value ^ IsVisibilityInverted(parameter) ? Visibility.Visible : Visibility.Collapsed;
		}

		/// <summary>
		/// Converts a Visibility to a Boolean value.
		/// </summary>
		/// <param name="value"> The Visiblity to be converted.</param>
		/// <param name="targetType"> The type being targeted for conversion.</param>
		/// <param name="parameter"> Determines whether or not the result of the conversion is inverted.</param>
		/// <param name="culture"> The culture to use in the converter.</param>
		/// <returns> A Boolean value representing the Visibility.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value other than Visible, including Hidden, reads as false before the inversion.
			return (Visibility)value == Visibility.Visible ^ IsVisibilityInverted(parameter);
		}

		/// <summary>
		/// Accepts null (treated as Visible), a Visibility value, or its name in any case, such as
		/// "collapsed".
		/// </summary>
		private static Visibility GetVisibilityMode(object parameter)
		{
			if (parameter == null)
				return Visibility.Visible;
			if (parameter is Visibility)
				return (Visibility)parameter;

			try
			{
				return (Visibility)Enum.Parse(typeof(Visibility), parameter.ToString(), true);
			}
			catch (FormatException ex)
			{
				// Only a FormatException is rewrapped; other failures from Enum.Parse, such as an
				// ArgumentException for an unknown name, pass through unchanged.
				throw new FormatException("Invalid Visibility specified as the ConverterParameter.  Use Visible or Collapsed.", ex);
			}
		}

		private static bool IsVisibilityInverted(object parameter)
		{
			return GetVisibilityMode(parameter) == Visibility.Collapsed;
		}
	}
}
