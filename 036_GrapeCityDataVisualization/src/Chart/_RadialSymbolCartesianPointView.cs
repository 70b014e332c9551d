/*
 * Positions and draws one symbol point on a radial (polar) plot, in which one scaled value is a
 * radius and the other an angle around the plot centre. Layout turns the point's x and upper y
 * values into a square symbol rectangle, swapping their roles when the axes are swapped, and
 * registers the view with the plot. Hover trackers and the lazily built, cached background band
 * use the same polar mapping. Label and attachment creation hand the view itself to
 * radial-specific helpers.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialSymbolCartesianPointView : _BaseSymbolCartesianPointView
    {
        public _RadialSymbolCartesianPointView(ICartesianSeriesView plotView, ICartesianPointDataModel data, int index, IPointStyleBuilder pointStyleBuilder = default) : base(plotView, data, index, pointStyleBuilder)
        {
        }


        /// <summary>
        /// A new manager holding a single radial attachment agent for this point is built on each
        /// call.
        /// </summary>
        public override AttachmentAgentManager _getAttachmentAgentManager()
        {

            return new AttachmentAgentManager(new AttachmentAgent[] { new _CartesianRadialSymbolPointViewPointAttachmentAgent(this) });
        }
        protected override ITracker _getTrackerWithOption(GrapeCity.DataVisualization.Options.ITrackerOption option)
        {
            ITracker t = getRadialPoint(option);
            return t;
        }


        /// <summary>
        /// When axes are not swapped, the scaled x value is a radius and the scaled y value an
        /// angle, matching the mapping in _layoutContent. A Cross tracker draws a spoke at the
        /// point's angle, from inner radius to outer radius, and a Line tracker draws an arc at the
        /// point's radius. Swapping the axes exchanges the two shapes. Any other tracker type gives
        /// null.
        /// </summary>
        private ITracker getRadialPoint(GrapeCity.DataVisualization.Options.ITrackerOption option)
        {
            ICartesianGroupView plot = this._getCartesianGroupView() as ICartesianGroupView;
            var xAxisView = plot._xAxisView() as IRadialAxisView;
            var yAxisView = plot._yAxisView() as IRadialAxisView;
            var xValue = plot._getXScaleValue(this);
            var yValueRange = plot._getYScaleValue(this);
            double? xScaleValue = xAxisView._scaleModel._value(xValue);
            // Missing scaled values fall back to 0, so the tracker is still built at angle or
            // radius 0.
            double yScaleValue = yAxisView._scaleModel._value(yValueRange.upperY) ?? 0;
            double xScaleValue0 = xScaleValue ?? 0;
            var startAngle = xAxisView._startAngle();
            var sweep = xAxisView._sweep;
            IPoint center = plot._getCartesianPlotView()._getCenter();
            if (option.type == GrapeCity.DataVisualization.Options.TrackerType.Cross)
            {
                if (_isSwapedAxes())
                {
                    return new _RadialTrackLine(option, center.x, center.y, yScaleValue, startAngle, sweep, _shape() as _RectangleShape);
                }
                // The spoke starts at the inner radius, which is stored as a fraction of the outer
                // radius.
                IPoint start = getPointFromAngle(xAxisView._innerRadius * xAxisView._radius, center, yScaleValue);
                IPoint end = getPointFromAngle(xAxisView._radius, center, yScaleValue);
                return new _TrackStraightLine(option, start, end, _shape() as _RectangleShape);
            }
            else if (option.type == GrapeCity.DataVisualization.Options.TrackerType.Line)
            {
                if (_isSwapedAxes())
                {
                    IPoint top = getPointFromAngle(xAxisView._innerRadius * xAxisView._radius, center, xScaleValue0);
                    IPoint bottom = getPointFromAngle(xAxisView._radius, center, xScaleValue0);
                    return new _TrackStraightLine(option, top, bottom, _shape() as _RectangleShape);
                }
                else
                {
                    return new _RadialTrackLine(option, center.x, center.y, xScaleValue0, startAngle, sweep, _shape() as _RectangleShape);
                }
            }
            return null;

        }
        /// <summary>
        /// Converts a polar position to screen coordinates, with the angle in radians. For example,
        /// centre (100,100), angle 0 and length 50 give (150,100).
        /// </summary>
        IPoint getPointFromAngle(double length, IPoint center, double angle)
        {
            double x2 = center.x + GrapeCity.DataVisualization.TypeScript.Math.cos(angle) * length;
            double y2 = center.y + GrapeCity.DataVisualization.TypeScript.Math.sin(angle) * length;
            return new _Point(x2, y2);
        }

        /// <summary>
        /// Built once and cached in ___backgroundShape. If either axis is not radial, nothing is
        /// cached, and the work is tried again on the next call.
        /// </summary>
        public override IShape _backgroundShape()
        {

            if (___backgroundShape == null)
            {
                var xAxisView = this._getCartesianGroupView()._xAxisView();
                var yAxisView = this._getCartesianGroupView()._yAxisView();

                // Width of the band, in data units, around the point's x value; it defaults to 1
                // when the plot reports no minimum distance.
                var size = this._getCartesianPlotView()._minDistanceInDimensionValues() ?? 1;
                var xValue = this._getCartesianGroupView()._getXScaleValue(this);
                if (xAxisView is IRadialAxisView && yAxisView is IRadialAxisView)
                {
                    var radialXA = xAxisView as IRadialAxisView;
                    var radialYA = yAxisView as IRadialAxisView;
                    var center = new _Point(radialYA._cx, radialYA._cy);
                    if (!_isSwapedAxes())
                    {
                        // Scaling the maximum and the minimum of the y scale gives the angular
                        // bounds of the whole y range.
                        var lowerY = radialYA._scaleModel._value(radialYA._scaleModel._maximum);
                        var upperY = radialYA._scaleModel._value(radialYA._scaleModel._minimum);

                        // The radial band is x ± size/2, clamped to the x scale range. For
                        // example, x 3, size 1 and a maximum of 3.2 give 2.5 to 3.2 before
                        // scaling.
                        var innerRadius = radialXA._scaleModel._value(GrapeCity.DataVisualization.TypeScript.Math.max((xValue ?? 0) - size * 0.5, radialXA._scaleModel._minimum));
                        var outerRadius = radialXA._scaleModel._value(GrapeCity.DataVisualization.TypeScript.Math.min((xValue ?? 0) + size * 0.5, radialXA._scaleModel._maximum));
                        double lowerYValue = lowerY ?? 0;
                        double upperYValue = upperY ?? 0;
                        double innerRadiusValue = innerRadius ?? 0;
                        // This branch passes the inner radius and the radial thickness, while the
                        // swapped branch passes outer and inner radii plus a start angle and
                        // sweep.
                        double delta = (outerRadius ?? 0) - innerRadiusValue;
                        ___backgroundShape = new _DonutShape(center, lowerYValue, upperYValue, innerRadiusValue, delta);
                    }
                    else
                    {
                        // Swapped axes add the axis radius offset before the band is centred and
                        // clamped the same way.
                        var outerRadius = radialXA._scaleModel._value(GrapeCity.DataVisualization.TypeScript.Math.min((xValue ?? 0) + radialXA._getRadiusOffset() + size * 0.5, radialXA._scaleModel._maximum));
                        var innerRadius = radialXA._scaleModel._value(GrapeCity.DataVisualization.TypeScript.Math.max((xValue ?? 0) + radialXA._getRadiusOffset() - size * 0.5, radialXA._scaleModel._minimum));

                        double? startAngle = radialYA._startAngle();
                        double? sweep = radialYA._sweep;
                        double outerRadius0 = outerRadius ?? 0;
                        double innerRadiusValue = innerRadius ?? 0;
                        double startAngle0 = startAngle ?? 0;
                        double sweep0 = sweep ?? 0;
                        ___backgroundShape = new _DonutShape(center, outerRadius0, innerRadiusValue, startAngle0, sweep0);
                    }
                }
            }
            return ___backgroundShape;
        }


        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            // Base layout runs first; the symbol rectangle set below then applies to this point.
            base._layoutContent(render, context);

            var plot = this._getCartesianGroupView() as ICartesianGroupView;
            var xAxisView = plot._xAxisView() as IAxisView;
            var yAxisView = plot._yAxisView() as IAxisView;
            var xValue = plot._getXScaleValue(this);
            var yValueRange = plot._getYScaleValue(this);
            double? xScaleValue = xAxisView._scaleModel._value(xValue);
            double? yScaleValue = yAxisView._scaleModel._value(yValueRange.upperY);
            // A missing or NaN value on either axis hides the symbol, and it is not added to the
            // plot's visual views.
            if (xScaleValue.HasValue && !double.IsNaN(xScaleValue.Value) && yScaleValue.HasValue && !double.IsNaN(yScaleValue.Value))
            {
                if (_isSwapedAxes())
                {
                    var temp = xScaleValue;
                    xScaleValue = yScaleValue;
                    yScaleValue = temp;
                }
                var value = this._getLegendSize();
                var symbolSize = _getStyleSymbolSize();
                // For example, a symbol size of 10 with a legend size of 1.5 gives a width of 15.
                var width = value == null ? symbolSize : symbolSize * (double)value;
                // Radius 40, angle 0 and centre (200,150) give (240,150), so the rectangle becomes
                // (232.5, 142.5, 15, 15), centred on the point.
                var left = GrapeCity.DataVisualization.TypeScript.Math.cos(yScaleValue.Value) * xScaleValue.Value + plot._cx();
                var top = GrapeCity.DataVisualization.TypeScript.Math.sin(yScaleValue.Value) * xScaleValue.Value + plot._cy();
                // Adds this view to the plot's list of visual views on each layout pass that
                // positions it.
                GrapeCity.DataVisualization.TypeScript.ArrayExtension.push(plot._getCartesianPlotView()._visualViews, this);
                _visible = true;
                this._setRectangle(new _Rectangle(left - width / 2, top - width / 2, width, width));
                return;
            }
            else
            {
                _visible = false;
            }

        }
        /// <summary>
        /// A label view is created only when the point has a data label; otherwise null.
        /// </summary>
        public override IDataLabelView _createDataLabelView(GrapeCity.DataVisualization.Options.IPlotConfigTextOption option)
        {
            var label = this._dataLabel();
            if (label != null)
            {
                return new _SymbolRadialCartesianPointDataLabelView(this, label, option);
            }
            return null;
        }
    }
}
