/*
 * Generic form of the coordinate lookup: given x and y, it returns a related view model of type T.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IQueryShowViewModel<T> : IViewModel, IModel, IQueryInterface
    {
        T _queryRelatedViewModel(double x, double y);
    }
}
