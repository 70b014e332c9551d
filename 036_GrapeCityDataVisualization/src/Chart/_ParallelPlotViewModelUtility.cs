
/*
 * Converts a view model to the parallel series or point interface. It returns null when
 * queryInterface does not report that interface, and the `as` cast also yields null if the model
 * does not implement it.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ParallelPlotViewModelUtility
    {
        public static IParallelSeriesModel _toParallelSeriesModel(IViewModel model)
        {
            if (model.queryInterface(PropertyName.parallelSeriesModel) == null)
            {
                return null;
            }
            return model as IParallelSeriesModel;
        }

        public static IParallelPointModel _toParallelPointModel(IViewModel model)
        {
            if (model.queryInterface(PropertyName.parallelPointModel) == null)
            {
                return null;
            }
            return model as IParallelPointModel;
        }

    }
}
