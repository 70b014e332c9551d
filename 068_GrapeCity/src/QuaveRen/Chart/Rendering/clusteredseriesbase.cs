/*
 * Base for column-style series that give each enabled series its own horizontal slot and draw its
 * points as runs broken at selected points. RenderItems first calls LayoutStacks, which sizes the
 * slots from each series' GetSegmentWidth and sets StackScale. It then steps through the series
 * with AdvanceAndDraw and hands each run to the overridable DrawSegmentOutline and
 * DrawSegmentBody. Point positions go into a SeriesPointBuffer, and DrawBaseline finally restores
 * the base point. The shared fields basePoint, currentPoint, scale and gap are set by LayoutStacks
 * and used by later calls in the same render.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal abstract class ClusteredSeriesBase : ColumnSeriesRenderer
	{
		private OrientationKind basePoint;
		private OrientationKind currentPoint;
		private float scale;
		private float gap;
		private readonly bool reversed;
		private double baseValue = double.NaN;

		protected ClusteredSeriesBase(ChartLayer owner)
			: base(owner)
		{
		}

		protected ClusteredSeriesBase(ChartLayer owner, bool reversed)
			: this(owner)
		{
			this.reversed = reversed;
		}

		protected float StackScale
		{
			get
			{
				return scale;
			}
		}

		public double BaseValue
		{
			get
			{
				return baseValue;
			}
			set
			{
				baseValue = value;
			}
		}

		protected bool IsReversed
		{
			get
			{
				return reversed;
			}
		}

		protected sealed override void RenderItems(ChartRendererBase renderer, ref RenderContext renderContext)
		{
			LayoutStacks(renderer);

			SeriesPointBuffer buffer = new SeriesPointBuffer(Context, renderContext.Scale, renderContext.Index, reversed);
			buffer.AllocatePoints(ItemCount, PointCount);

			// When reversed, series are visited last to first and seriesIndex counts down from
			// ItemCount - 1.
			int seriesIndex = reversed ? ItemCount - 1 : 0;
			int seriesCount = Context.DataView.Count;
			double baseLine = SeriesLayoutBase.ToAxisValue(BaseValue, Context.SourceSpace, Context.TargetSpace);

			for (int g = 0; g < seriesCount; g++)
			{
				DataSeries series = Context.DataView[reversed ? seriesCount - g - 1 : g];
				if (!series.Enabled)
				{
					continue;
				}

				AdvanceAndDraw(renderer, series, seriesIndex);
				if (series.MouseHandler != null)
				{
					renderer.ResetViewport();
				}

				SeriesView values = series.FirstPoint;
				ArrayList body = new ArrayList(values.Count);
				ArrayList outline = new ArrayList(values.Count + 2);
				PointF point = PointF.Empty;
				bool newSegment = true;

				// The loop runs one step past the last point (n == PointCount) only to close the
				// open run.
				for (int n = 0; n <= PointCount; n++)
				{
					int index = FirstIndex + n;
					if (!newSegment)
					{
						// A run closes at the first selected index or at the end. Because a
						// selected index always closes an open run, index - 1 is the last point
						// added and point holds its position.
						if (n == PointCount || values.IsSelected(index))
						{
							// If the last value is off the baseline, the outline drops back to the
							// baseline at the last X. The outline is then closed against the
							// baseline, while body keeps only the data points.
							if (baseLine != values[index - 1])
							{
								outline.Add(new PointF(point.X, Context.TargetSpace.Transform(baseLine)));
							}
							try
							{
								DrawSegmentOutline(renderer, outline, series);
								DrawSegmentBody(renderer, body, series);
							}
							catch (Exception)
							{
							}
							newSegment = true;
							outline.Clear();
							body.Clear();
						}
					}
					if (n == PointCount)
					{
						break;
					}
					if (!values.IsSelected(index))
					{
						double value = values[index];
						float x, w;
						Context.SourceSpace.GetPointRange(index, out x, out w);
						point = new PointF((x + w) / 2f, Context.TargetSpace.Transform(value));
						if (newSegment)
						{
							// A new run starts with a baseline point at its X unless the value
							// already lies on the baseline.
							if (value != baseLine)
							{
								outline.Add(new PointF(point.X, Context.TargetSpace.Transform(baseLine)));
							}
							newSegment = false;
						}
						// Buffer slots are indexed by n, counted from FirstIndex, not by the
						// absolute index.
						buffer.SetPoint(seriesIndex, n, point);
						outline.Add(point);
						body.Add(point);
					}
				}

				if (series.MouseHandler != null)
				{
					renderer.DrawWithHandler(series.MouseHandler, new DrawParams(-1, Context.SourceSpace));
				}
				EndSegment(renderer, series, seriesIndex);
				buffer.AddEntry(series);
				seriesIndex += reversed ? -1 : 1;
			}

			renderContext.Shapes.Add(buffer);
			DrawBaseline(renderer);
		}

		protected void LayoutStacks(ChartRendererBase renderer)
		{
			basePoint = renderer.BasePoint;

			float total = 0f;
			int enabledCount = 0;
			foreach (DataSeries series in Context.DataView)
			{
				if (series.Enabled)
				{
					total += GetSegmentWidth(series);
					enabledCount++;
				}
			}

			// The available width is RenderScale times RenderOrigin. For example, 100 available
			// with widths 20 and 20 leaves 60 free, giving scale 1 and gap 60 / 3 = 20. Widths 80
			// and 70 exceed it, giving scale 100 / 150 and gap 0, so the slots shrink to fit.
			float free = Context.RenderScale * Context.RenderOrigin - total;
			if (free < 0f)
			{
				scale = Context.RenderScale * Context.RenderOrigin / total;
				gap = 0f;
			}
			else
			{
				scale = 1f;
				gap = free / (enabledCount + 1);
			}

			currentPoint = basePoint;
			// Slots start half the available width left of the base point; in the first example
			// above, AdvanceAndDraw moves X from -50 to -10 and then to 30 relative to the base
			// point.
			currentPoint.X -= Context.RenderScale * Context.RenderOrigin / 2f;
			renderer.SetPoints(currentPoint, Context.SourceSpace.Axis, Context.TargetSpace.Axis);
		}

		protected void DrawBaseline(ChartRendererBase renderer)
		{
			renderer.SetPoints(basePoint, Context.SourceSpace.Axis, Context.TargetSpace.Axis);
		}

		protected void AdvanceAndDraw(ChartRendererBase renderer, DataSeries series, int seriesIndex)
		{
			// Moves the current point right by one gap plus this series' scaled width and passes
			// it to the renderer.
			currentPoint.X += gap + scale * GetSegmentWidth(series);
			renderer.SetPoints(currentPoint, Context.SourceSpace.Axis, Context.TargetSpace.Axis);
		}

		protected void EndSegment(ChartRendererBase renderer, DataSeries series, int seriesIndex)
		{
		}

		protected virtual float GetSegmentWidth(DataSeries series)
		{
			return 0f;
		}

		protected virtual void DrawSegmentBody(ChartRendererBase renderer, ArrayList points, DataSeries series)
		{
		}

		protected virtual void DrawSegmentOutline(ChartRendererBase renderer, ArrayList points, DataSeries series)
		{
		}
	}

	/// <summary>
	/// Draws each run's data points as a polyline with the style's border line and join. It skips
	/// styles that are not BorderStyle2, a missing border line, a zero stroke weight, and runs with
	/// fewer than 2 points.
	/// </summary>
	internal sealed class OutlineSeries : ClusteredSeriesBase
	{
		public OutlineSeries(ChartLayer owner)
			: base(owner)
		{
		}

		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			return GetEntries(series, StdLegendMarkers.Line);
		}

		protected override void DrawSegmentBody(ChartRendererBase renderer, ArrayList points, DataSeries series)
		{
			BorderStyle2 style = series.Style as BorderStyle2;
			if (style == null || style.BorderLine == null || points.Count < 2 || style.Stroke.Weight == 0)
			{
				return;
			}
			renderer.AddItem(new FilledPolyline(style.BorderLine, (PointF[])points.ToArray(typeof(PointF)), style.Join));
		}
	}
}
