#region Using Directives

using System;
using System.Drawing;

#endregion

/// <summary>
/// Gdiplus设备上下文
/// </summary>
class GraphicsHdcHandle : DrawTarget
{
    #region Private Variables

    Graphics graphics;

    #endregion

    #region Public Properties

    protected Graphics GdiplusGraphics => graphics;

    #endregion

    #region Constructor and Destructors

    /// <summary>
    /// 创建 GraphicsHdcHandle 的新实例。
    /// </summary>
    /// <param name="graphics"></param>
    public GraphicsHdcHandle(Graphics graphics)
    {
        this.graphics = graphics;
        // GetHdc locks the Graphics; it must not be drawn through until ReleaseHdc runs in
        // Dispose.
        Handle = this.graphics.GetHdc();
    }

    #region Dispose Methods

    /// <summary>
    /// Releases all resources used by this <see cref="GraphicsHdcHandle"/>.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> to release both managed and unmanaged resources; <see langword="false"/> to release only unmanaged resources.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        if (graphics != null)
        {
            // Failures in ReleaseHdc are swallowed so disposal always completes and clears state.
            try
            {
                graphics.ReleaseHdc(Handle);
            }
            catch
            {
            }
            finally
            {
                // Clearing the handle and reference makes a second Dispose skip the release.
                Handle = IntPtr.Zero;
                graphics = null;
            }
        }
        // Runs after the handle is cleared, so base disposal sees IntPtr.Zero.
        base.Dispose(disposing);
    }

    #endregion

    #endregion
}
