using System;

internal class WindowHandleWrapper : System.Windows.Forms.IWin32Window
{
    private IntPtr _handle;

    // Creates a new instance of the WindowHandleWrapper class
    public WindowHandleWrapper(IntPtr handle)
    {
        this._handle = handle;
    }

    /// <summary>
    /// A null window gives a zero handle. The handle is taken once at construction and does not
    /// follow later changes to the window.
    /// </summary>
    public WindowHandleWrapper(System.Windows.Forms.NativeWindow nativeWindow) :
        this(nativeWindow == null ? System.IntPtr.Zero : nativeWindow.Handle)
    {
    }

    /// <summary> Returns the handle of the native window </summary>
    public IntPtr Handle
    {
        get
        {
            return this._handle;
        }
    }
}
