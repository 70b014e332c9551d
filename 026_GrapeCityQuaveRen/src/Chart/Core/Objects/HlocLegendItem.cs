/*
 * Draws a legend entry whose marker is a high-low-open-close shape in the series' HLOC style. Like
 * the candle item, it passes no standard marker style to the base, enlarges the marker cell in
 * calcMarkerSize and builds the shape in getLegendMarker. A flag chosen at construction decides
 * whether the two inner levels are given real positions.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Serie;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Legend item with a high-low-open-close marker.
	/// </summary>
	internal sealed class HlocLegendItem : StdLegendItem
	{
		
		#region constructor

		private SeriesView seriesView;
		/// <summary>
		/// When false, getLegendMarker passes 0 for the last two values of the shape.
		/// </summary>
		private bool fullHLOC;

		public HlocLegendItem( SeriesView seriesView, string legendText, bool fullHLOC) :
            base( StdLegendMarkers.None, seriesView, legendText) {
            this.seriesView = seriesView;
			this.fullHLOC = fullHLOC;
		}
		#endregion

		/// <summary>
		/// High-low-open-close markers are taller than standard legend markers,
		/// so we override the function calcMarkerSize.
		/// </summary>
		/// <param name="cellHeight"></param>
		protected override void calcMarkerSize(int cellHeight)
		{
			// Five pixels taller than the candle marker; for cellHeight 20 this gives 24 wide by
			// 35 tall.
			markerSize = new Size(
				(int)(cellHeight * 1.2f + 0.5f), (int)(cellHeight * 1.5f + 0.5f + 5));
		}

		protected override Shape getLegendMarker( CustomLegendItem li, RectangleF rcMarker) {
			HLOCShape hlocShape = new HLOCShape();
			hlocShape.DrawStyle = seriesView.Style as SeriesStyleHLOC;

			// The first three values are the center x, top and bottom; the last two sit at one
			// third and two thirds of the height only when fullHLOC is set.
			hlocShape.SetValues(
				rcMarker.Left + rcMarker.Width / 2.0F,
				rcMarker.Top,
				rcMarker.Bottom,
				fullHLOC ? rcMarker.Top + rcMarker.Height / 3.0F : 0,
				fullHLOC ? rcMarker.Top + rcMarker.Height * 2 / 3.0F : 0);

			return hlocShape;
		}
	}
}
