/*
 * Renders a ribbon along a smooth curve through the profile points, passing the stored width and
 * curve tension straight to the device's thick-curve stroke.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	sealed internal class CurvedRibbon3D : ProfileShape
	{
		private float tension;
		public float Tension
		{
			get { return tension; }
			set { tension = value; }
		}
		public CurvedRibbon3D(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, float tension, PointF[] pointData)
			: base(lineStyle, fillStyle, width, pointData)
		{
			this.tension = tension;
		}

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			device.StrokeThickCurve(LineStyle, FillStyle, Width, Tension, PointData);
		}
	}
}
