/*
 * Turns a series of points into a smooth curve, with one cubic Bezier piece between each pair of
 * consecutive points. The constructor first derives two control points for every piece from each
 * point's neighbours. It then samples every piece, keeping only samples that move at least one
 * unit from the last kept one. Results come in two shapes: flat x and y lists for the whole curve,
 * and per-piece lists where neighbouring pieces share their joining point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;
using System.Text.Json;
using System.Text.Json.Serialization;
using Math = GrapeCity.DataVisualization.TypeScript.Math;

namespace GrapeCity.DataVisualization.Chart {
    public class _BezierCurve : Object, ICubicBezierCurve, IPolyline, ISegmentedLine {
        public _BezierCurve(List<double> originXs, List<double> originYs, IPoint prePoint = null, IPoint nextPoint = null): base() {
            this._originXs = originXs;
            this._originYs = originYs;
            this._prePoint = prePoint;
            this._nextPoint = nextPoint;
            // Control points must exist before sampling, because sampling reads one entry per
            // piece from them.
            this._controlPoints = this._getControlPoints(originXs, originYs, this._prePoint, this._nextPoint);
            this._xs = new List<double>();
            this._ys = new List<double>();
            var interpolationStepDefault = 0.02d;
            var controlLength = System.Math.Min(originXs.Count, originYs.Count);
            // The step scales with the number of points, so longer series get coarser sampling per
            // segment, until it would reach one, where the default step is used instead. For
            // example, 10 points give a step of 0.2.
            var interpolationStep = controlLength * interpolationStepDefault;
            if (interpolationStep >= 1d) {
                interpolationStep = interpolationStepDefault;
            }
            // The per-piece getters return the very lists that are filled here, alongside the flat
            // result lists.
            this._getpPoints(originXs, originYs, this._xs, this._ys, this._getSegmentXs(), this._getSegmentYs(), this._controlPoints, interpolationStep);
        }

        public List<double> _originXs { get; }

        public List<double> _originYs { get; }

        private IPoint _prePoint { get; }

        private IPoint _nextPoint { get; }

        /// <summary>
        /// One entry per piece, with index i joining point i to point i+1: the start point's
        /// outgoing control x, y, then the end point's incoming control x, y.
        /// </summary>
        public List<List<double>> _controlPoints { get; }

        public List<double> _xs { get; }

        public List<double> _ys { get; }

        private List<List<double>> _processSegmentXs { get; set; } = new List<List<double>>();

        private List<List<double>> _processSegmentYs { get; set; } = new List<List<double>>();

        public List<List<double>> _getSegmentXs() {
            return this._processSegmentXs;
        }

        public List<List<double>> _getSegmentYs() {
            return this._processSegmentYs;
        }

        /// <summary>
        /// Counts pieces, which is one fewer than the number of points, or zero for fewer than two
        /// points.
        /// </summary>
        public double _getSegmentCount() {
            return System.Math.Min(this._processSegmentXs.Count, this._processSegmentYs.Count);
        }

        /// <summary>
        /// Also true when there are no pieces at all, as with a single point, since every over an
        /// empty list yields true.
        /// </summary>
        public bool _isEmpty() {
            return this._processSegmentXs.every(segmentXs => segmentXs.Count == 0) && this._processSegmentYs.every(segmentYs => segmentYs.Count == 0);
        }

        private List<List<double>> _getControlPoints(List<double> xs, List<double> ys, IPoint preControlPoint = null, IPoint nextControlPoint = null) {
            List<List<double>> controlPoints = new List<List<double>>();
            var smoothnessDefault = 0.25d;
            var controlLength = System.Math.Min(xs.Count, ys.Count);
            var x1 = 0d;
            var y1 = 0d;
            var x2 = 0d;
            var y2 = 0d;
            for (int index = 0; index < controlLength; index++) {
                var curX = xs.get(index);
                var curY = ys.get(index);
                // Neighbours wrap around, so by default the first point's previous neighbour is
                // the last point, and the last point's next neighbour is the first; the optional
                // outer points replace these two wrapped neighbours.
                var preX = xs.get((index + controlLength - 1) % controlLength);
                var preY = ys.get((index + controlLength - 1) % controlLength);
                var nextX = xs.get((index + 1) % controlLength);
                var nextY = ys.get((index + 1) % controlLength);
                if (index == 0) {
                    if (preControlPoint != null) {
                        preX = preControlPoint.x;
                        preY = preControlPoint.y;
                    }
                }
                if (index == controlLength - 1) {
                    if (nextControlPoint != null) {
                        nextX = nextControlPoint.x;
                        nextY = nextControlPoint.y;
                    }
                }
                var midPreX = (curX + preX) / 2d;
                var midPreY = (curY + preY) / 2d;
                var midNextX = (curX + nextX) / 2d;
                var midNextY = (curY + nextY) / 2d;
                var l1 = Math.sqrt(Math.pow(curX - preX, 2d) + Math.pow(curY - preY, 2d));
                var l2 = Math.sqrt(Math.pow(curX - nextX, 2d) + Math.pow(curY - nextY, 2d));
                // The split point lies on the line between the two midpoints, placed by the ratio
                // of the neighbour distances; with equal distances it sits halfway.
                var l3Scale = l1 / (l1 + l2);
                var splitX = midPreX + (midNextX - midPreX) * l3Scale;
                var splitY = midPreY + (midNextY - midPreY) * l3Scale;
                // Since splitX plus (curX minus splitX) is curX, the incoming control is the point
                // itself moved a quarter of the way along the vector from the split point to the
                // previous midpoint; the outgoing control does the same toward the next midpoint.
                x2 = splitX + (curX - splitX) + (midPreX - splitX) * smoothnessDefault;
                y2 = splitY + (curY - splitY) + (midPreY - splitY) * smoothnessDefault;
                var nextControlX = splitX + (curX - splitX) + (midNextX - splitX) * smoothnessDefault;
                var nextControlY = splitY + (curY - splitY) + (midNextY - splitY) * smoothnessDefault;
                var l3 = Math.sqrt(Math.pow(curX - x2, 2d) + Math.pow(curY - y2, 2d));
                var l4 = Math.sqrt(Math.pow(curX - nextControlX, 2d) + Math.pow(curY - nextControlY, 2d));
                var lScale = l3 / l4;
                bool flag = double.IsNaN(lScale);
                // When the distance ratio is usable, each control is clamped between the point and
                // its neighbour, and the other control is mirrored through the point by that
                // ratio, so both stay on one line through the point and the tangent stays smooth.
                if (!flag && lScale != 0) {
                    x2 = this._getSmoothXIntrinsicAdjust(x2, curX, preX);
                    y2 = this._getSmoothXIntrinsicAdjust(y2, curY, preY);
                    nextControlX = curX + (curX - x2) / lScale;
                    nextControlY = curY + (curY - y2) / lScale;
                    nextControlX = this._getSmoothXIntrinsicAdjust(nextControlX, curX, nextX);
                    nextControlY = this._getSmoothXIntrinsicAdjust(nextControlY, curY, nextY);
                    x2 = curX - (nextControlX - curX) * lScale;
                    y2 = curY - (nextControlY - curY) * lScale;
                }
                // No piece ends at the first point, so pieces are emitted from the second point
                // on, pairing the previous point's outgoing control with this point's incoming
                // one.
                if (index != 0) {
                    controlPoints.push(new List<double> { x1, y1, x2, y2 });
                }
                x1 = nextControlX;
                y1 = nextControlY;
            }
            return controlPoints;
        }

        /// <summary>
        /// Clamps a value into the range spanned by the point and its neighbour, in either order;
        /// for example, 5 with point 2 and neighbour 4 becomes 4.
        /// </summary>
        private double _getSmoothXIntrinsicAdjust(double intrinsicVal, double curVal, double controlVal) {
            var minVal = Math.min(curVal, controlVal);
            var maxVal = Math.max(curVal, controlVal);
            if (intrinsicVal < minVal) {
                intrinsicVal = minVal;
            }
            if (intrinsicVal > maxVal) {
                intrinsicVal = maxVal;
            }
            return intrinsicVal;
        }

        private void _getpPoints(List<double> originXs, List<double> originYs, List<double> resultXs, List<double> resultYs, List<List<double>> segmentXs, List<List<double>> segmentYs, List<List<double>> controlPoints, double stepLength) {
            List<double> processSegmentXs;
            List<double> processSegmentYs;
            if (originXs.Count <= 0 && originYs.Count <= 0) {
                return;
            }
            var count = System.Math.Min(originXs.Count, originYs.Count) - 1;
            processSegmentXs = new List<double>();
            processSegmentYs = new List<double>();
            processSegmentXs.push(originXs.get(0));
            processSegmentYs.push(originYs.get(0));
            resultXs.push(originXs.get(0));
            resultYs.push(originYs.get(0));
            for (var index = 0; index < count; ++index) {
                var originPrevX = originXs.get(index);
                var originPrevY = originYs.get(index);
                var originNextX = originXs.get(index + 1);
                var originNextY = originYs.get(index + 1);
                var curvePrevX = controlPoints.get(index).get(0);
                var curvePrevY = controlPoints.get(index).get(1);
                var curveNextX = controlPoints.get(index).get(2);
                var curveNextY = controlPoints.get(index).get(3);
                var lastX = originPrevX;
                var lastY = originPrevY;
                // Samples at t equal to the step, twice the step and so on while below one; the
                // ends at t=0 and t=1 are the original points, added outside this loop.
                for (var unitLength = stepLength; unitLength < 1; unitLength += stepLength) {
                    var newX = this._getCubicBezierValue(unitLength, originPrevX, curvePrevX, curveNextX, originNextX);
                    var newY = this._getCubicBezierValue(unitLength, originPrevY, curvePrevY, curveNextY, originNextY);
                    // A sample is kept only if it moved at least one unit in x or in y from the
                    // last kept point, which drops near-duplicates on short or flat pieces.
                    if (Math.abs(lastX - newX) >= 1d || Math.abs(lastY - newY) >= 1d) {
                        processSegmentXs.push(newX);
                        processSegmentYs.push(newY);
                        resultXs.push(newX);
                        resultYs.push(newY);
                        lastX = newX;
                        lastY = newY;
                    }
                }
                // The piece closes with its end point and the next piece opens with that same
                // point, so neighbouring pieces share it while the flat list gets it once.
                processSegmentXs.push(originNextX);
                processSegmentYs.push(originNextY);
                segmentXs.push(processSegmentXs);
                segmentYs.push(processSegmentYs);
                processSegmentXs = new List<double>();
                processSegmentYs = new List<double>();
                processSegmentXs.push(originNextX);
                processSegmentYs.push(originNextY);
                resultXs.push(originNextX);
                resultYs.push(originNextY);
            }
        }

        /// <summary>
        /// Cubic Bezier in Bernstein form for one coordinate; t=0 returns p0 and t=1 returns p3.
        /// </summary>
        private double _getCubicBezierValue(double t, double p0, double p1, double p2, double p3) {
            return Math.pow(1 - t, 3d) * p0 + 3 * Math.pow(1 - t, 2d) * t * p1 + 3 * (1 - t) * Math.pow(t, 2d) * p2 + Math.pow(t, 3d) * p3;
        }
    }
}
