/*
 * Draws a gauge-style line annotation as a closed, filled path instead of a plain stroke, reusing
 * the endpoints laid out by _LineAnnotation. _drawLine turns the start and end points into a
 * shape: it begins endOffset short of the end, widens to width on either side of the start, and
 * closes around the start with two quadratic curves. _getBoundingRectangle recomputes the same
 * path points with the same defaults, so the bounds follow the drawn shape. Both width and
 * endOffset fall back to _Global.DefaultTickLength when unset.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _LineGaugeAnnotation : _LineAnnotation
    {
        /// <summary>
        /// Null until a valid width is set; until then the width property supplies the default tick
        /// length.
        /// </summary>
        private double? _width;

        public double width
        {
            get
            {
                if (_width != null)
                {
                    return (double)_width;
                }
                else
                {
                    return _Global.DefaultTickLength;
                }
            }
            set
            {
                // NaN, zero and negative values are ignored, so the previous width, or the
                // default, stays in effect.
                if (!Functions.isNaN(value) && value > 0)
                {
                    _width = value;
                }
            }
        }

        private double? _endOffset;

        /// <summary>
        /// Distance back from the end to the shape's tip. Null or 0 means the default tick length,
        /// both when drawing and when measuring bounds.
        /// </summary>
        public double? endOffset
        {
            get
            {
                return _endOffset;
            }
            set
            {
                _endOffset = value;
            }
        }

        public _LineGaugeAnnotation(double? width = null, double? endOffset = null)
        {
            // Going through the width setter means an invalid width argument is dropped, just like
            // any later invalid assignment.
            if (width != null)
            {
                this.width = width.Value;
            }
            this.endOffset = endOffset;
        }

        private IPath _drawLine(IPoint start, IPoint end, double? leftOffset)
        {

            var vector = new Vector(end.x - start.x, end.y - start.y);
            double width;
            Vector anovec;
            // Both null and 0 count as unset for the tip offset.
            if (leftOffset == null || leftOffset == 0)
            {
                leftOffset = _Global.DefaultTickLength;
            }
            // Coinciding points give no direction, so no shape is built and nothing is drawn.
            if (start.equalsWith(end))
            {
                return null;
            }
            else
            {
                // Perpendicular to vector, since (y, -x)·(x, y) = 0; for vector (10, 0) it is (0,
                // -10).
                anovec = new Vector(vector.y, -vector.x);
            }
            width = this.width;
            IPoint vls, vle, vrs;
            // The path points are as follows. vle lies leftOffset from the end along the reversed
            // vector. vrs and vls lie width from the start along the perpendicular and along its
            // reverse. The end control point lies width from the start along the reversed vector.
            vle = Vector.endPoint(end, vector.reverse(), (double)leftOffset);
            vrs = Vector.endPoint(start, anovec, width);
            // Control point for the first curve: it starts from vrs and moves back along the
            // reversed vector, so the curve bends around behind the start.
            var smoothBezierControl = Vector.endPoint(vrs, vector.reverse(), width);
            var endBezierControl = Vector.endPoint(start, vector.reverse(), width);
            vls = Vector.endPoint(start, anovec.reverse(), width);
            List<IPathCommand> commands = new List<IPathCommand>();
            IPathCommandBuilder pathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            commands.push(pathCommandBuilder._buildMoveToPathCommand(vle.x, vle.y));
            commands.push(pathCommandBuilder._buildLineToPathCommand(vrs.x, vrs.y));

            var quadBezier = pathCommandBuilder._buildQuadraticCurveToPathCommand(smoothBezierControl.x, smoothBezierControl.y,
            endBezierControl.x, endBezierControl.y);
            commands.push(quadBezier);
            // The smooth curve builds on the previous curve, so it takes that command and the
            // path's current position. That position is read from the commands gathered so far, so
            // the quadratic curve must already have been pushed.
            commands.push(pathCommandBuilder._buildSmoothQuadraticCurveToPathCommand(vls.x, vls.y,
                quadBezier, _PathCommandUtility._getPathCommandsCurrentX(commands), _PathCommandUtility._getPathCommandsCurrentY(commands)));
            // Closing the path joins vls back to vle, which forms the second side of the shape.
            commands.push(pathCommandBuilder._buildClosePathCommand());
            return _PathBuilder._defaultPathBuilder._buildPath(commands);
        }

        protected override void _renderAnnotation(IRender render, IRenderContext context)
        {
            if (!(_getLineTransformInfo() is var lineTransformInfo) || lineTransformInfo == null)
            {
                return;
            }
            var start = lineTransformInfo._getStart();
            var end = lineTransformInfo._getEnd();
            if (start != null && end != null)
            {
                var path = _drawLine(start, end, endOffset);
                if (path != null)
                {
                    // Filled as a winding path with butt caps and miter joins, using the path
                    // built above.
                    render.drawPath(path, PathFillType.Winding, LineCap.Butt, LineJoin.Miter, null, null);
                }
            }
        }

        public override IRectangle _getBoundingRectangle()
        {
            if (_getLineTransformInfo() is var lineTransformInfo && lineTransformInfo != null)
            {
                if (lineTransformInfo._getStart() != null && lineTransformInfo._getEnd() != null)
                {
                    var start = lineTransformInfo._getStart();
                    var end = lineTransformInfo._getEnd();
                    var vector = new Vector(end.x - start.x, end.y - start.y);
                    double width;
                    double leftOffset;
                    // The same offset rule as in _drawLine, where null and 0 both mean the default
                    // tick length.
                    if (endOffset != null && endOffset != 0)
                    {
                        leftOffset = endOffset.Value;
                    }
                    else
                    {
                        leftOffset = _Global.DefaultTickLength;
                    }
                    Vector anovec;
                    width = this.width;
                    if (start.equalsWith(end))
                    {
                        return null;
                    }
                    else
                    {
                        anovec = new Vector(vector.y, -vector.x);
                    }
                    var ends = width;
                    // Uses the four path points from _drawLine: vle, vrs, the end control point
                    // and vls. The box spans their smallest and largest x and y.
                    var mx = new List<IPoint> { Vector.endPoint(end, vector.reverse(), leftOffset), Vector.endPoint(start, anovec, ends), Vector.endPoint(start, vector.reverse(), ends), Vector.endPoint(start, anovec.reverse(), ends) }.map(a => a.x);
                    var my = new List<IPoint> { Vector.endPoint(end, vector.reverse(), leftOffset), Vector.endPoint(start, anovec, ends), Vector.endPoint(start, vector.reverse(), ends), Vector.endPoint(start, anovec.reverse(), ends) }.map(a => a.y);
                    var x = Math.min(mx.toArray());
                    var y = Math.min(my.toArray());
                    var width2 = Math.max(mx.toArray()) - x;
                    var height = Math.max(my.toArray()) - y;
                    return new _Rectangle(x, y, width2, height);
                }
            }
            return null;
        }

    }
}
