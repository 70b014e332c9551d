/*
 * A bar point view for range data: the lower and upper values come from the point's range data
 * model and are exposed through ICartesianRangePointModel, while layout and drawing are inherited
 * from the plain bar view.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RangeBarCartesianPointView : _BarXyCartesianPointView,
      ICartesianRangePointModel
    {
        public _RangeBarCartesianPointView(
            ICartesianSeriesView ownerView,
            IRangeValuePointDataModel data,
            int index,
            IQueryInterface pointViewLayout,
            IPointStyleBuilder pointStyleBuilder) : base(ownerView, data, index, pointViewLayout, pointStyleBuilder)
        {
        }

        protected IRangeValuePointDataModel _getCartesianRangeValuePointDataModel()
        {
            return (_data as IRangeValuePointDataModel);
        }

        /// <summary>
        /// Both lower and upper return null when the data model is not an
        /// IRangeValuePointDataModel.
        /// </summary>
        public DataValueType lower
        {
            get
            {
                var cartesianPointDataModel = _getCartesianRangeValuePointDataModel();
                if (cartesianPointDataModel != null)
                    return cartesianPointDataModel.lower;
                return null;
            }
        }

        public DataValueType upper
        {
            get
            {
                var cartesianPointDataModel = _getCartesianRangeValuePointDataModel();
                if (cartesianPointDataModel != null)
                    return cartesianPointDataModel.upper;
                return null;
            }
        }

        public override IQueryInterface queryInterface(string name)
        {
            // A lookup by name returns this view for "ICartesianRangePointModel" and passes every
            // other name to the base.
            if (name == "ICartesianRangePointModel")
                return this;

            return base.queryInterface(name);

        }
    }
}
