/*
 * Keeps a list of designers in step with an underlying list of model items: position i in
 * _designers wraps position i in _collection, and each structural change edits both lists
 * together. Each designer gets an ItemSite named after its index as an invariant-culture string,
 * and that site reads the container Site lazily. Names are therefore renumbered after inserts,
 * removals and moves. Changes raise ListChanged for data binding, and the WithNotify methods also
 * report the before and after item arrays to IComponentChangeService. Initialize must run before
 * other members, because both lists are null until then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class DesignCollection<TItem, TDesigner> : IList<TDesigner>, IDesignCollectionInternal, IBindingList, INotifyingCollection
		where TDesigner: class, IItemDesigner<TItem>
	{
		private IList<TItem> _collection;
		private IList<TDesigner> _designers;
		/// <summary>
		/// Read only through IDesignCollectionInternal.Prefix, and null when the parameterless
		/// constructor is used.
		/// </summary>
		private string _prefix;

		public DesignCollection()
		{
			SyncRoot = new object();
		}

		public DesignCollection(string prefix) : this()
		{
			_prefix = prefix;
		}

		public ISite Site { get; set; }

		public virtual bool SkipComponentChanged => false;

		public void Initialize(IList<TItem> collection)
		{
			Initialize(collection, false);
		}

		/// <summary>
		/// Discards any earlier designers and rebuilds them for the given list. The list is kept by
		/// reference, so later edits write into it.
		/// </summary>
		public void Initialize(IList<TItem> collection, bool notifyListChanged)
		{
			if(collection == null)
			{
				throw new ArgumentNullException(nameof(collection));
			}

			_collection = collection;
			_designers = new List<TDesigner>();

			foreach(var item in collection)
			{
				var designer = CreateDesigner(item);

				// The count before Add is this designer's index, so names run 0, 1, 2. The lambda
				// reads Site only when called, so a Site assigned after Initialize is still seen.
				designer.Site = new ItemSite(() => Site, designer, _designers.Count.ToString(CultureInfo.InvariantCulture));

				_designers.Add(designer);

				// IndexOf returns the first match, so a duplicated item reports its first
				// position. These args carry the model item, whereas Insert and RemoveAt carry the
				// designer.
				if (notifyListChanged && ListChanged != null)
					ListChanged(this, new ListChangedEventArgsWithItem<TItem>(ListChangedType.ItemAdded, collection.IndexOf(item), item));
			}
		}

		/// <summary>
		/// The default needs a parameterless constructor on type. Subclasses such as
		/// DatasetParameterCollection override it to give the item a name.
		/// </summary>
		protected virtual TItem CreateItem(System.Type type)
		{
			// ReSharper disable once RedundantCast
			return (TItem)System.Activator.CreateInstance(type);
		}

		public virtual TDesigner CreateDesigner(TItem item)
		{
			// Needs a public constructor taking exactly TItem. Without one,
			// InvalidOperationException is thrown.
			var ctor = typeof(TDesigner).GetConstructor(new[] { typeof(TItem) });

			if(ctor == null)
				throw new System.InvalidOperationException("Cannot create designer since no appropriate constructor.");

			return (TDesigner)ctor.Invoke(new object[] { item });
		}

		public IEnumerator<TDesigner> GetEnumerator()
		{
			// Indexes against the live Count with no version check, so changing the list during
			// enumeration does not throw as List<T> would.
			for(var i = 0; i < Count; i++)
			{
				yield return this[i];
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Insert(int index, TDesigner item)
		{
			// The site name is the target index. Every later designer then shifts by one and is
			// renamed; for example, inserting at 1 into three designers renames the old 1 and 2 to
			// 2 and 3.
			item.Site = new ItemSite(() => Site, item, index.ToString(CultureInfo.InvariantCulture));

			_collection.Insert(index, item.Component);
			_designers.Insert(index, item);

			for (var i = index + 1; i < _designers.Count; i++)
			{
				_designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
			}

			ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemAdded, index, item));
		}

		public void RemoveAt(int index)
		{
			var designer = _designers[index];
			// The removed designer loses its site but is not disposed here; DestroyInstance does
			// both.
			designer.Site = null;

			_designers.RemoveAt(index);
			_collection.RemoveAt(index);

			// Designers after the removed slot move down by one, so names are rewritten from index
			// onward. Removing the last item renames nothing.
			for(var i = index; i < _designers.Count; i++)
			{
				_designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
			}

			ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemDeleted, index, designer));
		}

		public void Add(TDesigner item)
		{
			Insert(_designers.Count, item);
		}
		public bool Remove(TDesigner item)
		{
			// Matches by designer reference, not by the model item it wraps.
			var index = IndexOf(item);
			if(index < 0)
			{
				return false;
			}

			RemoveAt(index);

			return true;
		}
		public void Clear()
		{
			// Removing from the end means no names need rewriting, and each RemoveAt still raises
			// its own ItemDeleted.
			for(var i = Count - 1; i >= 0; i--)
			{
				RemoveAt(i);
			}
		}

		public bool Contains(TDesigner item)
		{
			return IndexOf(item) >= 0;
		}

		public void CopyTo(TDesigner[] array, int arrayIndex)
		{
			// Copies only as many designers as fit after arrayIndex and stops at the array end
			// without throwing.
			for(int i = 0, j = arrayIndex; i < Count && j < array.Length; i++, j++)
			{
				array[j] = this[i];
			}
		}

		void ICollection.CopyTo(Array array, int index)
		{
			if (array.Length == 0)
				return;

			for (int i = 0, j = index; i < Count && j < array.Length; i++, j++)
			{
				array.SetValue(this[i], j);
			}
		}

		public int Count => _designers.Count;
		public object SyncRoot { get; private set; }
		public bool IsSynchronized => false;
		public int IndexOf(TDesigner item)
		{
			return _designers.IndexOf(item);
		}

		public TDesigner this[int index]
		{
			get
			{
				return _designers[index];
			}
			set
			{
				// Replacing a designer by index is not supported. Use RemoveAt followed by Insert.
				throw new NotSupportedException();
			}
		}

		public TDesigner AddNew()
		{
			var index = Count;
			// Always uses the first entry of ItemTypes, so a subclass that overrides ItemTypes
			// changes what AddNew creates.
			var item = CreateItem(ItemTypes[0]);
			var designer = CreateDesigner(item);

			Insert(index, designer);
			return designer;
		}

		public void AddRange(IEnumerable<TItem> items)
		{
			foreach(var item in items)
			{
				Add(CreateDesigner(item));
			}
		}
		public TDesigner CreateInstance(System.Type itemType)
		{
			return CreateDesigner(CreateItem(itemType));
		}

		public void MoveDown(int index)
		{
			// The last item cannot move down.
			if (index < 0 || index >= Count - 1)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}

			// Valid indexes run from 0 to Count - 2; with Count 3, MoveDown(2) throws.
			var designer = _designers[index];
			_designers.RemoveAt(index);
			_designers.Insert(index + 1, designer);

			var item = designer.Component;
			_collection.RemoveAt(index);
			_collection.Insert(index + 1, item);
			// Only the two swapped slots change, so only they are renamed. For example,
			// MoveDown(0) swaps the designers at 0 and 1.
			for (var i = index; i <= index + 1; i++)
			{
				_designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
			}

			// Arguments are newIndex and then oldIndex, matching the base
			// ListChangedEventArgs(type, newIndex, oldIndex) constructor.
			ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index + 1, index, designer));
		}

		public void MoveUp(int index)
		{
			// Valid indexes run from 1 to Count - 1, so MoveUp(0) throws because the first item
			// cannot move up.
			if (index <= 0 || index >= Count)
			{
				throw new ArgumentOutOfRangeException(nameof(index));
			}

			var designer = _designers[index];
			_designers.RemoveAt(index);
			_designers.Insert(index - 1, designer);

			var item = designer.Component;
			_collection.RemoveAt(index);
			_collection.Insert(index - 1, item);
			for (var i = index - 1; i <= index; i++)
			{
				_designers[i].Site.Name = i.ToString(CultureInfo.InvariantCulture);
			}



			ListChanged?.Invoke(this, new ListChangedEventArgsWithItem<TDesigner>(ListChangedType.ItemMoved, index - 1, index, designer));
		}

		/// <summary>
		/// StartEdit and EndEdit are hooks for subclasses; the base versions do nothing.
		/// </summary>
		public virtual void StartEdit()
		{
		}

		public virtual void EndEdit(bool changed)
		{
		}

		#region IDesignCollectionInternal implementation

		object IDesignCollectionInternal.CreateInstance(Type itemType)
		{
			return CreateDesigner(CreateItem(itemType));
		}

		public virtual void DestroyInstance(object instance)
		{
			// Removes and then disposes. A designer not in the list makes Remove return false, but
			// it is still disposed.
			var designer = (TDesigner)instance;
			Remove(designer);
			designer.Dispose();
		}

		public virtual Type[] ItemTypes
		{
			get
			{
				return new[] { typeof(TItem) };
			}
		}
		public virtual bool CanRemove(object value)
		{
			return true;
		}

		/// <summary>
		/// Returns a snapshot array of the model items, not of the designers.
		/// </summary>
		IEnumerable<object> IDesignCollectionInternal.Components => _collection.Cast<object>().ToArray();

		string IDesignCollectionInternal.Prefix => _prefix;
		#endregion

		#region IList implementation
		int IList.Add(object value)
		{
			Add((TDesigner)value);
			// Add always appends, so the new position is Count - 1.
			return Count - 1;
		}

		bool IList.Contains(object value)
		{
			return Contains((TDesigner)value);
		}

		int IList.IndexOf(object value)
		{
			return IndexOf((TDesigner)value);
		}

		void IList.Insert(int index, object value)
		{
			Insert(index, (TDesigner)value);
		}

		void IList.Remove(object value)
		{
			Remove((TDesigner)value);
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { this[index] = (TDesigner)value; }
		}

		public bool IsReadOnly => false;

		bool IList.IsFixedSize => false;
		#endregion

		#region IBindingList implementation
		object IBindingList.AddNew()
		{
			return AddNew();
		}
		/// <summary>
		/// Indexing, sorting and searching are not supported, as the Supports flags below state.
		/// These members do nothing.
		/// </summary>
		void IBindingList.AddIndex(PropertyDescriptor property)
		{
		}

		void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
		{
		}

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
		#endregion

		#region INotifyingCollection implementation

		/// <summary>
		/// These overloads pass a null designer because their actions ignore the argument.
		/// </summary>
		public void ClearWithNotify() => UpdateWithNotify(null, _ => Clear());
		public void AddRangeWithNotify(IEnumerable<TItem> items) => UpdateWithNotify(null, _ =>
	   {
		   foreach (var item in items)
			   Add(CreateDesigner(item));
	   });
		public void AddWithNotify() => UpdateWithNotify(null, _ => AddNew());
		public void AddWithNotify(TDesigner designer)
		{
			if(designer == null)
				throw new ArgumentNullException(nameof(designer));
			
			UpdateWithNotify(designer, x => Add(x));
		}
		public void InsertWithNotify(int index, TDesigner designer)
		{
			if(designer == null)
				throw new ArgumentNullException(nameof(designer));

			UpdateWithNotify(designer, x => Insert(index, x));
		}
		public void RemoveWithNotify(TDesigner designer) => UpdateWithNotify(designer, x => Remove(x));
		public void ReplaceAllWithNotify(IEnumerable<TDesigner> items)
		{
			// Unlike UpdateWithNotify, the replacement always runs; only the notification depends
			// on Site.
			var old = _collection.Cast<object>().ToArray();

			Clear();
			foreach (var item in items)
				Add(item);

			NotifyChanged(old, _collection.Cast<object>().ToArray());
		}

		public void ReplaceAllWithNotify(IEnumerable<TItem> items) => ReplaceAllWithNotify(items.Select(i => CreateDesigner(i)));

		private void UpdateWithNotify(TDesigner designer, Action<TDesigner> action)
		{
			// Without an ItemSite bound to a property, the action itself is skipped, not just the
			// notification.
			if ((Site as ItemSite)?.Property == null)
				return;

			var old = _collection.Cast<object>().ToArray();
			action(designer);

			var @new = _collection.Cast<object>().ToArray();
			NotifyChanged(old, @new);
		}

		private void NotifyChanged(IEnumerable oldValue, IEnumerable newValue)
		{
			// Old and new values are arrays of model items, so listeners see the item lists before
			// and after the change.
			var property = (Site as ItemSite)?.Property;
			if (property == null)
				return;

			var cs = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (cs is object)
				cs.OnComponentChanged(this, property, oldValue, newValue);
		}

		void INotifyingCollection.AddWithNotify(object designer) => AddWithNotify((TDesigner)designer);
		void INotifyingCollection.RemoveWithNotify(object designer) => RemoveWithNotify((TDesigner)designer);
		void INotifyingCollection.ReplaceAllWithNotify(IEnumerable items) => ReplaceAllWithNotify(items.Cast<TItem>());

		/// <summary>
		/// Tries the item type name followed by 1, 2 and so on, and returns the first name no
		/// designer uses, compared case-insensitively. For example, with Parameter1 and parameter2
		/// present it returns Parameter3.
		/// </summary>
		protected string GetNextName(Func<TDesigner, string> getName)
		{
			string name;
			var itemTypeName = typeof(TItem).Name;
			var idx = 1;

			do
			{
				name = itemTypeName + idx++;
			} while (this.Any(x => string.Equals(name, getName(x), System.StringComparison.InvariantCultureIgnoreCase)));

			return name;
		}
		#endregion

	}
}
