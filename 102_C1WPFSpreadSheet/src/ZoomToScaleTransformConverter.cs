using System;
using C1.WPF.SpreadSheet;
using System.Windows.Data;
using System.Globalization;
using System.Linq;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Provides converter from double to scale transform.
	/// </summary>
	public class ZoomToScaleTransformConverter : IValueConverter
	{
		/// <summary>
		/// The Convert method as specified in IValueConverter.
		/// </summary>
		/// <param name="value">The input value.</param>
		/// <param name="targetType">The expected target type.</param>
		/// <param name="parameter">The converter parameter to use.</param>
		/// <param name="culture">Unused.</param>
		/// <returns></returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Only a double bound to a target that can accept a ScaleTransform is converted;
			// anything else gives null.
			if (value is double && targetType.IsAssignableFrom(typeof(System.Windows.Media.ScaleTransform)))
			{
				double zoom = (double)value;
				// The same zoom goes to both axes, so 1.5 scales width and height by 150 percent.
				return new System.Windows.Media.ScaleTransform
				{
					ScaleX = zoom,
					ScaleY = zoom
				};
			}
			return null;
		}

		/// <summary>
		/// Converts a value back from the ScaleTransform.
		/// </summary>
		/// <param name="value">The input value.</param>
		/// <param name="targetType">The type to convert to.</param>
		/// <param name="parameter">Unused.</param>
		/// <param name="culture">Unused.</param>
		/// <returns></returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			System.Windows.Media.ScaleTransform st = value as System.Windows.Media.ScaleTransform;
			if (st != null && targetType.IsAssignableFrom(typeof(double)))
			{
				// Only ScaleX is read back, which relies on the transform having been built here
				// with equal axes.
				return st.ScaleX;
			}
			return null;
		}
	}
}
