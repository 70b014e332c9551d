/*
 * Places the title of a horizontal line parallel axis. _hAlign reads titlePosition from the
 * coordinate system's parallel axis option. _getClipping clips to the title rectangle only when
 * the text clearly overflows it. _layoutContent narrows the given rectangle to the measured text
 * height, at a top that depends on whether this axis is first or last among the coordinate
 * system's axes.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// 竖直方向布局的水平坐标轴标题
    /// </summary>
    public class _HorizontalLineParallelAxisTitleView : _BaseLineParallelAxisTitleView
    {
        public _HorizontalLineParallelAxisTitleView(ILineParallelAxisView axisView)
            : base(axisView)
        {
        }

        protected override HAlign _hAlign()
        {
            IParallelCoordinateSystemDefinition parallelCoordsDefinition = (IParallelCoordinateSystemDefinition)this._ownerView._getCoordinateSystemView()._getDefinition();

            // A missing option or a titlePosition of 0 gives left alignment; any other value gives
            // right.
            if ((parallelCoordsDefinition._getParallelAxisOption() != null ? parallelCoordsDefinition._getParallelAxisOption().titlePosition : 0) == 0)
            {
                return HAlign.left;
            }
            return HAlign.right;
        }

        protected override IRegion _getClipping()
        {
            ISize contentRect = this._textView()._getMeasureInfo()._size;
            IRectangle rect = this._rectangle();

            // Text more than 50 wider or taller than the rectangle is clipped to it. For example,
            // text 180 wide in a 120 wide rectangle overflows by 60 and is clipped, while an
            // overflow of 30 falls through to base clipping.
            if (contentRect.width - rect.width > 50)
            {
                return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height);
            }

            if (contentRect.height - rect.height > 50)
            {
                return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(rect.left, rect.top, rect.width, rect.height);
            }

            return base._getClipping();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            // The title height is taken from cached metrics rather than measured here.
            var metrResult = this._cachedMetricsResultWithSuggestedSize;
            double contentHeight = metrResult._size.height;
            IAxisView axisView = this._axisView();
            ICoordinateSystemView coordinateSystemView = axisView._getCoordinateSystemView();
            double rectTop;

            List<IParallelAxisView> parallelAxisViewList = new List<IParallelAxisView>();

            if (coordinateSystemView is IParallelCoordinateSystemView)
            {
                ((IParallelCoordinateSystemView)coordinateSystemView)._traverseAxisView<ITraverseContext>((obj1, traverseContext) =>
                {
                    parallelAxisViewList.push(new IParallelAxisView[] { obj1 });
                }, null);
            }

            // For the first and last axes the title sits above the axis top by a sixteenth of its
            // height. It is moved up when it would pass the rectangle bottom, then clamped to the
            // rectangle top. For axis top 100, height 32 and bottom 120, rectTop starts at 98 and
            // then moves to 88.
            if (axisView == parallelAxisViewList.@get(0) || axisView == parallelAxisViewList.@get(parallelAxisViewList.Count - 1))
            {
                rectTop = axisView._rectangle().top - contentHeight / 16;
                if (rectTop + contentHeight > rectangle.bottom)
                {
                    rectTop -= rectTop + contentHeight - rectangle.bottom;
                }
                if (rectTop < rectangle.top)
                {
                    rectTop = rectangle.top;
                }
            }
            else
            {
                // Interior axes offset the title by a sixteenth of the spare height; top 0, height
                // 200 and text height 40 give 10.
                rectTop = rectangle.top + (rectangle.height - contentHeight) / 16;
            }

            base._layoutContent(render, new _Rectangle(rectangle.left, rectTop, rectangle.width, contentHeight), context);
        }
    }
}
