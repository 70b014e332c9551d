/*
 * Wraps a GDI null pen, created once in the constructor, that draws nothing, so shapes drawn with
 * it get no outline. Clone makes a new pen with its own handle.
 */
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
  /// <summary>
  /// 空心画笔。
  /// </summary>
  internal sealed class HollowPen : Pen
  {

    /// <summary>
    /// 创建一个HollowPen画笔实例。
    /// </summary>
    public HollowPen() {
      Handle = CreateHandle();
    }

    #region Handle
    //用当前属性设置创建 GDI 句柄
    private IntPtr CreateHandle() {
      // A PS_NULL pen ignores its color, so Color.Empty only fills the argument.
      IntPtr handle = Platform.UnsafeNativeMethods.CreatePen(Platform.Win32PenStyle.PS_NULL, 0, ColorTranslator.ToWin32(Color.Empty));
      if (handle == IntPtr.Zero) {
        throw new SystemErrorException();
      }
      return handle;
    }
    #endregion

    public override object Clone() {
      return new HollowPen();
    }

  }
}
