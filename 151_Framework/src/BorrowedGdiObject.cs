/*
 * Wraps a GDI handle owned elsewhere: finalization is suppressed, Dispose(bool) does nothing, and
 * Clone shares the same handle.
 */
using System;
using IntPtr=System.IntPtr;

internal sealed class BorrowedGdiObject : GdiObject
{
    public BorrowedGdiObject(IntPtr handle)
    {
        Handle = handle;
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
