using System;
using System.Globalization;
using System.Windows.Data;
using GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage;
using Mode = GrapeCity.Viewer.Common.Model.ZoomMode;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Represents the viewer zoom mode to WPF control zoom mode converter.
	/// </summary>
	public sealed class ZoomModeConverter : IValueConverter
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
			// Only FitPage maps to single-page display; every other zoom mode shows pages
			// continuously.
			return (Mode)value == Mode.FitPage ? ViewMode.OnePage : ViewMode.ContinuousPage;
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
			// Not the inverse of Convert: ScaleToFit maps to 100 percent and every other mode,
			// OnePage and ContinuousPage included, maps to FitPage.
			return (ViewMode)value == ViewMode.ScaleToFit ? Mode.PercentBy100 : Mode.FitPage;
		}
	}
}
