/*
 * Draws lines, curves, rectangles, ellipses and arcs in a single color with a one-pixel solid GDI
 * pen that exists only while each draw call runs. The color is kept as a plain field, and no
 * handle is made at construction. Every Draw override builds a handle from the current color and
 * sets it as Handle, so the base Pen method selects it into the device context. It then sets
 * Handle back to IntPtr.Zero.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi {
  /// <summary>
  /// 彩色画笔。
  /// </summary>
  internal sealed class ColorPen : Pen {

    private Color _color;

    /// <summary>
    /// 创建一个ColorPen画笔实例。
    /// </summary>
    /// <param name="color">画笔颜色。</param>
    public ColorPen(Color color) { _color = color; }

    /// <summary>
    /// 获取或设置画笔颜色。
    /// </summary>
    public Color Color
    {
      get { return _color; }
      set
      {
        // No handle is rebuilt here: the new color takes effect at the next draw, because each
        // draw makes its own handle.
        _color = value;
      }
    }

    #region Handle
    //用当前属性设置创建 GDI 句柄
    private IntPtr CreateHandle() {
      // Width 0 asks GDI for a pen exactly one device pixel wide, whatever the mapping mode.
      IntPtr handle = Platform.UnsafeNativeMethods.CreatePen(Platform.Win32PenStyle.PS_SOLID, 0, ColorTranslator.ToWin32(Color));
      if (handle == IntPtr.Zero) {
        throw new SystemErrorException();
      }
      return handle;
    }
    #endregion

    public override object Clone() {
      // A shallow copy, so the clone gets this pen's color and its current Handle value as fields.
      return MemberwiseClone();
    }

    #region Draw

    internal override void DrawLine(DeviceContext deviceContext, Point startPoint, Point endPoint) {
      // Handle must be set before the base call, because the base method selects this.Handle into
      // the device context.
      this.Handle = CreateHandle();//随后退回原有的Handle
      base.DrawLine(deviceContext, startPoint, endPoint);
      this.Handle = IntPtr.Zero;
    }

    internal override void DrawBezier(DeviceContext deviceContext, Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint) {
      this.Handle = CreateHandle();//随后退回原有的Handle
      // base.DrawBezier forwards to DrawBeziers, which is the override below, so a second handle
      // is created and Handle is cleared inside that call before this method's own reset runs.
      base.DrawBezier(deviceContext, startPoint, controlPoint1, controlPoint2, endPoint);
      this.Handle = IntPtr.Zero;
    }
		internal override void DrawRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			this.Handle = CreateHandle();//随后退回原有的Handle
			base.DrawRectangle(deviceContext, rectangle);
			this.Handle = IntPtr.Zero;
		}
		internal override void DrawEllipse(DeviceContext deviceContext, Rectangle rectangle)
		{
			this.Handle = CreateHandle();//随后退回原有的Handle
			base.DrawEllipse(deviceContext, rectangle);
			this.Handle = IntPtr.Zero;
		}
		internal override void DrawArc(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle) {
      this.Handle = CreateHandle();//随后退回原有的Handle
      base.DrawArc(deviceContext, rectangle, startAngle, sweepAngle);
      this.Handle = IntPtr.Zero;
    }
    internal override void DrawLines(DeviceContext deviceContext, Point[] points) {
      this.Handle = CreateHandle();//随后退回原有的Handle
      base.DrawLines(deviceContext, points);
      this.Handle = IntPtr.Zero;
    }
    internal override void DrawBeziers(DeviceContext deviceContext, Point[] points) {
      this.Handle = CreateHandle();//随后退回原有的Handle
      base.DrawBeziers(deviceContext, points);
      this.Handle = IntPtr.Zero;
    }
    #endregion

  }
}
