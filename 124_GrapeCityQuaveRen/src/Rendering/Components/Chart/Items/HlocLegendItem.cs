/*
 * Legend entry for a high-low series in one of three modes. It draws a single HLOC shape in the
 * series' HLOC style and leaves out whichever open and close ticks the mode lacks. The marker box
 * is taller than the base's so the ticks have room.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Items
{
	/// <summary>
	/// Represents Standard Legend item for Hi-Lo, Hi-Lo-Close and Hi-Lo-Close-Open mode 
	/// (draw as one legend marker the following viewes of one series view).
	/// </summary>
	internal class HlocLegendItem : StdLegendItem
	{
		/// <summary>
		/// Picks which of the open and close values the marker is given; the high-low line is
		/// always drawn.
		/// </summary>
		public enum HiLoType
		{
			HiLo,
			HiLoClose,
			HiLoOpenClose
		}
		
		private SeriesView seriesView;
		private HiLoType type;

		public HlocLegendItem(SeriesView seriesView, HiLoType type) :
			base(StdLegendMarkers.None, seriesView, seriesView.LegendText)
		{
			this.seriesView = seriesView;
			this.type = type;
		}
	
		protected override void calcMarkerSize(float fontHeight)
		{
			// Same box as the candle entry: 1.2 by 2 font heights, so font height 100 gives 120 by
			// 200.
			base.markerSize = new Size((int)(fontHeight * 1.2f + 0.5f), (int)(fontHeight * 2f + 0.5f));
		}

		protected override GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shape getLegendMarker(CustomLegendItem li, RectangleF rcMarker)
		{
			HLOCShape hloc = new HLOCShape();
			hloc.DrawStyle = this.seriesView.Style as SeriesStyleHLOC;
			hloc.OverriddenWidth = rcMarker.Width;
			// Open and close are passed as 0 when the mode lacks them. HiLo gets 0 for both.
			// HiLoClose gets only the two-thirds height. HiLoOpenClose gets the one-third and
			// two-thirds heights.
			hloc.SetValues(rcMarker.Left + rcMarker.Width / 2, rcMarker.Top, rcMarker.Bottom,
				type == HiLoType.HiLoOpenClose? rcMarker.Top + rcMarker.Height / 3 : 0,
				type == HiLoType.HiLoClose || type == HiLoType.HiLoOpenClose
					? rcMarker.Top + rcMarker.Height * 2 / 3 : 0);
			return hloc;
		}
	}
}
