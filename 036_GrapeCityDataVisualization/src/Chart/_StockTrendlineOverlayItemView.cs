/*
 * Stock variants of the two cartesian trendline item views: one for discrete-point trendlines such
 * as moving averages, and one for fitted functions that carry a forecast option. Each keeps its
 * base behaviour and replaces only data extraction, so values are read from stock points rather
 * than as plain cartesian values.
 */
using System;

using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    using Number = System.Double;

    public class _StockDiscretePointTrendlineOverlayItemView : _CartesianDiscretePointTrendlineOverlayItemView
    {
        public _StockDiscretePointTrendlineOverlayItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, DiscretePointTrendline trendLine)
            : base(overlayView, overlayGroupView, slice, trendLine)
        {
        }

        protected override IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            // The slice's value field names the price component to read. The owning overlay view's
            // plot view supplies the show-nulls setting used during extraction.
            return _StockPointDataExtractor
                .extract(
                    _cartesianTrendlineOverlayView()._getCartesianPlotView(),
                    slice,
                    slice._valueField()
                );
        }
    }

    public class _StockFunctionalTrendlineOverlayItemView : _CartesianFunctionalTrendlineOverlayItemView
    {
        public _StockFunctionalTrendlineOverlayItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, _FunctionalTrendline trendLine, ITrendlineForecastOption forecast)
            : base(overlayView, overlayGroupView, slice, trendLine, forecast)
        {
        }

        protected override IXyPoints _extractData(_CartesianOverlayDataSlice slice)
        {
            // Uses the same extraction as the discrete variant, so both kinds of trendline fit
            // identical x and y data for a given slice.
            return _StockPointDataExtractor
                .extract(
                    _cartesianTrendlineOverlayView()._getCartesianPlotView(),
                    slice,
                    slice._valueField()
                );
        }
    }
}
