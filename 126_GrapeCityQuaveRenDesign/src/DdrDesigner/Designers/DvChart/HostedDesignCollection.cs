/*
 * Keeps a list of designers index-aligned with an underlying item list, where each designer wraps
 * one item and exposes it as Component. Initialize must run first, because it sets both lists.
 * Insert and RemoveAt do the actual changes, and every other add, remove, clear and move goes
 * through them or mirrors them on both lists. They also register or destroy designers with the
 * designer host, renumber site names and raise ListChanged. The WithNotify methods snapshot the
 * item list before and after a change and report it to IComponentChangeService when the Site is an
 * ItemSite with a property.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	using GrapeCity.QuaveRen.Design.Win.Internal;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Linq;

	internal class HostedDesignCollection<TItem, TDesigner> : IList<TDesigner>, IDesignCollectionInternal, IBindingList, IComponentInternal, INotifyingCollection
		where TDesigner : class, IItemDesigner<TItem>
	{
		/// <summary>
		/// Position i here always holds _designers[i].Component; every mutation updates both lists
		/// at the same index.
		/// </summary>
		private IList<TItem> _collection;
		private IList<TDesigner> _designers;
		private string _prefix;

		public HostedDesignCollection() : base()
		{
			this.SyncRoot = new object();
		}

		public HostedDesignCollection(string prefix) : this()
		{
			_prefix = prefix;
		}

		public ISite Site { get; set; }

		public virtual bool SkipComponentChanged {
			get { return false; }
		}

		public void Initialize(IList<TItem> collection)
		{
			this.Initialize(collection, false);
		}

		/// <summary>
		/// Replaces any earlier designer list with one new designer per item. The ItemAdded index
		/// comes from IndexOf, so a duplicated item reports its first position each time.
		/// </summary>
		public void Initialize(IList<TItem> collection, bool notifyListChanged)
		{
			_collection = collection ?? throw new ArgumentNullException(nameof(collection));

			_designers = new List<TDesigner>();
			foreach (var item in collection)
			{
				var designer = CreateDesigner(item);
				_designers.Add(designer);
				if (notifyListChanged && ListChanged != null)
					ListChanged(this, new ListChangedEventArgsWithItem<TItem>(ListChangedType.ItemAdded, collection.IndexOf(item), item));
			}
		}

		protected virtual TItem CreateItem(Type type)
		{
			return (TItem)Activator.CreateInstance(type);
		}

		/// <summary>
		/// Uses reflection to find a public constructor taking exactly one TItem, and throws when
		/// TDesigner has none.
		/// </summary>
		public virtual TDesigner CreateDesigner(TItem item)
		{
			var ctor = typeof(TDesigner).GetConstructor(new[] { typeof(TItem) });
			if (ctor == null)
			{
				throw new InvalidOperationException("Cannot create designer since no appropriate constructor.");
			}

			return (TDesigner)ctor.Invoke(new object[] { item });
		}

		/// <summary>
		/// Reads Count on each step, so the enumerator reflects changes made while it runs.
		/// </summary>
		public IEnumerator<TDesigner> GetEnumerator()
		{
			for (var i = 0; i < this.Count; i++)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		/// <summary>
		/// An unsited designer is added to the host under this site's name with dots replaced by
		/// underscores plus the current count; for example, "Chart.Series" holding 2 designers
		/// gives "Chart_Series2". This step needs Site set and a host of the DesignerHost type.
		/// </summary>
		public void Insert(int index, TDesigner item)
		{
			if (item.Site == null)
			{
				var host = this.Site.GetService(typeof(IDesignerHost)) as GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;
				var name = this.Site.Name.Replace(".", "_") + _designers.Count.ToString(System.Globalization.CultureInfo.InvariantCulture);
				host.Add(item as IComponent, name);
			}

			_collection.Insert(index, item.Component);
			_designers.Insert(index, item);

			// Renames each later designer's site to its new index; inserting at 1 into three
			// designers renames positions 2 and 3 to "2" and "3".
			for (var i = index + 1; i < _designers.Count; i++)
			{
				_designers[i].Site.Name = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemAdded, index, item));
			}
		}

		/// <summary>
		/// The designer is taken out and destroyed through its host before the item is removed, and
		/// later sites are then renumbered from the removed index.
		/// </summary>
		public void RemoveAt(int index)
		{
			var designer = _designers[index];
			_designers.RemoveAt(index);
			if (designer.Site != null)
			{
				(designer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost).DestroyComponent(designer as IComponent);
			}
			_collection.RemoveAt(index);

			for (var i = index; i < _designers.Count; i++)
			{
				_designers[i].Site.Name = i.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			if (ListChanged != null)
			{
				ListChanged(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemDeleted, index, designer));
			}
		}

		public void Add(TDesigner item)
		{
			this.Insert(_designers.Count, item);
		}

		public bool Remove(TDesigner item)
		{
			var index = this.IndexOf(item);
			if (index < 0)
			{
				return false;
			}

			this.RemoveAt(index);
			return true;
		}

		/// <summary>
		/// Removes from the last index down, so each RemoveAt has no following designers to rename.
		/// </summary>
		public void Clear()
		{
			var index = this.Count - 1;
			while (index >= 0)
			{
				this.RemoveAt(index--);
			}
		}

		public bool Contains(TDesigner item)
		{
			return this.IndexOf(item) >= 0;
		}

		/// <summary>
		/// Copying stops at the end of the array instead of throwing when it runs out of room.
		/// </summary>
		public void CopyTo(TDesigner[] array, int arrayIndex)
		{
			for (int i = 0, arr = arrayIndex; i < this.Count && arr < array.Length; i++, arr++)
			{
				array[arr] = this[i];
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			if (array.Length == 0)
			{
				return;
			}

			for (int i = 0, arr = index; i < this.Count && arr < array.Length; i++, arr++)
			{
				array.SetValue(this[i], arr);
			}
		}

		public int Count
		{
			get { return _designers.Count; }
		}

		public object SyncRoot
		{
			get;
			private set;
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public int IndexOf(TDesigner item)
		{
			return _designers.IndexOf(item);
		}

		/// <summary>
		/// Replacing by index is not supported, and the IList setter fails the same way.
		/// </summary>
		public TDesigner this[int index]
		{
			get
			{
				return _designers[index];
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// Always builds the item from the first entry of ItemTypes and appends it.
		/// </summary>
		public TDesigner AddNew()
		{
			var index = this.Count;
			var item = this.CreateItem(this.ItemTypes[0]);
			var designer = this.CreateDesigner(item);
			this.Insert(index, designer);
			return designer;
		}

		public void AddRange(IEnumerable<TItem> items)
		{
			foreach (var item in items)
			{
				this.Add(this.CreateDesigner(item));
			}
		}

		public TDesigner CreateInstance(Type itemType)
		{
			return this.CreateDesigner(this.CreateItem(itemType));
		}

		/// <summary>
		/// Valid indexes run from 0 to Count-2, and the designer swaps with its next neighbour in
		/// both lists. Site names are not renumbered here.
		/// </summary>
		public void MoveDown(int index)
		{
			if (index < 0 || index >= Count - 1)
				throw new ArgumentOutOfRangeException(nameof(index));
			var designer = _designers[index];
			_designers.RemoveAt(index);
			_designers.Insert(index + 1, designer);
			var component = designer.Component;
			_collection.RemoveAt(index);
			_collection.Insert(index + 1, component);
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index + 1, index, designer));
		}

		/// <summary>
		/// Valid indexes run from 1 to Count-1, and the designer swaps with its previous neighbour.
		/// </summary>
		public void MoveUp(int index)
		{
			if (index <= 0 || index >= Count)
				throw new ArgumentOutOfRangeException(nameof(index));
			var designer = _designers[index];
			_designers.RemoveAt(index);
			_designers.Insert(index - 1, designer);
			var component = designer.Component;
			_collection.RemoveAt(index);
			_collection.Insert(index - 1, component);
			if (ListChanged != null)
				ListChanged(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index - 1, index, designer));
		}

		public virtual void StartEdit()
		{
		}

		public virtual void EndEdit(bool changed)
		{
		}

		object IDesignCollectionInternal.CreateInstance(Type itemType)
		{
			return this.CreateDesigner(this.CreateItem(itemType));
		}

		/// <summary>
		/// The designer is disposed even when Remove finds it absent from the list.
		/// </summary>
		public virtual void DestroyInstance(object instance)
		{
			var designer = (TDesigner)instance;
			this.Remove(designer);
			designer.Dispose();
		}

		public virtual System.Type[] ItemTypes
		{
			get
			{
				return new System.Type[] { typeof(TItem) };
			}
		}

		public virtual bool CanRemove(object value)
		{
			return true;
		}

		/// <summary>
		/// Returns an array copy, so later changes to the collection do not show in it.
		/// </summary>
		IEnumerable<object> IDesignCollectionInternal.Components {
			get { return _collection.Cast<object>().ToArray(); }
		}

		string IDesignCollectionInternal.Prefix
		{
			get { return _prefix; }
		}

		/// <summary>
		/// Add always appends, so Count-1 is the new item's position.
		/// </summary>
		int IList.Add(object value)
		{
			Add((TDesigner)value);
			return Count - 1;
		}

		bool IList.Contains(object value)
		{
			return this.Contains((TDesigner)value);
		}

		int IList.IndexOf(object value)
		{
			return this.IndexOf((TDesigner)value);
		}

		void IList.Insert(int index, object value)
		{
			this.Insert(index, (TDesigner)value);
		}

		void IList.Remove(object value)
		{
			this.Remove((TDesigner)value);
		}

		object IList.this[int index]
		{
			get
			{
				return this[index];
			}
			set
			{
				this[index] = (TDesigner)value;
			}
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		bool IList.IsFixedSize
		{
			get { return false; }
		}

		object IBindingList.AddNew()
		{
			return this.AddNew();
		}

		void IBindingList.AddIndex(PropertyDescriptor property)
		{
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

		/// <summary>
		/// Returns 0 whatever the key, since searching is reported as unsupported.
		/// </summary>
		int IBindingList.Find(PropertyDescriptor property, object key)
		{
			return 0;
		}

		void IBindingList.RemoveIndex(PropertyDescriptor property)
		{
		}

		void IBindingList.RemoveSort()
		{
		}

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
			get { return false; }
		}

		PropertyDescriptor IBindingList.SortProperty
		{
			get { return null; }
		}

		ListSortDirection IBindingList.SortDirection
		{
			get { return ListSortDirection.Ascending; }
		}

		public event ListChangedEventHandler ListChanged;

		/// <summary>
		/// These overloads pass a default designer because their actions ignore the argument.
		/// </summary>
		public void ClearWithNotify()
		{
			this.UpdateWithNotify(default(TDesigner), _ => this.Clear());
		}

		public void AddRangeWithNotify(IEnumerable<TItem> items)
		{
			this.UpdateWithNotify(default(TDesigner), _ =>
			{
				foreach (var item in items)
				{
					this.Add(this.CreateDesigner(item));
				}
			});
		}

		public void AddWithNotify()
		{
			this.UpdateWithNotify(default(TDesigner), _ => this.AddNew());
		}

		public void AddWithNotify(TDesigner designer)
		{
			if (designer == null)
				throw new ArgumentNullException(nameof(designer));

			this.UpdateWithNotify(designer, d => this.Add(d));
		}

		public void InsertWithNotify(int index, TDesigner designer)
		{
			if (designer == null)
				throw new ArgumentNullException(nameof(designer));

			this.UpdateWithNotify(designer, d => this.Insert(index, d));
		}

		public void RemoveWithNotify(TDesigner designer)
		{
			this.UpdateWithNotify(designer, d => this.Remove(d));
		}

		/// <summary>
		/// Unlike UpdateWithNotify, the replacement always happens; only the change notification
		/// depends on the site.
		/// </summary>
		public void ReplaceAllWithNotify(IEnumerable<TDesigner> items)
		{
			var oldValue = _collection.Cast<object>().ToArray();
			this.Clear();
			foreach (var item in items)
			{
				this.Add(item);
			}

			this.NotifyChanged(
				oldValue,
				_collection.Cast<object>().ToArray());
		}

		/// <summary>
		/// Select is lazy, so designers are created while the other overload enumerates, after
		/// Clear has run.
		/// </summary>
		public void ReplaceAllWithNotify(IEnumerable<TItem> items)
		{
			this.ReplaceAllWithNotify(
				items.Select(i => this.CreateDesigner(i)));
		}

		/// <summary>
		/// Without an ItemSite that has a property, the action is skipped entirely, so the
		/// collection stays unchanged.
		/// </summary>
		private void UpdateWithNotify(TDesigner designer, Action<TDesigner> action)
		{
			if (!(this.Site is ItemSite itemSite))
				return;

			PropertyDescriptor propertyDescriptor = itemSite.Property;
			if (propertyDescriptor == null)
				return;

			var oldValue = _collection.Cast<object>().ToArray();
			action(designer);
			var newValue = _collection.Cast<object>().ToArray();
			NotifyChanged(oldValue, newValue);
		}

		private void NotifyChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			if (!(this.Site is ItemSite itemSite))
				return;

			PropertyDescriptor propertyDescriptor = itemSite.Property;
			if (propertyDescriptor == null)
				return;

			// Reports this collection as the changed component, with item arrays as the old and
			// new values.
			var changeService = this.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			changeService?.OnComponentChanged(this, propertyDescriptor, oldValue, newValue);
		}

		void INotifyingCollection.AddWithNotify(object designer)
		{
			this.AddWithNotify((TDesigner)designer);
		}

		void INotifyingCollection.RemoveWithNotify(object designer)
		{
			this.RemoveWithNotify((TDesigner)designer);
		}

		/// <summary>
		/// Cast throws when an element is not a TItem.
		/// </summary>
		void INotifyingCollection.ReplaceAllWithNotify(System.Collections.IEnumerable items)
		{
			this.ReplaceAllWithNotify(items.Cast<TItem>());
		}

		/// <summary>
		/// Tries the item type name followed by 1, 2 and so on, ignoring case. For a type named
		/// Series with "series1" and "Series2" present, the result is "Series3".
		/// </summary>
		protected string GetNextName(Func<TDesigner, string> getName)
		{
			var name = typeof(TItem).Name + "1";
			for (var i = 2; this.Any(x => string.Equals(name, getName(x), StringComparison.InvariantCultureIgnoreCase)); i++)
				name = typeof(TItem).Name + i.ToString();

			return name;
		}
	}
}
