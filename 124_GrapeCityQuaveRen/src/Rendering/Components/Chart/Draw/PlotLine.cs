/*
 * Draws each unbroken run of a category-based line chart as a flat polyline in the plane that
 * PlotBase has positioned for the series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class PlotLine : PlotBase
	{

		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			return stdCreateLegendItems( seriesView, StdLegendMarkers.Line );
		}

		protected override void drawLine( DrawingDevice device, System.Collections.Generic.List<PointF> linePath, SeriesView sv )
		{
			SeriesStyle style = sv.Style as SeriesStyle;
			// Nothing is drawn for a non-line style, a missing line style, a run shorter than two
			// points, or a border line weight of zero.
			if ( style == null || style.Line == null || linePath.Count < 2 || style.BorderLine.Weight == 0 )
				return;

			device.Draw( new Polyline( style.Line, linePath.ToArray() ) );
		}
	}
}
