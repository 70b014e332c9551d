/*
 * Base class for objects that own one GDI handle. The protected Handle setter deletes any previous
 * handle before storing a new one, and Dispose or the finalizer deletes the current handle with
 * DeleteObject. A failed delete throws SystemErrorException, except on the finalizer path, where
 * the exception is swallowed.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
    abstract internal class GdiObject : MarshalByRefObject, IDisposable, ICloneable
    {
        public GdiObject()
        {
        }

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
        /// Suppresses finalization first, then deletes the handle. A second call finds a zero
        /// handle and does nothing.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }
        /// <summary>
        /// The disposing flag is ignored, so both paths delete the handle the same way. The handle
        /// is zeroed only after a successful delete, so a failure leaves it set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_handle != IntPtr.Zero)
            {
                if (!Platform.UnsafeNativeMethods.DeleteObject(_handle))
                {
                    throw new SystemErrorException();
                }
                _handle = IntPtr.Zero;
            }
        }
        public abstract object Clone();

        private IntPtr _handle = IntPtr.Zero;
        public virtual IntPtr Handle
        {
            get { return _handle; }
            // Storing the same handle again does nothing, which keeps the handle in use from being
            // deleted. If deleting the old handle fails, the exception leaves the old handle in
            // place and the new one is not stored.
            protected set
            {
                if (_handle == value)
                    return;

                if (_handle != IntPtr.Zero && !Platform.UnsafeNativeMethods.DeleteObject(_handle))
                {
                    throw new SystemErrorException();
                }
                else
                {
                    _handle = value;
                }
            }
        }
    }
}
