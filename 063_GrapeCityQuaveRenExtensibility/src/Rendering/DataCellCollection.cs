namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of <see cref="DataCell"/> elements.
	/// </summary>
	public abstract class DataCellCollection
	{
		/// <summary>
		/// Gets an integer indicating the number of rows in the cell collection.
		/// </summary>
		public abstract int RowCount { get; }

		/// <summary>
		/// Gets an integer indicating the number of columns in the cell collection.
		/// </summary>
		public abstract int ColumnCount { get; }

		/// <summary>
		/// Gets an integer indicating the number of elements in the cell collection.
		/// </summary>
		public abstract int Count { get; }

		/// <summary>
		/// Gets/sets a value in the collection, indexed by row and column number.
		/// </summary>
		/// <param name="row">An zero-based integer indicating the row.</param>
		/// <param name="column">An zero-based integer indicating the column.</param>
		/// <returns>A <see cref="DataCell">DataCell</see> at the specified location</returns>
		public abstract DataCell this[int row, int column] { get; }
	}
}
