/*
 * Draws a legend entry whose marker is a candlestick in the series' candle style. The base item is
 * built with no standard marker style, so its own switch produces nothing. This class enlarges the
 * marker cell through calcMarkerSize and supplies the shape through getLegendMarker, which the
 * inherited drawing code calls with the marker rectangle.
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
	/// Legend item with a candlestick marker.
	/// </summary>
	internal sealed class CandleLegendItem : StdLegendItem
    {
        #region constructor

        /// <summary>
        /// Kept so getLegendMarker can read the series style when the item is drawn.
        /// </summary>
        private SeriesView seriesView;

        public CandleLegendItem( SeriesView seriesView, string legendText) :
            base( StdLegendMarkers.None, seriesView, legendText) {
            this.seriesView = seriesView;
	    }
        /// <summary>
		/// Candlestick markers are taller than standard legend markers,
		/// so we override the function calcMarkerSize.
		/// </summary>
		/// <param name="cellHeight"></param>
		protected override void calcMarkerSize(int cellHeight)
		{
			// Adding 0.5 before the int cast rounds to nearest; for cellHeight 20 this gives 24
			// wide by 30 tall, against 12 tall for a standard marker.
			markerSize = new Size(
				(int)(cellHeight * 1.2f + 0.5f), (int)(cellHeight * 1.5f + 0.5f));
		}

        protected override Shape getLegendMarker( CustomLegendItem li, RectangleF rcMarker) {
            CandleStickShape candle = new CandleStickShape();
            // The as cast leaves DrawStyle null when the series style is not a candle style.
            candle.DrawStyle = seriesView.Style as SeriesStyleCandle;

            // Passes the rectangle's horizontal center, its top and bottom, and the points at one
            // third and two thirds of its height.
            candle.SetValues(
                rcMarker.Left + rcMarker.Width / 2.0F,
                rcMarker.Top,
                rcMarker.Bottom,
                rcMarker.Top + rcMarker.Height / 3.0F,
                rcMarker.Top + rcMarker.Height * 2 / 3.0F);

            return candle;
        }

        #endregion
    }
}
