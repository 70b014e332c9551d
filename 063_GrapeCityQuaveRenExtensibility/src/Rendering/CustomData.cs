namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Base class for custom data.
	/// </summary>
	public abstract class CustomData
	{
		/// <summary>
		/// Gets the data cell collection.
		/// </summary>
		public abstract DataCellCollection DataCells { get; }

		/// <summary>
		/// Gets the column grouping collection.
		/// </summary>
		public abstract DataGroupingCollection DataColumnGroupings { get; }

		/// <summary>
		/// Gets the row grouping collection.
		/// </summary>
		public abstract DataGroupingCollection DataRowGroupings { get; }

		/// <summary>
		/// Gets a boolean value indicating whether no rows exist.
		/// </summary>
		public abstract bool NoRows { get; }
	}
}
