/*
 * Legend entry for a candlestick series. It passes StdLegendMarkers.None to the base and keeps the
 * series view, then swaps the base's taller marker box and its line or area shape for a
 * candlestick shape. That shape takes the series' candle style and fills the marker rectangle.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents Standard Legend item for Candle mode 
	/// (combines open close and high low lines into one legend marker).
	/// </summary>
	internal class CandleLegendItem : StdLegendItem
	{
		private SeriesView seriesView;
		public CandleLegendItem(SeriesView seriesView):
			base(StdLegendMarkers.None, seriesView, seriesView.LegendText)
		{
			this.seriesView = seriesView;
		}

		protected override void calcMarkerSize(float fontHeight)
		{
			// Marker is 1.2 font heights wide and 2 high, rounded to the nearest whole unit; a
			// font height of 100 gives 120 by 200.
			base.markerSize = new Size((int)(fontHeight * 1.2f + 0.5f),(int)(fontHeight * 2f + 0.5f));
		}

		protected override GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker)
		{
			CandleStickShape cS = new CandleStickShape();
			cS.DrawStyle = this.seriesView.Style as SeriesStyleCandle;
			cS.OverriddenWidth = rcMarker.Width;
			// Arguments are centre x, top, bottom, then the one-third and two-thirds heights; top
			// 0 and height 300 give 0, 300, 100 and 200.
			cS.SetValues(rcMarker.Left + rcMarker.Width / 2, rcMarker.Top, rcMarker.Bottom,
				rcMarker.Top + rcMarker.Height / 3, rcMarker.Top + rcMarker.Height * 2 / 3);
			return cS;
		}
	}
}
