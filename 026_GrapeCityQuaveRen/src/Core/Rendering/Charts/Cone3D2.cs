/*
 * Draws a cone or truncated cone standing on the bounds' bottom edge in the device plane and
 * rising Height along the plane's Y axis. Its ends are ellipses whose in-plane radius is half the
 * bounds width and whose depth radius is scaled by Depth. TopRadiusFactor is the ratio of the
 * upper end to the lower, and the larger end always spans the full width. RenderTo draws the two
 * end caps and the side in a two-pass order keyed on which way each cap faces, taking each
 * element's fill from GetElementFill.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	sealed internal class Cone3D2 : ChartShape
	{
		/// <summary>
		/// Elements that GetElementFill can give different fills.
		/// </summary>
		enum ConeElements
		{
			Top,
			Bottom,
			Side
		};

		private StrokeStyle lineStyle;
		private Backdrop2 fillStyle;
		private RectangleF bounds;
		private float topRadiusFactor = 1.0f;
		private float depth = 1.0f;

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
		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}
		public float TopRadiusFactor
		{
			get { return topRadiusFactor; }
			set
			{
				// 0 leaves the upper cap undrawn; above 1 the upper end is wider than the base.
				if (value < 0 || value > 10)
					throw new ArgumentOutOfRangeException("Cone3D.TopRadiusFactor", value, "Should be positive and less than 10");
				topRadiusFactor = value;
			}
		}
		public float Depth
		{
			get { return depth; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException("Cone3D.Depth", value, "Should be positive");
				depth = value;
			}
		}
		public Cone3D2(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.bounds = bounds;
		}
		protected override void RenderTo(ProjectedDeviceBase device)
		{
			using (new ProjectedDeviceBase.StateScope(device))
			{
				Vector3d ox = device.PlaneAxisX, oy = device.PlaneAxisY;
				Vector3d oz = -device.PlaneNormal;

				// Example: width 40 and depth 0.5 give rx 20 and ry 10, so each end is an ellipse
				// 40 wide and 20 deep.
				float rx = bounds.Width / 2, ry = bounds.Width / 2 * depth, h = bounds.Height;
				Vector3d c = device.PlaneOrigin;
				// c is the centre of the base, on the bounds' bottom edge at its horizontal
				// middle.
				c += ox * (bounds.X + rx) + oy * bounds.Y;

				// Example: factor 0.5 gives topFactor 1 and bottomFactor 0.5, so the base ellipse
				// (topRect) has full radius and the upper cap (bottomRect) half of it; factor 2
				// gives topFactor 0.5 and bottomFactor 1, a half-size base and a full upper cap.
				bool shrink = topRadiusFactor <= 1.0f;
                float bottomFactor = shrink ? topRadiusFactor : 1.0f;
                float topFactor = shrink ? 1.0f : 1 / topRadiusFactor;

				// Each flag is 1 when that cap faces the observer; pass 0 below draws caps turned
				// away plus the side, and pass 1 draws facing caps over them.
				int bottomOrientation = device.IsPlaneOrientedToObserver(c, ox, -oz) ? 1 : 0,
					topOrientation = device.IsPlaneOrientedToObserver(c + oy * h, ox, oz) ? 1 : 0;

				int side = 0;

				RectangleF topRect = new RectangleF(-rx * topFactor, -ry * topFactor, 2 * rx * topFactor, 2 * ry * topFactor);
				RectangleF bottomRect = new RectangleF(-rx * bottomFactor, -ry * bottomFactor, 2 * rx * bottomFactor, 2 * ry * bottomFactor);

				for (int plane = 0; plane < 2; ++plane)
				{
					// draw bottom
					if (plane == bottomOrientation)
					{
						Backdrop2 topStyle = GetElementFill(ConeElements.Bottom);
						topStyle.FitToRectangle(topRect);

						device.SetPlane(c, ox, -oz);
						device.FillRingStyled(lineStyle, topStyle, new PointF(0,0),
							0, 0, topRect.Width / 2, topRect.Height / 2, 0, (float)Math.PI * 2, false);
					}
					// draw top
					if (plane == topOrientation)
					{
						Backdrop2 bottomStyle = GetElementFill(ConeElements.Top);
						bottomStyle.FitToRectangle(bottomRect);

						// With factor 0 the upper cap has zero size and is skipped.
						if (bottomFactor != 0)
						{
							device.SetPlane(c + oy * h, ox, oz);
							device.FillRingStyled(lineStyle, bottomStyle, new PointF(0, 0),
								0, 0, bottomRect.Width / 2, bottomRect.Height / 2,
								0, (float)Math.PI * 2, false);
						}
					}
					// side
					if (plane == side)
					{
						device.SetPlane(c, ox, oz);

						Backdrop2 gradientStyle = GetElementFill(ConeElements.Side);
						// The side has no outline because a null stroke is passed; it is swept
						// from topRect's ellipse over height h, with the radius ratio as the last
						// argument.
						device.FillPieStyled(null, gradientStyle, new PointF(0, 0),
							topRect, h, 0, (float)Math.PI * 2, topRadiusFactor);
					}
				}
			}
		}

		/// <summary>
		/// Reports the bottom edge of the bounds.
		/// </summary>
		public override float GetVerticalPosition()
		{
			return bounds.Bottom;
		}

		/// <summary>
		/// Only a TopBottom gradient gives the ends solid colours: the base gets Color and the
		/// upper cap Color2, both keeping the gradient's alpha. The side, other gradient types and
		/// non-gradient styles use fillStyle itself.
		/// </summary>
		private Backdrop2 GetElementFill(ConeElements element)
		{
			switch (fillStyle.Style)
			{
				case BackdropStyle.Gradient:
					switch (element)
					{
						case ConeElements.Bottom:
							if (fillStyle.Gradient == GradientType.TopBottom)
								return new Backdrop2(fillStyle.Color, fillStyle.Alpha);
							break;
						case ConeElements.Top:
							if (fillStyle.Gradient == GradientType.TopBottom)
								return new Backdrop2(fillStyle.Color2, fillStyle.Alpha);
							break;
					}
					return fillStyle;

				case BackdropStyle.Solid:
				case BackdropStyle.Transparent:
					return fillStyle;
			}

			return fillStyle;
		}
	}
}
