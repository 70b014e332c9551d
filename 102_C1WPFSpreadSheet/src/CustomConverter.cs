using System;
using System.Windows.Data;
using System.Globalization;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Provides a custom value converter.
	/// </summary>
	public class CustomConverter : IValueConverter
	{
		/// <summary>
		/// Either function may be null; a call to a missing direction then returns null and does
		/// not throw.
		/// </summary>
		private Func<object, Type, object, CultureInfo, object> _converterFunction = null;
		private Func<object, Type, object, CultureInfo, object> _converterBackFunction = null;

		private CustomConverter(Func<object, Type, object, CultureInfo, object> converterFunction, Func<object, Type, object, CultureInfo, object> converterBackFunction)
		{
			_converterFunction = converterFunction;
			_converterBackFunction = converterBackFunction;
		}

		/// <summary>
		/// Create a converter which does the same Convert and ConvertBack operation.
		/// </summary>
		/// <param name="converterFunction"></param>
		/// <returns></returns>
		public static IValueConverter Create(Func<object, Type, object, CultureInfo, object> converterFunction)
		{
			// The same function serves both directions, which fits only when the mapping does not
			// depend on direction, or when it checks targetType.
			return new CustomConverter(converterFunction, converterFunction);
		}

		/// <summary>
		/// Create a converter which does inverse Convert and ConvertBack operation.
		/// </summary>
		/// <param name="converterFunction"></param>
		/// <param name="converterBackFunction"></param>
		/// <returns></returns>
		public static IValueConverter Create(Func<object, Type, object, CultureInfo, object> converterFunction, Func<object, Type, object, CultureInfo, object> converterBackFunction)
		{
			return new CustomConverter(converterFunction, converterBackFunction);
		}

		/// <summary>
		/// Execute the conversion
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (_converterFunction != null)
			{
				return _converterFunction(value, targetType, parameter, culture);
			}
			return null;
		}

		/// <summary>
		/// Execute the conversion back
		/// </summary>
		/// <param name="value"></param>
		/// <param name="targetType"></param>
		/// <param name="parameter"></param>
		/// <param name="culture"></param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (_converterBackFunction != null)
			{
				return _converterBackFunction(value, targetType, parameter, culture);
			}
			return null;
		}
	}
}
