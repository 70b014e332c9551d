using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Collection of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGroup"/> objects.
	/// </summary>
	public sealed class RibbonGroupCollection : IEnumerable<RibbonGroup>, System.Collections.IEnumerable
	{
		/// <summary>
		/// Groups are read from the tab item's Groups list on every call, so nothing is cached here.
		/// </summary>
		private RibbonTabItem _tabItem;

		internal RibbonGroupCollection(RibbonTabItem tabItem)
		{
			_tabItem = tabItem;
		}

		/// <summary>
		/// Gets the number of ribbon groups contained in the collection.
		/// </summary>
		public int Count
		{
			get { return _tabItem.Groups.Count; }
		}

		/// <summary>
		/// Adds the ribbon object to the collection.
		/// </summary>
		/// <param name="group"><b>RibbonGroup</b> type.</param>
		/// <returns><b>Integer</b> type.</returns>
		public int Add(RibbonGroup group)
		{
			return _tabItem.Groups.Add(group.NativeGroup);
		}

		/// <summary>
		/// Inserts the ribbon group to the specified position (index).
		/// </summary>
		/// <param name="index">Position in the ribbon tab collection to insert.</param>
		/// <param name="group"><b>RibbonGroup</b> type.</param>
		public void Insert(int index, RibbonGroup group)
		{
			_tabItem.Groups.Insert(index, group.NativeGroup);
		}

		/// <summary>
		/// Removes the ribbon group from the collection.
		/// </summary>
		/// <param name="group"><b>RibbonGroup</b> type.</param>
		public void Remove(RibbonGroup group)
		{
			_tabItem.Groups.Remove(group.NativeGroup);
		}

		/// <summary>
		/// Removes all items from the collection.
		/// </summary>
		public void ClearAndDisposeGroups()
		{
			_tabItem.Groups.ClearAndDisposeGroups();
		}

		/// <summary>
		/// Count is taken once before the loop. Changing the list while enumerating can skip groups
		/// or index past the end.
		/// </summary>
		IEnumerator<RibbonGroup> GetEnumeratorCore()
		{
			var groups = _tabItem.Groups;
			for (int i = 0, count = groups.Count; i < count; ++i)
			{
				// A native group whose Tag is null yields null, and a Tag of another type throws
				// InvalidCastException.
				yield return (RibbonGroup)groups[i].Tag;
			}
		}

		IEnumerator<RibbonGroup> IEnumerable<RibbonGroup>.GetEnumerator()
		{
			return GetEnumeratorCore();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumeratorCore();
		}

		/// <summary>
		/// Gets the ribbon group by index.
		/// </summary>
		/// <param name="index">Index of the ribbon group.</param>
		/// <returns><b>RibbonGroup</b> type.</returns>
		public RibbonGroup this[int index]
		{
			get { return (RibbonGroup)_tabItem.Groups[index].Tag; }
			set { _tabItem.Groups[index] = value.NativeGroup; }
		}

		/// <summary>
		/// Gets the ribbon group by name.
		/// </summary>
		/// <param name="name">Name of the ribbon group.</param>
		/// <returns><b>RibbonGroup</b> type.</returns>
		public RibbonGroup this[string name]
		{
			// The name lookup is left to the native collection; the result is mapped back through
			// Tag.
			get { return (RibbonGroup)_tabItem.Groups[name].Tag; }
		}
	}
}
