/*
 * Draws a box-shaped 3D bar. Render builds six faces of a parallelepiped from Area, Depth and
 * Offset in the context's frame. Each face is an origin and two edge vectors, and for each one it
 * reframes the context and adds a shared RectanglePolygon. When the fill has transparency and the
 * projection is not orthogonal, faces that fail the ContainsTriangleAt check are added before the
 * faces that pass it; otherwise only passing faces are added. SetFaceFill swaps a horizontal or
 * vertical gradient for solid colors on selected faces.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Класс для хранения данных о 3d shape'е типа Box.
    /// </summary>
    [Serializable]
    internal sealed class SideFaceRenderer : ChartItem
    {
        private RectangleF area;
        private Line edge;
        private Backdrop fill;
        private float depth;
        private float offset;

        /// <summary>
        /// A face given as an origin corner and the two edge vectors that span it.
        /// </summary>
        private class Face
        {
            public readonly OrientationKind origin;
            public readonly OrientationKind right;
            public readonly OrientationKind normal;

            public Face(OrientationKind _x, OrientationKind _y, OrientationKind _z)
            {
                origin = _x;
                right = _y;
                normal = _z;
            }
        }

        /// <summary>
        /// Indices into the face array that SetFaceFill treats specially: 0 is the face at _p0 + _y
        /// spanning width and depth, 1 the face at _p0 + depth, 3 the face at _p0 + width spanning
        /// depth and height, and 5 the face at _p0 + depth spanning -depth and height.
        /// </summary>
        private const int EdgeFront = 0;
        private const int EdgeUp = 1;
        private const int EdgeSide = 3;
        private const int EdgeDown = 5;

        /// <summary>
        /// Стиль, которым будет нарисован параллелипипед.
        /// </summary>
        public Backdrop Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        /// <summary>
        /// Gets or sets a line used to outline this render shape.
        /// </summary>
        public Line Edge
        {
            get { return edge; }
            set { edge = value; }
        }
        /// <summary>
        /// Gets or sets rectangle that contains vertices for Box shape.
        /// </summary>
        public RectangleF Area
        {
            get { return area; }
            set { area = value; }
        }
        /// <summary>
        /// Представляет или задает глубину параллелипипеда.
        /// </summary>
        public float Depth
        {
            get { return depth; }
            set { depth = value; }
        }
        /// <summary>
        /// Представляет или задает смещение параллелипипеда.
        /// </summary>
        public float Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Создание Bar3dShape.
        /// </summary>
        /// <param name="_line">Линия, используемая для рисования Box.</param>
        /// <param name="_backdrop">Стиль, используемый для рисования Box.</param>
        /// <param name="_vertex">Координаты и размеры для Box.</param>
        public SideFaceRenderer(Line _line, Backdrop _backdrop, RectangleF _vertex)
        {
            edge = _line;
            fill = _backdrop;
            area = _vertex;
        }

        protected override void Render(ChartRendererBase _context)
        {
            // Without a fill nothing is drawn, not even the edges.
            if (fill == null)
                return;

            using (new ChartRendererBase.StateScope(_context))
            {
                //точка начала построения бара
                OrientationKind _p0 = _context.BasePoint + _context.FirstEdge * area.X + _context.SecondEdge * area.Y + OrientationKind.UnitZ * offset;

                // сохраненные векторы - края бара.
                OrientationKind _x = _context.FirstEdge * area.Width;
                // _x and _y are full edge vectors of the front rectangle, not unit axes.
                OrientationKind _y = _context.SecondEdge * area.Height;
                OrientationKind _height = -(_x ^ _y); // удлиннение вдоль глубины, перпендикуляное высоте и ширине, т.е. перпендикулярное фронтальной плоскости
                // A zero width or height makes the product vanish, so the plain context edges
                // supply the direction instead.
                if (_height.Length == 0)
                    _height = -(_context.FirstEdge ^ _context.SecondEdge);

                // Rescales the normal to exactly depth units. If Width or Height is zero the
                // normal is taken from the context edges instead.
                _height *= depth / _height.Length;

                //учтем ориентацию контекста, если необходимо
                if (_context.IsMirrored)
                    _height = -_height;

                //грани параллелипипеда
                Face[] points = new Face[]
                {
                    new Face(_p0 + _y,              _x,         _height),
                    new Face(_p0 + _height,         _x,         -_height),
                    new Face(_p0,                   _x,         _y),
                    new Face(_p0 + _x,              _height,    _y),
                    new Face(_p0 + _x + _height,    -_x,        _y),
                    new Face(_p0 + _height,         -_height,   _y)
                };

                bool _fill = fill.HasTransparency;

                // Each face is drawn as a 1000 by 1000 rectangle; dividing the face edges by 1000
                // in SetPoints maps it exactly onto the face, so corner (1000, 0) lands on origin
                // + right.
                RectangleF _flatcontext = new RectangleF(0f, 0f, 1000.0f, 1000.0f);
                RectanglePolygon _2dcontext = new RectanglePolygon(edge, fill, _flatcontext);
                // The fill is fitted to that same square, so a gradient spans each whole face.
                fill.FitToRectangle(_flatcontext);

                // Faces that fail the check are added first, so faces added later lie over them.
                if (_fill && _context.Projection != ProjectionType.Orthogonal)
                {
                    for (int i = 0; i < points.Length; i++)
                    {
                        Face _point = points[i];

                        if (_context.ContainsTriangleAt(_point.origin, _point.right, _point.normal))
                            continue;

                        _context.SetPoints(_point.origin, _point.right / 1000f, _point.normal / 1000f);

                        SetFaceFill(_2dcontext, i);
                        _context.AddItem(_2dcontext);
                    }
                }

                // Passing faces are added in array order; the same RectanglePolygon instance
                // serves every face, with only the frame and Fill changed between adds.
                for (int i = 0; i < points.Length; i++)
                {
                    Face _point = points[i];

                    if (!_context.ContainsTriangleAt(_point.origin, _point.right, _point.normal))
                        continue;

                    _context.SetPoints(_point.origin, _point.right / 1000f, _point.normal / 1000f);
                    SetFaceFill(_2dcontext, i);

                    _context.AddItem(_2dcontext);
                }
            }
        }

        /// <summary>
        /// Only Gradient fills change anything. Horizontal gives index 3 a solid Color2 and index 5
        /// a solid Color; Vertical gives index 0 Color and index 1 Color2; other faces and gradient
        /// types get fill itself. Non-gradient styles assign nothing, so the polygon's Fill is left
        /// as it is.
        /// </summary>
        private void SetFaceFill(RectanglePolygon _context, int _edge)
        {
            switch (fill.Style)
            {
                case BackdropStyle.Gradient:
                    switch (fill.Gradient)
                    {
                        case GradientType.Horizontal:
                            if (_edge == EdgeSide)
                                _context.Fill = new Backdrop(fill.Color2, fill.Alpha);
                            else if (_edge == EdgeDown)
                                _context.Fill = new Backdrop(fill.Color, fill.Alpha);
                            else
                                _context.Fill = fill;
                            break;

                        case GradientType.Vertical:
                            if (_edge == EdgeFront)
                                _context.Fill = new Backdrop(fill.Color, fill.Alpha);
                            else if (_edge == EdgeUp)
                                _context.Fill = new Backdrop(fill.Color2, fill.Alpha);
                            else
                                _context.Fill = fill;
                            break;

                        default:
                            _context.Fill = fill;
                            break;
                    }
                    break;
            }
        }
    }
}
