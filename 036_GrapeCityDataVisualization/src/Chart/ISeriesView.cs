/*
 * The view of one series within a plot, with hover, selection, identity and conditional formatting
 * behavior. It is laid out into a rectangle and walks its point views with a callback. It also
 * exposes its plot view, color, series style, detail value and two filter states: _isFiltered and
 * a settable _legendFiltered.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
  public interface ISeriesView : IView, IHoverView, ISelectingView, IIdentityView, ISupportConditionalFormattingRuleView
  {
    IRectangle _rectangle();

    IPlotView _getPlotView();

    bool _isFiltered();

    void _traversePointView<TContext>(ITraverseViewCallBack<IPointView, TContext> callback, TContext context) where TContext : ITraverseContext;

    IColor color { get; set; }

    bool _legendFiltered { get; set; }

    ISeriesStyleOption _getSeriesStyle();

    IDetailValue _getDetailValue();

    void _layout(IRender render, IRectangle rectangle, IRenderContext context);
  }
}
