/*
 * Orders CellValue2 items ascending by Value through ValueComparer2.CompareValues.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
	internal class AscendingSortKeyComparer : IComparer<CellValue2>
	{
		public int Compare(CellValue2 x, CellValue2 y)
		{
			return ValueComparer2.CompareValues(x.Value, y.Value);
		}
	}
}
