/*
 * Legend entry for candlestick series. It keeps the standard legend item's measuring and text
 * drawing, but draws a small candlestick in the series' candle style as its marker.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Allocations;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.TextSplitting;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal class CandleLegendItem : StdLegendItem {
		private SeriesView seriesView;

		public CandleLegendItem(SeriesView seriesView)
			: base(StdLegendMarkers.None, seriesView, seriesView.LegendText) {
			this.seriesView = seriesView;
		}

		/// <summary>
		/// The marker is 1.2 font heights wide and 2 high, twice the standard item's height,
		/// rounded to nearest. For example, fontHeight 100 gives 120 × 200.
		/// </summary>
		protected override void calcMarkerSize(float fontHeight) {
			markerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 2.0f + 0.5f));
		}

		/// <summary>
		/// Passes the centre x, the marker's top and bottom, and the points one and two thirds down
		/// its height. DrawStyle is null when the series style is not a candle style.
		/// </summary>
		protected override Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker) {
			CandleStickShape shape = new CandleStickShape();
			shape.DrawStyle = seriesView.Style as SeriesStyleCandle;
			shape.OverriddenWidth = rcMarker.Width;
			shape.SetValues(
				rcMarker.Left + rcMarker.Width / 2,
				rcMarker.Top,
				rcMarker.Bottom,
				rcMarker.Top + rcMarker.Height / 3,
				rcMarker.Top + rcMarker.Height * 2 / 3);
			return shape;
		}
	}
}
