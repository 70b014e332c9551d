/*
 * Wraps ItemTemplateCollection as a non-generic IList for designers and data binding, and declares
 * its owner link and change events. Object-typed members mostly pass ItemTemplate values on to the
 * typed methods and quietly ignore other types; Insert instead throws for null or for a value of
 * the wrong type. CollectionChanging and CollectionChanged bracket every mutation made by the
 * typed methods, and Owner is where templates find their inherited font, fore color and image
 * list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.ComponentModel;
using GrapeCity.Win.Views;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [
    Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.ListItemTemplateCollectionEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(System.Drawing.Design.UITypeEditor)),
    ListBindable(false),
    MergableProperty(false)
    ]
    public partial class ItemTemplateCollection : INotifyObject, IList, ICollection, IEnumerable
    {
        #region Fields

        /// <summary>
        /// Source of the inherited Font, ForeColor and ImageList that each template reads through
        /// Parent.Owner.
        /// </summary>
        private Win.Views.ListData _owner;
        private ObjectChangedEventHandler _objectChanged;

        #endregion Fields

        #region Properties

        #region Public

        #endregion Public

        #region Internal

        internal GrapeCity.Win.Views.ListData Owner
        {
            get
            {
                return this._owner;
            }
            set
            {
                this._owner = value;
            }
        }


        #endregion Internal

        #endregion Properties

        #region Event

        /// <summary>
        /// Raised after the list has changed, with the same action and index that
        /// CollectionChanging reported just before.
        /// </summary>
        internal event ListCollectionChangeEventHandler CollectionChanged;

        internal event ListCollectionChangeEventHandler CollectionChanging;

        #endregion Event

        #region Methods

        #region Public

        #endregion Public

        #region Internal
        internal virtual void OnCollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(sender, e);
            }
        }

        internal virtual void OnCollectionChanging(object sender, ListCollectionChangeEventArgs e)
        {
            if (this.CollectionChanging != null)
            {
                this.CollectionChanging(sender, e);
            }
        }
        #endregion Internal

        #endregion Methods



        #region IList Members

        /// <summary>
        /// Values that are not ItemTemplate, null included, are not added, and -1 is returned
        /// instead of an index.
        /// </summary>
        int IList.Add(object value)
        {
            var flag = -1;
            if(value is ItemTemplate)
            {
                flag = Add((ItemTemplate)value);
            }

            return flag;
        }
        bool IList.IsFixedSize
        {
            get
            {
                return false;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                // Passes on the underlying List's answer, which is false, so the collection is
                // always writable.
                return ((IList)_itemTemplates).IsReadOnly;
            }
        }

        void IList.Remove(object value)
        {
            // Values of other types are ignored without an exception.
            if(value is ItemTemplate)
            {
                Remove((ItemTemplate)value);
            }

        }

        bool IList.Contains(object value)
        {
            // Goes through the typed Contains, so the result follows the Parent marker.
            return (value is ItemTemplate) && Contains((ItemTemplate)value);
        }

        int IList.IndexOf(object value)
        {
            int flag = -1;
            if(value is ItemTemplate)
            {
                flag = IndexOf( (ItemTemplate)value);
            }
            return flag;
        }

        void IList.Insert(int index, object value)
        {
            // Unlike Add and Remove, Insert rejects bad input: null throws ArgumentNullException
            // and any other type throws ArgumentException.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            var item = value as ItemTemplate;
            if(item != null)
            {
                Insert(index, item);
            }
            else
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ValueShouldBe", "ItemTemplate"));
            }
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // A value that is not an ItemTemplate, null included, is ignored and the slot
                // keeps its item.
                if (value is ItemTemplate)
                {
                    this[index] = (ItemTemplate)value;
                }
            }
        }



        void IList.Clear()
        {
            Clear();
        }

        void IList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies items from the start of the collection into the array, starting at position index,
        /// and stops when the array is full.
        /// </summary>
        void ICollection.CopyTo(Array array, int index)
        {
            // A null array copies nothing and does not throw.
            if(array != null)
            {
                // Copying stops at whichever runs out first, the array or the list. Example: with
                // 4 items, an array of length 5 and index 3, items 0 and 1 go to slots 3 and 4.
                for(int i = 0; index + i < array.Length && i < _itemTemplates.Count; i++)
                {
                    array.SetValue(this._itemTemplates[i], index + i);
                }
            }
        }

        public void CopyTo(ItemTemplate[] array, int index)
        {
            // The typed overload uses List.CopyTo, which throws when the array is null or too
            // short.
            this._itemTemplates.CopyTo(array, index);
        }

        public int Count
        {
            get
            {
                return _itemTemplates.Count;
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            // List's enumerator throws InvalidOperationException if the collection is changed
            // during enumeration.
            return this._itemTemplates.GetEnumerator();
        }

        int ICollection.Count
        {
            get
            {
                return Count;
            }
        }

        bool ICollection.IsSynchronized
        {
            get
            {
                return ((ICollection)this._itemTemplates).IsSynchronized;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return ((ICollection)this._itemTemplates).SyncRoot;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion

        #region Event Handler of INotifyObject

        event ObjectChangedEventHandler INotifyObject.ObjectChanged
        {
            add
            {
                // Null handlers are ignored instead of being combined into the delegate.
                if (value != null)
                {
                    _objectChanged += value;
                }
            }
            remove
            {
                if (value != null)
                {
                    _objectChanged -= value;
                }
            }
        }
        private void OnObjectChanged(ObjectChangedEventArgs e)
        {
            if(this._objectChanged != null)
            {
                this._objectChanged(this, e);
            }
        }
        #endregion
    }
}
