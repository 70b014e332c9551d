/*
 * View of an axis title that can hover, is measured against a suggested size, is laid out in a
 * rectangle, and reports its rectangle and rotated rectangle.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisTitleView: IView, ILabelView, IHoverView
    {
        IRectangle _rectangle();

        void _layout(IRender render, IRectangle rectangle, IRenderContext context);

        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);

        _RectangleShape _rotatedRectangle();
    }
}
