using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi {
  /// <summary>
  /// 表示GDI对象画笔。
  /// </summary>
  internal abstract class Pen : GdiObject {

    /// <summary>
    /// 绘制一条直线。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="startPoint">起点位置。</param>
    /// <param name="endPoint">终点位置。</param>
    internal virtual void DrawLine(DeviceContext deviceContext, Point startPoint, Point endPoint) {
      // The pen is selected only for this call and the previous object is put back afterwards, so
      // the context is left as the caller had it and this pen is not held selected.
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);
      deviceContext.DrawLine(startPoint, endPoint);
      deviceContext.SelectObject(oldPen);
    }

    /// <summary>
    /// 绘制一条贝塞尔曲线。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="startPoint">起点位置。</param>
    /// <param name="controlPoint1">控制点1位置。</param>
    /// <param name="controlPoint2">控制点2位置。</param>
    /// <param name="endPoint">终点位置。</param>
    internal virtual void DrawBezier(DeviceContext deviceContext, Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint) {
      // The four points form a single segment for the poly-Bezier call, which takes a start point
      // followed by three points per curve.
      DrawBeziers(deviceContext, new Point[] { startPoint, controlPoint1, controlPoint2, endPoint });
    }

    /// <summary>
    /// 绘制一个矩形。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="rectangle">矩形位置。</param>
    internal virtual void DrawRectangle(DeviceContext deviceContext, Rectangle rectangle) {
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);
      // A hollow brush is selected so the rectangle is outlined with this pen and its interior is
      // left unfilled.
      using (Brush brush = new HollowBrush()) {
        IntPtr oldBrush = deviceContext.SelectObject(brush.Handle);
        deviceContext.PaintRectangle(rectangle);
        // The old brush is restored before the using block disposes the hollow brush, so a
        // disposed handle is never left selected.
        deviceContext.SelectObject(oldBrush);
      }
      // Restoring happens in reverse order of selection: brush first, then pen.
      deviceContext.SelectObject(oldPen);
    }

    /// <summary>
    /// 绘制一个椭圆。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="rectangle">椭圆外接矩形位置。</param>
    internal virtual void DrawEllipse(DeviceContext deviceContext, Rectangle rectangle) {
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);

      using (Brush brush = new HollowBrush()) {
        IntPtr oldBrush = deviceContext.SelectObject(brush.Handle);
        // The hollow brush keeps the ellipse interior unpainted, so only the outline is drawn.
        deviceContext.PaintEllipse(rectangle);
        deviceContext.SelectObject(oldBrush);
      }
      deviceContext.SelectObject(oldPen);
    }

    /// <summary>
    /// 绘制一段圆弧。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="rectangle">椭圆形所在矩形位置。</param>
    /// <param name="startAngle">起点角度，以圆弧中心为参考点，起点在x轴正方向的角度为0，逆时针方向递增。</param>
    /// <param name="sweepAngle">跨越角度，以起点为参考点，逆时针方向递增。</param>
    internal virtual void DrawArc(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle) {
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);

      // Integer division rounds toward zero; a 7 by 5 rectangle at (0,0) gives a centre of (3,2).
      Point ptCenter = new Point(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);
      // Half the larger side is taken, so a 40 by 20 rectangle passes 20. A negative width or
      // height would wrap when cast to uint.
      uint radius = (uint)((rectangle.Width > rectangle.Height ? rectangle.Width : rectangle.Height) / 2);
      deviceContext.DrawArc(ptCenter, radius, startAngle, sweepAngle);

      deviceContext.SelectObject(oldPen);
    }

    /// <summary>
    /// 绘制一组折线。
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="points">折线的端点坐标。</param>
    internal virtual void DrawLines(DeviceContext deviceContext, Point[] points) {
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);
      deviceContext.DrawPolyLine(points);
      deviceContext.SelectObject(oldPen);
    }

    /// <summary>
    /// 绘制一组贝塞尔曲线。
    /// <remarks>用数组参数 pts 指定的控制点绘制贝塞尔曲线。第一条曲线从 pts[0] 绘制到 pts[1]，使用 pts[2] 和 pts[3] 作为控制点；每个后续的曲线都需要一个起始点，两个控制点，和一个结束点。</remarks>
    /// </summary>
    /// <param name="deviceContext">设备上下文。</param>
    /// <param name="points">控制点的数组坐标。</param>
    internal virtual void DrawBeziers(DeviceContext deviceContext, Point[] points) {
      IntPtr oldPen = deviceContext.SelectObject(this.Handle);
      // The points array should hold one start point plus three points per curve, so 4, 7, 10 and
      // so on.
      deviceContext.DrawPolyBezier(points);
      deviceContext.SelectObject(oldPen);
    }
  }
}
