/*
 * Renders a pie as ellipse shapes with depth, reusing the base class's per-point slice settings
 * and label layout. Slices are built in one pass and drawn together in a coordinate frame moved to
 * the pie center, and labels are laid out after that.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class DonutRenderer : PieRenderer
	{
		private float innerRadiusRatio = 0.2f;

		public float InnerRadiusRatio
		{
			get
			{
				return innerRadiusRatio;
			}
			set
			{
				// Clamped to [0,1], so 1.5 becomes 1 and -0.3 becomes 0.
				innerRadiusRatio = Math.Max(0f, Math.Min(1f, value));
			}
		}

		public DonutRenderer(SeriesLayer layer)
			: base(layer)
		{
		}

		protected override void DrawSlices(ChartRendererBase renderer, PointF center, float radius, LegendItem3 series, int seriesIndex, ref PointSink sink)
		{
			int count = series.FirstPoint.Count;
			double total = series.FirstPoint.Aggregate(AggregateFunc.PosSum);
			if (count <= 0 || total <= 0.0)
			{
				return;
			}
			if (series.Defaults == null && !series.Settings.HasItems)
			{
				return;
			}
			float anglePerValue = (float)(PI2 / total);
			PieSettings settings = series.Defaults as PieSettings;
			float angle = 0f;
			if (settings != null)
			{
				angle = settings.Rotation;
			}
			Hashtable hashtable = new Hashtable(count);
			float maxDepth = 0f;
			LabelLayout labels = LabelLayout.Create(renderer, sink, series, seriesIndex, new RectangleF(0f, 0f, base.Context.PrimaryAxis.Length, base.Context.SecondaryAxis.Length));
			for (int j = 0; j < count; j++)
			{
				float sliceRadius = radius * GetSliceScale(series, j);
				// Depth is the slice diameter times the ratio. maxDepth also counts empty or
				// non-positive points, since it is taken before they are skipped.
				float depth = sliceRadius * 2f * innerRadiusRatio;
				if (maxDepth < depth)
				{
					maxDepth = depth;
				}
				double value = series.FirstPoint[j];
				if (series.FirstPoint.IsEmpty(j) || value <= 0.0)
				{
					continue;
				}
				float width = GetSliceWidth(series, j);
				float offset = GetSliceOffset(series, j);
				bool selected = IsSliceSelected(series, j);
				float sweep = (float)(value * (double)anglePerValue);
				float midAngle = angle + sweep / 2f;
				if (selected)
				{
					// Exploded slices are mirrored: angle 0 and sweep π/2 give start 3π/2 and mid
					// angle 7π/4.
					midAngle = (float)(PI2 - (angle + sweep)) + sweep / 2f;
				}
				// The slice position is relative to the shifted origin, so an offset of 0 gives
				// (0,0).
				PointF pointF = new PointF((float)Math.Cos(midAngle) * sliceRadius * offset, (float)Math.Sin(midAngle) * sliceRadius * offset);
				float startAngle = angle;
				if (selected)
				{
					startAngle = (float)(PI2 - (angle + sweep));
				}
				EllipseShape shape = new EllipseShape(series.GetLine(j), series.GetBackdrop(j, new RectangleF(0f, 0f, sliceRadius, sliceRadius), false), pointF, sliceRadius, sliceRadius, depth, startAngle, sweep)
				{
					InnerRatio = width
				};
				if (series.MouseHandler != null)
				{
					shape.MouseHandler = series.MouseHandler;
					shape.HitIndex = j;
				}
				// Hashtable value order is unspecified, so the slice draw order need not follow
				// the point index.
				hashtable[j] = shape;
				labels.AddLabelItem(j, center, width, offset, sliceRadius, midAngle);
				angle += sweep;
				if (angle > PI2)
				{
					angle -= (float)PI2;
				}
			}
			using (new ChartRendererBase.StateScope(renderer))
			{
				Orientation2 origin = renderer.Origin;
				Orientation2 xAxis = renderer.XAxis;
				Orientation2 yAxis = renderer.YAxis;
				Orientation2 normal = renderer.Normal;
				// Moves the origin to the pie center and back along the normal by the deepest
				// slice, so every slice is placed against the same depth.
				origin += xAxis * center.X + yAxis * center.Y - normal * maxDepth;
				renderer.SetCoordinates(origin, Orientation2.OrtX, Orientation2.OrtY);
				renderer.DrawItems(hashtable.Values);
			}
			labels.ApplyLayout();
		}
	}
}
