/*
 * Turns the XY line renderer into a scatter plot, keeping the placement of point markers but
 * drawing no connecting lines.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal sealed class PlotXY : LineXY
	{
		protected override void DrawLineSegment( DrawingDevice device, Shape lineShape, PointF[] points )
		{
			// No connecting lines are drawn for this chart type
		}
		/// <summary>
		/// The legend entry carries no marker of its own.
		/// </summary>
		public override AbstractLegendItem[] CreateLegendItems( SeriesView seriesView )
		{
			StdLegendItem li = new StdLegendItem( StdLegendMarkers.None, seriesView, seriesView.LegendText );
			return new AbstractLegendItem[] { li };
		}
	}
}
