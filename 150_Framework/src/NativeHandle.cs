/*
 * Holds an existing handle without releasing it: no finalizer, an empty Dispose(bool), and clones
 * share the handle.
 */
using System;

internal sealed class NativeHandle : FontBase
{
    public NativeHandle(IntPtr handle)
    {
        this.Handle = handle;
        GC.SuppressFinalize(this);
    }

    protected override void Dispose(bool disposing)
    {
    }

    public override object Clone()
    {
        return base.MemberwiseClone();
    }
}
