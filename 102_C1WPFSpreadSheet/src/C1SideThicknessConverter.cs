using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using System.Linq;
using System.Text;

using Size = System.Windows.Size;
namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Extract components from the Thickness; the others are set to zero.
	/// Paramaters ('-' separated):
	///		Side: Left, Right, Top, Bottom, All
	///		Ratio: The result value is multiplied by Ratio ('.' separated, e.g. Ratio:10.0)
	///		Negate: The result value is negated
	/// </summary>
	public class C1SideThicknessConverter : IValueConverter
	{
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var th = (Thickness)value;
			// Unlike the radius converter, only '-' splits the parameter, so spaces become part of
			// a token.
			var param = new List<string>(((string)parameter).ToLower().Split(new char[] { '-' }));

			double ratio = 1.0;
			foreach (var p in param)
			{
				if (p.StartsWith("ratio:"))
				{
					ratio = double.Parse(p.Substring("ratio:".Length), CultureInfo.InvariantCulture);
					continue;
				}
			}

			if (param.Contains("negate")) ratio = -ratio;

			// "all" keeps every side; e.g. "Top-Bottom-Negate" on (1,2,3,4) gives (0,-2,0,-4).
			return new Thickness(
			param.ContainsAny("left", "all") ? th.Left * ratio : 0.0,
			param.ContainsAny("top", "all") ? th.Top * ratio : 0.0,
			param.ContainsAny("right", "all") ? th.Right * ratio : 0.0,
			param.ContainsAny("bottom", "all") ? th.Bottom * ratio : 0.0);
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
