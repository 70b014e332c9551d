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
	/// Returns one side of the Thickness as a double.
	/// Paramaters ('-' separated):
	///		Side: Left, Right, Top, Bottom (one is required)
	///		Ratio: The result value is multiplied by Ratio ('.' separated, e.g. Ratio:10.0)
	///		Negate: The result value is negated
	/// </summary>
	public class C1ProjectThicknessConverter : IValueConverter
	{
		/// <summary>
		/// The parameter is lowercased and split on '-', e.g. "Left-Ratio:0.5-Negate" with Left =
		/// 10 returns -5.
		/// </summary>
		object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var th = (Thickness)value;
			var param = new List<string>(((string)parameter).ToLower().Split(new char[] { '-', }));
			double ratio = 1.0;
			foreach (var p in param)
			{
				if (p.StartsWith("ratio:"))
				{
					// The ratio is parsed with the invariant culture, so the decimal sign is
					// always '.', whatever the binding culture.
					ratio = double.Parse(p.Substring("ratio:".Length), CultureInfo.InvariantCulture);
					continue;
				}
			}

			if (param.Contains("negate")) ratio = -ratio;

			// Only one side is returned; with several named, the order left, top, right, bottom
			// decides which one.
			if (param.Contains("left"))
				return th.Left * ratio;
			else if (param.Contains("top"))
				return th.Top * ratio;
			else if (param.Contains("right"))
				return th.Right * ratio;
			else if (param.Contains("bottom"))
				return th.Bottom * ratio;

			// A parameter that names no side is an error and not a zero result.
			throw new ArgumentException();
		}

		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
