/*
 * A view model that can tell whether it contains a given point.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IShowViewModel: IViewModel
    {
        bool contains(IPoint point);
    }
}
