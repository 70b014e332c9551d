/*
 * A 2D shape made of a point list. The device draws it as a polyline and, when it is closed, also
 * as a filled polygon; each of the fill and line styles is drawn only when set.
 */
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	internal class Polyline : Shape
	{
		public Polyline(){}

		public Polyline(Line style, PointF[] points)
		{
			lineStyle = style;
			_points = points;
		}

		public Polyline(PointF[] points) : this( null, points ) {}

 		public Polyline(Line style, PointF startPoint, PointF endPoint) : this( style, new PointF[]{startPoint, endPoint} ) 	{}
		
		#region Properties

		private Line		lineStyle;
		public Backdrop		FillStyle
		{
			get{ return fillStyle; }
			set{ fillStyle = value; }
		}
		private PointF[]	_points;
		private Backdrop	fillStyle;
		public Line LineStyle
		{
			get{ return lineStyle; }
			set{ lineStyle = value; }
		}
		public PointF[] Points
		{
			get { return _points; }
			set { _points = value; }
		} 

		private bool isClosed;
		public virtual bool IsClosed
		{
			get { return isClosed; }
			set { isClosed = value; }
		}


		#endregion

		protected override void DrawInternal( DrawingDevice d )
		{
			// IsClosed is read through the virtual property, so a subclass override such as an
			// always-closed shape takes effect. The fill is drawn before the outline, keeping the
			// line on top.
			if( fillStyle != null && IsClosed )
				d.DrawPolygon( fillStyle, Points );
			if( lineStyle != null )
				d.DrawPolyline( lineStyle, Points, IsClosed, lineStyle.IsCentered );
		}
	}
}
