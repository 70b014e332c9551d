/*
 * Builds a scrollbar through the DOM manager and places it along one edge of a rectangle, with a
 * fixed thickness of 11.
 */
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ScrollUtility
    {
        public static IScrollbar _buildScrollbar(Orientation orientation, IRectangle scrollbarRect, ISize contentSize, IDomElementManager domManager)
        {
            double scrollbarThinkness = 11;
            // Any orientation other than horizontal takes the vertical block below, and a null
            // scrollbar from the manager is returned as it is.
            if (orientation == Orientation.horizontal)
            {
                var scrollbarView = domManager._createScrollbar(orientation, 0, scrollbarRect.width, 0, contentSize.width);
                if (scrollbarView != null)
                {
                    // The bar sits along the bottom edge: a rectangle at left 0 with width 200 and
                    // bottom 100 gives bounds (0, 89, 200, 11).
                    scrollbarView._bounds = new _Rectangle(scrollbarRect.left, scrollbarRect.bottom - scrollbarThinkness, scrollbarRect.width, scrollbarThinkness);
                }

                return scrollbarView;

            }
            {
                var scrollbarView = domManager._createScrollbar(orientation, 0, scrollbarRect.height, 0, contentSize.height);
                if (scrollbarView != null)
                {
                    scrollbarView._bounds = new _Rectangle(scrollbarRect.right - scrollbarThinkness, scrollbarRect.top, scrollbarThinkness, scrollbarRect.height);
                }

                return scrollbarView;
            }
        }
    }
}
