using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    /// <summary>
    /// Base class for unmanaged objects wrappers.
    /// </summary>
    internal class UnmanagedWrapper : IDisposable
    {
        private object _unmanagedObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="UnmanagedWrapper" /> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// Unmanaged object is null.
        /// </exception>
        protected UnmanagedWrapper(object unmanagedObject)
        {
            // Fails fast so every derived wrapper can rely on UnmanagedObject being non-null until
            // it is disposed.
            if (unmanagedObject == null)
            {
                throw new ArgumentNullException("unmanagedObject");
            }
            _unmanagedObject = unmanagedObject;
        }

        /// <summary>
        /// Gets the unmanaged object.
        /// </summary>
        /// <value>The unmanaged object.</value>
        protected object UnmanagedObject
        {
            get
            {
                return _unmanagedObject;
            }
        }

        /// <summary>
        /// Returns the runtime type of the COM object; this throws once the wrapper has been
        /// disposed, because the object reference is then null.
        /// </summary>
        protected Type UnmanagedType
        {
            get
            {
                return UnmanagedObject.GetType();
            }
        }

        /// <summary>
        /// A disposed wrapper is recognised only by the cleared reference; no separate flag is
        /// kept.
        /// </summary>
        protected bool IsDisposed
        {
            get { return _unmanagedObject == null; }
        }

        #region IDisposable members

        /// <summary>
        /// Performs application-defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer would have nothing left to release, so it is
            // skipped.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the wrapped unmanaged object.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true" /> when called from <see cref="Dispose()" />;
        /// <see langword="false" /> when called from the finalizer.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // The null check makes Dispose idempotent; a second call or a later finalizer run does
            // nothing.
            if (_unmanagedObject != null)
            {
                // Decrements the runtime callable wrapper's reference count once; the field is
                // then cleared so the object is never released twice by this wrapper.
                Marshal.ReleaseComObject(_unmanagedObject);
                _unmanagedObject = null;
            }
        }

        #endregion

        #region Destructors

        /// <summary>
        /// Destructor that will be called by garbage collector.
        /// </summary>
        ~UnmanagedWrapper()
        {
            // Runs only if Dispose was never called, so the COM reference is still released when
            // the wrapper is abandoned.
            this.Dispose(false);
        }

        #endregion
    }
}
