using System.Collections;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines a collection of heading elements.
	/// </summary>
	public abstract class DataMemberCollection : IEnumerable
	{
		/// <summary>
		/// Gets an integer indicating the number of elements in the collection.	
		/// </summary>
		public abstract int Count { get; }

		/// <summary>
		/// Gets or sets a data member instance at the specified zero-based index in the collection.
		/// </summary>
		/// <param name="index">An integer representing the zero-based index.</param>
		/// <returns>A <see cref="DataMember">DataMember</see> at the specified index.</returns>
		public abstract DataMember this[int index] { get; }

		/// <summary>
		/// Gets the generic item enumerator.
		/// </summary>
		/// <returns>IEnumerator</returns>
		public abstract IEnumerator GetEnumerator();
	}
}
