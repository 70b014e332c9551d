using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	/// <summary>
	/// PlotXYRenderer class.
	/// 
	/// This class is a descendant of <see cref="LineXY"/>
	/// and performs specific renderer calculations for 
	/// PlotXY series and as such must be inherited by the appropriate
	/// series and axis renderer classes.
	/// </summary>
	internal sealed class PlotXY : LineXY {

		/// <summary>
		/// PlotXY draws no connecting lines; this empty override leaves only the markers.
		/// </summary>
		protected override void DrawLineSegment(DrawingDevice device, Shape lineShape, PointF[] points) {}

		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			// The legend shows no marker symbol, just the series text.
			AbstractLegendItem item = new StdLegendItem(StdLegendMarkers.None, seriesView, seriesView.LegendText);
			return new AbstractLegendItem[] { item };
		}
	}
}
