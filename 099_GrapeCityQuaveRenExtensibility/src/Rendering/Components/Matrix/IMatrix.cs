using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	/// <summary>
	/// Defines the components of a matrix data region.
	/// </summary>
	public interface IMatrix : IDataRegion
	{
		/// <summary>
		/// Gets the row members.
		/// </summary>
		IMatrixMemberCollection RowMemberCollection { get; }

		/// <summary>
		/// Gets the column members.
		/// </summary>
		IMatrixMemberCollection ColumnMemberCollection { get; }

		/// <summary>
		/// Gets the cells.
		/// </summary>
		IMatrixCellCollection CellCollection { get; }

		/// <summary>
		/// Gets the number of cell rows.
		/// </summary>
		int CellRows { get; }

		/// <summary>
		/// Gets the number of cell columns.
		/// </summary>
		int CellColumns { get; }

		/// <summary>
		/// Gets the widths of the cells.
		/// </summary>
		ICollection CellWidths { get; }

		/// <summary>
		/// Gets the heights of the cells.
		/// </summary>
		ICollection CellHeights { get; }

		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		int Rows { get; }

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		int Columns { get; }

		/// <summary>
		/// Gets the number of cells before the row headers.
		/// </summary>
		int CellsBeforeRowHeaders { get; }

		/// <summary>
		/// Gets the number of groups before the row headers.
		/// </summary>
		int GroupsBeforeRowHeaders { get; }

		/// <summary>
		/// Gets the corner report item.
		/// </summary>
		IReportItem Corner { get; }

		/// <summary>
		/// Gets the layout direction of the matrix.
		/// </summary>
		LayoutDirection LayoutDirection { get; }
	}
}
