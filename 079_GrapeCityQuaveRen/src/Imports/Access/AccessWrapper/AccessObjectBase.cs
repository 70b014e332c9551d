/*
 * Owns one COM reference for a wrapper and releases it at most once through
 * Marshal.ReleaseComObject, either on Dispose or from the finalizer. After release the field
 * becomes null, which is what IsDisposed reports. The overrides in AccessApplication and
 * AccessControlCollection do their own cleanup first and call the base last, while UnmanagedObject
 * is still valid.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    /// <summary>
    /// Base class for all the AccessWrapper objects.
    /// </summary>
    internal class AccessObjectBase : IDisposable
    {
        private object _unmanagedObject;

        protected AccessObjectBase(object unmanagedObject)
        {
            if (unmanagedObject == null)
                throw new ArgumentNullException("unmanagedObject");

            _unmanagedObject = unmanagedObject;
        }

        protected object UnmanagedObject
        {
            get
            {
                return _unmanagedObject;
            }
        }

        protected Type UnmanagedType
        {
            get
            {
                return UnmanagedObject.GetType();
            }
        }

        protected bool IsDisposed
        {
            get { return _unmanagedObject == null; }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose stops the finalizer from making a
            // second release pass.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_unmanagedObject != null)
            {
                Marshal.ReleaseComObject(_unmanagedObject);
                _unmanagedObject = null;
            }
        }

        ~AccessObjectBase()
        {
            Dispose(false);
        }
    }
}
