/*
 * Turns a legend data model into a view. Linear models get a linear view, and itemized models with
 * items get an itemized view. An unavailable model, an itemized one with zero items, or any other
 * model kind yields null. `queryInterface` exposes the builder only under the exact name
 * "ILegendViewBuilder".
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _DefaultLegendViewBuilder : ILegendViewBuilder, IQueryInterface
	{
		public ILegendView _buildLegendView(IPlotAreaView plotAreaView, ILegendDataModel legend)
		{
			if (legend._getAvailable())
			{
				if (legend is ILinearLegendDataModel)
				{
					return _createLinearLegendView(plotAreaView, legend as ILinearLegendDataModel);
				}
				if (legend is IItemizedLegendDataModel)
				{
					IItemizedLegendDataModel legendModel = legend as IItemizedLegendDataModel;
					// An itemized legend with no items produces no view at all rather than an
					// empty one.
					if (legendModel._items().Count == 0)
					{
						return null;
					}
					return _createItemizedLegendView(plotAreaView, legendModel);
				}
			}
			return null;
		}

		/// <summary>
		/// Virtual, so a subclass can supply its own itemized view; linear view creation cannot be
		/// overridden.
		/// </summary>
		protected virtual ILegendView _createItemizedLegendView(IPlotAreaView plotAreaView, IItemizedLegendDataModel legendModel)
		{
			return new _ItemizedLegendView(plotAreaView, legendModel);
		}

		protected ILegendView _createLinearLegendView(IPlotAreaView plotAreaView, ILinearLegendDataModel legendModel)
		{
			return new _LinearLegendView(plotAreaView, legendModel);
		}

		public IQueryInterface queryInterface(string name)
		{
			if (name == "ILegendViewBuilder")
			{
				return this;
			}
			return null;
		}
	}
}
