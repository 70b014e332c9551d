using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    #region SerializableLine3dShape

    /// <summary>
    /// Класс для хранения данных о трехмерной линии.
    /// </summary>
    [Serializable]
    internal sealed class PolylineRenderer : ChartItem
    {
        public const float DefaultLineWidth = 0.5f;
        private Line edge;

        private PointF[] points;
        private float width = 0.5f;

        public PolylineRenderer()
        { }

        public PolylineRenderer(Line _line, PointF[] _points)
        {
            edge = _line;
            points = _points;
        }

        /// <summary>
        /// Array of points.
        /// </summary>
        public PointF[] Points
        {
            get { return points; }
            set { points = value; }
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
        /// Толщина линии
        /// </summary>
        public float Width
        {
            get { return width; }
            set { width = value; }
        }

        /// <summary>
        /// Fewer than two points cannot form a segment, so null, empty or single-point arrays draw
        /// nothing.
        /// </summary>
        protected override void Render(ChartRendererBase _context)
        {
            if (points != null && points.Length > 1)
                _context.DrawSegmentsAt(Edge, this.Width, points);
        }
    }
    #endregion
}
