/*
 * Draws open-high-low-close symbols. PrepareSeries builds an OhlcSymbol from the view's OhlcStyle
 * and keeps the view's series set. CalculateMarkerPoint then draws one symbol per point index from
 * four series read as open, high, low, close, and FinishSeries clears that state. Because of this,
 * CalculateMarkerPoint must only be called between PrepareSeries and FinishSeries.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Draw;

    internal class HiLoSeries : SeriesRenderer
    {
        protected SeriesDataCollection seriesData;
        protected OhlcSymbol ohlcDrawer;
        protected SeriesView2 currentSeriesView;

        protected override void PrepareSeries(ProjectedDeviceBase device, SeriesView2 seriesView)
        {
            var serSet = seriesView.SeriesSet;
            ohlcDrawer = new OhlcSymbol()
            {
                DrawStyle = seriesView.Style as OhlcStyle,
            };
            // Tick length is 40% of the X axis cell width, e.g. 25 for a cell of 62.5.
            ohlcDrawer.DrawStyle.TickLen = Layer.AxisX.CellWidth * 0.4f;
            seriesData = serSet;
            currentSeriesView = seriesView;
        }

        protected override void FinishSeries(ProjectedDeviceBase device, SeriesView2 seriesView)
        {
            ohlcDrawer = null;
            seriesData = null;
            currentSeriesView = null;
        }

        protected override void CalculateMarkerPoint(ProjectedDeviceBase device, float x, int i, out System.Drawing.PointF markerPoint)
        {
            ChartAxis2 axisY = Layer.AxisY;
            // A point with any of its four values null draws nothing and gets an empty marker
            // point.
            if (seriesData[0].IsNull(i) || seriesData[1].IsNull(i) || seriesData[2].IsNull(i) || seriesData[3].IsNull(i))
            {
                markerPoint = System.Drawing.PointF.Empty;
                return;
            }
            double open = axisY.ToWorldFromValue(seriesData[0][i]);
            double high = axisY.ToWorldFromValue(seriesData[1][i]);
            double low = axisY.ToWorldFromValue(seriesData[2][i]);
            double close = axisY.ToWorldFromValue(seriesData[3][i]);

            ohlcDrawer.SetValues(x, open, high, low, close);
            ohlcDrawer.Draw(device);

            // The marker is placed at the open value's world coordinate.
            markerPoint = new System.Drawing.PointF(x, (float)open);
        }

        public override int SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes idx)
        {
            switch (idx)
            {
                case GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count:
                    return 4;
                default:
                    return base.SeriesIndex(idx);
            }
        }

        /// <summary>
        /// SeriesIndex is virtual, so the legend follows the subclass: 4 series give HiLoOpenClose,
        /// while OpenCloseSeries' 3 give HiLoClose.
        /// </summary>
        public override LegendItem4[] CreateLegendItems(SeriesView2 seriesView)
        {
            HiLoLegendItem.HiLoType type;
            switch (SeriesIndex(GrapeCity.QuaveRen.Rendering.Components.Chart.Draw.SeriesIndexes.Count))
            {
                case 3:
                     type = HiLoLegendItem.HiLoType.HiLoClose;
                    break;
                case 4:
                     type = HiLoLegendItem.HiLoType.HiLoOpenClose;
                    break;
                default:
                     type = HiLoLegendItem.HiLoType.HiLo;
                    break;
            }
            var li = new HiLoLegendItem(seriesView, type);
            return new LegendItem4[] { li};
        }
    }
}
