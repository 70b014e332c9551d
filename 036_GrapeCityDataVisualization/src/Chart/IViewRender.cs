/*
 * Renders a given view through a renderer and a render context.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface IViewRender : IQueryInterface
    {
        void _render(IView view, IRender render, IRenderContext context);
    }
}
