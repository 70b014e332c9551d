/*
 * Splits a stock series' point views into overlay data slices so each price value can be handled
 * on its own. Multi-value HLOC encodings produce one slice per price, in the order high, low,
 * open, close. Any other case yields a single slice over all points.
 */
using System.Collections.Generic;
namespace GrapeCity.DataVisualization.Chart
{
    public class _StockOverlayDataSlicer : _CartesianOverlayDataSlicer {
        /// <summary>
        /// Each HLOC slice keeps only the points whose value for that price is a number, so a point
        /// with a NaN open still appears in the high, low and close slices. For example, with three
        /// points where one has a NaN low, the low slice holds two points and the other three
        /// slices hold three.
        /// </summary>
        protected override System.Collections.Generic.List<_CartesianOverlayDataSlice> _sliceValues(System.Collections.Generic.List<ICartesianPointView> pointViews, ICartesianSeriesView seriesView, IValueEncodingDefinition valueDefinition, bool multiValues) {
            System.Collections.Generic.List<_CartesianOverlayDataSlice> slices = new System.Collections.Generic.List<_CartesianOverlayDataSlice>();
            if(multiValues) {
                if(valueDefinition is IHlocStockValueEncodingDefinition) {
                    // The point views are read as stock points to reach their price fields, which
                    // relies on the HLOC encoding having produced _StockPointView instances.
                    System.Collections.Generic.List<_StockPointView> stockPoints = GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<_StockPointView>(pointViews);
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice[] { new _CartesianOverlayDataSlice(GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<ICartesianPointView>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<_StockPointView>(stockPoints, (_StockPointView point) => !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(point.high))), "", seriesView, false, false) });
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice[] { new _CartesianOverlayDataSlice(GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<ICartesianPointView>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<_StockPointView>(stockPoints, (_StockPointView point) => !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(point.low))), "", seriesView, false, false) });
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice[] { new _CartesianOverlayDataSlice(GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<ICartesianPointView>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<_StockPointView>(stockPoints, (_StockPointView point) => !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(point.open))), "", seriesView, false, false) });
                    GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice[] { new _CartesianOverlayDataSlice(GrapeCity.DataVisualization.TypeScript.ArrayExtension.asArray<ICartesianPointView>(GrapeCity.DataVisualization.TypeScript.ArrayExtension.filter<_StockPointView>(stockPoints, (_StockPointView point) => !GrapeCity.DataVisualization.TypeScript.Functions.isNaN(point.close))), "", seriesView, false, false) });
                    return slices;
                }
            }
            // Non-HLOC or single-value cases keep every point, NaN or not, and tag the slice with
            // the value definition's identifier.
            GrapeCity.DataVisualization.TypeScript.ArrayExtension.push<_CartesianOverlayDataSlice>(slices, new _CartesianOverlayDataSlice[] { new _CartesianOverlayDataSlice(pointViews, valueDefinition._getIdentifier(), seriesView, false, false) });
            return slices;
        }
    }
}
