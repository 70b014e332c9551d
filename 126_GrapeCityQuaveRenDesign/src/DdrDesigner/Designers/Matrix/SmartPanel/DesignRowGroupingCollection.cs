using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Represents a collection of <see cref="DesignRowGrouping"/> objects.
	/// </summary>
	internal sealed class DesignRowGroupingCollection : CollectionBase, IBindingList
	{
		/// <summary>
		/// Holds the model's row groupings without static rows, in the same order as the inner
		/// list. OnRemove and UpdateRealCollection rely on the indexes matching.
		/// </summary>
		private RowGroupingCollection _realCollection;
		/// <summary>
		/// The collection the list was built from; each change reaches it too, where its groupings
		/// with static rows keep their places.
		/// </summary>
		private RowGroupingCollection _modelCollection;
		private ReportItem _reportItem;

		/// <summary>
		/// Creates a wrapper for the specified collection.
		/// </summary>
		public DesignRowGroupingCollection(RowGroupingCollection rowGroupingCollection, ReportItem reportItem)
		{
			_reportItem = reportItem;

			// With a null collection, _realCollection stays null, so members that touch it need a
			// non-null collection.
			if(rowGroupingCollection == null)
				return;

			// This uses the same static-row filter as the loop below, so both lists start with
			// equal counts and the same order.
			CreateRealCollection(rowGroupingCollection);

			foreach(RowGrouping item in rowGroupingCollection)
			{
				// Don't add static rows to our collection - otherwise they'll be treated
				// as ordinary rows.
				if (item.StaticRows != null && item.StaticRows.Count > 0)
					continue;

				InnerList.Add(CreateDesignWrapper(item));
			}
		}

		private void CreateRealCollection(RowGroupingCollection rowGroupingCollection)
		{
			_modelCollection = rowGroupingCollection;
			_realCollection = RowGroupingCollection.Create();
			// This adds the original model objects, while the inner list holds design wrappers for
			// them.
			foreach(RowGrouping item in rowGroupingCollection.Cast<RowGrouping>().Where(rowGrouping => 
				rowGrouping.StaticRows == null || !(rowGrouping.StaticRows.Count > 0)))
			{
				_realCollection.Add(item);
			}
		}

		private void UpdateRealCollection()
		{
			// Clears and refills the existing instance rather than replacing it.
			RowGroupingCollection tmpRealCollection = _realCollection;
			tmpRealCollection.Clear();

			for(int i = 0; i < List.Count; i++)
			{
				// The cast hands each design item to the model collection as a RowGrouping.
				_realCollection.Add((RowGrouping)this[i]);
			}
			// The model's groupings without static rows take the new order in the places they hold.
			for (int i = 0, next = 0; i < _modelCollection.Count; i++)
			{
				if (_realCollection.Contains(_modelCollection[i]))
					_modelCollection[i] = _realCollection[next++];
			}
		}

		private DesignRowGrouping CreateDesignWrapper(RowGrouping realObject)
		{
			return new DesignRowGrouping(realObject, this, _reportItem);
		}

		/// <summary>
		/// Adds a <see cref="DesignRowGrouping"/> object to the collection.
		/// </summary>
		/// <param name="rowGrouping">The group to be added.</param>
		public int Add(DesignRowGrouping rowGrouping)
		{
			// The model is updated before the list, and List.Add raises ItemAdded through
			// OnInsertComplete.
			_realCollection.Add(rowGrouping);
			_modelCollection.Add((RowGrouping)rowGrouping);
			return base.List.Add(rowGrouping);
		}

		/// <summary>
		/// Removes an object from the collection.
		/// </summary>
		/// <param name="rowGrouping">The object to remove.</param>
		public void Remove(DesignRowGrouping rowGrouping)
		{
			// This goes through OnRemove, which removes the model item at the same index.
			base.List.Remove(rowGrouping);
		}

		/// <summary>
		/// Moves an item up in the collection.
		/// </summary>
		public void MoveUp(int index)
		{
			// Index 0 cannot move up, so valid values run from 1 to Count - 1.
			if ((index <= 0) || (index >= Count))
				throw new ArgumentOutOfRangeException("index");

			object moveUpObject = InnerList[index];
			if (moveUpObject == null)
				return;

			// RemoveAt runs OnRemove and OnRemoveComplete, so listeners get ItemDeleted before
			// ItemMoved. InnerList.Insert skips the hooks and raises no ItemAdded.
			RemoveAt(index);
			InnerList.Insert(index - 1, moveUpObject);
			// Keep the real collection in sync.
			UpdateRealCollection();

			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		/// <summary>
		/// Moves an item down in the collection.
		/// </summary>
		public void MoveDown(int index)
		{
			// The last item cannot move down, so valid values run from 0 to Count - 2.
			if ((index < 0) || (index >= Count - 1))
				throw new ArgumentOutOfRangeException("index");

			object moveDownObject = InnerList[index];
			if (moveDownObject == null)
				return;

			RemoveAt(index);
			InnerList.Insert(index + 1, moveDownObject);
			// Keep the real collection in sync.
			UpdateRealCollection();

			if (ListChanged != null)
			{
				// With index 2, this reports the new index 3 and the old index 2.
				ListChanged(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		/// <summary>
		/// Gets a DesignRowGrouping at a specified index.
		/// </summary>
		public DesignRowGrouping this[int index]
		{
			get { return base.List[index] as DesignRowGrouping; }
		}

		// Make sure the real collection's in sync
		protected override void OnClear()
		{
			foreach (RowGrouping item in _realCollection)
				_modelCollection.Remove(item);
			_realCollection.Clear();
			base.OnClear();
		}

		// Make sure the real collection's in sync
		protected override void OnRemove(int index, object value)
		{
			// The same index is valid here only while the model order matches the inner list.
			_modelCollection.Remove(_realCollection[index]);
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
		}
		internal void NotifyListItemChanged(DesignRowGrouping rowGrouping)
		{
			// An item that is not in this list raises no event.
			int newIndex = InnerList.IndexOf(rowGrouping);
			if (newIndex < 0)
				return;
			OnListChanged(ListChangedType.ItemChanged, newIndex, -1);
		}

		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
		}

		#region IBindingList Members

		public void AddIndex(PropertyDescriptor property)
		{
		}

		public bool AllowNew
		{
			get { return true; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		public PropertyDescriptor SortProperty
		{
			get { return null; }
		}

		public int Find(PropertyDescriptor property, object key)
		{
			return 0;
		}

		public bool SupportsSorting
		{
			get { return false; }
		}

		public bool IsSorted
		{
			get { return false; }
		}

		public bool AllowRemove
		{
			get { return true; }
		}

		public bool SupportsSearching
		{
			get { return false; }
		}

		public ListSortDirection SortDirection
		{
			get { return ListSortDirection.Ascending; }
		}

		public event ListChangedEventHandler ListChanged;

		public bool SupportsChangeNotification
		{
			get { return true; }
		}

		public void RemoveSort()
		{
		}

		public object AddNew()
		{
			DesignRowGrouping item = CreateDesignWrapper(new RowGrouping());
			// The model is updated first, and List.Add then raises ItemAdded.
			_realCollection.Add(item);
			_modelCollection.Add((RowGrouping)item);
			List.Add(item);
			return item;
		}

		public bool AllowEdit
		{
			get { return true; }
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}
		#endregion

		#region CollectionBase Overrides
		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);
			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			OnListChanged(ListChangedType.ItemAdded, index, -1);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			OnListChanged(ListChangedType.ItemDeleted, index, -1);
		}
		#endregion
	}
}
