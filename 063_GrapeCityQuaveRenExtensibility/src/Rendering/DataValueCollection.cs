namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of named data values.
	/// </summary>
	public abstract class DataValueCollection
	{
		/// <summary>
		/// Gets the number of value items in the data value collection.
		/// </summary>
		public abstract int Count { get; }

		/// <summary>
		/// Gets or sets a data value within the value collection indexed by its zero-based integer value.
		/// </summary>
		/// <param name="index">The integer index of the data value within the collection.</param>
		/// <returns>A <see cref="DataValue">DataValue</see> with the specified zero-based index.</returns>
		public abstract DataValue this[int index] { get; }
	}
}
