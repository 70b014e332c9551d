/*
 * Draws doughnut rings as 3D sectors, reusing the base angle layout, labels and marker positions
 * but building Sector3d shapes whose thickness comes from the radius. Sectors are built around the
 * origin and drawn in a plane moved to the ring center. Labels are drawn afterward in the base's
 * 2D coordinates.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
	internal class Doughnut3D : Doughnut
	{
		private float depthRatio;

		public Doughnut3D() : this(0.2f) { }
		public Doughnut3D(float depth) { Depth = depth; }

		public float Depth
		{
			get { return depthRatio; }
			// Clamped to [0, 1]; thickness is radius × 2 × Depth, so the default 0.2 with radius
			// 300 gives 120.
			set { depthRatio = Math.Max(0, Math.Min(1, value)); }
		}

		protected override void drawSeriesView
			(DrawingDevice device, PointF center, float radius, float angleFactor,
			ref float startAngle, SeriesView sv, int seriesNo)
		{
			int count = sv.Series.Count;
			SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
			bool isLabelOutside = style != null && style.OutsideLabels;
			float holeSize = 0;
			if (style != null) holeSize = style.HoleSize;
			float topToBottomDist = radius * 2 * depthRatio;

			Hashtable sectorShapes = new Hashtable(count);
			// paint arcs
			ArrayList labelShapes = new ArrayList(count * 2);

			LabelRenderingContext labelContext = new LabelRenderingContext();
			for (int i = 0; i < count; i++)
			{
				double val = sv.Series[i];
				// Empty points are not checked here; only values that are not positive are
				// skipped.
				if (val <= 0) continue;

				float explodeFactor = getPointExplodeFactor(sv, i);

				float sweepAngle = (float)(val * angleFactor);

				if ((startAngle -= sweepAngle) <= 2 * Math.PI)
					startAngle += (float)(2 * Math.PI);

				float midAngle = startAngle + sweepAngle / 2;

				// draw "pie chart" part
				PointF scentre = new PointF((float)Math.Cos(midAngle) * radius * explodeFactor,
					(float)Math.Sin(midAngle) * radius * explodeFactor);
				// The sector center is only the explode offset from the origin, because the
				// drawing plane is moved to the ring center below.
				Sector3d s3d = new Sector3d(sv.GetPointBorderStyle(i), sv.GetPointFillStyle(i,
					new RectangleF(0, 0, radius, radius), false), scentre, radius, radius,
					topToBottomDist, startAngle, sweepAngle);
				s3d.InnerFactor = holeSize;

				if (sv.ControlMouseHandler != null)
				{
					s3d.MouseHandler = sv.ControlMouseHandler;
					s3d.ItemIndex = i;
				}
				sectorShapes[i] = s3d;

				if (sv.Marker != null && sv.Marker.Label != null && sv.Marker.Label.Format.Length>0)
				{
					if (isLabelOutside) // prepare labels outside of doughnut
						labelShapes.AddRange(getShapesLabelOutside(center, radius, midAngle, sv, style, i, labelContext));
					else  // do format and put position for latter drawing for inside or at center types of labels
					{
						float dist = radius * (holeSize + 1 + 2 * explodeFactor) / 2;
						PointF pt = new PointF(center.X + (float)Math.Cos(midAngle) * dist, center.Y + (float) Math.Sin(midAngle) * dist);
						putMarkerPosition(seriesNo, i, pt);
					}
				}
			}

			// NOTE: for Doughnut3d we need setting plane the shapes should be draw in
			// as it was calculated by generic mechanism
			using (DrawingDevice.StateKeeper k = new DrawingDevice.StateKeeper(device))
			{
				// The new plane starts at the last plane's origin, moved to the ring center along
				// its X and Y axes and back by the thickness along its Z axis, with standard X and
				// Y axes.
				Vector3d ctrShift = device.LastPlaneOrigin;
				Vector3d ox = device.LastPlaneOx;
				Vector3d oy = device.LastPlaneOy;
				Vector3d oz = device.LastPlaneOz;
				ctrShift += ox * center.X + oy * center.Y - oz * topToBottomDist;

				device.SetPlane(ctrShift, Vector3d.OrtX, Vector3d.OrtY);
				device.Draw(sectorShapes.Values);
			}

			// Labels are drawn after the state block, outside the shifted plane.
			if (labelShapes.Count > 0) device.Draw(labelShapes);
		}
	}
}
