using System.Collections.Generic;
using Infragistics.Documents.Excel.Filtering;

namespace Infragistics.Documents.Excel.Serialization
{
	/// <summary>
	/// The filter of a column, for the records that save it (AUTOFILTER, AUTOFILTER12, and the
	/// table records FEAT11 and FEAT12): the table column it belongs to (null for a column of the
	/// worksheet's filter area), its index in the filter area, and the text values kept.
	/// </summary>
	internal sealed class TableColumnFilterData
	{
		internal TableColumnFilterData(Filter filter, WorksheetTableColumn column, RelativeIndex index)
		{
			this.Filter = filter;
			this.Column = column;
			this.Index = index;

			FixedValuesFilter fixedFilter = filter as FixedValuesFilter;
			if (fixedFilter != null)
				this.AllowedTextValues = new List<string>(fixedFilter.DisplayValues);
		}

		internal Filter Filter { get; private set; }

		internal WorksheetTableColumn Column { get; private set; }

		internal RelativeIndex Index { get; private set; }

		/// <summary>The text values a fixed values filter keeps; null for other filters.</summary>
		internal IList<string> AllowedTextValues { get; private set; }
	}
}
