/*
 * A radial symbol point view whose only difference is that its data label is shown by a polygonal
 * symbol data label view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalSymbolCartesianPointView : _RadialSymbolCartesianPointView
    {
        public _PolygonalSymbolCartesianPointView(ICartesianSeriesView plotView,
            ICartesianPointDataModel data,
            int index,
            IPointStyleBuilder pointStyleBuilder = default)
           : base(plotView, data, index, pointStyleBuilder) {
        }

        /// <summary>
        /// Returns null, so that no label view is created, when the point has no data label.
        /// </summary>
        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option) {
            var dataLabel = _dataLabel();
            if (dataLabel != null) {
                return new _SymbolPolygonalCartesianPointDataLabelView(this, dataLabel, option);
            }
            return null;
        }
    }
}
