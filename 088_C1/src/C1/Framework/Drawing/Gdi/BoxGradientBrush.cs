/*
 * Lets box-style gradient brushes fill ellipses, pies, polygons and regions. Each shape becomes a
 * region, PaintRegion clips the device context to it, and the subclass's PaintRectangle then
 * paints the region's bounding box. The earlier clip is restored afterwards.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework.Drawing.Gdi.DeviceContexts;

namespace C1.Framework.Drawing.Gdi
{
	internal abstract class BoxGradientBrush : GradientBrush
	{
		internal override void PaintEllipse( DeviceContext dc, Rectangle rect )
		{
			Region rg = Region.CreateEllipseRegion( rect );
			PaintRegion( dc, rg );
			rg.Dispose( );
		}

		internal override void PaintPie( DeviceContext dc, Rectangle rect, float startAngle, float sweepAngle )
		{
			Region rg = Region.CreatePieRegion( rect, startAngle, sweepAngle );
			PaintRegion( dc, rg );
			rg.Dispose( );
		}

		internal override void PaintPolygon( DeviceContext dc, Point[] points )
		{
			if ( points == null || points.Length <= 2 )
				return;
			Region rg = Region.CreatePolygonRegion( points );
			PaintRegion( dc, rg );
			rg.Dispose( );
		}

		internal override void PaintRegion( DeviceContext dc, Region region )
		{
			// The clip copy is taken before the intersection so that it can be put back
			// afterwards; without it, later drawing would stay confined to this shape.
			Region oldRegion = new Region( dc.ClippingRegion );
			dc.SetClippingRegion( region.Handle, CombineMode.Intersect );
			PaintRectangle( dc, region.GetBounds( ) );
			dc.ClippingRegion = oldRegion.Handle;
			oldRegion.Dispose( );
		}

		public override object Clone( )
		{
			return MemberwiseClone( );
		}
	}
}
