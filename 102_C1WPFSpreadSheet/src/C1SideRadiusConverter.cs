using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using System.Text;
using System.Globalization;
using Size = System.Windows.Size;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Extract components from the CornerRadius; the others are set to zero.
	/// Paramaters ('-' or ' ' separated):
	///		Side: TopLeft, BottomLeft, TopRight, BottomRight
	///		Ratio: The result value is multiplied by Ratio ('.' separated, e.g. Ratio:10.0)
	/// </summary>
	public class C1SideRadiusConverter : IValueConverter
	{
		/// <summary>
		/// Accepts a CornerRadius or a double, which sets all four corners; any other value gives a
		/// zero radius.
		/// </summary>
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var cr = new CornerRadius();

			if (value is CornerRadius)
			{
				cr = (CornerRadius)value;
			}
			else if (value is double)
			{
				cr = new CornerRadius((double)value);
			}

			// Spaces split the parameter as well, so "TopLeft TopRight" and "TopLeft-TopRight"
			// mean the same thing.
			var param = new List<string>(((string)parameter).ToLower().Split(new char[] { '-', ' ' }));

			double ratio = 1.0;
			foreach (var p in param)
			{
				if (p.StartsWith("ratio:"))
				{
					ratio = double.Parse(p.Substring("ratio:".Length), CultureInfo.InvariantCulture);
					continue;
				}
			}

			// Corners that are not named are zero, e.g. "TopLeft-Ratio:2" on a radius of 4 gives
			// (8,0,0,0).
			return new CornerRadius(
				param.Contains("topleft") ? cr.TopLeft * ratio : 0.0,
				param.Contains("topright") ? cr.TopRight * ratio : 0.0,
				param.Contains("bottomright") ? cr.BottomRight * ratio : 0.0,
				param.Contains("bottomleft") ? cr.BottomLeft * ratio : 0.0);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
