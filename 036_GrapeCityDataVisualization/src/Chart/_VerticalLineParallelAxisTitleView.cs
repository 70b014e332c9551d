/*
 * Title view for a vertical axis in a parallel coordinate system. It aligns the title at the
 * bottom or the top, depending on the parallel axis title position. It clips the title to the axis
 * rectangle when the text is much larger than that rectangle. During layout it places the title
 * horizontally, depending on whether its axis is the first, the last or an inner axis.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _VerticalLineParallelAxisTitleView : _BaseLineParallelAxisTitleView
    {
        public _VerticalLineParallelAxisTitleView(ILineParallelAxisView axisView) : base(axisView)
        {
        }

        protected override VAlign _vAlign()
        {
            var _defintion = (IParallelCoordinateSystemDefinition)this._axisView()._getCoordinateSystemView()._getDefinition();

            // With no parallel axis option the title position counts as start, which puts the
            // title at the bottom.
            if ((_defintion._getParallelAxisOption()?.titlePosition ?? TitlePosition.Start) != TitlePosition.Start)
            {
                // Any title position other than Start puts the title at the top.
                return VAlign._Top;
            }

            return VAlign._Bottom;
        }

        protected override IRegion _getClipping()
        {
            IRectangle _axisRect = this._rectangle();

            ISize _size = this._textView()._getMeasureInfo()._size;

            // If the text exceeds the axis rectangle by more than 70 in either dimension, it is
            // clipped to that rectangle; otherwise the base clipping applies.
            if (_size.width - _axisRect.width > 70 || _size.height - _axisRect.height > 70)
            {
                return RegionBuilder.defaultRegionBuilder.buildRectangleRegion(_axisRect.left, _axisRect.top, _axisRect.width, _axisRect.height);
            }

            return base._getClipping();
        }

        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            double _titleWidth = this._cachedMetricsResultWithSuggestedSize._size.width;
            double _width = _titleWidth;

            var _axisView = this._axisView();

            var _coordinateSystemView = _axisView._getCoordinateSystemView();

            // Axis views are collected in traversal order, so the first and last axes can be
            // recognised by reference.
            List<IParallelAxisView> bus = new List<IParallelAxisView>();

            if (_coordinateSystemView is IParallelCoordinateSystemView)
            {
                ((IParallelCoordinateSystemView)_coordinateSystemView)._traverseAxisView<ITraverseContext>(
                    (parallelAxisView, traverseContext) => { bus.push(parallelAxisView); }, null);
            }

            if (_axisView == bus.get(0))//first
            {
                // The title is centred on the axis's left edge: an axis at 100 with a 40-wide
                // title starts at 80, then it is shifted to stay within both edges.
                _width = (_axisView._rectangle().left - _titleWidth / 2);
                if (_width + _titleWidth > rectangle.right)
                {
                    _width -= (_width + _titleWidth - rectangle.right);
                }

                if (_width < rectangle.left)
                {
                    _width = rectangle.left;
                }
            }
            else if (_axisView == bus.get(bus.Count - 1))//last
            {
                // Starting from the title width, this yields right minus title width, so a 40-wide
                // title with right 300 starts at 260.
                _width -= (_width + _titleWidth - rectangle.right);

                if (_width < rectangle.left)
                {
                    _width = rectangle.left;
                }
            }
            else
            {
                // Inner axes centre the title: left 50, width 100 and title 40 give a start of 80.
                _width = (rectangle.left + (rectangle.width - _titleWidth) / 2);
            }

            // _width holds the title's left coordinate; the title keeps its measured width and the
            // full rectangle height.
            var _layoutMetrics = new _Rectangle(_width, rectangle.top, _titleWidth, rectangle.height);

            base._layoutContent(render, _layoutMetrics, context);
        }
    }
}
