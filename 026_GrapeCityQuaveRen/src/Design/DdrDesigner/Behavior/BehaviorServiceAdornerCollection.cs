using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Represents a strongly typed collection of Adorner objects.
	/// </summary>
	public sealed class BehaviorServiceAdornerCollection : CollectionBase
	{
		/// <summary>
		/// Initializes a new instance of the BehaviorServiceAdornerCollection class.
		/// </summary>
		public BehaviorServiceAdornerCollection()
		{
			// TopLevel is a subset of the main list, filled only through AddTopLevel.
			TopLevel = new List<Adorner>();
		}

		/// <summary>
		/// Adds an Adorner to the end of the collection.
		/// </summary>
		/// <param name="newAdorner"></param>
		/// <returns>
		/// The collection index of the item that was added.
		/// </returns>
		public int Add(Adorner newAdorner)
		{
			return InnerList.Add(newAdorner);
		}

		/// <summary>
		/// Gets the Adorner at the specified collection index.
		/// </summary>
		public Adorner this[int index]
		{
			get
			{
				// An entry that is not an Adorner comes back as null instead of throwing.
				return InnerList[index] as Adorner;
			}
		}

		/// <summary>
		/// Removes an Adorner from the collection.
		/// </summary>
		/// <param name="adorner"></param>
		public void Remove(Adorner adorner)
		{
			// Removing from both lists keeps TopLevel from holding an adorner no longer in the
			// collection.
			InnerList.Remove(adorner);
			TopLevel.Remove(adorner);
		}

		/// <summary>
		/// Returns a value indicating whether a given Adorner is present in the collection.
		/// </summary>
		/// <param name="adorner"></param>
		/// <returns>
		/// Returns true if the Adorner is contained in the collection, otherwise false.
		/// </returns>
		public bool Contains(Adorner adorner)
		{
			return InnerList.Contains(adorner);
		}

		/// <summary>
		/// Returns the zero-based index of the specified Adorner.
		/// </summary>
		/// <param name="adorner"></param>
		/// <returns>
		/// The zero-based index of the specified Adorner, or -1 if not found.
		/// </returns>
		public int IndexOf(Adorner adorner)
		{
			return InnerList.IndexOf(adorner);
		}

		/// <summary>
		/// Inserts a specified Adorner object at a specified zero-based index.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="adorner"></param>
		public void Insert(int index, Adorner adorner)
		{
			// Insert and Add touch only the main list, so items added this way are never top
			// level.
			InnerList.Insert(index, adorner);
		}

		/// <summary>
		/// Copies the elements of the BehaviorServiceAdornerCollection to the specified Adorner array, starting at the specified index of the target array.
		/// </summary>
		/// <param name="adorners"></param>
		/// <param name="index"></param>
		public void CopyTo(Adorner[] adorners, int index)
		{
			InnerList.CopyTo(adorners, index);
		}

		/// <summary>
		/// Holds the adorners added through AddTopLevel, in the order they were added.
		/// </summary>
		internal IList<Adorner> TopLevel { get; private set; }

		internal void AddTopLevel(Adorner newAdorner)
		{
			// Added to the main list first, so a top-level adorner is also found by Contains,
			// IndexOf and the indexer.
			Add(newAdorner);
			TopLevel.Add(newAdorner);
		}
	}
}
