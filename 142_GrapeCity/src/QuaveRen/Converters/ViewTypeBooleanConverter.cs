using System;
using System.Globalization;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model;
namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Represents the ViewType to Boolean converter.
	/// </summary>
	/// <remarks>
	/// This converter is intended to be used within ToggleButton elements for binding
	/// IsChecked property to ViewType property of the ViewModel. 
	/// Also used in other UI Elements to hide some of them in the normal view.
	/// </remarks>
	public sealed class ViewTypeBooleanConverter : IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">Expected argument: Enum value of Type ViewType.</param>
		/// <param name="targetType">This parameter is unused in this case.</param>
		/// <param name="parameter">A string that should be parsed into boolean.</param>
		/// <param name="culture">This parameter is unused in this case.</param>
		/// <returns>A converted value.</returns>
		/// <exception cref="System.FormatException">Is thrown when converter fails to convert value of source binding to TargetType.</exception>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing a null or non-ViewType value throws. A null parameter maps to an
			// out-of-range value, so the result is then always false.
			return (ViewType)value == GetViewType(parameter);
		}

		/// <summary>
		/// Intentionally unavailable.
		/// </summary>
		/// <param name="value">This parameter is unused in this case.</param>
		/// <param name="targetType">This parameter is unused in this case.</param>
		/// <param name="parameter">This parameter is unused in this case.</param>
		/// <param name="culture">This parameter is unused in this case.</param>
		/// <returns>This method always throws an exception.</returns>
		/// <exception cref="System.NotImplementedException">
		/// Is always thrown when attempted to be used
		/// (ViewType property of the ViewModel cannot be set from this converter).
		/// </exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Parameter values should be parsed into a valid ViewType enum value.
		/// </summary>
		/// <param name="parameter">A string parameter or ConverterParameter specified in the binding expression.</param>
		/// <returns>Returns the parse result. If parameter is not specified, the method returns a value of <see cref="ViewType"/> that is outside of supported values.</returns>
		private static ViewType GetViewType(object parameter)
		{
			// No parameter yields (ViewType)(-1), which matches no defined view type, so Convert
			// reports false rather than throwing.
			if (parameter == null)
			{
				return (ViewType)(-1);
			}

			try
			{
				// Parsing ignores case, and a numeric string parses even if it names no defined
				// member.
				return (ViewType)Enum.Parse(typeof(ViewType), parameter.ToString(), true);
			}
			catch (FormatException ex)
			{
				// Rewrapped with a message that names the ConverterParameter, keeping the parse
				// error as the inner exception.
				throw new FormatException("Invalid ViewType specified as the ConverterParameter.", ex);
			}
		}
    }
}
