/*
 * Draws Gantt bars as 3D solids, reusing the rectangle from Gantt.CalcBarRect and choosing the
 * solid from the point's 3D bar style. Points with nothing to draw, or with a bar width below
 * float.Epsilon, get an empty marker position and no shape; the rest become a plain bar, a
 * many-sided pyramid-type solid or a cone.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Backdrop = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Backdrop;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	using Pyramid3D = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes.Pyramid3D;
	internal sealed class Gantt3D:Gantt
	{
		public Gantt3D() : this(100.0f)
		{
		}

		public Gantt3D(float barGapPct) : base(barGapPct)
		{
		}

		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut)
		{
			SeriesStyle style = sv.Point[pointIndex].SeriesStyle as SeriesStyle;

			RectangleF rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool validRect = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);

			bool isLineValid = style != null && !GraphicUtils.LineIsNullOrInvisible(style.BorderLine);
			Line line = validRect && isLineValid ? style.BorderLine : null;
			Backdrop fillStyle = null;
			if (style != null && style.Backdrop != null && rcBar.Height > 0.0f)
			{
				fillStyle = style.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				// Unlike the 2D Gantt, the backdrop here is inverted but not fitted to the
				// rectangle.
				fillStyle.IsInvertedY = true;
			}

			if (fillStyle == null && line == null || _barWidth < float.Epsilon)
			{
				// Marker positions are stored relative to the first data item, so point 7 with
				// firstDataItem 5 is stored at index 2.
				putMarkerPosition(seriesNo, pointIndex - this.firstDataItem, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
				return;
			}

			SeriesStyleBar3D barStyle = style as SeriesStyleBar3D;
			
			// For the plain bar style the common bar shape is used.
			if(IsSimpleBarSpecifiedIn(barStyle))
			{
				// A missing 3D style means full depth: a bar 20 wide gets depth 20, while DepthPct
				// 50 gives depth 10 with OffsetZ 5 to centre it.
				float depthPct = 100;
				if (barStyle != null)
				{
					depthPct = barStyle.DepthPct;
				}
				Bar barShape = new Bar(line, fillStyle, rcBar);
				barShape.Depth = rcBar.Width * depthPct/100f;
				barShape.OffsetZ = barShape.Depth/2;
				shape = barShape;
			}
			else if (barStyle.BarType == BarStyle.Box 
				|| barStyle.BarType == BarStyle.Pyramid 
				|| barStyle.BarType == BarStyle.Custom)
			{
				// Box, Pyramid and Custom all use the Pyramid3D shape; any other bar type falls
				// through to a cone.
				shape = CreatePyramidShape(barStyle, rcBar, fillStyle, line);
			}
			else
			{
				shape = CreateCone3DShape(barStyle, rcBar, fillStyle, line);
			}
			
			markerPointOut= markerPoint;
		}

		private Shape CreatePyramidShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line)
		{
			Pyramid3D shape = new Pyramid3D(line, backdrop, rcBar);
			int vertexCount;
			float rotAngle;
			
			if (seriesStyle.BarType == BarStyle.Custom)
			{
				vertexCount = seriesStyle.VertexNumber;
				rotAngle = seriesStyle.RotationAngle;
			}
			else
			{
				// Box and Pyramid both become a four-sided solid turned 45 degrees; with
				// TopRadiusFactor 1 the top is as wide as the base.
				vertexCount = 4;
				rotAngle = 45.0f;
			}

			shape.TopRadiusFactor = 1;
			// Here depth is a fraction, so DepthPct 50 gives 0.5, whereas the plain bar uses an
			// absolute depth.
			shape.Depth = seriesStyle.DepthPct / 100.0f;
			shape.VertexCount = vertexCount;
			// Degrees are converted to radians: a RotationAngle of 30 gives about 0.5236.
			shape.RotationAngle = (float) System.Math.PI * rotAngle / 180.0f;

			return shape;
		}

		private Shape CreateCone3DShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line)
		{
			Cone3D shape = new Cone3D(line, backdrop, rcBar);
			shape.TopRadiusFactor = 1.0f;
			shape.Depth = seriesStyle.DepthPct / 100.0f;
			return shape;
		}

		private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle)
		{
			return seriesStyle == null || seriesStyle.BarType == BarStyle.Bar;
		}
	}
}
