/*
 * Orders doubles ascending, treating approximately equal values as ties so that near-duplicates
 * are not split apart.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class AscendingDoubleComparer : IComparer<double>
	{
		public int Compare(double a, double b)
		{
			if (DoubleExtensions.IsApproxEqual(a, b))
			{
				return 0;
			}
			if (DoubleExtensions.IsLessThan(a, b))
			{
				return -1;
			}
			return 1;
		}
	}
}
