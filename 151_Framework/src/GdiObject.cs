using System;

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
    }

    ~GdiObject()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        // Suppressed before Dispose(true), so the finalizer stays off even if disposal throws.
        GC.SuppressFinalize(this);
        Dispose(true);
    }
}
