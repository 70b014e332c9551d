/*
 * Computes the axis-aligned bounding rectangle of a path by walking its commands in order while
 * tracking the current point and the start of the current subpath. Straight segments add their
 * target points. Cubic and quadratic curves add their end points plus the curve values at
 * parameters in [0, 1] where the derivative is zero. Arcs are reduced to a circle of the larger
 * radius, whose start, end and qualifying axis points are mapped through a matrix. One entry point
 * takes those arc matrices from a caller-supplied list, and the other builds each matrix from the
 * arc's radii, rotation and center. The result starts as null, is created at the first
 * contribution and then grown in place or unioned, so a path that contributes nothing yields null.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <exclude />
    public class _PathBoundRectangleBuilder : IPathBoundRectangleBuilder
    {
        /// <summary>
        /// This and the next list are scratch buffers shared by every instance;
        /// _findCubicExtremumParameters writes parameters into them from index 0, and callers read
        /// only as many leading entries as its returned count.
        /// </summary>
        static readonly List<double> _xRoots = new List<double>();

        static readonly List<double> _yRoots = new List<double>();


        public _PathBoundRectangleBuilder()
        {
            // Tolerance for _isNearZero and _isNotNearZero when classifying the cubic derivative's
            // coefficients; it is absolute, so it does not scale with coordinate magnitude.
            _epsilon = 1e-5;
        }



        /// <summary>
        /// Bounds a path whose arcs are shaped and placed by caller-supplied matrices: each Arc
        /// command takes one matrix from matrixList through shift, so the matrices must be listed
        /// in the order the arcs appear. All other commands are handled exactly as in
        /// _buildPathBoundRectangle.
        /// </summary>
        public IRectangle _buildPathBoundRectangleByMatrix(IPath path, List<IMatrix> matrixList)
        {
            // Stays null until some command contributes a point, so a path holding only ClosePath
            // or skipped arcs returns null.
            IRectangle result = null;
            // The current point stays at (0, 0) until the first MoveTo, so a curve that comes
            // before any MoveTo starts at the origin.
            double x = 0;
            double y = 0;
            // Start of the current subpath; only MoveTo sets it, and ClosePath restores the
            // current point from it.
            double lastX = 0;
            double lastY = 0;
            foreach (IPathCommand command in path.commands)
            {
                if (command.type == PathCommandType.MoveTo)
                {
                    var moveToCommand = command as IMoveToPathCommand;
                    var moveToX = moveToCommand.x;
                    var moveToY = moveToCommand.y;

                    result = this._includePoint(result, moveToX, moveToY);

                    // MoveTo also begins a new subpath, so its point is kept for a later
                    // ClosePath.
                    x = lastX = moveToX;
                    y = lastY = moveToY;
                }
                else if (command.type == PathCommandType.LineTo)
                {
                    var lineToCommand = command as ILineToPathCommand;
                    var lineToX = lineToCommand.x;
                    var lineToY = lineToCommand.y;

                    result = this._includePoint(result, lineToX, lineToY);

                    x = lineToX;
                    y = lineToY;
                }
                else if (command.type == PathCommandType.CurveTo)
                {
                    var curveToCommand = command as ICurveToPathCommand;
                    var cpx1 = curveToCommand.cpx1;
                    var cpy1 = curveToCommand.cpy1;
                    var cpx2 = curveToCommand.cpx2;
                    var cpy2 = curveToCommand.cpy2;
                    var curveToX = curveToCommand.x;
                    var curveToY = curveToCommand.y;

                    // Sentinels: if no extremum lies in [0, 1], maxX stays at the most negative
                    // double and minX at the largest, so the min and max below fall back to the
                    // two end points.
                    var maxX = double.MinValue;
                    var minX = double.MaxValue;
                    // Control points are not added directly; only values at parameters where dx/dt
                    // is zero count, so the box hugs the curve rather than its control polygon.
                    // Example: x from 0 with controls 1 and 1 to end 0 gives one root t = 0.5 and
                    // value 0.75, so the x range is 0 to 0.75, not 0 to 1.
                    var acount1 = this._findCubicExtremumParameters(x, cpx1, cpx2, curveToX, _xRoots);
                    for (var i = 0; i < acount1; i++)
                    {
                        var t = this._cubicValue(x, cpx1, cpx2, curveToX, _xRoots[i]);
                        maxX = System.Math.Max(t, maxX);
                        minX = System.Math.Min(t, minX);
                    }

                    var maxY = double.MinValue;
                    var minY = double.MaxValue;
                    var acount2 = this._findCubicExtremumParameters(y, cpy1, cpy2, curveToY, _yRoots);
                    for (var i = 0; i < acount2; i++)
                    {
                        var t = this._cubicValue(y, cpy1, cpy2, curveToY, _yRoots[i]);
                        maxY = System.Math.Max(t, maxY);
                        minY = System.Math.Min(t, minY);
                    }

                    var left = Math.min(new double[] { x, curveToX, minX });
                    var width = Math.max(new double[] { x, curveToX, maxX }) - left;
                    var top = Math.min(new double[] { y, curveToY, minY });
                    var height = Math.max(new double[] { y, curveToY, maxY }) - top;

                    IRectangle curveBoundRectangle = new _Rectangle(left, top, width, height);
                    // Because the curve's box includes its start point, the current point is
                    // always inside the result, even when no MoveTo came first.
                    result = result == null ? curveBoundRectangle : _RectangleUtility._unionOfRectangles(curveBoundRectangle, result);

                    x = curveToX;
                    y = curveToY;
                }
                else if (command.type == PathCommandType.QuadraticCurveTo)
                {
                    var quadraticCurveToCommand = command as IQuadraticCurveToPathCommand;
                    var cpx = quadraticCurveToCommand.cpx;
                    var cpy = quadraticCurveToCommand.cpy;
                    var quadraticCurveToX = quadraticCurveToCommand.x;
                    var quadraticCurveToY = quadraticCurveToCommand.y;

                    // The single extremum parameter is clamped to [0, 1]. Outside that range, or
                    // when double.MaxValue comes back for a zero denominator, the clamp gives 0 or
                    // 1 and the sampled value is just an end point. Example: start 0, control 10
                    // and end 0 give t = 0.5 and outterX = 5.
                    var tx = System.Math.Max(System.Math.Min(this._quadraticExtremumParameter(x, cpx, quadraticCurveToX), 1), 0);
                    var outterX = this._quadraticValue(x, cpx, quadraticCurveToX, tx);

                    var ty = System.Math.Max(System.Math.Min(this._quadraticExtremumParameter(y, cpy, quadraticCurveToY), 1), 0);
                    var outterY = this._quadraticValue(y, cpy, quadraticCurveToY, ty);

                    var left = Math.min(new double[] { x, quadraticCurveToX, outterX });
                    var width = Math.max(new double[] { x, quadraticCurveToX, outterX }) - left;
                    var top = Math.min(new double[] { y, quadraticCurveToY, outterY });
                    var height = Math.max(new double[] { y, quadraticCurveToY, outterY }) - top;

                    IRectangle quadraticCurveBoundRectangle = new _Rectangle(left, top, width, height);
                    result = result == null ? quadraticCurveBoundRectangle : _RectangleUtility._unionOfRectangles(quadraticCurveBoundRectangle, result);

                    x = quadraticCurveToX;
                    y = quadraticCurveToY;
                }

                else if (command.type == PathCommandType.Arc)
                {
                    var theArcCommand = command as IArcPathCommand;
                    // One matrix is taken per arc; when it is null, the arc adds nothing to the
                    // bounds, though the current point still moves to the arc's end below.
                    var matrix = ArrayExtension.shift(matrixList);
                    if (matrix != null)
                    {
                        // Only the radius and the angles come from the converted command, and its
                        // center is not used here, so the matrix alone must place and shape the
                        // arc.
                        var theCanvasArcCommand = _PathCommandUtility._toCanvasArcPathCommand(theArcCommand, x, y);
                        var rx = theCanvasArcCommand.rx;
                        var ry = theCanvasArcCommand.ry;
                        // The larger radius sizes the circle whose points are later transformed by
                        // the matrix.
                        var r = rx > ry ? rx : ry;
                        // A canvas flag of 1 maps to false here, and in that case the start and
                        // end angles are swapped before bounding.
                        var counterclockwise = theCanvasArcCommand.counterclockwise == 1 ? false : true;
                        var startAngle = theCanvasArcCommand.startAngle;
                        // endAngle is start plus sweep, so a negative sweep puts it below
                        // startAngle.
                        var endAngle = theCanvasArcCommand.startAngle + theCanvasArcCommand.sweepAngle;

                        // A NaN radius or angle skips the arc's bounds entirely instead of feeding
                        // NaN into the rectangle.
                        if (!double.IsNaN(r) && !double.IsNaN(startAngle) && !double.IsNaN(endAngle))
                        {
                            if (!counterclockwise)
                            {
                                var temp = startAngle;
                                startAngle = endAngle;
                                endAngle = temp;
                            }

                            if (matrix != null)
                            {
                                result = this._includeArcBounds(r, startAngle, endAngle, matrix, result);
                            }
                        }
                    }

                    // The current point follows the arc command's own end point, not the
                    // transformed geometry; both coordinates must have values, since
                    // Nullable.Value throws otherwise.
                    var endX = _PathCommandUtility._getCommandEndPointXCoordinate(theArcCommand);
                    var endY = _PathCommandUtility._getCommandEndPointYCoordinate(theArcCommand);

                    x = endX.Value;
                    y = endY.Value;
                }

                else if (command.type == PathCommandType.ClosePath)
                {
                    // ClosePath adds no point, because its MoveTo already included the subpath
                    // start, but it resets the current point so the next segment starts there.
                    x = lastX;
                    y = lastY;
                }
            }
            return result;
        }

        /// <summary>
        /// Bounds a path on its own, building a matrix for each arc from the arc's radii and
        /// rotation and from the center found by converting the arc to canvas form relative to the
        /// current point.
        /// </summary>
        public IRectangle _buildPathBoundRectangle(IPath path)
        {
            IRectangle result = null;
            double x = 0;
            double y = 0;
            double lastX = 0;
            double lastY = 0;
            foreach (IPathCommand command in path.commands)
            {
                if (command.type == PathCommandType.MoveTo)
                {
                    var moveToCommand = command as IMoveToPathCommand;
                    var moveToX = moveToCommand.x;
                    var moveToY = moveToCommand.y;

                    result = this._includePoint(result, moveToX, moveToY);

                    x = lastX = moveToX;
                    y = lastY = moveToY;
                }
                else if (command.type == PathCommandType.LineTo)
                {
                    var lineToCommand = command as ILineToPathCommand;
                    var lineToX = lineToCommand.x;
                    var lineToY = lineToCommand.y;

                    result = this._includePoint(result, lineToX, lineToY);

                    x = lineToX;
                    y = lineToY;
                }
                else if (command.type == PathCommandType.CurveTo)
                {
                    var curveToCommand = command as ICurveToPathCommand;
                    var cpx1 = curveToCommand.cpx1;
                    var cpy1 = curveToCommand.cpy1;
                    var cpx2 = curveToCommand.cpx2;
                    var cpy2 = curveToCommand.cpy2;
                    var curveToX = curveToCommand.x;
                    var curveToY = curveToCommand.y;

                    var maxX = double.MinValue;
                    var minX = double.MaxValue;
                    var acount1 = this._findCubicExtremumParameters(x, cpx1, cpx2, curveToX, _xRoots);
                    for (var i = 0; i < acount1; i++)
                    {
                        var t = this._cubicValue(x, cpx1, cpx2, curveToX, _xRoots[i]);
                        maxX = System.Math.Max(t, maxX);
                        minX = System.Math.Min(t, minX);
                    }

                    var maxY = double.MinValue;
                    var minY = double.MaxValue;
                    var acount2 = this._findCubicExtremumParameters(y, cpy1, cpy2, curveToY, _yRoots);
                    for (var i = 0; i < acount2; i++)
                    {
                        var t = this._cubicValue(y, cpy1, cpy2, curveToY, _yRoots[i]);
                        maxY = System.Math.Max(t, maxY);
                        minY = System.Math.Min(t, minY);
                    }

                    var left = Math.min(new double[] { x, curveToX, minX });
                    var width = Math.max(new double[] { x, curveToX, maxX }) - left;
                    var top = Math.min(new double[] { y, curveToY, minY });
                    var height = Math.max(new double[] { y, curveToY, maxY }) - top;

                    IRectangle curveBoundRectangle = new _Rectangle(left, top, width, height);
                    result = result == null ? curveBoundRectangle : _RectangleUtility._unionOfRectangles(curveBoundRectangle, result);

                    x = curveToX;
                    y = curveToY;
                }
                else if (command.type == PathCommandType.QuadraticCurveTo)
                {
                    var quadraticCurveToCommand = command as IQuadraticCurveToPathCommand;
                    var cpx = quadraticCurveToCommand.cpx;
                    var cpy = quadraticCurveToCommand.cpy;
                    var quadraticCurveToX = quadraticCurveToCommand.x;
                    var quadraticCurveToY = quadraticCurveToCommand.y;

                    var tx = System.Math.Max(System.Math.Min(this._quadraticExtremumParameter(x, cpx, quadraticCurveToX), 1), 0);
                    var outterX = this._quadraticValue(x, cpx, quadraticCurveToX, tx);

                    var ty = System.Math.Max(System.Math.Min(this._quadraticExtremumParameter(y, cpy, quadraticCurveToY), 1), 0);
                    var outterY = this._quadraticValue(y, cpy, quadraticCurveToY, ty);

                    var left = Math.min(new double[] { x, quadraticCurveToX, outterX });
                    var width = Math.max(new double[] { x, quadraticCurveToX, outterX }) - left;
                    var top = Math.min(new double[] { y, quadraticCurveToY, outterY });
                    var height = Math.max(new double[] { y, quadraticCurveToY, outterY }) - top;

                    IRectangle quadraticCurveBoundRectangle = new _Rectangle(left, top, width, height);
                    result = result == null ? quadraticCurveBoundRectangle : _RectangleUtility._unionOfRectangles(quadraticCurveBoundRectangle, result);

                    x = quadraticCurveToX;
                    y = quadraticCurveToY;
                }
                else if (command.type == PathCommandType.Arc)
                {
                    var theArcCommand = command as IArcPathCommand;
                    var rotation = theArcCommand.rotation;
                    var rx = theArcCommand.rx;
                    var ry = theArcCommand.ry;
                    // x1 and y1 squash a circle of radius max(rx, ry) into the ellipse. For
                    // example, rx = 10 and ry = 5 give x1 = 1, y1 = 0.5 and r = 10, which is a 10
                    // by 5 ellipse; equal radii give 1 and 1.
                    var x1 = rx < ry ? rx / ry : 1;
                    var y1 = rx > ry ? ry / rx : 1;
                    var theCanvasArcCommand = _PathCommandUtility._toCanvasArcPathCommand(theArcCommand, x, y);
                    var r = rx > ry ? rx : ry;
                    var counterclockwise = theCanvasArcCommand.counterclockwise == 1 ? false : true;
                    var startAngle = theCanvasArcCommand.startAngle;
                    var endAngle = theCanvasArcCommand.startAngle + theCanvasArcCommand.sweepAngle;

                    // Any NaN in the scale, rotation or center skips the arc's bounds, though the
                    // current point is still advanced below.
                    if (!double.IsNaN(x1) && !double.IsNaN(y1) && !double.IsNaN(rotation) && !double.IsNaN(theCanvasArcCommand.cx) && !double.IsNaN(theCanvasArcCommand.cy))
                    {
                        // Combines the ellipse scale, the arc's rotation and a translation to the
                        // arc center, so points of the origin-centered circle map into path
                        // coordinates.
                        var matrix = new Matrix(null);
                        matrix.scale(x1, y1);
                        matrix.rotate(rotation, null);
                        matrix.translate(theCanvasArcCommand.cx, theCanvasArcCommand.cy);
                        if (!double.IsNaN(r) && !double.IsNaN(startAngle) && !double.IsNaN(endAngle))
                        {
                            if (!counterclockwise)
                            {
                                var temp = startAngle;
                                startAngle = endAngle;
                                endAngle = temp;
                            }
                            result = this._includeArcBounds(r, startAngle, endAngle, matrix, result);
                        }

                    }

                    var endX = _PathCommandUtility._getCommandEndPointXCoordinate(theArcCommand);
                    var endY = _PathCommandUtility._getCommandEndPointYCoordinate(theArcCommand);

                    x = endX.Value;
                    y = endY.Value;
                }
                else if (command.type == PathCommandType.ClosePath)
                {
                    x = lastX;
                    y = lastY;
                }
            }
            return result;
        }

        /// <summary>
        /// Grows rect to cover (x, y) and returns it. A null rect becomes a zero-size rectangle at
        /// the point; otherwise the passed instance is changed in place, so anyone holding it sees
        /// the growth. Example: left 0, width 10 and x = -5 give left -5 and width 15.
        /// </summary>
        IRectangle _includePoint(IRectangle rect, double x, double y)
        {

            if (rect == null)
            {
                return new _Rectangle(x, y, 0.0, 0.0);
            }
            if (x < rect.left)
            {
                // The right edge is read before left changes, so it stays fixed while width is
                // recomputed from it.
                var right = rect.right;
                rect.left = x;
                rect.width = right - x;
            }
            else if (x > rect.right)
            {
                rect.width += x - rect.right;
            }
            if (y < rect.top)
            {
                var bottom = rect.bottom;
                rect.top = y;
                rect.height = bottom - y;
            }
            else if (y > rect.bottom)
            {
                rect.height += y - rect.bottom;
            }
            return rect;
        }
        /// <summary>
        /// Finds the parameters in [0, 1] where the derivative of a one-dimensional cubic Bezier
        /// with control values p0 to p3 is zero. It writes them to roots from index 0 and returns
        /// how many it counted: 0, 1 or 2. The three coefficients are the expanded derivative a t^2
        /// + b t + c.
        /// </summary>
        double _findCubicExtremumParameters(double p0, double p1, double p2, double p3, List<double> roots)
        {
            var linearCoefficient = 6.0 * p2 - 12.0 * p1 + 6.0 * p0;
            var quadraticCoefficient = 9.0 * p1 + 3.0 * p3 - 3.0 * p0 - 9.0 * p2;
            var constantCoefficient = 3.0 * p1 - 3.0 * p0;
            var count = 0;
            // A near-zero t^2 coefficient leaves a linear equation; if the t coefficient is also
            // near zero, the derivative is treated as constant and no parameter is reported.
            if (this._isNearZero(quadraticCoefficient))
            {
                if (!this._isNotNearZero(linearCoefficient))
                {
                    return count;
                }
                var root = -constantCoefficient / linearCoefficient;
                // Roots outside [0, 1] lie beyond the segment and are dropped.
                if (root >= 0 && root <= 1)
                {
                    _Utility._assignValueToArray(roots, count++, root);
                }

                return count;
            }
            var discriminant = linearCoefficient * linearCoefficient - 4 * quadraticCoefficient * constantCoefficient;
            if (this._isNearZero(discriminant))
            {
                _Utility._assignValueToArray(roots, 0, -linearCoefficient / (2.0 * quadraticCoefficient));
                return count;
            }
            // This also returns 0 for a NaN discriminant, since any comparison with NaN is false.
            if (!(discriminant > 0))
            {
                return count;
            }
            var sqrtDiscriminant = Math.sqrt(discriminant);
            var root1 = (-linearCoefficient + sqrtDiscriminant) / (2.0 * quadraticCoefficient);
            var root2 = (-linearCoefficient - sqrtDiscriminant) / (2.0 * quadraticCoefficient);
            if (root1 >= 0 && root1 <= 1)
            {
                _Utility._assignValueToArray(roots, count++, root1);
            }
            if (root2 >= 0 && root2 <= 1)
            {
                _Utility._assignValueToArray(roots, count++, root2);
            }
            return count;
        }
        /// <summary>
        /// Evaluates u^3 p0 + 3 u^2 t p1 + 3 u t^2 p2 + t^3 p3 with u = 1 - t, factored to share
        /// u^2 and t^2; t = 0 gives p0 and t = 1 gives p3.
        /// </summary>
        double _cubicValue(double p0, double p1, double p2, double p3, double t)
        {
            var u = (1 - t);
            return u * u * (u * p0 + 3 * t * p1) + t * t * (t * p3 + 3 * u * p2);
        }
        /// <summary>
        /// True only for values strictly inside (-epsilon, epsilon); NaN gives false.
        /// </summary>
        bool _isNearZero(double value)
        {
            if (value > -this._epsilon)
                return value < this._epsilon;
            return false;
        }
        /// <summary>
        /// True only when the magnitude exceeds epsilon, so a value of exactly plus or minus
        /// epsilon, or NaN, is neither near zero nor not near zero.
        /// </summary>
        bool _isNotNearZero(double value)
        {
            if (value > this._epsilon)
                return true;
            return value < -this._epsilon;
        }

        /// <summary>
        /// Solves the quadratic Bezier derivative for zero: t = (p0 - p1) / (p0 - 2 p1 + p2). A
        /// zero denominator means the derivative is constant, so double.MaxValue is returned, which
        /// the callers clamp to 1.
        /// </summary>
        double _quadraticExtremumParameter(double p0, double p1, double p2)
        {
            var denominator = p0 + p2 - (2 * p1);
            if (denominator == 0)
            {
                return double.MaxValue;
            }
            return (p0 - p1) / denominator;
        }
        /// <summary>
        /// Evaluates u^2 p0 + 2 u t p1 + t^2 p2 with u = 1 - t.
        /// </summary>
        double _quadraticValue(double p0, double p1, double p2, double t)
        {
            var u = 1 - t;
            return u * (u * p0 + 2 * t * p1) + t * t * p2;
        }
        /// <summary>
        /// Shared default instance; its only instance state is the read-only epsilon, while the
        /// root buffers are static.
        /// </summary>
        public static readonly IPathBoundRectangleBuilder _defaultPathBoundRectangleBuilder = new _PathBoundRectangleBuilder();
        readonly double _epsilon;

        /// <summary>
        /// Bounds an arc of an origin-centered circle of the given radius, from startAngle to
        /// endAngle, after mapping it through matrix. The start and end points are always included.
        /// Each of the four axis points (radius, 0), (0, radius), (-radius, 0) and (0, -radius) is
        /// added when the tests below pass for the end point; the quadrant of the untransformed
        /// start point chooses which tests apply. The tests run on untransformed points, and the
        /// matrix then decides where those points land.
        /// </summary>
        IRectangle _includeArcBounds(double radius, double startAngle, double endAngle, IMatrix matrix, IRectangle rect)
        {
            var start = new _Point(radius * Math.cos(startAngle), radius * Math.sin(startAngle));
            var end = new _Point(radius * Math.cos(endAngle), radius * Math.sin(endAngle));
            var pointAt90 = new _Point(0, radius);
            var pointAt180 = new _Point(-radius, 0);
            var pointAt270 = new _Point(0, -radius);
            var pointAt0 = new _Point(radius, 0);

            var transformedStart = matrix.transformPoint(start.x, start.y);
            var transformedEnd = matrix.transformPoint(end.x, end.y);
            var transformedAt90 = matrix.transformPoint(pointAt90.x, pointAt90.y);
            var transformedAt180 = matrix.transformPoint(pointAt180.x, pointAt180.y);
            var transformedAt270 = matrix.transformPoint(pointAt270.x, pointAt270.y);
            var transformedAt0 = matrix.transformPoint(pointAt0.x, pointAt0.y);

            rect = this._includePoint(rect, transformedStart.x, transformedStart.y);
            rect = this._includePoint(rect, transformedEnd.x, transformedEnd.y);

            // The branches split the plane by the signs of the start point, so every nonzero start
            // falls into exactly one of them. A zero radius puts start at (0, 0), where no branch
            // runs and only the start and end points are included. This branch covers x > 0 and y
            // >= 0, including the positive x axis.
            if (start.x > 0 && start.y >= 0)
            {
                if (end.x <= 0 || end.y < start.y)
                {
                    rect = this._includePoint(rect, transformedAt90.x, transformedAt90.y);
                }

                if (end.y <= 0 || end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt180.x, transformedAt180.y);
                }

                if (end.x >= 0 && end.y <= 0 || end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt270.x, transformedAt270.y);
                }

                if (end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt0.x, transformedAt0.y);
                }
            }
            else if (start.x <= 0 && start.y > 0)
            {
                if (end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt90.x, transformedAt90.y);
                }

                if (end.y <= 0 || end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt180.x, transformedAt180.y);
                }

                if (end.x >= 0 || end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt270.x, transformedAt270.y);
                }

                if (end.x >= 0 && end.y >= 0 || end.x > start.x && end.y >= 0)
                {
                    rect = this._includePoint(rect, transformedAt0.x, transformedAt0.y);
                }
            }
            else if (start.x < 0 && start.y <= 0)
            {
                if (end.x <= 0 && end.y > start.y)
                {
                    rect = this._includePoint(rect, transformedAt90.x, transformedAt90.y);
                }

                if (end.y <= 0 && end.x < start.x)
                {
                    rect = this._includePoint(rect, transformedAt180.x, transformedAt180.y);
                }

                if (end.x >= 0 || end.x <= 0 && end.y > start.y)
                {
                    rect = this._includePoint(rect, transformedAt270.x, transformedAt270.y);
                }

                if (end.y >= 0 || end.y <= 0 && end.x < start.x)
                {
                    rect = this._includePoint(rect, transformedAt0.x, transformedAt0.y);
                }
            }
            else if (start.x >= 0 && start.y < 0)
            {
                if (end.x <= 0 || end.y < 0 && end.x < start.x)
                {
                    rect = this._includePoint(rect, transformedAt90.x, transformedAt90.y);
                }

                if (end.y <= 0 && end.x < start.x)
                {
                    rect = this._includePoint(rect, transformedAt180.x, transformedAt180.y);
                }

                if (end.x >= 0 && end.y < start.y)
                {
                    rect = this._includePoint(rect, transformedAt270.x, transformedAt270.y);
                }

                if (end.y >= 0 || end.y < 0 && end.x < start.x)
                {
                    rect = this._includePoint(rect, transformedAt0.x, transformedAt0.y);
                }
            }

            // The result is the same instance grown by _includePoint, or a new one when rect was
            // null.
            return rect;

        }
    }

}
