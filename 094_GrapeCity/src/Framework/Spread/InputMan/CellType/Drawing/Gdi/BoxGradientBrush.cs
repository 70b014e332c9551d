/*
 * Fills non-rectangular shapes with a gradient by turning each shape into a region and painting
 * that region's bounding box with FillRectangle while the device context is clipped to it.
 * Ellipse, pie and polygon fills each build their region, pass it to FillRegion and dispose it
 * afterwards. FillRegion saves the current clip, intersects it with the region, paints, then puts
 * the saved clip back. Clone makes a shallow memberwise copy.
 */
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	internal abstract class BoxGradientBrush : GradientBrush
	{
		protected BoxGradientBrush()
		{

		}

		internal override void FillEllipse(DeviceContext deviceContext, Rectangle rectangle)
		{
			Region region = Region.CreateEllipseRegion(rectangle);
			FillRegion(deviceContext, region);
			region.Dispose();
		}

		internal override void FillPie(DeviceContext deviceContext, Rectangle rectangle, float startAngle, float sweepAngle)
		{
			Region region = Region.CreatePieRegion(rectangle, startAngle, sweepAngle);
			FillRegion(deviceContext, region);
			region.Dispose();
		}

		internal override void FillPolygon(DeviceContext deviceContext, Point[] points)
		{
			// With fewer than three points there is no area to enclose, so null or short input
			// draws nothing.
			if (points == null || points.Length <= 2)
				return;

			Region region = Region.CreatePolygonRegion(points);
			FillRegion(deviceContext, region);
			region.Dispose();
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
		internal override void FillRegion(DeviceContext deviceContext, Region region)
		{
			// The clip in force before the call is kept so it can be put back at the end. Without
			// this, later drawing on the same device context would stay cut down to this shape.
			Region oldClippingRegion = new Region(deviceContext.ClippingRegion);

			deviceContext.SetClippingRegion(region.Handle, CombineMode.Intersect);
			// The bounding box is painted, and the intersected clip leaves only the part inside
			// the shape visible.
			FillRectangle(deviceContext, region.GetBounds());
			deviceContext.ClippingRegion = oldClippingRegion.Handle;
			oldClippingRegion.Dispose();
		}

		public override object Clone()
		{
			return MemberwiseClone();
		}
	}
}
