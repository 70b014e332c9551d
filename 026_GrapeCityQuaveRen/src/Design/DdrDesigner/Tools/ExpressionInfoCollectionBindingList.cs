/*
 * Presents an ExpressionInfoCollection to data binding as a list of ExpressionInfoWrapper items,
 * each of which holds its own position. Adds, removes, sets and clears on the wrapper list are
 * mirrored into the underlying collection through the CollectionBase hooks. Moves reorder the
 * inner list directly and then rebuild the underlying collection. Adds, removes, sets and moves
 * raise ListChanged and report the owning report item as changed through its site's component
 * change service.
 */
using System;
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class ExpressionInfoCollectionBindingList : CollectionBase, IBindingList
	{
		private ExpressionInfoCollection _realCollection;
		private ReportItem _owner;

		public static string MappingName
		{
			get { return "ExpressionInfoCollectionBindingList"; }
		}

		public ExpressionInfoCollectionBindingList(ExpressionInfoCollection expressionInfoCollection, ReportItem owner)
		{
			_realCollection = expressionInfoCollection;
			_owner = owner;
			if (expressionInfoCollection != null)
			{
				int index = 0;
				foreach (ExpressionInfo expressionInfo in expressionInfoCollection)
				{
					InnerList.Add(CreateDesignWrapper(expressionInfo, index));
					index++;
				}
			}
		}

		/// <summary>
		/// Rebuilds the underlying collection from the wrapper order. Moves need this because they
		/// edit InnerList without triggering the mirroring hooks.
		/// </summary>
		private void UpdateRealCollection()
		{
			_realCollection.Clear();
			for (int i = 0; i < List.Count; i++)
			{
				_realCollection.Add((ExpressionInfo)this[i]);
			}
		}

		private void UpdateWrapperIndexes()
		{
			for (int i = 0; i < InnerList.Count; i++)
			{
				var wrapper = InnerList[i] as ExpressionInfoWrapper;
				if (wrapper != null)
				{
					wrapper.SetIndex(i);
				}
			}
		}

		public ExpressionInfoWrapper CreateDesignWrapper(
			ExpressionInfo realObject, int index)
		{
			return new ExpressionInfoWrapper(this, realObject, index);
		}

		/// <summary>
		/// The underlying collection is appended first. List.Add then stores the wrapper at the
		/// same end position, and its insert hook raises ItemAdded.
		/// </summary>
		public int Add(ExpressionInfoWrapper expression)
		{
			_realCollection.Add((ExpressionInfo)expression);
			return List.Add(expression);
		}

		/// <summary>
		/// List.Remove runs OnRemove, which drops the same index from the underlying collection.
		/// The loop then renumbers the wrappers so each index matches its new position.
		/// </summary>
		public void Remove(ExpressionInfoWrapper expression)
		{
			List.Remove(expression);
			for (int i = 0; i < List.Count; i++)
			{
				var parameterValueWrapper = List[i] as ExpressionInfoWrapper;
				if (parameterValueWrapper != null)
				{
					parameterValueWrapper.SetIndex(i);
				}
			}
		}

		public void MoveUp(int index)
		{
			// Valid indexes run from 1 to Count - 1. For example, index 2 swaps with item 1 and is
			// reported as moved from 2 to 1.
			if (index <= 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			var value = InnerList[index];
			if (value == null)
			{
				return;
			}
			// RemoveAt and Insert on InnerList below raise no hooks. UpdateRealCollection then
			// restores the full order.
			InnerList.RemoveAt(index);
			InnerList.Insert(index - 1, value);
			UpdateRealCollection();
			UpdateWrapperIndexes();
			OnListChanged(ListChangedType.ItemMoved, index - 1, index);
		}

		public void MoveDown(int index)
		{
			// Valid indexes run from 0 to Count - 2, so the last item cannot move down. In a list
			// of three, index 1 ends up at 2.
			if (index < 0 || index >= Count - 1)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			var value = InnerList[index];
			if (value == null)
			{
				return;
			}
			InnerList.RemoveAt(index);
			InnerList.Insert(index + 1, value);
			UpdateRealCollection();
			UpdateWrapperIndexes();
			OnListChanged(ListChangedType.ItemMoved, index + 1, index);
		}

		public ExpressionInfoWrapper this[int index]
		{
			get { return List[index] as ExpressionInfoWrapper; }
			// Assigning through List raises ItemChanged via OnSetComplete. After that, the same
			// slot in the underlying collection receives the new expression.
			set { List[index] = value; _realCollection[index] = (ExpressionInfo)value; }
		}

		protected override void OnClear()
		{
			_realCollection.Clear();
			base.OnClear();
		}

		protected override void OnRemove(int index, object value)
		{
			// This runs before the item leaves InnerList, so index still names the same slot in
			// both lists.
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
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
			// Searching is reported as unsupported, and this returns 0 for any property or key.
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

		#endregion

		public bool SupportsChangeNotification
		{
			get { return true; }
		}

		public void RemoveSort()
		{
		}

		public object AddNew()
		{
			// The new wrapper starts from an empty expression, and its index is the current count,
			// which is the end position it is appended at.
			var expression = CreateDesignWrapper(ExpressionInfo.FromString(string.Empty), _realCollection.Count);
			_realCollection.Add((ExpressionInfo)expression);
			List.Add(expression);
			return expression;
		}

		public bool AllowEdit
		{
			get { return true; }
		}

		public void RemoveIndex(PropertyDescriptor property)
		{
		}

		internal void NotifyListItemChanged(ExpressionInfoWrapper expressionInfo, int changedIndex)
		{
			// Negative indexes are ignored, so no ListChanged or component change is raised for
			// them.
			if (changedIndex < 0)
			{
				return;
			}
			OnListChanged(ListChangedType.ItemChanged, changedIndex, -1);
		}
		private void OnListChanged(ListChangedType listChangedType, int newIndex, int oldIndex)
		{
			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgs(listChangedType, newIndex, oldIndex));
			}
			// This runs after the event listeners, so each change that reaches here also marks the
			// owning report item as changed.
			RaiseComponentChanged();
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

		private void RaiseComponentChanged()
		{
			// Only a sited owner can supply a component change service; otherwise nothing is
			// reported.
			if (_owner != null && _owner.Site != null)
			{
				var componentChangeService = _owner.Site.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) as System.ComponentModel.Design.IComponentChangeService;
				if (componentChangeService != null)
				{
					componentChangeService.OnComponentChanged(this._owner, null, null, null);
				}
			}
		}
	}
}
