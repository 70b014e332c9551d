using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using GrapeCity.Viewer.Common.Model;
namespace GrapeCity.QuaveRen.Converters
{
	/// <summary>
	/// Represents the ViewType to Visibility converter.
	/// </summary>
	/// <remarks>
	/// This converter is intended to be used within UI elements for hiding these in specific views.
	/// </remarks>
	/// <exception cref="System.FormatException">Then unable to parse converter parameter to ViewType value.</exception>
	public sealed class ViewTypeVisibilityConverter: IValueConverter
	{
		/// <summary>
		/// Converts a value.
		/// </summary>
		/// <param name="value">Enum value of Type ViewType. Determines the current view type.</param>
		/// <param name="targetType">This parameter is unused in this case.</param>
		/// <param name="parameter">A string parameter for the view type where UI element should be visible.</param>
		/// <param name="culture">This parameter is unused in this case.</param>
		/// <returns>If view types are the same then UI element is visible otherwise it is collapsed.</returns>
		/// <exception cref="System.FormatException">Is thrown when parameter containts invalid ViewType.</exception>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Visibility depends only on whether the current view and the parameter are both
			// Normal, not on an exact match between other view types.
			var vt = (ViewType)value;
			switch (vt)
			{
				case ViewType.Normal:
					// In Normal view, only elements whose parameter is Normal are shown.
					if (IsSinglePage(parameter)) return Visibility.Visible;
					break;
				default:
					// In every other view, any element whose parameter is not Normal is shown,
					// including one with no parameter.
					if (!IsSinglePage(parameter)) return Visibility.Visible;
					break;
			}
			return Visibility.Collapsed;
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

		private static bool IsSinglePage(object parameter)
		{
			// A null parameter counts as not Normal, so the element shows in every view except
			// Normal.
			if (parameter == null)
			{
				return false;
			}
			try
			{
				// Parsing ignores case; an unknown name throws and is rewrapped below.
				return (ViewType)Enum.Parse(typeof(ViewType), parameter.ToString(), true) == ViewType.Normal;
			}
			catch(FormatException ex)
			{
				throw new FormatException("Invalid ViewType specified as the ConverterParameter.", ex);
			}
		}
	}
}
