/*
 * Paints filled shapes with a GDI brush whose handle comes from the GdiObject base. Rectangles and
 * regions go straight to the device context's fill calls with that handle. Ellipses, pies and
 * polygons instead select the brush and a temporary HollowPen into the device context, draw, and
 * then reselect the previous pen and brush in reverse order.
 */
namespace C1.Framework.Drawing.Gdi
{
	using System;
	using System.Drawing;

    using C1.Framework.Drawing.Gdi.DeviceContexts;

	internal abstract class Brush : GdiObject
	{
		internal virtual void PaintRectangle( DeviceContext deviceContext, Rectangle rectangle )
		{
			deviceContext.FillRectangle( Handle, rectangle );
		}

		internal virtual void PaintEllipse( DeviceContext deviceContext, Rectangle circumscribedRectangle )
		{
			IntPtr oldBrush = deviceContext.SelectObject( Handle );
			using ( Pen pen = new HollowPen() )
			{
				IntPtr oldPen = deviceContext.SelectObject( pen.Handle );
				deviceContext.PaintEllipse( circumscribedRectangle );
				// The old pen is reselected inside the using block, before the HollowPen is
				// disposed, because a GDI object should not be deleted while it is still selected
				// into a device context.
				deviceContext.SelectObject( oldPen );
			}
			deviceContext.SelectObject( oldBrush );
		}

        internal virtual void PaintPie( DeviceContext deviceContext, Rectangle circumscribedRectangle, float angleOfBeginSide, float angleBetweenSides )
        {
            // The center uses integer division and the radial length is the larger side, so both
            // radial points lie on or beyond the ellipse. Angles are in degrees, and because y
            // grows downward they increase clockwise on screen. E.g. Rectangle(0,0,100,50) with
            // angles 0 and 90 gives center (50,25), length 100, start (150,25) and end (50,125).
            Point center = new Point( circumscribedRectangle.Left + circumscribedRectangle.Width / 2, circumscribedRectangle.Top + circumscribedRectangle.Height / 2 );
            int length = circumscribedRectangle.Width > circumscribedRectangle.Height ? circumscribedRectangle.Width : circumscribedRectangle.Height;

            Point startPoint = new Point( center.X + (int)( length * Math.Cos( angleOfBeginSide * Math.PI / 180 ) ), center.Y + (int)( length * Math.Sin( angleOfBeginSide * Math.PI / 180 ) ) );
            Point endPoint = new Point( center.X + (int)( length * Math.Cos( ( angleOfBeginSide + angleBetweenSides ) * Math.PI / 180 ) ), center.Y + (int)( length * Math.Sin( ( angleOfBeginSide + angleBetweenSides ) * Math.PI / 180 ) ) );

            // Coinciding radial points of a narrow slice would paint the whole ellipse.
            if ( startPoint == endPoint && Math.Abs( angleBetweenSides ) < 180 )
                return;

            IntPtr oldBrush = deviceContext.SelectObject( Handle );
            using ( Pen pen = new HollowPen() )
            {
                IntPtr oldPen = deviceContext.SelectObject( pen.Handle );

                // Clockwise direction makes the arc run from the start point to the end point in
                // the sense of increasing angles; the previous direction is restored right after.
                CircumDirection direction = deviceContext.SetCircumDirection( CircumDirection.Clockwise );
                deviceContext.PaintPie( circumscribedRectangle, startPoint, endPoint );
                deviceContext.SetCircumDirection( direction );

                deviceContext.SelectObject( oldPen );
            }
            deviceContext.SelectObject( oldBrush );
        }

        internal virtual void PaintPolygon( DeviceContext deviceContext, Point[] vertices )
		{
			IntPtr oldBrush = deviceContext.SelectObject( Handle );
			using ( Pen pen = new HollowPen() )
			{
				IntPtr oldPen = deviceContext.SelectObject( pen.Handle );
				deviceContext.PaintPolygon( vertices );
				deviceContext.SelectObject( oldPen );
			}
			deviceContext.SelectObject( oldBrush );
		}

		internal virtual void PaintRegion( DeviceContext deviceContext, Region region )
		{
			deviceContext.FillRegion( Handle, region.Handle );
		}
	}
}
