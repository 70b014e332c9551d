/*
 * Casts a view model to the plot-area model or view interface only when queryInterface reports
 * that interface by name, and otherwise returns null.
 */
#pragma warning disable 1591

namespace GrapeCity.DataVisualization.Chart
{
	public class _PlotAreaViewModelUtility
	{
		public static IPlotAreaModel _toPlotAreaModel(IViewModel model)
		{
			// A null model throws here instead of returning null.
			var ii = model.queryInterface(nameof(IPlotAreaModel));
			if (ii != null)
			{
				return model as IPlotAreaModel;
			}
			else
			{
				return null;
			}
		}    

		public static IPlotAreaView _toPlotAreaView(IViewModel model)
		{
			var ii = model.queryInterface(nameof(IPlotAreaView));
			if (ii != null)
			{
				return model as IPlotAreaView;
			}
			else
			{
				return null;
			}
		}    
	}
}
