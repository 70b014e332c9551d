/*
 * Renders a single pie series. GetEnabledSeries yields at most the first enabled series.
 * LayoutLegend measures how far the labels and exploded slices reach, fits the largest radius that
 * keeps them in the plot area, and then calls RenderSlices. RenderSlices gives each positive point
 * a sweep proportional to its share of the positive sum and builds a DragHandle for each slice.
 * The per-slice helpers read values from a point's PieSliceStyle, with defaults when it has none,
 * and the doughnut subclass reuses them.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class PieSeriesRenderer : LegendRendererBase
	{
		public PieSeriesRenderer(ChartLayer chart)
			: base(chart)
		{
		}

		public override System.Collections.IEnumerable GetEnabledSeries()
		{
			System.Collections.ArrayList r = new System.Collections.ArrayList();
			foreach (DataSeries dataSeries in this.Context.DataView)
			{
				if (dataSeries.Enabled)
				{
					r.Add(dataSeries);
					// The loop stops at the first enabled series, so the list holds zero or one
					// entry.
					break;
				}
			}
			return r;
		}
		
		public override void LayoutLegend(ChartRendererBase graphicsManager, ref RenderContext rect)
		{
			float width = this.Context.SourceSpace.baal; // reduce getter calls
			float height = this.Context.TargetSpace.baal; // reduce getter calls
			DataSeries series = null;
			foreach (object item in this.__n8cd7613cbba05ca501511efb())
			{
				series = (DataSeries)item;
				break;
			}
			if (series == null)
			{
				return;
			}
			System.Drawing.SizeF min;
			System.Drawing.SizeF max;
			this.MeasureLabelExtents(graphicsManager, series, out min, out max);
			SeriesPointBuffer buffer = new SeriesPointBuffer(this.Context, rect.Scale, rect.Index, false);
			buffer.AllocatePoints(1, series.FirstPoint.azys);
			System.Drawing.PointF centerPoint = new System.Drawing.PointF(width / 2f, height / 2f);
			// min is an absolute margin and max is a fraction of the radius. For a width of 400,
			// min.Width 30 and max.Width 0.4, this gives (200−30)/1.4 ≈ 121.4, and the smaller
			// result of the two axes wins.
			float radius = System.Math.Min((width / 2f - min.Width) / (1f + max.Width),
										(height / 2f - min.Height) / (1f + max.Height));
			// Pies with a radius of 5 or less are not drawn, but the buffer entry is still added.
			if (radius > 5f)
			{
				this.RenderSlices(graphicsManager, centerPoint, radius, series, 0, ref buffer);
			}
			buffer.AddEntry(series);
			rect.Shapes.Add(buffer);
		}

		public override int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes seriesIndex)
		{
			int num = -1;
			switch (seriesIndex)
			{
				// Count maps to 1 and Value maps to 0. Every other index maps to -1.
				case GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes.Count:
					return 1;
				case GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes.Value:
					return 0;
			}
			return num;
		}
		
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return this.CollectEntries(series, GrapeCity.QuaveRen.Chart.Core.Objects.StdLegendMarkers.Bar);
		}

		private void MeasureLabelExtents(ChartRendererBase graphicsManager, DataSeries series, out System.Drawing.SizeF min, out System.Drawing.SizeF max)
		{
			float 
				sliceMinExtraLeft = 0f,
				sliceMinExtraTop = 0f,
				sliceMaxExtraRight = 0f,
				sliceMaxExtraBottom = 0f;
			// Without a PieSliceStyle, the result is min (0, 0) and max (0.03, 0.03).
			if (series.Style is PieSliceStyle chartPie)
			{
				float addPieZoom = chartPie.Opacity;
				for (int i = series.FirstPoint.azys, j = 0; j < i; j++)
				{
					LegendMarker l = series.Presentation[j].bacq;
					if (chartPie.Outlined && l != null && l.Decoration != null) 
					{
						AlignedTextElement n = l.Decoration;
						int strokeWidth = 0;
						if (n.Line != null && n.Line.Style != GrapeCity.QuaveRen.Chart.Graphics.LineStyle.None)
						{
							strokeWidth = n.Line.Weight;
						}
						TextLabel drawer = new TextLabel(new Shape2 { azer = n.Style.mqy }, System.Drawing.PointF.Empty, Context.FormatLabelText(series, j, n.Text));
						ProjectedPoint ds = graphicsManager.__neac246d156cce3167223053c(drawer);
						// The left margin fits the widest label plus its stroke on both sides. The
						// top margin fits half the tallest label plus one stroke.
						sliceMinExtraLeft = System.Math.Max(sliceMinExtraLeft, ds.azen.Width + strokeWidth * 2);
						sliceMinExtraTop = System.Math.Max(sliceMinExtraTop, ds.azen.Height / 2 + strokeWidth);
					}
					if (series.Presentation.mtl(j))
					{
						PieSliceStyle val = series.Presentation[j].bacr as PieSliceStyle;
						if (val != null)
						{
							// The overrides can only raise the Opacity taken from the series
							// style, never lower it.
							addPieZoom = System.Math.Max(addPieZoom, val.Opacity);
						}
					}
				}
				// The 0.2 and 0.15 match the factors BuildLabel uses for a leader's bend and
				// horizontal leg, so the reach covers the label leaders.
				sliceMaxExtraRight += addPieZoom + 0.2f + 0.15f;
				sliceMaxExtraBottom += addPieZoom + 0.2f;
			}
			sliceMaxExtraRight += 0.03f;
			sliceMaxExtraBottom += 0.03f;
			max = new System.Drawing.SizeF(sliceMaxExtraRight, sliceMaxExtraBottom);
			min = new System.Drawing.SizeF(sliceMinExtraLeft, sliceMinExtraTop);
		}

		/// <summary>
		/// Draws the pie chart.
		/// </summary>
		/// <param name="graphicsManager">The graphics manager.</param>
		/// <param name="series">The series.</param>
		protected virtual void RenderSlices(ChartRendererBase graphicsManager, System.Drawing.PointF center, float radiussq, DataSeries series, int seriesIndex, ref SeriesPointBuffer rect)
		{
			int numberOfPoints = series.FirstPoint.azys;
			double valuenssum = series.FirstPoint.mer(GrapeCity.QuaveRen.Chart.Core.AggregateFunc.PosSum);
			if (numberOfPoints <= 0 || valuenssum <= 0d || (series.Style == null && !series.Presentation.bacy))
			{
				return;
			}
			float rads = (float)(System.Math.PI * 2.0 / valuenssum);
			PieSliceStyle chartPie = series.Style as PieSliceStyle;
			float curLen = 0.0f;
			if (chartPie != null)
			{
				curLen = chartPie.StartAngle;
			}
			System.Collections.Generic.List<ChartItem> cache =
				new System.Collections.Generic.List<ChartItem>(numberOfPoints);
			LabelLayout labelList
				= LabelLayout.Create((ProjectedRenderer)graphicsManager, rect, series, seriesIndex,
					 new System.Drawing.RectangleF(0, 0, Context.SourceSpace.baal, Context.TargetSpace.baal));
			for (int j = 0; j < numberOfPoints; j++)
			{
				float thisRadiussq = radiussq * this.GetSliceSizeFactor(series, j);
				// A skipped point does not advance curLen, so the visible slices close up with no
				// gap.
				if (series.FirstPoint.__nac604c3ff41ee254e6d5d064(j) || series.FirstPoint[j] <= 0.0)
				{
					continue;
				}
				float curRad = (float)(series.FirstPoint[j] * rads);
				DragHandle point = new DragHandle(
					series.GetBackdrop(j,
						new System.Drawing.RectangleF(0, 0, thisRadiussq, thisRadiussq),
						false),
					series.GetLine(j),
					j,
					series.MouseHandler);
				bool reversed = this.IsSliceReversed(series, j);
				float offsetZoom = this.GetExplodeDistance(series, j);
				float addZoom = this.GetSliceRadiusRatio(series, j);
				// The slice radius ratio from GetSliceRadiusRatio is stored as the same offset on
				// both axes, in radius units.
				point.OffsetY = point.OffsetX = thisRadiussq * addZoom;
				point.RadiusY = point.RadiusX = thisRadiussq;

				float curAng = curLen + curRad / 2.0f;
				if (reversed)
				{
					curAng = (float)(2.0 * System.Math.PI - (curLen + curRad)) + curRad / 2;
				}
				point.StartAngle = curLen;
				if (reversed)
				{
					point.StartAngle = (float)(2.0 * System.Math.PI - (curLen + curRad));
				}
				point.SweepAngle = curRad;
				// A slice is shifted off center only when its factor is positive, along its
				// mid-angle by radius × factor.
				System.Drawing.SizeF offset = offsetZoom <= 0f
					? System.Drawing.SizeF.Empty
					: ToOffset(thisRadiussq * offsetZoom, curAng);
				point.Center = center + offset;

				cache.Add(point);
				labelList.AddItem(j, center, addZoom, offsetZoom, thisRadiussq, curAng);
				curLen += curRad;
				// Wrapping keeps the start angle within one turn, so a StartAngle near 2π still
				// gives valid angles.
				if (curLen > 2 * System.Math.PI)
				{
					curLen -= 2 * (float)System.Math.PI;
				}
			}
			graphicsManager.AddItems(cache);
			labelList.ApplyLayout();
		}
		
		protected float GetExplodeDistance(DataSeries series, int n)
		{
			if (series.Presentation[n].bacr is PieSliceStyle val)
			{
				return val.Opacity;
			}
			return 0f;
		}

		protected bool IsSliceReversed(DataSeries series, int n)
		{
			if (series.Presentation[n].bacr is PieSliceStyle val)
			{
				return val.Exploded;
			}
			return false;
		}

		protected float GetSliceRadiusRatio(DataSeries series, int n)
		{
			if (series.Presentation[n].bacr is PieSliceStyle val)
			{
				return val.Alpha;
			}
			return 0f;
		}
		
		protected float GetSliceSizeFactor(DataSeries series, int n)
		{
			if (series.Presentation[n].bacr is PieSliceStyle val)
			{
				return val.Explosion;
			}
			// A point without a PieSliceStyle keeps the full radius, while the other helpers
			// default to 0 or false.
			return 1f;
		}

		/// <summary>
		/// Converts polar to Cartesian. For r = 10 and ang = π/2, the result is about (0, 10).
		/// </summary>
		private static System.Drawing.SizeF ToOffset(double r, double ang)
		{
			return new System.Drawing.SizeF((float)(System.Math.Cos(ang) * r), (float)(System.Math.Sin(ang) * r));
		}
	}
}
