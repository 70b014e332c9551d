/*
 * Abstract base shape that only holds the data of a 3D line: the 2D points, a Width, and the line
 * and fill styles. All of these are set by the constructor and can be replaced through properties.
 * It draws nothing itself and leaves DrawInternal to subclasses.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	using System.Drawing;
	internal abstract class Line3DBase : Shape
	{
		private PointF[] pointData;
		private float width;
		private Line lineStyle;
		private Backdrop fillStyle;

		public PointF[] PointData
		{
			get => pointData;
            set => pointData = value;
        }

		public float Width
		{
			get => width;
            set => width = value;
        }

		public Line LineStyle
		{
			get => lineStyle;
            set => lineStyle = value;
        }

		public Backdrop FillStyle
		{
			get => fillStyle;
            set => fillStyle = value;
        }
		public Line3DBase(Line lineStyle, Backdrop fillStyle, float width, PointF[] pointData)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.width = width;
			this.pointData = pointData;
		}
	}
}
