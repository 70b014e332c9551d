namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Represents the collection of cells in a grid control.
	/// </summary>
	public interface IGrid
	{
		/// <summary>
		/// Number of rows.
		/// </summary>
		int Rows { get; }

		/// <summary>
		/// Number of columns.
		/// </summary>
		int Columns { get; }

		/// <summary>
		/// Retrieves the layout area of the specific cell in a table.
		/// </summary>
		/// <param name="row">The row in the table that contains the cell.</param>
		/// <param name="column">The columns in the table that contains the cell.</param>
		/// <remarks>Use this method to retrieve individual cells of a table instance.</remarks>
		IGridCell GetCellAt(int row, int column);
	}
}
