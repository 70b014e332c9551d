/*
 * Sizes and places a rankflow category title label, letting the text option's fixed height and
 * maximum width override the space offered to it. Measuring narrows the suggested size before
 * handing off to the base label view. Layout measures at the capped width and passes the resulting
 * size to the shared default rankflow label layout policy.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.Options;

    using System;
    using GrapeCity.DataVisualization.TypeScript;
    using GrapeCity.DataVisualization.Options;

    public class _RankflowCategoryTitleView : _BaseRankflowLabelView<IRankflowPlotView> 
    {
        public _RankflowCategoryTitleView(IRankflowPlotView ownerView, string text, IRankflowPlotConfigTextOption textOption) : base(ownerView, text, textOption) { }

        /// <summary>
        /// A configured height is applied both before and after base measurement, so the reported
        /// height always equals the option. For example, a suggested 200x50 with maxWidth 120 and
        /// height 30 is measured at 120x30 and reports height 30.
        /// </summary>
        public override IRectangleViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            var measureSize = suggestedSize.clone();
            var height = _textOption?.height;
            var maxWidth = _textOption?.maxWidth;

            if (height.HasValue) { measureSize.height = height.Value; }
            if (maxWidth.HasValue) { measureSize.width = TypeScript.Math.min(measureSize.width, maxWidth.Value); }

            var result = base._measure(render, measureSize);
            if (height.HasValue) { result._size.height = height.Value; }

            return result;
        }

        public override void _layout(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var maxWidth = _textOption?.maxWidth;
            // The width is capped by maxWidth when it is set, and otherwise by a fixed fallback
            // from cy.d.
            var width = TypeScript.Math.min(rectangle.width, maxWidth.HasValue ? maxWidth.Value : cy.d(38));
            ISize iSize = default;
            if (iSize.width < width)
            {
                iSize = _measure(render, new _Size(width, cy.d(38)))._size;
                iSize.width = width;
            }
            // Only the height comes from measurement; the row keeps the rectangle's full width and
            // its top-left corner.
            var rf = new _Rectangle(rectangle.left, rectangle.top, rectangle.width, iSize.height);
            _DefaultRankflowLabelViewLayoutPolicy._defaultLayoutPolicy._layoutRankflowLableView(render, rf, context, this, iSize);
        }
    }
}
