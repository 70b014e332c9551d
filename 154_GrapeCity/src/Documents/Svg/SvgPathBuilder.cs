using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Documents.Drawing;

using static GrapeCity.Documents.OpenType.NumberFormatter;

namespace GrapeCity.Documents.Svg
{
    /// <summary>
    /// Provides methods about SVG path building.
    /// </summary>
    internal class SvgPathBuilder
    {
        /// <summary>
        /// Set after a cubic or smooth cubic curve. The next cubic uses it to decide whether its
        /// first control point is the mirror of the previous second control point.
        /// </summary>
        private bool previousIsCubic;
        private bool isMoveToPending;
        /// <summary>
        /// Set after a quadratic or smooth quadratic curve. The next quadratic uses it to decide
        /// whether it can drop its control point.
        /// </summary>
        private bool previousIsQuadratic;
        private bool isFigureOpen;
        /// <summary>
        /// Becomes true once a figure is left without a close command, because a later move-to was
        /// added while the figure was still open. ContainsOpenFigures also counts the figure that
        /// is still in progress.
        /// </summary>
        private bool hasOpenFigures;
        /// <summary>
        /// Becomes true for any curve or arc. A straight segment sets it only when it turns away
        /// from the previous segment's direction.
        /// </summary>
        private bool hasFillingArea;
        /// <summary>
        /// These two record whether the last segment was stored as a horizontal or a vertical line.
        /// Consecutive lines along the same axis do not count as enclosing an area.
        /// </summary>
        private bool previousIsHorizontal;
        private bool previousIsVertical;
        /// <summary>
        /// Each entry holds a command type in the low nibble: 0 move, 1 close, 2 line, 3
        /// horizontal, 4 vertical, 5 cubic, 6 smooth cubic, 7 quadratic, 8 smooth quadratic, 9 arc.
        /// Bit 0x10 marks relative coordinates. On arcs, 0x20 marks the large arc, 0x40 clockwise
        /// sweep, and 0x80 an extra rotation value.
        /// </summary>
        private readonly List<byte> commandFlags = new List<byte>();
        /// <summary>
        /// Coordinates are kept exactly as the caller gave them, relative or absolute, in the order
        /// the flags expect. The number of values per command varies, so the reader has to walk the
        /// flags to split them.
        /// </summary>
        private readonly List<float> values = new List<float>();
        private int figureCount;
        private float currentX;
        private float currentY;
        /// <summary>
        /// Absolute start point of the current figure. A close command moves the current point back
        /// here.
        /// </summary>
        private float startX;
        private float startY;
        /// <summary>
        /// Absolute control point of the previous curve. It is used to mirror the control point for
        /// smooth curves and shortcuts.
        /// </summary>
        private float controlX;
        private float controlY;
        private readonly Action<SvgPathCommand>[] commandHandlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="SvgPathBuilder"/> class.
        /// </summary>
        public SvgPathBuilder()
        {
            // The order of these handlers must match the numeric values of SvgPathCommandType,
            // because Add indexes this array with the command type.
            commandHandlers = new Action<SvgPathCommand>[]
            {
                AddMoveTo,
                AddClosePath,
                AddLineTo,
                AddHorizontalLineTo,
                AddVerticalLineTo,
                AddCurveTo,
                AddSmoothCurveTo,
                AddQuadraticBezierCurveTo,
                AddSmoothQuadraticBezierCurveTo,
                AddEllipticalArc
            };
        }

        /// <summary>
        /// Gets the number of figures in the path data.
        /// </summary>
        /// <value>The number of figures in the path data.</value>
        public int FigureCount => figureCount;

        /// <summary>
        /// Gets a value that indicates whether the path data contains open figures.
        /// </summary>
        /// <value><c>true</c> if the path data contains open figures; otherwise, <c>false</c>.</value>
        public bool ContainsOpenFigures => isFigureOpen || hasOpenFigures;

        /// <summary>
        /// Gets a value that indicates whether the path data has a filling area.
        /// </summary>
        /// <value><c>true</c> if the path data has a filling area; otherwise, <c>false</c>.</value>
        public bool HasFillingArea => hasFillingArea;

        /// <summary>
        /// Gets converted <see cref="SvgPathData"/>.
        /// </summary>
        /// <returns>The converted <see cref="SvgPathData"/>.</returns>
        public SvgPathData ToPathData()
        {
            // The lists are copied, so the builder can be reset and reused without changing data
            // that was already returned.
            return new SvgPathData(
                commandFlags.ToArray(),
                values.ToArray(),
                figureCount,
                isFigureOpen || hasOpenFigures,
                hasFillingArea);
        }

        /// <summary>
        /// Resets the builder.
        /// </summary>
        public void Reset()
        {
            commandFlags.Clear();
            values.Clear();
            figureCount = 0;
            isFigureOpen = false;
            isMoveToPending = false;
            previousIsQuadratic = false;
            previousIsCubic = false;
            hasOpenFigures = false;
            hasFillingArea = false;
            previousIsHorizontal = false;
            previousIsVertical = false;
            currentX = 0;
            currentY = 0;
        }

        /// <summary>
        /// Adds the command to the builder.
        /// </summary>
        /// <param name="command">The SVG path command.</param>
        /// <exception cref="ArgumentNullException">Command is <c>null</c>.</exception>
        public void Add(SvgPathCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A command type outside the handler range throws IndexOutOfRangeException. A command
            // whose runtime class does not match its type fails on the cast in the handler.
            commandHandlers[(int)command.CommandType](command);
        }

        private void AddMoveTo(SvgPathCommand param0)
        {
            SvgMoveToCommand c = (SvgMoveToCommand)param0;
            AddMoveTo(c.Relative, c.X, c.Y);
        }

        /// <summary>
        /// Adds a move command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddMoveTo(bool relative, float x, float y)
        {
            int commandFlag = 0;
            // A move while a figure is open leaves that figure open. The smoothing and axis state
            // is cleared so the next figure does not inherit a shortcut.
            if (isFigureOpen)
            {
                // Open
                isFigureOpen = false;
                hasOpenFigures = true;
                previousIsQuadratic = false;
                previousIsCubic = false;
                previousIsHorizontal = false;
                previousIsVertical = false;
            }
            else if (isMoveToPending)
            {
                // Empty
                int i = commandFlags.Count - 1;
                int commandFlag2 = commandFlags[i];
                int j = values.Count - 2;
                float pcX = values[j],
                    pcY = values[j + 1];
                // The stored move is relative. A new absolute move replaces it and clears the
                // relative bit. A new relative move is added onto the stored offsets, so the entry
                // stays relative.
                if ((commandFlag2 & 0x10) == 0x10)
                {
                    if (!relative)
                    {
                        // The flag becomes 0, an absolute move, because commandFlag is still 0 at
                        // this point.
                        commandFlags[i] = (byte)commandFlag;
                        currentX = x;
                        currentY = y;
                    }
                    else
                    {
                        currentX += x;
                        currentY += y;
                        x += pcX;
                        y += pcY;
                    }
                }
                else
                {
                    // The stored move is absolute. A relative offset is resolved against it, so
                    // the entry stays absolute.
                    if (relative)
                    {
                        x += pcX;
                        y += pcY;
                    }
                    currentX = x;
                    currentY = y;
                }
                values[j] = x;
                values[j + 1] = y;
                return;
            }

            if (relative)
            {
                commandFlag |= 0x10;
                currentX += x;
                currentY += y;
            }
            else
            {
                currentX = x;
                currentY = y;
            }
            commandFlags.Add((byte)commandFlag);
            values.Add(x);
            values.Add(y);
            // Stays set until a drawing command opens a figure. This is what lets a following move
            // be merged.
            isMoveToPending = true;
        }

        private void AddClosePath(SvgPathCommand param0)
        {
            SvgClosePathCommand c = (SvgClosePathCommand)param0;
            AddClosePath(c.Relative);
        }

        /// <summary>
        /// Adds a close command to the builder.
        /// </summary>
        /// <param name="relative">
        /// This value is of little significance.
        /// </param>
        public void AddClosePath(bool relative = true)
        {
            int commandFlag = 1;
            // A close with no open figure adds nothing, so repeated or leading close commands are
            // dropped.
            if (isFigureOpen)
            {
                isFigureOpen = false;
                previousIsQuadratic = false;
                previousIsCubic = false;
                previousIsHorizontal = false;
                previousIsVertical = false;

                // The relative flag is only recorded. A close command stores no coordinates either
                // way.
                if (relative)
                {
                    commandFlag |= 0x10;
                }
                commandFlags.Add((byte)commandFlag);
                currentX = startX;
                currentY = startY;
            }
        }

        private void AddLineTo(SvgPathCommand param0)
        {
            SvgLineToCommand c = (SvgLineToCommand)param0;
            AddLineTo(c.Relative, c.X, c.Y);
        }

        /// <summary>
        /// Adds a straight line command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddLineTo(bool relative, float x, float y)
        {
            bool firstCommand = false;
            // The first drawing command after a move opens a figure. It records the figure's start
            // and counts it.
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
                // The first segment of a figure never marks a filling area, whatever its
                // direction.
                firstCommand = true;
            }

            int commandFlag = 2;
            // A zero change on one axis turns the line into a vertical or horizontal line, so only
            // one value is stored. If both changes are zero, the later test wins and the line is
            // stored as horizontal with x only. Example: l0,5 is stored as v5.
            if (relative)
            {
                if (x == 0)
                {
                    commandFlag = 4;
                }
                else
                {
                    currentX += x;
                    // A segment that moves in x after anything but a horizontal line means the
                    // figure turns, so it may enclose an area.
                    if (!firstCommand && !previousIsHorizontal)
                    {
                        hasFillingArea = true;
                    }
                }

                if (y == 0)
                {
                    commandFlag = 3;
                }
                else
                {
                    currentY += y;
                    if (!firstCommand && !previousIsVertical)
                    {
                        hasFillingArea = true;
                    }
                }

                commandFlag |= 0x10;
            }
            else
            {
                if (currentX == x)
                {
                    commandFlag = 4;
                }
                else
                {
                    currentX = x;
                    if (!firstCommand && !previousIsHorizontal)
                    {
                        hasFillingArea = true;
                    }
                }

                if (currentY == y)
                {
                    commandFlag = 3;
                }
                else
                {
                    currentY = y;
                    if (!firstCommand && !previousIsVertical)
                    {
                        hasFillingArea = true;
                    }
                }
            }

            commandFlags.Add((byte)commandFlag);
            // The relative bit is masked off so the type tests below work for both forms.
            commandFlag &= 0xf;
            // Vertical lines store only y and horizontal lines only x. A full line stores both, x
            // first.
            if (commandFlag == 4)
            {
                // VerticalLineTo
                previousIsVertical = true;
            }
            else
            {
                values.Add(x);
                previousIsVertical = false;
            }

            if (commandFlag == 3)
            {
                // HorizontalLineTo
                previousIsHorizontal = true;
            }
            else
            {
                values.Add(y);
                previousIsHorizontal = false;
            }

            previousIsQuadratic = false;
            previousIsCubic = false;
        }

        private void AddHorizontalLineTo(SvgPathCommand param0)
        {
            SvgHorizontalLineToCommand c = (SvgHorizontalLineToCommand)param0;
            AddHorizontalLineTo(c.Relative, c.X);
        }

        /// <summary>
        /// Adds the horizontal line command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x"/> is relative to the current point.
        /// </param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        public void AddHorizontalLineTo(bool relative, float x)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }
            else if (!previousIsHorizontal)
            {
                hasFillingArea = true;
            }

            int commandFlag = 3;
            if (!relative)
            {
                currentX = x;
            }
            else
            {
                commandFlag |= 0x10;
                currentX += x;
            }
            commandFlags.Add((byte)commandFlag);
            values.Add(x);
            previousIsQuadratic = false;
            previousIsCubic = false;
            previousIsHorizontal = true;
            previousIsVertical = false;
        }

        private void AddVerticalLineTo(SvgPathCommand param0)
        {
            SvgVerticalLineToCommand c = (SvgVerticalLineToCommand)param0;
            AddVerticalLineTo(c.Relative, c.Y);
        }

        /// <summary>
        /// Adds the vertical line command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="y"/> is relative to the current point.
        /// </param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddVerticalLineTo(bool relative, float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }
            else if (!previousIsVertical)
            {
                hasFillingArea = true;
            }

            int commandFlag = 4;
            if (!relative)
            {
                currentY = y;
            }
            else
            {
                commandFlag |= 0x10;
                currentY += y;
            }
            commandFlags.Add((byte)commandFlag);
            values.Add(y);
            previousIsQuadratic = false;
            previousIsCubic = false;
            previousIsHorizontal = false;
            previousIsVertical = true;
        }

        private void AddCurveTo(SvgPathCommand param0)
        {
            SvgCurveToCommand c = (SvgCurveToCommand)param0;
            AddCurveTo(c.Relative, c.X1, c.Y1, c.X2, c.Y2, c.X, c.Y);
        }

        /// <summary>
        /// Adds the cubic Bezier curve command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x1"/>, <paramref name="y1"/>, <paramref name="x2"/>, <paramref name="y2"/>, <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x1">The absolute or relative X coordinate for the first control point.</param>
        /// <param name="y1">The absolute or relative Y coordinate for the first control point.</param>
        /// <param name="x2">The absolute or relative X coordinate for the second control point.</param>
        /// <param name="y2">The absolute or relative Y coordinate for the second control point.</param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddCurveTo(bool relative, float x1, float y1, float x2, float y2, float x, float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }

            bool shortcut = false;
            int commandFlag = 5;
            // The first control point is made absolute only for the shortcut test. Stored values
            // stay in the caller's form.
            float tx1 = x1, ty1 = y1;
            if (relative)
            {
                tx1 += currentX;
                ty1 += currentY;
                relative = true;
            }
            // After a cubic curve, the smooth form implies the mirror of the previous second
            // control point around the current point. Example: current (10,0) and previous control
            // (8,0) give (12,0). When n accepts both differences, the curve is stored as a smooth
            // cubic without x1,y1.
            if (previousIsCubic)
            {
                var tx0 = currentX + currentX - controlX;
                var ty0 = currentY + currentY - controlY;
                if (GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(tx0 - tx1, controlX, tx0) &&
                    GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(ty0 - ty1, controlY, ty0))
                {
                    commandFlag = 6;
                    shortcut = true;
                }
            }
            else if (GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(currentX - tx1, currentX, tx1) &&
                     GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(currentY - ty1, currentY, ty1))
            {
                commandFlag = 6;
                shortcut = true;
            }

            // The second control point is kept in absolute terms before the current point moves,
            // so relative offsets use the curve's own start.
            if (relative)
            {
                controlX = currentX + x2;
                controlY = currentY + y2;
                currentX += x;
                currentY += y;
                commandFlag |= 0x10;
            }
            else
            {
                controlX = x2;
                controlY = y2;
                currentX = x;
                currentY = y;
            }
            commandFlags.Add((byte)commandFlag);
            if (!shortcut)
            {
                values.Add(x1);
                values.Add(y1);
            }
            values.Add(x2);
            values.Add(y2);
            values.Add(x);
            values.Add(y);
            previousIsQuadratic = false;
            previousIsCubic = true;
            hasFillingArea = true;
            previousIsHorizontal = false;
            previousIsVertical = false;
        }

        private void AddSmoothCurveTo(SvgPathCommand param0)
        {
            SvgSmoothCurveToCommand c = (SvgSmoothCurveToCommand)param0;
            AddSmoothCurveTo(c.Relative, c.X2, c.Y2, c.X, c.Y);
        }

        /// <summary>
        /// Adds the smooth cubic Bezier curve command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x2"/>, <paramref name="y2"/>, <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x2">The absolute or relative X coordinate for the second control point.</param>
        /// <param name="y2">The absolute or relative Y coordinate for the second control point.</param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddSmoothCurveTo(bool relative, float x2, float y2, float x, float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }

            int commandFlag = 6;
            if (relative)
            {
                controlX = currentX + x2;
                controlY = currentY + y2;
                currentX += x;
                // The next cubic or smooth cubic mirrors controlX and controlY, which now hold the
                // absolute second control point.
                currentY += y;
                commandFlag |= 0x10;
            }
            else
            {
                controlX = x2;
                controlY = y2;
                currentX = x;
                currentY = y;
            }
            commandFlags.Add((byte)commandFlag);
            values.Add(x2);
            values.Add(y2);
            values.Add(x);
            values.Add(y);
            previousIsQuadratic = false;
            previousIsCubic = true;
            hasFillingArea = true;
            previousIsHorizontal = false;
            previousIsVertical = false;
        }

        private void AddQuadraticBezierCurveTo(SvgPathCommand param0)
        {
            SvgQuadraticBezierCurveToCommand c = (SvgQuadraticBezierCurveToCommand)param0;
            AddQuadraticBezierCurveTo(c.Relative, c.X1, c.Y1, c.X, c.Y);
        }

        /// <summary>
        /// Adds the quadratic Bezier curve command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x1"/>, <paramref name="y1"/>, <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x1">The absolute or relative X coordinate for the control point.</param>
        /// <param name="y1">The absolute or relative Y coordinate for the control point.</param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddQuadraticBezierCurveTo(bool relative, float x1, float y1, float x, float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }

            int commandFlag = 7;
            var tx1 = x1;
            var ty1 = y1;
            bool shortcut = false;
            if (relative)
            {
                tx1 += currentX;
                ty1 += currentY;
                relative = true;
            }
            // Same shortcut as for cubic curves, using the previous quadratic control point. When
            // it applies, the implied control point is what gets remembered, not the given one.
            if (previousIsQuadratic)
            {
                var tx0 = currentX + currentX - controlX;
                var ty0 = currentY + currentY - controlY;
                if (GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(tx0 - tx1, controlX, tx0) &&
                    GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(ty0 - ty1, controlY, ty0))
                {
                    tx1 = tx0;
                    ty1 = ty0;
                    commandFlag = 8;
                    shortcut = true;
                }
            }
            else if (GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(currentX - tx1, currentX, tx1) &&
                     GrapeCity.Documents.OpenType.SvgParsing.WithinTolerance(currentY - ty1, currentY, ty1))
            {
                tx1 = currentX;
                ty1 = currentY;
                commandFlag = 8;
                shortcut = true;
            }
            // Kept in absolute terms for the next quadratic or smooth quadratic, whether or not
            // the control point was stored.
            controlX = tx1;
            controlY = ty1;

            if (relative)
            {
                currentX += x;
                currentY += y;
                commandFlag |= 0x10;
            }
            else
            {
                currentX = x;
                currentY = y;
            }
            commandFlags.Add((byte)commandFlag);
            if (!shortcut)
            {
                values.Add(x1);
                values.Add(y1);
            }
            values.Add(x);
            values.Add(y);
            previousIsQuadratic = true;
            previousIsCubic = false;
            hasFillingArea = true;
            previousIsHorizontal = false;
            previousIsVertical = false;
        }

        private void AddSmoothQuadraticBezierCurveTo(SvgPathCommand param0)
        {
            SvgSmoothQuadraticBezierCurveToCommand c = (SvgSmoothQuadraticBezierCurveToCommand)param0;
            AddSmoothQuadraticBezierCurveTo(c.Relative, c.X, c.Y);
        }

        /// <summary>
        /// Adds the smooth quadratic Bezier curve command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddSmoothQuadraticBezierCurveTo(bool relative, float x, float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }

            int commandFlag = 8;
            var tx1 = currentX;
            var ty1 = currentY;
            // Without a previous quadratic curve, the implied control point is the current point
            // itself.
            if (previousIsQuadratic)
            {
                tx1 = tx1 + tx1 - controlX;
                ty1 = ty1 + ty1 - controlY;
            }
            controlX = tx1;
            controlY = ty1;

            if (relative)
            {
                currentX += x;
                currentY += y;
                commandFlag |= 0x10;
            }
            else
            {
                currentX = x;
                currentY = y;
            }
            commandFlags.Add((byte)commandFlag);
            values.Add(x);
            values.Add(y);
            previousIsQuadratic = true;
            previousIsCubic = false;
            hasFillingArea = true;
            previousIsHorizontal = false;
            previousIsVertical = false;
        }

        private void AddEllipticalArc(SvgPathCommand param0)
        {
            SvgEllipticalArcCommand c = (SvgEllipticalArcCommand)param0;
            AddEllipticalArc(c.Relative, c.RadiusX, c.RadiusY, c.XAxisRotation, c.ArcSize, c.SweepDirection, c.X, c.Y);
        }

        /// <summary>
        /// Adds the elliptical arc command to the builder.
        /// </summary>
        /// <param name="relative">
        /// If it's set to <c>true</c>, the <paramref name="x"/> and <paramref name="y"/> are relative to the current point.
        /// </param>
        /// <param name="rx">The X radius of the ellipse.</param>
        /// <param name="ry">The Y radius of the ellipse.</param>
        /// <param name="xAxisRotation">The X axis rotation.</param>
        /// <param name="arcSize">The value that determines which arc gets picked: the large (one) or small (zero) one.</param>
        /// <param name="sweepDirection">The direction in which the arc would be swept</param>
        /// <param name="x">The absolute or relative X coordinate for the end point of the command.</param>
        /// <param name="y">The absolute or relative Y coordinate for the end point of the command.</param>
        public void AddEllipticalArc(
            bool relative,
            float rx,
            float ry,
            float xAxisRotation,
            ArcSize arcSize,
            SweepDirection sweepDirection,
            float x,
            float y)
        {
            if (!isFigureOpen)
            {
                isMoveToPending = false;
                isFigureOpen = true;
                startX = currentX;
                startY = currentY;
                figureCount++;
            }

            int commandFlag = 9;
            if (relative)
            {
                currentX += x;
                currentY += y;
                commandFlag |= 0x10;
            }
            else
            {
                currentX = x;
                currentY = y;
            }
            // The arc flags travel in the command byte instead of the values list.
            if (arcSize == ArcSize.Large)
            {
                commandFlag |= 0x20;
            }
            if (sweepDirection == SweepDirection.Clockwise)
            {
                commandFlag |= 0x40;
            }
            // Values are stored in the order end point, radii, then rotation. This order differs
            // from the command's own argument order.
            values.Add(x);
            values.Add(y);
            values.Add(rx);
            values.Add(ry);
            // A zero rotation is omitted. Bit 0x80 tells the reader whether a fifth value follows.
            if (xAxisRotation != 0)
            {
                values.Add(xAxisRotation);
                commandFlag |= 0x80;
            }
            // Unlike the other commands, the flag is added after the values, because bit 0x80 is
            // only known once the rotation has been checked.
            commandFlags.Add((byte)commandFlag);
            previousIsQuadratic = false;
            previousIsCubic = false;
            hasFillingArea = true;
            previousIsHorizontal = false;
            previousIsVertical = false;
        }
    }
}
