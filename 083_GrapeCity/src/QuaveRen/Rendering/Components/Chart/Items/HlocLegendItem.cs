/*
 * Legend entry for high-low series. It draws an HLOC shape as the marker, carrying only the values
 * the chosen HiLoType includes, while the standard legend item lays out the text.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Allocations;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.DrawingForBuffering;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.TextSplitting;
using Shape = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape;
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items {
	internal class HlocLegendItem : StdLegendItem {
		/// <summary>
		/// Selects which extra values the marker carries: HiLo passes neither, HiLoClose only the
		/// last, and HiLoOpenClose both.
		/// </summary>
		public enum HiLoType {
			HiLo,
			HiLoClose,
			HiLoOpenClose,
		}
		private HiLoType type;
		private SeriesView seriesView;

		public HlocLegendItem(SeriesView seriesView, HiLoType type)
			: base(StdLegendMarkers.None, seriesView, seriesView.LegendText) {
			this.seriesView = seriesView;
			this.type = type;
		}

		/// <summary>
		/// Same tall marker as the candle item: 1.2 by 2 font heights, rounded to nearest.
		/// </summary>
		protected override void calcMarkerSize(float fontHeight) {
			markerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 2.0f + 0.5f));
		}

		/// <summary>
		/// Values the type does not use are passed as 0 rather than as a position inside the
		/// marker. The fourth value sits one third down the box and the fifth two thirds down.
		/// </summary>
		protected override Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker) {
			HLOCShape shape = new HLOCShape();
			shape.DrawStyle = seriesView.Style as SeriesStyleHLOC;
			shape.OverriddenWidth = rcMarker.Width;
			shape.SetValues(
				rcMarker.Left + rcMarker.Width / 2,
				rcMarker.Top,
				rcMarker.Bottom,
				type == HiLoType.HiLoOpenClose ? rcMarker.Top + rcMarker.Height / 3 : 0,
				(type == HiLoType.HiLoOpenClose || type == HiLoType.HiLoClose) ? rcMarker.Top + rcMarker.Height * 2 / 3 : 0);
			return shape;
		}
	}
}
