/*
 * Fits a function-based trendline to one overlay data slice and turns it into a drawable polyline
 * with an optional equation and R-squared label. During initialization the fitted function is
 * sampled at the sorted x values, widened to each group's x domain and the forecast periods, then
 * interpolated into ___xs and ___ys. Layout re-interpolates those points at the configured density
 * and builds the polyline shape. Drawing, the label pass and hit testing then work only from that
 * shape, so they need layout to have run first.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianFunctionalTrendlineOverlayItemView: _CartesianTrendlineOverlayItemView
    {
        /// <summary>
        /// Built in _layoutContent; it stays null until then, or when no function was obtained.
        /// </summary>
        private IPolylineShape _trendlineShape;
        private readonly _FunctionalTrendline _trendline;
        private readonly ITrendlineForecastOption _forecast;
        /// <summary>
        /// Set in _prepareTrendline; when it is null, layout builds no shape, so nothing is drawn,
        /// labelled or hit.
        /// </summary>
        private IFunction _function;
        private _RSquare _rSquare;

        public _CartesianFunctionalTrendlineOverlayItemView(ITrendlineCartesianOverlayView overlayView, ICartesianOverlayGroupView overlayGroupView, _CartesianOverlayDataSlice slice, _FunctionalTrendline trendLine, ITrendlineForecastOption forecast) : base(overlayView, overlayGroupView, slice)
        {
            _trendline = trendLine;
            _forecast = forecast;
        }

        /// <summary>
        /// The base initialization runs first, since the trendline preparation reads the slice and
        /// the owner views.
        /// </summary>
        public override void initialize()
        {
            base.initialize();
            this._prepareTrendline();
        }

        /// <summary>
        /// Returns early when there is no trendline or no extractable data, which leaves ___xs,
        /// ___ys and _function unset.
        /// </summary>
        public void _prepareTrendline()
        {
            var trendLine = _trendline;
            if (trendLine == null)
            {
                return;
            }
            var xyPoints = _extractData(this._slice());
            if (xyPoints == null)
            {
                return;
            }

            var xValues = xyPoints.xs;
            List<double?> yValues = xyPoints.ys;
            this._function = trendLine._getFunction();
            if (this._function != null)
            {
                // The fit uses the raw x and y values, nulls included, and runs only when the
                // trendline supplies a function.
                trendLine._fit(xValues, yValues);
            }

            if (this._function != null)
            {
                // Null x values become 0, and the list is sorted ascending. The y values are
                // recomputed from the fitted function, so the drawn line passes through fitted
                // values, not the raw data.
                var xs = ArrayExtension.map(xValues, q => q ?? 0);
                this._rSquare = trendLine._getRSquare();
                ArrayExtension.sort(xs, (a, b) => a - b);
                var ys = ArrayExtension.map<double, double>(xs, this._functionValue);

                // Padding comes before the forecast, so forecast periods are measured from the
                // already widened ends. For example, xs [2, 5] in a group domain [0, 10] with
                // backward 1 and forward 2 end as [-1, 0, 2, 5, 10, 12].
                this._addDataToPadding(this._function, xs, ys);
                this._addDataToForecast(this._function, xs, ys);

                // Sampling with a step of 1.0 also takes the x-axis log base, which is null for a
                // linear axis.
                var interpolator = new FunctionalSimpleInterpolator(this._function, 1.0, this._getXAxisLogBase());

                var interpolatedPoints = interpolator.interpolate(xs, ys);

                // These coarse points are replaced by the denser set in _layoutContent.
                this.___xs = interpolatedPoints._xs;
                this.___ys = interpolatedPoints._ys;
            }
        }

        /// <summary>
        /// Each group compares its domain against the current ends of xs, so a later group can only
        /// widen the range further. The ends are prepended or appended in place, which keeps xs
        /// sorted.
        /// </summary>
        private void _addDataToPadding(IFunction function, List<double> xs, List<double> ys)
        {
            foreach (var group in this._cartesianTrendlineOverlayView()._getCartesianPlotView()._getCartesianPlotDataModel()._groups())
            {
                var domain = _CalculateDimensionDomain._calculateDomain(group._x());
                var minValue = domain._min;
                var maxValue = domain._max;
                if (minValue != null && (double)minValue < ArrayExtension.@get(xs, 0))
                {
                    // When the function has no value at the domain minimum, no point is added and
                    // the range stays as it was.
                    var firstPoint = this._point(function, (double)minValue);
                    if (firstPoint != null)
                    {
                        ArrayExtension.unshift(xs, firstPoint.x);
                        ArrayExtension.unshift(ys, firstPoint.y);
                    }
                }

                if (maxValue != null && (double)maxValue > ArrayExtension.@get(xs, xs.Count - 1))
                {
                    var lastPoint = this._point(function, (double)maxValue);
                    if (lastPoint != null)
                    {
                        ArrayExtension.push(xs, lastPoint.x);
                        ArrayExtension.push(ys, lastPoint.y);
                    }
                }
            }
        }

        /// <summary>
        /// Extends the line by the forecast periods on both sides. Each end is added only when the
        /// function yields a value there.
        /// </summary>
        private void _addDataToForecast(IFunction function, List<double> xs, List<double> ys)
        {
            var minValue = ArrayExtension.@get(xs, 0) - this._forecast.backwardPeriod;
            var maxValue = ArrayExtension.@get(xs, xs.Count - 1) + this._forecast.forwardPeriod;

            var firstPoint = this._point(function, minValue);
            if (firstPoint != null)
            {
                ArrayExtension.unshift(xs, firstPoint.x);
                ArrayExtension.unshift(ys, firstPoint.y);
            }

            var lastPoint = this._point(function, maxValue);
            if (lastPoint != null)
            {
                ArrayExtension.push(xs, lastPoint.x);
                ArrayExtension.push(ys, lastPoint.y);
            }
        }

        /// <summary>
        /// Builds the point of the function at x, or returns null when the function has no value
        /// there.
        /// </summary>
        private IPoint _point(IFunction function, double x)
        {
            if (function is _Logarithmic || function is _Power)
            {
                // Logarithmic and power functions are evaluated at no less than 1e-8, so a
                // backward forecast to -2 is drawn from x = 1e-8 instead.
                var diff = 1.0 * 1e-8;
                x = GrapeCity.DataVisualization.TypeScript.Math.max(x, diff);
            }

            var y = function.y(x);
            if (y == null)
            {
                return null;
            }

            IPoint point =
                new _Point(
                    x,
                    (double) y.Value);
            return point;
        }

        /// <summary>
        /// Re-interpolates the prepared points at the option's density through the group view and
        /// stores the result back into ___xs and ___ys, so the label pass sees the same points as
        /// the shape.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            if (this._function != null)
            {

                var interpolator = new CartesianFunctionalPointInterpolator(
                    this._function, this._overlayGroupView._getCartesianGroupView(),
                    this._cartesianTrendlineOverlayView()._trendlineOverlayDefinition()._option.density);

                var interpolatedPoints = interpolator.interpolate(this.___xs, this.___ys);
                this.___ys = interpolatedPoints._ys;
                this.___xs = interpolatedPoints._xs;
                this._trendlineShape = _CartesianTrendlineVisualizer._visualize(
                    this._overlayGroupView._getCartesianGroupView(), interpolatedPoints._xs,
                    interpolatedPoints._ys);
            }
        }

        /// <summary>
        /// Draws the polyline only when it has at least two points.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._isShapeListVisible())
            {
                render.drawLines(
                    ArrayExtension.map<double, IPoint>(_ShapeUtil._getShapePoints(this._trendlineShape), _ => _.x),
                    ArrayExtension.map<double, IPoint>(_ShapeUtil._getShapePoints(this._trendlineShape), _ => _.y));
            }
        }

        /// <summary>
        /// Offers one attachment agent that places attachments at plot coordinates of this group
        /// view.
        /// </summary>
        public AttachmentAgentManager _getAttachmentAgentManager()
        {
            return new AttachmentAgentManager(new AttachmentAgent[1]
            {
                new _CartesianPlotCoordinatePointAttachmentAgent(this._overlayGroupView._getCartesianGroupView())
            });
        }

        /// <summary>
        /// The label is laid out against both the shape points and the interpolated data points, so
        /// it depends on the layout done in _layoutContent.
        /// </summary>
        protected override void _afterRender(IRender render, IRenderContext context)
        {
            if (this._isShapeListVisible())
            {
                var expressionsLabelView = this._createExpressionsLabelView();
                if (expressionsLabelView != null)
                {
                    expressionsLabelView._layout(render, _ShapeUtil._getShapePoints(this._trendlineShape), this.___xs, this.___ys);
                    expressionsLabelView._render(render, context);
                }
            }
        }

        /// <summary>
        /// Returns null unless both the function and the R-squared value exist. When both text
        /// flags are off, the expression list is empty but a view is still returned.
        /// </summary>
        private IExpressionsLabelView _createExpressionsLabelView()
        {
            if (this._function != null && this._rSquare != null)
            {
                var expressions = new List<Expression>();

                if (this._cartesianTrendlineOverlayView()._trendlineOverlayDefinition()._option.text.equation)
                {
                    ArrayExtension.push(expressions, this._function.expression());
                }

                if (this._cartesianTrendlineOverlayView()._trendlineOverlayDefinition()._option.text.rSquaredValue)
                {
                    ArrayExtension.push(expressions, this._rSquare.expression());
                }

                var textOption = this._cartesianTrendlineOverlayView()._trendlineOverlayDefinition()._option.text;
                var plugins = this._ownerView._getCartesianPlotView()._getDefinition()._plotConfigOption.plugins;
                var pluginCollection = this._ownerView._getCartesianPlotView()._getDefinition()._pluginCollection;
                // A view from the built-in plugins takes precedence; the default label view is
                // used only when the plugins return null.
                var expressionsLabelView =
                    _BuildInOverlayTrendlineExpressionPluginCollection._defaultBuildInOverlayTrendlineExpressionPlugins()
                        ._overlayTrendlineExpression(this, expressions, textOption, plugins, pluginCollection) ??
                    new _ExpressionsLabelView(this, expressions, textOption);

                return expressionsLabelView;
            }

            return null;
        }

        private double? _getXAxisLogBase()
        {
            var xAxis = this._overlayGroupView._getCartesianGroupView()._xAxisView();
            if (_CartesianLogAxisSupport._isLogAxis(xAxis))
            {
                return _CartesianLogAxisSupport._getLogBase(xAxis);
            }

            return null;
        }

        /// <summary>
        /// At least two points are needed to form a line segment.
        /// </summary>
        private bool _isShapeListVisible()
        {
            return this._trendlineShape != null && _ShapeUtil._getShapePoints(this._trendlineShape).Count > 1;
        }

        /// <summary>
        /// Only matches at this item's z-level and when the point lies on the drawn stroke.
        /// </summary>
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (this._zLevel != currentZLevel)
            {
                return null;
            }

            if (this._isShapeListVisible())
            {
                if (_ShapeUtil._shapeStrokeContainsPoint(this._trendlineShape, point))
                {
                    var hedTestResult = new HitTestResult(
                        point, (IOverlayItemView) this, this,
                        ElementType.OverlayLineSeriesLine);

                    // With a prediction supplied, the hit is discarded unless its predicate
                    // accepts the result; without one, every stroke hit is returned.
                    if (prediction != null && (prediction == null || !prediction.predicate(hedTestResult)))
                    {
                        return null;
                    }

                    return hedTestResult;
                }
            }

            return null;
        }

        /// <summary>
        /// Assumes the function has a value at every sorted x, because a null result cannot be cast
        /// to double.
        /// </summary>
        private double _functionValue(double a)
        {
            return (double) this._function.y(a);
        }
    }
}
