using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Geometry, fixed-point and scanline helpers of the rasterizer, and the levels, palette and
    /// dithering helpers of the bitmap classes.
    /// </summary>
    internal static unsafe partial class PixelOps
    {
        #region points and vectors

        internal static PointF TransformPoint(float x, float y, Matrix3x2 m)
        {
            return new PointF(x * m.M11 + y * m.M21 + m.M31, x * m.M12 + y * m.M22 + m.M32);
        }

        internal static PointF TransformPoint(PointF p, Matrix3x2 m) => TransformPoint(p.X, p.Y, m);

        internal static PointF CalcPoint(PointF p, Matrix3x2 m) => TransformPoint(p.X, p.Y, m);

        internal static PointF Multiply(PointF p, Matrix3x2 m) => TransformPoint(p.X, p.Y, m);

        internal static PointF gd(PointF p, Matrix3x2 m) => TransformPoint(p.X, p.Y, m);

        internal static PointF ge(float x, float y, Matrix3x2 m) => TransformPoint(x, y, m);

        internal static float Length(float dx, float dy) => (float)Math.Sqrt(dx * dx + dy * dy);

        internal static float LengthSquared(float dx, float dy) => dx * dx + dy * dy;

        internal static float Distance(float dx, float dy) => (float)Math.Sqrt(dx * dx + dy * dy);

        /// <summary>Cross product of (a - o) and (b - o): positive when o, a, b turn counter-clockwise.</summary>
        internal static float CrossProduct(PointF a, PointF o, PointF b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        }

        /// <summary>Dot product of (x1 - x0, y1 - y0) and (x2 - x0, y2 - y0).</summary>
        internal static float DotProduct(float x0, float y0, float x1, float y1, float x2, float y2)
        {
            return (x1 - x0) * (x2 - x0) + (y1 - y0) * (y2 - y0);
        }

        /// <summary>Dot product of (a - o) and (b - o), o being the middle argument.</summary>
        internal static float DotProduct(PointF a, PointF o, PointF b)
        {
            return (a.X - o.X) * (b.X - o.X) + (a.Y - o.Y) * (b.Y - o.Y);
        }

        /// <summary>Orientation of the triangle (x0, y0), (x1, y1), (x2, y2): twice its signed area.</summary>
        internal static float gp(float x0, float y0, float x1, float y1, float x2, float y2)
        {
            return (x1 - x0) * (y2 - y0) - (y1 - y0) * (x2 - x0);
        }

        /// <summary>True when a vector is too short to give a direction.</summary>
        internal static bool gg(float dx, float dy) => Math.Abs(dx) < 1e-5f && Math.Abs(dy) < 1e-5f;

        internal static bool IsNearZero(float dx, float dy) => gg(dx, dy);

        internal static float Hypot(float dx, float dy) => (float)Math.Sqrt(dx * dx + dy * dy);

        internal static float Distance(PointF a, PointF b) => Hypot(b.X - a.X, b.Y - a.Y);

        internal static bool PointsEqual(PointF a, PointF b) => gg(a.X - b.X, a.Y - b.Y);

        /// <summary>Orientation of (x0, y0), (x1, y1), (x2, y2) (another name of <see cref="gp"/>).</summary>
        internal static float CrossProduct(float x0, float y0, float x1, float y1, float x2, float y2) => gp(x0, y0, x1, y1, x2, y2);

        /// <summary>
        /// Crosses the lines of two offset edges (each from its start to its control point): Width
        /// is the parameter on the first edge, Height on the second, Position the crossing point.
        /// False when the edges are parallel.
        /// </summary>
        internal static bool TryIntersect(BezierSegment a, BezierSegment b, out PathPoint result)
        {
            float ax = a.controlX - a.startX, ay = a.controlY - a.startY;
            float bx = b.controlX - b.startX, by = b.controlY - b.startY;
            float d = ax * by - ay * bx;
            if (Math.Abs(d) < 1e-9f)
            {
                result = PathPoint.Empty;
                return false;
            }
            float cx = b.startX - a.startX, cy = b.startY - a.startY;
            float t = (cx * by - cy * bx) / d;
            float u = (cx * ay - cy * ax) / d;
            result = new PathPoint(a.startX + ax * t, a.startY + ay * t, t, u);
            return true;
        }

        /// <summary>
        /// The crossing of the lines of two offset edges; X is negative infinity when they are
        /// parallel.
        /// </summary>
        internal static PointF IntersectSegments(BezierSegment a, BezierSegment b)
        {
            if (!TryIntersect(a, b, out var p))
                return new PointF(float.NegativeInfinity, float.NegativeInfinity);
            return p.Position;
        }

        /// <summary>
        /// A point on the line of an offset edge at distance d past its end (the control point)
        /// when d is positive, or before its start when d is negative.
        /// </summary>
        internal static PointF ExtendSegment(BezierSegment s, float d)
        {
            float dx = s.controlX - s.startX, dy = s.controlY - s.startY;
            float len = Hypot(dx, dy);
            if (len == 0)
                return d >= 0 ? s.ControlPoint : s.StartPoint;
            dx = dx / len * d;
            dy = dy / len * d;
            return d >= 0 ? new PointF(s.controlX + dx, s.controlY + dy) : new PointF(s.startX + dx, s.startY + dy);
        }

        internal static bool IsNotFinite(float v) => float.IsNaN(v) || float.IsInfinity(v);

        internal static bool fn(float v) => IsNotFinite(v);

        /// <summary>Throws when a rectangle has a coordinate that is not a finite number.</summary>
        internal static void fl(RectangleF r)
        {
            if (IsNotFinite(r.X) || IsNotFinite(r.Y) || IsNotFinite(r.Width) || IsNotFinite(r.Height))
                throw new ArgumentException("The rectangle has a coordinate that is not a finite number.");
        }

        /// <summary>Throws when a matrix has an element that is not a finite number.</summary>
        internal static void fm(Matrix3x2 m)
        {
            if (IsNotFinite(m.M11) || IsNotFinite(m.M12) || IsNotFinite(m.M21) || IsNotFinite(m.M22) || IsNotFinite(m.M31) || IsNotFinite(m.M32))
                throw new ArgumentException("The matrix has an element that is not a finite number.");
        }

        internal static float Round(float v) => (float)Math.Round(v);

        internal static float fi(float v) => (float)Math.Round(v);

        internal static Vector2 RoundPoint(Vector2 p) => new Vector2((float)Math.Round(p.X), (float)Math.Round(p.Y));

        internal static PointF RoundPoint(PointF p) => new PointF((float)Math.Round(p.X), (float)Math.Round(p.Y));

        #endregion

        #region fixed point (TrueType hinting)

        internal static float FromF26Dot6(int v) => v / 64f;

        internal static int ToF26Dot6(float v) => (int)Math.Round(v * 64f);

        internal static float RoundF26Dot6(float v) => (float)Math.Round(v * 64f) / 64f;

        internal static float FromF2Dot14(int v) => v / 16384f;

        internal static int ToF2Dot14(float v) => (int)Math.Round(v * 16384f);

        internal static float RoundF2Dot14(float v) => (float)Math.Round(v * 16384f) / 16384f;

        #endregion

        #region fractions (TIFF rationals)

        internal static float FloatFromFraction(uint numerator, uint denominator) => denominator == 0 ? 0f : (float)((double)numerator / denominator);

        internal static float FloatFromFractionSigned(int numerator, int denominator) => denominator == 0 ? 0f : (float)((double)numerator / denominator);

        internal static float ez(uint numerator, uint denominator) => FloatFromFraction(numerator, denominator);

        internal static float fb(int numerator, int denominator) => FloatFromFractionSigned(numerator, denominator);

        /// <summary>A fraction close to a non-negative value, with a denominator up to 10^6.</summary>
        internal static (uint, uint) FloatFractionParts(float value)
        {
            if (!(value > 0f) || IsNotFinite(value))
                return (0u, 1u);
            uint den = 1;
            double v = value;
            while (den < 1000000 && Math.Abs(v * den - Math.Round(v * den)) > 1e-6 * v * den && v * den * 10 < uint.MaxValue)
                den *= 10;
            return ((uint)Math.Round(v * den), den);
        }

        internal static (int, int) FloatFractionPartsSigned(float value)
        {
            var (n, d) = FloatFractionParts(Math.Abs(value));
            int num = (int)Math.Min(n, int.MaxValue);
            return (value < 0 ? -num : num, (int)d);
        }

        internal static (uint, uint) fa(float value) => FloatFractionParts(value);

        internal static (int, int) fc(float value) => FloatFractionPartsSigned(value);

        #endregion

        #region curves and figures

        /// <summary>Appends the flattened points of a quadratic Bézier (the start point excluded).</summary>
        internal static void AddQuadraticBezier(List<PointF> points, int level, float x0, float y0, float x1, float y1, float x2, float y2)
        {
            float len = Length(x1 - x0, y1 - y0) + Length(x2 - x1, y2 - y1);
            int n = Math.Max(2, Math.Min(100, (int)(len / 2f)));
            for (int i = 1; i <= n; i++)
            {
                float t = (float)i / n, u = 1 - t;
                points.Add(new PointF(u * u * x0 + 2 * u * t * x1 + t * t * x2, u * u * y0 + 2 * u * t * y1 + t * t * y2));
            }
        }

        internal static void gt(List<PointF> points, int level, float x0, float y0, float x1, float y1, float x2, float y2) => AddQuadraticBezier(points, level, x0, y0, x1, y1, x2, y2);

        /// <summary>Appends the flattened points of a cubic Bézier (the start point excluded).</summary>
        internal static void FlattenCubicBezier(List<PointF> points, int level, float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            float len = Length(x1 - x0, y1 - y0) + Length(x2 - x1, y2 - y1) + Length(x3 - x2, y3 - y2);
            int n = Math.Max(2, Math.Min(200, (int)(len / 2f)));
            for (int i = 1; i <= n; i++)
            {
                float t = (float)i / n, u = 1 - t;
                float a = u * u * u, b = 3 * u * u * t, c = 3 * u * t * t, d = t * t * t;
                points.Add(new PointF(a * x0 + b * x1 + c * x2 + d * x3, a * y0 + b * y1 + c * y2 + d * y3));
            }
        }

        /// <summary>
        /// Ends a figure: repeated points in a row are dropped, and a closed figure (whose closing
        /// edge back to the first point is implied) loses a last point that repeats the first.
        /// </summary>
        internal static void CloseFigure(List<PointF> points, bool closed)
        {
            for (int i = points.Count - 1; i > 0; i--)
                if (points[i] == points[i - 1])
                    points.RemoveAt(i);
            if (closed && points.Count > 1 && points[0] == points[points.Count - 1])
                points.RemoveAt(points.Count - 1);
        }

        internal static void gr(List<PointF> points, bool closed) => CloseFigure(points, closed);

        #endregion

        #region scanline crossings

        /// <summary>
        /// Crossings of the scanline y with the figures' edges for the even-odd rule, sorted; pairs
        /// of values are inside spans. Returns the count.
        /// </summary>
        internal static int n(PointF[][] polys, float[] xs, float y)
        {
            int count = 0;
            foreach (var poly in polys)
            {
                if (poly == null)
                    continue;
                int m = poly.Length;
                for (int i = 0; i < m; i++)
                {
                    PointF p0 = poly[i], p1 = poly[(i + 1) % m];
                    if ((p0.Y <= y && p1.Y > y) || (p1.Y <= y && p0.Y > y))
                    {
                        if (count < xs.Length)
                            xs[count++] = p0.X + (y - p0.Y) * (p1.X - p0.X) / (p1.Y - p0.Y);
                    }
                }
            }
            Array.Sort(xs, 0, count);
            return count;
        }

        /// <summary>
        /// Crossings for the nonzero winding rule: the spans where the winding number is not zero,
        /// as pairs of values. dirs is scratch space for the edge directions. Returns the count.
        /// </summary>
        internal static int r(PointF[][] polys, float[] xs, bool[] dirs, float y)
        {
            int count = 0;
            foreach (var poly in polys)
            {
                if (poly == null)
                    continue;
                int m = poly.Length;
                for (int i = 0; i < m; i++)
                {
                    PointF p0 = poly[i], p1 = poly[(i + 1) % m];
                    bool up = p0.Y <= y && p1.Y > y;
                    bool down = p1.Y <= y && p0.Y > y;
                    if ((up || down) && count < xs.Length)
                    {
                        xs[count] = p0.X + (y - p0.Y) * (p1.X - p0.X) / (p1.Y - p0.Y);
                        dirs[count] = up;
                        count++;
                    }
                }
            }
            // insertion sort keeps each direction with its crossing
            for (int i = 1; i < count; i++)
            {
                float x = xs[i];
                bool d = dirs[i];
                int j = i - 1;
                while (j >= 0 && xs[j] > x)
                {
                    xs[j + 1] = xs[j];
                    dirs[j + 1] = dirs[j];
                    j--;
                }
                xs[j + 1] = x;
                dirs[j + 1] = d;
            }
            int winding = 0, result = 0;
            for (int i = 0; i < count; i++)
            {
                int before = winding;
                winding += dirs[i] ? 1 : -1;
                if (before == 0 && winding != 0)
                    xs[result++] = xs[i];
                else if (before != 0 && winding == 0)
                    xs[result++] = xs[i];
            }
            return result;
        }

        /// <summary>Clamps span pairs to [left, right] and drops the empty ones. Returns the new count.</summary>
        internal static int i(float[] xs, int count, float left, float right)
        {
            int result = 0;
            for (int k = 0; k + 1 < count; k += 2)
            {
                float a = Math.Max(left, xs[k]);
                float b = Math.Min(right, xs[k + 1]);
                if (b > a)
                {
                    xs[result++] = a;
                    xs[result++] = b;
                }
            }
            return result;
        }

        internal static int ComputeIntersections(PointF[][] polys, float[] xs, bool[] dirs, float y) => r(polys, xs, dirs, y);

        internal static int ComputeIntersections(PointF[][] polys, float[] xs, float y) => n(polys, xs, y);

        internal static int GetWindingIntercepts(PointF[][] polys, float[] xs, bool[] dirs, float y) => r(polys, xs, dirs, y);

        internal static int GetEvenOddIntercepts(PointF[][] polys, float[] xs, float y) => n(polys, xs, y);

        internal static int ClipIntersections(float[] xs, int count, float left, float right) => i(xs, count, left, right);

        internal static int RoundOffInterceptList(float[] xs, int count, float left, float right) => i(xs, count, left, right);

        #endregion

        #region span lists (sorted pairs of x values)

        private delegate bool SpanRule(bool inA, bool inB);

        private static int CombineSpans(float[] result, float[] a, float[] b, int na, int nb, SpanRule rule)
        {
            int ia = 0, ib = 0, count = 0;
            bool inA = false, inB = false, inside = false;
            while (ia < na || ib < nb)
            {
                float x;
                if (ib >= nb || (ia < na && a[ia] <= b[ib]))
                {
                    x = a[ia++];
                    inA = !inA;
                }
                else
                {
                    x = b[ib++];
                    inB = !inB;
                }
                bool now = rule(inA, inB);
                if (now != inside)
                {
                    if (now && count > 0 && result[count - 1] == x)
                        count--;
                    else if (count < result.Length)
                        result[count++] = x;
                    inside = now;
                }
            }
            return count & ~1;
        }

        /// <summary>Union of the spans a and b into result.</summary>
        internal static int j(float[] result, float[] a, float[] b, int na, int nb) => CombineSpans(result, a, b, na, nb, (x, y) => x || y);

        /// <summary>Intersection of the spans a and b into result.</summary>
        internal static int k(float[] result, float[] a, float[] b, int na, int nb) => CombineSpans(result, a, b, na, nb, (x, y) => x && y);

        /// <summary>The spans of a outside b into result.</summary>
        internal static int l(float[] result, float[] a, float[] b, int na, int nb) => CombineSpans(result, a, b, na, nb, (x, y) => x && !y);

        /// <summary>The spans in exactly one of a and b into result.</summary>
        internal static int m(float[] result, float[] a, float[] b, int na, int nb) => CombineSpans(result, a, b, na, nb, (x, y) => x != y);

        #endregion

        #region text strokes

        /// <summary>Stroke width of hollow (outlined) text: a thirtieth of the font size.</summary>
        internal static float GetHollowStrokeWidth(TextFormat format, TextLayout layout)
        {
            float size = format.FontSize;
            return Math.Max(0.5f, size / 30f);
        }

        internal static float GetNominalPenWidth(TextFormat format, TextLayout layout) => GetHollowStrokeWidth(format, layout);

        internal static float fd(TextFormat format, TextLayout layout) => GetHollowStrokeWidth(format, layout);

        #endregion

        #region levels

        /// <summary>
        /// Finds the darkest and lightest values after skipping lowClip of the darkest and highClip
        /// of the lightest pixels.
        /// </summary>
        internal static void w(byte* data, int count, int lowClip, int highClip, out int low, out int high)
        {
            var hist = new int[256];
            for (int i = 0; i < count; i++)
                hist[data[i]]++;
            low = 0;
            for (int acc = 0; low < 255; low++)
            {
                acc += hist[low];
                if (acc > lowClip)
                    break;
            }
            high = 255;
            for (int acc = 0; high > 0; high--)
            {
                acc += hist[high];
                if (acc > highClip)
                    break;
            }
            if (high < low)
                high = low;
        }

        /// <summary>Stretches the values so low becomes 0 and high becomes 255.</summary>
        internal static void x(byte* data, int count, int low, int high)
        {
            if (high <= low)
                return;
            float k = 255f / (high - low);
            for (int i = 0; i < count; i++)
                data[i] = (byte)ClampByte((data[i] - low) * k);
        }

        /// <summary>Stretches the values to the full range.</summary>
        internal static void y(byte* data, int count)
        {
            w(data, count, 0, 0, out int low, out int high);
            x(data, count, low, high);
        }

        /// <summary>Stretches the values to the full range after clipping the given pixel counts.</summary>
        internal static void z(byte* data, int count, int lowClip, int highClip)
        {
            w(data, count, lowClip, highClip, out int low, out int high);
            x(data, count, low, high);
        }

        /// <summary>Maps [black, white] to [outBlack, outWhite] with a midtone gamma.</summary>
        internal static void aa(byte* data, int count, int black, int white, int outBlack, int outWhite, float midtone)
        {
            var map = new byte[256];
            float gamma = midtone > 0f ? 1f / midtone : 1f;
            for (int v = 0; v < 256; v++)
            {
                float t = Math.Max(0f, Math.Min(1f, (v - black) / (float)(white - black)));
                t = (float)Math.Pow(t, gamma);
                map[v] = (byte)ClampByte(outBlack + t * (outWhite - outBlack));
            }
            for (int i = 0; i < count; i++)
                data[i] = map[data[i]];
        }

        #endregion

        #region palettes and quantization

        /// <summary>Position of a colour in the sorted colours[0..last], or where it would go.</summary>
        internal static int co(uint pixel, uint[] colors, int last)
        {
            int lo = 0, hi = last;
            while (lo <= hi)
            {
                int mid = (lo + hi) >> 1;
                if (colors[mid] == pixel)
                    return mid;
                if (colors[mid] < pixel)
                    lo = mid + 1;
                else
                    hi = mid - 1;
            }
            return lo;
        }

        /// <summary>Fills levels with steps values from min to max (0..255), as 0..1.</summary>
        internal static void en(List<float> levels, int steps, uint min, uint max)
        {
            levels.Clear();
            if (steps <= 1 || max <= min)
            {
                levels.Add(min / 255f);
                return;
            }
            for (int i = 0; i < steps; i++)
                levels.Add((min + (float)(max - min) * i / (steps - 1)) / 255f);
        }

        private static int OctreeIndex(OctreeNode root, uint color)
        {
            int r = (int)R(color), g = (int)G(color), b = (int)B(color);
            OctreeNode node = root;
            for (int level = 0; level < 8 && node.children != null; level++)
            {
                int shift = 7 - level;
                int idx = (((r >> shift) & 1) << 2) | (((g >> shift) & 1) << 1) | ((b >> shift) & 1);
                var child = node.children[idx];
                if (child == null)
                {
                    for (int i = 0; i < 8 && child == null; i++)
                        child = node.children[i];
                    if (child == null)
                        break;
                }
                node = child;
            }
            return node.childCount;
        }

        private static void PutIndex(byte* row, int x, int index, bool fourBits, bool lowerBitsFirst)
        {
            if (!fourBits)
            {
                row[x] = (byte)index;
                return;
            }
            byte* p = row + (x >> 1);
            bool low = ((x & 1) == 0) == lowerBitsFirst;
            if (low)
                *p = (byte)((*p & 0xf0) | (index & 0x0f));
            else
                *p = (byte)((*p & 0x0f) | ((index & 0x0f) << 4));
        }

        /// <summary>Maps pixels to octree palette indices in a 4-bit image.</summary>
        internal static void dj(uint* pixels, byte* dst, OctreeNode octree, int width, int height, bool lowerBitsFirst, int transparentIndex)
        {
            int stride = (width + 1) >> 1;
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    uint c = *pixels++;
                    int index = transparentIndex >= 0 && (c & 0x80000000) == 0 ? transparentIndex : OctreeIndex(octree, c);
                    PutIndex(dst + y * stride, x, index, true, lowerBitsFirst);
                }
        }

        /// <summary>Maps pixels to octree palette indices in an 8-bit image.</summary>
        internal static void dk(uint* pixels, byte[] dst, OctreeNode octree, int count, int transparentIndex)
        {
            for (int i = 0; i < count; i++)
            {
                uint c = pixels[i];
                dst[i] = (byte)(transparentIndex >= 0 && (c & 0x80000000) == 0 ? transparentIndex : OctreeIndex(octree, c));
            }
        }

        internal static void dk(uint* pixels, byte* dst, OctreeNode octree, int count, int transparentIndex)
        {
            for (int i = 0; i < count; i++)
            {
                uint c = pixels[i];
                dst[i] = (byte)(transparentIndex >= 0 && (c & 0x80000000) == 0 ? transparentIndex : OctreeIndex(octree, c));
            }
        }

        private static readonly int[][] DitherKernels =
        {
            null,
            new[] { 16, 1, 0, 7, -1, 1, 3, 0, 1, 5, 1, 1, 1 },
            new[] { 48, 1, 0, 7, 2, 0, 5, -2, 1, 3, -1, 1, 5, 0, 1, 7, 1, 1, 5, 2, 1, 3, -2, 2, 1, -1, 2, 3, 0, 2, 5, 1, 2, 3, 2, 2, 1 },
            new[] { 42, 1, 0, 8, 2, 0, 4, -2, 1, 2, -1, 1, 4, 0, 1, 8, 1, 1, 4, 2, 1, 2, -2, 2, 1, -1, 2, 2, 0, 2, 4, 1, 2, 2, 2, 2, 1 },
            new[] { 8, 1, 0, 1, 2, 0, 1, -1, 1, 1, 0, 1, 1, 1, 1, 1, 0, 2, 1 },
            new[] { 32, 1, 0, 8, 2, 0, 4, -2, 1, 2, -1, 1, 4, 0, 1, 8, 1, 1, 4, 2, 1, 2 },
            new[] { 32, 1, 0, 5, 2, 0, 3, -2, 1, 2, -1, 1, 4, 0, 1, 5, 1, 1, 4, 2, 1, 2, -1, 2, 2, 0, 2, 3, 1, 2, 2 },
            new[] { 16, 1, 0, 4, 2, 0, 3, -2, 1, 1, -1, 1, 2, 0, 1, 3, 1, 1, 2, 2, 1, 1 },
            new[] { 4, 1, 0, 2, -1, 1, 1, 0, 1, 1 },
        };

        private static void Diffuse(DitheringMethod method, int x, float error, float[] cur, float[] next, float[] after)
        {
            int mi = (int)method;
            if (mi <= 0 || mi >= DitherKernels.Length || error == 0f)
                return;
            var k = DitherKernels[mi];
            float div = k[0];
            for (int i = 1; i + 2 < k.Length; i += 3)
            {
                float[] row = k[i + 1] == 0 ? cur : k[i + 1] == 1 ? next : after;
                int xx = x + k[i];
                if (row != null && xx >= 0 && xx < row.Length)
                    row[xx] += error * k[i + 2] / div;
            }
        }

        /// <summary>
        /// Reduces one row of a channel (values 0..255 in cur) to the given bits, writing the
        /// result back as 8-bit values step bytes apart and spreading the error to the next rows.
        /// </summary>
        internal static void eo(DitheringMethod method, byte* ptr, int bits, int width, int step, float[] cur, float[] next, float[] after)
        {
            int levels = (1 << Math.Max(1, Math.Min(8, bits))) - 1;
            float k = 255f / levels;
            for (int x = 0; x < width; x++)
            {
                float v = Math.Max(0f, Math.Min(255f, cur[x]));
                float q = (float)Math.Round(v / k) * k;
                ptr[x * step] = (byte)ClampByte(q);
                Diffuse(method, x, v - q, cur, next, after);
            }
        }

        private static int Nearest(float[] levels, float v, out float error)
        {
            if (levels == null)
            {
                error = 0f;
                return 0;
            }
            int best = 0;
            float bestD = float.MaxValue;
            for (int i = 0; i < levels.Length; i++)
            {
                float d = Math.Abs(levels[i] - v);
                if (d < bestD)
                {
                    bestD = d;
                    best = i;
                }
            }
            error = v - levels[best];
            return best;
        }

        /// <summary>
        /// Maps pixels to the palette grid made of the given channel levels (0..1, alpha outermost,
        /// blue innermost; a null list is a single level), with error diffusion.
        /// </summary>
        internal static void dz(uint* pixels, byte* dst, int width, int height, bool fourBits, bool lowerBitsFirst, DitheringMethod method,
            float[] alphaLevels, float[] redLevels, float[] greenLevels, float[] blueLevels)
        {
            int stride = fourBits ? (width + 1) >> 1 : width;
            int nr = redLevels?.Length ?? 1, ng = greenLevels?.Length ?? 1, nb = blueLevels?.Length ?? 1;
            var errors = new float[4][][];
            for (int c = 0; c < 4; c++)
                errors[c] = new[] { new float[width], new float[width], new float[width] };
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    uint p = pixels[y * width + x];
                    float a = A(p) / 255f + errors[0][0][x], r = R(p) / 255f + errors[1][0][x];
                    float g = G(p) / 255f + errors[2][0][x], b = B(p) / 255f + errors[3][0][x];
                    int ai = Nearest(alphaLevels, a, out float ea);
                    int ri = Nearest(redLevels, r, out float er);
                    int gi = Nearest(greenLevels, g, out float eg);
                    int bi = Nearest(blueLevels, b, out float eb);
                    Diffuse(method, x, ea, errors[0][0], errors[0][1], errors[0][2]);
                    Diffuse(method, x, er, errors[1][0], errors[1][1], errors[1][2]);
                    Diffuse(method, x, eg, errors[2][0], errors[2][1], errors[2][2]);
                    Diffuse(method, x, eb, errors[3][0], errors[3][1], errors[3][2]);
                    int index = ((ai * nr + ri) * ng + gi) * nb + bi;
                    PutIndex(dst + y * stride, x, index, fourBits, lowerBitsFirst);
                }
                for (int c = 0; c < 4; c++)
                {
                    var e = errors[c];
                    var first = e[0];
                    Array.Clear(first, 0, width);
                    e[0] = e[1];
                    e[1] = e[2];
                    e[2] = first;
                }
            }
        }

        internal static void dz(uint* pixels, byte[] dst, int width, int height, bool fourBits, bool lowerBitsFirst, DitheringMethod method,
            float[] alphaLevels, float[] redLevels, float[] greenLevels, float[] blueLevels)
        {
            fixed (byte* d = dst)
                dz(pixels, d, width, height, fourBits, lowerBitsFirst, method, alphaLevels, redLevels, greenLevels, blueLevels);
        }

        /// <summary>
        /// Maps pixels to the nearest of the first count palette colours, with error diffusion;
        /// pixels with alpha below one half take transparentIndex when it is not negative.
        /// </summary>
        internal static void dl(uint* pixels, byte* dst, uint[] palette, int count, int width, int height, bool fourBits, bool lowerBitsFirst,
            DitheringMethod method, int transparentIndex)
        {
            int stride = fourBits ? (width + 1) >> 1 : width;
            var errors = new float[3][][];
            for (int c = 0; c < 3; c++)
                errors[c] = new[] { new float[width], new float[width], new float[width] };
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    uint p = pixels[y * width + x];
                    int index;
                    if (transparentIndex >= 0 && (p & 0x80000000) == 0)
                    {
                        index = transparentIndex;
                    }
                    else
                    {
                        float r = R(p) + errors[0][0][x], g = G(p) + errors[1][0][x], b = B(p) + errors[2][0][x];
                        index = 0;
                        float best = float.MaxValue;
                        for (int i = 0; i < count; i++)
                        {
                            uint c = palette[i];
                            float dr = r - R(c), dg = g - G(c), db = b - B(c);
                            float d = dr * dr + dg * dg + db * db;
                            if (d < best)
                            {
                                best = d;
                                index = i;
                            }
                        }
                        uint q = palette[index];
                        Diffuse(method, x, r - R(q), errors[0][0], errors[0][1], errors[0][2]);
                        Diffuse(method, x, g - G(q), errors[1][0], errors[1][1], errors[1][2]);
                        Diffuse(method, x, b - B(q), errors[2][0], errors[2][1], errors[2][2]);
                    }
                    PutIndex(dst + y * stride, x, index, fourBits, lowerBitsFirst);
                }
                for (int c = 0; c < 3; c++)
                {
                    var e = errors[c];
                    var first = e[0];
                    Array.Clear(first, 0, width);
                    e[0] = e[1];
                    e[1] = e[2];
                    e[2] = first;
                }
            }
        }

        internal static void dl(uint* pixels, byte[] dst, uint[] palette, int count, int width, int height, bool fourBits, bool lowerBitsFirst,
            DitheringMethod method, int transparentIndex)
        {
            fixed (byte* d = dst)
                dl(pixels, d, palette, count, width, height, fourBits, lowerBitsFirst, method, transparentIndex);
        }

        #endregion
    }
}
