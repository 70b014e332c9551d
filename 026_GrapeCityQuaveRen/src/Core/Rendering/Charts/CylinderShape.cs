/*
 * Holds the geometry and styles of an elliptical cylinder sector and lets the device draw it. The
 * geometry is a center, outer and inner radii on each axis, a height, and a start angle and sweep.
 * The inner radii start at zero and are only changed through the write-only InnerFactor and Depth
 * setters, which derive them from the current radii. RenderTo passes the shape back to
 * device.Draw, so the device reads these properties to draw it.
 */
#region Using Directives

using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Core.Rendering.Charts;


#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class CylinderShape : ChartShape
	{
		private StrokeStyle lineStyle;

		private Backdrop2 fillStyle;

		private PointF center;

		private float radiusX;

		private float radiusY;

		private float innerRadiusX;

		private float innerRadiusY;

		private float height;

		private float startAngle;

		private float sweepAngle;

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

		/// <summary>
		/// Scales the current outer radii. For example, with rx 10, ry 4 and factor 0.5, the inner
		/// radii become 5 and 2. Setting Depth before or after this gives the same inner ratio,
		/// because Depth derives inner Y from inner X.
		/// </summary>
		public float InnerFactor
		{
            set
            {
                innerRadiusX = radiusX * value;
                innerRadiusY = radiusY * value;
            }
		}

		/// <summary>
		/// Overwrites radiusY with value × radiusX, so the ry given to the constructor is lost. For
		/// example, rx 10 with depth 0.3 gives ry 3. Inner Y is set the same way from inner X.
		/// </summary>
		public float Depth
		{
            set
            {
                radiusY = value * radiusX;
                innerRadiusY = value * innerRadiusX;
            }
		}

		public PointF Center
		{
            get { return center; }
            set { center = value; }
		}

		/// <summary>
		/// The rectangle is centered on the local origin, not on Center. For example, rx 10 and ry
		/// 3 give (-10, -3, 20, 6).
		/// </summary>
		public RectangleF OuterBounds
		{
            get
            {
                return new RectangleF(-radiusX, -radiusY, 2 * radiusX, 2 * radiusY);
            }
		}

		public RectangleF InnerBounds
		{
            get
            {
                // Returns Empty when the cylinder has no hole, so callers can tell a solid
                // cylinder from a hollow one.
                if (innerRadiusX == 0 && innerRadiusY == 0) return RectangleF.Empty;
                return new RectangleF(-innerRadiusX, -innerRadiusY, 2 * innerRadiusX, 2 * innerRadiusY);
            }
		}

		public float Height
		{
            get { return height; }
		}

		public float StartAngle
		{
            get { return startAngle; }
		}

		public float SweepAngle
		{
            get { return sweepAngle; }
		}

		public CylinderShape(StrokeStyle lineStyle, Backdrop2 fillStyle, PointF center,
			float rx, float ry,
			float height, float startAngle, float sweepAngle)
		{
			// A default factor of zero makes every new cylinder solid until InnerFactor is set.
			const float DefInnerFactor = 0f;

			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.center = center;
			this.radiusX = rx;
			this.radiusY = ry;
			this.innerRadiusX = radiusX * DefInnerFactor;
			this.innerRadiusY = radiusY * DefInnerFactor;
			this.height = height;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			device.Draw(new ChartShape[] { this });
		}
	}
}
