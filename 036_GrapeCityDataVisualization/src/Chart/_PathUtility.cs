/*
 * Builds chart path geometry and samples it back into points. The shape helpers turn rectangles,
 * rounded rectangles, rounded donut segments, polylines, polygons and circular arcs into lists of
 * commands made by the default command builder. Those lists go to the default path builder.
 * _createPtsFromPath goes the other way: _getTotalLengths gives a weighted length for each
 * command, _getPerPathCommandLerps turns those lengths into a sample count per command, and each
 * command is then interpolated from the running current point, with arcs sampled by
 * _handleCurveOfArc. Every member is static and no state is kept between calls.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PathUtility
    {
        /// <summary>
        /// Returns a closed path tracing the rectangle from the top edge, then down the right, back
        /// along the bottom and up the left. Each corner is replaced by a quadratic curve whose
        /// control point is the sharp corner. Returns null when there is nothing to round, so
        /// callers must handle a null result.
        /// </summary>
        public static IPath _buildRectangleWithBorderRadius(double x, double y, double w, double h, IBorderRadiusOption borderRadius)
        {
            // A zero width or height yields null rather than a degenerate path; negative sizes are
            // not rejected here.
            if (borderRadius == null || w == 0 || h == 0) return null;
            if (_BorderRadiusExtension._isValueEmpty(borderRadius.horizontalRadius) && _BorderRadiusExtension._isValueEmpty(borderRadius.verticalRadius))
            {
                return null;
            }
            // baseValue is computed once from both dimensions and passed to every corner
            // conversion, so all eight radii are scaled by the same ratio.
            double baseValue = _BorderRadiusExtension._ratioOfConvertPercentageToPixel(borderRadius, w, h);
            double leftTopH = 0, rightTopH = 0, leftBottomH = 0, rightBottomH = 0, leftTopV = 0, rightTopV = 0, leftBottomV = 0, rightBottomV = 0;
            IPathCommandBuilder pathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> pathCommands = new List<IPathCommand>();
            // Horizontal radii resolve against the width w and vertical radii against the height
            // h, so each corner can be elliptical. For example, topLeft 10 horizontal and 20
            // vertical starts the path at (x + 10, y) and ends the left edge at (x, y + 20).
            leftTopH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topLeft, w, baseValue);
            leftTopV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topLeft, h, baseValue);
            pathCommands.push(pathCommandBuilder._buildMoveToPathCommand(x + leftTopH, y, false));
            rightTopH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topRight, w, baseValue);
            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(x + w - rightTopH, y, false));
            rightTopV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topRight, h, baseValue);
            // With the control point at the sharp corner (x + w, y), the curve leaves along the
            // top edge and arrives along the right edge, which gives a smooth corner; a zero
            // radius collapses the curve onto the corner.
            pathCommands.push(pathCommandBuilder._buildQuadraticCurveToPathCommand(x + w, y, x + w, y + rightTopV, false));
            rightBottomV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomRight, h, baseValue);
            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(x + w, y + h - rightBottomV, false));
            rightBottomH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomRight, w, baseValue);
            pathCommands.push(pathCommandBuilder._buildQuadraticCurveToPathCommand(x + w, y + h, x + w - rightBottomH, y + h, false));
            leftBottomH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomLeft, w, baseValue);
            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(x + leftBottomH, y + h, false));
            leftBottomV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomLeft, h, baseValue);
            pathCommands.push(pathCommandBuilder._buildQuadraticCurveToPathCommand(x, y + h, x, y + h - leftBottomV, false));
            // The left edge stops where the top-left curve begins, and that curve returns to the
            // move-to point, so the outline ends exactly where it started.
            pathCommands.push(pathCommandBuilder._buildLineToPathCommand(x, y + leftTopV, false));
            pathCommands.push(pathCommandBuilder._buildQuadraticCurveToPathCommand(x, y, x + leftTopH, y, false));
            pathCommands.push(pathCommandBuilder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        /// <summary>
        /// Treats the annular sector as a rectangle: its horizontal axis is the radial thickness
        /// and its vertical axis is the arc length along the mid radius, and the same corner logic
        /// as the rectangle version is applied. Angles go straight into Math.cos and Math.sin, so
        /// they are radians. Returns null when there is nothing to round.
        /// </summary>
        public static IPath _buildDonutSegmentWithBorderRadius(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle, IBorderRadiusOption borderRadius)
        {
            // For example, radius 100, innerRadius 50 and sweep π/2 give middleRadius 75,
            // linearDistance ≈ 117.8 and linearWidth 50.
            double middleRadius = (radius + innerRadius) * 0.5;
            double linearDistance = middleRadius * sweepAngle;
            double linearWidth = radius - innerRadius;
            // A zero thickness or zero sweep yields null instead of a path.
            if (borderRadius == null || linearWidth == 0 || linearDistance == 0) return null;
            if (_BorderRadiusExtension._isValueEmpty(borderRadius.horizontalRadius) && _BorderRadiusExtension._isValueEmpty(borderRadius.verticalRadius))
            {
                return null;
            }
            // Thickness and arc length take the roles of w and h, so percentage radii resolve
            // against them.
            double baseValue = _BorderRadiusExtension._ratioOfConvertPercentageToPixel(borderRadius, linearWidth, linearDistance);
            // Corner mapping: topLeft is the outer corner on the end ray, topRight the inner
            // corner on the end ray, bottomRight the inner corner on the start ray and bottomLeft
            // the outer corner on the start ray.
            double leftTopH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topLeft, linearWidth, baseValue);
            double leftTopV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topLeft, linearDistance, baseValue);
            double rightTopH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.topRight, linearWidth, baseValue);
            double rightTopV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.topRight, linearDistance, baseValue);
            double rightBottomH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomRight, linearWidth, baseValue);
            double rightBottomV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomRight, linearDistance, baseValue);
            double leftBottomH = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.horizontalRadius.bottomLeft, linearWidth, baseValue);
            double leftBottomV = _BorderRadiusExtension._getCssPixelValueWithRatio(borderRadius.verticalRadius.bottomLeft, linearDistance, baseValue);

            double endAngle = startAngle + sweepAngle;
            // Vertical radii are arc lengths and become angle offsets when divided by
            // middleRadius. For example, leftTopV 10 with middleRadius 75 moves the outer arc's
            // end back by about 0.133 rad from endAngle. The same offset therefore covers less
            // distance on the inner circle and more on the outer one.
            double outerEndAngle = startAngle + (linearDistance - leftTopV) / middleRadius;
            double innerEndAngle = startAngle + (linearDistance - rightTopV) / middleRadius;
            double outerStartAngle = startAngle + leftBottomV / middleRadius;
            double innerStartAngle = startAngle + rightBottomV / middleRadius;
            IPathCommandBuilder builder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> pathCommands = new List<IPathCommand>();

            // end side
            _Point outerEnd = new _Point(cx, cy);
            // The path starts on the end ray, inset from the outer edge by the top-left horizontal
            // radius.
            outerEnd.x += (radius - leftTopH) * Math.cos(endAngle);
            outerEnd.y += (radius - leftTopH) * Math.sin(endAngle);
            pathCommands.push(builder._buildMoveToPathCommand(outerEnd.x, outerEnd.y, false));

            _Point innerEnd = new _Point(cx, cy);
            innerEnd.x += (innerRadius + rightTopH) * Math.cos(endAngle);
            innerEnd.y += (innerRadius + rightTopH) * Math.sin(endAngle);
            // A straight line runs inward along the end ray, stopping short of the inner circle by
            // the top-right horizontal radius.
            pathCommands.push(builder._buildLineToPathCommand(innerEnd.x, innerEnd.y, false));

            _Point innerEndCorner = new _Point(cx, cy);
            innerEndCorner.x += innerRadius * Math.cos(endAngle);
            innerEndCorner.y += innerRadius * Math.sin(endAngle);

            _Point innerArcStart = new _Point(cx, cy);
            innerArcStart.x += innerRadius * Math.cos(innerEndAngle);
            innerArcStart.y += innerRadius * Math.sin(innerEndAngle);
            // The control point is the sharp inner corner on the end ray, and the curve lands on
            // the inner circle at innerEndAngle, where the inner arc begins.
            pathCommands.push(builder._buildQuadraticCurveToPathCommand(innerEndCorner.x, innerEndCorner.y, innerArcStart.x, innerArcStart.y, false));

            // inner arc
            if (innerRadius != 0)
            {
                // The inner arc runs back from the end side to the start side. For a positive
                // sweep this difference is negative, so the counterclockwise flag becomes 1.
                double innerSweepAngle = innerStartAngle - innerEndAngle;
                int innerCounterclockwise = innerSweepAngle < 0 ? 1 : 0;
                pathCommands.push(builder._buildCanvasArcToPathCommand(innerRadius, innerRadius, 0, cx, cy, innerEndAngle, innerSweepAngle, innerCounterclockwise));
            }

            // start side
            _Point innerStartCorner = new _Point(cx, cy);
            // With innerRadius 0 (a pie slice) there is no inner arc, and this corner, like the
            // end-side one, has the center as both control point and curve end.
            innerStartCorner.x += innerRadius * Math.cos(startAngle);
            innerStartCorner.y += innerRadius * Math.sin(startAngle);

            _Point innerStart = new _Point(cx, cy);
            innerStart.x += (innerRadius + rightBottomH) * Math.cos(startAngle);
            innerStart.y += (innerRadius + rightBottomH) * Math.sin(startAngle);
            // This curve turns the inner start corner and ends on the start ray, inset by the
            // bottom-right horizontal radius.
            pathCommands.push(builder._buildQuadraticCurveToPathCommand(innerStartCorner.x, innerStartCorner.y, innerStart.x, innerStart.y, false));

            _Point outerStart = new _Point(cx, cy);
            outerStart.x += (radius - leftBottomH) * Math.cos(startAngle);
            outerStart.y += (radius - leftBottomH) * Math.sin(startAngle);
            // A straight line runs outward along the start ray, stopping short of the outer edge
            // by the bottom-left horizontal radius.
            pathCommands.push(builder._buildLineToPathCommand(outerStart.x, outerStart.y, false));

            _Point outerStartCorner = new _Point(cx, cy);
            outerStartCorner.x += radius * Math.cos(startAngle);
            outerStartCorner.y += radius * Math.sin(startAngle);

            _Point outerArcStart = new _Point(cx, cy);
            outerArcStart.x += radius * Math.cos(outerStartAngle);
            outerArcStart.y += radius * Math.sin(outerStartAngle);
            pathCommands.push(builder._buildQuadraticCurveToPathCommand(outerStartCorner.x, outerStartCorner.y, outerArcStart.x, outerArcStart.y, false));

            // outer arc
            if (radius != 0)
            {
                // The outer arc runs forward from outerStartAngle to outerEndAngle, opposite to
                // the inner arc, so the outline keeps one direction of travel all the way round.
                double outerSweepAngle = outerEndAngle - outerStartAngle;
                int outerCounterclockwise = outerSweepAngle < 0 ? 1 : 0;
                pathCommands.push(builder._buildCanvasArcToPathCommand(radius, radius, 0, cx, cy, outerStartAngle, outerSweepAngle, outerCounterclockwise));
            }

            _Point outerEndCorner = new _Point(cx, cy);
            outerEndCorner.x += radius * Math.cos(endAngle);
            outerEndCorner.y += radius * Math.sin(endAngle);
            // The last corner curve ends on outerEnd, the move-to point, before the close command.
            pathCommands.push(builder._buildQuadraticCurveToPathCommand(outerEndCorner.x, outerEndCorner.y, outerEnd.x, outerEnd.y, false));

            pathCommands.push(builder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        public static IPath _buildRectangleShape(IRectangleShape rectangleShape)
        {
            // The center and size give the top-left corner. For example, center (10, 10) and size
            // 4 × 6 give (8, 7), and the path runs to (12, 7), (12, 13) and (8, 13) before
            // closing.
            double x = rectangleShape.center.x - rectangleShape.size.width / 2;
            double y = rectangleShape.center.y - rectangleShape.size.height / 2;
            double height = rectangleShape.size.height;
            double width = rectangleShape.size.width;

            IPathCommandBuilder builder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> pathCommands = new List<IPathCommand>();

            pathCommands.push(builder._buildMoveToPathCommand(x, y, false));
            pathCommands.push(builder._buildLineToPathCommand(x + width, y, false));
            pathCommands.push(builder._buildLineToPathCommand(x + width, y + height, false));
            pathCommands.push(builder._buildLineToPathCommand(x, y + height, false));
            pathCommands.push(builder._buildClosePathCommand());

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        /// <summary>
        /// Puts every polyline into one open path. Each polyline begins with its own move-to, so
        /// separate lines are not joined, and no close command is added. A polyline with no points
        /// adds nothing, and one with a single point adds only a move-to.
        /// </summary>
        public static IPath _buildLineShapes(List<IPolylineShape> lineShapes)
        {
            IPathCommandBuilder builder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> pathCommands = new List<IPathCommand>();
            foreach (var lineShape in lineShapes)
            {
                List<IPoint> points = lineShape.points;
                for (int i = 0; i < points.Count; i += 1)
                {
                    IPoint point = points[i];
                    if (i == 0)
                    {
                        pathCommands.push(builder._buildMoveToPathCommand(point.x, point.y, false));
                    }
                    else
                    {
                        pathCommands.push(builder._buildLineToPathCommand(point.x, point.y, false));
                    }
                }
            }
            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        public static IPath _buildPolygonShape(IPolygonShape polygonShape)
        {
            IPathCommandBuilder builder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> pathCommands = new List<IPathCommand>();
            List<IPoint> points = polygonShape.points;

            for (int i = 0; i < points.Count; i += 1)
            {
                IPoint point = points[i];
                if (i == 0)
                {
                    pathCommands.push(builder._buildMoveToPathCommand(point.x, point.y, false));
                }
                else
                {
                    pathCommands.push(builder._buildLineToPathCommand(point.x, point.y, false));
                }
            }
            // The close command is added only when there is at least one point, so an empty
            // polygon builds a path from an empty command list.
            if (points.Count > 0)
            {
                pathCommands.push(builder._buildClosePathCommand());
            }

            return _PathBuilder._defaultPathBuilder._buildPath(pathCommands);
        }

        public static IPath _buildArcShape(IArcShape arcShape)
        {
            // Only the equal-radius case goes to _buildArc, with xRadius used as the single
            // radius; when the radii differ, _buildPath receives null instead of a command list.
            if (arcShape.xRadius == arcShape.yRadius)
            {
                return _PathBuilder._defaultPathBuilder._buildArc(arcShape.center.x, arcShape.center.y, arcShape.xRadius, arcShape.startAngle, arcShape.sweepAngle);
            }
            return _PathBuilder._defaultPathBuilder._buildPath(null);
        }

        /// <summary>
        /// Samples a path into a polyline held as parallel x and y lists. globalX and globalY track
        /// the current point, which is where each segment starts. firstX and firstY remember the
        /// subpath start for close commands.
        /// </summary>
        public static IPolyline _createPtsFromPath(IPath path, int size, _Map<PathCommandType, double> pathCommandTypeWeights)
        {
            List<double> ptsX = new List<double>();
            List<double> ptsY = new List<double>();
            List<IPathCommand> commands = path.commands;
            // perCommandLerps is read by index i below, so its entries must line up with commands
            // in the same order _getTotalLengths walks them.
            List<double> perCommandLerps = _getPerPathCommandLerps(commands, size, pathCommandTypeWeights);
            double globalX = 0, globalY = 0, firstX = 0, firstY = 0;

            for (int i = 0; i < commands.Count; i += 1)
            {
                IPathCommand command = commands[i];
                double lerps = perCommandLerps[i];

                var asMoveTo = command as IMoveToPathCommand;
                if (asMoveTo != null)
                {
                    double x = asMoveTo.x;
                    double y = asMoveTo.y;

                    // A move-to emits no points; it only resets both the current point and the
                    // subpath start.
                    globalX = firstX = x;
                    firstY = globalY = y;
                    continue;
                }

                var asLineTo = command as ILineToPathCommand;
                if (asLineTo != null)
                {
                    double x = asLineTo.x;
                    double y = asLineTo.y;

                    // Each axis is interpolated on its own from the current point to the target,
                    // which works because line and Bézier formulas treat x and y independently.
                    // The sampled values are then appended to ptsX and ptsY.
                    var curveLerpX = new _LinearCurveLerp(globalX, x);
                    var curveLerpY = new _LinearCurveLerp(globalY, y);

                    ptsX.push(_CurveLerp._lerpBy(curveLerpX, lerps).toArray());
                    ptsY.push(_CurveLerp._lerpBy(curveLerpY, lerps).toArray());

                    globalX = x;
                    globalY = y;
                    continue;
                }

                var asCurveTo = command as ICurveToPathCommand;

                if (asCurveTo != null)
                {
                    double cp1x = asCurveTo.cpx1;
                    double cp1y = asCurveTo.cpy1;
                    double cp2x = asCurveTo.cpx2;
                    double cp2y = asCurveTo.cpy2;
                    double x = asCurveTo.x;
                    double y = asCurveTo.y;

                    // A cubic Bézier uses, on each axis, the current point, two control points and
                    // the end point.
                    var curveLerpX = new _CubicBezierCurveLerp(globalX, cp1x, cp2x, x);
                    var curveLerpY = new _CubicBezierCurveLerp(globalY, cp1y, cp2y, y);

                    ptsX.push(_CurveLerp._lerpBy(curveLerpX, lerps).toArray());
                    ptsY.push(_CurveLerp._lerpBy(curveLerpY, lerps).toArray());

                    globalX = x;
                    globalY = y;
                    continue;
                }

                var asQuadraticCurveTo = command as IQuadraticCurveToPathCommand;

                if (asQuadraticCurveTo != null)
                {
                    double cpx = asQuadraticCurveTo.cpx;
                    double cpy = asQuadraticCurveTo.cpy;
                    double x = asQuadraticCurveTo.x;
                    double y = asQuadraticCurveTo.y;


                    // A quadratic Bézier uses, on each axis, the current point, one control point
                    // and the end point.
                    var curveLerpX = new _QuadBezierCurveLerp(globalX, cpx, x);
                    var curveLerpY = new _QuadBezierCurveLerp(globalY, cpy, y);

                    ptsX.push(_CurveLerp._lerpBy(curveLerpX, lerps).toArray());
                    ptsY.push(_CurveLerp._lerpBy(curveLerpY, lerps).toArray());

                    globalX = x;
                    globalY = y;
                    continue;
                }

                var asArc = command as IArcPathCommand;

                if (asArc != null)
                {
                    // An arc is converted to center form using the current point, because an arc
                    // given by its end point needs its start to locate the center. Its samples go
                    // into separate lists, which are joined on with concat.
                    var asCanvasArcLike = _PathCommandUtility._toCanvasArcPathCommand(asArc, globalX, globalY);
                    double cx = asCanvasArcLike.cx;
                    double cy = asCanvasArcLike.cy;
                    double rx = asCanvasArcLike.rx;
                    double ry = asCanvasArcLike.ry;
                    int counterclockwise = asCanvasArcLike.counterclockwise;
                    double startAngle = asCanvasArcLike.startAngle;
                    double sweepAngle = asCanvasArcLike.sweepAngle;

                    List<double> arcPtsX = new List<double>();
                    List<double> arcPtsY = new List<double>();
                    double endAngle = startAngle + sweepAngle;
                    _PathUtility._handleCurveOfArc(lerps, arcPtsX, arcPtsY, cx, cy, rx, ry, startAngle, endAngle, counterclockwise);
                    ptsX = ptsX.concat(arcPtsX);
                    ptsY = ptsY.concat(arcPtsY);

                    IPathCommand _command = command;
                    // The new current point is the arc's end as reported by _PathCommandUtility,
                    // not the last sampled point.
                    globalX = (double)_PathCommandUtility._getCommandEndPointXCoordinate(_command, null);
                    globalY = (double)_PathCommandUtility._getCommandEndPointYCoordinate(_command, null);

                    continue;
                }

                var asClose = command as IClosePathCommand;
                if (asClose != null)
                {
                    // A close command emits no points for the segment back to the subpath start;
                    // it only moves the current point there so the next command starts from it.
                    globalX = firstX;
                    globalY = firstY;
                }
            }
            return new _Polyline(ptsX, ptsY);
        }


        /// <summary>
        /// Passes the weighted lengths and size to _CurveLerp._getAppropriateLerpSizes. The result
        /// is used as the sample count for each command, index by index.
        /// </summary>
        static List<double> _getPerPathCommandLerps(List<IPathCommand> commands, int size, _Map<PathCommandType, double> pathCommandTypeWeights)
        {
            List<double> tLengths = _PathUtility._getTotalLengths(commands, pathCommandTypeWeights);
            return _CurveLerp._getAppropriateLerpSizes(size, tLengths);
        }

        /// <summary>
        /// Produces one weighted length per command of the handled kinds. Each length is the
        /// squared straight-line distance from the previous end point to this command's end point,
        /// times the weight for the command type. Curves are measured by their chord, not their
        /// curve length. For example, a line from (0, 0) to (3, 4) with weight 2 scores 25 × 2 =
        /// 50.
        /// </summary>
        static List<double> _getTotalLengths(List<IPathCommand> commands, _Map<PathCommandType, double> pathCommandTypeWeights)
        {

            List<double> lengths = new List<double>();
            int length = commands.Count;
            double lastX = 0, lastY = 0, firstX = 0, firstY = 0;
            for (int i = 0; i < length; i += 1)
            {
                var command = commands[i];
                // The weight is looked up for every command, including move-to and close, even
                // though those two record 0.
                double weight = pathCommandTypeWeights._get(command.type);

                var asMoveTo = command as IMoveToPathCommand;
                // First command is always a moveTo, ignore it's length
                if (asMoveTo != null)
                {
                    double x = asMoveTo.x;
                    double y = asMoveTo.y;

                    // Pushing a one-element array appends that single value to lengths.
                    lengths.push(new double[] { 0 });

                    lastY = firstY = y;
                    lastX = firstX = x;

                    continue;
                }

                var asLineTo = command as ILineToPathCommand;
                if (asLineTo != null)
                {
                    double x = asLineTo.x;
                    double y = asLineTo.y;

                    double dx = Math.pow(x - lastX, 2);
                    double dy = Math.pow(y - lastY, 2);

                    double distance = dx + dy;

                    lengths.push(new[] { distance * weight });

                    lastX = x;
                    lastY = y;

                    continue;
                }

                var asCurveTo = command as ICurveToPathCommand;
                if (asCurveTo != null)
                {
                    double x = asCurveTo.x;
                    double y = asCurveTo.y;

                    double dx = Math.pow(x - lastX, 2);
                    double dy = Math.pow(y - lastY, 2);
                    double distance = dx + dy;

                    lengths.push(new[] { distance * weight });

                    lastX = x;
                    lastY = y;

                    continue;
                }

                var asQuadraticCurveTo = command as IQuadraticCurveToPathCommand;
                if (asQuadraticCurveTo != null)
                {
                    double x = asQuadraticCurveTo.x;
                    double y = asQuadraticCurveTo.y;

                    double dx = Math.pow(x - lastX, 2);
                    double dy = Math.pow(y - lastY, 2);
                    double distance = dx + dy;

                    lengths.push(new[] { distance * weight });

                    lastX = x;
                    lastY = y;

                    continue;
                }

                var asSvgArc = command as ISvgArcPathCommand;
                if (asSvgArc != null)
                {
                    double x = asSvgArc.x;
                    double y = asSvgArc.y;

                    double dx = Math.pow(x - lastX, 2);
                    double dy = Math.pow(y - lastY, 2);
                    double distance = dx + dy;

                    lengths.push(new[] { distance * weight });

                    lastX = x;
                    lastY = y;

                    continue;
                }

                var asCanvasArc = command as ICanvasArcPathCommand;
                if (asCanvasArc != null)
                {
                    var newC = (asCanvasArc as ICanvasArcPathCommand);
                    // A canvas arc stores no end point, so its end is computed from the center,
                    // the radii and the end angle startAngle + sweepAngle.
                    double x = newC.cx + newC.rx * Math.cos((newC.startAngle + newC.sweepAngle));
                    double y = newC.cy + newC.ry * Math.sin((newC.startAngle + newC.sweepAngle));

                    double dx = Math.pow(x - lastX, 2);
                    double dy = Math.pow(y - lastY, 2);
                    double distance = dx + dy;

                    lengths.push(new double[] { distance * weight });

                    lastX = x;
                    lastY = y;

                    continue;
                }

                var asClose = command as IClosePathCommand;
                if (asClose != null)
                {
                    // A close command adds 0 and moves lastX and lastY back to the subpath start,
                    // so the next segment is measured from there.
                    lengths.push(new double[] { 0 });

                    lastX = firstX;
                    lastY = firstY;

                    continue;
                }
            }

            return lengths;
        }

        /// <summary>
        /// Samples an elliptical arc into x_points and y_points. The loop always walks angles
        /// upward with a positive step, and the output is reversed afterwards for counterclockwise
        /// arcs.
        /// </summary>
        static void _handleCurveOfArc(double size, List<double> x_points, List<double> y_points, double cx, double cy, double rx, double ry, double startAngle, double endAngle, double counterclockwise)
        {
            // A size below 1 produces no points at all, not even the end point.
            if (size < 1)
            {
                // size is a minimum value
                return;
            }

            // One sample is reserved for the end point that is appended after the loop.
            size -= 1;

            // With the counterclockwise flag set to 1, the walk starts at endAngle and climbs to
            // startAngle, which expects a negative sweep, as the donut builder supplies. If the
            // walk's start is already above its target, the loop adds nothing and only the target
            // point is produced.
            double direction = counterclockwise == 0 ? startAngle : endAngle;
            double otherDirection = counterclockwise == 0 ? endAngle : startAngle;

            // The step divides the span by size / 2. For example, size 9 becomes 8 after the
            // decrement, a span of π gives a step of π/4, the loop samples 0, π/4, π/2 and 3π/4,
            // and the end point π makes five points in all.
            double angleLength = Math.abs(otherDirection - direction) / (size / 2);
            if (angleLength != 0)
            {
                // If the step is too small to change the angle in floating point, the loop below
                // would never advance; doubling until it does guarantees progress.
                while (direction + angleLength == direction)
                {
                    // angle rad length is too small, progress forcely.
                    angleLength *= 2;
                }
            }

            double EPSILON = 0.00001;
            for (double angle = direction; angle < otherDirection; angle += angleLength)
            {
                // A sample within EPSILON of the target is skipped because the exact target point
                // is appended after the loop, so no near-duplicate last point appears.
                if (Math.abs(angle - otherDirection) < EPSILON) break;
                double cosAngle = Math.cos(angle);
                double sinAngle = Math.sin(angle);

                double x = cosAngle * rx + cx;
                double y = sinAngle * ry + cy;

                x_points.push(x);
                y_points.push(y);
            }

            // push last angle to make last size is exactly `otherDirection`.
            double othterX = cx + rx * Math.cos(otherDirection);
            double otherY = cy + ry * Math.sin(otherDirection);

            x_points.push(othterX);
            y_points.push(otherY);

            // Reversing turns the upward walk of a counterclockwise arc back into start-to-end
            // order, the same order in which the path travels.
            if (counterclockwise == 1 && x_points.Count > 1 && y_points.Count > 1)
            {
                x_points.reverse();
                y_points.reverse();
            }
        }
    }
}
