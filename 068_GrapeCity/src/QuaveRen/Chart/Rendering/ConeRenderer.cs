/*
 * Draws a cone or truncated cone for a 3D bar. Render turns Area, StartScale, EndScale and
 * Direction into two elliptical caps and a lateral surface that joins them, then paints them over
 * two loop passes. Each cap goes into pass 0 or 1 depending on the boolean that ContainsTriangleAt
 * returns for it, while the lateral surface always goes into pass 0. GetPartBackdrop picks the
 * fill for each part, and every SetPoints call happens inside a ChartRendererBase.StateScope.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    /// <summary>
    /// Класс дл хранения данных о 3d shape'е типа Cone.
    /// </summary>
    [Serializable]
    internal sealed class ConeRenderer : ChartItem
    {
        private Line edge;
        private Backdrop fill;
        private RectangleF area;
        private float startScale = 1.0f; //верхний радиус конуса (для фрустума усеченного конуса)
        private float endScale = 1.0f; //коэффициент соотношения между шириной и глубиной
        private SpikeDirections direction;

        /// <summary>
        /// Gets or sets a line used to outline this render shape.
        /// </summary>
        public Line Edge
        {
            get { return edge; }
            set { edge = value; }
        }
        /// <summary>
        /// Общий стиль конуса
        /// </summary>
        public Backdrop Fill
        {
            get { return fill; }
            set { fill = value; }
        }
        /// <summary>
        /// Gets or sets rectangle that contains vertices for 3d Bar with cone shape
        /// </summary>
        public RectangleF Area
        {
            get { return area; }
            set { area = value; }
        }
        /// <summary>
        /// Get or Set the relation between upper cone circle and lower cone circle
        /// </summary>
        public float StartScale
        {
            get { return startScale; }
            set
            {
                // Accepts 0 through 10 inclusive; anything else throws ArgumentOutOfRangeException
                // with texts taken from StringTable. A value of 0 shrinks one cap to zero size,
                // which Render then skips.
                if (value < 0f || value > 10f)
                    throw new ArgumentOutOfRangeException(StringTable.GetString(39158), value, StringTable.GetString(38927));
                startScale = value;
            }
        }
        /// <summary>
        /// Get or Set the relation depth/width
        /// </summary>
        public float EndScale
        {
            get { return endScale; }
            set
            {
                // Only negative values are rejected; 0 gives caps with a zero depth semi-axis,
                // because Render multiplies the depth semi-axis by this value.
                if (value < 0f)
                    throw new ArgumentOutOfRangeException(StringTable.GetString(38963), value, StringTable.GetString(38974));
                endScale = value;
            }
        }
        /// <summary>
        /// Направление сужения конуса
        /// </summary>
        public SpikeDirections Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        /// <summary>
        /// Создание Bar3dShape.
        /// </summary>
        /// <param name="_line">Линия, используемая для рисования Cone.</param>
        /// <param name="_backdrop">Стиль, используемый для рисования Cone.</param>
        /// <param name="_vertex">Параметры для Cone (представлены в 3 точках).</param>
        public ConeRenderer(Line _line, Backdrop _backdrop, RectangleF _vertex)
        {
            edge = _line;
            fill = _backdrop;
            area = _vertex;
        }

        /// <summary>
        /// FirstEdge runs across the bar's width and SecondEdge along its height, and the negated
        /// Normal gives the depth direction in which the caps lie.
        /// </summary>
        protected override void Render(ChartRendererBase _context)
        {
            using (new ChartRendererBase.StateScope(_context))
            {
                OrientationKind _x = _context.FirstEdge;
                OrientationKind _y = _context.SecondEdge;
                OrientationKind _z = -_context.Normal;

                OrientationKind _pc = _context.BasePoint;    // точки центров
                // Semi-axes of the full-size ellipse: Area.Width 20 with EndScale 0.5 gives _halfx
                // 10 and _halfz 5.
                float _halfx = area.Width / 2.0f; // радиус верхнего и нижнего элипсов
                float _halfz = (area.Width / 2.0f) * endScale; // вторая полуось элипса, радиус верхнего и нижнего элипсов с учетом коэф
                float _height = area.Height; // высота элипса

                // центры обоих элипсов
                _pc += _x * (area.X + _halfx);
                // _pc is now the center of the cap at Area.Y, midway across Area; the other cap's
                // center is _pc + _y * _height.
                _pc += _y * area.Y;

                // Scales both caps so the larger one is always 1: StartScale 0.5 gives scaleUp 0.5
                // and scaleDown 1, and StartScale 2 gives scaleUp 1 and scaleDown 0.5. The
                // division runs only when StartScale is above 1, so it never divides by zero.
                bool flag = startScale <= 1f;
                float scaleUp = flag ? startScale : 1f;
                float scaleDown = flag ? 1f : 1f / startScale;
                // Down swaps the two scales, moving the narrow end to the other cap.
                if (Direction == SpikeDirections.Down)
                {
                    float num = scaleUp;
                    scaleUp = scaleDown;
                    scaleDown = num;
                }
                // Each value is 0 or 1 and names the loop pass in which that cap is drawn.
                int frontUpperCone = _context.ContainsTriangleAt(_pc, _x, -_z) ? 1 : 0;
                int frontLowerCone = _context.ContainsTriangleAt(_pc + _y * _height, _x, _z) ? 1 : 0;
                int connectingShape = 0;
                // Cap rectangles are centered on the local origin: _halfx 10, _halfz 5 and scale
                // 0.5 give a 10 by 5 rectangle at (-5, -2.5).
                RectangleF downRect = new RectangleF(-_halfx * scaleDown, -_halfz * scaleDown, 2f * _halfx * scaleDown, 2f * _halfz * scaleDown);
                RectangleF upRect = new RectangleF(-_halfx * scaleUp, -_halfz * scaleUp, 2f * _halfx * scaleUp, 2f * _halfz * scaleUp);
                for (int i = 0; i < 2; i++)
                {
                    // The cap at _pc uses downRect and the Start backdrop; a zero scale would give
                    // a degenerate oval, so that cap is skipped.
                    if (i == frontUpperCone && scaleDown != 0.0f)
                    {
                        Backdrop style = GetPartBackdrop(ConeElements.Start);
                        style.FitToRectangle(downRect);
                        _context.SetPoints(_pc, _x, -_z);
                        _context.FillGradientOval(edge, style, new PointF(0.0f, 0.0f), 0.0f, 0.0f, downRect.Width / 2f, downRect.Height / 2f, 0.0f, 2f * (float)Math.PI, false);
                    }
                    // The far cap, at _pc + _y * _height, uses upRect and the Base backdrop, with
                    // _z rather than -_z as its second axis.
                    if (i == frontLowerCone && scaleUp != 0.0f)
                    {
                        Backdrop style = GetPartBackdrop(ConeElements.Base);
                        style.FitToRectangle(upRect);
                        _context.SetPoints(_pc + _y * _height, _x, _z);
                        _context.FillGradientOval(edge, style, new PointF(0.0f, 0.0f), 0.0f, 0.0f, upRect.Width / 2f, upRect.Height / 2f, 0.0f, 2f * (float)Math.PI, false);
                    }
                    // The lateral surface runs only in pass 0 and only when Area.Height is at
                    // least float.Epsilon, so a zero or negative height draws caps alone.
                    if (i == connectingShape && _height >= float.Epsilon)
                    {
                        Backdrop style = GetPartBackdrop(ConeElements.End);
                        style.FitToRectangle(area);
                        // Up starts the surface at the _pc cap with downRect and passes scaleUp;
                        // otherwise it starts at the far cap with a flipped first axis, upRect and
                        // scaleDown. The surface gets null instead of edge as its line.
                        if (Direction == SpikeDirections.Up)
                        {
                            _context.SetPoints(_pc, _x, _z);
                            _context.FillGradient(null, style, new PointF(0.0f, 0.0f), downRect, _height, 0.0f, 2f * (float)Math.PI, scaleUp);
                        }
                        else
                        {
                            _context.SetPoints(_pc + _y * _height, -_x, _z);
                            _context.FillGradient(null, style, new PointF(0.0f, 0.0f), upRect, _height, 0.0f, 2f * (float)Math.PI, scaleDown);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// RectangleF.Bottom is Area.Y + Area.Height.
        /// </summary>
        public override float GetBottom()
        {
            return area.Bottom;
        }

        /// <summary>
        /// Only a Gradient fill with a Vertical gradient is split: Base gets a solid Color2 and
        /// Start a solid Color, both keeping the fill's Alpha. End and every other case return the
        /// Fill object itself, so the FitToRectangle calls in Render act on it directly.
        /// </summary>
        private Backdrop GetPartBackdrop(ConeElements _part)
        {
            switch (fill.Style)
            {
                case BackdropStyle.Gradient:
                    if (fill.Gradient == GradientType.Vertical)
                    {
                        if (_part == ConeElements.Base)
                            return new Backdrop(fill.Color2, fill.Alpha);

                        if (_part == ConeElements.Start)
                            return new Backdrop(fill.Color, fill.Alpha);
                    }
                    break;
            }
            return fill;
        }

        private enum ConeElements
        {
            Base = 0,
            Start = 1,
            End = 2
        }
    }
}
