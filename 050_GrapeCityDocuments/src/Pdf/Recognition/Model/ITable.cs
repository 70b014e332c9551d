using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Recognition.Core;
using GrapeCity.Documents.Pdf.Wrappers;
using System.Collections.Generic;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Recognition.Model
{
	/// <summary>
	/// Table.
	/// </summary>
	public interface ITable
    {
		/// <summary>
		/// Table rows collection.
		/// </summary>
		IReadOnlyList<ITableRow> Rows { get; }
		/// <summary>
		/// Table columns collection.
		/// </summary>
		IReadOnlyList<ITableCol> Cols { get; }
		/// <summary>
		/// Table cells collection.
		/// </summary>
		IReadOnlyList<ITableCell> Cells { get; }
		/// <summary>
		/// Gets the table cell.
		/// </summary>
		/// <param name="row">Table cell row index.</param>
		/// <param name="col">Table cell column index.</param>
		/// <returns>Reference to the table cell or null if row or col are out of bounds.</returns>
		ITableCell GetCell(int row, int col);

		/// <summary>
		/// Gets the bounds of the table.
		/// </summary>
		/// <returns>Bounds of the table.</returns>
		Quadrilateral GetBounds();
	}
}
