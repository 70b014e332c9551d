/*
 * Orders plain objects ascending with ValueComparer2.CompareValues unchanged.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class ObjectAscendingComparer : IComparer<object>
	{
		public int Compare(object x, object y)
		{
			return ValueComparer2.CompareValues(x, y);
		}
	}
}
