/*
 * Draws Excel-style connector lines between neighbouring waterfall bars. Each line starts at an
 * edge of the current bar, chosen from the bar's sign and the axis reversal, and runs across the
 * gap to the facing side of the next bar. The line stays level unless the next point is a total,
 * in which case it ends at that total's own edge. With swapped axes, the roles of x and y trade
 * places. Pairs that are not both bar point views with a waterfall next point leave NaN
 * coordinates, and no line is drawn.
 */
using static GrapeCity.DataVisualization.Chart._SeriesUtility;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
using static GrapeCity.DataVisualization.Chart._ViewUtility;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ExcelWaterfallConnectingLineOverlayItemView : _WaterfallConnectLineOverlayItemView
    {
        public _ExcelWaterfallConnectingLineOverlayItemView(IWaterfallConnectLineOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView)
            : base(overlayView, overlayGroupView)
        {
        }

        /// <summary>
        /// The XOR flips the edge when exactly one of the two holds. A positive bar on a normal
        /// axis gives bottom, a negative one gives top, and a negative bar on a reversed axis gives
        /// bottom again.
        /// </summary>
        private double _getHorizontalStartPositionOfConnectingLine(IBarXyCartesianPointView pointView, bool reverseGeometry)
        {
            if (!(reverseGeometry ^ _isNegative(pointView)))
            {
                return pointView._getRectangle().bottom;
            }
            return pointView._getRectangle().top;
        }

        /// <summary>
        /// Same rule for swapped axes, choosing between left and right.
        /// </summary>
        private double _getVerticalStartPositionOfConnectingLine(IBarXyCartesianPointView pointView, bool reverseGeometry)
        {
            if (!(reverseGeometry ^ _isNegative(pointView)))
            {
                return pointView._getRectangle().left;
            }
            return pointView._getRectangle().right;
        }

        protected override void _drawLine(IRender render, IPointView view, IPointView nextView)
        {
            var endX = double.NaN;
            var endY = double.NaN;
            var startX = double.NaN;
            var startY = double.NaN;

            // The reversal flags are read from the group's axis scale models on every draw, so the
            // lines follow the current axis state.
            var cartesianView = _overlayGroupView._getCartesianGroupView();
            var isHorizontalReversed = cartesianView._horizontalAxisView()._scaleModel._getReversed();
            var isVerticalReversed = cartesianView._verticalAxisView()._scaleModel._getReversed();

            if (view is IBarXyCartesianPointView && nextView is IBarXyCartesianPointView)
            {
                if (nextView is IWaterfallPointModel)
                {
                    var pointView = view as IBarXyCartesianPointView;
                    var nextPointModel = nextView as IWaterfallPointModel;
                    var nextPoint = nextView as IBarXyCartesianPointView;
                    if (!_isSwapedAxes())
                    {
                        startY = _getHorizontalStartPositionOfConnectingLine(pointView, isVerticalReversed);
                        // When the next point is not a total, endY equals startY, so the connector
                        // is a horizontal line at the current bar's edge.
                        endY = nextPointModel.waterfallType == _total ? _getHorizontalStartPositionOfConnectingLine(nextPoint, isVerticalReversed) : startY;
                        // The line leaves the side of the current bar that faces the next bar,
                        // normally its right side or its left side when the horizontal axis is
                        // reversed. It ends at the opposite side of the next bar.
                        startX = isHorizontalReversed ? (pointView._getRectangle().left) : (pointView._getRectangle().right);
                        endX = isHorizontalReversed ? (nextPoint._getRectangle().right) : (nextPoint._getRectangle().left);
                    }
                    else
                    {
                        startX = _getVerticalStartPositionOfConnectingLine(pointView, isHorizontalReversed);
                        endX = nextPointModel.waterfallType == _total ? _getVerticalStartPositionOfConnectingLine(nextPoint, isHorizontalReversed) : startX;
                        startY = isVerticalReversed ? ((pointView)._getRectangle().top) : ((pointView)._getRectangle().bottom);
                        endY = isVerticalReversed ? ((nextPoint)._getRectangle().bottom) : ((nextPoint)._getRectangle().top);
                    }
                }
            }

            // A NaN in any coordinate means the type checks above failed, so this pair is skipped.
            var shouldNotDraw = new List<double> { startX, startY, endX, endY }.some(a => double.IsNaN(a));
            if (!shouldNotDraw)
            {
                render.drawLine(startX, startY, endX, endY);
            }
        }
    }
}
