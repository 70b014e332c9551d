using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a table row.
	/// </summary>
	[Obsolete("Use IGrid.GetCellAt() instead", true)]
	public interface ITableRow
	{
		/// <summary>
		/// Gets the table cells.
		/// </summary>
		IEnumerable TableCells { get; }
	}
}
