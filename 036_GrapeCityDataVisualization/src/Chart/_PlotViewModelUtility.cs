/*
 * Converts a view model to a plot, series or point interface. Each conversion returns null unless
 * the model's queryInterface reports support for the requested key.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotViewModelUtility
    {
        public static IPlotModel _toPlotModel(IViewModel model)
        {
            if (model.queryInterface(cz.j("", 58541)) == null)
            {
                return null;
            }

            // Even when queryInterface succeeds, the as cast yields null if the object does not
            // implement IPlotModel.
            return model as IPlotModel;
        }

        public static IPlotView _toPlotView(IViewModel model)
        {
            if (model.queryInterface(cz.j("", 63333)) == null)
            {
                return null;
            }

            return model as IPlotView;
        }

        public static ISeriesView _toSeriesView(IViewModel model)
        {
            if (model.queryInterface(cz.j("", 61949)) == null)
            {
                return null;
            }

            return model as ISeriesView;
        }

        public static IPointView _toPointView(IViewModel model)
        {
            if (model.queryInterface(cz.j("", 58079)) == null)
            {
                return null;
            }

            return model as IPointView;
        }
    }
}
