/*
 * Keeps a list of designer objects in step with an underlying list of model items, so that
 * position i in one list always matches position i in the other. Initialize builds one designer
 * per existing item. After that, Insert, RemoveAt, MoveUp and MoveDown edit both lists together,
 * renumber the site names of designers whose position changed, and raise ListChanged for binding
 * consumers. The WithNotify methods wrap those edits with before and after snapshots of the item
 * list, and report them through IComponentChangeService when the collection's own Site is an
 * ItemSite that carries a property. Initialize must run before any other member, because both
 * lists stay null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    /// <summary>
    /// TDesigner wraps one TItem and exposes it as Component, which is the object placed into the
    /// model list.
    /// </summary>
    internal class DesignCollection<TItem, TDesigner> : IList<TDesigner>, IDesignCollectionInternal, IBindingList, IComponentInternal, INotifyingCollection
        where TDesigner : class, IItemDesigner<TItem> 
    {
        /// <summary>
        /// The model list, used in place and edited directly; entry i is the Component of
        /// _designers[i].
        /// </summary>
        private IList<TItem> _collection;
        /// <summary>
        /// Built fresh by each Initialize call, which discards any earlier designers without
        /// clearing their sites.
        /// </summary>
        private IList<TDesigner> _designers;
        /// <summary>
        /// Only read through IDesignCollectionInternal.Prefix; it is null when the parameterless
        /// constructor is used.
        /// </summary>
        private string _prefix;

        public DesignCollection() { SyncRoot = new object(); }
        public DesignCollection(string prefix) : this() {_prefix = prefix;}

        public ISite Site { get; set; }
        public virtual bool SkipComponentChanged => false;

        public void Initialize(IList<TItem> collection) => Initialize(collection, false);
        public void Initialize(IList<TItem> collection, bool notifyListChanged)
        {
            if (collection == null) throw new ArgumentNullException(nameof(collection));
            _collection = collection;
            _designers = new List<TDesigner>();
            foreach (var item in collection)
            {
                var designer = CreateDesigner(item);
                // The site name is the designer's position, taken before the Add: the first item
                // gets "0" and the second "1". The lambda reads Site at call time, so a Site
                // assigned to the collection later is still seen.
                designer.Site = new ItemSite(() => Site, designer, _designers.Count.ToString(CultureInfo.InvariantCulture));
                _designers.Add(designer);
                // Designers created here are not subscribed to PropertyChanged, unlike those added
                // through Insert. The event carries the TItem rather than the designer, and
                // IndexOf reports the first match if the same item appears twice.
                if(notifyListChanged)
                    ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TItem>(ListChangedType.ItemAdded, collection.IndexOf(item), item));
            }
        }

        /// <summary>
        /// The type must have a parameterless constructor, and the cast fails unless it produces a
        /// TItem.
        /// </summary>
        protected virtual TItem CreateItem(Type type) => (TItem)Activator.CreateInstance(type);
        public virtual TDesigner CreateDesigner(TItem item)
        {
            // Reflection looks for a public constructor taking exactly one TItem; designers built
            // differently need this method overridden.
            var constructorInfo = typeof(TDesigner).GetConstructor(new Type[] { typeof(TItem) });
            if (constructorInfo == null)
            {
                throw new InvalidOperationException("Cannot create designer since no appropriate constructor.");
            }

            return (TDesigner)constructorInfo.Invoke(new object[] { item });
        }

        /// <summary>
        /// Walks by index and rereads Count on every step, so there is no protection against edits
        /// made during enumeration.
        /// </summary>
        public IEnumerator<TDesigner> GetEnumerator() { for (var i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Insert(int index, TDesigner item)
        {
            // The new designer is named after its target index before the lists change.
            item.Site = new ItemSite(() => Site, item, index.ToString(CultureInfo.InvariantCulture));
            _collection.Insert(index, item.Component);
            _designers.Insert(index, item);
            // Designers pushed down by the insert are renamed. Inserting at 1 into three entries
            // moves the old entries 1 and 2 to 2 and 3, and their names become "2" and "3".
            for (var i = index + 1; i < _designers.Count; i++) _designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
            // Besides raising ListChanged, this subscribes the designer to item property changes.
            OnListChanged(ListChangedType.ItemAdded, index, item);
        }

        protected void OnListChanged(ListChangedType type, int index, TDesigner item)
        {
            // Subscription follows ItemAdded and removal follows ItemDeleted, so a designer added
            // twice is subscribed twice.
            if (item is INotifyPropertyChanged itemChanged)
            {
                if (type == ListChangedType.ItemAdded) itemChanged.PropertyChanged += OnItemPropertyChanged;
                else if (type == ListChangedType.ItemDeleted) itemChanged.PropertyChanged -= OnItemPropertyChanged;
            }
            ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(type, index, item));
        }

        /// <summary>
        /// Forwards a designer's property change as ItemChanged at its current index.
        /// </summary>
        private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs) => OnListChanged(ListChangedType.ItemChanged, IndexOf((TDesigner)sender), (TDesigner)sender);

        public void RemoveAt(int index)
        {
            // The site is cleared before removal, and both lists drop the same index, which keeps
            // them aligned.
            var removedItem = _designers[index];
            ((IItemDesigner<TItem>)removedItem).Site = null;
            _designers.RemoveAt(index);
            _collection.RemoveAt(index);
            // With four entries, removing index 1 shifts the old entries 2 and 3 to 1 and 2, so
            // they are renamed "1" and "2".
            for (var i = index; i < _designers.Count; i++) _designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
            OnListChanged(ListChangedType.ItemDeleted, index, removedItem);
        }

        public void Add(TDesigner item) => Insert(_designers.Count, item);
        public bool Remove(TDesigner item) { var index = IndexOf(item); if (index < 0) return false; RemoveAt(index); return true; }
        /// <summary>
        /// Removing from the end means no later entries exist, so no renaming happens, but each
        /// removal still raises its own ItemDeleted.
        /// </summary>
        public void Clear() { for (var i = Count - 1; i >= 0; i--) RemoveAt(i); }

        public bool Contains(TDesigner item) => IndexOf(item) >= 0;
        /// <summary>
        /// Copying stops silently at the end of the array instead of throwing.
        /// </summary>
        public void CopyTo(TDesigner[] array, int arrayIndex) { for (int i = 0, j = arrayIndex; i < Count && j < array.Length; i++, j++) array[j] = this[i]; }
        void ICollection.CopyTo(Array array, int index) { if (array.Length == 0) return; for (int i = 0, j = index; i < Count && j < array.Length; i++, j++) array.SetValue(this[i], j); }

        public int Count => _designers.Count;
        public object SyncRoot { get; private set; }
        public bool IsSynchronized => false;
        public int IndexOf(TDesigner item) => _designers.IndexOf(item);
        /// <summary>
        /// The setter always throws, and the IList indexer setter routes here, so replacement by
        /// index is unsupported.
        /// </summary>
        public TDesigner this[int index] { get => _designers[index]; set => throw new NotSupportedException(); }

        public TDesigner AddNew()
        {
            var index = Count;
            // The new item's type is the first entry of ItemTypes, so overriding ItemTypes changes
            // what AddNew creates.
            var item = CreateItem(ItemTypes[0]);
            var designer = CreateDesigner(item);
            Insert(index, designer);
            return designer;
        }

        public void AddRange(IEnumerable<TItem> items)
        {
            foreach (var item in items) Add(CreateDesigner(item));
        }

        public TDesigner CreateInstance(Type itemType) => CreateDesigner(CreateItem(itemType));

        public void MoveDown(int index)
        {
            // Valid indexes run from 0 to Count - 2; with three entries only 0 and 1 can move
            // down.
            if (index < 0 || index >= Count - 1) throw new ArgumentOutOfRangeException(nameof(index));
            var designer = _designers[index]; _designers.RemoveAt(index); _designers.Insert(index + 1, designer);
            var item = designer.Component; _collection.RemoveAt(index); _collection.Insert(index + 1, item);
            // Only the two swapped positions need new names.
            for (var i = index; i <= index + 1; i++) _designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
            // The event reports the new index, index + 1, first and the old index second.
            ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index + 1, index, designer));
        }

        public void MoveDownWithNotify(TDesigner designer, int index) => UpdateWithNotify(designer, _ => MoveDown(index));
        public void MoveUpWithNotify(TDesigner designer, int index) => UpdateWithNotify(designer, _ => MoveUp(index));

        public void MoveUp(int index)
        {
            // Valid indexes run from 1 to Count - 1, because the first entry cannot move up.
            if (index <= 0 || index >= Count) throw new ArgumentOutOfRangeException(nameof(index));
            var designer = _designers[index]; _designers.RemoveAt(index); _designers.Insert(index - 1, designer);
            var item = designer.Component; _collection.RemoveAt(index); _collection.Insert(index - 1, item);
            for (var i = index - 1; i <= index; i++) _designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
            ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index - 1, index, designer));
        }

        object IDesignCollectionInternal.CreateInstance(Type itemType) => CreateDesigner(CreateItem(itemType));
        /// <summary>
        /// The designer is removed from the list first and disposed afterwards.
        /// </summary>
        public virtual void DestroyInstance(object instance) { var designer = (TDesigner)instance; Remove(designer); designer.Dispose(); }
        public virtual Type[] ItemTypes => new[] { typeof(TItem) };
        public virtual bool CanRemove(object value) => true;

        /// <summary>
        /// Returns a copied array of the model items, not a live view.
        /// </summary>
        IEnumerable<object> IDesignCollectionInternal.Components => ((IEnumerable)_collection).Cast<object>().ToArray();

        string IDesignCollectionInternal.Prefix => _prefix;

        /// <summary>
        /// Add appends at the end, so Count - 1 is the position of the added value.
        /// </summary>
        int IList.Add(object value) { Add((TDesigner)value); return Count - 1; }
        bool IList.Contains(object value) => Contains((TDesigner)value);
        int IList.IndexOf(object value) => IndexOf((TDesigner)value);
        void IList.Insert(int index, object value) => Insert(index, (TDesigner)value);
        void IList.Remove(object value) => Remove((TDesigner)value);
        object IList.this[int index] { get => this[index]; set => this[index] = (TDesigner)value; }

        public virtual bool IsReadOnly => false;
        bool IList.IsFixedSize => false;

        object IBindingList.AddNew() => AddNew();
        /// <summary>
        /// Indexing and sorting are unsupported, so these calls do nothing and Find always returns
        /// 0.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { }
        int IBindingList.Find(PropertyDescriptor property, object key) => 0;
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { }

        bool IBindingList.AllowNew => true;
        bool IBindingList.AllowEdit => true;
        bool IBindingList.AllowRemove => true;
        bool IBindingList.SupportsChangeNotification => true;
        bool IBindingList.SupportsSearching => false;
        bool IBindingList.SupportsSorting => false;
        bool IBindingList.IsSorted => false;
        PropertyDescriptor IBindingList.SortProperty => null;
        ListSortDirection IBindingList.SortDirection => ListSortDirection.Ascending;

        public event ListChangedEventHandler ListChanged;

        #region INotifyingCollection implementation
        /// <summary>
        /// The designer argument is unused here, so default is passed.
        /// </summary>
        public void ClearWithNotify() =>UpdateWithNotify(default, _ => Clear());
        public void AddRangeWithNotify(IEnumerable<TItem> items) => UpdateWithNotify(default, a => { foreach (var i in items) Add(CreateDesigner(i)); });
        public bool CanAdd => !IsReadOnly;
        /// <summary>
        /// Returns default, which is null for this class constraint, when the collection is
        /// read-only.
        /// </summary>
        public TDesigner AddWithNotify() => CanAdd ? UpdateWithNotify(AddNew) : default;

        public void AddWithNotify(TDesigner designer)
        {
            if (designer == null) throw new ArgumentNullException(nameof(designer));
            // The null check runs first; a read-only collection then ignores the add without an
            // error.
            if (!CanAdd) return;
            UpdateWithNotify(designer, d => Add(d));
        }

        public void InsertWithNotify(int index, TDesigner designer)
        {
            if (designer != null) UpdateWithNotify(designer, d => Insert(index, d));
            else throw new ArgumentNullException(nameof(designer));
        }

        public void RemoveWithNotify(TDesigner designer) => UpdateWithNotify(designer, d => Remove(d));

        /// <summary>
        /// The clear and the refill are reported as one component change, but Clear and Add still
        /// raise ListChanged for each item. CanAdd is not consulted here.
        /// </summary>
        public void ReplaceAllWithNotify(IEnumerable<TDesigner> items)
        {
            var oldValue = ((IEnumerable)_collection).Cast<object>().ToArray();
            Clear();

            foreach (var item in items) Add(item);
            NotifyChanged(oldValue, ((IEnumerable)_collection).Cast<object>().ToArray());
        }

        /// <summary>
        /// Designers are created lazily while the list is refilled, which is after Clear has run.
        /// </summary>
        public void ReplaceAllWithNotify(IEnumerable<TItem> items) => ReplaceAllWithNotify(items.Select(i => CreateDesigner(i)));

        private void UpdateWithNotify(TDesigner designer, Action<TDesigner> action)
        {
            // Arrays are snapshots, so the old value keeps the contents from before the action
            // changed _collection.
            var oldValue = ((IEnumerable)_collection).Cast<object>().ToArray();
            action(designer);
            var newValue = ((IEnumerable)_collection).Cast<object>().ToArray();
            NotifyChanged(oldValue, newValue);
        }

        private TDesigner UpdateWithNotify(Func<TDesigner> action)
        {
            var oldValue = ((IEnumerable)_collection).Cast<object>().ToArray();
            var result = action();
            var newValue = ((IEnumerable)_collection).Cast<object>().ToArray();
            NotifyChanged(oldValue, newValue);
            return result;
        }

        private void NotifyChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            // Nothing is reported unless the collection's Site is an ItemSite whose Property is
            // set.
            var itemSite = Site as ItemSite;
            var propertyDescriptor = itemSite?.Property;

            if (propertyDescriptor == null) return;

            if (Site.GetService(typeof(IComponentChangeService)) is IComponentChangeService componentChangeService)
            {
                componentChangeService.OnComponentChanged(this, propertyDescriptor, oldValue, newValue);
            }
        }

        void INotifyingCollection.AddWithNotify(object designer) => AddWithNotify((TDesigner)designer);
        void INotifyingCollection.RemoveWithNotify(object designer) => RemoveWithNotify((TDesigner)designer);
        /// <summary>
        /// Every element must be a TItem; passing designers makes the cast throw.
        /// </summary>
        void INotifyingCollection.ReplaceAllWithNotify(IEnumerable items) => ReplaceAllWithNotify(items.Cast<TItem>());
        #endregion

        protected string GetNextName(Func<TDesigner, string> getName)
        {
            // For a TItem named Field this tries Field1, Field2 and so on, until no designer's
            // name matches case-insensitively.
            var baseName = typeof(TItem).Name;
            var i = 1;
            string name;
            do
            {
                name = baseName + i++;
            }
            while (this.Any(x => string.Equals(name, getName(x), StringComparison.InvariantCultureIgnoreCase)));
            return name;
        }
    }

    /// <summary>
    /// Specialization of ListChangedEventArgs to handle event args when listchangedtype is ItemMoved, itemadded, itemdeleted &amp; itemchange. This included item instance too.
    /// </summary>
    /// <typeparam name="T">Type of the item.</typeparam>
    internal class ListChangedEventArgsWithItem<T> : ListChangedEventArgs
    {
        /// <summary>
        /// The overloads mirror the base ListChangedEventArgs constructors and add the affected
        /// item.
        /// </summary>
        public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex,
            T item)
            : base(listChangedType, newIndex)
        {
            Item = item;
        }

        public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex,
            PropertyDescriptor propDesc, T item) : base(listChangedType, newIndex, propDesc)
        {
            Item = item;
        }

        public ListChangedEventArgsWithItem(ListChangedType listChangedType,
            PropertyDescriptor propDesc, T item) : base(listChangedType, propDesc)
        {
            Item = item;
        }

        /// <summary>
        /// Used for ItemMoved, where both the new index and the old index are needed.
        /// </summary>
        public ListChangedEventArgsWithItem(ListChangedType listChangedType, int newIndex, int oldIndex,
            T item) : base(listChangedType, newIndex, oldIndex)
        {
            Item = item;
        }

        /// <summary>
        /// The TItem or designer instance that the change concerns.
        /// </summary>
        public T Item { get; private set; }
    }

}
