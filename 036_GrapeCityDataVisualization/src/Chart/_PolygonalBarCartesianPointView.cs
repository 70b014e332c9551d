/*
 * A radial bar point view for polygonal axis mode. It differs from its base only in each bar's x
 * extent and in the data label view it creates. The bar spans 0.47 of width on each side of xValue
 * plus xOffset, and barWidth is not used.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PolygonalBarCartesianPointView : _BarRadialCartesianPointView
    {
        public _PolygonalBarCartesianPointView(
            ICartesianSeriesView ownerView,
            ICartesianPointDataModel data,
            int index,
            IQueryInterface pointViewLayout,
            IPointStyleBuilder pointStyleBuilder
        ) : base(
                ownerView,
                data,
                index,
                pointViewLayout,
                pointStyleBuilder
            )
        {
        }

        /// <summary>
        /// For example, xValue 10, xOffset 0 and width 2 give a minimum of 9.06 and a maximum of
        /// 10.94.
        /// </summary>
        protected override double _getMinXValue(double xValue, double xOffset, double width, double barWidth)
        {
            return xValue + xOffset - width * 0.47;
        }

        protected override double _getMaxXValue(double xValue, double xOffset, double width, double barWidth)
        {
            return xValue + xOffset + width * 0.47;
        }

        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            var dataLabel = _dataLabel();
            if (dataLabel != null)
                return new _BarPolygonalCartesianPointDataLabelView(this, dataLabel, option);
            return null;
        }
    }
}
