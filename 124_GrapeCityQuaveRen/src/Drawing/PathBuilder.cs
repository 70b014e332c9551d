/*
 * Turns a space-separated SVG-style path string into a PathEx, optionally scaling it by a
 * "scale(a, b)" transform string. ParsePath first splits the text into tokens, then walks them
 * with one index, and each command case reads its numbers from the tokens after it and moves the
 * index past them. Across iterations it keeps the current point, the start of the current figure,
 * and the last quadratic control point with the index where it ended. Quadratic curves are stored
 * as cubic Bezier segments. Arcs are stored as circular arcs whose centre comes from CenterX,
 * CenterY and IsAboveLine, and whose sweep comes from CalculateSweep.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;

namespace GrapeCity.QuaveRen.Drawing
{
    using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
    using GrapeCity.QuaveRen.Layout;

    internal class PathBuilder
    {
        /// <summary>
        /// Parses data first and applies the transform to the finished path. Only a transform whose
        /// text before the first '(' is exactly "scale" is applied; any other transform text is
        /// ignored.
        /// </summary>
        public static PathEx FromString(string data, string transform = null)
        {
            PathEx path = ParsePath(data);

            if (!String.IsNullOrEmpty(transform))
            {
                string[] transformData = transform.Split('(');
                if (transformData[0] == "scale")
                {
                    // For "scale(2, 0.5)" the part after '(' is "2, 0.5)", which splits into "2"
                    // and " 0.5)". After trimming, these give a width stretch of 2 and a height
                    // stretch of 0.5.
                    string[] transformValueString = transformData[1].Split(',');
                    float widthStretch = float.Parse(transformValueString[0].Trim(), CultureInfo.InvariantCulture);
                    float heightStretch = float.Parse(transformValueString[1].TrimEnd(')').Trim(), CultureInfo.InvariantCulture);
                    path.Transform(Matrix3x2.CreateScale(widthStretch, heightStretch));
                }
            }
            return path;
        }
        private static PathEx ParsePath(string data)
        {
            PathEx path = new PathEx();
            // Winding (nonzero) fill means a point is filled whenever the net winding count of the
            // figures around it is not zero.
            path.FillMode = FillModeEx.Winding;

            // Tokens are split on spaces only, and empty entries from repeated spaces are dropped.
            // Every number is later parsed with the invariant culture, so '.' is always the
            // decimal separator.
            string[] cmdData = data.Split(' ').Where(x => !string.IsNullOrEmpty(x)).ToArray();
            List<string> cmdParts = new List<string>();
            for (int i = 0; i < cmdData.Length; i++)
            {
                string cmd = cmdData[i];
                char lastChar = cmd[cmd.Length - 1];
                string lastCharAsString = lastChar.ToString();
                // A token longer than one character that ends in a non-digit is split into its
                // body and that last character, so "10Z" becomes "10" and "Z". "M10" ends in a
                // digit, so it stays one token and matches no command.
                if (cmd.Length > 1 && int.TryParse(lastCharAsString, out var result) == false)
                {
                    cmdParts.Add(cmd.Substring(0, cmd.Length - 1));
                    cmdParts.Add(lastCharAsString);
                }
                else
                {
                    cmdParts.Add(cmd);
                }
            }

            // startPoint is the current point, which relative commands and arcs measure from.
            // figureStart is where Z sends the current point back to.
            Vector2 startPoint = Vector2.Zero;
            Vector2 figureStart = Vector2.Zero;
            Vector2 quadControl = Vector2.Zero;
            // quadEnd holds the index of the last token used by the most recent Q or T, and -1
            // means there was none. T uses it to test whether a quadratic command came directly
            // before it.
            int quadEnd = -1;
            for (int i = 0; i < cmdParts.Count; i++)
            {
                // There is no default case, so any token that matches no case is stepped over one
                // at a time. Each case moves i onto its last argument and the loop's i++ then
                // lands on the next command.
                switch (cmdParts[i])
                {
                    case "A":
                        float startX = startPoint.X;
                        float startY = startPoint.Y;
                        // The arc arguments are read by position. The value right after A is the
                        // radius, used for both axes. The next value is not read. Then come
                        // rotate, rotation, large and the end point, at offsets 3 to 7.
                        float radius = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float rotate = float.Parse(cmdParts[i + 3], CultureInfo.InvariantCulture);
                        float rotation = float.Parse(cmdParts[i + 4], CultureInfo.InvariantCulture);
                        int large = int.Parse(cmdParts[i + 5], NumberStyles.Integer, CultureInfo.InvariantCulture);
                        float endX = float.Parse(cmdParts[i + 6], CultureInfo.InvariantCulture);
                        float endY = float.Parse(cmdParts[i + 7], CultureInfo.InvariantCulture);
                        double x = 0.0;
                        double y = 0.0;
                        // The two candidate centres both lie at the radius from the start and end
                        // points, one on each side of the chord.
                        double centerXMinus = CenterX(startX, startY, endX, endY, radius, true);
                        double centerYMinus = CenterY(startX, startY, endX, endY, radius, true);
                        double centerXPlus = CenterX(startX, startY, endX, endY, radius, false);
                        double centerYPlus = CenterY(startX, startY, endX, endY, radius, false);
                        float midX = (startX + endX) / 2.0f;
                        float midY = (startY + endY) / 2.0f;
                        var isAboveLine = IsAboveLine(startX, startY, endX, endY, centerXMinus, centerYMinus);
                        double startAngle = 0;
                        double sweepAngle = 0;
                        double sweep = 0;
                        // The centre is NaN when the radius is less than half the chord (square
                        // root of a negative) or when start equals end (0/0). In that case the
                        // chord midpoint is used as the centre.
                        if (double.IsNaN(centerXMinus))
                        {
                            x = midX;
                            y = midY;
                        }
                        else if (rotation == 0 && large == 0)
                        {
                            x = isAboveLine ? centerXMinus : centerXPlus;
                            y = isAboveLine ? centerYMinus : centerYPlus;
                        }
                        else if (rotation == 0 && large == 1)
                        {
                            x = isAboveLine ? centerXPlus : centerXMinus;
                            y = isAboveLine ? centerYPlus : centerYMinus;
                        }
                        else if (rotation == 1 && large == 1)
                        {
                            x = isAboveLine ? centerXMinus : centerXPlus;
                            y = isAboveLine ? centerYMinus : centerYPlus;
                        }
                        else if (rotation == 1 && large == 0)
                        {
                            x = isAboveLine ? centerXPlus : centerXMinus;
                            y = isAboveLine ? centerYPlus : centerYMinus;
                        }
                        // Both angles are measured from the chosen centre and converted from
                        // radians to degrees by the factor 180/π.
                        startAngle = Math.Atan2(startY - y, startX - x) * 57.29577951308232;
                        sweepAngle = Math.Atan2(endY - y, endX - x) * 57.29577951308232;
                        sweep = CalculateSweep(startAngle, sweepAngle, large);
                        // AddArc takes the top-left corner of the circle's bounding square, which
                        // is the centre minus the radius on both axes.
                        double transformedX = (double)x - radius;
                        double transformedY = (double)y - radius;
                        // A sweep of ±360, for example when start and end coincide, is drawn as
                        // two half arcs and then ends the figure. Because the figure is already
                        // ended, a Z right after it adds nothing.
                        if (sweep == 360 || sweep == -360)
                        {
                            path.AddArc((float)transformedX, (float)transformedY, radius * 2f, radius * 2f, (float)startAngle, (float)sweep / 2);
                            path.AddArc((float)transformedX, (float)transformedY, radius * 2f, radius * 2f, (float)startAngle + (float)sweep / 2, (float)sweep / 2);
                            path.SegmentsInternal.Add(PathEx.Segment.FigureEnd(true));
                        }
                        else
                        {
                            path.AddArc((float)transformedX, (float)transformedY, radius * 2f, radius * 2f, (float)startAngle, (float)sweep);
                        }
                        startPoint = new Vector2(endX, endY);
                        // The arc used the seven tokens after A; the loop's increment then moves
                        // past the last of them.
                        i += 7;
                        continue;
                    case "T":
                        // "T" reflects the previous quadratic control point about the current point.
                        // If the previous command was not "Q" or "T", the current point is used.
                        float conStartX = startPoint.X;
                        float conStartY = startPoint.Y;
                        // The previous control point is reflected only if the last Q or T ended on
                        // the token just before this T. Otherwise the current point is used as the
                        // control, so the reflection equals the current point.
                        float firstControl1X = quadEnd == i - 1 ? quadControl.X : conStartX;
                        float firstControl1Y = quadEnd == i - 1 ? quadControl.Y : conStartY;
                        float reflectedX = conStartX + (conStartX - firstControl1X);
                        float reflectedY = conStartY + (conStartY - firstControl1Y);
                        quadControl = new Vector2(reflectedX, reflectedY);
                        // i + 2 is the index of this T's last argument, which keeps a chain of T
                        // commands reflecting each other.
                        quadEnd = i + 2;
                        float endX1 = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float endY1 = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        path.SegmentsInternal.Add(ConvertToCubicBezier(conStartX, conStartY, reflectedX, reflectedY, endX1, endY1));
                        startPoint = new Vector2(endX1, endY1);
                        i += 2;
                        continue;
                    case "Q":
                        // "Q" takes its start point from startPoint.
                        float conStartX1 = startPoint.X;
                        float conStartY1 = startPoint.Y;
                        float conPoint1X = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float conPoint1Y = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        float endX2 = float.Parse(cmdParts[i + 3], CultureInfo.InvariantCulture);
                        float endY2 = float.Parse(cmdParts[i + 4], CultureInfo.InvariantCulture);
                        path.SegmentsInternal.Add(ConvertToCubicBezier(conStartX1, conStartY1, conPoint1X, conPoint1Y, endX2, endY2));
                        startPoint = new Vector2(endX2, endY2);
                        quadControl = new Vector2(conPoint1X, conPoint1Y);
                        // Records the control point and the index of the last consumed token, so a
                        // T that follows directly can reflect this control point.
                        quadEnd = i + 4;
                        i += 4;
                        continue;
                    case "M":
                        float startX1 = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float startY1 = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        // An absolute move sets both the current point and the figure start.
                        path.SegmentsInternal.Add(PathEx.Segment.MoveTo(startPoint = new Vector2(startX1, startY1)));
                        figureStart = startPoint;
                        i += 2;
                        continue;
                    case "m":
                        float xDistance = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float yDistance = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        // Lowercase m is relative: for example, current (10, 5) followed by "m 2
                        // 3" moves to (12, 8).
                        startPoint = new Vector2(xDistance + startPoint.X, yDistance + startPoint.Y);
                        path.SegmentsInternal.Add(PathEx.Segment.MoveTo(startPoint));
                        figureStart = startPoint;
                        i += 2;
                        continue;
                    case "L":
                        float startX2 = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float startY2 = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        // L is absolute, so it replaces the current point.
                        path.SegmentsInternal.Add(PathEx.Segment.LineTo(startPoint = new Vector2(startX2, startY2)));
                        i += 2;
                        continue;
                    case "l":
                        float addXDistance = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        float addYDistance = float.Parse(cmdParts[i + 2], CultureInfo.InvariantCulture);
                        startPoint = new Vector2(addXDistance + startPoint.X, addYDistance + startPoint.Y);
                        path.SegmentsInternal.Add(PathEx.Segment.LineTo(startPoint));
                        i += 2;
                        continue;
                    // v and h are relative and change only one coordinate of the current point.
                    case "v":
                        float yDistance1 = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        startPoint = new Vector2(startPoint.X, startPoint.Y + yDistance1);
                        path.SegmentsInternal.Add(PathEx.Segment.LineTo(startPoint));
                        i += 1;
                        continue;
                    case "h":
                        float xDistance1 = float.Parse(cmdParts[i + 1], CultureInfo.InvariantCulture);
                        startPoint = new Vector2(xDistance1 + startPoint.X, startPoint.Y);
                        path.SegmentsInternal.Add(PathEx.Segment.LineTo(startPoint));
                        i += 1;
                        continue;
                    case "z":
                    case "Z":
                        // This guard stops a second FigureEnd being added after an arc has already
                        // closed a full circle, or after an earlier Z.
                        if (path.Segments.Last().Type != PathEx.SegmentType.FigureEnd)
                        {
                            path.SegmentsInternal.Add(PathEx.Segment.FigureEnd(true));
                            // After a close, startPoint returns to the figure's start, so a
                            // following relative command is measured from that point.
                            startPoint = figureStart;
                        }
                        continue;
                }
            }
            // Makes sure every returned path ends with a FigureEnd segment, even without a final
            // Z.
            if (path.Segments.Last().Type != PathEx.SegmentType.FigureEnd)
            {
                path.SegmentsInternal.Add(PathEx.Segment.FigureEnd(true));
            }
            return path;
        }

        /// <summary>
        /// Returns true when the 2D cross product of (end − start) and (point − start) is negative.
        /// For start (0,0), end (6,0) and point (3,−4) it gives 6·(−4) − 0·3 = −24, so the result
        /// is true.
        /// </summary>
        private static bool IsAboveLine(double x1, double y1, double x2, double y2, double pointX, double pointY)
        {
            return (x2 - x1) * (pointY - y1) - (y2 - y1) * (pointX - x1) < 0.0;
        }

        /// <summary>
        /// Rounds both angles to whole degrees and returns a sweep that is ≥ 0 when svgSweep is 1
        /// and ≤ 0 for any other value. For start −90 and end 0, svgSweep 1 gives 0 − (−90) = 90,
        /// while svgSweep 0 gives −(360 − 0 − 90) = −270.
        /// </summary>
        private static double CalculateSweep(double startangle, double sweepAngle, int svgSweep)
        {
            startangle = Math.Round(startangle);
            sweepAngle = Math.Round(sweepAngle);
            double sweep = 0.0;
            if (svgSweep == 1)
            {
                // An angle of exactly 0 passes both sign tests, so a zero endpoint always takes
                // this same-sign branch.
                if (startangle >= 0.0 && sweepAngle >= 0.0 || startangle <= 0.0 && sweepAngle <= 0.0)
                {
                    if (sweepAngle > startangle)
                    {
                        sweep = sweepAngle - startangle;
                    }
                    else
                    {
                        sweep = 360.0 - startangle + sweepAngle;
                    }
                }
                else if (startangle >= 0.0 && sweepAngle <= 0.0)
                {
                    // For start 90 and end −90 this gives 360 − 90 − 90 = 180.
                    sweep = 360.0 - Math.Abs(startangle) - Math.Abs(sweepAngle);
                }
                else if (startangle <= 0.0 && sweepAngle >= 0.0)
                {
                    sweep = sweepAngle - startangle;
                }
            }
            else if (startangle >= 0.0 && sweepAngle >= 0.0 || startangle <= 0.0 && sweepAngle <= 0.0)
            {
                if (sweepAngle < startangle)
                {
                    sweep = -(startangle - sweepAngle);
                }
                else
                {
                    sweep = -(360.0 - sweepAngle + startangle);
                }
            }
            else if (startangle >= 0.0 && sweepAngle <= 0.0)
            {
                sweep = -(startangle - sweepAngle);
            }
            else if (startangle <= 0.0 && sweepAngle >= 0.0)
            {
                sweep = -(360.0 - Math.Abs(startangle) - Math.Abs(sweepAngle));
            }
            return sweep;
        }

        /// <summary>
        /// Raises a quadratic curve to a cubic by moving 2/3 of the way from each end toward the
        /// single control point. For start (0,0), control (3,6) and end (6,0), the cubic controls
        /// are (2,4) and (4,4).
        /// </summary>
        private static PathEx.Segment ConvertToCubicBezier(float startX, float startY, float controlX, float controlY, float endX, float endY)
        {
            float third = 2.0f / 3.0f;
            float tempX = startX + third * (controlX - startX);
            float tempY = startY + third * (controlY - startY);
            float tempX2 = endX + third * (controlX - endX);
            float tempY2 = endY + third * (controlY - endY);
            var control1 = new Vector2(tempX, tempY);
            var control2 = new Vector2(tempX2, tempY2);
            var end = new Vector2(endX, endY);
            return PathEx.Segment.BezierTo(control1, control2, end);
        }

        /// <summary>
        /// Offsets the chord midpoint along the chord's perpendicular by sqrt(r² − (d/2)²). For
        /// (0,0)→(6,0) with r 5, that distance is 4 and X stays 3 for both signs.
        /// </summary>
        private static double CenterX(double x1, double y1, double x2, double y2, double radius, bool minus)
        {
            double squareRadius = radius * radius;
            double lengthOfChord = Math.Sqrt((x2 - x1) * (x2 - x1) + ((y2 - y1) * (y2 - y1)));
            double midX = (x1 + x2) / 2.0;
            if (minus)
            {
                return midX - Math.Sqrt(squareRadius - (lengthOfChord / 2.0) * (lengthOfChord / 2.0)) * ((y1 - y2) / lengthOfChord);
            }
            return midX + Math.Sqrt(squareRadius - (lengthOfChord / 2.0) * (lengthOfChord / 2.0)) * ((y1 - y2) / lengthOfChord);
        }

        /// <summary>
        /// Same offset on Y. For (0,0)→(6,0) with r 5, the minus centre has Y = 0 − 4·(6/6) = −4
        /// and the plus centre has Y = 4.
        /// </summary>
        private static double CenterY(double x1, double y1, double x2, double y2, double radius, bool minus)
        {
            double squareRadius = radius * radius;
            double lengthOfChord = Math.Sqrt((x2 - x1) * (x2 - x1) + ((y2 - y1) * (y2 - y1)));
            double midY = (y1 + y2) / 2.0;
            if (minus)
            {
                return midY - Math.Sqrt(squareRadius - (lengthOfChord / 2.0) * (lengthOfChord / 2.0)) * ((x2 - x1) / lengthOfChord);
            }
            return midY + Math.Sqrt(squareRadius - (lengthOfChord / 2.0) * (lengthOfChord / 2.0)) * ((x2 - x1) / lengthOfChord);
        }
    }
}
