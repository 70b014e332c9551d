namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Represents a collection of granular <see cref="RibbonTab"/> objects.
	/// </summary>
	public sealed class RibbonTabCollection : IEnumerable<RibbonTab>
	{
		/// <summary>
		/// Wraps the native collection. Each native tab's Tag holds its RibbonTab wrapper, and that
		/// is how the indexers and enumeration map items back.
		/// </summary>
		global::RibbonTabCollection2 core;

		internal RibbonTabCollection(global::RibbonTabCollection2 p)
		{
			core = p;
		}

		/// <summary>
		/// Adds a <see cref="RibbonTab"/> to the collection.
		/// </summary>
		/// <param name="tab">The <see cref="RibbonTab"/> to add.</param>
		/// <returns>The new tab's index.</returns>
		public int Add(RibbonTab tab)
		{
			// Stores the native tab item. The tab stays reachable from here only through that
			// item's Tag.
			return core.Add(tab.Core);
		}

		/// <summary>
		/// Inserts the <see cref="RibbonTab"/> at the specified index.
		/// </summary>
		/// <param name="index">Index to insert the <see cref="RibbonTab"/>.</param>
		/// <param name="tab">The <see cref="RibbonTab"/> to insert.</param>
		public void Insert(int index, RibbonTab tab)
		{
			core.Insert(index, tab.Core);
		}

		/// <summary>
		/// Removes the <see cref="RibbonTab"/>.
		/// </summary>
		/// <param name="tab">The <see cref="RibbonTab"/> to remove.</param>
		public void Remove(RibbonTab tab)
		{
			core.Remove(tab.Core);
		}

		/// <summary>
		/// Removes the <see cref="RibbonTab"/> at the specified index.
		/// </summary>
		/// <param name="index">Index of the <see cref="RibbonTab"/> to remove.</param>
		public void RemoveAt(int index)
		{
			core.RemoveAt(index);
		}

		/// <summary>
		/// Clears the collection and disposes the tabs in it.
		/// </summary>
		public void ClearAndDisposeTabs()
		{
			core.ClearAndDisposeTabs();
		}

		/// <summary>
		/// Gets the number of tabs.
		/// </summary>
		public int Count {
			get { return core.Count; }
		}

		/// <summary>
		/// Gets or sets the tab at the specified index.
		/// </summary>
		/// <param name="index">Index of the tab to return or replace.</param>
		public RibbonTab this[int index] {
			// The cast assumes every native tab was created by RibbonTab, whose constructor sets
			// Tag to the wrapper.
			get { return (RibbonTab)core[index].Tag; }
			set { core[index] = value.Core; }
		}
		
		/// <summary>
		/// Gets the tab with the specified name, or <see langword="null"/> if it could not be found.
		/// </summary>
		/// <param name="name">Name of the tab to return.</param>
		public RibbonTab this[string name] {
			get {
				// The lookup is left to the native IndexOf. A negative index means no match and
				// gives null.
				int ix = core.IndexOf(name);
				return ix>=0 ? (RibbonTab)core[ix].Tag : null;
			}
		}

		IEnumerator<RibbonTab> EnumerateTabs()
		{
			// Yields wrappers taken from each native item's Tag, in native collection order.
			foreach(global::RibbonTabItem rp in core) yield return (RibbonTab)rp.Tag;
		}

		IEnumerator<RibbonTab> IEnumerable<RibbonTab>.GetEnumerator()
		{
			return EnumerateTabs();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return EnumerateTabs();
		}
	}
}
