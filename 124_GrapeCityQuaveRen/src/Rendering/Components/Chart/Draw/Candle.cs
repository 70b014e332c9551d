using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    /// <summary>
    /// Candle stick chart.
    /// </summary>
    internal class Candle : FinancialBase
    {
        #region Fields
        /// <summary>
        /// Stores the reference to the data series collection.
        /// </summary>
        private DataProxyCollection _dataSet = null;
        /// <summary>
        /// The renderer that will be used to draw a candle stick.
        /// </summary>
        private CandleStickShape _candleShape = null;
        /// <summary>
        /// Each of these fields is only valid between beforeDrawSeriesView and afterDrawSeriesView.
        /// </summary>
        private SeriesView _seriesView = null;
        #endregion
        #region Overrides
        /// <summary>
        /// Prepare the DataSet.
        /// </summary>
        /// <param name="device">The device graphics.</param>
        /// <param name="seriesView">The series view to draw.</param>
        protected override void beforeDrawSeriesView(DrawingDevice device, SeriesView seriesView)
        {
            _dataSet = seriesView.SeriesSet;
            _candleShape = new CandleStickShape();
            _candleShape.DrawStyle = seriesView.Style as SeriesStyleCandle;
            // Body width is 80% of one X cell, e.g. a cell of 10 gives a body of 8.
            _candleShape.DrawStyle.BodyWidth = Layer.AxisX.CellWidth * 0.4f * 2;
            _seriesView = seriesView;
        }

        /// <summary>
        /// Reset the DataSet.
        /// </summary>
        /// <param name="device">The device graphics.</param>
        /// <param name="seriesView">The series view to draw.</param>
        protected override void afterDrawSeriesView(DrawingDevice device, SeriesView seriesView)
        {
            // Releases per-series state so nothing from one series carries into the next.
            _dataSet = null;
            _candleShape = null;
            _seriesView = null;
        }

        /// <summary>
        /// Draw a candle stick.
        /// </summary>
        /// <param name="device">The device graphics.</param>
        /// <param name="x">The center of the point[i-1] and the point[i].</param>
        /// <param name="i">Index within the series set.</param>
        /// <param name="markerPoint">The location of the point[i].</param>
        protected override void drawSeriesPoint(DrawingDevice device, float x, int i, out PointF markerPoint)
        {
            // A candle with any null value among its four series is skipped, with an empty marker
            // point.
            if (_dataSet[0].IsNull(i) || _dataSet[1].IsNull(i) || _dataSet[2].IsNull(i) || _dataSet[3].IsNull(i))
            {
                markerPoint = PointF.Empty;
                return;
            }
            double y0 = Layer.AxisY.ToWorldFromValue(_dataSet[0][i]);
            double y1 = Layer.AxisY.ToWorldFromValue(_dataSet[1][i]);
            double y2 = Layer.AxisY.ToWorldFromValue(_dataSet[2][i]);
            double y3 = Layer.AxisY.ToWorldFromValue(_dataSet[3][i]);
            // centery is calculated but never read.
            double centery = Layer.AxisY.ToWorldFromValue(y0);
            _candleShape.SetValues(x, y0, y1, y2, y3);
            _candleShape.Draw(device);
            // The marker sits at the first series value of the candle.
            markerPoint = new PointF(x, (float)y0);
        }
        /// <summary>
        /// Returns the index of specified series.
        /// </summary>
        public override int SeriesIndex(SeriesIndexes idx)
        {
            // Candles need four value series; any other index is resolved by the base class.
            if (idx == SeriesIndexes.Count)
                return 4;
            return base.SeriesIndex(idx);
        }

        #endregion

        #region Public Functions

		/// <summary>
		/// Create a set of instances of <see cref="AbstractLegendItem"/> 
		/// to show the series in legend.
		/// </summary>
		/// <param name="seriesView">Series view to create legend items for.</param>
		/// <returns>Created instances.</returns>
		public override AbstractLegendItem[] CreateLegendItems(SeriesView seriesView)
		{
			AbstractLegendItem ali = new CandleLegendItem(seriesView);
			return new AbstractLegendItem[] {ali};
		}

		#endregion
    }
}
