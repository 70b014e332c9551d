/*
 * Turns each Gantt point into a 3D solid, reusing the 2D bar rectangle from Gantt.CalcBarRect.
 * GetPointShape picks a box, a pyramid or a cone from the point's 3D bar style. When there is
 * nothing to draw it records an empty marker; otherwise it returns the solid and its marker point
 * through the out parameters. The two private factories set the depth and, for pyramids, the
 * vertex count and rotation.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Gantt3DRenderer class.
	/// 
	/// The class is a descendant of the GanttRenderer
	/// and performs the 3D renderer logic for gantt charts.
	/// </summary>
	internal sealed class Gantt3D : Gantt {

		public Gantt3D()
			: this(100f) { }
		public Gantt3D(float barGapPct)
			: base(barGapPct) { }

		protected override void GetPointShape(SeriesView sv, int seriesNo, int pointIndex, out Shape shape, out PointF markerPointOut) {
			SeriesStyle seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF rcBar = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;
			bool isBarVisible = CalcBarRect(sv, seriesNo, pointIndex, ref rcBar, ref markerPoint);
			bool drawThisLine = seriesStyle != null && !GraphicUtils.LineIsNullOrInvisible(seriesStyle.BorderLine);
			Line lineForThisElem = (isBarVisible && drawThisLine) ? seriesStyle.BorderLine : null;
			Backdrop backdrop = null;
			// Unlike the 2D renderer, the backdrop here is cloned and inverted but not fitted to
			// the rectangle.
			if (seriesStyle != null && seriesStyle.Backdrop != null && rcBar.Height > 0f) {
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				backdrop.IsInvertedY = true;
			}

			// A bar narrower than float.Epsilon is treated like an empty one, and its marker slot,
			// indexed relative to firstDataItem, is cleared.
			if ((backdrop == null && lineForThisElem == null) || _barWidth < float.Epsilon) {
				putMarkerPosition(seriesNo, pointIndex - firstDataItem, PointF.Empty);
				shape = null;
				markerPointOut = PointF.Empty;
				return;
			}

			SeriesStyleBar3D barStyle = seriesStyle as SeriesStyleBar3D;
			// A null style counts as a simple bar, so barStyle is non-null in the later branches.
			if (IsSimpleBarSpecifiedIn(barStyle)) {
				float depthPct = 100f;
				if (barStyle != null)
					depthPct = barStyle.DepthPct;

				Bar b = new Bar(lineForThisElem, backdrop, rcBar);
				// Depth is a percentage of bar width: width 200 with DepthPct 50 gives depth 100,
				// and OffsetZ 50 centres the box on its Z position.
				b.Depth = rcBar.Width * depthPct / 100f;
				b.OffsetZ = b.Depth / 2f;

				shape = b;
			}
			else if (barStyle.BarType == BarStyle.Pyramid || barStyle.BarType == BarStyle.Custom)
				shape = CreatePyramidShape(barStyle, rcBar, backdrop, lineForThisElem);
			else
				shape = CreateCone3DShape(barStyle, rcBar, backdrop, lineForThisElem);
			markerPointOut = markerPoint;
		}

		private Shape CreatePyramidShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line) {
			Pyramid3D p = new Pyramid3D(line, backdrop, rcBar);
			int vertexNumber; float rotationAngle;
			// check BarType to avoid an improper result for the Custom BarType case
			if (seriesStyle.BarType == BarStyle.Custom) {
				vertexNumber = seriesStyle.VertexNumber;
				rotationAngle = seriesStyle.RotationAngle;
			}
			else {
				// The fixed four vertices turned 45 degrees give a square-based pyramid for the
				// Pyramid type.
				vertexNumber = 4;
				rotationAngle = 45f;
			}

			p.TopRadiusFactor = 1f;

			// Here depth is DepthPct as a fraction, so 50 gives 0.5, and it is not scaled by the
			// bar width.
			p.Depth = seriesStyle.DepthPct / 100f;
			p.VertexCount = vertexNumber;
			// Degrees are converted to radians: 45 gives about 0.785.
			p.RotationAngle = FloatMath.PI * rotationAngle / 180f;
			
			return p;
		}

		private Shape CreateCone3DShape(SeriesStyleBar3D seriesStyle, RectangleF rcBar, Backdrop backdrop, Line line) {
			Cone3D cone = new Cone3D(line, backdrop, rcBar);
			cone.TopRadiusFactor = 1f;
			cone.Depth = seriesStyle.DepthPct / 100f;

			return cone;
		}

		/// <summary>
		/// Returns true for a missing 3D style or for BarType Bar.
		/// </summary>
		private static bool IsSimpleBarSpecifiedIn(SeriesStyleBar3D seriesStyle) {
			return (seriesStyle == null) || (seriesStyle.BarType == BarStyle.Bar);
		}
	}
}
