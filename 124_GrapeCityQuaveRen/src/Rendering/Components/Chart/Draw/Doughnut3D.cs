/*
 * Draws doughnut series as extruded 3D rings, reusing the base class's label measuring, radius
 * computation and outside-label shapes. Depth is a ratio of the diameter clamped to 0..1.
 * drawSeriesView builds one Sector3d per positive point around the origin, then moves the drawing
 * plane to the ring center, offset by the depth, before drawing them. Labels are drawn afterwards,
 * outside that plane change.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using Graphics;
    using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes;
    using Items;
    using System;
    using System.Collections;
    using System.Drawing;

    internal class Doughnut3D : Doughnut
    {
        private float depthRatio;

        /// <summary>
        /// The default depth is 0.2, which gives a thickness of 40% of the radius.
        /// </summary>
        public Doughnut3D()
            : this(0.2f)
        {
        }

        public Doughnut3D(float depth)
        {
            Depth = depth;
        }

        public float Depth
        {
            get
            {
                return depthRatio;
            }

            set
            {
                // Clamped to [0, 1]; for example, 1.5 becomes 1 and -0.3 becomes 0.
                depthRatio = Math.Max(0.0f, Math.Min(1.0f, value));
            }
        }

        protected override void drawSeriesView(
            DrawingDevice device,
            PointF center,
            float radius,
            float angleFactor,
            ref float startAngle,
            SeriesView sv,
            int seriesNo)
        {
            int count = sv.Series.Count;

            SeriesStyleDoughnut style = sv.Style as SeriesStyleDoughnut;
            bool useOutsideLabels = style != null && style.OutsideLabels;
            float hole = 0f;
            if (style != null)
            {
                hole = style.HoleSize;
            }

            // Extrusion thickness; for example, radius 100 with depth 0.2 gives 40.
            var height = radius * 2 * depthRatio;

            // Keyed by point index; the values are passed to the device in one call at the end.
            Hashtable shapes = new Hashtable(count);
            ArrayList labels = new ArrayList(count * 2);

            var context = new LabelRenderingContext();

            for (int i = 0; i < count; i++)
            {
                double val = sv.Series[i];
                // Non-positive values take no angle, consistent with the positive-sum total.
                if (val <= 0)
                {
                    continue;
                }

                float expf = getPointExplodeFactor(sv, i);

                float sweepAngle = (float)(val * angleFactor);
                startAngle -= sweepAngle;
                if (startAngle <= 2 * Math.PI)
                {
                    startAngle += (float)(2 * Math.PI);
                }

                float midAngle = (float)(startAngle + (sweepAngle / 2));

                // Sector centers hold only the explode offset relative to the ring center, because
                // the plane origin is moved to the center before drawing.
                PointF sectorCenter = new PointF(
                    (float)Math.Cos(midAngle) * radius * expf,
                    (float)Math.Sin(midAngle) * radius * expf);

                Sector3d s = new Sector3d(
                    sv.GetPointBorderStyle(i),
                    sv.GetPointFillStyle(
                        i,
                        new RectangleF(0, 0, radius, radius),
                        false),
                    sectorCenter,
                    radius,
                    radius,
                    height,
                    startAngle,
                    sweepAngle);

                s.InnerFactor = hole;

                // Mouse handling and the item index are attached only when the series view has a
                // handler.
                if (sv.ControlMouseHandler != null)
                {
                    s.MouseHandler = sv.ControlMouseHandler;
                    s.ItemIndex = i;
                }

                shapes[i] = s;

                bool putLabel = sv.Marker != null &&
                    sv.Marker.Label != null &&
                    sv.Marker.Label.Format.Length > 0;

                if (putLabel)
                {
                    if (useOutsideLabels)
                    {
                        labels.AddRange(
                            getShapesLabelOutside(center, radius, midAngle, sv, style, i, context));
                    }
                    else
                    {
                        float r = radius * (hole + 1 + (2 * expf)) / 2;
                        PointF p = new PointF(
                            center.X + ((float)Math.Cos(midAngle) * r),
                            center.Y + ((float)Math.Sin(midAngle) * r));

                        putMarkerPosition(seriesNo, i, p);
                    }
                }
            }

            // The StateKeeper scope brackets the plane change, and the labels are drawn after it
            // ends.
            using (new DrawingDevice.StateKeeper(device))
            {
                // Set origin of system to plane z = 0;
                Vector3d o = device.LastPlaneOrigin;
                Vector3d ox = device.LastPlaneOx;
                Vector3d oy = device.LastPlaneOy;
                Vector3d oz = device.LastPlaneOz;

                // The new origin is the ring center in the current plane, shifted back by the
                // depth along its z axis; the axes are then reset to the unit X and Y vectors.
                o += (ox * center.X) + (oy * center.Y) - (oz * height);
                device.SetPlane(o, Vector3d.OrtX, Vector3d.OrtY);

                device.Draw(shapes.Values);
            }

            if (labels.Count > 0)
            {
                device.Draw(labels);
            }
        }
    }
}
