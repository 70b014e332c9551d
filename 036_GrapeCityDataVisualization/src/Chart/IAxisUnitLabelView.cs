/*
 * Label view for an axis unit label that exposes its unit label option and rotated rectangle, and
 * has the same measure and layout signatures as the axis title view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    /** @interface
  */
    public interface IAxisUnitLabelView : ILabelView
    {
        GrapeCity.DataVisualization.Options.IUnitLabelOption _getOption();
        _RectangleShape _getRotatedRectangle();

        IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize);
        void _layout(IRender render, IRectangle rectangle, IRenderContext context);
    }
}
