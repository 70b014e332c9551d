namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Represents a collection of <see cref="RibbonContextualTabGroup"/> objects.
	/// </summary>
	public class RibbonTabGroupCollection : IEnumerable<RibbonContextualTabGroup>
	{
		/// <summary>
		/// Keeps no state of its own. Every member reads or changes the native collection directly.
		/// </summary>
		global::RibbonTabGroupCollection2 core;

		internal RibbonTabGroupCollection(global::RibbonTabGroupCollection2 p)
		{
			core = p;
		}

		/// <summary>
		/// Gets or sets the tab group at the specified index.
		/// </summary>
		/// <param name="index">Index of the tab group to return or replace.</param>
		public RibbonContextualTabGroup this[int index] {
			// The wrapper is read back from the native item's Tag, and replacement stores the
			// group's p_a.
			get { return (RibbonContextualTabGroup)core[index].Tag; }
			set { core[index] = value.NativeGroup; }
		}

		/// <summary>
		/// Gets the tab group with the specified name, or <see langword="null"/> if it could not be found.
		/// </summary>
		/// <param name="name">Name of the tab group to return.</param>
		public RibbonContextualTabGroup this[string name] {
			get {
				// A negative index from IndexOf gives null rather than an exception.
				int ix = core.IndexOf(name);
				return ix>=0 ? (RibbonContextualTabGroup)core[ix].Tag : null;
			}
		}

		/// <summary>
		/// Adds a <see cref="RibbonContextualTabGroup"/> to the collection.
		/// </summary>
		/// <param name="tabGroup">The <see cref="RibbonContextualTabGroup"/> to add.</param>
		/// <returns>Index of the tab group in the collection.</returns>
		public int Add(RibbonContextualTabGroup tabGroup)
		{
			return core.Add(tabGroup.NativeGroup);
		}

		/// <summary>
		/// Removes the <see cref="RibbonContextualTabGroup"/> from the collection.
		/// </summary>
		/// <param name="tabGroup">The <see cref="RibbonContextualTabGroup"/> to remove.</param>
		public void Remove(RibbonContextualTabGroup tabGroup)
		{
			core.Remove(tabGroup.NativeGroup);
		}

		/// <summary>
		/// Clears the collection and disposes the tab groups in it.
		/// </summary>
		public void ClearAndDisposeTabGroups()
		{
			core.ClearAndDisposeTabGroups();
		}

		IEnumerator<RibbonContextualTabGroup> EnumerateTabGroups()
		{
			// Reads Count once before the loop, so items added or removed during enumeration are
			// not seen in the loop bound.
			int count = core.Count;
			for(int i = 0; i < count; i++) yield return (RibbonContextualTabGroup)core[i].Tag;
		}

		IEnumerator<RibbonContextualTabGroup> IEnumerable<RibbonContextualTabGroup>.GetEnumerator()
		{
			return EnumerateTabGroups();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return EnumerateTabGroups();
		}

		/// <summary>
		/// Gets the number of groups.
		/// </summary>
		public int Count {
			get { return core.Count; }
		}
	}
}
