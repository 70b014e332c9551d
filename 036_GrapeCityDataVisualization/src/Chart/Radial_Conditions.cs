/*
 * Defines the position tests used when laying out radial bar and pie data labels. Each class
 * implements ICondition, and its isValidPosition returns true when the candidate placement in
 * validateInformation.posInfo is acceptable for the target label. Some tests are stateless, while
 * others capture a point, angle, label or label list in their constructor and compare against it
 * on every call. The sine-based tests compare directions by the sign of the sine of an angle
 * difference, so whole turns do not matter.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Rejects a position where the target would intersect a label from
    /// group.getItemsNeedConsiderCheck(). That call is made once, in the constructor, so every
    /// later check uses what it returned then.
    /// </summary>
    public class CheckGroupCondition : ICondition
    {
        private readonly List<_RadialBarDataLabelViewEx> _checkList;
        public CheckGroupCondition(_RadialBarDataLabelViewExGroup group)
        {
            _checkList = group.getItemsNeedConsiderCheck();
        }

        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            return target.intersectWith(validateInformation.posInfo, _checkList) == false;
        }
    }
    /// <summary>
    /// Restricts only labels drawn without connecting lines: the angle of the rectangle center,
    /// taken against the pie center, must satisfy LayoutHelper.__isFitAngle for the target's start
    /// and end angles. Labels with connecting lines always pass.
    /// </summary>
    public class ConnectionPointCondition : ICondition
    {
        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            if (!target.needConnectingLines())
            {
                var angle = LayoutHelper.__getAngleByPoints(
                    validateInformation.posInfo.rotatedRectangle.center, 
                    validateInformation.pieCenter);
                return LayoutHelper.__isFitAngle(
                    angle, target.startAngle(), target.endAngle());
            }
            return true;
        }
    }
    public class GroupBoundCondition : ICondition
    {
        private readonly IPoint _referPoint;
        private readonly double _angleStep;
        /// <summary>
        /// A null point or a step of zero or less raises AssertError, so isValidPosition can rely
        /// on a positive step.
        /// </summary>
        public GroupBoundCondition(IPoint referPoint, double angleStep)
        {
            if (referPoint == null)
                throw new AssertError(ErrorCode.InvalidArgument);
            if (angleStep <= 0)
                throw new AssertError(ErrorCode.InvalidArgument_X,angleStep);
            _referPoint = referPoint;
            _angleStep = angleStep;
        }
        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            var referPoint = this._referPoint;
            var clockwise = validateInformation.clockwise;
            var startPoint = target._startPoint;

            var angle = 0.0;
            // When the reference point coincides exactly with the target's start point, no
            // direction can be taken between them. The bound then becomes the edge of the target's
            // angle window: half of angleRange before the target angle when clockwise, and half
            // after it otherwise.
            if (referPoint.y == startPoint.y && referPoint.x == startPoint.x)
            {
                var angle1 = target.angle();
                var range = validateInformation.layoutOption.angleRange / 2;
                var angleMin = angle1 - range;
                var angleMax = angle1 + range;
                angle = clockwise ? angleMin : angleMax;
            }
            else
            {
                angle = LayoutHelper.__getAngleByPoints(referPoint, startPoint);
            }

            // The bound moves one step further in the layout direction. For example, a target
            // angle of 1.0, an angleRange of 0.4 and a clockwise layout give 0.8, and a step of
            // 0.1 makes it 0.9; a position angle of 1.2 then yields sin(0.3) > 0, which passes.
            if (clockwise)
                angle += _angleStep;
            else
                angle -= _angleStep;

            var sinValue = Math.sin(validateInformation.posInfo.angle - angle);
        
            // A sine of exactly zero is rejected. Otherwise, clockwise layouts need a positive
            // sine and counter-clockwise layouts a negative one.
            return sinValue == 0 ? false : (clockwise == sinValue > 0);
        }
    }

    /// <summary>
    /// Keeps a placement on the same side of a fixed dividing angle as the target's own angle. The
    /// placement direction comes from the connection point when lines are needed, otherwise from
    /// the rectangle center; a sine of exactly zero counts as the negative side.
    /// </summary>
    public class MiddleCondition : ICondition
    {
        private readonly double _angle;
        public MiddleCondition(double angle)
        {
            _angle = angle;
        }
        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            return Math.sin(LayoutHelper.__getAngleByPoints(
                target.needConnectingLines() ?
                validateInformation.posInfo.connectionPoint :
                validateInformation.posInfo.rotatedRectangle.center,
                validateInformation.pieCenter) - _angle) > 0 ==
                Math.sin(target.angle() - _angle) > 0;
        }
    }

    /// <summary>
    /// The intersection test applies only when the candidate, measured against
    /// _label._getAngleForCheckOrder, is on the same side as the target's angle is relative to
    /// _label.angle(). In that case the candidate's rectangle and line points, using the target's
    /// line width, must not intersect _label; in every other case the position passes.
    /// </summary>
    public class MiddleLabelCondition : ICondition
    {
        private readonly _RadialBarDataLabelViewEx _label;
        public MiddleLabelCondition(_RadialBarDataLabelViewEx label)
        {
            _label = label;
        }

        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            var needConnectingLines = target.needConnectingLines();
            var posInfo = validateInformation.posInfo;
            var piePoint = validateInformation.pieCenter;
            var angle = LayoutHelper.__getAngleByPoints(
                    needConnectingLines ?
                    posInfo.connectionPoint :
                    posInfo.rotatedRectangle.center,
                    piePoint);
            var checkAngle = _label._getAngleForCheckOrder(piePoint);

            if (Math.sin(angle - checkAngle) > 0 ==
                Math.sin(target.angle() - _label.angle()) > 0)
            {
                return (_label._intersectsWithRotatedRectangleAndLines(
                    posInfo.rotatedRectangle, posInfo.linePoints, target.connectingLineWidth())
                    == false);
            }
            return true;
        }
    }
    /// <summary>
    /// Rejects a rotated rectangle that, with the target's offset, hits the pie pieces according to
    /// _isIntersectWithPiePieces.
    /// </summary>
    public class OffsetCondition : ICondition
    {
        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            return target._isIntersectWithPiePieces(validateInformation.pieCenter, validateInformation.posInfo.rotatedRectangle, target.offset()) == false;
        }
    }
    /// <summary>
    /// Checks overlap with the listed labels only when _isInOrder accepts the candidate. The
    /// direction argument is fixed to true here, whereas PushGroupItemsCondition passes the
    /// layout's clockwise flag.
    /// </summary>
    public class PlacedGroupItemsCondition : ICondition
    {
        private readonly List<_RadialBarDataLabelViewEx> _checkLabels;
        public PlacedGroupItemsCondition(List<_RadialBarDataLabelViewEx> checkLabels)
        {
            _checkLabels = checkLabels;
        }

        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            if (target._isInOrder(validateInformation.posInfo, _checkLabels, validateInformation.pieCenter, true))
            {
                return target.intersectWith(validateInformation.posInfo, _checkLabels) == false;
            }
            return true;
        }
    }
    public class PushGroupItemsCondition : ICondition
    {
        private readonly List<_RadialBarDataLabelViewEx> _checkLabels;
        public PushGroupItemsCondition(List<_RadialBarDataLabelViewEx> checkLabels)
        {
            _checkLabels = checkLabels;
        }

        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            if (target._isInOrder(validateInformation.posInfo, _checkLabels, validateInformation.pieCenter, validateInformation.clockwise))                
            {
                return target.intersectWith(validateInformation.posInfo, _checkLabels) == false;
            }
            return true;
        }
    }

    /// <summary>
    /// Passes only when _isIntersectWithViewRectangle returns false for the rotated rectangle and
    /// validateInformation.viewRect.
    /// </summary>
    public class ViewRectangleCondition : ICondition
    {
        public ViewRectangleCondition() { }
        public bool isValidPosition(_RadialBarDataLabelViewEx target, _ValidateInformation validateInformation)
        {
            return target._isIntersectWithViewRectangle(validateInformation.posInfo.rotatedRectangle, validateInformation.viewRect) == false;
        }
    }
}
