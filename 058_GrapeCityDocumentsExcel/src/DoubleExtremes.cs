/*
 * Finds the smallest or largest value using the tolerant comparisons from DoubleExtensions; an
 * empty sequence yields 0.0 rather than an extreme sentinel.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal class DoubleExtremes
	{
		public static double Min(List<double> values)
		{
			return DoubleExtremes.Min((IEnumerable<double>)values);
		}

		public static double Min(IEnumerable<double> values)
		{
			double min = double.MaxValue;
			bool any = false;
			foreach (double value in values)
			{
				any = true;
				if (DoubleExtensions.IsLessThan(value, min))
				{
					min = value;
				}
			}
			// The flag tells an empty input apart from one whose minimum really is
			// double.MaxValue, since both leave min unchanged.
			if (!any)
			{
				return 0.0;
			}
			return min;
		}

		public static double Max(List<double> values)
		{
			return DoubleExtremes.Max((IEnumerable<double>)values);
		}

		public static double Max(IEnumerable<double> values)
		{
			double max = double.MinValue;
			bool any = false;
			foreach (double value in values)
			{
				any = true;
				if (DoubleExtensions.IsGreaterThan(value, max))
				{
					max = value;
				}
			}
			if (!any)
			{
				return 0.0;
			}
			return max;
		}
	}
}
