/*
 * Bar cartesian plot view for waterfall charts. It builds a waterfall group view for each group
 * data model and treats bars as rectangles only in XY axis mode.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    public class _WaterfallPlotView<TOwnerView> : _BarCartesianPlotView<TOwnerView>, IWaterfallPlotView, IPlotView, IView, IQueryInterface, IIdentityView, IViewModel, IModel where TOwnerView: IPlotListLayoutView
    {
        public _WaterfallPlotView(TOwnerView layoutView, IWaterfallPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            // Each group data model gets a _WaterfallGroupView owned by this view, whatever its
            // index.
            return new _WaterfallGroupView(this, data);
        }

        public IWaterfallPlotDefinition _getWaterfallPlotDefinition()
        {
            // Gives null if the stored definition doesn't implement IWaterfallPlotDefinition.
            return this._definition as IWaterfallPlotDefinition;
        }

        
        public override bool _isRectangleBar()
        {
            // Polar and Radial modes give false, so bars there are not drawn as rectangles.
            return this._getAxisMode() == AxisMode.XY;
        }
    }
}
