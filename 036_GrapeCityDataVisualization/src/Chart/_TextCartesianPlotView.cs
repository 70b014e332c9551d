/*
 * Plot view for text charts: it creates a text group view for each group data model and renders
 * data labels with the default data labels renderer.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TextCartesianPlotView<TOwnerView> : _BaseCartesianPlotView<TOwnerView, ICartesianGroupView, ICartesianSeriesView, ICartesianPointView>, ITextCartesianPlotView where TOwnerView : IPlotListLayoutView
    {
        public _TextCartesianPlotView(TOwnerView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData) : base(layoutView, definition, plotData)
        {
        }

        protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
        {
            return new _TextCartesianGroupView(this, data);
        }

        public override IDataLabelsRender _getDataLabelsRender()
        {
            return new _DefaultDataLabelsRender((ITextCartesianPlotView)this);
        }
    }
}
