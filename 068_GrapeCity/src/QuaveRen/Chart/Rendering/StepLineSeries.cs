/*
 * Draws a series as a step line: each value is held flat until the next point's X, then jumps
 * vertically to the new value. RenderSeries walks the visible range and cuts the path into runs
 * where the trend leaves the previous step's range. It hands each run to the overridable
 * CreateSegment, which picks a line by direction. Point positions are also written to the shared
 * SeriesPointBuffer, and the legend shows one line for rising runs and one for falling runs.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Step line series that draws rising and falling steps with different lines.
	/// </summary>
	internal class StepLineSeries : MarkerLegendBase
	{
		/// <summary>
		/// Package constructor.
		/// </summary>
		/// <param name="owner">Parent object</param>
		/// <param name="stacked">Indicates whether to draw series stacked.</param>
		protected StepLineSeries(ChartLayer owner, bool stacked)
			: base(owner, stacked)
		{
		}

		/// <summary>
		/// Package constructor.
		/// </summary>
		/// <param name="owner">Parent object</param>
		public StepLineSeries(ChartLayer owner)
			: this(owner, false)
		{
		}

		protected override void RenderSeries(ChartRendererBase renderer, DataSeries series, int seriesIndex, ref SeriesPointBuffer buffer)
		{
			OrientationKind basePoint = renderer.BasePoint;
			// Shifts the base point right by half of RenderOrigin times RenderScale before the
			// series is drawn.
			basePoint.X = basePoint.X + Context.RenderOrigin * Context.RenderScale / 2f;
			renderer.SetPoints(basePoint, renderer.FirstEdge, renderer.SecondEdge);

			IAxisValues values = series.FirstPoint;

			int start, count;
			Context.SourceSpace.GetVisibleRange(out start, out count);
			// A negative start is clamped to 0 and count shrinks by the same amount, then count is
			// limited to values.LastIndex minus start; fewer than 2 points cannot form a step, so
			// nothing is drawn.
			if (start < 0)
			{
				count += start;
				start = 0;
			}
			count = Math.Min(count, values.LastIndex - start);

			if (count < 2)
			{
				return;
			}

			ArrayList items = new ArrayList();
			ArrayList points = new ArrayList();

			float x, w;
			Context.SourceSpace.GetPointRange(start, out x, out w);
			// The point's X is the average of the two values GetPointRange returns.
			x = (x + w) / 2f;

			double firstValue = values[start];
			PointF pt = new PointF(x, Context.TargetSpace.Transform(firstValue));
			points.Add(pt);
			buffer.SetPoint(seriesIndex, 0, pt);

			float previous = (float)firstValue;
			float current = (float)values[start + 1];
			// The first run's direction comes from the first two values; an equal pair counts as
			// Up.
			Direction direction = Math.Sign(current - firstValue) >= 0 ? Direction.Up : Direction.Down;
			float low = Math.Min(previous, current);
			float high = Math.Max(previous, current);

			for (int i = 1; i < count; i++)
			{
				current = (float)values[start + i];

				Context.SourceSpace.GetPointRange(start + i, out x, out w);
				x = (x + w) / 2f;
				points.Add(new PointF(x, Context.TargetSpace.Transform(previous)));

				// A run splits only when the new value leaves the range spanned by the previous
				// two values. For values 1, 3, 5: at 3 nothing splits; at 5 the range is 1..3 and
				// 5 > 3, so the current run closes at the turn point y(3) and a new Up run starts
				// there.
				if (current > high || current < low)
				{
					PointF turn;
					Direction next;
					if (current > high)
					{
						turn = new PointF(x, Context.TargetSpace.Transform(high));
						next = Direction.Up;
					}
					else
					{
						turn = new PointF(x, Context.TargetSpace.Transform(low));
						next = Direction.Down;
					}
					points.Add(turn);
					items.Add(CreateSegment((PointF[])points.ToArray(typeof(PointF)), direction, series));
					// The turn point both ends one run and starts the next, so adjacent runs join
					// without a gap.
					points.Clear();
					points.Add(turn);
					direction = next;
				}

				pt = new PointF(x, Context.TargetSpace.Transform(current));
				points.Add(pt);
				buffer.SetPoint(seriesIndex, i, pt);

				// The range for the next test is this step's pair of values, not the whole run.
				low = Math.Min(previous, current);
				high = Math.Max(previous, current);
				previous = current;
			}

			items.Add(CreateSegment((PointF[])points.ToArray(typeof(PointF)), direction, series));

			SortItems(items, renderer);

			// Items are sorted by SortItems and then added inside a DrawScope tied to the series'
			// mouse handler.
			using (new ChartExtensions.DrawScope(series.MouseHandler, renderer, new DrawParams(-1, Context.SourceSpace)))
			{
				renderer.AddItems(items);
			}
		}

		/// <summary>
		/// Expects series.Style to be a ReversalStyle; falling runs use SecondaryLine and all
		/// others MainLine, with CreateDefaultLine supplying a missing line.
		/// </summary>
		protected virtual ChartItem CreateSegment(PointF[] points, Direction direction, DataSeries series)
		{
			ReversalStyle style = series.Style as ReversalStyle;
			Line line = direction == Direction.Down ? style.SecondaryLine : style.MainLine;
			if (line == null)
			{
				line = CreateDefaultLine(direction);
			}
			return new FilledPolyline(line, points);
		}

		protected static Line CreateDefaultLine(Direction direction)
		{
			if (direction != Direction.Down)
			{
				return new Line(Color.Coral);
			}
			return new Line(Color.Blue);
		}

		/// <summary>
		/// The legend lists the rising line first and the falling line second, using the same
		/// defaults as the drawn segments.
		/// </summary>
		public override LegendEntryBase[] CreateLegendEntries(DataSeries series)
		{
			ReversalStyle style = series.Style as ReversalStyle;
			return CreateMarkers(
				StdLegendMarkers.Line,
				style.MainLine == null ? CreateDefaultLine(Direction.Up) : style.MainLine,
				null,
				StdLegendMarkers.Line,
				style.SecondaryLine == null ? CreateDefaultLine(Direction.Down) : style.SecondaryLine,
				null,
				LegendRendererBase.GetSeriesName(series));
		}
	}
}
