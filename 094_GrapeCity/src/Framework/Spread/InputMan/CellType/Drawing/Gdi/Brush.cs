/*
 * Fills shapes on a DeviceContext with the brush handle kept by the GdiObject base. Rectangles and
 * regions hand that handle straight to the device context. Ellipses, pies and polygons instead
 * select the brush and a HollowPen, paint, and then reselect whatever each SelectObject call
 * returned. Derived brushes set Handle and may override these methods to change device-context
 * state around the base call.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
  internal abstract class Brush : GdiObject
  {
    // Methods
    protected Brush()
    {
    }

    internal virtual void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
    {
      deviceContext.FillRectangle(this.Handle, rectangle);
    }

    internal virtual void FillEllipse(DeviceContext deviceContext, Rectangle rectangle)
    {
      IntPtr hObject = deviceContext.SelectObject(this.Handle);
      using (Pen pen = new HollowPen())
      {
        // Saved handles are restored in reverse order: the pen's predecessor first, then the
        // brush's.
        IntPtr zero = deviceContext.SelectObject(pen.Handle);
        deviceContext.PaintEllipse(rectangle);
        deviceContext.SelectObject(zero);
      }
      deviceContext.SelectObject(hObject);
    }

    internal virtual void FillPie(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
    {
      // The center uses integer division and the radius is the larger side, so both radial points
      // lie on or outside the ellipse; e.g. rectangle (0,0,100,50) gives center (50,25) and radius
      // 100, and startAngle 0 puts p at (150,25).
      Point point = new Point(rectangle.Left + (rectangle.Width / 2), rectangle.Top + (rectangle.Height / 2));
      int num = (rectangle.Width > rectangle.Height) ? rectangle.Width : rectangle.Height;
      Point p = new Point(point.X + ((int) (num * Math.Cos((startAngle * 3.1415926535897931) / 180.0))), point.Y + ((int) (num * Math.Sin((startAngle * 3.1415926535897931) / 180.0))));
      Point point3 = new Point(point.X + ((int) (num * Math.Cos(((startAngle + sweepAngle) * 3.1415926535897931) / 180.0))), point.Y + ((int) (num * Math.Sin(((startAngle + sweepAngle) * 3.1415926535897931) / 180.0))));
      // Coinciding radial points of a narrow slice would paint the whole ellipse.
      if (p == point3 && Math.Abs(sweepAngle) < 180)
        return;
      // A 360-degree sweep also makes p equal point3 but fails the under-180 test above, so the
      // whole pie is still painted.
      IntPtr hObject = deviceContext.SelectObject(this.Handle);
      using (Pen pen = new HollowPen())
      {
        IntPtr zero = deviceContext.SelectObject(pen.Handle);
        CircumDirection currentDirection = deviceContext.SetCircumDirection(CircumDirection.Clockwise);
        deviceContext.PaintPie(rectangle, p, point3);
        deviceContext.SetCircumDirection(currentDirection);
        deviceContext.SelectObject(zero);
      }
      deviceContext.SelectObject(hObject);
    }

    internal virtual void FillPolygon(DeviceContext deviceContext, Point[] points)
    {
      IntPtr hObject = deviceContext.SelectObject(this.Handle);
      using (Pen pen = new HollowPen())
      {
        IntPtr zero = deviceContext.SelectObject(pen.Handle);
        deviceContext.PaintPolygon(points);
        deviceContext.SelectObject(zero);
      }
      deviceContext.SelectObject(hObject);
    }

    internal virtual void FillRegion(DeviceContext deviceContext, Gdi.Region region)
    {
      deviceContext.FillRegion(this.Handle, region.Handle);
    }
  }
}
