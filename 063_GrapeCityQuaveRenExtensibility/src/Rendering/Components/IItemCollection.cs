using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines collection of render-time report items or layout areas.
	/// </summary>
	public interface IItemCollection<out T>: IReadOnlyList<T>
	{
		/// <summary>
		/// Gets the count of items in the collection.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the item at the specified index; valid indexes run from zero to Count minus one.
		/// </summary>
		T this[int index] { get; }
	}
}
