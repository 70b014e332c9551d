using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace C1.Framework
{
    /// <summary>One piece of an SVG-style path: it runs from Start to End and adds itself to a GraphicsPath.</summary>
    internal abstract class PathSegment
    {
        protected PathSegment(PointF start, PointF end)
        {
            Start = start;
            End = end;
        }

        public PointF Start { get; }

        public PointF End { get; }

        public abstract void AddToPath(GraphicsPath path);
    }

    /// <summary>Reads the path data of a C1PathIcon (SVG path syntax: M L H V C S Q T A Z, absolute and relative) into segments.</summary>
    internal static class PathDataParser
    {
        private sealed class MoveSegment : PathSegment
        {
            public MoveSegment(PointF start, PointF end) : base(start, end) { }
            public override void AddToPath(GraphicsPath path) { path.StartFigure(); }
        }

        private sealed class LineSegment : PathSegment
        {
            public LineSegment(PointF start, PointF end) : base(start, end) { }
            public override void AddToPath(GraphicsPath path) { path.AddLine(Start, End); }
        }

        private sealed class CloseSegment : PathSegment
        {
            public CloseSegment(PointF start, PointF end) : base(start, end) { }
            public override void AddToPath(GraphicsPath path)
            {
                if (Start != End)
                    path.AddLine(Start, End);
                path.CloseFigure();
            }
        }

        private sealed class BezierSegment : PathSegment
        {
            public readonly PointF Control1, Control2;
            public BezierSegment(PointF start, PointF c1, PointF c2, PointF end) : base(start, end) { Control1 = c1; Control2 = c2; }
            public override void AddToPath(GraphicsPath path) { path.AddBezier(Start, Control1, Control2, End); }
        }

        public static SegmentCollection2 Parse(string data)
        {
            var segments = new SegmentCollection2();
            int pos = 0;
            char command = '\0';
            PointF current = PointF.Empty, figureStart = PointF.Empty, lastControl = PointF.Empty;
            char lastCommand = '\0';
            while (true)
            {
                SkipSeparators(data, ref pos);
                if (pos >= data.Length)
                    break;
                char c = data[pos];
                if (char.IsLetter(c) && c != 'e' && c != 'E')
                {
                    command = c;
                    pos++;
                }
                else if (command == '\0')
                {
                    throw new FormatException("Path data must begin with a command: " + data);
                }
                bool relative = char.IsLower(command);
                PointF origin = relative ? current : PointF.Empty;
                switch (char.ToUpperInvariant(command))
                {
                    case 'M':
                        {
                            PointF p = Offset(origin, ReadPoint(data, ref pos));
                            segments.Add(new MoveSegment(current, p));
                            current = figureStart = p;
                            // Further pairs after a move are lines.
                            command = relative ? 'l' : 'L';
                            break;
                        }
                    case 'L':
                        {
                            PointF p = Offset(origin, ReadPoint(data, ref pos));
                            segments.Add(new LineSegment(current, p));
                            current = p;
                            break;
                        }
                    case 'H':
                        {
                            float x = ReadNumber(data, ref pos) + origin.X;
                            PointF p = new PointF(x, current.Y);
                            segments.Add(new LineSegment(current, p));
                            current = p;
                            break;
                        }
                    case 'V':
                        {
                            float y = ReadNumber(data, ref pos) + origin.Y;
                            PointF p = new PointF(current.X, y);
                            segments.Add(new LineSegment(current, p));
                            current = p;
                            break;
                        }
                    case 'C':
                    case 'S':
                        {
                            PointF c1;
                            if (char.ToUpperInvariant(command) == 'C')
                                c1 = Offset(origin, ReadPoint(data, ref pos));
                            else
                                c1 = "CcSs".IndexOf(lastCommand) >= 0 ? new PointF(2 * current.X - lastControl.X, 2 * current.Y - lastControl.Y) : current;
                            PointF c2 = Offset(origin, ReadPoint(data, ref pos));
                            PointF p = Offset(origin, ReadPoint(data, ref pos));
                            segments.Add(new BezierSegment(current, c1, c2, p));
                            lastControl = c2;
                            current = p;
                            break;
                        }
                    case 'Q':
                    case 'T':
                        {
                            PointF q;
                            if (char.ToUpperInvariant(command) == 'Q')
                                q = Offset(origin, ReadPoint(data, ref pos));
                            else
                                q = "QqTt".IndexOf(lastCommand) >= 0 ? new PointF(2 * current.X - lastControl.X, 2 * current.Y - lastControl.Y) : current;
                            PointF p = Offset(origin, ReadPoint(data, ref pos));
                            // A quadratic curve is the cubic whose controls lie two thirds of the way to q.
                            PointF c1 = new PointF(current.X + 2f / 3f * (q.X - current.X), current.Y + 2f / 3f * (q.Y - current.Y));
                            PointF c2 = new PointF(p.X + 2f / 3f * (q.X - p.X), p.Y + 2f / 3f * (q.Y - p.Y));
                            segments.Add(new BezierSegment(current, c1, c2, p));
                            lastControl = q;
                            current = p;
                            break;
                        }
                    case 'A':
                        {
                            float rx = ReadNumber(data, ref pos);
                            float ry = ReadNumber(data, ref pos);
                            float phi = ReadNumber(data, ref pos);
                            var largeArc = ReadNumber(data, ref pos) != 0 ? ClipboardOptions.Formatted : ClipboardOptions.None;
                            var sweep = ReadNumber(data, ref pos) != 0 ? ExportOptions.Embedded : ExportOptions.None;
                            PointF p = Offset(origin, ReadPoint(data, ref pos));
                            segments.Add(new ArcSegment(current, rx, ry, phi, largeArc, sweep, p));
                            current = p;
                            break;
                        }
                    case 'Z':
                        segments.Add(new CloseSegment(current, figureStart));
                        current = figureStart;
                        command = '\0';
                        break;
                    default:
                        throw new FormatException("Unknown path command '" + command + "' in: " + data);
                }
                lastCommand = command == '\0' ? 'Z' : command;
            }
            return segments;
        }

        private static PointF Offset(PointF origin, PointF p)
        {
            return new PointF(origin.X + p.X, origin.Y + p.Y);
        }

        private static PointF ReadPoint(string data, ref int pos)
        {
            float x = ReadNumber(data, ref pos);
            float y = ReadNumber(data, ref pos);
            return new PointF(x, y);
        }

        private static void SkipSeparators(string data, ref int pos)
        {
            while (pos < data.Length && (char.IsWhiteSpace(data[pos]) || data[pos] == ','))
                pos++;
        }

        private static float ReadNumber(string data, ref int pos)
        {
            SkipSeparators(data, ref pos);
            int start = pos;
            if (pos < data.Length && (data[pos] == '-' || data[pos] == '+'))
                pos++;
            bool dot = false;
            while (pos < data.Length)
            {
                char c = data[pos];
                if (char.IsDigit(c))
                    pos++;
                else if (c == '.' && !dot)
                {
                    dot = true;
                    pos++;
                }
                else if ((c == 'e' || c == 'E') && pos > start)
                {
                    pos++;
                    if (pos < data.Length && (data[pos] == '-' || data[pos] == '+'))
                        pos++;
                }
                else
                    break;
            }
            float value;
            if (!float.TryParse(data.Substring(start, pos - start), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                throw new FormatException("Number expected at " + start + " in path data: " + data);
            return value;
        }
    }
}
