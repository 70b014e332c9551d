/*
 * Owns one native GDI handle and deletes it with DeleteObject when the handle is replaced,
 * disposed or finalized. Subclasses store handles through the protected setter and supply Clone.
 */
using System;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

internal abstract partial class GdiObject : MarshalByRefObject, IDisposable, ICloneable
{
    public abstract object Clone();

    private IntPtr handle = IntPtr.Zero;

    public GdiObject()
    {
    }

    public virtual IntPtr Handle
    {
        get
        {
            return handle;
        }
        protected set
        {
            // Assigning the current handle again returns early, so it is not deleted while still
            // held.
            if (handle == value)
                return;
            // A new handle replaces the owned one, which is deleted first.
            if (handle != IntPtr.Zero && !NativeMethods.DeleteObject(handle))
                throw new BrushCreationException();
            handle = value;
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (handle != IntPtr.Zero)
        {
            if (!NativeMethods.DeleteObject(handle))
                throw new BrushCreationException();
            // Clearing the field makes later Dispose calls skip deletion; a failed delete throws
            // first and leaves the handle set.
            handle = IntPtr.Zero;
        }
    }

    ~GdiObject()
    {
        // Runs on the finalizer thread; a failed DeleteObject is ignored here.
        try
        {
            Dispose(false);
        }
        catch (BrushCreationException)
        {
        }
    }

    public void Dispose()
    {
        // The finalizer is suppressed before deletion, so a handle whose delete throws here is not
        // retried later.
        GC.SuppressFinalize(this);
        Dispose(true);
    }
}
