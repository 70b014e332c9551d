/*
 * Orders doubles descending, the reverse of the ascending comparer, with approximately equal
 * values still reported as ties.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class DescendingDoubleComparer : IComparer<double>
	{
		public int Compare(double a, double b)
		{
			if (DoubleExtensions.IsApproxEqual(a, b))
			{
				return 0;
			}
			if (DoubleExtensions.IsLessThan(a, b))
			{
				return 1;
			}
			return -1;
		}
	}
}
