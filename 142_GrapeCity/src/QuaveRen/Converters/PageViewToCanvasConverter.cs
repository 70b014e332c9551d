using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.QuaveRen.Viewer.Wpf.Internal;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Converter for individual ActiveReport page to <see cref="Canvas"/> control.
	/// </summary>
	public class PageViewToCanvasConverter : IMultiValueConverter
	{
		/// <summary>
		/// Converts a page view to <see cref="Canvas"/> object.
		/// </summary>
		/// <param name="values">Collection of values supplied to the binding.</param>
		/// <param name="targetType">Type of the binding target property.</param>
		/// <param name="parameter">Used parameter</param>
		/// <param name="culture">The culture to use in the converter.</param>
		/// <returns>A converted value.</returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Any failure while building the page image, including a short values array, is
			// swallowed so the binding still gets an empty canvas instead of an exception.
			try
			{
				var storage = values[0] as PageViewRenderer.IImagePageView;
				var renderContext = values[1] as PageViewerRenderContext;
				// The third binding value is optional; without it rendering errors are dropped by
				// an empty handler.
				var viewModel = values.Length > 2 ? values[2] as ViewTypeViewModel : null;
				if (storage != null && renderContext != null)
				{
					return storage.CreateImage(renderContext, viewModel != null ? (Action<Exception>)(e => viewModel.HandleError(e)) : e => { });
				}
			}
			catch (Exception)
			{
			}
			// An empty canvas is also returned when the page view or render context is missing or
			// of another type.
			return new Canvas();
		}

		/// <summary>
		/// Throws NotImplementedException.
		/// </summary>
		/// <param name="value">Object to convert.</param>
		/// <param name="targetTypes">Array of types to convert to.</param>
		/// <param name="parameter">Converter parameter.</param>
		/// <param name="culture">Culture information.</param>
		/// <returns>Array of objects.</returns>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
