/*
 * Converts view models to cartesian series or point interfaces, giving null unless the model's
 * queryInterface reports that interface name.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianPlotViewModelUtility
    {
        public static ICartesianSeriesModel _toCartesianSeriesModel(IViewModel model)
        {
            // A null model throws here; a non-null queryInterface result still yields null if the
            // object does not implement the interface.
            return model.queryInterface("ICartesianSeriesModel") != null ? (model as ICartesianSeriesModel) : null;
        }

        public static ICartesianPointModel _toCartesianPointModel(IViewModel model)
        {
            return model.queryInterface("ICartesianPointModel") != null ? (model as ICartesianPointModel) : null;
        }
    }
}
