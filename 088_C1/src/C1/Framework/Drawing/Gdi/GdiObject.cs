using System;

namespace C1.Framework.Drawing.Gdi
{
    /// <summary>
    /// Defines the base class of all Gdi object.
    /// </summary>
    abstract internal class GdiObject : System.MarshalByRefObject, System.IDisposable, System.ICloneable
    {
        /// <summary>
        /// Gets a handle of Gdi object. This method should be implemented by a derived instance.
        /// </summary>
        public virtual IntPtr Handle
        {
            get
            {
                return m_hObject;
            }
            protected set
            {
                // Setting the same handle again must not delete it, or the object would keep a
                // handle that was already freed.
                if (m_hObject == value)
                {
                    return;
                }

                // The old handle is freed before the new one is stored, so replacing a handle
                // never leaks it; a failed delete throws and the old handle is kept.
                if (m_hObject != IntPtr.Zero && !NativeMethods.DeleteObject(m_hObject))
                {
                    throw new SystemErrorException();
                }

                m_hObject = value;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public abstract object Clone();

        /// <summary>
        /// Releases the resources to delect a Gdi Object.
        /// </summary>
        ~GdiObject()
        {
            // Runs on the finalizer thread; a failed DeleteObject is ignored here.
            try
            {
                Dispose(false);
            }
            catch (SystemErrorException)
            {
            }
        }

        /// <summary>
        /// Releases the resources in the Gdi object. Call this method in your code 
        /// when you are finished using the object.
        /// </summary>
        public void Dispose()
        {
            // The finalizer is suppressed first, so if Dispose(true) throws on a failed delete the
            // handle is never retried.
            System.GC.SuppressFinalize(this);
            Dispose(true);
        }

        /// <summary>
        /// clears the resources in the Gdi object. Call this method in your code when you are 
        /// finished using the object.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (m_hObject != IntPtr.Zero)
            {
                if (!NativeMethods.DeleteObject(m_hObject))
                {
                    throw new SystemErrorException();
                }
                // Cleared after deletion, so a second Dispose does nothing.
                m_hObject = IntPtr.Zero;
            }
        }

        #region fields
        private IntPtr m_hObject = IntPtr.Zero;
        #endregion
    }
}
