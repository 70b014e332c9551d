/*
 * Series view for scatter plots that picks the kind of symbol point view from the current axis
 * mode.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ScatterCartesianSeriesView : _BaseCartesianSeriesView<ICartesianGroupView, ISymbolCartesianPointView>, IScatterCartesianSeriesView
    {
        public _ScatterCartesianSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel data)
            : base(ownerView, data)
        {
        }

        /// <summary>
        /// The index handed to each point view is the count of point views the given series view
        /// already holds. Cartesian mode gives xy symbol points, polar mode radial ones, and any
        /// other mode polygonal ones.
        /// </summary>
        protected override ISymbolCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            var coordinateMode = _getAxisMode();
            if (coordinateMode == Options.AxisMode.cartesian)
                return new _XySymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
            else if (coordinateMode == Options.AxisMode.polar)
                return new _RadialSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
            else
                return new _PolygonalSymbolCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count, null);
        }
    }
}
