/*
 * Exposes an Access control collection as a read-only ICollection of managed control wrappers,
 * built lazily. The constructor reads the COM Count once and sizes a cache array. After that,
 * Count returns the array length and is never re-read from COM. The indexer creates each wrapper
 * through AccessControlFactory on first access and returns the same cached instance afterwards.
 * Disposing the collection disposes every wrapper created so far, then releases the collection's
 * own COM object.
 */
using System;
using System.Collections;
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    using GrapeCity.QuaveRen.Imports.Access.AccessWrapper.Controls;

    internal class AccessControlCollection : AccessObjectBase, ICollection, IEnumerable
    {
        /// <summary>
        /// One slot per COM item as counted at construction; a slot stays null until its index is
        /// first requested.
        /// </summary>
        private AccessControlBase[] _controlCache;

        public AccessControlCollection(object unmanagedControlCollection)
            : base(unmanagedControlCollection)
        {
            _controlCache = new AccessControlBase[UnmanagedCount];
        }

        public AccessControlBase this[int index]
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);

                // Valid indexes run from 0 to Count - 1; with a Count of 3, index 3 or -1 throws
                // ArgumentOutOfRangeException.
                if (index < 0 || index > Count - 1)
                    throw new ArgumentOutOfRangeException("index");

                if (_controlCache[index] == null)
                {
                    var unmanagedControl = GetUnmanagedControl(index);

                    var newControl = AccessControlFactory.CreateControl(unmanagedControl);
                    _controlCache[index] = newControl;
                }

                return _controlCache[index];
            }
        }

        public void CopyTo(Array array, int index)
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
            throw new NotSupportedException();
        }

        public int Count
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);
                return _controlCache.Length;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);
                return this;
            }
        }

        public IEnumerator GetEnumerator()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);

            // Because this is an iterator method, the disposed check and the loop run only when
            // enumeration starts, not when GetEnumerator is called. Each item goes through the
            // indexer, so enumerating fills the cache.
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Cached wrappers are disposed only on the explicit Dispose path; from the finalizer,
            // only this object's own COM reference is released.
            if (disposing)
            {
                if (_controlCache != null)
                {
                    for (int i = 0; i < _controlCache.Length; i++)
                    {
                        if (_controlCache[i] != null)
                            _controlCache[i].Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        private int UnmanagedCount
        {
            get
            {
                if (IsDisposed)
                    throw new ObjectDisposedException(GetType().Name);
                // Convert.ToInt32 accepts whichever numeric type the COM Count property returns.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Count"), CultureInfo.InvariantCulture);
            }
        }

        private object GetUnmanagedControl(int itemIndex)
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().Name);
            return AccessHelper.GetProperty(UnmanagedObject, "Item", itemIndex);
        }
    }
}
