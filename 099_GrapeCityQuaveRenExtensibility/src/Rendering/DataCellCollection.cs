namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a collection of DataCell objects
	/// </summary>
	public abstract class DataCellCollection {

		/// <summary>
		/// Represents the number of rows in a collection of cells
		/// </summary>
		public abstract int RowCount {get;}
 
		/// <summary>
		/// Represents the number of columns in a collection of cells
		/// </summary>
		public abstract int ColumnCount {get;}
 
		/// <summary>
		/// Represents the total number of cells in a collection of cells
		/// </summary>
		public abstract int Count {get;}
 
	
		/// <summary>
		/// Indexer for a collection that returns cell specified by row and column indexes
		/// </summary>
		public abstract DataCell this[int row, int column] {get;}
	}
}
