using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;



namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	///<summary>
	///Polyline shape.
	///</summary>
	internal class PolygonShape2 : ChartShape
	{
		///<summary>
		///Line style used for drawing of polyline
		///</summary>
		private StrokeStyle lineStyle;
		/// <summary>
		/// Points are in home coordinates of the current device plane, from (-1, -1) to (1, 1).
		/// </summary>
		private PointF[] points;
        private Backdrop2 fillStyle;
        private bool isClosed;

		///<summary>
		///Initializes a new instance of PolygonShape2 class.
		///</summary>
		public PolygonShape2()
		{
			;
		}

		///<summary>
		///Initializes a new instance of PolygonShape2 class with specified LineStyle and points.
		///</summary>
		///<param name="style">Line style to draw points.</param>
		///<param name="points">Points of polyline to draw. Points are specified in home coordinates, ie. from (-1, -1) to (1, 1) 
		///for plane specified by Device.SetPlane method.</param>
		public PolygonShape2(StrokeStyle style, PointF[] points)
		{
			this.lineStyle = style;
			this.points = points;
		}

		///<summary>
		///Initializes a new instance of PolygonShape2 class with specified points and default LineStyle.
		///</summary>
		///<param name="points">Points of polyline to draw. Points are specified in home coordinates, ie. from (-1, -1) to (1, 1) 
		///for plane specified by Device.SetPlane method.</param>
		public PolygonShape2(PointF[] points)
            :this(null, points)

		{
		}

		///<summary>
		///Initializes a new instance of PolygonShape2 class with specified style and point coordinates.
		///</summary>
		///<param name="style">Line style to draw points.</param>
		///<param name="startPoint">Start point of line. Point is specified in home coordinates, ie. from (-1, -1) to (1, 1) 
		///for plane specified by Device.SetPlane method.</param>
		///<param name="endPoint">end point of line. Point is specified in home coordinates, ie. from (-1, -1) to (1, 1) 
		///for plane specified by Device.SetPlane method.</param>
		public PolygonShape2(StrokeStyle style, PointF startPoint, PointF endPoint)
			: this(style, new PointF[] { startPoint, endPoint })
		{
		}

        public Backdrop2 FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }
		///<summary>
		///Gets or sets the Line.
		///</summary>
		public StrokeStyle LineStyle
		{
            get { return lineStyle; }
            set { lineStyle = value; }
		}

		///<summary>
		///Gets or sets the Points.
		///</summary>
		public PointF[] Points
		{
            get { return points; }
            set { points = value; }
		}

		///<summary>
		///Gets or sets the IsClosed.
		///</summary>
		public virtual bool IsClosed
		{
            get { return isClosed; }
            set { isClosed = value; }
		}

		/// <summary>
		/// A fill is drawn only for a closed outline, so an open polyline with a FillStyle gets
		/// just its stroke. The fill goes first so the outline is painted over it.
		/// </summary>
		protected override void RenderTo(ProjectedDeviceBase device)
		{
            if (fillStyle != null)
			{
                if (IsClosed)
                    device.FillPolygonStyled(fillStyle, Points);
			}
			// With no LineStyle nothing is stroked; a null FillStyle as well makes the shape draw
			// nothing.
			if (lineStyle != null)
                device.StrokePolylineCentered(lineStyle, Points, IsClosed, lineStyle.IsCentered);
		}
	}
}
