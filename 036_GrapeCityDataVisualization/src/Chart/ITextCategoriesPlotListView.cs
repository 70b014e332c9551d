/*
 * A scrollable plot list that renders its cartesian system, reports whether it can scroll, and
 * gives its logical size.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public interface ITextCategoriesPlotListView: IPlotListView,IScrollableView
    {
        void _renderCartesianSystem(IRender render, IRenderContext context);

        bool _canScroll();

        ISize _getLogicSize();
    }
}
