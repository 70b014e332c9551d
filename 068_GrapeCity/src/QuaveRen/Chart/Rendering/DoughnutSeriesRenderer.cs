/*
 * Renders the doughnut variant of the pie series. Each point's share of the positive sum becomes
 * an angular sweep of the full circle, and each slice becomes a RadialMarker whose extrusion
 * height is scaled by HoleRatio. Marker centers are relative to the pie center. The renderer's
 * base point is then moved to that center, and back along the normal by the tallest extrusion,
 * before the markers are added. Label positions are queued per slice and applied last.
 */
using System;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class DoughnutSeriesRenderer : PieSeriesRenderer 
	{
		public DoughnutSeriesRenderer(ChartLayer chart) : base(chart)
		{}
		
		private float holeRatio = 0.2f;
		
		/// <summary>
		/// Gets or sets the height of the pie.
		/// </summary>
		/// <value>The height of the pie.</value>
		public float HoleRatio
		{
			get
			{
				return this.holeRatio;
			}
			set
			{
				// Clamps the value into 0–1, so 1.5 is stored as 1 and -0.3 as 0.
				this.holeRatio = Math.Max(0.0f, Math.Min(1.0f, value));
			}
		}

		/// <summary>
		/// Draws the pie chart.
		/// </summary>
		/// <param name="graphicsManager">The graphics manager.</param>
		/// <param name="series">The series.</param>
		protected override void RenderSlices(ChartRendererBase graphicsManager, System.Drawing.PointF center, float radiussq, DataSeries series, int seriesIndex, ref SeriesPointBuffer rect)
		{
			int numberOfPoints = series.FirstPoint.azys;
			double valuenssum = series.FirstPoint.mer(GrapeCity.QuaveRen.Chart.Core.AggregateFunc.PosSum);
			if (numberOfPoints <= 0 || valuenssum <= 0 || (series.Style == null && !series.Presentation.bacy))
			{
				return;
			}
			// Radians per unit of value: for values 1, 1 and 2 the sum is 4, so the slices sweep
			// π/2, π/2 and π.
			float rads = (float)(2 * Math.PI / valuenssum);
			PieSliceStyle chartPie = series.Style as PieSliceStyle;
			float curLen = 0;
			if (chartPie != null)
			{
				curLen = chartPie.StartAngle;
			}
			System.Collections.Hashtable cache =
				new System.Collections.Hashtable(numberOfPoints);
			float maxShadowExtraHeight = 0;
			LabelLayout labelList
				= LabelLayout.Create((ProjectedRenderer)graphicsManager, rect, series, seriesIndex,
					 new System.Drawing.RectangleF(0, 0, Context.SourceSpace.baal, Context.TargetSpace.baal));
			for (int j = 0; j < numberOfPoints; j++)
			{
				float thisRadiussq = radiussq * this.GetSliceSizeFactor(series, j);
				float shadowHeight = thisRadiussq * 2 * this.holeRatio;
				// This runs before the skip test below, so skipped slices still raise the
				// extrusion depth used to offset the base point.
				if (maxShadowExtraHeight < shadowHeight)
				{
					maxShadowExtraHeight = shadowHeight;
				}
				if (series.FirstPoint.__nac604c3ff41ee254e6d5d064(j) || series.FirstPoint[j] <= 0.0)
				{
					continue;
				}
				float addZoom = this.GetSliceRadiusRatio(series, j);
				float offsetZoom = this.GetExplodeDistance(series, j);
				bool reversed = this.IsSliceReversed(series, j);
				float curRad = (float)(series.FirstPoint[j] * rads);
				float curAng = curLen + curRad / 2.0f;
				if (reversed)
				{
					// A reversed slice is mirrored around the circle. With curLen 0 and curRad
					// π/2, the mid-angle becomes 7π/4 instead of π/4.
					curAng = (float)(2.0 * Math.PI - (curLen + curRad)) + curRad / 2;
				}
				// The explode offset is measured from the origin, not from center, because the
				// base point is moved to center just before the markers are added.
				System.Drawing.PointF transformedCenter = new System.Drawing.PointF(
					(float)Math.Cos(curAng) * thisRadiussq * offsetZoom,
					(float)Math.Sin(curAng) * thisRadiussq * offsetZoom);
				float spanAngle = curLen;
				if (reversed)
				{
					spanAngle = (float)(2 * Math.PI - (curLen + curRad));
				}
				var point = new RadialMarker(series.GetLine(j),
					series.GetBackdrop(j,
							new System.Drawing.RectangleF(0, 0, thisRadiussq, thisRadiussq),
								false),
								transformedCenter,
								thisRadiussq, thisRadiussq,
								shadowHeight, spanAngle, curRad);
				point.Scale = addZoom;
				if (series.MouseHandler != null)
				{
					point.azem = series.MouseHandler;
					point.azel = j;
				}
				cache[j] = point;
				labelList.AddItem(j, center, addZoom, offsetZoom, thisRadiussq, curAng);
				curLen += curRad;
				// Keeps the running angle within one turn, which also handles a start angle that
				// already lies near 2π.
				if (curLen > 2 * Math.PI)
				{
					curLen -= (float)(2 * Math.PI);
				}
			}
			using (new ChartRendererBase.StateScope(graphicsManager))
			{
				OrientationKind new_Trans = graphicsManager.BasePoint;
				// Places the base point at the pie center in the edge plane, stepped back along
				// the normal by the largest extrusion.
				new_Trans += graphicsManager.FirstEdge * center.X
								+ graphicsManager.SecondEdge * center.Y
								- graphicsManager.Normal * (maxShadowExtraHeight);
				graphicsManager.SetPoints(new_Trans,
									OrientationKind.kxc, OrientationKind.kxd);
				graphicsManager.AddItems(cache.Values);
			}
			labelList.ApplyLayout();
		}
	}
}
