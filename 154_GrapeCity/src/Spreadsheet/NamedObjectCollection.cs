using GrapeCity.CalcEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Ordered collection of named items (worksheets of a workbook, workbooks of a set) owned by a
    /// container. Names are looked up ignoring case; an index or a name that is not held gives null.
    /// </summary>
    internal abstract class NamedObjectCollection<T, TContainer> : IEnumerable<T>
        where T : class, NamedObjectCollection<T, TContainer>.IItem
        where TContainer : class
    {
        internal interface IItem
        {
            string Name { get; set; }
            TContainer Container { get; set; }
        }

        internal interface IContainer
        {
            NamedObjectCollection<T, TContainer> Items { get; }
        }

        internal readonly TContainer _container;
        internal DynamicArray<T> _itemList;

        protected NamedObjectCollection(TContainer container, int capacity)
        {
            _container = container;
            _itemList = new DynamicArray<T>(capacity);
        }

        public int Count => _itemList._size;

        public T this[int index] => index < 0 || index >= _itemList._size ? null : _itemList._innerArray[index];

        public T this[string name]
        {
            get
            {
                var index = IndexOfName(name);
                return index < 0 ? null : _itemList._innerArray[index];
            }
        }

        public int IndexOf(T item) => _itemList.IndexOf(item);

        public bool ContainsKey(string name) => IndexOfName(name) >= 0;

        int IndexOfName(string name)
        {
            if (name == null)
                return -1;
            var items = _itemList._innerArray;
            for (int i = 0, count = _itemList._size; i < count; i++)
                if (string.Equals(items[i].Name, name, StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        /// <summary>
        /// Appends the item and makes the container its owner; false when the item is already held
        /// or another item holds its name.
        /// </summary>
        internal bool AddInternal(T item)
        {
            if (item == null || _itemList.IndexOf(item) >= 0 || ContainsKey(item.Name))
                return false;
            item.Container = _container;
            _itemList.Add(item);
            return true;
        }

        /// <summary>
        /// Inserts the item at index. An item already held is moved: index is its position counted
        /// before the move, so index Count puts it last.
        /// </summary>
        internal void Insert(int index, T item)
        {
            var oldIndex = _itemList.IndexOf(item);
            if (oldIndex >= 0)
            {
                _itemList.RemoveAt(oldIndex);
                if (oldIndex < index)
                    index--;
            }
            else
            {
                item.Container = _container;
            }
            if (index > _itemList._size)
                index = _itemList._size;
            _itemList.Insert(index, item);
        }

        /// <summary>
        /// Takes the item out of the list; the item keeps its container (callers detach it).
        /// </summary>
        internal bool Remove(T item)
        {
            var index = _itemList.IndexOf(item);
            if (index < 0)
                return false;
            _itemList.RemoveAt(index);
            return true;
        }

        internal void UpdateName(string name, T item)
        {
            item.Name = name;
        }

        internal void Clear()
        {
            _itemList.Clear();
        }

        public IEnumerator<T> GetEnumerator()
        {
            for (int count = _itemList._size, i = 0; i != count; i++)
                yield return _itemList._innerArray[i];
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
