/*
 * Draws a series as a polyline through its plotted points, using the line legend marker.
 */
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class PlotLine : PlotBase
	{    
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			return stdCreateLegendItems(seriesView, StdLegendMarkers.Line);
		}

		protected override	void drawLine(DrawingDevice device, List<PointF> linePath, SeriesView sv)
		{
			SeriesStyle ser=sv.Style as SeriesStyle;
			// Needs at least two points and a style with a line, and is also skipped when the
			// border line's weight is zero.
			if (ser != null && ser.Line != null && linePath.Count>=2)
			{
				if(ser.BorderLine.Weight!=0)
					device.Draw(new Polyline(ser.Line, linePath.ToArray()));
			}
		}
	}
}
