#region Using Directives


#endregion

/// <summary>
/// 兼容窗口的内存设备上下文
/// </summary>
class CompatibleDcHandle : DrawTarget
{
    #region Constructor And Destructor

    /// <summary>
    /// 创建 CompatibleDcHandle 的新实例。
    /// </summary>
    /// <param name="dc"></param>
    public CompatibleDcHandle(DrawTarget dc)
    {
        // The memory context is only compatible with the given context's device; the source handle
        // must be valid at construction.
        Handle = NativeMethods.CreateCompatibleDC(dc.Handle);
    }

    #endregion
}
