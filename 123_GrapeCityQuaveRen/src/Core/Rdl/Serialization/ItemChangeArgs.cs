using System;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	///   Contains information about zero-based index and the value of collection item affected by the event.
	///   Intended for use with <see cref="CollectionItemAddedHandler{T}"/>.
	///   </summary>
	/// <typeparam name="T">Specifies the type of the collection item.</typeparam>
	internal sealed class ItemChangeArgs<T>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ItemChangeArgs{T}"/> class.
		/// </summary>
		/// <param name="index">Zero-based index of the item affected by the event.</param>
		/// <param name="value">The new or former contents of the item.</param>
		public ItemChangeArgs(int index, T value)
		{
			// For additions Index is where the item now sits. For removals it is where the item
			// sat, and the item is already gone from the collection when handlers run.
			Index = index;
			Value = value;
		}

		/// <summary>
		/// Gets the new or former contents of the item.
		/// </summary>
		public T Value { get; private set; }

		/// <summary>
		/// Gets the zero-based index of the item affected by the event.
		/// </summary>
		public int Index { get; private set; }
	}
}
