/*
 * A view model that hit-tests a point and supplies tooltip content.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IShowTooltipModel : IViewModel
    {
        bool contains(IPoint point);

        ITooltipContent _tooltipContent();
    }
}
