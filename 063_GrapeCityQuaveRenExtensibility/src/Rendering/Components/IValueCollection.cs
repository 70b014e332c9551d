namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a collection of values.
	/// </summary>
	public interface IValueCollection
	{
		/// <summary>
		/// A number of values in the collection.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets values.
		/// </summary>
		/// <param name="index">
		/// An index of the value in the collection.
		/// </param>
		object this[int index] { get; }
	}
}
