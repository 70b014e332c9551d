/*
 * A view model that, given x and y coordinates, returns the related IShowTooltipModel.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IQueryShowTooltipModel : IViewModel, IModel, IQueryInterface
    {
        IShowTooltipModel queryRelatedTooltipViewModel(double x, double y);
    }
}
