/*
 * Queryable factory that builds a view size policy for a layout view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IViewSizePolicyBuilder : IQueryInterface
    {
        IViewSizePolicy build(ILayoutView layoutView);
    }
}
