using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Converter for parameter type and visibility.
	/// </summary>
	public class ParameterTypeToVisibilityConverter : IValueConverter
	{
		private const string BooleanEditorParam = "booleanEditor";
		private const string TextEditorParam = "textEditor";
		private const string DateEditorParam = "dateEditor";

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
			// A direct cast, so a non-string parameter throws; a null parameter matches no editor
			// and collapses it.
			var editorParam = (string)parameter;
			// Each parameter type shows exactly one editor kind: Boolean uses the boolean editor,
			// String, Float and Integer share the text editor, and DateTime uses the date editor.
			switch ((ReportParameterType)value)
			{
				case ReportParameterType.Boolean:
					return editorParam == BooleanEditorParam ? Visibility.Visible : Visibility.Collapsed;
				case ReportParameterType.String:
				case ReportParameterType.Float:
				case ReportParameterType.Integer:
					switch (editorParam)
					{
						case TextEditorParam:
							return Visibility.Visible;
						default:
							return Visibility.Collapsed;
					}
				case ReportParameterType.DateTime:
					switch (editorParam)
					{
						case DateEditorParam:
							return Visibility.Visible;
						default:
							return Visibility.Collapsed;
					}
				default:
					// Other parameter types return UnsetValue, so the target falls back to its
					// default visibility rather than being collapsed.
					return DependencyProperty.UnsetValue;
			}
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
			// Returning UnsetValue leaves the source unchanged on a two-way binding.
			return DependencyProperty.UnsetValue;
		}
	}

}
