/*
 * Draws connector lines between consecutive visible bars of every series in a waterfall plot.
 * _drawView walks each group and series, pairs each viewport point with the next one and hands
 * visible pairs to _drawLine. _drawLine chooses which bar edges to join from the axis swap, the
 * reversal of each axis and whether a bar's value is below its previous stacked value. Nothing is
 * drawn in the label pass, and lines are clipped to the plot's clipping region.
 */
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _WaterfallConnectLineOverlayItemView : _CartesianOverlayItemView<IWaterfallConnectLineOverlayView>, IWaterfallConnectLineOverlayItemView
    {
        public _WaterfallConnectLineOverlayItemView(IWaterfallConnectLineOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView)
            : base(overlayView, overlayGroupView)
        {
        }

        public IWaterfallConnectLineOverlayView _WaterfallConnectLineOverlayView()
        {
            return this._ownerView;
        }

        /// <summary>
        /// Nothing is laid out ahead of time; line ends are read from the bar rectangles at draw
        /// time.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {

        }

        /// <summary>
        /// A missing value or previous value counts as 0, so a bar is negative only when its value
        /// is strictly below the previous one: value 3 with previous 5 is negative, value 5 with
        /// previous 5 is not.
        /// </summary>
        protected bool _isNegative(ICartesianPointView pointView)
        {
            INumberStackValue displayValue = pointView._getDisplayValue();
            var y = displayValue?.value;
            var preY = displayValue?.previous;
            if (y == null)
                y = 0;
            if (preY == null)
                preY = 0;
            if (y < preY)
                return true;
            return false;
        }

        /// <summary>
        /// True when exactly one flag is set; used to flip an edge choice when an axis is reversed.
        /// </summary>
        protected bool _xor(bool a, bool b)
        {
            if (a == b)
                return false;
            return a || b;
        }

        protected virtual void _drawLine(IRender render, IPointView view, IPointView nextView)
        {
            IPoint from = null, to = null;
            bool horizontalReversed, verticalReversed;
            // Only bar xy point views have rectangles to join; any other view draws nothing.
            if (view as _BarXyCartesianPointView == null)
                return;
            if (nextView as _BarXyCartesianPointView == null)
                return;

            var groupView = this._overlayGroupView._getCartesianGroupView();
            horizontalReversed = groupView._horizontalAxisView()._scaleModel._getReversed();
            verticalReversed = groupView._verticalAxisView()._scaleModel._getReversed();
            // Swapped axes: the current bar's right edge is used when exactly one of horizontal
            // reversal and negative holds, else its left, and the next bar gets the opposite side.
            // Vertically the line runs from the current bar's bottom to the next bar's top,
            // flipped when the vertical axis is reversed.
            if (!(nextView as _BarXyCartesianPointView is null) && _isSwapedAxes())
            {
                from = new _Point(
                    this._xor(horizontalReversed, this._isNegative(view as _BarXyCartesianPointView))
                    ? (view as _BarXyCartesianPointView)._getRectangle().right
                    : (view as _BarXyCartesianPointView)._getRectangle().left
                    , verticalReversed
                    ? (view as _BarXyCartesianPointView)._getRectangle().top
                    : (view as _BarXyCartesianPointView)._getRectangle().bottom
                );

                to = new _Point(
                    this._xor(horizontalReversed, this._isNegative(nextView as _BarXyCartesianPointView))
                    ? (nextView as _BarXyCartesianPointView)._getRectangle().left
                    : (nextView as _BarXyCartesianPointView)._getRectangle().right
                    , verticalReversed
                    ? (nextView as _BarXyCartesianPointView)._getRectangle().bottom
                    : (nextView as _BarXyCartesianPointView)._getRectangle().top
                );
            }
            else
            {
                // Unswapped: the line height is the current bar's top when exactly one of vertical
                // reversal and negative holds, else its bottom, and it runs from this bar's left
                // edge to the next bar's right edge, flipped on a reversed horizontal axis.
                var y = this._xor(verticalReversed, this._isNegative(view as _BarXyCartesianPointView))
                ? (view as _BarXyCartesianPointView)._getRectangle().top
                : (view as _BarXyCartesianPointView)._getRectangle().bottom;
                from = new _Point(
                    horizontalReversed
                    ? (view as _BarXyCartesianPointView)._getRectangle().right
                    : (view as _BarXyCartesianPointView)._getRectangle().left
                    , y);
                // The next bar uses the opposite edge: bottom when the xor holds, top otherwise.
                y = this._xor(verticalReversed, this._isNegative(nextView as _BarXyCartesianPointView))
                ? (nextView as _BarXyCartesianPointView)._getRectangle().bottom
                : (nextView as _BarXyCartesianPointView)._getRectangle().top;
                to = new _Point(
                    horizontalReversed
                    ? (nextView as _BarXyCartesianPointView)._getRectangle().left
                    : (nextView as _BarXyCartesianPointView)._getRectangle().right
                    , y);
            }
            if (from != null)
                if (to != null)
                    render.drawLine(from.x, from.y, to.x, to.y, null, null);
        }


        protected override void _drawView(IRender render, IRenderContext context)
        {
            var cartesianGroupView = this._overlayGroupView._getCartesianGroupView();
            var plotView = cartesianGroupView._getCartesianPlotView() as IBarCartesianPlotView;
            // Connectors are drawn only in the shape pass, never when the context renders labels.
            if (!context._renderLabel)
            {
                // beginTransform is paired with restoreTransform after the clipped group is drawn.
                render.beginTransform();
                IRegion region = cartesianGroupView._getCartesianPlotView()._getClippingRegion();
                render.drawGroup(null, region, null, (groupRender) =>
                {
                    var definition = this._WaterfallConnectLineOverlayView()._waterfallConnectLineOverlayDefinition();
                    // The option's line style is applied first, then the overlay view's default
                    // style.
                    _OptionUtility._applyLineStyleFromStyleOption(groupRender, definition._option);

                    _StyleUtility._applyStyle(groupRender, this._WaterfallConnectLineOverlayView()._getDefaultStyle());

                    ((ICartesianPlotView)plotView)._traverseCartesianGroupView<ITraverseContext>((groupView, a) =>
                    {
                        groupView._traverseCartesianSeriesView<ITraverseContext>((seriesView, b) =>
                        {
                            double count = seriesView._viewportPointViews().Count;
                            for (var i = 0; i < count; i++)
                            {
                                var dataPointView = seriesView._viewportPointViews().get(i);
                                // The last point has no successor, so n points give at most n-1
                                // lines; 4 points yield pairs (0,1), (1,2) and (2,3).
                                var nextPointView = (i + 1) == seriesView._viewportPointViews().Count ? null : seriesView._viewportPointViews().get(i + 1);
                                // A pair is drawn only when both points exist and are visible, so
                                // a hidden bar leaves no line on either side of it.
                                if (!(dataPointView is null))
                                    if (!(nextPointView is null))
                                        if (dataPointView._isVisible())
                                            if (nextPointView._isVisible())
                                                this._drawLine(groupRender, dataPointView, nextPointView);
                            }
                        }, null);
                    }, null);
                });
                render.restoreTransform();
            }
        }
    }
}
