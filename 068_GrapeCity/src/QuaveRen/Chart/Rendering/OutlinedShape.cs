/*
 * Holds 3D chart area and line shapes. An abstract base stores points, a width, an edge line and a
 * fill. RibbonRenderer extrudes a polyline into a band that has an optional vertical thickness and
 * depth Width, StrokedRibbonRenderer passes the same data to the context's DrawBackdropPathAt, and
 * FilledPolyline fills and strokes its points flat. RibbonRenderer.Render first builds offset
 * lower and upper outlines, then creates segments from them and sorts them. It then draws caps,
 * the back face, sides and the front face over two passes chosen through ContainsTriangleAt, and
 * resets the context frame in a finally block.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Базовый класс для трехмерных областей.
    /// </summary>
    [Serializable]
    internal abstract class OutlinedShape : ChartItem
    {
        private PointF[] points;
        /// <summary>
        /// RibbonRenderer uses this as the extrusion distance along the context normal, and its
        /// constructor stores its _thickness argument here.
        /// </summary>
        private float width;
        private Line edge;
        private Backdrop fill;

        /// <summary>
        /// Points of Area
        /// </summary>
        public PointF[] Points
        {
            get { return points; }
            set { points = value; }
        }
        /// <summary>
        /// Thickness of Area
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// line
        /// </summary>
        public Line Edge
        {
            get { return edge; }
            set { edge = value; }
        }
        /// <summary>
        /// Backdrop
        /// </summary>
        public Backdrop Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        /// <summary>
        /// Create required parameters for Area3DShape.
        /// </summary>
        /// <param name="_line">Line, that is used to paint.</param>
        /// <param name="_backdrop">Style, that is used to paint.</param>
        /// <param name="_thickness">Thickness, that is used to paint.</param>
        /// <param name="_points">Points, that is used to paint.</param>
        public OutlinedShape(Line _line, Backdrop _backdrop, float _thickness, PointF[] _points)
        {
            edge = _line;
            fill = _backdrop;
            width = _thickness;
            points = _points;
        }
    }

    #region SerializableArea3dShape
    /// <summary>
    /// Класс для хранения данных о трехмерных объемных областях графиков (не столбцах).
    /// </summary>
    [Serializable]
    internal sealed class RibbonRenderer : OutlinedShape
    {
        /// <summary>
        /// Vertical band thickness between the lower and upper outlines; the constructor fills it
        /// from _depth, and a value of 0 or less draws the ribbon as a bare line.
        /// </summary>
        private float thickness;
        /// <summary>
        /// Both outlines are rebuilt at the start of every Render and read by Segment2, so they
        /// hold valid data only after Render has computed them; upperPoints stays null without
        /// thickness.
        /// </summary>
        private PointF[] lowerPoints;
        private PointF[] upperPoints;


        public float Thickness
        {
            get { return thickness; }
            set { thickness = value; }
        }

        /// <summary>
        /// The base Width receives _thickness and Thickness receives _depth; a gradient backdrop is
        /// flattened before the base stores it.
        /// </summary>
        public RibbonRenderer(Line _line, Backdrop _backdrop, float _thickness, float _depth, PointF[] _points)
            : base(_line, ToSolidBackdrop(_backdrop), _thickness, _points)
        {
            thickness = _depth;
        }

        /// <summary>
        /// Replaces a gradient backdrop with a solid one of its first color.
        /// </summary>
        private static Backdrop ToSolidBackdrop(Backdrop backdrop)
        {
            // null and non-gradient backdrops come back unchanged; a gradient becomes a new solid
            // Backdrop of GraphicsColor1.
            Backdrop result;
            if (backdrop == null)
            {
                result = backdrop;
            }
            else if (backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient)
            {
                result = new Backdrop(backdrop.GraphicsColor1);
            }
            else
            {
                result = backdrop;
            }
            return result;
        }

        /// <summary>
        /// With thickness at least two points are required, because the first segment is read from
        /// source[1].
        /// </summary>
        protected override void Render(ChartRendererBase _context)
        {
            PointF[] source = base.Points;
            int count = source.Length;
            bool hasThickness = Thickness > 0f;
            bool hasWidth = Width > 0f;
            // lowerPoints starts as a copy, so moving its vertices leaves Points untouched.
            lowerPoints = source.Clone() as PointF[];
            upperPoints = null;
            PointF[] outline = null;
            PointF[] mirrored = null;
            if (hasThickness)
            {
                upperPoints = new PointF[count];
                // prev holds the segment leading into the current vertex, starting with the first
                // segment.
                PointVector prev = new PointVector(source[1]) - new PointVector(source[0]);
                if (prev.X != 0f)
                {
                    // Moves the end vertically by half the thickness divided by the segment's
                    // cosine, so the perpendicular half-thickness stays Thickness/2. A segment (3,
                    // 4) of length 5 with Thickness 6 gives shift 0.5 * 6 * 5 / 3 = 5, so the ends
                    // sit 10 apart vertically, which is 10 * 3 / 5 = 6 across the segment.
                    float shift = 0.5f * Thickness * prev.Length / prev.X;
                    upperPoints[0] = (PointF)(new PointVector(source[0]) + new PointVector(0f, shift));
                    lowerPoints[0] = (PointF)(new PointVector(source[0]) - new PointVector(0f, shift));
                }
                else
                {
                    // A vertical first segment has zero X, so the vertical shift is not used: only
                    // the upper end moves, by Thickness in negative X, and the lower end stays on
                    // the source point.
                    upperPoints[0] = (PointF)(new PointVector(source[0]) + new PointVector(-Thickness, 0f));
                }
                // For interior vertices the offset follows the sum of the two neighboring
                // directions, scaled by Thickness / (|bisector| * sqrt((1 + cos) / 2)).
                for (int i = 1; i < count - 1; i++)
                {
                    PointVector next = new PointVector(source[i + 1]) - new PointVector(source[i]);
                    PointVector prevDirection = !prev;
                    PointVector nextDirection = !next;
                    PointVector bisector = prevDirection + nextDirection;
                    float cos = prevDirection * nextDirection;
                    float length = (float)(Thickness / (bisector.Length * Math.Sqrt(0.5 * (1f + cos))));
                    PointVector offset = 0.5 * length * bisector;
                    PointVector point = new PointVector(source[i]);
                    // The two conditions are complementary, so exactly one outline keeps each
                    // interior source vertex. If Y does not fall from the previous point, the
                    // upper outline keeps it and the lower one moves by -2 * offset; otherwise the
                    // lower one keeps it and the upper one moves by +2 * offset.
                    upperPoints[i] = (PointF)(source[i].Y >= source[i - 1].Y ? point : point + 2d * offset);
                    lowerPoints[i] = (PointF)(source[i].Y < source[i - 1].Y ? point : point - 2d * offset);
                    prev = next;
                }
                // The last end uses the last segment the same way; a vertical last segment moves
                // its upper end by positive Thickness in X, opposite to the first end.
                if (prev.X != 0f)
                {
                    float shift = 0.5f * Thickness * prev.Length / prev.X;
                    upperPoints[count - 1] = (PointF)(new PointVector(source[count - 1]) + new PointVector(0f, shift));
                    lowerPoints[count - 1] = (PointF)(new PointVector(source[count - 1]) - new PointVector(0f, shift));
                }
                else
                {
                    upperPoints[count - 1] = (PointF)(new PointVector(source[count - 1]) + new PointVector(Thickness, 0f));
                }
                // Closed band polygon, with lower points forward and then upper points backward:
                // for three points the order is lower0, lower1, lower2, upper2, upper1, upper0.
                outline = new PointF[2 * count];
                lowerPoints.CopyTo(outline, 0);
                for (int i = 0; i < count; i++)
                {
                    outline[count + i] = upperPoints[count - i - 1];
                }
                // The back face uses -firstEdge as its first axis, so negating X returns each
                // point to the same place along firstEdge as the front, Width further along
                // -normal.
                mirrored = new PointF[2 * count];
                outline.CopyTo(mirrored, 0);
                for (int i = 0; i < mirrored.Length; i++)
                {
                    mirrored[i].X = -mirrored[i].X;
                }
            }
            else
            {
                // Without thickness the outline is the open line itself, and the back copy only
                // negates X.
                outline = lowerPoints;
                mirrored = new PointF[count];
                for (int i = 0; i < mirrored.Length; i++)
                {
                    mirrored[i].X = -outline[i].X;
                    mirrored[i].Y = outline[i].Y;
                }
            }

            // One Segment2 per consecutive pair of points; each reads lowerPoints in its
            // constructor, so the segments must be created after the outlines above.
            ArrayList segments = new ArrayList();
            for (int i = 0; i < source.Length - 1; i++)
            {
                segments.Add(new Segment2(this, i));
            }
            // Sorting puts segments whose midpoint X lies farther from the context position's X
            // first, so nearer sides are painted later.
            segments.Sort(new SegmentComparer(_context));

            OrientationKind firstEdge = _context.FirstEdge;
            OrientationKind secondEdge = _context.SecondEdge;
            OrientationKind normal = _context.Normal;
            OrientationKind pc = _context.BasePoint;
            // The back origin is the base point moved Width along -normal; start and end are the
            // world positions of the first and last lower points.
            OrientationKind back = pc - normal * Width;
            OrientationKind start = pc + firstEdge * lowerPoints[0].X + secondEdge * lowerPoints[0].Y;
            OrientationKind end = pc + firstEdge * lowerPoints[count - 1].X + secondEdge * lowerPoints[count - 1].Y;
            //Вектор направления обвода "толщина" спереди или сзади
            int startIndex = _context.ContainsTriangleAt(start, normal, secondEdge) ? 1 : 0;
            int endIndex = _context.ContainsTriangleAt(end, -normal, secondEdge) ? 1 : 0;
            //Вектор направления обвода "ширина"
            int frontIndex = _context.ContainsTriangleAt(pc, firstEdge, secondEdge) ? 1 : 0;
            int backIndex = _context.ContainsTriangleAt(back, secondEdge, firstEdge) ? 1 : 0;
            int sidesIndex = 0;

            // The finally block restores the base frame after either path, including after the
            // early return.
            try
            {
                if (hasThickness)
                {
                    for (int k = 0; k < 2; k++)
                    {
                        // With a Width of 0 or less there are no caps, back face or sides, and
                        // only the front face is drawn.
                        if (hasWidth)
                        {
                            if (k == startIndex)
                            {
                                // The cap spans 0 to -Width along the normal and spans the gap
                                // from the lower to the upper outline vertically; only its two
                                // edges that run along the normal are stroked.
                                float height = upperPoints[0].Y - lowerPoints[0].Y;
                                PointF[] cap = new PointF[]
                                {
                                    new PointF(0f, 0f),
                                    new PointF(-Width, 0f),
                                    new PointF(-Width, height),
                                    new PointF(0f, height)
                                };
                                _context.SetPoints(start, normal, secondEdge);
                                _context.FillBackdrop(Fill, cap);
                                _context.StrokePolylineFull(Edge, new PointF[] { cap[0], cap[1] }, false, true);
                                _context.StrokePolylineFull(Edge, new PointF[] { cap[2], cap[3] }, false, true);
                            }
                            if (k == backIndex)
                            {
                                _context.SetPoints(back, -firstEdge, secondEdge);
                                _context.FillBackdrop(Fill, mirrored);
                                _context.StrokePolylineFull(Edge, mirrored, true, true);
                            }
                            if (k == endIndex)
                            {
                                float height = upperPoints[count - 1].Y - lowerPoints[count - 1].Y;
                                PointF[] cap = new PointF[]
                                {
                                    new PointF(0f, 0f),
                                    new PointF(Width, 0f),
                                    new PointF(Width, height),
                                    new PointF(0f, height)
                                };
                                _context.SetPoints(end, -normal, secondEdge);
                                _context.FillBackdrop(Fill, cap);
                                _context.StrokePolylineFull(Edge, new PointF[] { cap[0], cap[1] }, false, true);
                                _context.StrokePolylineFull(Edge, new PointF[] { cap[2], cap[3] }, false, true);
                            }
                            // All segments draw their pass-0 faces first and then their pass-1
                            // faces, each time in sorted order; SetPoints is reset before each
                            // call because DrawSide changes the frame.
                            if (k == sidesIndex)
                            {
                                foreach (Segment2 current in segments)
                                {
                                    _context.SetPoints(pc, firstEdge, secondEdge);
                                    current.DrawSide(_context, Segment2.SideVisibility.Second);
                                }
                                foreach (Segment2 current in segments)
                                {
                                    _context.SetPoints(pc, firstEdge, secondEdge);
                                    current.DrawSide(_context, Segment2.SideVisibility.First);
                                }
                            }
                        }
                        // Within its pass the front band comes after the caps, back face and
                        // sides, so it covers them.
                        if (k == frontIndex)
                        {
                            _context.SetPoints(pc, firstEdge, secondEdge);
                            _context.FillBackdrop(Fill, outline);
                            _context.StrokePolylineFull(Edge, outline, true, true);
                        }
                    }
                    return;
                }

                // Without thickness the same pass layout draws only lines: caps become single
                // edges along the normal, the back line stays open, and each segment draws both
                // side faces in one call.
                for (int k = 0; k < 2; k++)
                {
                    if (hasWidth)
                    {
                        if (k == startIndex)
                        {
                            PointF[] points2 = new PointF[]
                            {
                                new PointF(0f, 0f),
                                new PointF(-Width, 0f)
                            };
                            _context.SetPoints(start, normal, secondEdge);
                            _context.StrokePolylineFull(Edge, points2, false, true);
                        }
                        if (k == backIndex)
                        {
                            _context.SetPoints(back, -firstEdge, secondEdge);
                            _context.StrokePolylineFull(Edge, mirrored, false, true);
                        }
                        if (k == endIndex)
                        {
                            PointF[] points2 = new PointF[]
                            {
                                new PointF(0f, 0f),
                                new PointF(Width, 0f)
                            };
                            _context.SetPoints(end, -normal, secondEdge);
                            _context.StrokePolylineFull(Edge, points2, false, true);
                        }
                    }
                    if (k == sidesIndex)
                    {
                        foreach (Segment2 current in segments)
                        {
                            _context.SetPoints(pc, firstEdge, secondEdge);
                            current.DrawSide(_context, Segment2.SideVisibility.Both);
                        }
                    }
                    if (k == frontIndex)
                    {
                        _context.SetPoints(pc, firstEdge, secondEdge);
                        // The front line is stroked open, unlike the closed band outline.
                        _context.StrokePolylineFull(Edge, outline, false, true);
                    }
                }
            }
            finally
            {
                _context.SetPoints(pc, firstEdge, secondEdge);
            }
        }

        /// <summary>
        /// One side of the ribbon between source points index and index + 1, drawn as a lower face
        /// from lowerPoints and, with thickness, an upper face from upperPoints, both Width deep.
        /// </summary>
        private sealed class Segment2
        {
            private RibbonRenderer owner;
            private int index;
            private PointF midpoint;
            private bool hasThickness;

            public PointF Midpoint
            {
                get { return midpoint; }
            }

            public Segment2(RibbonRenderer _owner, int _index)
            {
                owner = _owner;
                index = _index;
                // Midpoint of the lower segment in local coordinates; only the sort reads it.
                midpoint = new PointF((owner.lowerPoints[_index].X + owner.lowerPoints[_index + 1].X) / 2f, (owner.lowerPoints[_index].Y + owner.lowerPoints[_index + 1].Y) / 2f);
                hasThickness = owner.Thickness > 0f;
            }

            public void DrawSide(ChartRendererBase _context, SideVisibility _visibility)
            {
                OrientationKind pc = _context.BasePoint;
                OrientationKind firstEdge = _context.FirstEdge;
                OrientationKind secondEdge = _context.SecondEdge;
                OrientationKind normal = _context.Normal;
                // Converts the lower segment to world space as a start, a unit direction and a
                // length; the upper segment reuses these values unless there is thickness.
                OrientationKind lowerStart = pc + firstEdge * owner.lowerPoints[index].X + secondEdge * owner.lowerPoints[index].Y;
                OrientationKind lowerDirection = firstEdge * (owner.lowerPoints[index + 1].X - owner.lowerPoints[index].X) + secondEdge * (owner.lowerPoints[index + 1].Y - owner.lowerPoints[index].Y);
                float lowerLength = lowerDirection.Length;
                lowerDirection /= lowerLength;
                OrientationKind upperDirection = lowerDirection;
                OrientationKind upperStart = lowerStart;
                float upperLength = lowerLength;
                if (hasThickness)
                {
                    upperStart = pc + firstEdge * owner.upperPoints[index].X + secondEdge * owner.upperPoints[index].Y;
                    upperDirection = firstEdge * (owner.upperPoints[index + 1].X - owner.upperPoints[index].X) + secondEdge * (owner.upperPoints[index + 1].Y - owner.upperPoints[index].Y);
                    upperLength = upperDirection.Length;
                    upperDirection /= upperLength;
                }
                // The lower face is tested along +normal and the upper face along -normal, and
                // each result picks that face's pass.
                int lowerIndex = _context.ContainsTriangleAt(lowerStart, lowerDirection, normal) ? 1 : 0;
                int upperIndex = _context.ContainsTriangleAt(upperStart, upperDirection, -normal) ? 1 : 0;
                for (int k = 0; k < 2; k++)
                {
                    // Pass 0 runs only when Second is requested and pass 1 only when First is,
                    // which lets Render split a segment's faces across its two loops.
                    if ((k == 0 && (_visibility & SideVisibility.Second) != SideVisibility.Second) || (k == 1 && (_visibility & SideVisibility.First) != SideVisibility.First))
                        continue;

                    if (k == lowerIndex)
                    {
                        // A rectangle lowerLength long and Width deep toward -normal, in the frame
                        // (lowerStart, lowerDirection, normal).
                        PointF[] side = new PointF[]
                        {
                            new PointF(0f, 0f),
                            new PointF(lowerLength, 0f),
                            new PointF(lowerLength, -owner.Width),
                            new PointF(0f, -owner.Width)
                        };
                        _context.SetPoints(lowerStart, lowerDirection, normal);
                        _context.FillBackdrop(owner.Fill, side);
                    }
                    if (k == upperIndex)
                    {
                        // Covers the same depth from the other side, using -normal with +Width.
                        PointF[] side = new PointF[]
                        {
                            new PointF(0f, 0f),
                            new PointF(upperLength, 0f),
                            new PointF(upperLength, owner.Width),
                            new PointF(0f, owner.Width)
                        };
                        _context.SetPoints(upperStart, upperDirection, -normal);
                        _context.FillBackdrop(owner.Fill, side);
                    }
                }
            }

            /// <summary>
            /// Both equals First | Second and draws both passes in one call.
            /// </summary>
            internal enum SideVisibility
            {
                First = 1,
                Second = 2,
                Both = 3
            }
        }

        private class SegmentComparer : IComparer
        {
            private OrientationKind position;

            public SegmentComparer(ChartRendererBase _context)
            {
                position = _context.GetPosition();
            }

            /// <summary>
            /// Reference-equal items compare as 0. With position X 0 and midpoints X 2 and 5,
            /// Sign(5 - 2) is 1, so the segment at 2 sorts after the one at 5.
            /// </summary>
            public int Compare(object x, object y)
            {
                if (x == y)
                    return 0;

                Segment2 first = (Segment2)x;
                Segment2 second = (Segment2)y;
                double distance = Math.Abs(position.X - first.Midpoint.X);
                return Math.Sign(Math.Abs(position.X - second.Midpoint.X) - distance);
            }
        }
    }
    #endregion

    #region SerializableLineSeriesShape
    /// <summary>
    /// Класс для хранения данных о линейной трехмерной шейпе
    /// </summary>
    [Serializable]
    internal sealed class StrokedRibbonRenderer : OutlinedShape
    {
        private float amplitude;

        /// <summary>
        /// Deappth
        /// </summary>
        public float Amplitude
        {
            get { return amplitude; }
            set { amplitude = value; }
        }

        /// <summary>
        /// Create required parameters for LineSeries3dShape.
        /// </summary>
        /// <param name="_line">Line, that is used to paint.</param>
        /// <param name="_backdrop">Style, that is used to paint.</param>
        /// <param name="_thickness">Thickness, that is used to paint.</param>
        /// <param name="_depth">Deappth, that is used to paint.</param>
        /// <param name="_points">Points, that is used to paint.</param>
        public StrokedRibbonRenderer(Line _line, Backdrop _backdrop, float _thickness, float _depth, PointF[] _points)
            : base(_line, _backdrop, _thickness, _points)
        {
            amplitude = _depth;
        }

        /// <summary>
        /// Passes Edge, Fill, Width, Amplitude and Points to DrawBackdropPathAt unchanged.
        /// </summary>
        protected override void Render(ChartRendererBase _context)
        {
            _context.DrawBackdropPathAt(Edge, Fill, Width, Amplitude, base.Points);
        }
    }
    #endregion

    #region SerializablePolyLine3dShape
    /// <summary>
    /// Класс для хранения класса для хранения данных о трехмерных Polyline.
    /// </summary>
    [Serializable]
    internal class FilledPolyline : ChartItem
    {
        private Line edge;
        private LineJoin join;
        private PointF[] points;
        private Backdrop fill;
        private bool isClosed;

        /// <summary>
        /// Join keeps the LineJoin default value here, while the constructors taking a line and
        /// points use LineJoin.Round.
        /// </summary>
        public FilledPolyline()
        { }

        /// <summary>
        /// Создание объекта.
        /// </summary>
        /// <param name="_line">Линия для рисования Polyline.</param>
        /// <param name="_points">Массив точек для построения Polyline.</param>
        public FilledPolyline(Line _line, PointF[] _points)
            : this(_line, _points, LineJoin.Round)
        { }

        /// <summary>
        /// Создание объекта.
        /// </summary>
        /// <param name="_line">Линия для рисования Polyline.</param>
        /// <param name="_points">Массив точек для построения Polyline.</param>
        /// <param name="_join">Объединение.</param>
        public FilledPolyline(Line _line, PointF[] _points, LineJoin _join)
        {
            edge = _line;
            points = _points;
            join = _join;
        }

        /// <summary>
        /// With no line, Render strokes nothing until Edge is set.
        /// </summary>
        public FilledPolyline(PointF[] _points)
            : this(null, _points)
        { }

        public FilledPolyline(Line _line, PointF _p0, PointF _p1)
            : this(_line, new PointF[] { _p0, _p1 })
        { }

        /// <summary>
        /// Стиль для PolyLine3dShape.
        /// </summary>
        public Backdrop Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        /// <summary>
        /// Линия для PolyLine3dShape.
        /// </summary>
        public Line Edge
        {
            get { return edge; }
            set { edge = value; }
        }
        /// <summary>
        /// Массив точек для PolyLine3dShape.
        /// </summary>
        public PointF[] Points
        {
            get { return points; }
            set { points = value; }
        }
        /// <summary>
        /// Свойство закрашивания фигуры.
        /// </summary>
        public virtual bool IsClosed
        {
            get { return isClosed; }
            set { isClosed = value; }
        }
        /// <summary>
        /// Получает больше свойств, описывающих соединение сегментов контура фигуры.
        /// </summary>
        public LineJoin Join
        {
            get { return join; }
            set { join = value; }
        }

        /// <summary>
        /// Fill is painted only when it is set and IsClosed is true, so open shapes ignore Fill;
        /// the stroke follows and closes the path when IsClosed is true.
        /// </summary>
        protected override void Render(ChartRendererBase _context)
        {
            if (fill != null)
            {
                if (IsClosed)
                    _context.FillBackdrop(Fill, Points);
            }

            if (edge != null)
                _context.StrokePolylineJoin(Edge, Points, IsClosed, Join);
        }
    }
    #endregion
}
