/*
 * Turns a stock overlay slice into x and y arrays for trendline fitting. extract walks the slice's
 * stock point views, skips filtered ones and reads one price component per point through
 * getYValue. It keeps each point's x value, y value and point view at the same index in three
 * lists.
 */
using System;
using System.Collections.Generic;

using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    using Dict = System.Collections.Generic.Dictionary<string, object>;
    using Number = System.Double;

    public class _StockPointDataExtractor
    {
        public static IXyPoints extract(ICartesianPlotView plotView, _CartesianOverlayDataSlice slice, string stockField)
        {
            var arr = slice._pointViews().asArray<IStockPointView>();
            // With no point views there is no data, and null is returned rather than empty lists.
            if (arr == null || arr.Count == 0) return null;

            var xs = new List<Number?>();
            var ys = new List<Number?>();
            var points = new List<ICartesianPointView>();

            foreach (var pv in arr)
            {
                if (pv._isFiltered()) continue;

                var yValue = _StockPointDataExtractor.getYValue(plotView, pv, stockField);
                // A point without a usable y is left out of all three lists, so the lists stay the
                // same length.
                if (yValue == null) continue;

                xs.push(_CartesianPointDataExtractor.getAxisXValue(pv));
                ys.push(yValue);
                points.push(pv);
            }

            return new XyPoints { xs = xs, ys = ys, points = points };
        }

        private static Number? getYValue(ICartesianPlotView view, IStockPointView point , string stockField)
        {
            Number? yValue = null;

            if(stockField == "high") {
                yValue = point.high;
            } else if (stockField == "low") {
                yValue = point.low;
            } else if (stockField == "open") {
                yValue = point.open;
            } else if (stockField == "close") {
                yValue = point.close;
            }

            // A missing component becomes 0 when the plot shows nulls as zero, and so does a field
            // name other than high, low, open or close. For example, a point with no close yields
            // y = 0 under ShowNulls.Zero; otherwise extract skips it.
            if (yValue == null && view._showNulls() == ShowNulls.Zero)
                return 0;

            return yValue;
        }
    }
}
