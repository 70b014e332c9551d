/*
 * Draws a line series in 3D as a ribbon along the series path. Width, thickness, line and fill
 * come from a 3D area style, and series with any other style are skipped.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using Line = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Line;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// Line3D class.
	/// 
	/// This class is a descendant of <see cref="PlotBase"/>
	/// and performs specific 3D renderer calculations for 
	/// Line3D series and as such must be inherited by the appropriate
	/// series and axis renderer classes.
	/// </summary>
	internal class Line3D : PlotBase {
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView) {
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
		}

		protected override void drawLine(DrawingDevice device, List<PointF> fillPath, SeriesView sv)
		{
			SeriesStyleArea3D seriesStyle = sv.Style as SeriesStyleArea3D;
			if (seriesStyle == null)
				return;

			if (fillPath.Count < 2)
				return;

			int pointNumber = fillPath.Count;
			int startIndex = 0;

			// Fill paths can end with vertical edges, so when the last two or first two points
			// share X, that end point is dropped. Example: (0,0),(0,5),(10,7),(10,0) becomes
			// (0,5),(10,7).
			if (fillPath[pointNumber - 1].X == fillPath[pointNumber - 2].X) 
				pointNumber --;

			if (fillPath[0].X == fillPath[1].X) {	
				pointNumber--;
				startIndex = 1;
			}

			// Fewer than two remaining points means nothing is drawn.
			if (pointNumber < 2)
				return;

			PointF[] drawPath = new PointF[pointNumber];
			for (int i = 0; i < pointNumber; i++) {
				drawPath[i] = fillPath[i + startIndex];
			}

			Backdrop backdrop = null;
			// A dedicated line backdrop takes precedence over the general backdrop.
			if (seriesStyle.LineBackdrop != null)
				backdrop = seriesStyle.LineBackdrop.GraphicsBackdrop;
			else if (seriesStyle.Backdrop != null)
				backdrop = seriesStyle.Backdrop.GraphicsBackdrop;

			// Width is scaled by ShrinkRatio.
			Graphics.Shapes.Line3D areaShape = new Graphics.Shapes.Line3D(seriesStyle.Line, backdrop, ShrinkRatio * seriesStyle.Width, seriesStyle.Thickness, drawPath);

			// An invisible border is dropped, so the ribbon is drawn only when it has a visible
			// line or a fill.
			if (GraphicUtils.LineIsNullOrInvisible(areaShape.LineStyle))
				areaShape.LineStyle = null;

			if (areaShape.LineStyle != null || areaShape.FillStyle != null)
				device.Draw(areaShape);
		}
		
		/// <summary>
		/// Uses the 3D style's width when present, otherwise the base width.
		/// </summary>
		protected override float getWidth(SeriesView sv)
		{
			SeriesStyleArea3D style = sv.Style as SeriesStyleArea3D;
			return style == null ? base.getWidth(sv) : style.Width;
		}
	}
}
