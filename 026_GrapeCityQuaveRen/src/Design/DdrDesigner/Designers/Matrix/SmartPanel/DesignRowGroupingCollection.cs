using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	/// <summary>
	/// Bindable list of row groupings without static rows; it mirrors changes into its own filtered
	/// model collection and into the collection it was built from, where the groupings with static
	/// rows keep their places.
	/// </summary>
	internal sealed class DesignRowGroupingCollection : CollectionBase, IBindingList
	{
		private RowGroupingCollection _realCollection;
		private RowGroupingCollection _modelCollection;
		private ReportItem _reportItem;

		public DesignRowGroupingCollection(RowGroupingCollection rowGroupingCollection, ReportItem reportItem)
		{
			_reportItem = reportItem;
			if (rowGroupingCollection != null)
			{
				CreateRealCollection(rowGroupingCollection);
				foreach (RowGrouping rowGrouping in rowGroupingCollection)
				{
					// Groupings with static rows are left out of both this list and the filtered
					// model collection, so their indexes line up.
					if (rowGrouping.StaticRows == null || rowGrouping.StaticRows.Count <= 0)
						InnerList.Add(CreateDesignWrapper(rowGrouping));
				}
			}
		}

		private void CreateRealCollection(RowGroupingCollection rowGroupingCollection)
		{
			// A new collection holds only the groupings without static rows, so index-based
			// removes here stay aligned with this list; each change also reaches the model's.
			_modelCollection = rowGroupingCollection;
			_realCollection = RowGroupingCollection.Create();
			foreach (RowGrouping item in rowGroupingCollection.Cast<RowGrouping>().Where(rowGrouping => rowGrouping.StaticRows == null || rowGrouping.StaticRows.Count <= 0))
			{
				_realCollection.Add(item);
			}
		}

		private void UpdateRealCollection()
		{
			// Rebuilds the filtered collection from scratch in list order after a move.
			_realCollection.Clear();
			for (int i = 0; i < List.Count; i++)
			{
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

		public int Add(DesignRowGrouping rowGrouping)
		{
			_realCollection.Add((RowGrouping)rowGrouping);
			_modelCollection.Add((RowGrouping)rowGrouping);
			return List.Add(rowGrouping);
		}

		public void Remove(DesignRowGrouping rowGrouping)
		{
			List.Remove(rowGrouping);
		}

		//Move an existing item up one place within the collection
		public void MoveUp(int index)
		{
			// Index 0 has nothing above it; for 3 items, valid values are 1 and 2.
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

				UpdateRealCollection();
				// Send out ItemMoved event for PropertyGrid updates.
				ListChangedEventHandler LCeh = ListChanged;
				if (LCeh != null) LCeh(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index - 1, index));
			}
		}

		//Move an existing item down one place within the collection
		public void MoveDown(int index)
		{
			// The last index has nothing below it; for 3 items, valid values are 0 and 1.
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

				UpdateRealCollection();
				// Send out ItemMoved event for PropertyGrid updates.
				ListChangedEventHandler LCeh = ListChanged;
				if (LCeh != null)
					LCeh(this, new ListChangedEventArgs(ListChangedType.ItemMoved, index + 1, index));
			}
		}

		public DesignRowGrouping this[int index]
		{
			get { return List[index] as DesignRowGrouping; }
		}

		protected override void OnClear()
		{
			foreach (RowGrouping item in _realCollection)
				_modelCollection.Remove(item);
			_realCollection.Clear();
			base.OnClear();
		}

		protected override void OnRemove(int index, object value)
		{
			// Runs before the item leaves the list, so the filtered collection index still matches
			// this index.
			_modelCollection.Remove(_realCollection[index]);
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
		}

		internal void NotifyListItemChanged(DesignRowGrouping rowGrouping)
		{
			int index = InnerList.IndexOf(rowGrouping);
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
			// A fresh model grouping is added to the filtered collection and to the list together,
			// keeping them the same length.
			DesignRowGrouping res = CreateDesignWrapper(new RowGrouping());
			_realCollection.Add((RowGrouping)res);
			_modelCollection.Add((RowGrouping)res);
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
