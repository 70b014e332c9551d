/*
 * Holds a point list with optional fill and outline styles and draws it through the device,
 * filling first and stroking over the fill. IsClosed is virtual so subclasses can fix it.
 */
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	internal class Polyline : Shape
	{
        private Line _lineStyle;
        private LineJoin _lineJoin;
        private PointF[] _points;
        private Backdrop _fillStyle;
        private bool _isClosed;

        public Polyline()
        {
        }
        /// <summary>
        /// Callers that give no join get LineJoin.Round; the parameterless constructor leaves
        /// style, points and join at their defaults.
        /// </summary>
        public Polyline(Line style, PointF[] points) : this(style, points, LineJoin.Round) { }
        public Polyline(Line style, PointF[] points, LineJoin lineJoin)
        {
            _lineStyle = style;
            _points = points;
            _lineJoin = lineJoin;
        }

        /// <summary>
        /// With no line style nothing is stroked until LineStyle is set later.
        /// </summary>
        public Polyline(PointF[] points) : this(null, points) { }
        public Polyline(Line style, PointF startPoint, PointF endPoint)
            : this(style, new PointF[] { startPoint, endPoint }) { }

        #region Properties

        public Backdrop FillStyle
        {
            get { return _fillStyle;}
            set { _fillStyle = value;}
        }
		
        public Line LineStyle
        {
            get { return _lineStyle;}
            set { _lineStyle = value;}
        }
		
        public PointF[] Points
        {
            get { return _points;}
            set { _points = value;}
        }

        public virtual bool IsClosed
        {
            get { return _isClosed; }
            set { _isClosed = value; }
        }

        public LineJoin LineJoin
        {
            get { return _lineJoin; }
            set { _lineJoin = value; }
        }
    
        #endregion
		
        protected override void DrawInternal(Device d)
        {
            // A fill is drawn only for closed shapes; an open polyline with a fill style draws
            // only its outline.
            if (_fillStyle != null && IsClosed)
                d.DrawPolygon(FillStyle, Points);
            // The stroke gets IsClosed and LineJoin, so closing and joins are decided by the
            // device.
            if (_lineStyle != null)
                d.DrawPolyline(this.LineStyle, Points, IsClosed, LineJoin);
        }
    }
}
