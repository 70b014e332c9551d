/*
 * Turns an SVG-style path string into a list of path command objects, and also offers public
 * builders that create each command type directly from numbers. _buildPathCommands splits the
 * string into segments and breaks each segment into a command token followed by numbers. It hands
 * groups of those numbers to a private parse method for that command kind. Each parse method
 * converts its strings to doubles, throws a RuntimeError on NaN, and calls the matching public
 * _build method. The list being filled is passed along as shared state: relative commands read
 * their offset from it, and smooth curves read their previous command from it, so every command is
 * pushed before the next one is parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Has no instance fields. All working state lives in the list passed between methods, so one
    /// instance can serve any number of expressions.
    /// </summary>
    public class _PathCommandBuilder : IPathCommandBuilder
    {
        /// <summary>
        /// Shared instance that callers can use instead of constructing their own; it can be reused
        /// because the class keeps no state of its own.
        /// </summary>
        public static readonly IPathCommandBuilder _defaultPathCommandBuilder= new _PathCommandBuilder();


        /// <summary>
        /// Parses the two coordinate strings of a move. Unlike the other parse methods, each NaN
        /// error carries the offending string, and x is checked first, so for "a" and "b" only "a"
        /// is reported. When isRelative equals the compared marker, an offset is read from the
        /// commands already in data and added by _buildMoveToPathCommand; otherwise the offsets
        /// stay 0 and the point is used as given.
        /// </summary>
        private IMoveToPathCommand parseMoveTo(string isRelative, string x, string y, List<IPathCommand> data)
        {
            // Both default to 0, so an absolute command adds nothing when they are passed on.
            double currentX= default(double), currentY = default(double);

            var inOutX = TypeScript.Functions.parseFloat(x);
            var inOutY = TypeScript.Functions.parseFloat(y);
            if (Functions.isNaN(inOutX))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { x });

            }
            if (Functions.isNaN(inOutY))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { y });
            }

            var outIsRelative = false;

            if ((isRelative == cz.j("", 62315)))
            {
                outIsRelative = true;
                currentX= _PathCommandUtility._getPathCommandsCurrentX(data);
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }

            return _buildMoveToPathCommand(inOutX, inOutY, outIsRelative, currentX, currentY);
        }
        /// <summary>
        /// Works like parseMoveTo, but both coordinates are checked in one test and the error
        /// carries no arguments. Example: with an offset of (5,3) read from data, the relative
        /// strings "2" and "4" become a line to (7,7).
        /// </summary>
        private ILineToPathCommand parseLineTo(string isRelative, string x, string y, List<IPathCommand> data)
        {
            double currentX= default(double), currentY = default(double);

            var inOutX = TypeScript.Functions.parseFloat(x);
            var inOutY = TypeScript.Functions.parseFloat(y);
            if (Functions.isNaN(inOutX) || Functions.isNaN(inOutY))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }

            var outIsRelative = false;
            if ((isRelative == cz.j("", 57950)))
            {
                outIsRelative = true;
                currentX = _PathCommandUtility._getPathCommandsCurrentX(data);
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }
            return _buildLineToPathCommand(inOutX, inOutY, outIsRelative, currentX, currentY);
        }
        /// <summary>
        /// Only one number is parsed. Y is always taken from data, for both the absolute and the
        /// relative form, so the line stays at the current height, and only X is offset when
        /// relative. With a current position of (5,3), relative "2" gives (7,3) and absolute "2"
        /// gives (2,3).
        /// </summary>
        private ILineToPathCommand parseHorizontalLineTo(string isRelative, string value, List<IPathCommand> data)
        {
            var currentX = default(double);

            var inN = TypeScript.Functions.parseFloat(value);
            if (Functions.isNaN(inN))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { value });
            }

            var outIsRelative = false;
            // Read unconditionally because the built line needs a Y coordinate even in the
            // absolute form.
            var currentY = _PathCommandUtility._getPathCommandsCurrentY(data);

            if ((isRelative == cz.j("", 59241)))
            {
                outIsRelative = true;
                currentX = _PathCommandUtility._getPathCommandsCurrentX(data);
            }
            
            return _buildHorizontalLineToPathCommand(inN, currentY, outIsRelative, currentX);
        }

        /// <summary>
        /// Mirror of the horizontal case: X always comes from data, and Y is offset only when
        /// relative. With a current position of (5,3), relative "4" gives (5,7) and absolute "4"
        /// gives (5,4).
        /// </summary>
        private ILineToPathCommand parseVerticalLineTo(string isRelative, string value, List<IPathCommand> data)
        {
            var currentY = default(double);

            var inN = TypeScript.Functions.parseFloat(value);
            if (Functions.isNaN(inN))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { value });
            }

            var outIsRelative = false;
            var currentX = _PathCommandUtility._getPathCommandsCurrentX(data);

            if ((isRelative == cz.j("", 60318)))
            {
                outIsRelative = true;
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }

           return _buildVerticalLineToPathCommand(inN, currentX, outIsRelative, currentY);
        }

        /// <summary>
        /// Takes six numbers: two control points and an end point. All six are validated before
        /// anything is built, and in the relative form every one of them is shifted by the same
        /// offset, read once from data.
        /// </summary>
        private ICurveToPathCommand parseCurveTo(string isRelative, string cx1, string cy1, string cx2, string cy2, string ex, string ey, List<IPathCommand> data)
        {
            double currentX= default(double), currentY = default(double);

            var inOutCx1 = TypeScript.Functions.parseFloat(cx1);
            var inOutCy1 = TypeScript.Functions.parseFloat(cy1);
            var inOutCx2 = TypeScript.Functions.parseFloat(cx2);
            var inOutCy2 = TypeScript.Functions.parseFloat(cy2);
            var inOutEx = TypeScript.Functions.parseFloat(ex);
            var inOutEy = TypeScript.Functions.parseFloat(ey);
            if (Functions.isNaN(inOutCx1) || Functions.isNaN(inOutCy1) || Functions.isNaN(inOutCx2) || Functions.isNaN(inOutCy2) || Functions.isNaN(inOutEx) || Functions.isNaN(inOutEy))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }

            var outIsRelative = false;

            if ((isRelative == cz.j("", 59712)))
            {
                outIsRelative = true;
                currentX= (_PathCommandUtility._getPathCommandsCurrentX(data));
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }
            return _buildCurveToPathCommand(inOutCx1, inOutCy1, inOutCx2, inOutCy2, inOutEx, inOutEy, outIsRelative, currentX, currentY);
        }

        /// <summary>
        /// Needs the previous command to derive the first control point, so it reads the last
        /// element of data. The offsets are read whether or not the command is relative, because
        /// the builder falls back to them as the first control point.
        /// </summary>
        private ICurveToPathCommand parseSmoothCurveTo(string isRelative, string cx2, string cy2, string ex, string ey, List<IPathCommand> data)
        {
            var inOutCx2 = TypeScript.Functions.parseFloat(cx2);
            var inOutCy2 = TypeScript.Functions.parseFloat(cy2);
            var inOutEx = TypeScript.Functions.parseFloat(ex);
            var inOutEy = TypeScript.Functions.parseFloat(ey);
            if (Functions.isNaN(inOutCx2) || Functions.isNaN(inOutCy2) || Functions.isNaN(inOutEx) || Functions.isNaN(inOutEy))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }

            // Takes the most recently pushed command, which must already be in data when this is
            // called.
            var lastCommand = data.get(data.Count - 1);
            var outIsRelative = isRelative == cz.j("", 60461);
            var currentX = _PathCommandUtility._getPathCommandsCurrentX(data);
            var currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            return _buildSmoothCurveToPathCommand(inOutCx2, inOutCy2, inOutEx, inOutEy, lastCommand, currentX, currentY, outIsRelative);
        }
        /// <summary>
        /// Takes one control point and an end point; in the relative form all four numbers get the
        /// offset from data.
        /// </summary>
        private IQuadraticCurveToPathCommand parseQuadraticCurveTo(string isRelative, string cx, string cy, string ex, string ey, List<IPathCommand> data)
        {
            double currentX= default(double), currentY = default(double);

            var inOutCx = TypeScript.Functions.parseFloat(cx);
            var inOutCy = TypeScript.Functions.parseFloat(cy);
            var inOutEx = TypeScript.Functions.parseFloat(ex);
            var inOutEy = TypeScript.Functions.parseFloat(ey);
            if (Functions.isNaN(inOutCx) || Functions.isNaN(inOutCy) || Functions.isNaN(inOutEx) || Functions.isNaN(inOutEy))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }

            var outIsRelative = false;

            if ((isRelative == cz.j("", 61202)))
            {
                outIsRelative = true;
                currentX= (_PathCommandUtility._getPathCommandsCurrentX(data));
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }
            return _buildQuadraticCurveToPathCommand(inOutCx, inOutCy, inOutEx, inOutEy, outIsRelative, currentX, currentY);
        }

        /// <summary>
        /// Like parseSmoothCurveTo: the single control point is derived from the last command in
        /// data, and the offsets are always read because they serve as the fallback control point.
        /// </summary>
        private IQuadraticCurveToPathCommand parseSmoothQuadraticCurveTo(string isRelative, string x, string y, List<IPathCommand> data)
        {
            var inOutX = TypeScript.Functions.parseFloat(x);
            var inOutY = TypeScript.Functions.parseFloat(y);
            if (Functions.isNaN(inOutX) || Functions.isNaN(inOutY))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }

            var lastCommand = data.get(data.Count - 1);
            var currentX = _PathCommandUtility._getPathCommandsCurrentX(data);
            var outIsRelative = isRelative == cz.j("", 62339);
            var currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            return _buildSmoothQuadraticCurveToPathCommand(inOutX, inOutY, lastCommand, currentX, currentY, outIsRelative);
        }

        /// <summary>
        /// Takes seven numbers. The two flags are parsed as floats and truncated to int when passed
        /// on, so "1" becomes 1 and "0.9" becomes 0. Only the end point is offset when relative;
        /// the radii and rotation are kept as given.
        /// </summary>
        private ISvgArcPathCommand parseArc(string isRelative, string rx, string ry, string rotation, string largeArcFlag, string sweepFlag, string ex, string ey, List<IPathCommand> data)
        {
            double currentX= default(double), currentY = default(double);

            var inOutArcRx = TypeScript.Functions.parseFloat(rx);
            var inOutArcRy = TypeScript.Functions.parseFloat(ry);
            var inOutArcRotation = TypeScript.Functions.parseFloat(rotation);
            var inOutArcLargeArcFlag = TypeScript.Functions.parseFloat(largeArcFlag);
            var inOutArcSweepFlag = TypeScript.Functions.parseFloat(sweepFlag);
            var inOutEx = TypeScript.Functions.parseFloat(ex);
            var inOutEy = TypeScript.Functions.parseFloat(ey);
            if (Functions.isNaN(inOutArcRx) || Functions.isNaN(inOutArcRy) || Functions.isNaN(inOutArcRotation) || Functions.isNaN(inOutArcLargeArcFlag) || Functions.isNaN(inOutArcSweepFlag) || Functions.isNaN(inOutEx) || Functions.isNaN(inOutEy))
            {
                throw new RuntimeError(ErrorCode._01008_InvalidData, new object[] { });
            }
            var outIsRelative = false;

            if ((isRelative == cz.j("", 63102)))
            {
                outIsRelative = true;
                currentX= _PathCommandUtility._getPathCommandsCurrentX(data);
                currentY = _PathCommandUtility._getPathCommandsCurrentY(data);
            }
            return _buildSvgArcToPathCommand(inOutArcRx, inOutArcRy, inOutArcRotation, (int)inOutArcLargeArcFlag, (int)inOutArcSweepFlag, inOutEx, inOutEy, outIsRelative, (double)(currentX), currentY);
        }
        /// <summary>
        /// Returns null, not an empty list, in four cases: the expression is null or empty, no
        /// segment matches, a segment yields no tokens, or a close command has trailing numbers. In
        /// the last two cases the commands already parsed are discarded as well. Otherwise it
        /// returns the commands in input order.
        /// </summary>
        public List<IPathCommand> _buildPathCommands(string expression)
        {
            if (expression == null || expression == "")
            {
                return null;
            }

            // Splits the expression into segments that each begin with one of the listed letters,
            // optionally preceded by whitespace, and run up to the next such letter. Text before
            // the first letter belongs to no segment. The regex flags come from the second
            // argument.
            var data = expression.match(new RegExp(@"(\s*[mzlhvcsqta]\s*[^mzlhvcsqta]*)", cz.j("", 60316)));
            if ((data == null))
            {
                return null;
            }

            var list = new List<IPathCommand>();
            foreach (var segment in data)
            {
                // Tokenizes a segment into its command letter and numbers with an optional sign,
                // decimal part and exponent. For example, "l10-5.5e1" yields "l", "10" and
                // "-5.5e1". Commas and spaces match nothing, so they only act as separators.
                var parameters = segment.trim().match(new RegExp(@"([mzlhvcsqta]|[-\+]?[0-9]*\.?[0-9]+(?:[eE][-\+]?[0-9]+)?)", cz.j("", 60316)));
                if ((parameters == null || parameters.Count <= 0))
                {
                    return null;
                }

                // The close command must stand alone in its segment. Any number after it makes the
                // whole expression fail with null.
                if ((parameters[0].toLowerCase() == cz.j("", 59157)))
                {
                    parameters.shift();
                    if (parameters.Count > 0)
                    {
                        return null;
                    }

                    var commandZ = _buildClosePathCommand();
                    list.push(commandZ);
                    continue;
                }

                // The first pair of numbers becomes the move. Any further pairs are treated as
                // implicit lines: a line marker is pushed back onto the front of the tokens, and
                // control falls through to the line branch below instead of continuing.
                if ((parameters[0].toLowerCase() == cz.j("", 58733)))
                {
                    var moveCommand = parameters[0];
                    parameters.shift();

                    // With fewer than two numbers nothing is built, and the leftover number
                    // matches none of the later command checks, so the segment adds nothing.
                    if (parameters.Count >= 2)
                    {
                        var moveTo = this.parseMoveTo(moveCommand, parameters[0], parameters[1], list);
                        list.push(moveTo);
                        parameters.splice(0, 2);

                        if (parameters.Count <= 0)
                        {
                            continue;
                        }

                        // The exact move token, not its lowercased form, decides which of two
                        // markers is inserted ahead of the remaining numbers for the line branch
                        // to read.
                        if (moveCommand == cz.j("", 58733))
                        {
                            parameters.unshift(cz.j("", 62387));
                        }
                        else
                        {
                            parameters.unshift(cz.j("", 57617));
                        }
                    }
                }

                // Each pass of the loop consumes one pair. Leftovers smaller than a full group are
                // dropped silently, so "1 2 3" gives one line and "3" is ignored. The push happens
                // inside the loop so that the next relative line takes its offset from the line
                // just added.
                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 62387))
                {
                    var lineCommand = parameters[0];
                    parameters.shift();
                    while (parameters.Count >= 2)
                    {
                        var lineTo = this.parseLineTo(lineCommand, parameters[0], parameters[1], list);

                        list.push(lineTo);
                        parameters.splice(0, 2);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 63010))
                {
                    var horizontalCommand = parameters[0];
                    parameters.shift();
                    // Each horizontal line consumes exactly one number, so "h 1 2 3" produces
                    // three lines.
                    while (parameters.Count >= 1)
                    {
                        var horizontalLineTo = this.parseHorizontalLineTo(horizontalCommand, parameters[0], list);
                        list.push(horizontalLineTo);
                        parameters.splice(0, 1);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 57947))
                {
                    var verticalCommand = parameters[0];
                    parameters.shift();
                    // One number per vertical line, consumed the same way as the horizontal case.
                    while (parameters.Count >= 1)
                    {
                        var verticalLineTo = this.parseVerticalLineTo(verticalCommand, parameters[0], list);
                        list.push(verticalLineTo);
                        parameters.splice(0, 1);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 60111))
                {
                    var curveCommand = parameters[0];
                    parameters.shift();
                    // Consumes groups of six; "c 1 2 3 4 5 6 7" gives one curve, and the 7 is
                    // ignored.
                    while (parameters.Count >= 6)
                    {
                        var curveTo = this.parseCurveTo(curveCommand, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], list);
                        list.push(curveTo);
                        parameters.splice(0, 6);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 63190))
                {
                    var smoothCurveCommand = parameters[0];
                    parameters.shift();
                    // Consumes groups of four: the second control point and the end point.
                    while (parameters.Count >= 4)
                    {
                        var smoothCurveTo = this.parseSmoothCurveTo(smoothCurveCommand, parameters[0], parameters[1], parameters[2], parameters[3], list);
                        list.push(smoothCurveTo);
                        parameters.splice(0, 4);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 61425))
                {
                    var quadraticCommand = parameters[0];
                    parameters.shift();
                    // Consumes groups of four: the control point and the end point.
                    while (parameters.Count >= 4)
                    {
                        var quadraticCurveTo = this.parseQuadraticCurveTo(quadraticCommand, parameters[0], parameters[1], parameters[2], parameters[3], list);
                        list.push(quadraticCurveTo);
                        parameters.splice(0, 4);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 58702))
                {
                    var smoothQuadraticCommand = parameters[0];
                    parameters.shift();
                    // Consumes pairs, each giving only the end point; the control point is derived
                    // from the previous command.
                    while (parameters.Count >= 2)
                    {
                        var smoothQuadraticCurveTo = this.parseSmoothQuadraticCurveTo(smoothQuadraticCommand, parameters[0], parameters[1], list);
                        list.push(smoothQuadraticCurveTo);
                        parameters.splice(0, 2);
                    }

                    continue;
                }

                if (parameters.Count > 0 && parameters[0].toLowerCase() == cz.j("", 60080))
                {
                    var arcCommand = parameters[0];
                    parameters.shift();
                    // Consumes groups of seven. As the last branch, it needs no continue. A
                    // segment whose first token matches none of the branches adds nothing and does
                    // not stop parsing.
                    while ((parameters.Count >= 7))
                    {
                        var arc = this.parseArc(arcCommand, parameters[0], parameters[1], parameters[2], parameters[3], parameters[4], parameters[5], parameters[6], list);
                        list.push(arc);
                        parameters.splice(0, 7);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// When relative, the offset is added to both coordinates. The defaults make a plain call
        /// with only x and y absolute.
        /// </summary>
        public IMoveToPathCommand _buildMoveToPathCommand(double x, double y, bool isRelative = false, double currentX = 0.0D, double currentY = 0.0D)
        {
            if (isRelative)
            {
                x += currentX;
                y += currentY;
            }

            return new _MoveToPathCommand(x, y);
        }

        public ILineToPathCommand _buildLineToPathCommand(double x, double y, bool isRelative = false, double currentX = 0.0D, double currentY = 0.0D)
        {
            if (isRelative)
            {
                x += currentX;
                y += currentY;
            }

            return new _LineToPathCommand(x, y);
        }

        /// <summary>
        /// Y is set from currentY whether or not the command is relative. The result is stored as
        /// an ordinary line command with both coordinates filled in.
        /// </summary>
        public ILineToPathCommand _buildHorizontalLineToPathCommand(double x, double currentY, bool isRelative = false, double currentX = 0.0D)
        {
            var y = currentY;
            if (isRelative)
            {
                x += currentX;
            }

            return new _LineToPathCommand(x, y);
        }

        /// <summary>
        /// X is set from currentX in every case, and Y gets currentY added only when relative. The
        /// result is an ordinary line command.
        /// </summary>
        public ILineToPathCommand _buildVerticalLineToPathCommand(double y, double currentX, bool isRelative = false, double currentY = 0.0D)
        {
            var x = currentX;
            if (isRelative)
            {
                y += currentY;
            }

            return new _LineToPathCommand(x, y);
        }

        /// <summary>
        /// In the relative form, all six coordinates are shifted by the same offset.
        /// </summary>
        public ICurveToPathCommand _buildCurveToPathCommand(double cx1, double cy1, double cx2, double cy2, double ex, double ey, bool isRelative = false, double currentX = 0.0D, double currentY = 0.0D)
        {
            if (isRelative)
            {
                cx1 += currentX;
                cy1 += currentY;
                cx2 += currentX;
                cy2 += currentY;
                ex += currentX;
                ey += currentY;
            }

            return new _CurveToPathCommand(cx1, cy1, cx2, cy2, ex, ey);
        }

        /// <summary>
        /// If the previous command is a cubic curve, the first control point mirrors that curve's
        /// second control point about its end point. For example, an end of (10,10) with cpx2/cpy2
        /// at (8,6) gives (12,14). Otherwise the first control point equals currentX/currentY. That
        /// point is already absolute, so only cx2, cy2, ex and ey get the relative offset.
        /// </summary>
        public ICurveToPathCommand _buildSmoothCurveToPathCommand(double cx2, double cy2, double ex, double ey, IPathCommand lastCommand, double currentX, double currentY, bool isRelative = false)
        {
            double cx1 = 0;
            double cy1 = 0;
            if (lastCommand is ICurveToPathCommand)
            {
                var curveLastCommand = lastCommand as ICurveToPathCommand;
                cx1 = 2 * curveLastCommand.x - curveLastCommand.cpx2;
                cy1 = 2 * curveLastCommand.y - curveLastCommand.cpy2;
            }
            else
            {
                cx1 = currentX;
                cy1 = currentY;
            }

            if (isRelative)
            {
                cx2 += currentX;
                cy2 += currentY;
                ex += currentX;
                ey += currentY;
            }

            return new _CurveToPathCommand(cx1, cy1, cx2, cy2, ex, ey);
        }

        public IQuadraticCurveToPathCommand _buildQuadraticCurveToPathCommand(double cx, double cy, double ex, double ey, bool isRelative = false, double currentX = 0.0D, double currentY = 0.0D)
        {
            if (isRelative)
            {
                cx += currentX;
                cy += currentY;
                ex += currentX;
                ey += currentY;
            }

            return new _QuadraticCurveToPathCommand(cx, cy, ex, ey);
        }

        /// <summary>
        /// If the previous command is a quadratic curve, its control point is mirrored about its
        /// end point. For example, an end of (4,4) with a control point of (2,0) gives (6,8).
        /// Otherwise the control point is currentX/currentY. Only the end point gets the relative
        /// offset.
        /// </summary>
        public IQuadraticCurveToPathCommand _buildSmoothQuadraticCurveToPathCommand(double ex, double ey, IPathCommand lastCommand, double currentX, double currentY, bool isRelative = false)
        {
            double cx = 0;
            double cy = 0;
            if (lastCommand is IQuadraticCurveToPathCommand)
            {
                var quadraticLastCommand = lastCommand as IQuadraticCurveToPathCommand;
                cx = 2 * quadraticLastCommand.x - quadraticLastCommand.cpx;
                cy = 2 * quadraticLastCommand.y - quadraticLastCommand.cpy;
            }
            else
            {
                cx = currentX;
                cy = currentY;
            }

            if (isRelative)
            {
                ex += currentX;
                ey += currentY;
            }

            return new _QuadraticCurveToPathCommand(cx, cy, ex, ey);
        }

        /// <summary>
        /// Only the end point is offset when relative. Radii, rotation and the two integer flags
        /// are stored unchanged.
        /// </summary>
        public ISvgArcPathCommand _buildSvgArcToPathCommand(double rx, double ry, double rotation, int largeArc, int sweep, double ex, double ey, bool isRelative = false, double currentX = 0.0D, double currentY = 0.0D)
        {
            if (isRelative)
            {
                ex += currentX;
                ey += currentY;
            }

            return new _SvgArcPathCommand(rx, ry, rotation, largeArc, sweep, ex, ey);
        }

        /// <summary>
        /// Passes all values through unchanged. No branch of _buildPathCommands creates this
        /// command; only direct callers do.
        /// </summary>
        public ICanvasArcPathCommand _buildCanvasArcToPathCommand(double rx, double ry, double rotation, double cx, double cy, double startAngle, double sweepAngle, int counterclockwise)
        {
            return new _CanvasArcPathCommand(rx, ry, rotation, cx, cy, startAngle, sweepAngle, counterclockwise);
        }

        /// <summary>
        /// The close command carries no coordinates.
        /// </summary>
        public IClosePathCommand _buildClosePathCommand()
        {
            return new _ClosePathCommand();
        }
    }
}
