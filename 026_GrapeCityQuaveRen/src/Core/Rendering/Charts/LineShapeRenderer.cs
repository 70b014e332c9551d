/*
 * Builds a curved 3D ribbon for line series styles and draws it over the projected points. The
 * ribbon width is capped at the layer depth times its scale. A non-line style yields no shape,
 * which the draw step skips, as it does point arrays with fewer than two entries.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Draws range series as curved 3D ribbons.
	/// </summary>
	internal sealed class LineShapeRenderer : RangeSeriesBase
	{
		protected override ChartShape CreateLineShape(SeriesStyle2 style)
		{
			LineSeriesStyle lineStyle = style as LineSeriesStyle;
			float width = lineStyle != null ? Math.Min(lineStyle.Width, Layer.depth * Layer.depthScale) : 0f;
			ChartShape shape = null;
			if (lineStyle != null)
				shape = new CurvedRibbon3D(lineStyle.Line, lineStyle.Backdrop?.GraphicsBackdrop, width, lineStyle.Tension, null);
			return shape;
		}

		protected override void DrawLineShape(ProjectedDeviceBase device, ChartShape lineShape, PointF[] points)
		{
			CurvedRibbon3D ribbon = lineShape as CurvedRibbon3D;
			if (ribbon == null || points.Length <= 1)
				return;
			ribbon.PointData = points;
			device.Draw(ribbon);
		}
	}
}
