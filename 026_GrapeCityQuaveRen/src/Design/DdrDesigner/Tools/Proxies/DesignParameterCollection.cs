/*
 * Keeps a design-time list of DesignParameter wrappers in step with a model ParameterCollection.
 * The constructor wraps each real parameter. The Commit overrides copy list edits back to the real
 * collection, but only after IComponentChangeService.OnComponentChanging succeeds. UpdateProperty
 * then reports OnComponentChanged for the owner. The class also implements IBindingList, so
 * data-bound grids can add rows and receive ListChanged events. Sorting, searching and indexes
 * throw NotSupportedException. MoveUp and MoveDown reorder items by removing and then reinserting
 * them.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Proxies
{
	internal class DesignParameterCollection: CompositeDesignCollectionBase, IBindingList
	{
		private readonly ParameterCollection _realCollection;
		private readonly IComponentChangeService _componentChangeService;

		public DesignParameter this[int index]
		{
			get
			{
				return (DesignParameter)List[index];
			}
		}

		public DesignParameterCollection(ParameterCollection realParameters, string propertyName, IComponent ownerComponent)
			: base(realParameters, propertyName, ownerComponent)
		{
			if (realParameters == null)
				throw new ArgumentNullException("realParameters");

			_realCollection = realParameters;
			// The change service is resolved once, from the owner's site. If it is null,
			// RaiseOnComponentChanging always allows the commit.
			_componentChangeService = ServiceProvider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			foreach (Parameter realObject in _realCollection)
			{
				// Loading goes through InnerList rather than List, so the insert hooks below don't
				// run and no ListChanged is raised during construction.
				InnerList.Add(CreateDesignWrapper(realObject));
			}
		}

		private DesignParameter CreateDesignWrapper(Parameter realObject)
		{
			return new DesignParameter(realObject, GetOwnerComponent(), this);
		}

		protected override void CommitAll()
		{
			if (!RaiseOnComponentChanging())
				return;

			// Rebuilds the real collection in the current List order.
			_realCollection.Clear();
			foreach (object item in List)
			{
				_realCollection.Add((Parameter)item);
			}
			AssertInSync();
		}

		protected override void CommitInsert(int index)
		{
			if (!RaiseOnComponentChanging())
				return;
            if (_realCollection.Count < 0)
                return;
			_realCollection.Insert(index, (Parameter)this[index]);
			AssertInSync();
		}

		protected override void CommitRemove(object value)
		{
			if (!RaiseOnComponentChanging())
				return;

			// If the item is not found, the real collection is left unchanged.
			int index = _realCollection.IndexOf(value as Parameter);
			if (index >= 0)
			{
				_realCollection.RemoveAt(index);
			}
			AssertInSync();
		}

		protected override void CommitSet(int index)
		{
			if (!RaiseOnComponentChanging())
				return;
            // A set at an index past the real collection's end is skipped.
            if (_realCollection.Count <= index)
                return;

			_realCollection[index] = (Parameter)this[index];

			AssertInSync();
		}

		private void AssertInSync()
		{
		}

		protected override void UpdateProperty()
		{
			IComponent component = GetOwnerComponent();
			IServiceProvider provider = component.Site;
			if (provider == null)
				return;

			IComponentChangeService changeService = provider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			if (changeService != null)
			{
				// Null old and new values report that the property changed without giving specific
				// values.
				changeService.OnComponentChanged(
					component,
					PropertyDescriptor,
					null,
					null);
			}
		}

		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);

			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);

			OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue)
		{
			base.OnSetComplete(index, oldValue, newValue);

			// Only a real replacement is reported, and it is reported as ItemAdded at that index.
			if (oldValue != newValue)
				OnBindingListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
		}

		protected override void OnRemove(int index, object value)
		{
			// Removes by the same index in the real collection, which relies on both lists keeping
			// the same order.
			_realCollection.RemoveAt(index);
			base.OnRemove(index, value);
		}

		protected override void OnClear()
		{
			_realCollection.Clear();
			base.OnClear();
		}

		internal void Remove(DesignParameter parameter)
		{
			List.Remove(parameter);
		}

		#region IBindingList Members

		private ListChangedEventHandler _bindingListListChangedStorage;
		event ListChangedEventHandler IBindingList.ListChanged
		{
			add
			{
				_bindingListListChangedStorage += value;
			}
			remove
			{
				_bindingListListChangedStorage -= value;
			}
		}
		protected void OnBindingListChanged(ListChangedEventArgs e)
		{
			// Returns early while the suppression counter is positive. Otherwise it marks pending
			// changes even when nobody has subscribed.
			if (supressBindingListNotifications > 0)
				return;

			HasPendingChanges = true;

			if (_bindingListListChangedStorage != null)
				_bindingListListChangedStorage(this, e);
		}

		object IBindingList.AddNew()
		{
			// Goes through List so the insert hooks fire, then returns the wrapper stored at the
			// new index.
			int index = List.Add(CreateDesignWrapper(new Parameter()));
			return this[index];
		}

		int supressBindingListNotifications;
		bool IBindingList.AllowNew
		{
			get { return true; }
		}

		bool IBindingList.AllowEdit
		{
			get { return true; }
		}

		bool IBindingList.AllowRemove
		{
			get { return true; }
		}

		bool IBindingList.SupportsChangeNotification
		{
			get { return true; }
		}

		bool IBindingList.SupportsSearching
		{
			get { return false; }
		}

		bool IBindingList.SupportsSorting
		{
			get { return false; }
		}

		bool IBindingList.IsSorted
		{
			get
			{
				return false;
			}
		}

		void IBindingList.AddIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
			throw new NotSupportedException();
		}

		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			throw new NotSupportedException();
		}

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
			throw new NotSupportedException();
		}

		void IBindingList.RemoveSort()
		{
			throw new NotSupportedException();
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get { throw new NotSupportedException(); }
		}

		ListSortDirection IBindingList.SortDirection
		{
			get { throw new NotSupportedException(); }
		}

		#endregion


		private IComponent GetOwnerComponent()
		{
			ObjectWithComponent obj = new ObjectWithComponent(this);
			return obj.Component;
		}

		private IServiceProvider ServiceProvider
		{
			get
			{
				ObjectWithComponent obj = new ObjectWithComponent(this);
				return obj.Site;
			}
		}

		/// <summary>
		/// Returns false only when OnComponentChanging throws. The caller then drops the commit,
		/// and the error is traced rather than rethrown.
		/// </summary>
		private bool RaiseOnComponentChanging()
		{
			if (_componentChangeService != null)
			{
				try
				{
					// The owner component is passed as the changing component, as in
					// UpdateProperty.
					_componentChangeService.OnComponentChanging(GetOwnerComponent(), PropertyDescriptor);
				}
				catch (Exception e)
				{
					Trace.TraceError("OnComponentChanging failed:" + e.Message);
					return false;
				}
			}
			return true;
		}

		internal void MoveUp(int index)
		{
			// Valid indexes are 1 to Count-1. Example: MoveUp(2) on A,B,C removes C, then inserts
			// it at 1, giving A,C,B.
			if (index <= 0 || index >= Count)
				throw new ArgumentOutOfRangeException("index");

			object document = this.InnerList[index];
			if (document == null)
				return;

			this.RemoveAt(index);
			this.List.Insert(index - 1, document);

		}

		internal void MoveDown(int index)
		{
			// Valid indexes are 0 to Count-2. Example: MoveDown(0) on A,B,C removes A to leave
			// B,C, then inserts A at 1, giving B,A,C.
			if (index < 0 || index >= (Count - 1))
				throw new ArgumentOutOfRangeException("index");

			object document = this.InnerList[index];
			if (document == null)
				return;

			this.RemoveAt(index);
			this.List.Insert(index + 1, document);
		}
	}
}
