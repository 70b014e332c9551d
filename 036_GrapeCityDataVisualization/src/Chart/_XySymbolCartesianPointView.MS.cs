/*
 * Draws one XY scatter point as a square symbol centred on the point's scaled X value and upper Y
 * value, with the two swapped when the chart's axes are swapped. Layout hides the point when
 * either coordinate cannot be scaled. Otherwise it sizes the square and adds this view to the plot
 * view's visual list. The background rectangle spans one minimum dimension gap around X, and
 * either the full Y axis range or one ordinal slot around Y. It is cached after its first
 * computation. A crosshair-X tracker draws a line through the symbol's centre, and every other
 * tracker type goes to the base class.
 */
using static GrapeCity.DataVisualization.TypeScript.Global;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Chart;
using Options = GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _XySymbolCartesianPointView : _BaseSymbolCartesianPointView
    {
        public _XySymbolCartesianPointView(ICartesianSeriesView plotView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder = default)
        : base(plotView, data, index, pointStyleBuilder)
        {
        }

        public override AttachmentAgentManager _getAttachmentAgentManager()
        {
            // Hit-testing and attachment go through two agents bound to this view: an automatic
            // point agent and a rectangle agent.
            return new AttachmentAgentManager(new AttachmentAgent[] { new _CartesianSymbolPointViewAutoPointAttachmentAgent(this), new _CartesianSymbolPointViewRectangleAttachmentAgent(this) });
        }

        protected override ITracker _getTrackerWithOption(Options.ITrackerOption option)
        {
                ILineAxisView xAxisView = _getCartesianGroupView()._xAxisView() as ILineAxisView;
                // Only crosshairX builds a line here, and other tracker types defer to the base
                // class.
                if (option.type == Options.TrackerType.crosshairX)
                {
                    {
                        _Point start, end;
                        // With swapped axes the line is vertical through the symbol's horizontal
                        // centre, spanning the X axis plot rect from top to bottom. Otherwise it
                        // is horizontal through the symbol's vertical centre, spanning from left
                        // to right.
                        if (_isSwapedAxes())
                        {
                            double centerX = this._getRectangle().right - this._getRectangle().width / 2;
                            start = new _Point(centerX, xAxisView._plotRect().top);
                            end = new _Point(centerX, xAxisView._plotRect().bottom);
                        }
                        else
                        {
                            double centerY = this._getRectangle().top + this._getRectangle().height / 2;
                            start = new _Point(xAxisView._plotRect().left, centerY);
                            end = new _Point(xAxisView._plotRect().right, centerY);
                        }
                        return new _CartesianTrackLine(option, start, end, this._getRectangle());
                    }
                }
                else
                    return base._getTrackerWithOption(option);
        }

        public override IShape _backgroundShape()
        {
            // Once set, the field is returned as is, so the rectangle is computed only on the
            // first call.
            if (this.___backgroundShape != null)
                return this.___backgroundShape;

            ICartesianGroupView groupView = _getCartesianGroupView();

            IAxisView xAxisView = groupView._xAxisView();
            IAxisView yAxisView = groupView._yAxisView();

            // Width is the smallest gap between dimension values, or 1 when there is none. For
            // example, X = 3 and width 2 give x1 = 2 and x2 = 4, then clamped to the X axis
            // minimum and maximum.
            double width = _getCartesianPlotView()._minDistanceInDimensionValues() ?? 1d;

            double? xValue = _getCartesianGroupView()._getXScaleValue(this);

            double? yMin = yAxisView._scaleModel._minimum;
            double? yMax = yAxisView._scaleModel._maximum;
            // On an ordinal Y axis the background covers one category slot. A yCenter of 2 gives
            // 1.5 to 2.5, clamped to the axis range; on other axes it spans the whole Y range.
            if (yAxisView._scaleModel._scale is IOrdinalAxisScale)
            {
                double? yCenter = groupView._getYScaleValue(this).upperY;
                //logicalBackgroundRectangle
                if (yCenter != null && !isNaN(yCenter))
                {
                    yMin = Math.max(yCenter - 0.5D, yAxisView._scaleModel._minimum);
                    yMax = Math.min(yCenter + 0.5D, yAxisView._scaleModel._maximum);
                }
            }

            double x1 = Math.max((xValue ?? 0) - width * 0.5, xAxisView._scaleModel._minimum);
            double x2 = Math.min((xValue ?? 0) + width * 0.5, xAxisView._scaleModel._maximum);

            double? x1px, x2px, y1px, y2px;

            // With swapped axes, Y values map to horizontal pixels and X values to vertical ones.
            if (!_isSwapedAxes())
            {
                x1px = xAxisView._scaleModel._value(x1) ?? 0;
                x2px = xAxisView._scaleModel._value(x2) ?? 0;
                y1px = yAxisView._scaleModel._value(yMin) ?? 0;
                y2px = yAxisView._scaleModel._value(yMax) ?? 0;
            }
            else
            {
                x1px = yAxisView._scaleModel._value(yMin) ?? 0;
                x2px = yAxisView._scaleModel._value(yMax) ?? 0;
                y1px = xAxisView._scaleModel._value(x1) ?? 0;
                y2px = xAxisView._scaleModel._value(x2) ?? 0;
            }

            // The rectangle is built from midpoints and absolute extents, so it stays valid
            // whichever pixel end is larger.
            ___backgroundShape = new _RectangleShape(
                    (x1px.Value + x2px.Value) * 0.5,
                    (y1px.Value + y2px.Value) * 0.5,
                    Math.abs(x2px.Value - x1px.Value),
                    Math.abs(y2px.Value - y1px.Value),
                    0);

            return this.___backgroundShape;
        }

        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);

            ICartesianGroupView groupView = _getCartesianGroupView();
            IAxisView xAxisView = groupView._xAxisView();
            IAxisView yAxisView = groupView._yAxisView();

            double? xValue = groupView._getXScaleValue(this);

            _YValueRange yValue = groupView._getYScaleValue(this);

            double? x = xAxisView._scaleModel._value(xValue);

            // The symbol sits at the upper Y of the point's value range.
            double? y = yAxisView._scaleModel._value(yValue.upperY);

            // An unscaled point is hidden and returns before it is registered or given a
            // rectangle.
            if (x == null || isNaN(x) || y == null || isNaN(y))
            {
                _visible = false;
                return;
            }

            if (_isSwapedAxes())
            {
                double? temp;
                temp = x;
                x = y;
                y = temp;
            }

            double? legendSize = this._getLegendSize();

            double symbolSize = this._getStyleSymbolSize();

            // Symbol size 10 with legend size 1.5 gives 15, and without a legend size it stays 10.
            double size = legendSize != null ? symbolSize * (double)legendSize : symbolSize;

            groupView._getCartesianPlotView()._visualViews.push(this);
            _visible = true;
            // The square is centred on (x, y). For x = 100, y = 50 and size 10, left is 95 and top
            // is 45.
            _setRectangle(new _Rectangle((double)x.Value - size * 0.5, (double)y.Value - size * 0.5, size, size));
        }

        public override IDataLabelView _createDataLabelView(Options.IPlotConfigTextOption option)
        {
            var content = _dataLabel();
            // No label view is created when the point has no label content.
            if (content != null)
                return new _SymbolXyCartesianPointDataLabelView(this, content, option);
            return null;
        }

        public override bool _isVisible()
        {
            // An out-of-range value hides the point regardless of the base visibility.
            if(this.valueIsOutOfAxesRange)
            {
                return false;
            }
            return base._isVisible();
        }
    }
}
