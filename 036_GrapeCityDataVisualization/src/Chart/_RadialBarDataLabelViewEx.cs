/*
 * Places one data label of a radial bar chart and holds its placement state while a wider layout
 * pass moves it around. _setSmartLabelPosition makes the first choice: inside the bar, just
 * outside it, or an offset spot with a connecting line. It also fills the label's pie information,
 * which angle(), offset(), pieRadius() and the search methods read. The layout then looks for free
 * spots in one of two ways: _layoutMiddleItemPosition scans outward along the label angle, and
 * _getNextLocation with _getLabelPositionEx steps through a fan of angles and radii. Candidates
 * are tested with the intersection, validate and order helpers, and applied, backed up or restored
 * through _updateLabelInformation.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _RadialBarDataLabelViewEx
    {
        /// <summary>
        /// The wrapped label view; it is read-only and is used to measure the label, read options
        /// and build rectangles.
        /// </summary>
        private readonly IBarRadialCartesianPointDataLabelView _labelView;
        private LabelPosition _labelPosition;
        private _PieLabelInformation _pieLabelInformation;
        /// <summary>
        /// Read once in the constructor; any value above zero turns on the connecting-line paths
        /// throughout the class.
        /// </summary>
        private readonly double _connectingLineWidth;
        private _RectangleShape _rotatedRectangle;
        private _RectangleShape _previousRotatedRectangle;
        /// <summary>
        /// Snapshot from _backupLabelInformation, consumed and cleared by _restoreLabelInfo.
        /// </summary>
        private _LabelPositionInformation _labelPositionEx_backup;

        public double offsetRadius { get; set; }

        public double labelAngle { get; set; }

        public IPoint connectionPoint { get; set; }

        public List<IPoint> linePoints { get; set; }

        public _RadialBarDataLabelViewExGroup group { get; set; }

        public Dictionary<string, bool> cacheFailedPoints { get; set; }

        public bool skipProcess { get; set; }

        /// <summary>
        /// Starts the rectangle as a zero-size shape at the origin with no rotation, and the
        /// position as parallel, until placement replaces them.
        /// </summary>
        public _RadialBarDataLabelViewEx(IBarRadialCartesianPointDataLabelView dataLabelView)
        {
            cacheFailedPoints = new Dictionary<string, bool> { };
            this.skipProcess = false;
            this._labelView = dataLabelView;
            this._connectingLineWidth = dataLabelView.getConnectingLineWidth();
            this._rotatedRectangle = new _RectangleShape(0, 0, 0, 0, 0);
            this._labelPosition = LabelPosition.parallel;
        }
        /// <summary>
        /// Treats the sorted list as a ring, so the first item's previous is the last. Returns null
        /// when this item is not in the list, which includes an empty list.
        /// </summary>
        public _RadialBarDataLabelViewEx getPrevious(List<_RadialBarDataLabelViewEx> sortedItems)
        {
            var index = sortedItems.indexOf(this);
            if (index == -1) return null;
            return index == 0 ? sortedItems.get(sortedItems.Count - 1) : sortedItems.get(index - 1);
        }

        /// <summary>
        /// Ring counterpart of getPrevious: the last item's next is the first, and a missing item
        /// gives null.
        /// </summary>
        public _RadialBarDataLabelViewEx getNext(List<_RadialBarDataLabelViewEx> sortedItems)
        {
            var index = sortedItems.indexOf(this);
            if (index == -1) return null;
            return index == sortedItems.Count - 1 ? sortedItems.get(0) : sortedItems.get(index + 1);
        }

        public _RectangleShape _getRotatedRectangle()
        {
            return this._rotatedRectangle;
        }
        public void _setRotatedRectangle(_RectangleShape value)
        {
            this._rotatedRectangle = value;
        }
        public _RectangleShape _getPreviousRotatedRectangle()
        {
            return this._previousRotatedRectangle;
        }
        public void _setPreviousRotatedRectangle(_RectangleShape value)
        {
            this._previousRotatedRectangle = value;
        }

        public LabelPosition _getLabelPosition()
        {
            return this._labelPosition;
        }

        public void _setLabelPosition(LabelPosition value)
        {
            this._labelPosition = value;
        }

        /// <summary>
        /// Point on the bar at the label angle, set by _setSmartLabelPosition; _correctValue and
        /// the search methods measure from it.
        /// </summary>
        public IPoint _startPoint { get; set; }
        /// <summary>
        /// True only when the rectangle overlaps none of the given rectangles, so an empty list
        /// always passes.
        /// </summary>
        private bool _checkRectangleRange(List<_RectangleShape> bounds1, _RectangleShape rotatedRectangle)
        {
            foreach (var i in bounds1)
            {
                if (_ShapeUtil._whetherIntersect(i, rotatedRectangle))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Walks pointX along labelAngle from _startPoint and snaps each coordinate to a multiple
        /// of pointNormalizeUnit. For example, start (100,50), pointX 10, angle 0 and unit 3 give x
        /// 110 → 111 and y 50 → 51. The unit must be non-zero, and _startPoint must already be set.
        /// </summary>
        private IPoint _correctValue(double pointX, double labelAngle, double pointNormalizeUnit)
        {
            var startPoint = this._startPoint;
            var x = pointX * Math.cos(labelAngle);
            var y = pointX * Math.sin(labelAngle);
            var x1 = _RadialBarDataLabelViewEx.__adjustWithPointNormalizeUnit(startPoint.x + x, pointNormalizeUnit);
            var y1 = _RadialBarDataLabelViewEx.__adjustWithPointNormalizeUnit(startPoint.y + y, pointNormalizeUnit);
            return new _Point(x1, y1);
        }
        /// <summary>
        /// The label angle is one sixteenth of the sweep past the bar start, and the start point
        /// sits at the bar radius at that angle. Each step tries a spot against the already placed
        /// rectangles and returns on the first free one. If none fits, the label falls back to a
        /// spot offset outward, with a connection point.
        /// </summary>
        public void _setSmartLabelPosition(IRender render, List<_RadialBarDataLabelViewEx> positionedLabelViews)
        {
            var dataLabelView = this._dataLabelView();
            var pointView = (dataLabelView._getPointView() as IBarRadialCartesianPointView);
            // Measures the label within a fixed 38 by 38 size; that size sets the rectangles tried
            // below.
            var labelSize = dataLabelView._measure(render, new _Size(38, 38))._size;

            var offset = dataLabelView.__option.offset;
            var position = dataLabelView._position();
            var radialCenter = pointView._getCenter();
            var radius = pointView._getRadius();
            var total = pointView._getSweep();
            var start_angle = pointView._getStartAngle();
            var labelAngle = start_angle + total / 16;
            var offsetRadius = radius;

            // Rectangles of labels placed earlier; collisions are checked against these alone, not
            // against lines.
            var bounds1 = positionedLabelViews.map((a) =>a._getRotatedRectangle());
            var startPoint = pointView._getPointCoordOnDonutShape(labelAngle, offsetRadius);
            this._startPoint = startPoint;
            // Cleared so that an early return leaves no connecting lines from an earlier layout.
            this.linePoints = null;

            // An inside request that collides falls through to the outside attempt, not straight
            // to the fallback.
            if (position == TextPosition.outInsideEnd || position == TextPosition.center)
            {
                var rotatedRectangle = dataLabelView.getDefaultLabelRectangle(
                        position, radialCenter, labelAngle, offsetRadius, labelSize);
                if (this._checkRectangleRange(bounds1, rotatedRectangle))
                {
                    this._setLabelPosition(LabelPosition.inside);
                    this._setRotatedRectangle(rotatedRectangle);
                    return;
                }

                position = TextPosition.outsideEnd;
            }
            if (position == TextPosition.outsideEnd)
            {
                offsetRadius = radius + offset;
                var rotatedRectangle = dataLabelView.getDefaultLabelRectangle(
                    position, radialCenter, labelAngle, offsetRadius, labelSize);
                if (this._checkRectangleRange(bounds1, rotatedRectangle))
                {
                    this._setLabelPosition(LabelPosition.outside);
                    this._setRotatedRectangle(rotatedRectangle);
                    return;
                }
                // A collision outside switches to the inside rectangle, but at the outer radius,
                // for the fallback below.
                position = TextPosition.inside;
            }

            // Fallback: the label is placed whether or not it collides, and later layout steps
            // resolve any overlap.
            offsetRadius = radius + offset;
            var labelRectangle = dataLabelView.getDefaultLabelRectangle(
                position, radialCenter, labelAngle, offsetRadius, labelSize);
            var realLineAngle = labelAngle % _Utility._PI2;
            IPoint connectionPoint = startPoint.clone();
            // With no positive offset, the connection point stays on the bar itself rather than
            // moving out along the angle.
            if (offset > 0)
            {
                connectionPoint = pointView._getPointCoordOnDonutShape(labelAngle, offsetRadius);
            }
            this._updateLabelInformation(labelRectangle, offset, realLineAngle, null, connectionPoint);

            // Runs only on this fallback path, so the pie-information accessors are filled only
            // after it. It also sets offsetRadius to the plain offset, replacing the value just
            // stored.
            this._setPieLabelInformation(radius, start_angle, total, labelAngle, offset, labelSize);
            this._setLabelPosition(LabelPosition.outside);
        }
        /// <summary>
        /// Stores the bar geometry the later search works from. The start angle is reduced modulo
        /// 2π, and the label angle is moved into [0, 2π). For example, −0.5 becomes about 5.78. The
        /// size is cloned, so later changes to the measured size do not leak in.
        /// </summary>
        private void _setPieLabelInformation(double radius, double startAngle, double sweep,
            double angle, double offset, ISize size)
        {
            var pitem = new _PieLabelInformation();
            pitem.radius = radius;
            pitem.startAngle = startAngle % _Utility._PI2;
            pitem.sweep = sweep;
            this.offsetRadius = offset;

            var defaultLabelAngle = angle % _Utility._PI2;
            if (defaultLabelAngle < 0)
            {
                defaultLabelAngle += _Utility._PI2;
            }
            pitem.angle = defaultLabelAngle;
            pitem.offset = offset;
            pitem.size = size.clone();
            this._pieLabelInformation = pitem;
            this.labelAngle = defaultLabelAngle;
        }

        /// <summary>
        /// Returns the label anchor and the line from the bar to it. The line runs from
        /// connectionPoint (the bar start point) to center (the candidate point), then a short
        /// segment along the label's rotation angle. The rotation angle is shifted by whole
        /// multiples of π to within π/2 of the label angle, then clamped to ±π/16 of it. For
        /// example, angle 0.5 and rotation 2.0 fall outside [0.304, 0.696], so the rotation becomes
        /// 0.696.
        /// </summary>
        private static List<object> _getLinePointsAndConnectionPoint(
            double radius, double startAngle, IPoint connectionPoint,
            double angle, IPoint center, _LabelLayoutInfo _option)
        {
            var defaultStartAngle = angle - Math.PI / 16;
            var defaultEndAngle = angle + Math.PI / 16;
            if (angle < 0)
            {
                startAngle -= Math.PI;
            }

            // The line angle is shifted by whole turns of π to lie nearest the label angle, and is
            // then held within ±π/16 of it.
            while (startAngle > angle + Math.PI / 2)
            {
                startAngle -= Math.PI;
            }
            while (startAngle < angle - Math.PI / 2)
            {
                startAngle += Math.PI;
            }
            if (!LayoutHelper.isBetween(startAngle, defaultStartAngle, defaultEndAngle))
            {
                startAngle = startAngle < angle ? defaultStartAngle : defaultEndAngle;
            }

            var centerX = center.x;
            var centerY = center.y;

            var offset = _option.horizontalLineWidth;
            // The anchor lies one sixteenth of the given radius beyond the horizontal segment's
            // end. The only caller passes the label width here.
            var r = radius / 16 + offset;
            var newConnectionPoint = new _Point(
                centerX + r * Math.cos(startAngle),
                centerY + r * Math.sin(startAngle));
            var r1 = offset;
            var newStartPoint = new _Point(
                centerX + r1 * Math.cos(startAngle),
                centerY + r1 * Math.sin(startAngle));
            var innerLabelLinePoints = new List<IPoint> { connectionPoint, center, newStartPoint };

            // Mixed list: item 0 is the new anchor point and item 1 is the line point list;
            // callers cast by position.
            return new List<object> { newConnectionPoint, innerLabelLinePoints };
        }

        public bool needConnectingLines()
        {
            return this._connectingLineWidth > 0;
        }

        public double connectingLineWidth()
        {
            return this._connectingLineWidth;
        }

        public IBarRadialCartesianPointDataLabelView _dataLabelView()
        {
            return this._labelView;
        }

        /// <summary>
        /// The angle(), startAngle(), endAngle(), offset() and pieRadius() accessors read
        /// _pieLabelInformation, so they need the fallback path of _setSmartLabelPosition to have
        /// run.
        /// </summary>
        public double angle()
        {
            return this._pieLabelInformation.angle;
        }

        public double startAngle()
        {
            return this._pieLabelInformation.startAngle;
        }

        public double endAngle()
        {
            return this._pieLabelInformation.startAngle + this._pieLabelInformation.sweep;
        }

        public double offset()
        {
            return this._pieLabelInformation.offset;
        }

        public double pieRadius()
        {
            return this._pieLabelInformation.radius;
        }

        /// <summary>
        /// Tests the given rectangle against this label's rectangle and against its connecting
        /// lines, using this label's line width.
        /// </summary>
        public bool _intersectsWithRotatedRectangle(_RectangleShape rotatedRectangle)
        {
            return _ShapeUtil._whetherIntersect(rotatedRectangle, this._getRotatedRectangle()) || LayoutHelper._isRectangleShapeIntersectsWithLines(rotatedRectangle, this.linePoints, this.connectingLineWidth());
        }

        /// <summary>
        /// Overlap test in all four directions: rectangle against rectangle, each rectangle against
        /// the other's lines, and line against line. A label with no rectangle yet never counts as
        /// overlapping.
        /// </summary>
        public bool _intersectsWithRotatedRectangleAndLines(_RectangleShape checkRectangle, List<IPoint> linePoints, double lineWidth)
        {
            var rotatedRectangle = this._getRotatedRectangle();
            if (rotatedRectangle == null) return false;

            var lineWidth1 = this.connectingLineWidth();
            var linePoints1 = this.linePoints;
            var result = _ShapeUtil._whetherIntersect(rotatedRectangle, checkRectangle) || LayoutHelper._isRectangleShapeIntersectsWithLines(rotatedRectangle, linePoints, lineWidth) ||
            LayoutHelper._isRectangleShapeIntersectsWithLines(checkRectangle, linePoints1, lineWidth1) ||
            LayoutHelper.__isLinesIntersect(linePoints, lineWidth, linePoints1, lineWidth1);
            return result;
        }

        /// <summary>
        /// Despite the name, true when any corner of the rectangle lies outside the view, meaning
        /// the label would be clipped.
        /// </summary>
        public bool _isIntersectWithViewRectangle(_RectangleShape checkRectangle, IRectangle viewRect)
        {
            return checkRectangle.points.some((p) => !viewRect.contains(p));
        }
        /// <summary>
        /// True when any corner lies strictly inside the circle of pieRadius() plus offset around
        /// the center. The axis checks reject far corners before squaring. For example, radius 50
        /// and a corner at (30,30) from the center give 1800 &lt; 2500, which counts as a hit.
        /// </summary>
        public bool _isIntersectWithPiePieces(IPoint pieCenter, _RectangleShape checkRectangle, double offset = 0)
        {
            var centerX = pieCenter.x;
            var centerY = pieCenter.y;
            var pieRadius = this.pieRadius() + offset;
            var radius2 = pieRadius * pieRadius;
            return checkRectangle.points.some((p) =>
            {
                var x = p.x - centerX;
                if (Math.abs(x) >= pieRadius) return false;

                var y = p.y - centerY;
                if (Math.abs(y) >= pieRadius) return false;

                return x * x + y * y < radius2;
            });
        }
        
        /// <summary>
        /// Scans outward one unit at a time along the label angle, from the label's shorter side up
        /// to the view's longer side, for a spot clear of the circle and inside the view. A spot
        /// whose direction from the start point is within π/16 of the label angle is taken at once.
        /// Otherwise the last clear spot is kept, and if none turns up the scan tries radii from 1
        /// below the shorter side. With no clear spot at all, the label is left unchanged.
        /// </summary>
        public void _layoutMiddleItemPosition(IRectangle viewRect, IPoint pieCenter, _LabelLayoutInfo layoutOption)
        {
            if (!this.needConnectingLines()) return;

            var angle = this.angle();
            var half_pi_div_16 = Math.PI / 16;
            var startPoint = this._startPoint;
            var digree = angle - half_pi_div_16;
            var digree1 = angle + half_pi_div_16;
            _LabelPositionInformation bound = null;
            var size = this._pieLabelInformation.size;
            var width = size.width;
            var height = size.height;
            var radians = Math.min(width, height);
            var radius = Math.max(viewRect.width, viewRect.height);
            _LabelPositionInformation pitem = null;
            for (var radius1 = radians; radius1 < radius; ++radius1)
            {   
                var normalizedValue = this._correctValue(radius1, angle, layoutOption.pointNormalizeUnit);
                pitem = this._getLabelPositionEx(normalizedValue, radius1, angle, pieCenter, viewRect, layoutOption);
                var __rotatedRectangle = pitem.rotatedRectangle;
                if (this._isIntersectWithPiePieces(pieCenter, __rotatedRectangle) == false)
                {
                    if (this._isIntersectWithViewRectangle(__rotatedRectangle, viewRect) == false)
                    {
                        var newAngle = LayoutHelper.__getAngleByPoints(pitem.rotatedRectangle.center, startPoint);
                        if (LayoutHelper.__isFitAngle(newAngle, digree, digree1))
                        {
                            this._updateLabelInformation(pitem.rotatedRectangle, radius1, angle, pitem.linePoints, pitem.connectionPoint);
                            return;
                        }
                        // Overwritten on each later clear spot, so the outward scan keeps the
                        // farthest one.
                        bound = pitem;
                    }
                }
            }

            // The inner scan runs only when the outward scan found no clear spot at all.
            if (bound == null)
            {
                for (var radius1 = 1; radius1 < radians; ++radius1)
                {
                    var normalizedValue = this._correctValue(radius1, angle, layoutOption.pointNormalizeUnit);
                    var itemPos = this._getLabelPositionEx(normalizedValue, radius1, angle, pieCenter, viewRect, layoutOption);
                    var __rotatedRectangle = itemPos.rotatedRectangle;
                    if (this._isIntersectWithPiePieces(pieCenter, __rotatedRectangle) == false)
                    {
                        if (this._isIntersectWithViewRectangle(__rotatedRectangle, viewRect) == false)
                        {
                            var newAngle = LayoutHelper.__getAngleByPoints(itemPos.rotatedRectangle.center, startPoint);
                            if (LayoutHelper.__isFitAngle(newAngle, digree, digree1))
                            {
                                this._updateLabelInformation(itemPos.rotatedRectangle, radius1, angle, itemPos.linePoints, itemPos.connectionPoint);
                                return;
                            }
                            bound = itemPos;
                        }
                    }
                }
            }

            if (bound != null)
            {
                this._setLabelInfo(bound);
            }
        }
        private static double __adjustWithPointNormalizeUnit(double value1, double pointNormalizeUnit1)
        {
            return Math.round(value1 / pointNormalizeUnit1) * pointNormalizeUnit1;
        }
        // get location for rotated angle and offsetRadius.
        public _Location _getNextLocation(_LabelLayoutInfo layoutOption, _Location currentLocation, bool radiusHighPriority, bool clockwise, IRectangle viewRect)
        {
            var radius = currentLocation.radius;
            var angle = currentLocation.angle;

            var startAngle = this.angle();
            var angleRange = layoutOption.angleRange / 16;
            var stepLength = layoutOption.radiusStep;
            var angleStep = layoutOption.angleStep;
            var minAngle = startAngle - angleRange;
            var maxAngle = startAngle + angleRange;

            // Radius to restart from after the view is left; it is at least one radius step.
            var pieRadius = Math.max(this.offset(), stepLength);

            if (radius == 0)
            {
                if (clockwise)
                {
                    angle = minAngle;
                }
                else
                {
                    angle = maxAngle;
                }
            }

            // Set when a candidate leaves the view; a fan-edge wrap in that state ends the search
            // with null.
            var checkedAll = false;
            double newX;
            double newY;
            while (true)
            {
                if (radiusHighPriority)
                {
                    radius += stepLength;
                }

                // In radius-first mode, this branch runs only on the pass after the view was left.
                // That pass has already added a step to the reset radius, so scanning resumes one
                // step beyond pieRadius.
                if (!radiusHighPriority || checkedAll)
                {
                    angle += (clockwise ? 1 : -1) * angleStep;

                    if (clockwise && angle > maxAngle)
                    {
                        if (checkedAll) return null;

                        angle = minAngle;
                        if (!radiusHighPriority)
                        {
                            radius += stepLength;
                        }
                    }
                    else if (!clockwise && angle < minAngle)
                    {
                        if (checkedAll) return null;

                        angle = maxAngle;
                        if (!radiusHighPriority)
                        {
                            radius += stepLength;
                        }
                    }

                    checkedAll = false;
                }
                var location = this._correctValue(radius, angle, layoutOption.pointNormalizeUnit);
                newX = location.x;
                newY = location.y;

                if (!viewRect.contains(location))
                {
                    if (radiusHighPriority)
                    {
                        radius = pieRadius;
                    }
                    checkedAll = true;
                }

                if (!checkedAll)
                {
                    // A radius or angle step too small to move the snapped point gives the same
                    // point again, so it is skipped.
                    if (newX == currentLocation.point.x && newY == currentLocation.point.y)
                    {
                        continue;
                    }
                    break;
                }
            }

            var newLocation = new _Location()
            {
                angle = angle,
                radius = radius,
                point = new _Point(newX, newY)
            };
            return newLocation;
        }
        /// <summary>
        /// Builds a candidate placement around the given point. With connecting lines, the
        /// rectangle of the label's stored size sits at the anchor from
        /// _getLinePointsAndConnectionPoint and turns by the label's rotation angle. Without them,
        /// the label view makes the rectangle for that point. The result records the radius and
        /// angle so _setLabelInfo can apply it.
        /// </summary>
        public _LabelPositionInformation _getLabelPositionEx(
            IPoint connectionPoint, double radius, double angle,
            IPoint pieCenter, IRectangle viewRect, _LabelLayoutInfo layoutOption)
        {
            var dataLabelView = this._dataLabelView();
            var pitem = this._pieLabelInformation;
            var size = pitem.size;
            var width = size.width;
            var height = size.height;
            var needConnectingLines = this.needConnectingLines();
            var rotateAngle = dataLabelView._getRotateAngle();
            var startPoint = this._startPoint;
            _RectangleShape rotatedRectangle = null;
            double newConnectionX;
            double newConnectionY;
            List<IPoint> innerLabelLinePoints = null;
            if (needConnectingLines)
            {
                var result = _RadialBarDataLabelViewEx._getLinePointsAndConnectionPoint(width, rotateAngle, startPoint, angle, connectionPoint, layoutOption);
                var newConnectionPoint = result.get(0) as IPoint;
                newConnectionX = newConnectionPoint.x;
                newConnectionY = newConnectionPoint.y;
                innerLabelLinePoints = result.get(1) as List<IPoint>;
                rotatedRectangle = new _RectangleShape(newConnectionX, newConnectionY, width, height, rotateAngle);
            }
            else
            {
                rotatedRectangle = dataLabelView._getOutsideLabelRectangleByPoint(connectionPoint, pieCenter, pitem.size, false);
            }
            return new _LabelPositionInformation()
            {
                rotatedRectangle = rotatedRectangle,
                linePoints = innerLabelLinePoints,
                connectionPoint = connectionPoint,
                radius = radius,
                angle = angle
            };
        }
        /// <summary>
        /// Single place that writes the placement state; applying, the fallback, the scans and
        /// restoring all go through it.
        /// </summary>
        public void _updateLabelInformation(_RectangleShape rotatedRectangle, double offsetRadius, double labelAngle, List<IPoint> linePoints, IPoint connectionPoint)
        {
            this._setRotatedRectangle(rotatedRectangle);
            this.connectionPoint = connectionPoint
                ;
            this.linePoints = linePoints;
            this.labelAngle = labelAngle;
            this.offsetRadius = offsetRadius;
        }

        /// <summary>
        /// Stores the current placement state as a snapshot. It refers to the same rectangle and
        /// line list objects, so they should be replaced rather than changed in place while the
        /// snapshot is held.
        /// </summary>
        public void _backupLabelInformation()
        {
            this._labelPositionEx_backup = this._getCurrentLabelInformation();
        }

        public _LabelPositionInformation _getCurrentLabelInformation()
        {
            var radius = this.offsetRadius;
            var angle = this.labelAngle;
            var connectionPoint = this.connectionPoint;
            return new _LabelPositionInformation()
            {
                rotatedRectangle = this._getRotatedRectangle(),
                linePoints = this.linePoints,
                radius = radius,
                angle = angle,
                connectionPoint = connectionPoint
            };
        }
        public void _setLabelInfo(_LabelPositionInformation posInfo)
        {
            this._updateLabelInformation(posInfo.rotatedRectangle, posInfo.radius, posInfo.angle, posInfo.linePoints, posInfo.connectionPoint);
        }

        /// <summary>
        /// With releaseOnly false, puts back the snapshot if there is one. Either way the snapshot
        /// is dropped, so a second restore does nothing.
        /// </summary>
        public void _restoreLabelInfo(bool releaseOnly)
        {
            if (releaseOnly == false)
            {
                if (this._labelPositionEx_backup != null)
                {
                    var pitem = this._labelPositionEx_backup;
                    this._updateLabelInformation(pitem.rotatedRectangle, pitem.radius, pitem.angle, pitem.linePoints, pitem.connectionPoint);
                }
            }
            this._labelPositionEx_backup = null;
        }

        /// <summary>
        /// Passes only if every condition accepts this label; a null or empty list passes.
        /// </summary>
        public bool validate(List<ICondition> conditions, _ValidateInformation validateInformation)
        {
            if (conditions != null)
            {
                foreach (var condition in conditions)
                {
                    if (condition.isValidPosition(this, validateInformation) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Checks a candidate against each given label, using this label's line width for the
        /// candidate's lines, and stops at the first overlap. An empty list gives false.
        /// </summary>
        public bool intersectWith(_LabelPositionInformation posInfo, List<_RadialBarDataLabelViewEx> labels)
        {
            var lineWidth1 = this.connectingLineWidth();
            foreach (var label in labels)
            {
                if (label._intersectsWithRotatedRectangleAndLines(posInfo.rotatedRectangle, posInfo.linePoints, lineWidth1))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Measures from the connection point when lines are drawn, since that is where the line
        /// meets the label; otherwise from the rectangle center.
        /// </summary>
        public double _getAngleForCheckOrder(IPoint pieCenter)
        {
            var center = this.needConnectingLines() ? this.connectionPoint : this._getRotatedRectangle().center;
            return LayoutHelper.__getAngleByPoints(center, pieCenter);
        }

        /// <summary>
        /// Checks that the candidate keeps its side relative to every other label around the
        /// center. The sine of each angle difference must be positive when clockwise and negative
        /// otherwise, and labels at exactly the same angle are skipped. The sine handles the turn
        /// past 0. For example, candidate 0.1 against 6.2 gives sin(−6.1) ≈ 0.18, so the candidate
        /// is counted as ahead.
        /// </summary>
        public bool _isInOrder(_LabelPositionInformation posInfo, List<_RadialBarDataLabelViewEx> labels, IPoint pieCenter, bool clockwise)
        {
            var labelCenter = this.needConnectingLines() ? posInfo.connectionPoint : posInfo.rotatedRectangle.center;
            var angle = LayoutHelper.__getAngleByPoints(labelCenter, pieCenter);
            foreach (var label in labels)
            {
                var sin = Math.sin(angle - label._getAngleForCheckOrder(pieCenter));
                if (sin == 0) continue;

                if (clockwise != sin > 0) return false;
            }
            return true;
        }
    }
}
