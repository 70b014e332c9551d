using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Hit tests on a path: whether a point lies in its filled area (non-zero winding, every
    /// sub-path closed) or on its outline drawn with a given stroke width. Curves and arcs are
    /// followed in short straight pieces.
    /// </summary>
    public class _PathUtil
    {
        const int CurvePieces = 16;

        sealed class Polyline
        {
            public readonly List<double> xs = new List<double>();
            public readonly List<double> ys = new List<double>();
            public bool closed;
            public void add(double x, double y)
            {
                xs.Add(x);
                ys.Add(y);
            }
        }

        static List<Polyline> flatten(IPath path)
        {
            var result = new List<Polyline>();
            if (path == null || path.commands == null)
            {
                return result;
            }
            Polyline current = null;
            double x = 0, y = 0, startX = 0, startY = 0;
            foreach (var command in path.commands)
            {
                switch (command)
                {
                    case IMoveToPathCommand move:
                        current = new Polyline();
                        result.Add(current);
                        x = startX = move.x;
                        y = startY = move.y;
                        current.add(x, y);
                        break;
                    case ILineToPathCommand line:
                        current = ensure(result, current, x, y);
                        x = line.x;
                        y = line.y;
                        current.add(x, y);
                        break;
                    case ICurveToPathCommand curve:
                        current = ensure(result, current, x, y);
                        for (int i = 1; i <= CurvePieces; i++)
                        {
                            double t = (double)i / CurvePieces, u = 1 - t;
                            current.add(u * u * u * x + 3 * u * u * t * curve.cpx1 + 3 * u * t * t * curve.cpx2 + t * t * t * curve.x,
                                        u * u * u * y + 3 * u * u * t * curve.cpy1 + 3 * u * t * t * curve.cpy2 + t * t * t * curve.y);
                        }
                        x = curve.x;
                        y = curve.y;
                        break;
                    case IQuadraticCurveToPathCommand quad:
                        current = ensure(result, current, x, y);
                        for (int i = 1; i <= CurvePieces; i++)
                        {
                            double t = (double)i / CurvePieces, u = 1 - t;
                            current.add(u * u * x + 2 * u * t * quad.cpx + t * t * quad.x,
                                        u * u * y + 2 * u * t * quad.cpy + t * t * quad.y);
                        }
                        x = quad.x;
                        y = quad.y;
                        break;
                    case IArcPathCommand arc:
                        {
                            var canvasArc = _PathCommandUtility._toCanvasArcPathCommand(arc, x, y);
                            double cos = System.Math.Cos(canvasArc.rotation), sin = System.Math.Sin(canvasArc.rotation);
                            for (int i = 0; i <= CurvePieces * 2; i++)
                            {
                                double t = canvasArc.startAngle + canvasArc.sweepAngle * i / (CurvePieces * 2);
                                double ex = canvasArc.rx * System.Math.Cos(t), ey = canvasArc.ry * System.Math.Sin(t);
                                double px = canvasArc.cx + ex * cos - ey * sin, py = canvasArc.cy + ex * sin + ey * cos;
                                if (double.IsNaN(px) || double.IsNaN(py))
                                {
                                    continue;
                                }
                                current = ensure(result, current, px, py);
                                current.add(px, py);
                                x = px;
                                y = py;
                            }
                            var endX = _PathCommandUtility._getCommandEndPointXCoordinate(arc);
                            var endY = _PathCommandUtility._getCommandEndPointYCoordinate(arc);
                            if (endX != null && endY != null)
                            {
                                x = endX.Value;
                                y = endY.Value;
                            }
                            break;
                        }
                    default:
                        if (command.type == PathCommandType.Close && current != null)
                        {
                            current.closed = true;
                            x = startX;
                            y = startY;
                            current = null;
                        }
                        break;
                }
            }
            return result;
        }

        static Polyline ensure(List<Polyline> result, Polyline current, double x, double y)
        {
            if (current == null)
            {
                current = new Polyline();
                current.add(x, y);
                result.Add(current);
            }
            return current;
        }

        /// <summary>
        /// Whether the point lies inside the area the path fills (non-zero winding rule).
        /// </summary>
        public bool contain(IPath path, double x, double y)
        {
            int winding = 0;
            foreach (var line in flatten(path))
            {
                int n = line.xs.Count;
                for (int i = 0; i < n; i++)
                {
                    double x0 = line.xs[i], y0 = line.ys[i];
                    double x1 = line.xs[(i + 1) % n], y1 = line.ys[(i + 1) % n];
                    if (y0 <= y)
                    {
                        if (y1 > y && cross(x0, y0, x1, y1, x, y) > 0)
                        {
                            winding++;
                        }
                    }
                    else if (y1 <= y && cross(x0, y0, x1, y1, x, y) < 0)
                    {
                        winding--;
                    }
                }
            }
            return winding != 0;
        }

        static double cross(double x0, double y0, double x1, double y1, double x, double y) => (x1 - x0) * (y - y0) - (x - x0) * (y1 - y0);

        /// <summary>
        /// Whether the point lies on the path's outline drawn with the given stroke width.
        /// </summary>
        public bool containStroke(IPath path, double strokeWidth, double x, double y)
        {
            double half = System.Math.Max(strokeWidth, 0) / 2;
            foreach (var line in flatten(path))
            {
                int n = line.xs.Count;
                int segments = line.closed ? n : n - 1;
                if (n == 1 && distance(line.xs[0], line.ys[0], line.xs[0], line.ys[0], x, y) <= half)
                {
                    return true;
                }
                for (int i = 0; i < segments; i++)
                {
                    if (distance(line.xs[i], line.ys[i], line.xs[(i + 1) % n], line.ys[(i + 1) % n], x, y) <= half)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static double distance(double x0, double y0, double x1, double y1, double x, double y)
        {
            double dx = x1 - x0, dy = y1 - y0;
            double length = dx * dx + dy * dy;
            double t = length == 0 ? 0 : System.Math.Max(0, System.Math.Min(1, ((x - x0) * dx + (y - y0) * dy) / length));
            double px = x0 + t * dx - x, py = y0 + t * dy - y;
            return System.Math.Sqrt(px * px + py * py);
        }
    }
}
