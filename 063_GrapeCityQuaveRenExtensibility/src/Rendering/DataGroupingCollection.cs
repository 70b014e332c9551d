namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of <see cref="DataMemberCollection"/> instances.
	/// </summary>
	public abstract class DataGroupingCollection
	{
		/// <summary>
		/// Gets an integer indicating the number of elements contained in the collection.
		/// </summary>
		public abstract int Count { get; }

		/// <summary>
		/// Gets or sets a data member collection instance at the specified zero-based index.
		/// </summary>
		/// <param name="index">A zero-based index indicating the item to retrieve from the collection.</param>
		/// <returns>A <see cref="DataMemberCollection">DataMemberCollection</see> at the specified zero-based index.. </returns>
		public abstract DataMemberCollection this[int index] { get; }
	}
}
