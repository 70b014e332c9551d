using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents a table cell.
	/// </summary>
	[Obsolete("Use IGridCell instead", true)]
	public interface ITableCell
	{
		/// <summary>
		/// Gets the type of the cell.
		/// </summary>
		TableElementType CellType { get; }

		/// <summary>
		/// Gets the number of rows that the cell spans.
		/// </summary>
		int RowSpan { get; }

		/// <summary>
		/// Gets the number of columns that the cell spans.
		/// </summary>
		int ColumnSpan { get; }

		/// <summary>
		/// Gets the layout area to be displayed within a cell.
		/// </summary>
		ILayoutArea Content { get; }
	}
}
