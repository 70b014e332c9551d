/*
 * Draws an open or closed polyline through Points, with an optional fill. The fill is drawn first,
 * and only when FillStyle is set and IsClosed is true. The outline follows when LineStyle is set,
 * so the line stays on top of the fill.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	internal class Polyline : Shape
    {
		#region Private data
		private Line lineStyle        = null;
		
		private PointF[]	_points = null;

		private Backdrop fillStyle    = null;
		private bool isClosed         = false; 

        #endregion

		#region Public ctors
        public Polyline()
        {
        }
		
		public Polyline(Line style, PointF[] points)
		{
			lineStyle = style;
			_points = points;
		}

        /// <summary>
        /// Without a line style, the shape draws nothing unless LineStyle, or FillStyle together
        /// with IsClosed, is set later.
        /// </summary>
        public Polyline( PointF[] points)
            : this((Line)null, points)
        { }
 
        public Polyline(Line style, PointF startPoint, PointF endPoint)
            : this (style, new PointF[]{ startPoint, endPoint } )
        { }
  		#endregion

		#region Public interface
		public Backdrop FillStyle
		{
			get {return fillStyle;}
			set {fillStyle = value;}
		}

		public Line LineStyle
		{
			get {return lineStyle;}
			set {lineStyle = value;}
		}

		public PointF[] Points 
        { 
            get { return _points; } 
            set { _points = value; }
        }


        /// <summary>
        /// Virtual, so derived shapes can override closure; DrawInternal reads this property rather
        /// than the field.
        /// </summary>
        public virtual bool IsClosed
        {
            get {return isClosed;}
            set {isClosed = value;}
        }
		#endregion


        protected override void DrawInternal(DrawingDevice d)
        {
            if (fillStyle != null && IsClosed )
                d.DrawPolygon(fillStyle, Points);
            if ( lineStyle != null )
                d.DrawPolyline(lineStyle, Points, IsClosed, lineStyle.IsCentered);
        }
	}
}
