/*
 * Resolves format values for a merged cell region, starting from the region's own cell format.
 * Border queries are answered from the region's merged border values. A border counts as set only
 * when it differs from that property's default.
 */
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization;

namespace Infragistics.Documents.Excel
{
	internal class WorksheetMergedCellFormatDataResolved : WorksheetCellFormatDataResolved
	{
		private WorksheetMergedCellsRegion _mergedCellRegion;

		public WorksheetMergedCellFormatDataResolved(WorksheetMergedCellsRegion mergedCellRegion)
			: base(mergedCellRegion.CellFormatInternal)
		{
			this._mergedCellRegion = mergedCellRegion;
		}

		internal override bool GetAdjacentBorderValue(CellFormatValue borderProperty, out object value)
		{
			Dictionary<CellFormatValue, object> mergedCellBorderValues =
				this._mergedCellRegion.GetMergedCellBorderValues(borderProperty, true);
			// A property missing from the dictionary leaves value null, and that null is then
			// compared with the default.
			mergedCellBorderValues.TryGetValue(borderProperty, out value);
			return !object.Equals(
				value,
				WorksheetCellFormatData.GetDefaultValue(borderProperty));
		}
	}
}
