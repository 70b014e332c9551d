/*
 * Keeps a private clone of the given qk and passes that clone's fj to NativeMethods.de, using the
 * nonzero result as this object's fj or throwing FontCreationException on zero. Disposing with
 * disposing true also disposes the private clone.
 */
using System;

internal sealed class CloneBrush : ColorValue
{
    private qk source;

    public CloneBrush(qk source)
    {
        this.source = (qk) source.Clone();
        this.fj = this.CreatePatternHandle(this.source.fj);
    }

    private IntPtr CreatePatternHandle(IntPtr bitmap)
    {
        IntPtr handle = NativeMethods.de(bitmap);
        if (handle == System.IntPtr.Zero)
        {
            throw new FontCreationException();
        }
        return handle;
    }

    public override object Clone()
    {
        return new CloneBrush(this.source);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            this.source.Dispose();
        }
        base.Dispose(disposing);
    }
}
