/*
 * Builds a flat 2D rectangle for one bar point. The geometry comes from BarBase.CalcBarRect, and
 * the border and backdrop come from the point's style. When there is neither a border nor a
 * backdrop, it returns no shape and an empty marker point.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Markers;

namespace GrapeCity.QuaveRen.Chart.Core.Draw
{
	internal sealed class Bar2D : BarBase 
	{
		public Bar2D(ChartLayer layer) : base(layer) {}

		protected override void GetPointShape(
            SeriesView sv, int seriesNo, int pointIndex, 
			out Shape shape, out PointF markerPointOut,
            MarkerLayer markerLayer)
		{
			SeriesStyle seriesStyle = sv.Point[pointIndex].SeriesStyle as SeriesStyle;
			RectangleF barRect = RectangleF.Empty;
			PointF markerPoint = PointF.Empty;

            bool barVisible = CalcBarRect(sv, seriesNo, pointIndex, ref barRect, ref markerPoint);

			bool specifiesBorder = seriesStyle != null
				&& seriesStyle.BorderLine != null
				&& seriesStyle.BorderLine.Weight > 0;
			// The border is used only when CalcBarRect reports the bar large enough and the border
			// weight is positive.
			Line line = barVisible && specifiesBorder ? seriesStyle.BorderLine : null;

			Backdrop backdrop = null;
			// Bars with zero height get no backdrop. The style backdrop is cloned before
			// IsInvertedY is set on it.
			if (seriesStyle != null  &&  seriesStyle.Backdrop != null  && barRect.Height > 0)
			{
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop.Clone() as Backdrop;
				backdrop.IsInvertedY = true;
			}

			if (backdrop != null  ||  line != null)
			{
				shape = new GrapeCity.QuaveRen.Chart.Graphics.Shapes.Rectangle(line, backdrop, barRect);
				markerPointOut = markerPoint;
			}
			else
			{
				// With no shape, the marker point is reported as empty too.
				shape = null;
				markerPointOut = PointF.Empty;
			}
		}
	}
}
