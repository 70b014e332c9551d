using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Sets;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// A typed collection of Adorner objects
	/// </summary>
	public sealed class BehaviorServiceAdornerCollection : CollectionBase
	{
		public BehaviorServiceAdornerCollection()
		{
			// TopLevel starts empty and only AddTopLevel grows it, so it always holds a subset of
			// the main list in the order added.
			this.TopLevel = new List<Adorner>();
		}

		/// <summary>
		/// Adds a new 'Adorner' object to the collection.
		/// </summary>
		public int Add(Adorner newAdorner)
		{
			return this.InnerList.Add(newAdorner);
		}

		/// <summary>
		/// Removes the specified adorner from the collection.
		/// </summary>
		/// <param name="adorner">The adorner to remove.</param>
		public void Remove(Adorner adorner)
		{
			this.InnerList.Remove(adorner);
			// Removing also drops the adorner from TopLevel, so a top-level adorner removed here
			// stops being drawn on top; removing one that is in neither list does nothing.
			this.TopLevel.Remove(adorner);
		}

		/// <summary>
		/// Returns whether a specified adorner is in the collection.
		/// </summary>
		/// <param name="adorner">The adorner to search for.</param>
		/// <returns>Returns true if the specified adorner is in the collection; otherwise false.</returns>
		public bool Contains(Adorner adorner)
		{
			return this.InnerList.Contains(adorner);
		}

		/// <summary>
		/// Returns the index of a specified adorner in the collection.
		/// </summary>
		/// <param name="adorner">The adorner to search for.</param>
		/// <returns>An int value representing the index of the adorner in the collection.</returns>
		public int IndexOf(Adorner adorner)
		{
			return this.InnerList.IndexOf(adorner);
		}

		/// <summary>
		/// Inserts an adorner at a specified index into the collection.
		/// </summary>
		/// <param name="index">The index to insert the adorner.</param>
		/// <param name="adorner">The adorner to insert.</param>
		public void Insert(int index, Adorner adorner)
		{
			// Insert and Add only touch the main list, so an adorner added this way is never top
			// level.
			this.InnerList.Insert(index, adorner);
		}

		/// <summary>
		/// Copies the adorners of the collection into an array starting at a specified index of the array.
		/// </summary>
		/// <param name="adorners">The array that receives the adorners.</param>
		/// <param name="index">The index in the array at which copying begins.</param>
		public void CopyTo(Adorner[] adorners, int index)
		{
			this.InnerList.CopyTo(adorners, index);
		}

		/// <summary>
		/// Gets an 'Adorner' object from the collection by index.
		/// </summary>
		public Adorner this[int index]
		{
			get
			{
				// Returns null instead of throwing when the stored item is not an Adorner.
				return this.InnerList[index] as Adorner;
			}
		}

		/// <summary>
		/// Contains adorners that are not nested in other adorners.
		/// </summary>
		internal IList<Adorner> TopLevel { get; private set; }

		/// <summary>
		/// Adds a new 'Adorner' object to the collection and to Designer tool top level adorners.
		/// </summary>
		internal void AddTopLevel(Adorner newAdorner)
		{
			// Added to the main list first, so the adorner also takes part in indexing and
			// Contains like any other.
			this.Add(newAdorner);
			// last means top
			this.TopLevel.Add(newAdorner);
		}
	}
}
