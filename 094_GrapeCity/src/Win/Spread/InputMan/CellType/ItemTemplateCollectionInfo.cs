using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Runtime.Serialization;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// The collection keeps its own version and item array. Each item handles its own properties
    /// through ItemTemplateInfo serialization.
    /// </summary>
    [Serializable]
    [ListBindable(false)]
    [MergableProperty(false)]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ItemTemplateInfoCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor))]
    public class ItemTemplateCollectionInfo : IList, ICollection, IEnumerable, ISerializable, IDeserializationCallback, ICloneable
    {

        /// <summary>
        /// This is written as "ItemTemplateCollectionInfo_saveVersion". The deserialization
        /// constructor reads it but does not branch on it.
        /// </summary>
        private const int _saveVersion = 1;

        /// <summary>
        /// Instance for serializing using deserialization constructor.
        /// </summary>
        private ItemTemplateInfo[] items;

        /// <summary>
        /// Internal collection listing 
        /// </summary>
        private List<ItemTemplateInfo> _itemTemplates = new List<ItemTemplateInfo>();

        /// <summary>
        /// Determines whether an element is in the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="item">The value to locate in the <see cref="ItemTemplateCollectionInfo"/></param>
        /// <returns> Returns <c>true</c> if the value is found in the <see cref="ItemTemplateCollectionInfo"/>; otherwise, <c>false</c>.</returns>
        public bool Contains(ItemTemplateInfo item)
        {
            // Membership is decided by the list, not by the item's Parent reference.
            if (item == null)
            {
                return false;
            }
            return _itemTemplates.Contains(item);
        }

        /// <summary>
        /// Returns the index into <see cref="ItemTemplateCollectionInfo"/> of the specified item.
        /// </summary>
        /// <param name="item">The <see cref="ItemTemplateInfo"/> being requested.</param>
        /// <returns>zero-based index of the <see cref="ItemTemplateInfo"/> value if found in the list; otherwise, –1.</returns>
        public int IndexOf(ItemTemplateInfo item)
        {
            if (item == null)
            {
                return -1;
            }

            // List.IndexOf uses Equals, which for this class means reference identity, so only the
            // same instance is found.
            return _itemTemplates.IndexOf(item);
        }

        /// <summary>
        /// Inserts an item with the specified value at the specified <paramref name="index"/> in the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="item">The <see cref="ItemTemplateInfo"/> to insert into the <see cref="ItemTemplateCollectionInfo"/>.</param>
        public void Insert(int index, ItemTemplateInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // List.Insert accepts index == Count, which appends. Other out-of-range values throw
            // ArgumentOutOfRangeException from the list.
            _itemTemplates.Insert(index, item);
        }

        /// <summary>
        /// Removes the specified <see cref="ItemTemplateInfo"/> from <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="item">The <see cref="ItemTemplateInfo"/> to remove from <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <exception cref="ArgumentNullException">Throw when <paramref name="item"/> is <c>null</c>.</exception>
        /// <remarks>You can use the <see cref="Clear"/> method to remove all items in the <see cref="ItemTemplateCollectionInfo"/>.</remarks>
        public void Remove(ItemTemplateInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            // An item that is not in the list is ignored without error.
            _itemTemplates.Remove(item);
        }

        /// <summary>
        /// Removes the <see cref="ItemTemplateInfo"/> item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        /// <exception cref="ArgumentOutOfRangeException">Throw when <paramref name="index"/> smaller than 0 or 
        /// larger than <see cref="ItemTemplateCollectionInfo"/> size</exception>
        public void RemoveAt(int index)
        {
            // The range is checked here, so the exception carries this class's message instead of
            // the list's.
            if (index < 0 || index >= _itemTemplates.Count)
            {
                throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "index", index.ToString()));
            }

            _itemTemplates.RemoveAt(index);
        }

        /// <summary>
        /// Removes all elements in <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        public void Clear()
        {
            // An empty collection returns early and leaves the list untouched.
            if (Count == 0)
            {
                return;
            }


            // Parent links are cleared before the list is emptied.
            for (int i = 0; i < Count; i++)
            {
                if (this[i] != null)
                {
                    this[i].Parent = null;
                }
            }

            _itemTemplates.Clear();
        }

        /// <summary>
        /// Adds an instance of the <see cref="ItemTemplateInfo"/> type to the end of this <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="item">The <see cref="ItemTemplateInfo"/> to be added to the end of the <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <returns>The <see cref="ItemTemplateCollectionInfo"/> index at which the <paramref name="item"/> has been added.</returns>
        /// <exception cref="ArgumentNullException">Throw when <paramref name="item"/> is <c>null</c>.</exception>
        /// <remarks>You can also use the <see cref="AddRange"/> method to add a range of 
        /// elements to the end of an <see cref="ItemTemplateCollectionInfo"/>.</remarks>
        public int Add(ItemTemplateInfo item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The index is taken before adding. For example, with 3 items, the new item lands at
            // index 3.
            int index = Count;
            _itemTemplates.Add(item);

            return index;
        }

        /// <summary>
        /// Gets or sets the <see cref="ItemTemplateInfo"/> element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        public ItemTemplateInfo this[int index]
        {
            get
            {
                // The getter has no check of its own. A bad index throws from List with its own
                // message.
                return _itemTemplates[index];
            }
            set
            {
                // The setter accepts only 0..Count-1. It cannot append, and null is allowed.
                if (index < 0 || index > _itemTemplates.Count - 1)
                {
                    throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", "index", index.ToString()));
                }

                if (_itemTemplates[index] != value)
                {
                    _itemTemplates[index] = value;
                }
            }
        }

        /// <summary>
        /// Adds an object to the end of the <see cref="ItemTemplateCollectionInfo"/>
        /// </summary>
        /// <param name="value">The <see cref="object"/> to be added to the end of the <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <returns>The <see cref="ItemTemplateCollectionInfo"/> index at which the <paramref name="value"/> has been added, or -1 when <paramref name="value"/> is not an <see cref="ItemTemplateInfo"/>.</returns>
        int IList.Add(object value)
        {
            int index = -1;
            // Values that are not templates, including null, are ignored and return -1 instead of
            // throwing.
            if (value is ItemTemplateInfo)
            {
                index = Add((ItemTemplateInfo)value);
            }

            return index;
        }

        /// <summary>
        /// Adds the <see cref="ItemTemplateInfo"/> elements of the specified array to the end of the collection.
        /// </summary>
        /// <param name="items">An array of <see cref="ItemTemplateInfo"/> instances to be added to the end of the collection.</param>
        /// <exception cref="ArgumentNullException">Throw when <paramref name="items"/> or any item in <paramref name="items"/> is <c>null</c>.</exception>
        public void AddRange(ItemTemplateInfo[] items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // A null element throws partway through, leaving the items before it already added.
            foreach (ItemTemplateInfo item in items)
            {
                if (item == null)
                {
                    throw new ArgumentNullException("item");
                }
                _itemTemplates.Add(item);
            }
        }

        /// <summary>
        /// Converts the values of the <see cref="ItemTemplateCollectionInfo"/> to a new array of <see cref="ItemTemplateInfo"/> instances.
        /// </summary>
        /// <returns>A <see cref="ItemTemplateInfo"/> array containing the elements of the <see cref="ItemTemplateCollectionInfo"/>.</returns>
        public ItemTemplateInfo[] ToArray()
        {
            return _itemTemplates.ToArray();
        }

        #region IList implementation
        /// <summary>
        /// Gets a value indicating whether the <see cref="ItemTemplateCollectionInfo"/> has a fixed size. This property is always <c>false</c>.
        /// </summary>
        bool IList.IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ItemTemplateCollectionInfo"/> is read-only.
        /// </summary>
        bool IList.IsReadOnly
        {
            // This forwards to the underlying List, which is never read-only.
            get { return ((IList)_itemTemplates).IsReadOnly; }
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="value">The <see cref="object"/> to remove from the <see cref="ItemTemplateCollectionInfo"/>.</param>
        void IList.Remove(object value)
        {
            // Unlike Remove, a null or non-template value is ignored without error.
            if (value is ItemTemplateInfo)
            {
                Remove((ItemTemplateInfo)value);
            }
        }

        /// <summary>
        /// Determines whether the <see cref="ItemTemplateCollectionInfo"/> contains a specific value.
        /// </summary>
        /// <param name="value">The <see cref="object"/> to locate in the <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <returns> Returns <c>true</c> if the <see cref="object"/> is found in the <see cref="ItemTemplateCollectionInfo"/>; otherwise, <c>false</c>.</returns>
        bool IList.Contains(object value)
        {
            return (value is ItemTemplateInfo) && Contains((ItemTemplateInfo)value);
        }

        /// <summary>
        /// Determines the index of a specific item in the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="value">The <see cref="object"/> to locate in the <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <returns>The index of value if found in the list; otherwise, -1.</returns>
        int IList.IndexOf(object value)
        {
            if (value is ItemTemplateInfo)
            {
                return IndexOf((ItemTemplateInfo)value);
            }

            return -1;
        }

        /// <summary>
        /// Inserts an item into the <see cref="ItemTemplateCollectionInfo"/> at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which value should be inserted.</param>
        /// <param name="value">The <see cref="object"/> to insert into the <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <exception cref="ArgumentNullException">Throw when <paramref name="value"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException">Throw when <paramref name="value"/> is not <see cref="ItemTemplateInfo"/>.</exception>
        void IList.Insert(int index, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemTemplateInfo item = value as ItemTemplateInfo;
            if (item != null)
            {
                Insert(index, item);
            }
            else
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "ItemTemplateInfo"));
            }
        }

        /// <summary>
        /// Gets or sets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get or set.</param>
        /// <returns>The element at the specified index.</returns>
        object IList.this[int index]
        {
            get { return this[index]; }
            set
            {
                // Values that are not templates, including null, are ignored without error.
                if (value is ItemTemplateInfo)
                {
                    this[index] = (ItemTemplateInfo)value;
                }
            }
        }

        /// <summary>
        ///  Removes all items from the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        void IList.Clear()
        {
            Clear();
        }

        /// <summary>
        /// Removes the item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the item to remove.</param>
        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }
        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the <see cref="ItemTemplateCollectionInfo"/> elements to an existing <see cref="Array"/>, starting at the specified array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        void ICollection.CopyTo(Array array, int index)
        {
            if (array != null)
            {
                // Copying stops when either the destination or the collection runs out, so a short
                // array silently receives only part of the items. A null array does nothing.
                for (int i = 0; index + i < array.Length && i < _itemTemplates.Count; i++)
                {
                    array.SetValue(_itemTemplates[i], index + i);
                }
            }
        }

        /// <summary>
        /// Copies the <see cref="ItemTemplateCollectionInfo"/> elements to an existing <see cref="Array"/>, starting at the specified array index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from <see cref="ItemTemplateCollectionInfo"/>.</param>
        /// <param name="index">The zero-based index in array at which copying begins.</param>
        public void CopyTo(ItemTemplateInfo[] array, int index)
        {
            // The typed overload keeps List.CopyTo's behaviour and throws when the array is null
            // or too short.
            _itemTemplates.CopyTo(array, index);
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        public int Count
        {
            get
            {
                return _itemTemplates.Count;
            }
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> for the entire <see cref="ItemTemplateCollectionInfo"/>.</returns>
        public IEnumerator GetEnumerator()
        {
            // The enumerator is List's, so changing the collection during iteration throws.
            return _itemTemplates.GetEnumerator();
        }

        /// <summary>
        /// Gets the number of elements contained in the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        int ICollection.Count
        {
            get { return Count; }
        }

        /// <summary>
        /// Gets a value indicating whether access to the <see cref="ItemTemplateCollectionInfo"/> is synchronized (thread safe).
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return ((ICollection)_itemTemplates).IsSynchronized; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        object ICollection.SyncRoot
        {
            get { return ((ICollection)_itemTemplates).SyncRoot; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemTemplateCollectionInfo"/> class.
        /// </summary>
        public ItemTemplateCollectionInfo()
        {
        }
        /// <summary>
        /// The target collection is rebuilt from scratch, with one new ItemTemplate per template in
        /// order.
        /// </summary>
        internal void InitializeEditingControl(ItemTemplateCollection collection)
        {
            // Clear.
            collection.Clear();

            for (int i = 0; i < Count; i++)
            {
                ItemTemplateInfo item = this[i];
                ItemTemplate itemTemplate = new ItemTemplate();
                // Initialize.
                item.InitializeEditingControl(itemTemplate);
                collection.Add(itemTemplate);
            }
        }

        /// <summary>
        /// Each template is cloned. The clones keep their original Parent, because Add does not
        /// change it.
        /// </summary>
        internal object Clone()
        {
            ItemTemplateCollectionInfo cloneCollection = new ItemTemplateCollectionInfo();
            for (int i = 0; i < this.Count; i++)
            {
                // A null element would make Clone throw. Add and Insert reject nulls, but the
                // indexer setter does not.
                cloneCollection.Add((this[i].Clone()) as ItemTemplateInfo);
            }
            return cloneCollection;
        }

        #region ISerializable members

        /// <summary>
        /// Supports the infrastructure and is not intended to be used directly from your code.
        /// Initializes a new instance of the <see cref="ItemTemplateCollectionInfo"/> class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that holds the serialized object data.</param>
        /// <param name="context">The structure that contains the source and destination of the serialized stream
        ///		associated with the <see cref="ItemTemplateCollectionInfo"/>.</param>
        protected ItemTemplateCollectionInfo(SerializationInfo info, StreamingContext context)
        {
            int saveVersion = info.GetInt32("ItemTemplateCollectionInfo_saveVersion");
            // The item array is kept aside. The items may not be ready until the whole graph has
            // been deserialized, so the list is filled in OnDeserialization.
            this.items = (ItemTemplateInfo[])info.GetValue("items", typeof(ItemTemplateInfo[]));
            _itemTemplates = new List<ItemTemplateInfo>();
        }

        /// <summary>
        /// Supports the infrastructure and is not intended to be used directly from your code.
        /// Called when deserialization has been completed.
        /// </summary>
        /// <param name="sender">The object that initiated the callback.</param>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            if (this.items != null)
            {
                for (int i = 0; i < this.items.Length; i++)
                {
                    _itemTemplates.Add(this.items[i]);
                }
                // Clearing the array means a repeated callback does not add the items twice.
                this.items = null;
            }
        }

        /// <summary>
        /// Supports the infrastructure and is not intended to be used directly from your code.
        /// Implements <see cref="ISerializable"/> to populate a <see cref="SerializationInfo"/> 
        /// with the data needed to serialize the <see cref="ItemTemplateCollectionInfo"/>.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that is filled with the needed data.</param>
        /// <param name="context">The destination for this serialization.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ItemTemplateCollectionInfo_saveVersion", _saveVersion);

            // A plain array is written instead of the list, to match what the deserialization
            // constructor reads back.
            ItemTemplateInfo[] items = new ItemTemplateInfo[this._itemTemplates.Count];
            int index = 0;
            foreach (ItemTemplateInfo item in this._itemTemplates)
            {
                items[index] = item;
                index++;
            }
            info.AddValue("items", items);
        }
        #endregion

        #region ICloneable members

        /// <summary>
        /// Supports the infrastructure and is not intended to be used directly from your code.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
