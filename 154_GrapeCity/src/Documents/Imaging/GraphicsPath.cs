/*
 * Stores an array of figures with a fill mode and answers geometric queries over their flattened
 * points: bounds, extreme points per side, total length, the point and direction at a distance,
 * and in-place reversal. GetBounds, GetBounds2, GetExtremePoints and Widen call each figure's
 * Flatten before reading its min/max fields or TransformedPoints. GetLength, GetPointAtDistance
 * and Reverse read TransformedPoints as they find them. Widen builds a pair of offset edges per
 * flattened segment, trims neighbours in setIntersection, and joins and caps them through
 * addStitching, addBevel and addBevel2 into a PathBuilder filled with winding rule.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.OpenType;
using static GrapeCity.Documents.OpenType.PixelOps;
using Pen = GrapeCity.Documents.Drawing.Pen;

namespace GrapeCity.Documents.Imaging
{
    /// <summary>
    /// Represents a path made of figures that can be filled or stroked.
    /// </summary>
    public class GraphicsPath
    {
        /// <summary>
        /// Built-in dash patterns for pens without their own pattern, in units of pen width;
        /// polyline multiplies each entry by the width and alternates dash, gap, dash, gap. The
        /// one-entry Dash pattern gives a two-width dash and then a two-width gap, because the
        /// index wraps back to the same entry while hasDash flips.
        /// </summary>
        internal static readonly float[] DashPatternDash = new float[] { 2 };
        /// <summary>
        /// Starts with a zero-length dash, which polyline widens to a tiny segment so round or
        /// square caps draw a dot; with flat caps nothing is drawn.
        /// </summary>
        internal static readonly float[] DashPatternDot = new float[] { 0, 2 };
        internal static readonly float[] DashPatternDashDot = new float[] { 2, 2, 0, 2 };
        internal static readonly float[] DashPatternDashDotDot = new float[] { 2, 2, 0, 2, 0, 2 };

        /// <summary>
        /// Scaled dash length below which a flat-capped dash is skipped entirely; dashes with round
        /// or square caps are kept however short they are.
        /// </summary>
        private const float shortDashDistance = 0.04999f;
        /// <summary>
        /// Exactly half of shortDashDistance: a dash that collapses to one point is rebuilt as a
        /// segment reaching this far either side of its middle.
        /// </summary>
        private const float veryShortDashDistance = 0.024995f;

        public GraphicsPath(params IFigure[] figures)
        {
            // Rejects a null array, and a null element with its index in the parameter name, e.g.
            // "figures[2]".
            if (figures == null)
                throw new ArgumentNullException(nameof(figures));
            for (int i = 0; i < figures.Length; i++)
                if (figures[i] == null)
                    throw new ArgumentNullException($"{nameof(figures)}[{i}]");
            // The caller's array is kept as-is, not copied, so Reverse reorders it and the Figures
            // property hands out the same array.
            _figures = figures;
        }

        /// <summary>
        /// Same checks as the other constructor, which leaves the fill mode at its default value.
        /// </summary>
        public GraphicsPath(FillMode fillMode, params IFigure[] figures)
        {
            if (figures == null)
                throw new ArgumentNullException(nameof(figures));
            for (int i = 0; i < figures.Length; i++)
                if (figures[i] == null)
                    throw new ArgumentNullException($"{nameof(figures)}[{i}]");
            _figures = figures;
            _fillMode = fillMode;
        }

        /// <summary>
        /// Returns the stored array itself, so changing its elements changes this path.
        /// </summary>
        public IFigure[] Figures => _figures;
        private readonly IFigure[] _figures;

        public FillMode FillMode => _fillMode;
        private readonly FillMode _fillMode;

        internal void FlattenFigures()
        {
            foreach (var figure in _figures)
                figure.Flatten();
        }

        /// <summary>
        /// GetLength, GetPointAtDistance and Reverse do not flatten on their own; they read
        /// TransformedPoints as they stand.
        /// </summary>
        internal void FlattenFigures(Matrix3x2 worldTransform)
        {
            foreach (var figure in _figures)
                figure.Flatten(worldTransform);
        }

        /// <summary>
        /// Unions the min/max fields of every figure after flattening it without a transform.
        /// hasPoints turns true for any figure at all, so only an empty figure array gives
        /// RectangleF.Empty; otherwise the float.MaxValue and float.MinValue seeds are always
        /// replaced.
        /// </summary>
        internal RectangleF GetBounds2()
        {
            float tminx = float.MaxValue, tmaxx = float.MinValue, tminy = float.MaxValue, tmaxy = float.MinValue;
            var hasPoints = false;

            foreach (var figure in _figures)
            {
                figure.Flatten();

                tminx = Math.Min(tminx, figure.TransformedMinX);
                tmaxx = Math.Max(tmaxx, figure.TransformedMaxX);
                tminy = Math.Min(tminy, figure.TransformedMinY);
                tmaxy = Math.Max(tmaxy, figure.TransformedMaxY);

                hasPoints = true;
            }

            if (hasPoints)
                return RectangleF.FromLTRB(tminx, tminy, tmaxx, tmaxy);

            return RectangleF.Empty;
        }

        /// <summary>
        /// Gets the bounding rectangle of the GraphicsPath when the path is drawn with the specified transform.
        /// </summary>
        /// <param name="worldTransform"><see cref="Matrix3x2"/> that represents the geometrical transform to apply before rendering the path. </param>
        public RectangleF GetBounds(Matrix3x2 worldTransform)
        {
            // Same union as GetBounds2, but each figure is flattened with worldTransform before
            // its min/max fields are read.
            float tminx = float.MaxValue, tmaxx = float.MinValue, tminy = float.MaxValue, tmaxy = float.MinValue;
            var hasPoints = false;

            foreach (var figure in _figures)
            {
                figure.Flatten(worldTransform);

                tminx = Math.Min(tminx, figure.TransformedMinX);
                tmaxx = Math.Max(tmaxx, figure.TransformedMaxX);
                tminy = Math.Min(tminy, figure.TransformedMinY);
                tmaxy = Math.Max(tmaxy, figure.TransformedMaxY);

                hasPoints = true;
            }

            if (hasPoints)
                return RectangleF.FromLTRB(tminx, tminy, tmaxx, tmaxy);

            return RectangleF.Empty;
        }

        /// <summary>
        /// For each side of the bounds, returns the extreme coordinate and the span of the other
        /// coordinate over the figures that touch that side. The first pass takes the span from the
        /// single figure holding the extreme; the second widens it with every figure whose extreme
        /// lies within 0.02 of it.
        /// </summary>
        internal void GetExtremePoints(Matrix3x2 worldTransform,
            out float minX, out float minXMinY, out float minXMaxY,
            out float maxX, out float maxXMinY, out float maxXMaxY,
            out float minY, out float minYMinX, out float minYMaxX,
            out float maxY, out float maxYMinX, out float maxYMaxX)
        {
            // Spans start at zero, which is also what an empty figure array returns for every
            // output.
            minXMinY = minXMaxY = 0;
            maxXMinY = maxXMaxY = 0;
            minYMinX = minYMaxX = 0;
            maxYMinX = maxYMaxX = 0;

            var tminx = float.MaxValue;
            var tmaxx = float.MinValue;
            var tminy = float.MaxValue;
            var tmaxy = float.MinValue;

            var hasPoints = false;

            foreach (var figure in _figures)
            {
                figure.Flatten(worldTransform);

                // Strict comparisons: on an exact tie the first figure wins here, and the second
                // pass adds the others.
                if (figure.TransformedMinX < tminx)
                {
                    tminx = figure.TransformedMinX;
                    minXMinY = figure.MinXMinY;
                    minXMaxY = figure.MinXMaxY;
                }

                if (tmaxx < figure.TransformedMaxX)
                {
                    tmaxx = figure.TransformedMaxX;
                    maxXMinY = figure.MaxXMinY;
                    maxXMaxY = figure.MaxXMaxY;
                }

                if (figure.TransformedMinY < tminy)
                {
                    tminy = figure.TransformedMinY;
                    minYMinX = figure.MinYMinX;
                    minYMaxX = figure.MinYMaxX;
                }

                if (tmaxy < figure.TransformedMaxY)
                {
                    tmaxy = figure.TransformedMaxY;
                    maxYMinX = figure.MaxYMinX;
                    maxYMaxX = figure.MaxYMaxX;
                }

                hasPoints = true;
            }

            if (!hasPoints)
            {
                minX = maxX = minY = maxY = 0;
                return;
            }

            // Example for the left side: figure A has minX 0.00 with y span 5..6, figure B has
            // minX 0.01 with y span 2..3. The first pass picks A, giving 5..6. tminx moves to
            // 0.02, B's 0.01 passes the test below, and the span grows to 2..6.
            var tolerance = 0.02f;

            // Moves each limit inward so the strict tests of the second pass also accept figures
            // within tolerance of the extreme.
            tminx += tolerance;
            tmaxx -= tolerance;
            tminy += tolerance;
            tmaxy -= tolerance;

            // No Flatten here; the min/max fields from the first pass are reused.
            foreach (var figure in _figures)
            {
                if (figure.TransformedMinX < tminx)
                {
                    if (figure.MinXMinY < minXMinY)
                        minXMinY = figure.MinXMinY;
                    if (minXMaxY < figure.MinXMaxY)
                        minXMaxY = figure.MinXMaxY;
                }

                if (tmaxx < figure.TransformedMaxX)
                {
                    if (figure.MaxXMinY < maxXMinY)
                        maxXMinY = figure.MaxXMinY;
                    if (maxXMaxY < figure.MaxXMaxY)
                        maxXMaxY = figure.MaxXMaxY;
                }

                if (figure.TransformedMinY < tminy)
                {
                    if (figure.MinYMinX < minYMinX)
                        minYMinX = figure.MinYMinX;
                    if (minYMaxX < figure.MinYMaxX)
                        minYMaxX = figure.MinYMaxX;
                }

                if (tmaxy < figure.TransformedMaxY)
                {
                    if (figure.MaxYMinX < maxYMinX)
                        maxYMinX = figure.MaxYMinX;
                    if (maxYMaxX < figure.MaxYMaxX)
                        maxYMaxX = figure.MaxYMaxX;
                }
            }

            // Undoes the shift, so the reported extremes are the exact first-pass values.
            minX = tminx - tolerance;
            maxX = tmaxx + tolerance;
            minY = tminy - tolerance;
            maxY = tmaxy + tolerance;
        }

        /// <summary>
        /// Creates a copy of the GraphicsPath that is identical to this one.
        /// </summary>
        public GraphicsPath Clone()
        {
            // Each figure is copied with IFigure.Clone into a new array, so reversing the copy
            // leaves this path's figure order alone.
            var figures = _figures;
            var figuresCopy = new IFigure[figures.Length];

            for (int i = 0; i < figures.Length; i++)
                figuresCopy[i] = figures[i].Clone();

            return new GraphicsPath(_fillMode, figuresCopy);
        }

        /// <summary>
        /// Creates a copy of the GraphicsPath with the specified transform applied to it before rendering.
        /// </summary>
        /// <param name="worldTransform"><see cref="Matrix3x2"/> that represents the geometrical transform to apply before rendering the path.</param>
        public GraphicsPath TransformPath(Matrix3x2 worldTransform)
        {
            // Each clone gets figure.Transform * worldTransform; with System.Numerics row-vector
            // matrices the figure's own transform applies first and worldTransform after it. The
            // figures of this path stay untouched.
            var figures = _figures;
            var clone = new IFigure[figures.Length];

            for (int i = 0; i < figures.Length; i++)
            {
                var figure = figures[i].Clone();
                figure.Transform = figure.Transform * worldTransform;
                clone[i] = figure;
            }

            return new GraphicsPath(_fillMode, clone);
        }

        /// <summary>
        /// Sums Euclidean segment lengths over TransformedPoints, plus the closing segment for
        /// closed figures. Example: a closed unit square with four points gives 3 + 1 = 4.
        /// </summary>
        internal float GetLength()
        {
            var figures = _figures;
            var figureCount = figures.Length;

            var distance = 0f;

            for (int i = 0; i < figureCount; i++)
            {
                var figure = figures[i];
                var points = figure.TransformedPoints;

                var pointCount = points.Length;
                // A single-point figure adds no length; the closing-segment step is skipped for it
                // too.
                if (pointCount == 1)
                    continue;

                var p0 = points[0];

                for (int j = 1; j < pointCount; j++)
                {
                    var p1 = points[j];
                    var dx = p1.X - p0.X;
                    var dy = p1.Y - p0.Y;
                    distance += (float)Math.Sqrt(dx * dx + dy * dy);
                    p0 = p1;
                }

                if (figure.Closed)
                {
                    var p1 = points[0];
                    var dx = p1.X - p0.X;
                    var dy = p1.Y - p0.Y;
                    distance += (float)Math.Sqrt(dx * dx + dy * dy);
                }
            }

            return distance;
        }

        /// <summary>
        /// Walks the flattened figures by arc length and returns the point at distance, with angle
        /// as the Atan2 direction of the segment it lies on. Negative distances and distances past
        /// the end extrapolate along the first or last segment, except for a path that is one
        /// closed figure, where the walk wraps around it.
        /// </summary>
        internal PointF GetPointAtDistance(float distance, out double angle)
        {
            var figures = _figures;
            var figureCount = figures.Length;

            if (figureCount == 0)
            {
                angle = 0;
                return PointF.Empty;
            }

            IFigure fig = null;
            PointF[] points = null;
            PointF p0 = PointF.Empty;
            float dx = 0, dy = 0, len = 0;
            int pointCount = 0, j = 0;

            // Only the first figure is used for negative distances.
            if (distance < 0)
            {
                // going backwards, start at the first point of the first figure
                fig = figures[0];
                points = fig.TransformedPoints;
                pointCount = points.Length;

                p0 = points[0];

                if (pointCount == 1)
                {
                    angle = 0;
                    return p0;
                }

                // Walks backwards from the first point, adding segment lengths until distance is
                // no longer negative. Example: closed square (0,0),(1,0),(1,1),(0,1) with distance
                // -0.25 steps to (0,1), len 1, distance 0.75; the final interpolation gives
                // (0,0.25), a quarter back along the closing edge, with angle -π/2.
                if (fig.Closed && figureCount == 1)
                {
                    // for a single closed figure walk backwards from the start
                    do
                    {
                        var curr = p0;
                        if (j == 0)
                            j = pointCount - 1;
                        else
                            j--;
                        p0 = points[j];
                        dx = curr.X - p0.X;
                        dy = curr.Y - p0.Y;
                        len = (float)Math.Sqrt(dx * dx + dy * dy);
                        distance += len;
                    } while (distance < 0);
                }
                else
                {
                    // Extrapolates backwards along the first segment: with (0,0)->(2,0) and
                    // distance -1, distance/len is -0.5 and the result is (-1,0) with angle 0.
                    var p1 = points[1];
                    dx = p1.X - p0.X;
                    dy = p1.Y - p0.Y;
                    len = (float)Math.Sqrt(dx * dx + dy * dy);
                }
            }
            else
            {
                // Consumes segment lengths figure by figure and returns on the first segment
                // longer than what remains, interpolating linearly inside it.
                for (int i = 0; i < figureCount; i++)
                {
                    fig = figures[i];

                    points = fig.TransformedPoints;
                    pointCount = points.Length;

                    p0 = points[0];

                    // A single-point figure is skipped, though p0 and pointCount still hold its
                    // values for the checks after the loop.
                    if (pointCount == 1)
                        continue;

                    for (int k = 1; k < pointCount; k++)
                    {
                        var p1 = points[k];
                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;
                        len = (float)Math.Sqrt(dx * dx + dy * dy);

                        if (distance < len)
                        {
                            angle = Math.Atan2(dy, dx);

                            distance /= len;

                            return new PointF(dx * distance + p0.X, dy * distance + p0.Y);
                        }

                        // The remainder is carried over, so distance is always measured from the
                        // current p0.
                        distance -= len;
                        p0 = p1;
                    }

                    if (fig.Closed)
                    {
                        var p1 = points[0];
                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;
                        len = (float)Math.Sqrt(dx * dx + dy * dy);

                        if (distance < len)
                        {
                            angle = Math.Atan2(dy, dx);

                            distance /= len;

                            return new PointF(dx * distance + p0.X, dy * distance + p0.Y);
                        }

                        distance -= len;
                        p0 = p1;
                    }
                }

                // Past the end and the last figure is a single point: that point is returned.
                if (pointCount == 1)
                {
                    angle = 0;
                    return p0;
                }

                // After the closing segment p0 is points[0] and j is 0, so the walk continues from
                // points[1] and can go round as many laps as distance needs.
                if (fig.Closed && figureCount == 1)
                {
                    // single closed figure -> wrap around
                    while (true)
                    {
                        j++;
                        if (j == pointCount)
                            j = 0;

                        var p1 = points[j];
                        dx = p1.X - p0.X;
                        dy = p1.Y - p0.Y;
                        len = (float)Math.Sqrt(dx * dx + dy * dy);

                        if (distance < len)
                            break;

                        distance -= len;
                        p0 = p1;
                    }
                }
            }

            // For the extrapolation cases dx, dy and len still describe the last segment and p0 is
            // its end. Example: open (0,0)->(2,0) with distance 3 leaves remainder 1 and p0 (2,0),
            // giving (3,0).
            angle = Math.Atan2(dy, dx);

            distance /= len;

            return new PointF(dx * distance + p0.X, dy * distance + p0.Y);
        }

        /// <summary>
        /// Reverses the figure array in place, then the points of each figure, so walking the path
        /// runs from the old end to the old start. Both swap loops stop at the middle, so an
        /// odd-length array keeps its centre element.
        /// </summary>
        internal void Reverse()
        {
            var figures = _figures;
            var figureCount = figures.Length;

            if (figureCount == 0)
                return;

            var figureIndex = 0;
            var figureIndexEnd = figureCount - 1;

            while (figureIndex < figureIndexEnd)
            {
                var tempFig = figures[figureIndex];
                figures[figureIndex] = figures[figureIndexEnd];
                figures[figureIndexEnd] = tempFig;

                figureIndex++;
                figureIndexEnd--;
            }

            // Works on the array that TransformedPoints returns, in place.
            for (var i = 0; i < figureCount; i++)
            {
                var figure = figures[i];
                var points = figure.TransformedPoints;

                var index = 0;
                var indexEnd = points.Length - 1;
                while (index < indexEnd)
                {
                    var tempPoint = points[index];
                    points[index] = points[indexEnd];
                    points[indexEnd] = tempPoint;

                    index++;
                    indexEnd--;
                }
            }
        }

        /// <summary>
        /// Returns a new GraphicsPath that represents a version of this GraphicsPath that has been widened with the specified Pen.
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> used to widen the path.</param>
        public GraphicsPath Widen(Pen pen)
        {
            return Widen(pen, Matrix3x2.Identity, Matrix3x2.Identity);
        }

        /// <summary>
        /// Returns a new GraphicsPath including the GraphicsPath created by widening this path with the specified Pen against the specified transformation matrix. 
        /// </summary>
        /// <param name="pen">The <see cref="Pen"/> used to widen the path.</param>
        /// <param name="transformBefore"><see cref="Matrix3x2"/> that represents the geometrical transform to apply before rendering the path. </param>
        /// <param name="transformAfter"><see cref="Matrix3x2"/> that represents the geometrical transform to apply after rendering the path. </param>
        public GraphicsPath Widen(Pen pen, Matrix3x2 transformBefore, Matrix3x2 transformAfter)
        {
            // Builds the outline of this path stroked with pen as a new winding-filled path.
            // Geometry is flattened with transformBefore, and the result is mapped through
            // transformAfter.
            var strokeWidth = pen.Width;

            // A near-zero width gives a path with no figures.
            if (strokeWidth < 0.0001f)
                return new GraphicsPath();

            var scaledNarrowPen = Matrix3x2.Identity;
            var usingScaledNarrowPen = false;

            // Thin pens are widened at unit width on scaled-up geometry. Example: width 0.25 adds
            // a ×4 scale after transformBefore, widens with a 1-width copy of the pen, then scales
            // by 0.25 before transformAfter. This keeps absolute thresholds such as
            // shortDashDistance measured against a stroke at least one unit wide.
            if (strokeWidth < 1.0)
            {
                scaledNarrowPen = Matrix3x2.CreateScale(strokeWidth);
                transformBefore = transformBefore * Matrix3x2.CreateScale(1 / strokeWidth);

                pen = new Pen(1)
                {
                    LineCap = pen.LineCap,
                    LineJoin = pen.LineJoin,
                    MiterLimit = pen.MiterLimit,

                    DashOffset = pen.DashOffset,
                    DashStyle = pen.DashStyle,
                    DashPattern = pen.DashPattern
                };

                usingScaledNarrowPen = true;
            }

            var figures = _figures;
            var figureCount = 0;

            // This loop also flattens every figure with transformBefore, which the second loop
            // needs before it reads TransformedPoints. A figure whose Flatten returns true and
            // which is closed counts twice, matching the two rings closedLines emits.
            for (int i = 0; i < figures.Length; i++)
            {
                var figure = figures[i];
                if (figure.Flatten(transformBefore) && figure.Closed)
                    figureCount += 2;
                else
                    figureCount++;
            }

            // A non-null sample means dashing applies; the figure estimate is then multiplied by
            // 10 for the extra dash pieces.
            var dashSample = strokeEffectsDashSample(pen);
            var haveStrokeEffects = dashSample != null;

            var dashPointsList = haveStrokeEffects ? new List<PointF>(50) : null;

            if (haveStrokeEffects)
                figureCount *= 10;

            var builder = new PathBuilder(figureCount, false);

            // Scratch lists shared across all figures and dashes; each consumer clears them before
            // use.
            var gq1 = new List<BezierSegment>(50);
            var gq2 = new List<BezierSegment>(50);

            for (int i = 0; i < figures.Length; i++)
            {
                var figure = figures[i];
                var isClosed = figure.Closed;
                // A closed figure gets a two-ring outline only when MaxIntersections is positive;
                // otherwise it is outlined like an open polyline.
                var realize = isClosed && figure.MaxIntersections > 0;
                var points = figure.TransformedPoints;
                var pointCount = points.Length;

                // A lone point becomes a cap-shaped dot; flat caps add nothing.
                if (pointCount == 1)
                {
                    addDot(builder, points[0], pen);
                }
                else
                {
                    if (haveStrokeEffects)
                    {
                        // The offset is resolved again for each figure, so every figure starts at
                        // the same dash phase.
                        var dashOffset = strokeEffectsDashOffset(dashSample, pen.DashOffset,
                            out var dashIndex, out var hasDash);

                        // Dashing runs if the figure begins in a gap or is longer than the
                        // returned remainder. A figure that fits inside its first dash falls
                        // through and is stroked solid.
                        if (!hasDash || distanceIsGreater(points, realize, dashOffset))
                        {
                            polyline(builder, points, pen, gq1, gq2,
                                dashPointsList, realize, dashSample, dashOffset, dashIndex, hasDash);
                            continue;
                        }
                    }

                    if (!realize)
                        openLines(builder, points, pen, gq1, gq2);
                    else
                        closedLines(builder, points, pen, gq1, gq2);
                }
            }

            // The scale back by the original width applies before transformAfter.
            if (usingScaledNarrowPen)
                transformAfter = scaledNarrowPen * transformAfter;

            return builder.ToPath(FillMode.Winding, transformAfter);
        }

        /// <summary>
        /// Adds a square or circle of side pen.Width centred on the point, matching the line cap;
        /// PenLineCap.Flat hits no case and adds nothing.
        /// </summary>
        private static void addDot(PathBuilder builder, PointF p0, Pen pen)
        {
            var s = pen.Width;
            var h = s / 2;

            switch (pen.LineCap)
            {
                case PenLineCap.Round:
                    builder.AddFigure(new EllipticFigure(
                        p0.X - h, p0.Y - h, s, s));
                    break;

                case PenLineCap.Square:
                    builder.AddFigure(new RectangularFigure(
                        p0.X - h, p0.Y - h, s, s));
                    break;
            }
        }

        /// <summary>
        /// Returns the dash pattern to apply, or null for a solid stroke.
        /// </summary>
        private static float[] strokeEffectsDashSample(Pen pen)
        {
            var dashPattern = pen.DashPattern;

            // Without a custom pattern the DashStyle picks a built-in one; any style not listed
            // returns null.
            if (dashPattern == null || dashPattern.Length == 0)
            {
                switch (pen.DashStyle)
                {
                    case DashStyle.Dash: return DashPatternDash;
                    case DashStyle.Dot: return DashPatternDot;
                    case DashStyle.DashDot: return DashPatternDashDot;
                    case DashStyle.DashDotDot: return DashPatternDashDotDot;
                }
            }
            else
            {
                // A custom pattern is used only if some entry reaches 0.0001; an all-zero pattern
                // is treated as solid. DashStyle is ignored here.
                for (int i = 0; i < dashPattern.Length; i++)
                {
                    if (dashPattern[i] >= 0.0001f)
                        return dashPattern;
                }
            }

            return null;
        }

        /// <summary>
        /// True once the cumulative length of p, including the closing segment first when isClosed,
        /// goes beyond distance. Example: (0,0),(1,0),(2,0) with distance 1.5 gives true on the
        /// second segment, while distance exactly 2 gives false.
        /// </summary>
        private static bool distanceIsGreater(PointF[] p, bool isClosed, float distance)
        {
            var p0 = p[0];

            if (isClosed)
            {
                distance -= Distance(p[p.Length - 1], p0);
                if (distance < 0)
                    return true;
            }

            for (int i = 1; i < p.Length; i++)
            {
                var p1 = p[i];

                distance -= Hypot(p1.X - p0.X, p1.Y - p0.Y);
                if (distance < 0)
                    return true;

                p0 = p1;
            }

            return false;
        }

        /// <summary>
        /// Maps the pen's dash offset, in pattern units, to a starting position: dashIndex is the
        /// current pattern entry, hasDash tells whether it is a dash, and the return value is how
        /// much of that entry remains.
        /// </summary>
        private static float strokeEffectsDashOffset(float[] dashSample, float dashOffset, out int dashIndex, out bool hasDash)
        {
            var dashSampleCount = dashSample.Length;

            var signlessDashOffset = Math.Abs(dashOffset);
            // Offsets near zero or with magnitude 1000 and above start at the full first dash.
            if (signlessDashOffset < 0.0001f || signlessDashOffset >= 1000f)
            {
                dashIndex = 0;
                hasDash = true;
                return dashSample[0];
            }

            // Example with {2,2,0,2} and offset 3: the first dash is used up, offset 1, index 1, a
            // gap; 2 > 1, so 1 of the gap remains.
            if (dashOffset > 0)
            {
                dashIndex = 0;
                hasDash = true;
                do
                {
                    var d = dashSample[dashIndex];

                    if (d > dashOffset)
                        return d - dashOffset;

                    dashOffset -= d;
                    dashIndex = (dashIndex + 1) % dashSampleCount;
                    hasDash = !hasDash;
                } while (dashOffset > 0);
            }
            else
            {
                // Negative offsets walk the pattern backwards from its last entry, taken as a gap.
                // Example with {2,2,0,2} and offset -1: index 3 has 2 ≥ 1, so the figure starts
                // with 1 of gap left.
                dashOffset = -dashOffset;
                dashIndex = dashSampleCount - 1;
                hasDash = false;
                for (; ; )
                {
                    var d = dashSample[dashIndex];

                    if (d >= dashOffset)
                        return dashOffset;

                    dashOffset -= d;
                    dashIndex = (dashIndex + dashSampleCount - 1) % dashSampleCount;
                    hasDash = !hasDash;
                }
            }

            // Reached when a positive offset ends exactly on an entry boundary. Example: {2} with
            // offset 2 returns the full following gap of 2.
            return dashSample[dashIndex];
        }

        /// <summary>
        /// Cuts the polyline at dash boundaries and emits each dash through addDash. dashPointsList
        /// collects the vertices of the current dash, and firstPoint true means nothing is being
        /// collected because the walk is in a gap or a skipped short dash.
        /// </summary>
        private static void polyline(PathBuilder builder, PointF[] p, Pen pen,
            List<BezierSegment> quad, List<BezierSegment> quadReversed,
            List<PointF> dashPointsList, bool isClosed, float[] dashSample, float dashDistance, int dashIndex, bool hasDash)
        {
            var p0 = p[0];

            var dashWidth = pen.Width;
            var nd = dashSample.Length;
            // Pattern lengths turn into path units here; every later entry is scaled the same way.
            dashDistance *= dashWidth;

            var dashRounding = pen.LineCap != PenLineCap.Flat;
            var firstPoint = true;

            if (hasDash && (dashDistance >= shortDashDistance || dashRounding))
            {
                dashPointsList.Add(p0);
                firstPoint = false;
            }

            var n = p.Length;
            var loopCount = n;

            // Closed figures get one extra step for the segment back to p[0].
            if (isClosed)
                loopCount++;

            for (var j = 1; j < loopCount; j++)
            {
                var p1 = j < n ? p[j] : p[0];

                var gx0 = p0.X;
                var gy0 = p0.Y;
                var lx = p1.X - gx0;
                var ly = p1.Y - gy0;
                var len = Hypot(lx, ly);

                // dashDistanceC is measured from the segment start (gx0, gy0) while p0 moves to
                // each cut. The <= test puts a boundary lying exactly on the segment end into this
                // segment.
                var dashDistanceC = dashDistance;
                var gxl = len;
                for (; dashDistanceC <= gxl; dashDistanceC += dashDistance)
                {
                    // Example: segment length 5 with pattern {2} starting fresh: the dash ends at
                    // 2, the gap ends at 4, and the next dash runs past 5, carrying 1 into the
                    // next segment.
                    var k = dashDistanceC / gxl;

                    p0 = new PointF(lx * k + gx0, ly * k + gy0);
                    if (!firstPoint)
                    {
                        // Refused means the dash shrank to one point, e.g. the zero-length dash of
                        // Dot. It is rebuilt along the current segment's direction so caps stay
                        // aligned with the path.
                        if (!addDashPoint(dashPointsList, p0))
                        {
                            // The dash collapsed into a single point: replace it with a tiny segment around its middle.
                            k = veryShortDashDistance / gxl;
                            var mid = dashPointsList[0];
                            mid = new PointF((p0.X + mid.X) * 0.5f, (p0.Y + mid.Y) * 0.5f);

                            dashPointsList.Clear();
                            dashPointsList.Add(new PointF(mid.X - lx * k, mid.Y - ly * k));
                            dashPointsList.Add(new PointF(mid.X + lx * k, mid.Y + ly * k));
                        }

                        addDash(builder, dashPointsList, pen, quad, quadReversed);
                    }

                    // Moves to the next pattern entry and, if it is a dash long enough or with
                    // caps, opens it at the cut point.
                    hasDash = !hasDash;
                    dashIndex = (dashIndex + 1) % nd;
                    dashDistance = dashSample[dashIndex] * dashWidth;
                    firstPoint = true;

                    if (hasDash && (dashDistance >= shortDashDistance || dashRounding))
                    {
                        dashPointsList.Add(p0);
                        firstPoint = false;
                    }
                }

                // The part of the current entry not used up on this segment.
                dashDistance = dashDistanceC - gxl;

                // The segment end becomes an interior vertex of the dash that is still open.
                if (!firstPoint)
                {
                    addDashPoint(dashPointsList, p1);
                }

                p0 = p1;
            }

            // At the end of the figure an open dash with two or more points is emitted. A lone
            // point is dropped so it cannot leak into the next figure through the shared list.
            if (!firstPoint)
            {
                if (dashPointsList.Count > 1)
                    addDash(builder, dashPointsList, pen, quad, quadReversed);
                else
                    dashPointsList.Clear();
            }
        }

        /// <summary>
        /// Appends point unless it duplicates the dash's last vertex; equal trailing vertices are
        /// removed down to index 1 first. Returns false, adding nothing, when only the first vertex
        /// remains and equals point. That single-point case is how polyline detects a collapsed
        /// dash.
        /// </summary>
        private static bool addDashPoint(List<PointF> dashes, PointF point)
        {
            int n = dashes.Count - 1;

            while (n > 0)
            {
                if (!PointsEqual(dashes[n], point))
                    break;

                dashes.RemoveAt(n);
                n--;
            }

            if (n == 0)
            {
                if (PointsEqual(dashes[0], point))
                    return false;
            }

            dashes.Add(point);
            return true;
        }

        /// <summary>
        /// For each segment builds two offset edges half a pen width to either side, then closes
        /// them into one outline with caps. Example: (0,0)-&gt;(10,0) with width 2 gives k 0.1, dx
        /// 1, dy 0; quad runs (0,-1)-&gt;(10,-1) with third pair (10,0), and quadReversed runs
        /// (10,1)-&gt;(0,1) with third pair (0,0).
        /// </summary>
        private static void openLines(PathBuilder builder, PointF[] p, Pen pen, List<BezierSegment> quad, List<BezierSegment> quadReversed)
        {
            quad.Clear();
            quadReversed.Clear();

            var p0 = p[0];
            var x0 = p0.X;
            var y0 = p0.Y;

            var w = pen.Width / 2;

            for (int i = 1; i < p.Length; i++)
            {
                var p1 = p[i];
                var x1 = p1.X;
                var y1 = p1.Y;

                var dx = x1 - x0;
                var dy = y1 - y0;
                // Consecutive equal points would give a zero length here; addDash gets its
                // vertices through addDashPoint, which keeps consecutive duplicates out.
                var k = w / Hypot(dx, dy);

                dx *= k;
                dy *= k;

                quad.Add(new BezierSegment(
                    x0 + dy, y0 - dx,
                    x1 + dy, y1 - dx,
                    x1, y1));

                quadReversed.Add(new BezierSegment(
                    x1 - dy, y1 + dx,
                    x0 - dy, y0 + dx,
                    x0, y0
                ));

                x0 = x1;
                y0 = y1;
            }

            addClosedLines(builder, pen, quad, quadReversed);
        }

        /// <summary>
        /// Outlines one dash the same way openLines outlines a polyline, then clears the list for
        /// the next dash.
        /// </summary>
        private static void addDash(PathBuilder builder, List<PointF> dashes, Pen pen, List<BezierSegment> quad, List<BezierSegment> quadReversed)
        {
            quad.Clear();
            quadReversed.Clear();

            var p0 = dashes[0];

            var x0 = p0.X;
            var y0 = p0.Y;

            var w = pen.Width / 2;

            var n = dashes.Count;
            for (int i = 1; i < n; i++)
            {
                p0 = dashes[i];

                var x1 = p0.X;
                var y1 = p0.Y;
                var dx = x1 - x0;
                var dy = y1 - y0;
                var k = w / Hypot(dx, dy);

                dx *= k;
                dy *= k;

                quad.Add(new BezierSegment(
                    x0 + dy, y0 - dx,
                    x1 + dy, y1 - dx,
                    x1, y1));

                quadReversed.Add(new BezierSegment(
                    x1 - dy, y1 + dx,
                    x0 - dy, y0 + dx,
                    x0, y0
                ));

                x0 = x1;
                y0 = y1;
            }

            addClosedLines(builder, pen, quad, quadReversed);

            dashes.Clear();
        }

        /// <summary>
        /// Traces the outline of an open run: along quad, across the end cap, back along
        /// quadReversed, and across the start cap. quad must hold at least one segment.
        /// </summary>
        private static void addClosedLines(PathBuilder builder, Pen pen, List<BezierSegment> quad, List<BezierSegment> quadReversed)
        {
            // After this, quadReversed runs from the last segment to the first, in drawing order
            // for the return side.
            quadReversed.Reverse();

            var q0 = quad[0];
            var qr0 = quadReversed[0];

            var loopCount = quad.Count;
            // Trims each edge against the next on both sides before anything is drawn, because
            // addStitching reads the flags and end points that setIntersection sets.
            for (int j = 1; j < loopCount; j++)
            {
                var q1 = quad[j];
                var qr1 = quadReversed[j];

                setIntersection(q0, q1);
                setIntersection(qr0, qr1);

                q0 = q1;
                qr0 = qr1;
            }

            q0 = quad[0];
            builder.BeginFigure(q0.StartPoint);

            for (int j = 1; j < loopCount; j++)
            {
                qr0 = quad[j];
                addStitching(builder, q0, qr0, pen);
                q0 = qr0;
            }

            qr0 = quadReversed[0];

            // End cap: from the last forward edge to the first return edge.
            addBevel(builder, q0, qr0, pen);
            q0 = qr0;

            for (int j = 1; j < loopCount; j++)
            {
                qr0 = quadReversed[j];
                addStitching(builder, q0, qr0, pen);
                q0 = qr0;
            }

            // Start cap back to the first forward edge; the figure is then closed.
            addBevel(builder, q0, quad[0], pen);

            builder.EndFigure(true);
        }

        /// <summary>
        /// Outlines a closed polyline as two closed rings. Starting from the last point makes the
        /// first segment the closing edge, so every vertex, including the wrap-around, gets a join.
        /// </summary>
        private static void closedLines(PathBuilder builder, PointF[] p, Pen pen, List<BezierSegment> quad, List<BezierSegment> quadReversed)
        {
            quad.Clear();
            quadReversed.Clear();

            var p0 = p[p.Length - 1];
            var x0 = p0.X;
            var y0 = p0.Y;

            var w = pen.Width / 2;

            for (int i = 0; i < p.Length; i++)
            {
                var p1 = p[i];
                var x1 = p1.X;
                var y1 = p1.Y;

                var dx = x1 - x0;
                var dy = y1 - y0;
                var k = w / Hypot(dx, dy);

                dx *= k;
                dy *= k;

                quad.Add(new BezierSegment(
                    x0 + dy, y0 - dx,
                    x1 + dy, y1 - dx,
                    x1, y1));

                quadReversed.Add(new BezierSegment(
                    x1 - dy, y1 + dx,
                    x0 - dy, y0 + dx,
                    x0, y0
                ));

                x0 = x1;
                y0 = y1;
            }

            // The second ring runs the opposite way to the first, so under the winding fill the
            // interior it encloses cancels and stays empty.
            quadReversed.Reverse();

            var last = quad.Count - 1;
            var q0 = quad[last];
            var qr0 = quadReversed[last];

            // Trims include the pair (last, first), which an open outline does not have.
            for (int j = 0; j <= last; j++)
            {
                var q1 = quad[j];
                var qr1 = quadReversed[j];

                setIntersection(q0, q1);
                setIntersection(qr0, qr1);

                q0 = q1;
                qr0 = qr1;
            }

            q0 = quad[last];
            builder.BeginFigure(q0.MidPoint);

            for (int j = 0; j <= last; j++)
            {
                qr0 = quad[j];
                addStitching(builder, q0, qr0, pen);
                q0 = qr0;
            }

            builder.EndFigure(true);

            q0 = quadReversed[last];
            builder.BeginFigure(q0.MidPoint);

            for (int j = 0; j <= last; j++)
            {
                qr0 = quadReversed[j];
                addStitching(builder, q0, qr0, pen);
                q0 = qr0;
            }

            builder.EndFigure(true);
        }

        /// <summary>
        /// Decides how edge q0 meets the next edge q1 on the same side. r is q0's second point
        /// moved by q1's direction, so the cross-product test sees which way the path turns. A test
        /// above -0.0001, including nearly straight runs, marks q0 isReversed and leaves it
        /// untrimmed for a line join; otherwise both edges are intersected and trimmed.
        /// </summary>
        private static void setIntersection(BezierSegment q0, BezierSegment q1)
        {
            var rx = q1.controlX + q0.controlX - q1.startX;
            var ry = q1.controlY + q0.controlY - q1.startY;
            if (CrossProduct(q0.startX, q0.startY, q0.controlX, q0.controlY, rx, ry) > -0.0001f)
            {
                q0.isReversed = true;
                return;
            }

            // When no intersection is found, isClosed sends addStitching through q0's third pair
            // instead.
            if (!TryIntersect(q0, q1, out var p))
            {
                q0.isClosed = true;
                return;
            }

            // TryIntersect returns the parameter on q0 in Width, the parameter on q1 in Height and
            // the crossing point in Position; q0's third pair becomes that point.
            q0.tEnd = p.Width;
            q1.tStart = p.Height;
            q0.endX = p.Position.X;
            q0.endY = p.Position.Y;
        }

        /// <summary>
        /// Draws a line cap between the end of one side and the start of the other. Flat cuts
        /// straight across, Round arcs with radius half the width around qr0's third pair, and
        /// Square extends both edges by half the width first.
        /// </summary>
        private static void addBevel(PathBuilder builder, BezierSegment qr0, BezierSegment q0, Pen pen)
        {
            var c = pen.LineCap;

            switch (c)
            {
                case PenLineCap.Flat:
                    builder.AddLine(qr0.ControlPoint);
                    builder.AddLine(q0.StartPoint);
                    break;
                case PenLineCap.Round:
                    var qr0l = qr0.ControlPoint;
                    builder.AddLine(qr0l);
                    builder.AddArcThroughPoints(qr0.EndPoint, qr0l, q0.StartPoint, pen.Width / 2);
                    break;
                case PenLineCap.Square:
                    var h = pen.Width / 2;
                    builder.AddLine(ExtendSegment(qr0, h));
                    builder.AddLine(ExtendSegment(q0, -h));
                    break;
            }
        }

        /// <summary>
        /// Connects one edge of a side to the next, choosing from the flags setIntersection set.
        /// </summary>
        private static void addStitching(PathBuilder builder, BezierSegment qr0, BezierSegment q0, Pen pen)
        {
            // The two edges nearly touch, so their midpoint is enough.
            if (IsNearZero(qr0.controlX - q0.startX, qr0.controlY - q0.startY))
            {
                builder.AddLine(new PointF(
                    (qr0.controlX + q0.startX) / 2,
                    (qr0.controlY + q0.startY) / 2));
            }
            else if (qr0.isReversed)
            {
                // A turn flagged isReversed gets the pen's line join.
                addBevel2(builder, qr0, q0, pen);
            }
            else if (qr0.isClosed)
            {
                // With no intersection the outline goes through qr0's third pair, which still
                // holds the untrimmed centreline vertex.
                builder.AddLines(new[] { qr0.ControlPoint, qr0.EndPoint, q0.StartPoint });
            }
            else
            {
                // Valid trims on both edges: a line to the intersection stored as qr0's end.
                // Otherwise the edges are linked straight across.
                if (qr0.tStart < qr0.tEnd && q0.tStart < q0.tEnd)
                    builder.AddLine(qr0.EndPoint);
                else
                {
                    builder.AddLine(qr0.ControlPoint);
                    builder.AddLine(q0.StartPoint);
                }
            }
        }

        /// <summary>
        /// Draws the pen's line join for an untrimmed turn; qr0's third pair is still the
        /// centreline vertex here.
        /// </summary>
        private static void addBevel2(PathBuilder builder, BezierSegment qr0, BezierSegment q0, Pen pen)
        {
            if (pen.LineJoin == PenLineJoin.Round)
            {
                var qr0l = qr0.ControlPoint;
                builder.AddLine(qr0l);
                builder.AddArcThroughPoints(qr0.EndPoint, qr0l, q0.StartPoint, pen.Width / 2);
            }
            else if (pen.LineJoin == PenLineJoin.Miter)
            {
                // A negative-infinity X means the two edge lines gave no intersection, and the
                // join falls back to a bevel.
                var p = IntersectSegments(qr0, q0);
                if (!float.IsNegativeInfinity(p.X))
                {
                    var lenMiter = Hypot(p.X - qr0.endX, p.Y - qr0.endY);
                    // The miter length from the vertex to the tip, divided by half the width, is
                    // compared with the limit. Example: a right-angle turn with width 2 puts the
                    // tip at distance √2, a ratio of about 1.414, so any MiterLimit of 1.414 or
                    // more keeps the miter.
                    if (pen.MiterLimit >= lenMiter * 2 / pen.Width)
                    {
                        builder.AddLine(p);
                        return;
                    }
                }

                builder.AddLine(qr0.ControlPoint);
                builder.AddLine(q0.StartPoint);
            }
            else
            {
                // Bevel and any other join: a straight line across the corner.
                builder.AddLine(qr0.ControlPoint);
                builder.AddLine(q0.StartPoint);
            }
        }
    }
}
