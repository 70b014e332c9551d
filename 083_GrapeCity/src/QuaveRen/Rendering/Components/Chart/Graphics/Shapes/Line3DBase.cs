using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Base class of the shape 
	/// to draw three-dimensional line.
	/// </summary>
	internal abstract class Line3DBase : Shape
	{
		#region ======   PRIVATE MEMBERS   ======
		/// <summary>
		/// The array reference is kept as is, so later changes by the caller show up in what is
		/// drawn.
		/// </summary>
		private PointF[] pointData;
		/// <summary>
		/// The width of the tape the line is drawn as; the constructor does not validate it.
		/// </summary>
		private float width;
		private Line lineStyle;
		private Backdrop fillStyle;
		#endregion

		#region ======   PROPERTIES   ======
		/// <summary>
		/// Gets or sets points data.
		/// </summary>
		public PointF[] PointData 
		{ 
			get{ return pointData; }
			set{ pointData = value; }
		}
		/// <summary>
		/// Gets or sets width of the tape.
		/// </summary>
		public float Width 
		{
			get{ return width; }
			set{ width = value; }
		}
		public Line LineStyle 
		{
			get{ return lineStyle; }
			set{ lineStyle = value; }
		}
		public Backdrop FillStyle 
		{
			get{ return fillStyle; }
			set{ fillStyle = value; }
		}
		#endregion
	
		#region ======   CONSTRUCTOR   ======
		/// <summary>
		/// Creates a new instance of the Line3DBase class
		/// with given parameters.
		/// </summary>
		/// <param name="lineStyle">Style of the border of the primitive.</param>
		/// <param name="fillStyle">Style to fill the inner part of the primitive.</param>
		/// <param name="width">Width of the line.</param>
		/// <param name="pointData">Points of the line.</param>
		public Line3DBase(Line lineStyle, Backdrop fillStyle, float width, PointF[] pointData)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.width = width;
			this.pointData = pointData;
		}
		#endregion
	}
}
