#region Using Directives

using System;
using System.Windows.Forms;

#endregion

/// <summary>
/// 窗口设备上下文
/// </summary>
class WindowDcHandle : DrawTarget
{
    #region Fields

    IntPtr hwnd = IntPtr.Zero;

    #endregion

    #region Constructor And Destructor

    /// <summary>
    /// 创建一个 WindowDcHandle 的新实例。
    /// </summary>
    /// <param name="hwnd"></param>
    public WindowDcHandle(IntPtr hwnd)
    {
        // A zero hwnd yields the device context of the whole screen, which ScreenDcHandle relies
        // on.
        Handle = NativeMethods.GetDC(hwnd);
        this.hwnd = hwnd;
    }

    #endregion
}

/// <summary>
/// 窗口或工具箱设备上下文
/// </summary>
class ControlDcHandle : WindowDcHandle
{
    #region Constructor And Destructor

    /// <summary>
    /// 创建一个 ControlDcHandle 的新实例。
    /// </summary>
    /// <param name="control"></param>
    public ControlDcHandle(Control control) : base(control.Handle)
    {
    }

    #endregion
}

/// <summary>
/// 整个屏幕设备上下文
/// </summary>
sealed class ScreenDcHandle : WindowDcHandle
{
    #region Constructor And Destructor

    /// <summary>
    /// 创建一个 ScreenDcHandle 的新实例。
    /// </summary>
    public ScreenDcHandle() : base(IntPtr.Zero)
    {
    }

    #endregion
}
