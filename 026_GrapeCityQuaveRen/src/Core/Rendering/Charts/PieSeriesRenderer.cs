/*
 * Renders pie slices as cylinder sectors extruded by a depth proportional to the diameter, with an
 * optional hole and exploded slices. DrawSlice walks the positive values and creates one
 * CylinderShape per slice. It either queues outside labels or places inside markers. It then draws
 * the sectors on a plane moved to the pie center and pushed back by the depth, and draws the
 * labels last. startAngle is passed by reference, so the angle reached after the last slice is
 * visible to the caller.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Collections;
	using System.Drawing;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
	using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

	internal class PieSeriesRenderer : PieChart
	{
		private float depthRatio;

		/// <summary>
		/// The default depth is 0.2 of the diameter.
		/// </summary>
		public PieSeriesRenderer()
			: this(0.2f)
		{
		}

		public PieSeriesRenderer(float depth)
		{
			Depth = depth;
		}

		public float Depth
		{
			get { return depthRatio; }
			// Clamped to [0, 1], so 1.5 becomes 1 and -0.1 becomes 0.
			set { depthRatio = Math.Max(0f, Math.Min(1f, value)); }
		}

		protected override void DrawSlice(ProjectedDeviceBase device, PointF center, float radius, float angleFactor, ref float startAngle, SeriesView2 sv, int seriesNo)
		{
			int count = sv.Series.Count;
			PieSeriesStyle pieStyle = sv.Style as PieSeriesStyle;
			bool outsideLabels = pieStyle != null && pieStyle.OutsideLabels;
			float radiusRatio = 0f;
			if (pieStyle != null)
			{
				radiusRatio = pieStyle.HoleSize;
			}

			// Extrusion depth in the same units as radius: radius 50 with depth 0.2 gives 20.
			float depthOffset = (radius * 2f) * depthRatio;
			// Slices are keyed by point index, so each index holds one shape.
			Hashtable border = new Hashtable(count);
			var shapes = new System.Collections.ArrayList(count * 2);
			LabelLayout bounds = new LabelLayout();
			for (int i = 0; i < count; i++)
			{
				//// skip zero or negative values
				if (sv.Series[i] <= 0)
				{
					continue;
				}

				// The explode factor scales the slice's offset from the center along its mid
				// angle.
				float factor = GetExplodeFactor(sv, i);
				var sweep = (float)(sv.Series[i] * angleFactor);
				if ((startAngle -= sweep) <= (2 * Math.PI))
				{
					startAngle += (float)(2 * Math.PI);
				}

				float midAngle = startAngle + (sweep / 2f);
				var point = new PointF(
					((float)Math.Cos((double)midAngle) * radius) * factor,
					((float)Math.Sin((double)midAngle) * radius) * factor);
				CylinderShape engine = new CylinderShape(
					sv.GetPointBorderStyle(i),
					sv.GetPointFillStyle(i, new RectangleF(0, 0, radius, radius), false),
					point,
					radius,
					radius,
					depthOffset,
					startAngle,
					sweep)
				{
					InnerFactor = radiusRatio
				};
				if (sv.ControlMouseHandler != null)
				{
					engine.MouseHandler = sv.ControlMouseHandler;
					engine.ItemIndex = i;
				}

				border[i] = engine;
				if (sv.Marker != null && sv.Marker.Label != null &&
					sv.Marker.Label.Format.Length > 0)
				{
					if (outsideLabels)
					{
						// Outside labels of all slices in this call share one LabelLayout.
						shapes.AddRange(CreateLabels(center, radius, midAngle, sv, pieStyle, i, bounds));
					}
					else
					{
						// Inside labels sit halfway between the hole edge and the rim, pushed out
						// by the explode factor. Radius 100, HoleSize 0 and factor 0 give 50;
						// HoleSize 0.5 gives 75.
						float labelRadius = (radius * (radiusRatio + 1f + (2 * factor))) / 2f;
						var position = new PointF(
							center.X + ((float)Math.Cos((double)midAngle) * labelRadius),
							center.Y + ((float)Math.Sin((double)midAngle) * labelRadius));
						PlaceMarker(seriesNo, i, position);
					}
				}
			}

			// The device state is scoped to this block. The new plane keeps the origin moved to
			// the center and back by depthOffset, but uses the unit axes OrtX and OrtY.
			using (new ProjectedDeviceBase.StateScope(device))
			{
				Vector3d origin = device.PlaneOrigin;
				Vector3d axisX = device.PlaneAxisX;
				Vector3d axisY = device.PlaneAxisY;
				Vector3d normal = device.PlaneNormal;
				origin += (axisX * center.X) + (axisY * center.Y) - (normal * depthOffset);
				device.SetPlane(origin, Vector3d.OrtX, Vector3d.OrtY);
				device.Draw(border.Values);
			}

			// Labels are drawn after the sectors.
			if (shapes.Count > 0)
			{
				device.Draw(shapes);
			}
		}
	}
}
