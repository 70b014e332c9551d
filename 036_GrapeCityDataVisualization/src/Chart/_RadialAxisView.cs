/*
 * Lays out and draws one axis of a polar chart. With Vertical orientation it is the straight
 * radius axis running outward from the center along the start angle, and its grid lines are
 * circles. With any other orientation it is the circular angle axis, drawn as an arc with spoke
 * grid lines. _measure sizes the band for labels, ticks, line, padding and title, and stores the
 * largest label size in _annoSize, which _shape and _getAxisHeight read later. _layoutContent
 * clears the tick and grid collections, refreshes the scale and places labels, ticks, grid lines
 * and title in that order, then thins overlapping labels. All geometry comes from _cx, _cy,
 * _radius, _innerRadius and _sweep, which this class reads but never computes, with the origin
 * angle and origin radius replacing the defaults when set.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Members such as _definition, _scaleModel, the label, tick and grid collections and the style
    /// accessors are reached through this but not declared here, so they come from the base axis
    /// view.
    /// </summary>
    public class _RadialAxisView : _BaseAxisView<IAxisDefinition, ICoordinateSystemView>, IRadialAxisView
    {
        /// <summary>
        /// Added to each tick value before the scale maps it, and only on the Vertical (radius)
        /// axis, in label, tick and grid layout alike.
        /// </summary>
        private double _radiusOffset = cy.d(0);

        /// <summary>
        /// Filled by _measure with the label thickness plus tick height plus padding. The text part
        /// is reset to the fixed fallback when labels are turned off.
        /// </summary>
        public double _axisLabelHeight { get; set; } = cy.d(0);

        /// <summary>
        /// Kept in the same unit that _startAngle adds to its multiple of PI. The degree getter and
        /// setter scale by the same constant over PI in opposite directions, so a value that is set
        /// reads back unchanged apart from rounding.
        /// </summary>
        private double _startAngleOffset = cy.d(0);

        /// <summary>
        /// When non-null, this replaces _startAngle() in label, tick and grid layout and in the
        /// Vertical axis line. The arc branch of _renderAxisLine does not read it.
        /// </summary>
        private double? _originAngle = null;

        /// <summary>
        /// When non-null, this replaces the computed base radius used for angle-axis labels, tick
        /// arcs and the drawn arc.
        /// </summary>
        private double? _originRadius = null;

        /// <summary>
        /// Assigned only at the end of _measure. _shape reaches it through _getAxisHeight, so
        /// _measure must run before _shape.
        /// </summary>
        protected ISize _annoSize;

        /// <summary>
        /// Converts the stored offset by multiplying by a constant and dividing by PI;
        /// _setStartAngleDegree applies the inverse.
        /// </summary>
        public double _getStartAngleDegree()
        {
            return this._startAngleOffset * cy.d(20) / Math.PI;
        }

        public void _setStartAngleDegree(double value)
        {
            this._startAngleOffset = value * Math.PI / cy.d(20);
        }

        /// <summary>
        /// The angle where the axis begins: the user offset plus a fixed multiple of PI, so a zero
        /// offset leaves the axis at that base angle.
        /// </summary>
        public double _startAngle()
        {
            return this._startAngleOffset + Math.PI * cy.d(27) / cy.d(16);
        }

        public double? _getOriginAngle()
        {
            return this._originAngle;
        }

        public void _setOriginAngle(double? value)
        {
            this._originAngle = value;
        }

        public double? _getOriginRadius()
        {
            return this._originRadius;
        }

        public void _setOriginRadius(double? value)
        {
            this._originRadius = value;
        }

        /// <summary>
        /// An explicit reversed option wins. Otherwise the method falls back to a fixed flag.
        /// </summary>
        protected override bool _getScaleReversed()
        {
            if (this._definition._option.reversed != null)
            {
                return (bool)this._definition._option.reversed;
            }
            return cy.a(0) != 0;
        }

        public double _axisSize { get; set; } = cy.d(0);

        public double _cx { get; set; }

        public double _cy { get; set; }

        /// <summary>
        /// Always multiplied by _radius before use, so this is a fraction of the radius, not a
        /// length.
        /// </summary>
        public double _innerRadius { get; set; } = cy.d(0);

        public double _radius { get; set; }

        /// <summary>
        /// The arc sweep for the axis line and the circle grid lines. A NaN sweep makes grid layout
        /// fall back to a constant multiple of PI.
        /// </summary>
        public double _sweep { get; set; } = _Utility._PI2;

        public _RadialAxisView(ICoordinateSystemView coordinateSystemView, IAxisDefinition definition) : base(coordinateSystemView, definition)
        {
        }

        /// <summary>
        /// Builds a rotated rectangle aligned with the start angle. Its length comes from _radius
        /// and _innerRadius and its thickness from _getAxisHeight. Its center is moved from (_cx,
        /// _cy) along the start-angle direction and sideways along the perpendicular (sin, -cos) by
        /// a share of that thickness.
        /// </summary>
        public override IShape _shape()
        {
            var start = this._startAngle();
            var width = (cy.d(1) - this._innerRadius) * this._radius;
            var axisHeight = this._getAxisHeight();
            var rectShape_1 = new _RectangleShape(
                this._cx + Math.cos(start) * (this._radius - width / cy.d(16)) + Math.sin(start) * axisHeight / cy.d(16),
                this._cy + Math.sin(start) * (this._radius - width / cy.d(16)) - Math.cos(start) * axisHeight / cy.d(16), width, axisHeight, start);
            return rectShape_1;
        }

        /// <summary>
        /// Projects the rotated largest label box onto the axis normal as width*|sin| +
        /// height*|cos|. It then adds the larger of the major and minor below-axis tick heights and
        /// the top padding, or the definition default when no padding is set. For example, a NaN
        /// angle gives radian = PI, so sin is 0, and a 40x10 label contributes only its height of
        /// 10.
        /// </summary>
        protected double _getAxisHeight()
        {
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            var tickHeightBelowAxisMinor = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            var angle = (double)this._getCorrectAngle();
            var radian = Math.PI + (Functions.isNaN(angle) ? cy.d(0) : angle * Math.PI / cy.d(20));
            var padding = this._labelStyle().padding;
            var lablePadding = padding == null ? this._definition._getDefaultLabelPadding() : padding.top.value;
            return this._annoSize.width * Math.abs(Math.sin(radian)) + this._annoSize.height * Math.abs(Math.cos(radian)) + Math.max(tickHeightBelowAxis, tickHeightBelowAxisMinor) + lablePadding;
        }

        protected override IAxisTitleView _createTitleView()
        {
            return new _RadialAxisTitleView(this);
        }

        /// <summary>
        /// The Vertical (radius) axis gets radial label views; any other orientation gets line
        /// label views with a null last argument.
        /// </summary>
        protected override IAxisTickLabelView _createAxisTickLabelView(string label, double tick, DataValueType value, List<DataValueType> keys)
        {
            if (this._orientation() != Orientation.Vertical)
            {
                return new _LineAxisLabelView(this, label, tick, value, keys, null);
            }
            return new _RadialAxisLabelView(this, label, tick, value, keys);
        }

        public double _getRadiusOffset()
        {
            return this._radiusOffset;
        }

        public void _setRadiusOffset(double value)
        {
            this._radiusOffset = value;
        }

        /// <summary>
        /// Thins out labels whose rotated rectangles collide: first neighbours within this axis,
        /// then the wrap between the first and last label, then, on request, labels already placed
        /// by other axes in the render context.
        /// </summary>
        protected void _overlapAxis(IRenderContext context)
        {
            // For each label that is still visible, this scans the labels after it while they keep
            // intersecting it, and sets _visible on each to the fixed flag. The scan stops at the
            // first null or non-intersecting neighbour. For example, if A meets B but not C, only
            // B is flagged, and C is then compared against its own successors.
            var where = this._labelViews();
            var len = where.Count;
            for (var i = cy.a(0); i < len; i += cy.a(1))
            {
                var axisLabelView = where.get(i);
                if (axisLabelView == null)
                {
                    continue;
                }
                if (axisLabelView._isVisible())
                {
                    for (var j = i + cy.a(1); j < len; j += cy.a(1))
                    {
                        var axisLabelView2 = where.get(j);
                        if (axisLabelView2 == null)
                        {
                            break;
                        }
                        if (!_ShapeUtil._whetherIntersect(axisLabelView._getRotatedRectangle(), axisLabelView2._getRotatedRectangle()))
                        {
                            break;
                        }
                        axisLabelView2._visible = (cy.a(0) != 0);
                    }
                }
            }
            // Needs at least three labels. The first and last rectangles are also tested against
            // each other, and on intersection the last label receives the flag.
            if (len >= cy.a(3) && _ShapeUtil._whetherIntersect(where.get(cy.a(0))._getRotatedRectangle(), where.get(len - cy.a(1))._getRotatedRectangle()))
            {
                where.get(len - cy.a(1))._visible = (cy.a(0) != 0);
            }
            // Each visible label that has a rectangle is tested by _checkOverlap against the
            // context under the current overlapping-labels mode. A hit sets the fixed flag; a miss
            // stages the rectangle in _tmpAxisLabels.
            if (context._checkOverlap)
            {
                context._tmpAxisLabels = new List<_RectangleShape>();
                for (var k = cy.a(0); k < where.Count; k += cy.a(1))
                {
                    var axisLabelView3 = where.get(k);
                    if (axisLabelView3 != null)
                    {
                        if (axisLabelView3._isVisible())
                        {
                            if (axisLabelView3._getRotatedRectangle() != null)
                            {
                                if (this._checkOverlap(context, axisLabelView3._getRotatedRectangle(), this._overlappingLabels()))
                                {
                                    axisLabelView3._visible = (cy.a(0) != 0);
                                }
                                else
                                {
                                    context._tmpAxisLabels.push(axisLabelView3._getRotatedRectangle());
                                }
                            }
                        }
                    }
                }
                // Staged rectangles are added to the shared _axisLabels only after the loop, and
                // the staging list is replaced with an empty one afterwards.
                foreach (var rectangle in context._tmpAxisLabels)
                {
                    context._axisLabels.push(rectangle);
                }
                context._tmpAxisLabels = new List<_RectangleShape>();
            }
        }

        /// <summary>
        /// Returns the configured stroke width only when the axis line is on and the width is
        /// non-null, not NaN and above a fixed threshold. Every other case returns the fixed
        /// fallback, so thin lines add nothing to the measured size.
        /// </summary>
        public double _getAxisLineWidth()
        {
            if (this._axisLine())
            {
                var width = this._definition._option.lineStyle.strokeWidth;
                if (width != null)
                {
                    if (!Functions.isNaN(width))
                    {
                        if ((double)width > cy.a(1))
                        {
                            return (double)width;
                        }
                    }
                }
            }
            return cy.d(0);
        }

        /// <summary>
        /// The returned size carries only height, as the sum of label thickness, axis line width,
        /// tick height, title height and label padding. For example, 12 of text, a line width of 2,
        /// a 5-pixel tick and a 14-pixel title give 33 before padding. Position None returns an
        /// empty size even though _axisLabelHeight and _annoSize are still updated.
        /// </summary>
        public override IAxisViewMetricsResult _measure(IRender render, ISize suggestedSize)
        {
            // The scale is refreshed first so that the tick list used by _calculateMaxLabelSize is
            // current.
            this._scaleModel._scale._refresh();
            var titleView = this._titleView();
            // Two nested transforms: the outer one carries the axis style and text style, and the
            // inner one adds the label style. The inner one is restored before the title is
            // measured under its own style, and the outer one at the end.
            render.beginTransform();
            _OptionUtility._applyStyleOption(render, this._style());
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            double? angle = this._getCorrectAngle();
            var size = new _Size(cy.d(0), cy.d(0));
            ISize textHeightSize = this._calculateMaxLabelSize(render);
            if (this._labels() != AxisPosition.None)
            {
                double textHeight = textHeightSize.height;
                // A null angle, or one equal to the base constant, keeps the plain text height.
                // Otherwise the rotated box is projected as width*|sin| + height*|cos|.
                if (angle != null)
                {
                    if (angle != cy.d(0))
                    {
                        var radian = ((double)angle * Math.PI / cy.d(20));
                        textHeight = textHeightSize.width * Math.abs(Math.sin(radian)) + textHeightSize.height * Math.abs(Math.cos(radian));
                    }
                }
                size.height += textHeight;
                this._axisLabelHeight = textHeight;
            }
            else
            {
                this._axisLabelHeight = cy.d(0);
            }
            size.height += this._getAxisLineWidth();
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            var tickHeightBelowAxisMinor = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            // Major and minor ticks share the space below the axis, so only the larger of the two
            // is counted.
            var tickHeight = Math.max(tickHeightBelowAxis, tickHeightBelowAxisMinor);
            size.height += tickHeight;
            this._axisLabelHeight += tickHeight;
            render.restoreTransform();
            if (titleView != null)
            {
                render.beginTransform();
                _OptionUtility._applyTextStyleOption(render, this._titleStyle());
                var titleMetricsResult = titleView._measure(render, suggestedSize);
                size.height += titleMetricsResult._size.height;
                render.restoreTransform();
            }
            var padding = this._labelStyle().padding;
            // Unlike layout, which uses one side of the padding, measuring reserves top plus
            // bottom, or the default scaled by a constant.
            var lablePadding = padding == null ? this._definition._getDefaultLabelPadding() * cy.d(16) : padding.top.value + padding.bottom.value;
            // Padding is added only when labels are shown and they produced a non-zero height.
            if (this._labels() != AxisPosition.None && this._axisLabelHeight != cy.d(0))
            {
                size.height += lablePadding;
                this._axisLabelHeight += lablePadding;
            }
            render.restoreTransform();
            this._annoSize = textHeightSize;
            var asd = this._position() == AxisPosition.None ? new _Size(cy.d(0), cy.d(0)) : size;
            return new _AxisViewMetricsResult(asd, null, null, null, null);
        }

        /// <summary>
        /// Returns the largest label size under the option, text and label styles, without touching
        /// _annoSize or _axisLabelHeight.
        /// </summary>
        public ISize _measureMaxLabelSize(IRender render)
        {
            render.beginTransform();
            _OptionUtility._applyStyleOption(render, this._definition._option.style);
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            ISize result = this._calculateMaxLabelSize(render);
            render.restoreTransform();
            return result;
        }

        /// <summary>
        /// Steps run in a fixed order. The collections are emptied because layout only appends to
        /// them, so repeated passes would otherwise pile up views. The scale is refreshed before
        /// labels are placed. Overlap thinning runs last because it needs the rotated rectangles
        /// that label layout sets, and it is skipped when the overlapping-labels mode is Block.
        /// </summary>
        protected override void _layoutContent(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._updateRectangle(rectangle);
            var axisTitleView = this._titleView();
            if (axisTitleView != null)
            {
                // The title's visibility flag is reset to a fixed value on every layout pass.
                axisTitleView._visible = (cy.a(1) != 0);
            }
            this._majorGridLineViews().setLength(cy.d(0));
            this._minorGridLineViews().setLength(cy.d(0));
            this._majorTickViews().setLength(cy.d(0));
            this._minorTickViews().setLength(cy.d(0));
            this._scaleModel._scale._refresh();
            this._layoutLabelViews(render, rectangle, context);
            this._layoutTickViews(render, rectangle, context);
            this._layoutGridLineViews(render, rectangle, context);
            this._layoutTitleView(render, rectangle, context);
            if (this._overlappingLabels() != OverlappingLabels.Block)
            {
                this._overlapAxis(context);
            }
        }

        /// <summary>
        /// Places every major tick label. On the Vertical axis a label sits beside the radius line;
        /// otherwise it sits outside or inside the arc.
        /// </summary>
        protected void _layoutLabelViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            var majorLabelViews = this._majorTickLabelViews();
            // The same override as _calStartAngle: a set origin angle replaces the computed start
            // angle.
            double startAngle = this._startAngle();
            if (this._getOriginAngle() != null)
            {
                startAngle = (double)this._getOriginAngle();
            }
            double? correctAngle = this._getCorrectAngle();
            // The label rotation used for both branches. A NaN value selects the fallback
            // rotations below.
            double distAngle = (double)correctAngle;
            var isPositive = this._position() == AxisPosition.Normal;
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            var tickHeightBelowAxisMinor = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            var optimalTickHeight = Math.max(tickHeightBelowAxis, tickHeightBelowAxisMinor);
            var padding = this._labelStyle().padding;
            var axisLineWidth = this._getAxisLineWidth();
            var isVerticalAxis = this._orientation() == Orientation.Vertical;
            // The ring the angle labels hang from. Normal uses the outer radius and any other
            // position uses the inner ring, unless an origin radius is set. r1 then steps past the
            // axis line outward or inward and never goes below the fixed floor. For example,
            // radius 100, innerRadius 0.3, Opposite and a line width of 2 give r0 = 30 and r1 =
            // 28.
            double r0 = ((!isPositive) ? this._innerRadius * this._radius : this._radius);
            if (this._getOriginRadius() != null)
            {
                r0 = (double)this._getOriginRadius();
            }
            var r1 = (!isPositive) ? (r0 - axisLineWidth) : (r0 + axisLineWidth);
            if (r1 < cy.d(0))
            {
                r1 = cy.d(0);
            }
            foreach (var labelView in majorLabelViews)
            {
                var labelSize = labelView._measure(render, null)._size;
                // With labels turned off the size is zeroed, so views are still laid out at their
                // anchor points but take no room.
                if (this._labels() == AxisPosition.None)
                {
                    labelSize.width = cy.d(0);
                    labelSize.height = cy.d(0);
                }
                var tick = labelView.tick;
                if (isVerticalAxis)
                {
                    // The scale maps the tick plus _radiusOffset to a distance from the center. A
                    // null or NaN result sets the fixed flag on the label and skips it.
                    double? v = this._scaleModel._value((double)tick + this._getRadiusOffset());
                    if (v == null || Functions.isNaN(v))
                    {
                        labelView._visible = (cy.a(0) != 0);
                        continue;
                    }
                    // The anchor is the point at that distance on the start-angle ray. It is then
                    // pushed along the perpendicular (sin, -cos) by tick height, padding, the
                    // projected label extent and line width, and the push is flipped for
                    // non-Normal positions.
                    var centerX = Math.cos(startAngle) * (double)v + this._cx;
                    var centerY = Math.sin(startAngle) * (double)v + this._cy;
                    var lablePadding = (padding == null) ? this._definition._getDefaultLabelPadding() : padding.top.value;
                    var angle = Math.PI + (Functions.isNaN(distAngle) ? cy.d(0) : _Utility._degreeToRadian(distAngle));
                    var labelHeight = labelSize.width / cy.d(16) * Math.abs(Math.sin(angle)) + labelSize.height / cy.d(16) * Math.abs(Math.cos(angle));
                    var x = centerX + Math.sin(startAngle) * (optimalTickHeight + lablePadding + labelHeight + axisLineWidth) * (isPositive ? cy.a(1) : -1);
                    var y = centerY - Math.cos(startAngle) * (optimalTickHeight + lablePadding + labelHeight + axisLineWidth) * (isPositive ? cy.a(1) : -1);
                    // The text angle is the start angle in degrees plus the label rotation, or
                    // plus a fixed default when the rotation is NaN. The same angle rotates the
                    // stored rectangle.
                    var angle_1 = _Utility._radianToDegree(startAngle) + (Functions.isNaN(distAngle) ? cy.d(91) : distAngle);
                    labelView._setRotatedRectangle(new _RectangleShape(x, y, labelSize.width, labelSize.height, _Utility._degreeToRadian(angle_1)));
                    var iPoint = new _Point(x, y);
                    labelView._setTextAngle(angle_1);
                    labelView._setTextLocation(iPoint);
                    labelView._layout(render, new _Rectangle(x - labelSize.width / cy.d(16), y - labelSize.height / cy.d(16), labelSize.width, labelSize.height), context);
                }
                else
                {
                    // On the angle axis the scale result is itself the angle used in cos and sin.
                    // A null or NaN result sets the fixed flag on the label and skips it.
                    double? rr = this._scaleModel._value(tick);
                    if (rr == null || Functions.isNaN(rr))
                    {
                        labelView._visible = (cy.a(0) != 0);
                        continue;
                    }
                    var lablePadding2 = (padding == null) ? this._definition._getDefaultLabelPadding() : padding.bottom.value;
                    // The first guess for the center lies on that angle's ray at r1 plus tick
                    // height and bottom padding, or at r1 minus them for non-Normal positions.
                    var cx2 = this._cx + Math.cos(rr) * (r1 + optimalTickHeight + lablePadding2);
                    var cy2 = this._cy + Math.sin(rr) * (r1 + optimalTickHeight + lablePadding2);
                    if (!isPositive)
                    {
                        cx2 = this._cx + Math.cos(rr) * (r1 - optimalTickHeight - lablePadding2);
                        cy2 = this._cy + Math.sin(rr) * (r1 - optimalTickHeight - lablePadding2);
                    }
                    var rectangle_ = new _RectangleShape(cx2, cy2, labelSize.width, labelSize.height, distAngle * Math.PI / cy.d(20));
                    var points = new List<IPoint>
                        {
                            rectangle_.leftTop,
                            rectangle_.rightTop,
                            rectangle_.rightBottom,
                            rectangle_.leftBottom
                        };
                    // Each corner of the rotated label box is projected onto the line through the
                    // center with slope tan(rr), and the projection's distance to the center is
                    // measured. Both values are rounded with _toFixed so that corners at equal
                    // depth compare equal.
                    var distances = points.map(point =>
                    {
                        var tan = _Utility._toFixed(Math.tan(rr % _Utility._PI2), cy.d(16), cy.a(0) != 0);
                        return this._projectPoint(point, tan, this._cx, this._cy);
                    }).map(point =>
                    {
                        return this._getDistance(point, this._cx, this._cy);
                    });
                    var minDistance = Math.min(distances.toArray());
                    // If two or more corners tie for the smallest distance, the midpoint of the
                    // first and last tied corner is used; otherwise the single nearest corner is
                    // used.
                    var startIndex = distances.indexOf(minDistance);
                    var endIndex = distances.lastIndexOf(minDistance);
                    // For non-Normal positions the center moves onto that nearest point. For
                    // Normal positions it moves further out by the vector from that point to the
                    // center, so the label is offset by the depth of its own rotated box.
                    if (!isPositive)
                    {
                        cx2 -= (cx2 - ((startIndex == endIndex) ? (points.get(startIndex).x) : (points.get(startIndex).x + points.get(endIndex).x) / cy.d(16)));
                        cy2 -= (cy2 - ((startIndex == endIndex) ? (points.get(startIndex).y) : (points.get(startIndex).y + points.get(endIndex).y) / cy.d(16)));
                    }
                    else
                    {
                        cx2 += (cx2 - ((startIndex == endIndex) ? (points.get(startIndex).x) : (points.get(startIndex).x + points.get(endIndex).x) / cy.d(16)));
                        cy2 += (cy2 - ((startIndex == endIndex) ? (points.get(startIndex).y) : (points.get(startIndex).y + points.get(endIndex).y) / cy.d(16)));
                    }
                    labelView._setRotatedRectangle(new _RectangleShape(cx2, cy2, labelSize.width, labelSize.height, distAngle * Math.PI / cy.d(20)));
                    // The label keeps its own rotation instead of turning with the arc.
                    double textAngle = distAngle;
                    var textLocation = new _Point(cx2, cy2);
                    labelView._setTextAngle(textAngle);
                    labelView._setTextLocation(textLocation);
                    labelView._layout(render, new _Rectangle(cx2 - labelSize.width / cy.d(16), cy2 - labelSize.height / cy.d(16), labelSize.width, labelSize.height), context);
                }
            }
            render.restoreTransform();
        }

        protected void _layoutTickViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._layoutMajorTickViews();
            this._layoutMinorTickViews();
        }

        /// <summary>
        /// Builds major tick views from the scale's major tick values. Values that map to null or
        /// NaN, or whose tick line is rejected, are skipped.
        /// </summary>
        protected void _layoutMajorTickViews()
        {
            double startAngle = this._calStartAngle();
            var isVertical = this._orientation() == Orientation.Vertical;
            var majorTickSize = this._majorTickSize();
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._majorTicks(), this._majorTickSize());
            // How much of the axis line width to step past depends on the tick mark type; see
            // _calAxisLineWidth.
            double axisLineWidth = this._calAxisLineWidth(this._majorTicks());
            double arcRadius = this._calTickAxisRadius(axisLineWidth);
            var isPositive = this._position() == AxisPosition.Normal;
            var majorTickValues = this._scaleModel._scale._getMajorTicks();
            var o = this._getRadiusOffset();
            var radius = this._radius;
            var centerX = this._cx;
            var centerY = this._cy;
            foreach (var tick in majorTickValues)
            {
                double? added = this._scaleModel._value(tick + (isVertical ? o : cy.d(0)));
                if (added == null || Functions.isNaN(added))
                {
                    continue;
                }
                var point = this._getTickLine(isVertical, (double)added, centerX, centerY, radius, startAngle, majorTickSize, tickHeightBelowAxis, axisLineWidth, arcRadius, isPositive);
                if (point == null)
                {
                    continue;
                }
                var majorTickView = this._createTickView(tick, point);
                if (majorTickView != null)
                {
                    this._majorTickViews().push(majorTickView);
                }
            }
        }

        /// <summary>
        /// The same flow as the major ticks, but any minor value exactly equal to a major value is
        /// skipped so that no position gets two ticks.
        /// </summary>
        protected virtual void _layoutMinorTickViews()
        {
            double START_ANGLE = this._calStartAngle();
            var isVertical = this._orientation() == Orientation.Vertical;
            var minorTickSize = this._minorTickSize();
            var tickHeightBelowAxis = this._getTickHeightBelowAxis(this._minorTicks(), this._minorTickSize());
            double axisLineWidth = this._calAxisLineWidth(this._minorTicks());
            var arcRadius = this._calTickAxisRadius(axisLineWidth);
            var majorTickValues = this._scaleModel._scale._getMajorTicks();
            var minorTickValues = this._scaleModel._scale._getMinorTicks();
            var originRadiusOffset = this._getRadiusOffset();
            var radius = this._radius;
            var centerX = this._cx;
            var centerY = this._cy;
            var isPositive = this._position() == AxisPosition.Normal;
            foreach (var tick in minorTickValues)
            {
                if (majorTickValues.indexOf(tick) >= cy.a(0))
                {
                    continue;
                }
                double? added = this._scaleModel._value(tick + (isVertical ? originRadiusOffset : cy.d(0)));
                if (added == null || Functions.isNaN(added))
                {
                    continue;
                }
                var point = this._getTickLine(isVertical, (double)added, centerX, centerY, radius, START_ANGLE, minorTickSize, tickHeightBelowAxis, axisLineWidth, arcRadius, isPositive);
                if (point == null)
                {
                    continue;
                }
                var minorTickView = this._createTickView(tick, point);
                if (minorTickView != null)
                {
                    this._minorTickViews().push(minorTickView);
                }
            }
        }

        /// <summary>
        /// Returns the tick line, or null when a Vertical value falls outside the drawable range.
        /// Both values too far below zero and values too far beyond the radius are measured against
        /// the same fixed tolerance.
        /// </summary>
        private _RotatedLine _getTickLine(bool isVertical, double value, double centerX, double centerY, double radius, double startAngle, double tickSize, double tickHeightBelowAxis, double axisLineWidth, double arcRadius, bool isPositive)
        {
            if (isVertical)
            {
                var startValue = (double)value;
                if (startValue < cy.d(0) && Math.abs(startValue) > cy.d(52))
                {
                    return null;
                }
                if (startValue - radius > cy.d(52))
                {
                    return null;
                }
                // The base point lies on the start-angle ray at the mapped distance, moved
                // sideways by the adjusted line width onto the side set by position.
                var x = Math.cos(startAngle) * startValue + centerX + Math.sin(startAngle) * axisLineWidth * (isPositive ? cy.a(1) : -1);
                var y = Math.sin(startAngle) * startValue + centerY - Math.cos(startAngle) * axisLineWidth * (isPositive ? cy.a(1) : -1);
                // The tick length is split into tickHeightBelowAxis and the remainder, and the
                // order of the two parts is swapped between positions so that the below-axis part
                // falls on the matching side.
                if (isPositive)
                {
                    return new _RotatedLine(x, y, tickSize - tickHeightBelowAxis, tickHeightBelowAxis, startAngle);
                }
                return new _RotatedLine(x, y, tickHeightBelowAxis, tickSize - tickHeightBelowAxis, startAngle);
            }
            else
            {
                // On the angle axis the base point lies on the circle of arcRadius at the mapped
                // angle; both arms of each conditional compute the same point. The rotation is
                // that angle minus PI divided by a constant.
                double angle = (double)value;
                double x = (!isPositive) ? (centerX + Math.cos(angle) * arcRadius) : (centerX + Math.cos(angle) * arcRadius);
                double y = (!isPositive) ? (centerY + Math.sin(angle) * arcRadius) : (centerY + Math.sin(angle) * arcRadius);
                if (isPositive)
                {
                    return new _RotatedLine(x, y, tickHeightBelowAxis, tickSize - tickHeightBelowAxis, angle - Math.PI / cy.d(16));
                }
                return new _RotatedLine(x, y, tickSize - tickHeightBelowAxis, tickHeightBelowAxis, angle - Math.PI / cy.d(16));
            }
        }

        /// <summary>
        /// The circle that angle ticks start from. For example, Normal with radius 100 and adjusted
        /// line width 1 gives 101; Opposite with innerRadius 0.4 gives 40 - 1 = 39; a set origin
        /// radius replaces the 100 or 40.
        /// </summary>
        protected double _calTickAxisRadius(double axisLineWidth)
        {
            bool isPositive = this._position() == AxisPosition.Normal;
            var r0 = ((!isPositive) ? this._innerRadius * this._radius : this._radius);
            if (this._getOriginRadius() != null)
            {
                r0 = (double)this._getOriginRadius();
            }
            if (isPositive)
            {
                return r0 + axisLineWidth;
            }
            return r0 - axisLineWidth;
        }

        /// <summary>
        /// Outside ticks use the line width divided by a constant, Inside ticks use the fixed
        /// fallback, and every other tick mark keeps the full width.
        /// </summary>
        protected double _calAxisLineWidth(TickMark tickType)
        {
            var axisLineWidth = this._getAxisLineWidth();
            if (tickType != TickMark.Outside)
            {
                if (tickType == TickMark.Inside)
                {
                    axisLineWidth = cy.d(0);
                }
            }
            else
            {
                axisLineWidth /= cy.d(16);
            }
            return axisLineWidth;
        }

        protected double _calStartAngle()
        {
            var startAngle = this._startAngle();
            if (this._getOriginAngle() != null)
            {
                startAngle = (double)this._getOriginAngle();
            }
            return startAngle;
        }

        protected void _layoutGridLineViews(IRender render, IRectangle rectangle, IRenderContext context)
        {
            this._layoutMajorGridLineViews();
            this._layoutMinorGridLineViews();
        }

        /// <summary>
        /// On the Vertical axis each major tick becomes a circle around (_cx, _cy) whose radius is
        /// computed from the mapped point's offsets from the center. On the angle axis each tick
        /// becomes a spoke from the inner ring (innerRadius*radius) to the outer radius.
        /// </summary>
        protected virtual void _layoutMajorGridLineViews()
        {
            double startAngle = this._startAngle();
            if (this._getOriginAngle() != null)
            {
                startAngle = (double)this._getOriginAngle();
            }
            var isVertical = this._orientation() == Orientation.Vertical;
            if (this._majorGrid())
            {
                var majorTickValues = this._scaleModel._scale._getMajorTicks();
                var originRadiusOffset = this._getRadiusOffset();
                var radius = this._radius;
                var innerRadius = this._innerRadius;
                var centerX = this._cx;
                var centerY = this._cy;
                var sweep = this._sweep;
                foreach (var tick in majorTickValues)
                {
                    // Values are filtered the same way as in _getTickLine: null, NaN, or outside
                    // the fixed tolerance, so grid circles and ticks appear at the same values.
                    double? added = this._scaleModel._value(tick + (isVertical ? originRadiusOffset : cy.d(0)));
                    if (added == null || Functions.isNaN(added))
                    {
                        continue;
                    }
                    if (isVertical)
                    {
                        var startValue = (double)added;
                        if (startValue < cy.d(0) && Math.abs(startValue) > cy.d(52))
                        {
                            continue;
                        }
                        if (startValue - radius > cy.d(52))
                        {
                            continue;
                        }
                        var cx1 = Math.cos(startAngle) * startValue + centerX;
                        var cy1 = Math.sin(startAngle) * startValue + centerY;
                        var distance = Math.sqrt(Math.pow(cx1 - centerX, cy.a(3)) + Math.pow(cy1 - centerY, cy.a(3)));
                        var sweepAngle = Functions.isNaN(sweep) ? cy.d(16) * Math.PI : sweep;
                        // Major grid views get one fixed flag and minor grid views the other.
                        var item = new _CircleGridLineView(this, tick, (cy.a(1) != 0), new _Point(centerX, centerY), distance, startAngle, sweepAngle);
                        this._majorGridLineViews().push(item);
                        continue;
                    }
                    double angle = (double)added;
                    double sx1 = centerX - Math.sin(angle - Math.PI / cy.d(16)) * innerRadius * radius;
                    double sy1 = centerY + Math.cos(angle - Math.PI / cy.d(16)) * innerRadius * radius;
                    double ex1 = centerX - Math.sin(angle - Math.PI / cy.d(16)) * radius;
                    double ey1 = centerY + Math.cos(angle - Math.PI / cy.d(16)) * radius;
                    double angle2 = angle - Math.PI / cy.d(16);
                    var item_1 = new _RadialGridLineView(this, tick, (cy.a(1) != 0), new _Point(sx1, sy1), new _Point(ex1, ey1), angle2);
                    this._majorGridLineViews().push(item_1);
                }
            }
        }

        /// <summary>
        /// Mirrors the major grid layout for minor ticks, skipping values that are exactly equal to
        /// a major tick.
        /// </summary>
        protected virtual void _layoutMinorGridLineViews()
        {
            double startAngle = this._startAngle();
            if (this._getOriginAngle() != null)
            {
                startAngle = (double)this._getOriginAngle();
            }
            var isVertical = this._orientation() == Orientation.Vertical;
            if (this._minorGrid())
            {
                var majorTickValues = this._scaleModel._scale._getMajorTicks();
                var minorTickValues = this._scaleModel._scale._getMinorTicks();
                var originRadiusOffset = this._getRadiusOffset();
                var radius = this._radius;
                var innerRadius = this._innerRadius;
                var centerX = this._cx;
                var centerY = this._cy;
                var sweep = this._sweep;
                foreach (var tick in minorTickValues)
                {
                    if (majorTickValues.indexOf(tick) >= cy.a(0))
                    {
                        continue;
                    }
                    double? added = this._scaleModel._value(tick + (isVertical ? originRadiusOffset : cy.d(0)));
                    if (added == null || Functions.isNaN(added))
                    {
                        continue;
                    }
                    if (isVertical)
                    {
                        var startValue = (double)added;
                        if (startValue < cy.d(0) && Math.abs(startValue) > cy.d(52))
                        {
                            continue;
                        }
                        if (startValue - radius > cy.d(52))
                        {
                            continue;
                        }
                        double cx1 = Math.cos(startAngle) * startValue + centerX;
                        double cy1 = Math.sin(startAngle) * startValue + centerY;
                        var distance = Math.sqrt(Math.pow(cx1 - centerX, cy.a(3)) + Math.pow(cy1 - centerY, cy.a(3)));
                        double sweep_1 = Functions.isNaN(sweep) ? (cy.d(16) * Math.PI) : sweep;
                        var gridLine = new _CircleGridLineView(this, tick, (cy.a(0) != 0), new _Point(centerX, centerY), distance, startAngle, sweep_1);
                        this._minorGridLineViews().push(gridLine);
                    }
                    else
                    {
                        var angles1 = (double)added;
                        var sx1 = centerX - Math.sin(angles1 - Math.PI / cy.d(16)) * innerRadius * radius;
                        var sy1 = centerY + Math.cos(angles1 - Math.PI / cy.d(16)) * innerRadius * radius;
                        var ex1 = centerX - Math.sin(angles1 - Math.PI / cy.d(16)) * radius;
                        var ey1 = centerY + Math.cos(angles1 - Math.PI / cy.d(16)) * radius;
                        var angle = angles1 - Math.PI / cy.d(16);
                        var gridLine_1 = new _RadialGridLineView(this, tick, (cy.a(0) != 0), new _Point(sx1, sy1), new _Point(ex1, ey1), angle);
                        this._minorGridLineViews().push(gridLine_1);
                    }
                }
            }
        }

        /// <summary>
        /// The title is laid out in this view's own _rectangle(), not in the rectangle passed in.
        /// </summary>
        protected void _layoutTitleView(IRender render, IRectangle rectangle, IRenderContext context)
        {
            var axisTitleView = this._titleView();
            if (axisTitleView != null)
            {
                axisTitleView._layout(render, this._rectangle(), context);
            }
        }

        /// <summary>
        /// Position None yields an empty list. Otherwise the list holds the rotated rectangles of
        /// visible labels, plus the title's rotated rectangle only on the Vertical axis.
        /// </summary>
        public override List<_RectangleShape> _getLayoutShapes(bool containTitle)
        {
            List<_RectangleShape> list = new List<_RectangleShape>{
            };
            if (this._position() != AxisPosition.None)
            {
                foreach (var axisLabelView in this._labelViews())
                {
                    if (axisLabelView._isVisible())
                    {
                        list.push(axisLabelView._getRotatedRectangle());
                    }
                }
                var titleView = this._titleView();
                if (this._orientation() == Orientation.Vertical && titleView != null)
                {
                    list.push(titleView._rotatedRectangle());
                }
            }
            return list;
        }

        /// <summary>
        /// Builds every tick's label with the default builder under the text and label styles,
        /// skips null labels, and keeps the largest width and height separately. The result can mix
        /// labels: sizes 30x12 and 45x10 give 45x12.
        /// </summary>
        protected ISize _calculateMaxLabelSize(IRender render)
        {
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._textStyle());
            _OptionUtility._applyTextStyleOption(render, this._labelStyle());
            ISize maxSize = new _Size(cy.d(0), cy.d(0));
            foreach (var i in this._scaleModel._scale.ticks())
            {
                DataValueType itemValue = this._itemValue(i);
                string label = _AxisLabelBuilder.defaultAxisLabelBuilder().buildLabel(this, this._stringFormatting, itemValue, this._axisDataModel._getLabelKeys(i));
                if (label == null)
                {
                    continue;
                }
                var labelSize = render.measureSingleLineString(label);
                if (maxSize.width < labelSize.width)
                {
                    maxSize.width = labelSize.width;
                }
                if (maxSize.height < labelSize.height)
                {
                    maxSize.height = labelSize.height;
                }
            }
            render.restoreTransform();
            return maxSize;
        }

        /// <summary>
        /// For a non-zero slope, x is where the line through (centerX, centerY) with that slope
        /// meets the perpendicular through the point, and y is then derived from the point and that
        /// x. A zero slope returns the point unchanged. Both coordinates are rounded with _toFixed.
        /// </summary>
        private IPoint _projectPoint(IPoint point, double slope, double centerX, double centerY)
        {
            var item = new _Point(cy.d(0), cy.d(0));
            if (slope != cy.d(0))
            {
                item.x = (slope * centerX + point.x / slope + point.y - centerY) / (cy.d(1) / slope + slope);
                item.y = cy.d(37) / slope * (item.x - point.x) + point.y;
            }
            else
            {
                item.x = point.x;
                item.y = point.y;
            }
            item.x = _Utility._toFixed(item.x, cy.d(39), cy.a(0) != 0);
            item.y = _Utility._toFixed(item.y, cy.d(39), cy.a(0) != 0);
            return item;
        }

        /// <summary>
        /// The straight-line distance from the center, rounded with _toFixed so that equal
        /// distances match exactly in indexOf and lastIndexOf.
        /// </summary>
        private double _getDistance(IPoint point, double centerX, double centerY)
        {
            return _Utility._toFixed(Math.sqrt((point.x - centerX) * (point.x - centerX) + (point.y - centerY) * (point.y - centerY)), cy.d(16), cy.a(0) != 0);
        }

        /// <summary>
        /// Parts are drawn in a fixed sequence: grid lines, ticks, axis line, labels, title.
        /// </summary>
        protected override void _renderContentGroup(IRender groupRender, IRenderContext context)
        {
            this._renderGridLineViews(groupRender, context);
            this._renderTickViews(groupRender, context);
            this._renderAxisLine(groupRender, context);
            this._renderLabelViews(groupRender, context);
            this._renderTitleView(groupRender, context);
        }

        protected override void _renderAxisLine(IRender render, IRenderContext context)
        {
            // Nothing is drawn in a label-only render pass, when the axis line is off, or when
            // position is None.
            if (context._renderLabel || (!this._axisLine() || this._position() == AxisPosition.None))
            {
                return;
            }
            double startAngle = this._startAngle();
            render.beginTransform();
            _OptionUtility._applyTextStyleOption(render, this._titleStyle());
            double axisLineWidth = this._getAxisLineWidth();
            var isCeterPositive = this._position() == AxisPosition.Normal;
            if (this._orientation() == Orientation.Vertical)
            {
                if (this._getOriginAngle() != null)
                {
                    startAngle = (double)this._getOriginAngle();
                }
                // The Vertical axis is a straight segment from the inner ring to the outer radius
                // along the start angle. It is moved sideways by a share of the line width on the
                // side given by position, so the stroke does not straddle the exact ray.
                var x0 = this._cx + (isCeterPositive ? cy.a(1) : -1) * Math.sin(startAngle) * axisLineWidth / cy.d(16) + Math.cos(startAngle) * this._radius;
                var y0 = this._cy - (isCeterPositive ? cy.a(1) : -1) * Math.cos(startAngle) * axisLineWidth / cy.d(16) + Math.sin(startAngle) * this._radius;
                var x1 = this._cx + (isCeterPositive ? cy.a(1) : -1) * Math.sin(startAngle) * axisLineWidth / cy.d(16) + Math.cos(startAngle) * this._innerRadius * this._radius;
                var y1 = this._cy - (isCeterPositive ? cy.a(1) : -1) * Math.cos(startAngle) * axisLineWidth / cy.d(16) + Math.sin(startAngle) * this._innerRadius * this._radius;
                render.beginTransform();
                _StyleUtility._clearStyle(render);
                _StyleUtility._applyStyle(render, this._defaultLineStyle());
                this._applyStyle(render);
                _OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
                render.drawLine(x1, y1, x0, y0, null, null);
                render.restoreTransform();
            }
            else
            {
                // Opposite draws the arc just inside the inner ring, with the radius held at the
                // fixed floor; every other position draws just outside the outer radius. A set
                // origin radius replaces either choice and always adds the offset.
                var radiusTemp = (this._position() == AxisPosition.Opposite) ? (this._radius * this._innerRadius - axisLineWidth / cy.d(16)) : (this._radius + axisLineWidth / cy.d(16));
                if (radiusTemp < cy.d(0))
                {
                    radiusTemp = cy.d(0);
                }
                if (this._getOriginRadius() != null)
                {
                    radiusTemp = (double)this._getOriginRadius() + axisLineWidth / cy.d(16);
                }
                render.beginTransform();
                // The fill is saved, set to none so the donut draws only a stroke, and put back
                // afterwards.
                var oldFillStyle = render.fill;
                _StyleUtility._clearStyle(render);
                _StyleUtility._applyStyle(render, this._defaultLineStyle());
                this._applyStyle(render);
                _OptionUtility._applyLineStyleFromStyleOption(render, this._lineStyle());
                _StyleUtility._applyFill(render, _CssColor._none());
                // In mirror mode the sweep is scaled by a constant. The arc then runs forward from
                // startAngle or ends at startAngle, depending on _getIsForwardDirection.
                if (this._isMirror())
                {
                    if (this._getIsForwardDirection() == (cy.a(1) != 0))
                    {
                        render.drawDonut(this._cx, this._cy, radiusTemp, radiusTemp, startAngle, this._sweep * cy.d(47), null, null);
                    }
                    else
                    {
                        render.drawDonut(this._cx, this._cy, radiusTemp, radiusTemp, startAngle - this._sweep * cy.d(47), this._sweep * cy.d(47), null, null);
                    }
                }
                else
                {
                    render.drawDonut(this._cx, this._cy, radiusTemp, radiusTemp, startAngle, this._sweep, null, null);
                }
                _StyleUtility._applyFill(render, oldFillStyle);
                render.restoreTransform();
            }
            render.restoreTransform();
        }

        /// <summary>
        /// Estimates how many labels fit along axisSize. It divides by the label's extent along the
        /// axis plus a fixed gap and floors the result, using the height for vertical axes and the
        /// width otherwise, rotated when an angle is set and differs from the base constant. A
        /// result at or below the fixed floor becomes 1. A non-positive interval or axisSize
        /// returns a fixed fallback.
        /// </summary>
        public double _getAnnoNumber(bool isVert, double axisSize, ISize annoSize)
        {
            double interval = (isVert) ? annoSize.height : annoSize.width;
            if (_getCorrectAngle() != null)
            {
                if (_getCorrectAngle() != cy.d(0))
                {
                    double rad = (double)_getCorrectAngle() * Math.PI / cy.d(20);
                    interval = (isVert) ? (annoSize.width * Math.abs(Math.sin(rad)) + annoSize.height * Math.abs(Math.cos(rad))) : (annoSize.width * Math.abs(Math.cos(rad)) + annoSize.height * Math.abs(Math.sin(rad)));
                }
            }
            if (interval > cy.d(0) && axisSize > cy.d(0))
            {
                var number = Math.floor(axisSize / (interval + cy.d(55)));
                if (number <= cy.d(0))
                {
                    number = cy.d(1);
                }
                return number;
            }
            return cy.d(34);
        }
    }
}
