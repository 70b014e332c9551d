/*
 * Keeps an owner element's ordered child list in step with each child's Parent property, and
 * announces each add and remove through the owner's dispatcher. Membership is decided by a child's
 * Parent, not by the list. Add, Remove and the index setter therefore pair each list change with a
 * Parent assignment under a shared re-entry flag. A child's Parent setter may call back into Add
 * or Remove, and the flag turns that nested call into a no-op.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>
    /// Carries the element that was added to or removed from a collection, as the argument of the
    /// ElementAdded and ElementRemoved messages.
    /// </summary>
    internal class ElementEventArgs : System.EventArgs
    {
        private IElement _element; 

        public ElementEventArgs(IElement element)
        {
            _element = element; 
        }

        public IElement Element
        {
            get
            {
                return _element; 
            }
        }
    }

    internal class ElementCollection : IElementCollection
    {
        IElement _owner; 
        List<IElement> _innerList;
        /// <summary>
        /// Set while a list change and its Parent assignment are in progress. Add, Remove and the
        /// index setter do nothing while it is set, so a child's Parent setter calling back into
        /// this collection cannot insert or remove the element a second time.
        /// </summary>
        bool _collectionLock;
        
        /// <summary>
        /// Sent synchronously through the owner's dispatcher after an element has joined or left
        /// the list and its Parent has been updated. ElementContainer's dispatcher turns these into
        /// OnElementAdded and OnElementRemoved calls instead of pumping them.
        /// </summary>
        public static ElementMessage ElementAddedMessage = ViewSystem.ElementMessageManager.Register("ElementAdded", typeof(ElementEventArgs), null);
        public static ElementMessage ElementRemovedMessage = ViewSystem.ElementMessageManager.Register("ElementRemoved", typeof(ElementEventArgs), null);

        public virtual bool IsReadOnly
        {
            get
            {
                return false; 
            }
        }

        public void Clear()
        {
            if (IsReadOnly)
                throw new Exception("The collection is readonly.");

            // Removes from the front until the list is empty, so every child is detached and a
            // removal message is sent for each one.
            while (Count > 0)
            {
                Remove(this[0]);
            }
        }

        public ElementCollection(IElement owner)
        {
            _owner = owner;
            _innerList = new List<IElement>();
        }

        public void Add(IElement element)
        {
            if (element == null)
                throw new ArgumentNullException("The element parameter can not be null.");

            if (IsReadOnly)
                throw new Exception("The collection is readonly.");

            // An element whose Parent is already the owner counts as a member and is ignored, so
            // adding it twice does not duplicate it.
            if (element.Parent != _owner)
            {
                if (_collectionLock)
                    return;

                _collectionLock = true;
                try
                {
                    // The list is updated before Parent is set. When the element's Parent setter
                    // calls back into Add, its Parent is not yet the owner, so the set flag is
                    // what stops a second insert.
                    _innerList.Add(element);
                    element.Parent = _owner;
                }
                finally
                {
                    _collectionLock = false;
                }

                // Dispatched after the flag is cleared, so message handlers may change the
                // collection again.
                _owner.Dispatcher.SynchronouslyDispatch(ElementAddedMessage, new ElementEventArgs(element));
            }
        }

        public void Remove(IElement element)
        {
            if (IsReadOnly)
                throw new Exception("The collection is readonly.");

            // Elements whose Parent is not the owner are ignored.
            if (Contains(element))
            {
                if (_collectionLock)
                    return;

                _collectionLock = true;
                try
                {
                    _innerList.Remove(element);
                    // Clearing Parent after the list removal makes Contains false for this element
                    // from here on.
                    element.Parent = null;
                }
                finally
                {
                    _collectionLock = false;
                }

                _owner.Dispatcher.SynchronouslyDispatch(ElementRemovedMessage, new ElementEventArgs(element));
            }
        }

        public int Count
        {
            get
            {
                return _innerList.Count;
            }
        }

        /// <summary>
        /// Membership is read from the element's Parent alone; the list is not searched.
        /// </summary>
        public bool Contains(IElement element)
        {
            return this._owner == element.Parent;
        }

        public IElement this[int index]
        {
            get
            {
                return _innerList[index];
            }
        }
        
        /// <summary>
        /// Reads or moves an element's position. Setting removes the element and reinserts it, with
        /// out-of-range targets clamped against the shortened list. For [A,B,C], this[A]=5 removes
        /// A to give [B,C]; 5 is at least 2, so A is appended, giving [B,C,A]. For [A,B,C],
        /// this[C]=-1 gives [C,A,B].
        /// </summary>
        public int this[IElement element]
        {
            get
            {
                if (!Contains(element))
                    throw new ArgumentException("The current collection does not contains the element.");

                return _innerList.IndexOf(element);
            }
            set
            {
                if (!Contains(element))
                    throw new ArgumentException("The current collection does not contains the element.");

                if (_collectionLock)
                    return;

                _collectionLock = true;
                try
                {
                    _innerList.Remove(element);
                    if (value < 0)
                    {
                        _innerList.Insert(0, element);
                    }
                    else if (value >= _innerList.Count)
                    {
                        _innerList.Add(element);
                    }
                    else
                        _innerList.Insert(value, element);
                }
                finally
                {
                    _collectionLock = false;
                }
            }
        }
        
        #region IElementCollection 成员


        /// <summary>
        /// Children are held in a real list, so VirtuallyBrowse has nothing to walk and does
        /// nothing.
        /// </summary>
        public bool IsVirtual
        {
            get { return false; }
        }

        public void VirtuallyBrowse(Action<IElement> action)
        {
        }

        #endregion
    }
}
