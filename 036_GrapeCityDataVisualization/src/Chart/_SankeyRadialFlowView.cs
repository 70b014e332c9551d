/*
 * Draws one flow of a radial Sankey chart as a band between two angular spans, at the source
 * radius and at the target radius, with curved sides. The polar ends and the band width in radians
 * come from a layouter built from the source and target node views. They are refreshed on every
 * layout and also computed lazily if read earlier. Drawing, the layout bounding box and the
 * adorner corners all derive from those three values. Drawing and the bounding box share one path
 * builder, so the two always agree on the band's outline.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A radial flow view that works in polar coordinates. The plot view, coordinate system and
    /// node views it uses are supplied by its owner and constructor.
    /// </summary>
    public class _SankeyRadialFlowView : _SankeyFlowView, ISankeyRadialFlowView
    {
        /// <summary>
        /// Caches for the start point, end point and band width. Null, or no value for the width,
        /// means "not yet computed" to the lazy getters below.
        /// </summary>
        private IPolarCoordinateValue _startCoordinateValue;
        private IPolarCoordinateValue _endCoordinateValue;
        private double? _curveWidthInRadianValue;

        /// <summary>
        /// Created once in the constructor from the same source and target nodes. Every polar value
        /// of this flow is asked from it with this view as the argument.
        /// </summary>
        private readonly ISankeyRadialFlowViewLayouter _layouter;
        private ISankeyRadialNodeView _sourceNodeView;
        private ISankeyRadialNodeView _targetNodeView;

        /// <summary>
        /// Source and target are stored before the layouter is built, so the lazy getters can use
        /// both as soon as construction ends.
        /// </summary>
        public _SankeyRadialFlowView(ISankeyRadialPlotView plotView, ISankeyFlowDataModel data, ISankeyRadialNodeView source, ISankeyRadialNodeView target, IPointStyleBuilder pointStyleBuilder) : base(plotView, data, pointStyleBuilder)
        {
            this._target = target;
            this._source = source;
            this._layouter = new _SankeyRadialFlowViewLayouter(source, target);
        }

        /// <summary>
        /// Returns the band's four corners in the order start-minus, start-plus, end-minus,
        /// end-plus, each offset by half the band width. For example, a width of 0.2 rad puts the
        /// corners at start radian ±0.1 and end radian ±0.1.
        /// </summary>
        protected override List<IPoint> _createAdornerLocations()
        {
            var a = new _PolarCoordinateValue(this._start._radius, this._start._radian - this._curveWidthInRadian / 2);
            var b = new _PolarCoordinateValue(this._end._radius, this._end._radian + this._curveWidthInRadian / 2);
            var c = new _PolarCoordinateValue(this._end._radius, this._end._radian - this._curveWidthInRadian / 2);
            var d = new _PolarCoordinateValue(this._start._radius, this._start._radian + this._curveWidthInRadian / 2);
            // A null plot view here, when the owner is not a radial plot view, would throw.
            var coordinateSystemView = this._sankeyPlotView()._sankeyCoordinateSystemView();
            var locations = new List<IPoint>();
            var p1 = coordinateSystemView._toPoint(a);
            var p2 = coordinateSystemView._toPoint(b);
            var p3 = coordinateSystemView._toPoint(c);
            var p4 = coordinateSystemView._toPoint(d);
            locations.push(p1);
            locations.push(p4);
            locations.push(p3);
            locations.push(p2);
            return locations;
        }

        /// <summary>
        /// Runs after the base layout and overwrites all three cached values, so later reads see
        /// the current node positions. It then signals that the shape changed.
        /// </summary>
        protected override void _layoutContent(IRender render, IRenderContext context)
        {
            base._layoutContent(render, context);
            this._startCoordinateValue = this._layouter._getStartCoordinateValue(this);
            this._endCoordinateValue = this._layouter._getEndCoordinateValue(this);
            this._curveWidthInRadianValue = this._layouter._getCurveWidthInRadian(this);
            this._afterShapeChanged();
        }

        /// <summary>
        /// Draws nothing until the coordinate centre and both node locations are known. Without
        /// them the polar points cannot be placed.
        /// </summary>
        protected override void _drawView(IRender render, IRenderContext context)
        {
            if (this._sankeyPlotView()._sankeyCoordinateSystemView()._getCenter() == null) return;
            if (this._source._getLocation() == null) return;
            if (this._target._getLocation() == null) return;
            render.beginTransform();
            var style = this._calculateStyle(context);
            var plotView = this._sankeyPlotView();
            // The band edges sit half the curve width on either side of the start and end radians.
            // The path is built from start-minus, start-plus, end-minus and end-plus in that
            // order.
            var startCoordinateValue = new _PolarCoordinateValue(this._start._radius, this._start._radian + this._curveWidthInRadian / 2);
            var endCoordinateValue = new _PolarCoordinateValue(this._end._radius, this._end._radian - this._curveWidthInRadian / 2);
            var endCoordinateValue2 = new _PolarCoordinateValue(this._end._radius, this._end._radian + this._curveWidthInRadian / 2);
            var startCoordinateValue2 = new _PolarCoordinateValue(this._start._radius, this._start._radian - this._curveWidthInRadian / 2);
            this._flowPath = this._buildPath(plotView, startCoordinateValue2, startCoordinateValue, endCoordinateValue, endCoordinateValue2);
            // If start-minus equals end-minus and start-plus equals end-plus, the band starts and
            // ends on the same span. That case is filled with the nonzero rule, and every other
            // band uses even-odd.
            var isStartEndSameCoordinateValue = this._isStartEndSameCoordinateValue(startCoordinateValue2, startCoordinateValue, endCoordinateValue, endCoordinateValue2);
            _StyleUtility._applyStyle(render, style);
            render.drawPath(this._flowPath, isStartEndSameCoordinateValue ? PathFillType.Nonzero : PathFillType.Evenodd, LineCap.Butt, LineJoin.Bevel, null, null);
            render.restoreTransform();
        }

        /// <summary>
        /// Returns a copy whose radius is shrunk by a fraction of itself. For example, radius 100
        /// with fraction 0.25 gives 75. The input value is not changed.
        /// </summary>
        private IPolarCoordinateValue _cloneWithRadiusDecrease(IPolarCoordinateValue value, double radiusDecrease)
        {

            var newValue = value.clone();
            newValue._radius -= newValue._radius * radiusDecrease;
            return newValue;
        }

        /// <summary>
        /// Folds an angle difference into the range 0 to π, the shorter way round the circle. For
        /// example, 3π/2 becomes π/2, and -π/2 first wraps to 3π/2 and then folds to π/2.
        /// </summary>
        private double _normalizeRadian(double value)
        {
            // Values of 2π or more, and values below zero, are wrapped by recursion, one full turn
            // per call.
            if (value >= _Utility._PI2)
            {
                return this._normalizeRadian(value - _Utility._PI2);
            }

            if (value < 0)
            {
                return this._normalizeRadian(value + _Utility._PI2);
            }

            if (value > Math.PI)
            {
                return _Utility._PI2 - value;
            }

            return value;
        }

        /// <summary>
        /// True only when both pairs match: start-minus with end-minus and start-plus with
        /// end-plus. A match on one pair alone returns false.
        /// </summary>
        private bool _isStartEndSameCoordinateValue(IPolarCoordinateValue startCoordinateValue2, IPolarCoordinateValue startCoordinateValue, IPolarCoordinateValue endCoordinateValue, IPolarCoordinateValue endCoordinateValue2)
        {
            if (startCoordinateValue2.equalsWith(endCoordinateValue))
            {
                if (startCoordinateValue.equalsWith(endCoordinateValue2))
                {
                    return true;
                }
            }

            return false;
        }
        #region ISankeyRadialFlowView

        public ISankeyRadialNodeView _source
        {
            get { return this._sourceNodeView; }
            private set { this._sourceNodeView = value; }
        }

        public ISankeyRadialNodeView _target
        {
            get { return this._targetNodeView; }
            private set { this._targetNodeView = value; }
        }
        /// <summary>
        /// The layouter fills this value lazily when it is read before the first layout. After
        /// that, the value from the latest layout is returned.
        /// </summary>
        public IPolarCoordinateValue _start
        {
            get
            {
                if (this._startCoordinateValue == null)
                {
                    this._startCoordinateValue = this._layouter._getStartCoordinateValue(this);
                }
                return this._startCoordinateValue;
            }
        }

        public IPolarCoordinateValue _end
        {
            get
            {
                if (this._endCoordinateValue == null)
                {
                    this._endCoordinateValue = this._layouter._getEndCoordinateValue(this);
                }
                return this._endCoordinateValue;
            }
        }

        /// <summary>
        /// Nullable backing field, so that a width of zero still counts as computed.
        /// </summary>
        public double _curveWidthInRadian
        {
            get
            {
                if (!this._curveWidthInRadianValue.HasValue)
                {
                    this._curveWidthInRadianValue = this._layouter._getCurveWidthInRadian(this);
                }
                return this._curveWidthInRadianValue.Value;
            }
        }

        /// <summary>
        /// Returns null when the owner is not a radial plot view.
        /// </summary>
        public ISankeyRadialPlotView _sankeyPlotView()
        {
            return this._ownerView as ISankeyRadialPlotView;
        }

        /// <summary>
        /// Builds the same path as drawing does and returns its bounding box as a rectangle around
        /// the box centre. This needs the coordinate system, but unlike drawing it does not first
        /// check for a null centre.
        /// </summary>
        public _RectangleShape _getLayoutShape()
        {
            var plotElement = this._sankeyPlotView();
            var startCoordinateValue = new _PolarCoordinateValue(this._start._radius, this._start._radian + this._curveWidthInRadian / 2);
            var endCoordinateValue = new _PolarCoordinateValue(this._end._radius, this._end._radian - this._curveWidthInRadian / 2);
            var endCoordinateValue2 = new _PolarCoordinateValue(this._end._radius, this._end._radian + this._curveWidthInRadian / 2);
            var startCoordinateValue2 = new _PolarCoordinateValue(this._start._radius, this._start._radian - this._curveWidthInRadian / 2);
            var path = this._buildPath(plotElement, startCoordinateValue2, startCoordinateValue, endCoordinateValue, endCoordinateValue2);

            var bound = _PathBoundRectangleBuilder._defaultPathBoundRectangleBuilder._buildPathBoundRectangle(path);

            return new _RectangleShape(bound.center.x, bound.center.y, bound.width, bound.height, 0);
        }

        #endregion

        #region ISankeyFlowView

        public override ISankeyPlotView _getSankeyPlotView()
        {
            return this._sankeyPlotView();
        }

        public override ISankeyNodeView _getSourceNodeView()
        {
            return this._source;
        }

        public override ISankeyNodeView _getTargetNodeView()
        {
            return this._target;
        }

        /// <summary>
        /// Position of this view within the plot view's list of flow views.
        /// </summary>
        public override int _getIndex()
        {
            return this._sankeyPlotView()._flowViews.indexOf(this);
        }

        /// <summary>
        /// This flow reports no shape of its own. Its geometry comes from _getLayoutShape and the
        /// adorner locations.
        /// </summary>
        public override IShape _shape() { return null; }

        #endregion

        #region IQueryInterface

        /// <summary>
        /// Answers only for the radial flow interface name and passes every other name to the base
        /// class.
        /// </summary>
        public override IQueryInterface queryInterface(string name)
        {
            if (name == "ISankeyRadialFlowView")
            {
                return this;
            }
            else
            {
                return base.queryInterface(name);
            }
        }
        #endregion

        /// <summary>
        /// Builds a closed outline. It goes from the start-minus point along an arc to the
        /// start-plus point, by a cubic curve to the end-minus point, along an arc to the end-plus
        /// point, and by a cubic curve back to start-minus. Each curve's control points are its own
        /// endpoints pulled toward the centre.
        /// </summary>
        private IPath _buildPath(ISankeyRadialPlotView plotElement, IPolarCoordinateValue pathStartBorderStartPoint, IPolarCoordinateValue pathStartBorderEndPoint, IPolarCoordinateValue pathEndBorderStartPoint, IPolarCoordinateValue pathEndBorderEndPoint)
        {
            var pathBuilder = _PathCommandBuilder._defaultPathCommandBuilder;

            var pathCommands = new List<IPathCommand>();
            // The plot's sweep option is in degrees and is converted here. It is the scale used to
            // normalise angular distances.
            var coordinatesRadians = _Utility._degreeToRadian(plotElement._sankeyPlotDefinition()._plotOption.config.sweep);
            var radialCoordinateSystemrView = plotElement._sankeyCoordinateSystemView();
            var startPoint = radialCoordinateSystemrView._toPoint(pathStartBorderStartPoint);
            var endPoint = radialCoordinateSystemrView._toPoint(pathStartBorderEndPoint);
            var controlPoint1 = radialCoordinateSystemrView._toPoint(pathEndBorderStartPoint);
            var controlPoint2 = radialCoordinateSystemrView._toPoint(pathEndBorderEndPoint);

            // Absolute angle between start-plus and end-minus, the endpoints of the first curve.
            // The next line finds the angle between start-minus and end-plus, the endpoints of the
            // closing curve.
            var pathStartRadianDistance = pathEndBorderStartPoint._radian >= pathStartBorderEndPoint._radian ? pathEndBorderStartPoint._radian - pathStartBorderEndPoint._radian : pathStartBorderEndPoint._radian - pathEndBorderStartPoint._radian;
            var pathEndRadianDistance = pathEndBorderEndPoint._radian >= pathStartBorderStartPoint._radian ? pathEndBorderEndPoint._radian - pathStartBorderStartPoint._radian : pathStartBorderStartPoint._radian - pathEndBorderEndPoint._radian;
            // Each folded distance becomes a fraction of the sweep. For example, π/2 over a 2π
            // sweep gives 0.25, and a zero sweep gives 0 so there is no division by zero.
            var normalizedPathStartRadianDistance = coordinatesRadians == 0 ? 0 : this._normalizeRadian(pathStartRadianDistance) / coordinatesRadians;
            var normalizedPathEndRadianDistance = coordinatesRadians == 0 ? 0 : this._normalizeRadian(pathEndRadianDistance) / coordinatesRadians;
            // Control points keep their endpoint's radian but lose that fraction of their radius.
            // Ends that are further apart therefore bend deeper toward the centre, and a fraction
            // of 0 leaves the control on its endpoint.
            var decreasedPathEndStartCoordinateValue = this._cloneWithRadiusDecrease(pathStartBorderStartPoint, normalizedPathEndRadianDistance);
            var decreasedPathEndEndCoordinateValue = this._cloneWithRadiusDecrease(pathStartBorderEndPoint, normalizedPathStartRadianDistance);
            var decreasedPathStartStartCoordinateValue = this._cloneWithRadiusDecrease(pathEndBorderStartPoint, normalizedPathStartRadianDistance);
            var decreasedPathStartEndCoordinateValue = this._cloneWithRadiusDecrease(pathEndBorderEndPoint, normalizedPathEndRadianDistance);
            var decreasedPathEndStartPoint = radialCoordinateSystemrView._toPoint(decreasedPathEndStartCoordinateValue);
            var decreasedPathEndEndPoint = radialCoordinateSystemrView._toPoint(decreasedPathEndEndCoordinateValue);
            var decreasedPathStartStartPoint = radialCoordinateSystemrView._toPoint(decreasedPathStartStartCoordinateValue);
            var decreasedPathStartEndPoint = radialCoordinateSystemrView._toPoint(decreasedPathStartEndCoordinateValue);


            pathCommands.push(pathBuilder._buildMoveToPathCommand(startPoint.x, startPoint.y));

            // SVG-style arc from start-minus to start-plus with the x and y radii set to the two
            // start radii, no rotation, the small-arc flag and the positive sweep flag.
            pathCommands.push(pathBuilder._buildSvgArcToPathCommand(pathStartBorderStartPoint._radius, pathStartBorderEndPoint._radius, 0, 0, 1, endPoint.x, endPoint.y));

            // First side: a cubic curve with controls at the pulled-in start-plus and end-minus
            // points, ending at end-minus.
            pathCommands.push(pathBuilder._buildCurveToPathCommand(decreasedPathEndEndPoint.x, decreasedPathEndEndPoint.y, decreasedPathStartStartPoint.x, decreasedPathStartStartPoint.y, controlPoint1.x, controlPoint1.y));

            // The arc across the target end, from end-minus to end-plus, with the same flags as
            // the start arc.
            pathCommands.push(pathBuilder._buildSvgArcToPathCommand(pathEndBorderStartPoint._radius, pathEndBorderEndPoint._radius, 0, 0, 1, controlPoint2.x, controlPoint2.y));
            // Closing side: a cubic curve with controls at the pulled-in end-plus and start-minus
            // points, returning to the first point before the path is closed.
            pathCommands.push(pathBuilder._buildCurveToPathCommand(decreasedPathStartEndPoint.x, decreasedPathStartEndPoint.y, decreasedPathEndStartPoint.x, decreasedPathEndStartPoint.y, startPoint.x, startPoint.y));


            pathCommands.push(pathBuilder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }
    }
}
