/*
 * Orders pivot fields by ascending FieldIndex, subtracting one index from the other.
 */
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.PivotTables
{
	internal class PivotFieldIndexComparer : IComparer<PivotField>
	{
		public int Compare(PivotField x, PivotField y) => x.FieldIndex - y.FieldIndex;
	}
}
