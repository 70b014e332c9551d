/*
 * Base class for pens. Each drawing method selects the pen's handle into the given DeviceContext,
 * makes one drawing call, then reselects the object it replaced, so the context keeps its previous
 * pen. Rectangles and ellipses, which the context paints with a brush, also select a temporary
 * HollowBrush around the call. The methods are virtual, and DrawBezier routes through
 * DrawPolyBezier, so overriding DrawPolyBezier changes both.
 */
using C1.Framework.Drawing.Gdi.DeviceContexts;
using System;

using System.Drawing;
namespace C1.Framework.Drawing.Gdi
{
	internal abstract class Pen : GdiObject
	{
        protected Pen()
        {
        }

		internal virtual void DrawLine(DeviceContext deviceContext, Point startPoint, Point endPoint)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			deviceContext.DrawLine(startPoint, endPoint);
			deviceContext.SelectObject(oldObject);
		}
		internal virtual void DrawBezier(DeviceContext deviceContext, Point startPoint, Point controlPoint1, Point controlPoint2, Point endPoint)
		{
			this.DrawPolyBezier(deviceContext, new Point[]
			{
				startPoint,
				controlPoint1,
				controlPoint2,
				endPoint
			});
		}
		internal virtual void DrawRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			// The previous brush is reselected inside the using block, so the temporary brush is
			// no longer selected when it is disposed.
			using (Brush brush = new HollowBrush())
			{
				IntPtr oldBrush = deviceContext.SelectObject(brush.Handle);
				deviceContext.PaintRectangle(rectangle);
				deviceContext.SelectObject(oldBrush);
			}
			deviceContext.SelectObject(oldObject);
		}
		internal virtual void DrawEllipse(DeviceContext deviceContext, Rectangle rectangle)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			using (Brush brush = new HollowBrush())
			{
				IntPtr oldBrush = deviceContext.SelectObject(brush.Handle);
				deviceContext.PaintEllipse(rectangle);
				deviceContext.SelectObject(oldBrush);
			}
			deviceContext.SelectObject(oldObject);
		}
		internal virtual void DrawArc(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			// The arc is centred on the rectangle's middle; a 100 x 40 rectangle at the origin
			// gives centre (50, 20) and radius 50, so the arc follows a circle, not the ellipse
			// the rectangle bounds.
			Point point = new Point(rectangle.Left + rectangle.Width / 2, rectangle.Top + rectangle.Height / 2);
			// The radius is half the larger side of the rectangle.
			uint radius = (uint)(((rectangle.Width > rectangle.Height) ? rectangle.Width : rectangle.Height) / 2);
			deviceContext.DrawArc(point, radius, startAngle, sweepAngle);
			deviceContext.SelectObject(oldObject);
		}
		internal virtual void DrawPolyLine(DeviceContext deviceContext, Point[] points)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			deviceContext.DrawPolyLine(points);
			deviceContext.SelectObject(oldObject);
		}
		internal virtual void DrawPolyBezier(DeviceContext deviceContext, Point[] points)
		{
			IntPtr oldObject = deviceContext.SelectObject(base.Handle);
			deviceContext.DrawPolyBezier(points);
			deviceContext.SelectObject(oldObject);
		}
	}
}
