using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>A read-only collection of <see cref="ListLevel"/> objects.</summary>
	[Collection]
	public class ListLevelCollection : IReadOnlyList<ListLevel>
	{
		#region object model

		/// <summary>Gets a particular ListLevel object from the specified collection. Read-only.</summary>
		/// <param name="index">The index of the ListLevel object. If there are nine levels in a list, they are identified by integer values 0 through 8.</param>
		/// <returns>A <see cref="ListLevel"/> object that represents a particular list level.
		///  </returns>
		public ListLevel this[int index] { get { return _list[index]; } }

		/// <summary>Gets the number of <see cref="ListLevel"/> objects in the specified collection. Read-only.</summary>
		/// <returns>An Integer value that represents the number of list level objects.</returns>
		public int Count { get { return _list.Count; } }

		/// <summary>The dynamic type of the iterator of the collection.</summary>
		/// <returns>An IEnumerator object that is the type of the iterator.</returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		System.Collections.Generic.IEnumerator<ListLevel> IEnumerable<ListLevel>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region internal

		List<ListLevel> _list;

		internal ListLevelCollection()
		{
			_list = new List<ListLevel>();
		}

		internal ListLevelCollection(ListTemplate listTemplate, ListLevelCollection source)
		{
			// Each level is copied into a new ListLevel owned by listTemplate, so the copies do
			// not share formatting storage with the source.
			_list = source._list.ConvertAll(le => new ListLevel(listTemplate, le));
		}

		internal void Add(ListLevel listLevel)
		{
			_list.Add(listLevel);
		}

		internal void Remove(ListLevel listLevel)
		{
			_list.Remove(listLevel);
		}
		#endregion internal
	}
}
