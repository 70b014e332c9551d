using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Converter for parameter view model and visibility.
	/// </summary>
	public class ParameterViewToVisibilityConverter : IValueConverter
	{
		private const string SimpleEditorParam = "simpleEditor";
		private const string ComboBoxEditorParam = "comboBoxEditor";
		private const string MultiValueEditorParam = "multivalueEditor";
		private const string MultiLineEditorParam = "multilineEditor";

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
			// A null parameter throws here before the view model is checked.
			var editorParam = parameter.ToString();
			var vm = value as ParameterViewModel;
			var param = vm;
			// A value that is not a ParameterViewModel leaves the target at its default
			// visibility.
			if (param == null)
			{
				return DependencyProperty.UnsetValue;
			}

			// Each representation shows exactly one editor; the names are compared with exact,
			// case-sensitive matching.
			switch (vm.RepresentedWith)
			{
				case VisualRepresentation.Simple:
					return SimpleEditorParam == editorParam ? Visibility.Visible : Visibility.Collapsed;
				case VisualRepresentation.ComboBox:
					switch (editorParam)
					{
						case ComboBoxEditorParam:
							return Visibility.Visible;
						default:
							return Visibility.Collapsed;
					}
				case VisualRepresentation.MultiValue:
					switch (editorParam)
					{
						case MultiValueEditorParam:
							return Visibility.Visible;
						default:
							return Visibility.Collapsed;
					}
				case VisualRepresentation.MultiLine:
					switch (editorParam)
					{
						case MultiLineEditorParam:
							return Visibility.Visible;
						default:
							return Visibility.Collapsed;
					}
				default:
					// Unknown representations also return UnsetValue instead of collapsing the
					// element.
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
		/// <returns>The converted result object.</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
