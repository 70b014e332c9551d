/*
 * Legend content view that hands measuring, layout, drawing and hit testing for a linear legend to
 * the axis view it is built with. The base class draws its own inner content before the axis does,
 * and hit tests fall back to the base only when the axis finds nothing.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _LinearLegendContentView : _LegendContentView
    {
        readonly _BaseLegendAxisView _legendAxisView;

        public _LinearLegendContentView(ILegendView legendView, _BaseLegendAxisView legendAxisView)
            : base(legendView)
        {
            this._legendAxisView = legendAxisView;
        }

        /// <summary>
        /// The size comes only from the axis view; the suggested size is passed through unchanged.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            return this._legendAxisView._measure(render, suggestedSize);
        }

        protected override void _renderInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            base._renderInnerContent(render, rectangle, context);

            this._legendAxisView._render(render, context);
        }

        protected override HitTestResult _hitTestContent(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            var result = this._legendAxisView._hitTest(point, currentZLevel, prediction);
            if (result != null)
            {
                return result;
            }

            // A hit on the axis takes priority over any hit on base content.
            return base._hitTestContent(point, currentZLevel, prediction);
        }

        protected override void _layoutInnerContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // Layout is handed entirely to the axis view; the base layout is not called.
            this._legendAxisView._layout(rectangle);
        }
    }
}
