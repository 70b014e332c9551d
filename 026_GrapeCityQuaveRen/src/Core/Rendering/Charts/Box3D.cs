/*
 * Draws a rectangular box in the device's current plane. The bounds give its footprint along the
 * plane axes, OffsetZ shifts it along the world Z axis, and Depth sets how far it extends away
 * from that plane. RenderTo builds the six faces as a corner plus two edge vectors, then paints
 * each one through a single shared 1000-by-1000 rectangle shape by pointing the device plane at
 * that face. ApplyPlaneFill swaps that shape's fill per face, so a two-colour gradient shows as
 * solid end colours on the faces it runs across.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	sealed internal class Box3D : ChartShape
	{
		private StrokeStyle lineStyle;
		private Backdrop2 fillStyle;
		private RectangleF bounds;
		private float depth = 0;
		private float offsetZ = 0;

		/// <summary>
		/// Indexes into the face array built in RenderTo. Face 2, lying in the bounds plane, and
		/// face 4, opposite it at full depth, have no name because no fill rule singles them out.
		/// </summary>
		private const int PlaneYMax = 0;
		private const int PlaneYMin = 1; 
		private const int PlaneXMax = 3;
		private const int PlaneXMin = 5;

		public Backdrop2 FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}
		public StrokeStyle LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}
		public RectangleF Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}
		public float Depth
		{
			get { return depth; }
			set { depth = value; }
		}
		public float OffsetZ
		{
			get { return offsetZ; }
			set { offsetZ = value; }
		}

		public Box3D(StrokeStyle lineStyle, Backdrop2 fillStyle, RectangleF bounds)
		{
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.bounds = bounds;
		}
		/// <summary>
		/// One box face: a corner point plus two edge vectors whose lengths are the face's full
		/// sides.
		/// </summary>
		private sealed class PlaneFace
		{
			public readonly Vector3d Origin;
			public readonly Vector3d OX;
			public readonly Vector3d OY;

			public PlaneFace(Vector3d origin, Vector3d ox, Vector3d oy)
			{
				this.Origin = origin;
				this.OX = ox;
				this.OY = oy;
			}
		}
		protected override void RenderTo(ProjectedDeviceBase device)
		{
			using (new ProjectedDeviceBase.StateScope(device))
			{
				Vector3d pos = device.PlaneOrigin + device.PlaneAxisX * bounds.X + device.PlaneAxisY * bounds.Y + Vector3d.OrtZ * offsetZ;
				Vector3d ox = device.PlaneAxisX * bounds.Width;
				Vector3d oy = device.PlaneAxisY * bounds.Height;
				// The negated ^ result is rescaled to length depth; if its length is 0 the rescale
				// is skipped and oz stays the zero vector.
				Vector3d oz = -(ox ^ oy);
				if (oz.Length > 0)
				{
					oz *= depth / oz.Length;
				}

				if (device.LeftHandWorld)
				{
					oz = -oz;
				}

				PlaneFace[] planes = new PlaneFace[6];

				// Faces 0 and 1 are the top and bottom, 3 and 5 the sides at the bounds' right and
				// left edges.
				planes[PlaneYMax] = new PlaneFace(pos + oy, ox, oz);
				planes[PlaneYMin] = new PlaneFace(pos, oz, ox);
				planes[2] = new PlaneFace(pos, ox, oy);
				planes[2 + 1] = new PlaneFace(pos + ox, oz, oy);
				planes[2 + 2] = new PlaneFace(pos + ox + oz, -ox, oy);
				planes[2 + 3] = new PlaneFace(pos + oz, -oz, oy);

				// Face axes are divided by 1000 below, so this 1000-unit square maps onto each
				// face's full extent; e.g. an axis of length 40 becomes 0.04 per unit and 1000
				// units span 40. The fill is fitted once to the same square.
				RectangleF planeBounds = new RectangleF(0, 0, 1000, 1000);
				RectangleShape2 body = new RectangleShape2(lineStyle, fillStyle, planeBounds);
				fillStyle.FitToRectangle(planeBounds);

				// In a perspective view the faces turned away from the observer are painted first,
				// so the facing ones drawn by the second loop cover them; in an orthogonal view
				// turned-away faces are never drawn.
				if (device.Projection != ProjectionType.Orthogonal)
				{
					for (int i = 0; i < planes.Length; i++)
					{
						PlaneFace plane;
						if (!device.IsPlaneOrientedToObserver((plane = planes[i]).Origin,
							plane.OX, plane.OY))
						{
							device.SetPlane(plane.Origin, plane.OX / 1000.0f, plane.OY / 1000.0f);
							ApplyPlaneFill(body, i);
							device.Draw(body);
						}
					}
				}

				for (int i = 0; i < planes.Length; i++)
				{
					PlaneFace plane;
					if (device.IsPlaneOrientedToObserver((plane = planes[i]).Origin,
						plane.OX, plane.OY))
					{
						device.SetPlane(plane.Origin, plane.OX / 1000.0f, plane.OY / 1000.0f);
						ApplyPlaneFill(body, i);
						device.Draw(body);
					}
				}
			}
		}
		/// <summary>
		/// Only gradient fills change per face; other styles keep the fill the shape was built
		/// with. TopBottom gives the top face (0) solid Color and the bottom face (1) Color2;
		/// LeftRight gives the left face (5) Color and the right face (3) Color2; every other face
		/// and gradient type uses the full gradient. Each gradient branch reassigns the fill, so a
		/// solid colour set for one face never carries over to the next.
		/// </summary>
		void ApplyPlaneFill(RectangleShape2 planeShape, int planeIndex)
		{
			switch (fillStyle.Style)
			{
				case BackdropStyle.Gradient:
					switch (fillStyle.Gradient)
					{
						case GradientType.TopBottom:
							if (planeIndex == PlaneYMax)
							{
								planeShape.FillStyle = new Backdrop2(fillStyle.Color, fillStyle.Alpha);
							}
							else if (planeIndex == PlaneYMin)
							{
								planeShape.FillStyle = new Backdrop2(fillStyle.Color2, fillStyle.Alpha);
							}
							else
							{
								planeShape.FillStyle = fillStyle;
							}
							break;
						case GradientType.LeftRight:
							if (planeIndex == PlaneXMin)
							{
								planeShape.FillStyle = new Backdrop2(fillStyle.Color, fillStyle.Alpha);
							}
							else if (planeIndex == PlaneXMax)
							{
								planeShape.FillStyle = new Backdrop2(fillStyle.Color2, fillStyle.Alpha);
							}
							else
							{
								planeShape.FillStyle = fillStyle;
							}
							break;
						default:
							planeShape.FillStyle = fillStyle;
							break;
					}
					break;
			}
		}
	}
}
