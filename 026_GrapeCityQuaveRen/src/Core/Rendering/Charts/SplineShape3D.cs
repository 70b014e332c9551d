/*
 * Strokes a curve through a point array using a stored stroke style and a tension that starts at
 * DEF_TENSION (0.5).
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	sealed internal class SplineShape3D : ChartShape
	{
		private StrokeStyle lineStyle;
		private PointF[] points;
		private float tension = SplineShape3D.DEF_TENSION;
		public const float DEF_TENSION = 0.5f;

		/// <summary>
		/// Leaves the style and points null, so nothing is drawn until Points is set.
		/// </summary>
		public SplineShape3D()
		{

		}
		public SplineShape3D(StrokeStyle lineStyle,PointF[] pointData)
		{
			this.lineStyle = lineStyle;
			points = pointData;
		}

		public PointF[] Points
		{
			get
			{
				return points;
			}
			set
			{
				points = value;
			}
		}

		public StrokeStyle LineStyle
		{
			get
			{
				return lineStyle;
			}
			set
			{
				lineStyle = value;
			}
		}

		public float Tension
		{
			get
			{
				return tension;
			}

			set
			{
				tension = value;
			}
		}

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			// A null array or one with fewer than two points draws nothing.
			if (points != null
				&& points.Length > 1)
			{
				device.StrokeCurve(LineStyle, Tension, points);
			}
		}
	}
}
