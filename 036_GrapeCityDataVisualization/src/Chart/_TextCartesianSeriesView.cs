using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Provides members for the series of _TextCartesianSeriesView View model, which displays each point of series with text.
    /// </summary>
    public class _TextCartesianSeriesView:
        _BaseCartesianSeriesView<ICartesianGroupView,ITextCartesianPointView>,
        ITextCartesianSeriesView
    {
        /// <summary>
        /// Initializes a new instance of the _TextCartesianSeriesView class.
        /// </summary>
        /// <param name="ownerView">The owner cartesian group view of this cartesian series view.</param>
        /// <param name="data">The data model of this cartesian series view.</param>
        public _TextCartesianSeriesView(ICartesianGroupView ownerView, ICartesianSeriesDataModel data) : base(ownerView, data)
        {

        }

        protected override void _appendPointViews(List<ITextCartesianPointView> pointViews, ICartesianSeriesDataModel dataModel)
        {
            // Points whose view factory returns null are skipped, so the list can be shorter than
            // the data and indices stay contiguous.
            foreach (var data in dataModel.points())
            {
                var pointView = _createCartesianPointView(this, data);

                if (pointView != null)
                {
                    pointViews.push(pointView);
                }
            }
        }

        protected override ITextCartesianPointView _createCartesianPointView(ICartesianSeriesView seriesView, ICartesianPointDataModel data)
        {
            var yValue = data._group()._yValueDefinition();

            // A range y value (two values per point) has no single number to print, so such points
            // get no text view.
            if ((yValue as IRangeValueEncodingDefinition) != null)
            {
                return null;
            }

            // The index is the count of views created so far, which equals this point's position
            // among the kept points only because views are pushed in order as they are made.
            return new _TextCartesianPointView(seriesView, data, seriesView._getCartesianPointViews().Count);
        }
    }
}
