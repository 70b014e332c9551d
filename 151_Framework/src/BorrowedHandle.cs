/*
 * Wraps a device context handle supplied by the caller as a draw target, without releasing it.
 */
#region Using Directives

using System;
using System.Windows.Forms;

#endregion

sealed class BorrowedHandle : DrawTarget
{
    public BorrowedHandle(IntPtr hdc)
    {
        Handle = hdc;
        // The finalizer is skipped because this wrapper never frees the borrowed handle.
        GC.SuppressFinalize(this);
    }

    #region Dispose Methods

    protected override void Dispose(bool disposing)
    {
    }

    #endregion
}
