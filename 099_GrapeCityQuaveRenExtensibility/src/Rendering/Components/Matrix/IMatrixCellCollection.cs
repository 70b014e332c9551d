namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	/// <summary>
	/// Defines a collection of matrix cells.
	/// </summary>
	public interface IMatrixCellCollection
	{
		/// <summary>
		/// Gets the number of rows.
		/// </summary>
		int RowCount { get; }

		/// <summary>
		/// Gets the number of columns.
		/// </summary>
		int ColumnCount { get; }

		/// <summary>
		/// Gets the number of cells.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the cell by row and column index.
		/// </summary>
		IMatrixCell this[int row, int column] { get; }
	}
}
