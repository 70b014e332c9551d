/*
 * Provides the empty Cartesian plot view, which reuses the base Cartesian view but creates no
 * group views. Its builder constructs the view only when the definition is an
 * IEmptyCartesianPlotDefinition and the data is an ICartesianPlotDataModel, and returns null
 * otherwise.
 */
namespace GrapeCity.DataVisualization.Chart
{
	public class _EmptyCartesianPlotView : _BaseCartesianPlotView<IPlotListLayoutView, ICartesianGroupView, ICartesianSeriesView, ICartesianPointView>
	{
		public _EmptyCartesianPlotView(IPlotListLayoutView layoutView, ICartesianPlotDefinition definition, ICartesianPlotDataModel plotData)
			: base(layoutView, definition, plotData)
		{
		}

		protected override ICartesianGroupView _createCartesianGroupView(ICartesianGroupDataModel data, int index)
		{
			// Returns null for every group index and data model, so this view contributes no group
			// views.
			return null;
		}
	}

	internal class _EmptyCartesianPlotViewBuilder : IPlotViewBuilder
	{
		public IPlotView _buildPlotView(IPlotListLayoutView layoutView, IPlotDefinition plotDefinition, IPlotDataModel plotData)
		{
			if (plotDefinition is IEmptyCartesianPlotDefinition && plotData is ICartesianPlotDataModel)
			{
				return new _EmptyCartesianPlotView(layoutView, plotDefinition as IEmptyCartesianPlotDefinition, plotData as ICartesianPlotDataModel);
			}
			return null;
		}
	}
}
