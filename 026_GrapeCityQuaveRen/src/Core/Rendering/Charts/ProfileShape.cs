/*
 * Base for shapes drawn along a polyline: it holds the point array, a width and the stroke and
 * fill styles, and leaves rendering to subclasses.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	abstract internal class ProfileShape : ChartShape
	{
		/// <summary>
		/// Kept by reference; neither the constructor nor the setter copies the array.
		/// </summary>
		private PointF[] pointData;
		private float width;
		private StrokeStyle lineStyle;
		private Backdrop2 fillStyle;

		public PointF[] PointData
		{
			get { return pointData; }
			set { pointData = value; }
		}
		public float Width
		{
			get { return width; }
			set { width = value; }
		}
		public StrokeStyle LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}
		public Backdrop2 FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}

		public ProfileShape(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, PointF[] pointData)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.width = width;
			this.pointData = pointData;
		}
	}
}
