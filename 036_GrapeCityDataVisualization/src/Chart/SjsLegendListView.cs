/*
 * Lays out a row or column of legend views inside a container rectangle for a position fixed at
 * construction, and hit-tests its content with scroll offsets applied. The position sets the
 * orientation: Left, Right and TopRight stack items vertically, and every other position lays them
 * out horizontally. Layout adds the item extents along the flow direction and takes the largest
 * cross-direction extent, margins included. It then docks a rectangle of that size against the
 * matching edge of the container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class SjsLegendListView : _BaseLegendListView
    {
        readonly SjsLegendPosition _position;
        public SjsLegendListView(ILegendLayerView legendLayerView, List<ILegendView> legendViews, SjsLegendPosition position) : base(legendLayerView, legendViews)
        {
            _position = position;

        }

        /// <summary>
        /// TopRight counts as vertical here, so its items stack in a column even though the legend
        /// sits at the top.
        /// </summary>
        protected override bool _isVertical()
        {
            switch (_position)
            {
                case SjsLegendPosition.Left:
                case SjsLegendPosition.Right:
                case SjsLegendPosition.TopRight:
                    return true;
                default:
                    return false;
            }
        }

        public Orientation _suggestedOrientation()
        {
            return _isVertical() ? Orientation.vertical : Orientation.horizontal;
        }

        /// <summary>
        /// Example, horizontal at Top: item widths 40 and 60, allSpace 10, container width 80 give
        /// allSpace2 = 110, clamped to 80. The height is the tallest item plus its top and bottom
        /// margin. Margins count only across the flow; along the flow, only sizes and the passed
        /// allSpace are summed.
        /// </summary>
        protected override void _layoutRectangle(List<ISize> originalSizes, List<ISize> sizes, List<ILegendView> views, IRectangle containerRect, double allSpace)
        {
            var length = views.Count;
            var maxSpace = 0.0;
            var allSpace2 = allSpace;

            for (var i = 0; i < length; i++)
            {
                var view = views[i];
                var size = sizes[i];
                var margin = view._margin();
                if (_isVertical())
                {
                    allSpace2 += size.height;
                    maxSpace = System.Math.Max(size.width + margin.left + margin.right, maxSpace);
                }
                else
                {
                    allSpace2 += size.width;
                    maxSpace = System.Math.Max(size.height + margin.top + margin.bottom, maxSpace);
                }
            }

            ISize contentSize;
            if (_isVertical())
            {
                // Only the flow-direction extent is clamped to the container; the cross extent
                // maxSpace is used as computed, even when it exceeds the container.
                contentSize = new _Size(maxSpace, System.Math.Min(allSpace2, containerRect.height));
            }
            else
            {
                contentSize = new _Size(System.Math.Min(allSpace2, containerRect.width), maxSpace);
            }

            var position = _position;
            var rect = containerRect.clone();
            // Left and Top keep the clone's left and top, so they hug those edges; Right, Bottom
            // and TopRight move the origin so the rectangle ends at the container's far edge. A
            // position not listed leaves the whole container as the rectangle.
            switch (position)
            {
                case SjsLegendPosition.Right:
                    rect.left = containerRect.right - contentSize.width;
                    rect.width = contentSize.width;
                    break;
                case SjsLegendPosition.Left:
                    rect.width = contentSize.width;
                    break;
                case SjsLegendPosition.Top:
                    rect.height = contentSize.height;
                    break;
                case SjsLegendPosition.Bottom:
                    rect.height = contentSize.height;
                    rect.top = containerRect.bottom - contentSize.height;
                    break;
                case SjsLegendPosition.TopRight:
                    rect.left = containerRect.right - contentSize.width;
                    rect.width = contentSize.width;
                    rect.height = contentSize.height;
                    break;
            }
            _setRectangle(rect);
        }

        /// <summary>
        /// Returns a copy of the original size, so the legend option adds no extra size to items.
        /// </summary>
        protected override ISize _inflateLegendSize(ISize origin, ILegendOption option)
        {
            return origin.clone();
        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // A view on a different z level never reports a hit; otherwise the point is shifted by
            // the scroll offsets into content coordinates before the content is tested.
            if (_zLevel != currentZLevel)
                return null;

            return _hitTestContent(new _Point(_getScrollX() + point.x, _getScrollY() + point.y), currentZLevel, prediction);
        }
    }
}
