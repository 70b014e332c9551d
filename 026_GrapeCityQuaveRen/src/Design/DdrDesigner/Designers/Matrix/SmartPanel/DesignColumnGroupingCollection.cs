/*
 * Bindable list of column grouping wrappers that keeps a model column grouping collection in step
 * with it. Adds write to the model directly. Removes and clears go through CollectionBase hooks
 * that act on the model by the same index. Moves rebuild the model in the list's new order. Each
 * change raises ListChanged so a bound property grid can refresh, and renaming a wrapper reaches
 * here through NotifyListItemChanged. Sorting, searching and indexes are not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class DesignColumnGroupingCollection : CollectionBase, IBindingList
	{
		private ColumnGroupingCollection _realCollection;
		private ReportItem _reportItem;

		public DesignColumnGroupingCollection(ColumnGroupingCollection columnGroupingCollection, ReportItem reportItem)
		{
			_realCollection = columnGroupingCollection;
			_reportItem = reportItem;
			// A null source leaves the list empty.
			if (columnGroupingCollection != null)
				foreach (ColumnGrouping rowGrouping in columnGroupingCollection)
				{
					{
						InnerList.Add(CreateDesignWrapper(rowGrouping));
					}
				}
		}

		private void UpdateRealCollection()
		{
			// Rebuilt from the list after a move, so the model order matches the list; after
			// MoveUp(2) on A, B, C the model becomes A, C, B.
			_realCollection.Clear();
			for (int i = 0; i < List.Count; i++)
			{
				_realCollection.Add((ColumnGrouping)this[i]);
			}
		}

		private DesignColumnGrouping CreateDesignWrapper(ColumnGrouping realObject)
		{
			return new DesignColumnGrouping(realObject, this, _reportItem);
		}

		public int Add(DesignColumnGrouping columnGrouping)
		{
			// The model object goes in first, then the wrapper; List.Add leads to
			// OnInsertComplete, which raises ItemAdded.
			_realCollection.Add((ColumnGrouping)columnGrouping);
			return List.Add(columnGrouping);
		}

		public void Remove(DesignColumnGrouping columnGrouping)
		{
			// The model side is removed in OnRemove, which CollectionBase calls with the item's
			// index.
			List.Remove(columnGrouping);
		}

		//Move an existing item up one place within the collection
		public void MoveUp(int index)
		{
			// Index 0 cannot move up, so valid values run from 1 to Count-1.
			if ((index <= 0) || (index >= Count))
			{
				throw new ArgumentOutOfRangeException("index");
			}
			else
			{
				// Get the item at this location
				object item = InnerList[index];
				if (item == null) return;
				// Remove the item
				InnerList.RemoveAt(index);
				// Now, place it in a location before this one
				InnerList.Insert(index - 1, item);

				// The item was moved in InnerList, which bypasses the CollectionBase hooks, so the
				// model collection has to be rebuilt here.
				UpdateRealCollection();
				// Send out ItemMoved event for PropertyGrid updates.
				ListChangedEventHandler LCeh = ListChanged;
				// The event gives the item's new index first and its old index second.
				if (LCeh != null) LCeh(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		//Move an existing item down one place within the collection
		public void MoveDown(int index)
		{
			// The last item cannot move down, so valid values run from 0 to Count-2.
			if ((index < 0) || (index >= (Count - 1)))
			{
				throw new ArgumentOutOfRangeException("index");
			}
			else
			{
				// Get the item at this location
				object item = InnerList[index];
				if (item == null) return;
				// Remove the item
				InnerList.RemoveAt(index);
				// Now, place it in a location after this one
				InnerList.Insert(index + 1, item);

				// As in MoveUp, the InnerList move bypasses the hooks, so the model is rebuilt in
				// the new order.
				UpdateRealCollection();
				// Send out ItemMoved event for PropertyGrid updates.
				ListChangedEventHandler LCeh = ListChanged;
				if (LCeh != null)
					LCeh(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		public DesignColumnGrouping this[int index]
		{
			get { return List[index] as DesignColumnGrouping; }
		}

		protected override void OnClear()
		{
			_realCollection.Clear();
			base.OnClear();
		}

		protected override void OnRemove(int index, object value)
		{
			// Removes by position, which relies on the list and the model collection holding the
			// same items in the same order.
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
		}

		internal void NotifyListItemChanged(DesignColumnGrouping columnGrouping)
		{
			// A wrapper no longer in the list is ignored, so renaming it after removal raises
			// nothing.
			int index = InnerList.IndexOf(columnGrouping);
			if (index < 0) return;
			OnListChanged(ListChangedType.ItemChanged, index, -1);
		}

		void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
		}

		public void AddIndex(System.ComponentModel.PropertyDescriptor property)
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

		public void ApplySort(System.ComponentModel.PropertyDescriptor property, System.ComponentModel.ListSortDirection direction)
		{
		}

		public System.ComponentModel.PropertyDescriptor SortProperty
		{
			get { return null; }
		}

		public int Find(System.ComponentModel.PropertyDescriptor property, object key)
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

		public System.ComponentModel.ListSortDirection SortDirection
		{
			get { return System.ComponentModel.ListSortDirection.Ascending; }
		}

		public event System.ComponentModel.ListChangedEventHandler ListChanged;

		public bool SupportsChangeNotification
		{
			get { return true; }
		}

		public void RemoveSort()
		{
		}

		public object AddNew()
		{
			// Creates a new empty model grouping and adds it to the model, then adds its wrapper,
			// which raises ItemAdded.
			DesignColumnGrouping res = CreateDesignWrapper(new ColumnGrouping());
			_realCollection.Add((ColumnGrouping)res);
			List.Add(res);
			return res;
		}

		public bool AllowEdit
		{
			get { return true; }
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}

		/// <summary>
		/// These overrides run after CollectionBase has changed the list, so listeners see the list
		/// already updated.
		/// </summary>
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
	}
}
