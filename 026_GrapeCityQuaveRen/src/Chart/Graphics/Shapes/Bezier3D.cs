/*
 * Holds a tension value with the line style, fill, width and points from Line3DBase. Drawing hands
 * all five to the device's DrawSpline3d call, so tension changes apply on the next draw.
 */
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	internal sealed class Bezier3D : Line3DBase
	{
		private float tension;

		public float Tension
		{
			get { return tension; }
			set
			{
				tension = value;
			}
		}

		public Bezier3D(Line lineStyle, Backdrop fillStyle, float width, 
			float tension, PointF[] pointData)
			: base(lineStyle, fillStyle, width, pointData)
		{
			this.tension = tension;
		}

        protected override void DrawInternal(Device device)
		{
			device.DrawSpline3d(
				this.LineStyle, this.FillStyle,
				this.Width, this.Tension, this.PointData);
		}
	}
}
