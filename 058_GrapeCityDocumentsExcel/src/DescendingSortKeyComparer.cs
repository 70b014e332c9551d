/*
 * Orders CellValue2 items descending by negating ValueComparer2.CompareValues on Value.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class DescendingSortKeyComparer : IComparer<CellValue2>
	{
		public int Compare(CellValue2 x, CellValue2 y)
		{
			return -ValueComparer2.CompareValues(x.Value, y.Value);
		}
	}
}
