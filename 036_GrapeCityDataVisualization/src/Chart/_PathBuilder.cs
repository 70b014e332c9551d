/*
 * Builds chart outline paths (polygons, circular arcs and ring segments) as lists of path commands
 * made by the shared command builder, which are then wrapped into a path object through the shared
 * default builder. An SVG-style expression is first parsed into commands only to check that it
 * yields at least one, and null is returned otherwise. The arc and ring builders clamp a full turn
 * to just under two pi and add a close command so that the shape still joins up.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PathBuilder : IPathBuilder
    {
        /// <summary>
        /// Shared instance that the shape builders below use to wrap their command lists into a
        /// path.
        /// </summary>
        public static readonly IPathBuilder _defaultPathBuilder = new _PathBuilder();

        public IPath _buildPathFromExpression(string expression)
        {
            // A null expression, or one that parses to no commands, gives null rather than an
            // empty path.
            if (!this._isValidExpression(expression))
            {
                return null;
            }
            return new _SvgPath(expression);
        }

        public IPath _buildPath(List<IPathCommand> commands = null)
        {
            return new _Path(commands);
        }

        /// <summary>
        /// The four corners are joined in the order given and closed, so any quadrilateral works,
        /// not only an axis-aligned one.
        /// </summary>
        public IPath _buildRectangle(IPoint leftTop, IPoint rightTop, IPoint rightBottom, IPoint leftBottom)
        {
            List<IPathCommand> list = new List<IPathCommand>();
            IPathCommandBuilder defaultPathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            list.push(defaultPathCommandBuilder._buildMoveToPathCommand(leftTop.x, leftTop.y));
            list.push(defaultPathCommandBuilder._buildLineToPathCommand(rightTop.x, rightTop.y));
            list.push(defaultPathCommandBuilder._buildLineToPathCommand(rightBottom.x, rightBottom.y));
            list.push(defaultPathCommandBuilder._buildLineToPathCommand(leftBottom.x, leftBottom.y));
            list.push(defaultPathCommandBuilder._buildClosePathCommand());
            return _PathBuilder._defaultPathBuilder._buildPath(list);
        }

        public IPath _buildArc(double cx, double cy, double radius, double startAngle, double sweepAngle)
        {
            bool flag = false;
            // A sweep of a full turn or more, or within 1E-5 of one, is cut to just under two pi
            // so the arc's end stays apart from its start; the close command added later bridges
            // that gap. For example, a sweep of 7.0 becomes about 6.28317.
            if (sweepAngle >= _Utility._PI2 || Math.abs(sweepAngle - _Utility._PI2) <= 1E-5)
            {
                flag = true;
                sweepAngle = _Utility._PI2 - 1E-5;
            }
            IPathCommandBuilder defaultPathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            List<IPathCommand> list = new List<IPathCommand>();
            double x = cx + radius * Math.cos(startAngle);
            double y = cy + radius * Math.sin(startAngle);
            list.push(defaultPathCommandBuilder._buildMoveToPathCommand(x, y));
            // With zero radius only the move command is kept, so the path is a single point.
            if (0.0 != radius)
            {
                // Passed on as 1 for a negative sweep and 0 otherwise.
                bool anticlockwise = sweepAngle < 0.0;
                list.push(defaultPathCommandBuilder._buildCanvasArcToPathCommand(radius, radius, 0.0, cx, cy, startAngle, sweepAngle, anticlockwise ? 1 : 0));
            }
            if (flag)
            {
                list.push(defaultPathCommandBuilder._buildClosePathCommand());
            }
            return _PathBuilder._defaultPathBuilder._buildPath(list);
        }

        public IPath _buildDonutSegment(double cx, double cy, double radius, double innerRadius, double startAngle, double sweepAngle)
        {
            bool flag = false;
            if (sweepAngle >= _Utility._PI2 || Math.abs(sweepAngle - _Utility._PI2) <= 1E-5)
            {
                flag = true;
                sweepAngle = _Utility._PI2 - 1E-5;
            }
            double num = startAngle + sweepAngle;
            IPathCommandBuilder defaultPathCommandBuilder = _PathCommandBuilder._defaultPathCommandBuilder;
            _Point point = new _Point(cx, cy);
            point.x += radius * Math.cos(startAngle);
            point.y += radius * Math.sin(startAngle);
            List<IPathCommand> list = new List<IPathCommand>();
            list.push(defaultPathCommandBuilder._buildMoveToPathCommand(point.x, point.y));
            if (0.0 != radius)
            {
                bool anticlockwise = sweepAngle < 0.0;
                list.push(defaultPathCommandBuilder._buildCanvasArcToPathCommand(radius, radius, 0.0, cx, cy, startAngle, sweepAngle, anticlockwise ? 1 : 0));
            }
            // For radius 10, inner radius 5, centre (0,0), start 0 and sweep pi/2: move to (10,0),
            // outer arc to angle pi/2, line to about (0,5), inner arc back to angle 0, then close.
            if (radius != innerRadius)
            {
                _Point point2 = new _Point(cx, cy);
                point2.x += innerRadius * Math.cos(num);
                point2.y += innerRadius * Math.sin(num);
                // For a full ring the inner circle starts with a move rather than a line, so no
                // radial edge joins the two circles and no close command is added.
                if (flag)
                {
                    list.push(defaultPathCommandBuilder._buildMoveToPathCommand(point2.x, point2.y));
                }
                else
                {
                    list.push(defaultPathCommandBuilder._buildLineToPathCommand(point2.x, point2.y));
                }
                // True when the sweep is positive, since the inner arc runs back the opposite way.
                bool anticlockwise2 = -sweepAngle < 0.0;
                // With a zero inner radius the line to the centre is kept and the arc is skipped,
                // giving a pie slice.
                if (0.0 != innerRadius)
                {
                    list.push(defaultPathCommandBuilder._buildCanvasArcToPathCommand(innerRadius, innerRadius, 0.0, cx, cy, num, -sweepAngle, anticlockwise2 ? 1 : 0));
                }
                if (!flag)
                {
                    list.push(defaultPathCommandBuilder._buildClosePathCommand());
                }
            }
            else if (flag)
            {
                list.push(defaultPathCommandBuilder._buildClosePathCommand());
            }
            return _PathBuilder._defaultPathBuilder._buildPath(list);
        }

        private bool _isValidExpression(string expression)
        {
            if (expression == null)
            {
                return false;
            }
            List<IPathCommand> list = _PathCommandBuilder._defaultPathCommandBuilder._buildPathCommands(expression);
            if (list == null || list.Count == 0)
            {
                return false;
            }
            return true;
        }
    }
}
