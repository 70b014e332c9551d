/*
 * Presents a COM control collection as a read-only ICollection of ControlBase wrappers. The size
 * is read once from the COM Count at construction and fixes the cache length, so Count never calls
 * into COM again. Each wrapper is made by ControlFactory on first access and then kept. Disposing
 * the collection disposes the wrappers that were made. Every public member checks for disposal
 * first.
 */
using System;
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal class AccessControlCollection
        : UnmanagedWrapper, ICollection
    {
        /// <summary>
        /// One slot per COM item, null until that index is first read.
        /// </summary>
        private ControlBase[] _controlCache;

        public AccessControlCollection(object unmanagedControlCollection)
            : base(unmanagedControlCollection)
        {
            this._controlCache = new ControlBase[this.UnmanagedCount];
        }

        /// <inheritdoc/>
        public ControlBase this[int index]
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }

                // Bounds come from the cache length fixed at construction.
                if (index < 0 || index >= this.Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }
                if (this._controlCache[index] == null)
                {
                    // cache control when first access
                    ControlBase control = ControlFactory.CreateControl(this.GetUnmanagedControl(index));
                    this._controlCache[index] = control;
                }

                return this._controlCache[index];
            }
        }

        public void CopyTo(Array array, int index)
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            // Copying is not supported. The disposal check still runs first, so a disposed
            // collection reports ObjectDisposedException instead.
            throw new NotSupportedException();
        }

        public int Count
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }
                return this._controlCache.Length;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }
                return this;
            }
        }

        /// <inheritdoc/>
        public IEnumerator GetEnumerator()
        {
            // Because this is an iterator method, this check and the loop run only on the first
            // MoveNext, not when GetEnumerator is called. Every item visited is created and
            // cached.
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            for (int i = 0; i < this.Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Only wrappers that were actually created are disposed; indexes never read have nothing
        /// to release. The base class then releases the collection's own COM object.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ControlBase[] controlCache = this._controlCache;
                if (controlCache != null)
                {
                    for (int i = 0; i < this._controlCache.Length; i++)
                    {
                        ControlBase control = this._controlCache[i];
                        if (control != null)
                        {
                            this._controlCache[i].Dispose();
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }

        private int UnmanagedCount
        {
            get
            {
                if (this.IsDisposed)
                {
                    throw new ObjectDisposedException(this.GetType().Name);
                }

                // Convert.ToInt32 accepts whatever numeric type the late-bound Count returns.
                return Convert.ToInt32(AccessHelper.GetProperty(UnmanagedObject, "Count"), CultureInfo.InvariantCulture);
            }
        }

        private object GetUnmanagedControl(int itemIndex)
        {
            if (this.IsDisposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            // Returns the raw COM item. The indexer passes it to ControlFactory and calls this
            // only once per index, because the result is cached.
            return AccessHelper.GetProperty(UnmanagedObject, "Item", new object[] { itemIndex });
        }
    }
}
