/*
 * Represents one ring segment of a sunburst chart as a donut-shaped point view that can hold
 * nested child segments. layout stores the centre, radii, start angle and sweep and turns them
 * into a polygon outline, while the separate setters only store a value and signal a shape change.
 * Drawing runs through _drawView, which applies styles and flushes a display pipeline created
 * around this view; _draw renders the segment, optionally filling it with a radial gradient
 * clipped to the segment. Containment, adorners and hit testing all read the same five geometry
 * fields, and visibility also depends on the parent view and the owner's visibility policy.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart
{
    public class _SunburstPointView : _BaseHierarchicalPointView<ISunburstPlotView, ISunburstPointView>, ISunburstPointView, IDisplayable
    {
        /// <summary>
        /// Segment geometry: angles are in radians, since they go straight into Math.cos and
        /// Math.sin, and radii share the centre's units.
        /// </summary>
        private IPoint _center;
        private double _radius;
        private double _innerRadius;
        private double _startAngle;
        private double _sweep;
        /// <summary>
        /// Display pipeline created with this view; queryInterface hands it out and _drawView
        /// flushes it.
        /// </summary>
        private readonly DisplayablePipeLine _displayObjects;

        public _SunburstPointView(ISunburstPlotView plotView, ISunburstPointView parentPointView, IBaseHierarchicalPointDataModel data, IPointStyleBuilder pointStyleBuilder)
            : base(plotView, parentPointView, data, pointStyleBuilder)
        {

            _displayObjects = new DisplayablePipeLine(this);
        }

        public override IShape _shape()
        {
            // Built from the stored fields on every call, so it reflects the latest setter or
            // layout values.
            return new _DonutShape(_center, _radius, _innerRadius, _startAngle, _sweep);
        }

        public override IQueryInterface queryInterface(string name)
        {
            // Any other name falls through to the base class lookup.
            if (name == "SunburstPointView")
            {
                return _displayObjects;
            }
            else
            {
                return base.queryInterface(name);
            }
        }

        public ISunburstPointView _clone()
        {
            // The copy gets no parent and no style builder, so it is detached from the hierarchy;
            // outline coordinates, visibility and geometry are copied across.
            var clone = new _SunburstPointView(_getPlotView() as ISunburstPlotView, null, _data, null);
            clone._setXs(_getXs().slice<double>());
            clone._setYs(_getYs().slice<double>());
            clone._visible = _visible;
            // Each setter call here also raises a shape change, and the centre is cloned so the
            // two views do not hold one point object.
            clone._setCenter(_getCenter().clone());
            clone._setInnerRadius(_getInnerRadius());
            clone._setRadius(_getRadius());
            clone._setStartAngle(_getStartAngle());
            clone._setSweep(_getSweep());
            return clone;
        }

        public IPoint _getCenter()
        {
            return _center;
        }
        public void _setCenter(IPoint value)
        {
            _center = value;
            _afterShapeChanged();
        }

        public double _getRadius()
        {
            return _radius;
        }
        /// <summary>
        /// Null leaves the radius and shape untouched, as in the other nullable setters; none of
        /// them rebuilds the Xs/Ys outline, which only _updateShape does.
        /// </summary>
        public void _setRadius(double? value)
        {
            if (value != null)
            {
                _radius = (double)value;
                _afterShapeChanged();
            }
        }

        public double _getInnerRadius()
        {
            return _innerRadius;
        }
        public void _setInnerRadius(double? value)
        {
            if (value != null)
            {
                _innerRadius = (double)value;
                _afterShapeChanged();
            }
        }

        public double _getStartAngle()
        {
            return _startAngle;
        }
        public void _setStartAngle(double? value)
        {
            if (value != null)
            {
                _startAngle = (double)value;
                _afterShapeChanged();
            }
        }

        public double _getSweep()
        {
            return _sweep;
        }
        public void _setSweep(double? value)
        {
            if (value != null)
            {
                _sweep = (double)value;
                _afterShapeChanged();
            }
        }

        private void _updateShape()
        {
            // Converts the arc from startAngle to startAngle + sweep, between the outer and inner
            // radius, into line coordinates that become this point's Xs/Ys.
            var shape = _PolygonUtil._toLines(_startAngle, _startAngle + _sweep, _radius, _innerRadius, _center);
            _setXs(shape._xs);
            _setYs(shape._ys);
            _afterShapeChanged();
        }

        protected override List<IPoint> _createAdornerLocations()
        {
            var startAngle = _getStartAngle();
            var sweep = _getSweep();
            // A zero sweep is replaced by one radian because the step below would otherwise be
            // zero and the sampling loops would never advance.
            if (sweep == 0)
            {
                sweep = 1;
            }
            // Sampling step: the whole sweep up to 16, a sixteenth above 16, a twenty-seventh
            // above 39. For a sweep of π/2 starting at 0 the step equals the sweep, giving arc
            // points at 0 and π/2 only.
            var step = sweep;
            if (sweep > 39)
            {
                step = sweep / 27;
            }
            else if (sweep > 16)
            {
                step = sweep / 16;
            }
            var center = _getCenter();
            var radius = _getRadius();
            var result = new List<IPoint>();
            // Points on the outer arc at the chosen step, the start angle included.
            for (var s = startAngle; s <= startAngle + sweep; s += step)
            {
                result.push(new _Point(center.x + Math.cos(s) * radius, center.y + Math.sin(s) * radius));
            }

            var innerRadius = _getInnerRadius();
            // A segment reaching the centre closes its adorner outline with the centre point; a
            // ring samples its inner arc at the same angles as the outer one.
            if (innerRadius == 0)
            {
                result.push(_getCenter().clone());
            }
            else
            {
                for (var s = startAngle; s <= startAngle + sweep; s += step)
                {
                    result.push(new _Point(center.x + Math.cos(s) * innerRadius, center.y + Math.sin(s) * innerRadius));
                }
            }
            return result;
        }

        protected override IHierarchicalPointView _createChildView(IBaseHierarchicalPointDataModel dataModel)
        {
            // Below the first level, data models without a key get no view, so those entries stay
            // out of the tree.
            if (dataModel._depth() > 1 && dataModel.key == null)
            {
                return null;
            }
            // Children share the owner plot view and record this view as their parent.
            return new _SunburstPointView(_ownerView, this, dataModel, null);
        }

        /// <summary>
        /// Unlike the setters, assigns all fields directly and then rebuilds the outline, so a full
        /// relayout raises a single shape change through _updateShape.
        /// </summary>
        public void layout(IPoint center, double radius, double innerRadius, double startAngle, double sweep)
        {
            _center = center;
            _radius = radius;
            _innerRadius = innerRadius;
            _startAngle = startAngle;
            _sweep = sweep;
            _updateShape();
        }

        protected override void _drawView(IRender render, IRenderContext context)
        {
            // Style is cleared before the computed and external styles are applied, and the
            // transform pushed here is restored after the pipeline has drawn.
            render.beginTransform();
            _StyleUtility._clearStyle(render);
            var style = _calculateStyle(context);
            _StyleUtility._applyStyle(render, style);
            _applyDataPointExternalStyle(render);
            _displayObjects._flush(render, context);
            render.restoreTransform();
        }

        public void _draw(IRender render, IRenderContext context)
        {
            var centerX = _getCenter().x;
            var centerY = _getCenter().y;
            // The scale widens the ring in both directions: with _scale 1 both radii are
            // unchanged; with _scale 2 the outer radius grows by 1/16 (×1.0625) and the inner
            // radius shrinks by 1/16 (×0.9375).
            var radius = _getRadius() * ((_scale - 1) / 16 + 1);
            var innerRadius = _getInnerRadius() * (1 - (_scale - 1) / 16);
            var startAngle = _getStartAngle();
            var sweep = _getSweep();
            // Passed as null to the path builder, whose result may be null; both outcomes are
            // handled below.
            IBorderRadiusOption borderRadius = null;
            var path = _PathUtility._buildDonutSegmentWithBorderRadius(centerX, centerY, radius, innerRadius, startAngle, sweep, borderRadius);
            var gradientDirection = _getDefinition()._plotConfigOption.gradientFillDirection;
            if (gradientDirection != null)
            {
                if (gradientDirection != GradientFillDirection.None)
                {
                    // The gradient branch runs only when a direction other than None is configured
                    // and the current fill is a radial gradient; otherwise drawing falls through
                    // to the plain branch.
                    if (render.fill is _RadialGradientColor)
                    {
                        render.beginTransform();
                        var colorStops = (render.fill as _RadialGradientColor).colorStops;
                        // Colour stops are recomputed over the segment's radius span, starting at
                        // the inner radius for Normal and at 0 for any other direction.
                        var translatedColorStops = _GradientColorUtility._calcColorStopWithRadius(colorStops, gradientDirection == GradientFillDirection.Normal ? innerRadius : 0, radius);
                        var center = new _Point(47, 47);
                        // Opacity is read before the fill is replaced and written back afterwards.
                        var previousOpacity = render.fillOpacity;
                        render.fill = new _RadialGradientColor(center, 47, center, 47, translatedColorStops);
                        render.fillOpacity = previousOpacity;
                        // A zero-width ring covering a full turn is drawn directly as a donut
                        // without clipping.
                        if (radius == innerRadius && sweep >= _Utility._PI2)
                        {
                            render.drawDonut(centerX, centerY, radius, innerRadius, startAngle, sweep);
                        }
                        else
                        {
                            // Otherwise the gradient fills a full circle clipped to the segment,
                            // using the built path or, when none was built, a plain donut segment
                            // path.
                            IRegion clip = null;
                            if (path != null)
                            {
                                clip = RegionBuilder.defaultRegionBuilder.buildPathRegion(path);
                            }
                            else
                            {
                                var path2 = _PathBuilder._defaultPathBuilder._buildDonutSegment(centerX, centerY, radius, innerRadius, startAngle, sweep);
                                clip = RegionBuilder.defaultRegionBuilder.buildPathRegion(path2);
                            }
                            render.beginTransform();
                            render.stroke = _CssColor._none();
                            render.drawEllipse(centerX, centerY, radius, radius, clip);
                            render.restoreTransform();
                            // With the fill cleared, this second draw only strokes the segment
                            // outline over the clipped gradient.
                            render.fill = _CssColor._none();
                            if (path != null)
                            {
                                render.drawPath(path);
                            }
                            else
                            {
                                render.drawDonut(centerX, centerY, radius, innerRadius, startAngle, sweep);
                            }
                        }
                        render.restoreTransform();
                        // Returns here so the plain branch does not draw the segment a second
                        // time.
                        return;
                    }
                }
            }
            // Plain drawing uses the built path when there is one, else a donut primitive.
            if (path != null)
            {
                render.drawPath(path);
            }
            else
            {
                render.drawDonut(_getCenter().x, _getCenter().y, _getRadius(), _getInnerRadius() * (1 - (_scale - 1) / 16), _getStartAngle(), _getSweep());
            }
        }

        /// <summary>
        /// Compares squared distances against the squared radii, then checks the angle in degrees.
        /// </summary>
        public bool _contains(IPoint point)
        {
            var pointX = point.x - _getCenter().x;
            var pointY = point.y - _getCenter().y;
            var distance = pointX * pointX + pointY * pointY;
            var radiusSegment = _getRadius() * _getRadius();
            if (distance > radiusSegment)
            {
                return false;
            }
            // This is half the sweep in degrees (sweep·90/π), not the full sweep.
            var sweepAngle = _getSweep() * 90 / Math.PI;
            var innerSegment = _getInnerRadius() * _getInnerRadius();
            if (distance < innerSegment)
            {
                return false;
            }
            // Mid angle of the segment in degrees; the point is inside when its own angle lies
            // within half the sweep of it. Example: start 0 and sweep π/2 give a mid angle of 45°,
            // and a point at (1, 1) from the centre has angle 45°, difference 0, so it is inside.
            var pointStartAngle = Utility.formatDegree(_getStartAngle() * 180 / Math.PI + sweepAngle);
            var clickAngle = Math.atan2(pointY, pointX) * 180 / Math.PI;
            if (Math.abs(Utility.formatDegree(pointStartAngle - clickAngle)) <= sweepAngle)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Segments never report being cut off.
        /// </summary>
        public bool _cutOff()
        {
            return false;
        }

        public override IDataLabelView _createDataLabelView(IPlotConfigTextOption option)
        {
            var content = _dataLabel();
            // No label view is created when the point has no label content.
            if (content != null)
            {
                return new _SunburstPointDataLabelView(this, content, option);
            }
            return null;

        }

        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            // Only views on the z level being tested can be hit.
            if (_zLevel != currentZLevel)
            {
                return null;
            }
            if (_isVisible())
            {
                if (_displayObjects.contains(point))
                {
                    var result = new HitTestResult(point, this, this, ElementType.SunburstPoint, null);
                    // A supplied prediction can veto the hit; without one, any hit inside the
                    // display objects is returned.
                    if (prediction != null)
                    {
                        if (prediction == null || !prediction.predicate(result))
                        {
                            return null;
                        }
                    }
                    return result;
                }
            }
            return null;
        }

        private bool _isPolicyVisible()
        {
            // Without a policy every point counts as visible.
            var pointVisibilityPolicy = _ownerView._getPointVisibilityPolicy();
            if (pointVisibilityPolicy != null)
            {
                if (!pointVisibilityPolicy._shouldVisible(this))
                {
                    return false;
                }
            }
            return true;
        }

        public ISunburstPointView _getParentPointView()
        {
            return _parentPointView;
        }

        public void _traversePointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, TContext context) where TContext : ITraverseContext
        {
            // Cancellation is checked on entry to each view, so a callback that sets _cancel stops
            // the pre-order walk for every view not yet entered.
            if (context != null)
            {
                if (context._cancel)
                {
                    return;
                }
            }
            callback.Invoke(this, context);
            foreach (var p in _children)
            {
                ((p as ISunburstPointView))._traversePointView(callback, context);
            }
        }

        public void _deepLastTraversePointView<TContext>(ITraverseViewCallBack<ISunburstPointView, TContext> callback, TContext context)
        {
            // Post-order walk: children last-to-first, then this view, with no cancellation check.
            foreach (var p in _children.slice().reverse())
            {
                ((p as ISunburstPointView))._deepLastTraversePointView(callback, context);
            }
            callback.Invoke(this, context);
        }

        public override bool _isVisible()
        {
            // A hidden parent hides this view before the policy and base checks run.
            if (_parentPointView != null)
            {
                if (!_parentPointView._isVisible())
                {
                    return false;
                }
            }
            if (!_isPolicyVisible())
            {
                return false;
            }
            return base._isVisible();
        }
    }
}
