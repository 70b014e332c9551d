using System;
using System.Collections.Generic;
using System.Drawing;
using Gdi = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    /// <summary>
    /// Draws the grid lines of a list, a calendar or a text box. Lines are collected between
    /// BeginDraw and EndDraw; EndDraw sorts them by style, dash and colour (LineComparer) so that
    /// one pen serves each run of alike lines, and draws them.
    /// Written from its callers (Grid.GridPainter, ListSkin, TextEditorDocument).
    /// </summary>
    internal sealed class GridRender
    {
        private static readonly LineComparer _comparer = new LineComparer();
        private readonly List<Line> _lines = new List<Line>();
        private Gdi.Graphics _graphics;
        private Gdi.Graphics _ownedGraphics;

        /// <summary>Starts a run of lines drawn on the graphics.</summary>
        public void BeginDraw(Gdi.Graphics graphics)
        {
            if (graphics == null)
                throw new ArgumentNullException("graphics");
            _graphics = graphics;
            _lines.Clear();
        }

        /// <summary>Starts a run of lines drawn on GDI+ graphics (the list skins); EndDraw gives the graphics back.</summary>
        public void BeginDraw(Graphics graphics)
        {
            _ownedGraphics = Gdi.Graphics.FromGdiplusGraphics(graphics);
            BeginDraw(_ownedGraphics);
        }

        /// <summary>Adds a line; a line whose ends share a row or a column is drawn straight.</summary>
        public void DrawLine(Line line)
        {
            if (line.Style == LineStyle.None)
                return;
            _lines.Add(line);
        }

        public void DrawHorizontalLine(Point startPoint, Point endPoint, LineStyle style, LineDash dash, Color color)
        {
            DrawLine(Line.Horizontalize(new Line(startPoint, endPoint, style, dash, color)));
        }

        public void DrawHorizontalLine(Line line)
        {
            DrawLine(Line.Horizontalize(line));
        }

        public void DrawVerticalLine(Point startPoint, Point endPoint, LineStyle style, LineDash dash, Color color)
        {
            DrawLine(Line.Verticalize(new Line(startPoint, endPoint, style, dash, color)));
        }

        public void DrawVerticalLine(Line line)
        {
            DrawLine(Line.Verticalize(line));
        }

        /// <summary>Draws the collected lines and ends the run.</summary>
        public void EndDraw()
        {
            if (_graphics == null)
                throw new InvalidOperationException("BeginDraw was not called.");
            try
            {
                _lines.Sort(_comparer);
                Gdi.Pen pen = null;
                Line penLine = default(Line);
                try
                {
                    foreach (Line line in _lines)
                    {
                        // Inset and raised lines take two colours; they get their own pens.
                        if (line.Style == LineStyle.Inset || line.Style == LineStyle.Raised)
                        {
                            DrawBeveled(line);
                            continue;
                        }
                        if (pen == null || _comparer.Compare(penLine, line) != 0 || penLine.Color != line.Color)
                        {
                            if (pen != null)
                                pen.Dispose();
                            pen = CreatePen(line.Dash, line.Color);
                            penLine = line;
                        }
                        DrawStrokes(pen, line);
                    }
                }
                finally
                {
                    if (pen != null)
                        pen.Dispose();
                }
            }
            finally
            {
                _lines.Clear();
                _graphics = null;
                if (_ownedGraphics != null)
                {
                    _ownedGraphics.Dispose();
                    _ownedGraphics = null;
                }
            }
        }

        /// <summary>Single draws one stroke, Thick two side by side, Double two with a pixel between.</summary>
        private void DrawStrokes(Gdi.Pen pen, Line line)
        {
            switch (line.Style)
            {
                case LineStyle.Single:
                    DrawStroke(pen, line, 0);
                    break;
                case LineStyle.Thick:
                    DrawStroke(pen, line, 0);
                    DrawStroke(pen, line, 1);
                    break;
                case LineStyle.Double:
                    DrawStroke(pen, line, 0);
                    DrawStroke(pen, line, 2);
                    break;
                case LineStyle.Hatch:
                case LineStyle.Wave:
                case LineStyle.ZigZag:
                    DrawPattern(pen, line);
                    break;
            }
        }

        /// <summary>
        /// Hatch: slanted strokes 2 pixels across, one every 3 pixels; ZigZag: strokes going 2 pixels across and back
        /// every 2 pixels; Wave: the same with rounded turns (period 6). All lie on the side Thick and Double widen to.
        /// </summary>
        private void DrawPattern(Gdi.Pen pen, Line line)
        {
            bool horizontal = line.StartPoint.Y == line.EndPoint.Y;
            int from = horizontal ? Math.Min(line.StartPoint.X, line.EndPoint.X) : Math.Min(line.StartPoint.Y, line.EndPoint.Y);
            int to = horizontal ? Math.Max(line.StartPoint.X, line.EndPoint.X) : Math.Max(line.StartPoint.Y, line.EndPoint.Y);
            int across = horizontal ? line.StartPoint.Y : line.StartPoint.X;
            Func<int, int, Point> at = (along, offset) => horizontal ? new Point(along, across + offset) : new Point(across + offset, along);
            if (line.Style == LineStyle.Hatch)
            {
                for (int p = from; p + 2 <= to; p += 3)
                    _graphics.DrawLine(pen, at(p, 2), at(p + 2, 0));
                return;
            }
            int[] offsets = line.Style == LineStyle.ZigZag ? new int[] { 0, 2 } : new int[] { 0, 0, 1, 2, 2, 1 };
            int step = line.Style == LineStyle.ZigZag ? 2 : 1;
            for (int p = from, i = 0; p < to; p += step, i++)
                _graphics.DrawLine(pen, at(p, offsets[i % offsets.Length]), at(Math.Min(p + step, to), offsets[(i + 1) % offsets.Length]));
        }

        /// <summary>Inset: the dark stroke first (top or left), then the light one; raised the other way.</summary>
        private void DrawBeveled(Line line)
        {
            Color dark = System.Windows.Forms.ControlPaint.Dark(line.Color);
            Color light = System.Windows.Forms.ControlPaint.LightLight(line.Color);
            Color first = line.Style == LineStyle.Inset ? dark : light;
            Color second = line.Style == LineStyle.Inset ? light : dark;
            using (Gdi.Pen firstPen = CreatePen(line.Dash, first))
                DrawStroke(firstPen, line, 0);
            using (Gdi.Pen secondPen = CreatePen(line.Dash, second))
                DrawStroke(secondPen, line, 1);
        }

        /// <summary>Draws the line moved across its direction by offset pixels (down for a horizontal line, right otherwise).</summary>
        private void DrawStroke(Gdi.Pen pen, Line line, int offset)
        {
            Point start = line.StartPoint;
            Point end = line.EndPoint;
            if (start.Y == end.Y)
            {
                start.Y += offset;
                end.Y += offset;
            }
            else
            {
                start.X += offset;
                end.X += offset;
            }
            _graphics.DrawLine(pen, start, end);
        }

        private static Gdi.Pen CreatePen(LineDash dash, Color color)
        {
            switch (dash)
            {
                case LineDash.Dotted:
                    return new Gdi.PatternPen(new int[] { 2, 2 }, color);
                case LineDash.Dashed:
                    return new Gdi.PatternPen(Gdi.PatternPen.DashPattern, color);
                case LineDash.DashDot:
                    return new Gdi.PatternPen(Gdi.PatternPen.DashDotPattern, color);
                case LineDash.DashDotDot:
                    return new Gdi.PatternPen(Gdi.PatternPen.DashDotDotPattern, color);
                case LineDash.Hair:
                    return new Gdi.PatternPen(Gdi.PatternPen.DotPattern, color);
                default:
                    return new Gdi.SolidPen(color);
            }
        }
    }
}
