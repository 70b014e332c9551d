/*
 * Orders plain objects descending by negating ValueComparer2.CompareValues.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class ObjectDescendingComparer : IComparer<object>
	{
		public int Compare(object x, object y)
		{
			return -ValueComparer2.CompareValues(x, y);
		}
	}
}
