/*
 * Variant of the step line series, built in stacked mode, that turns each rising or falling run
 * into a shaded ribbon. CreateSegment picks the line and backdrop by direction from a
 * ReversalBackdropStyle, falling back to coral for rising runs and blue for falling runs. It wraps
 * the ribbon in ShadedSegment, which reports the centre of the run's bounding box as its position.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Step line series that draws each step as a shaded ribbon.
	/// </summary>
	internal sealed class ShadedStepLineSeries : StepLineSeries
	{
		/// <summary>
		/// Package constructor.
		/// </summary>
		/// <param name="owner">Parent object</param>
		public ShadedStepLineSeries(ChartLayer owner)
			: base(owner, true)
		{
		}

		protected override ChartItem CreateSegment(PointF[] points, Direction direction, DataSeries series)
		{
			ReversalBackdropStyle style = series.Style as ReversalBackdropStyle;
			Line line = direction == Direction.Down ? style.SecondaryLine : style.MainLine;
			Backdrop fill = direction == Direction.Down ? style.SideBackdrop : style.FrontBackdrop;
			if (line == null)
			{
				line = direction != Direction.Down ? new Line(Color.Coral) : new Line(Color.Blue);
			}
			if (fill == null)
			{
				fill = direction != Direction.Down ? new Backdrop(Color.Coral) : new Backdrop(Color.Blue);
			}
			// Ribbon depth is style.Depth, capped at RenderOrigin times RenderScale.
			return new ShadedSegment(line, fill, Math.Min(Context.RenderOrigin * Context.RenderScale, style.Depth), points);
		}

		private class ShadedSegment : ChartItem, MarkerLegendBase.IPositioned
		{
			PointF MarkerLegendBase.IPositioned.Position => LabelAnchor;
			private ChartItem ribbon;
			private PointF anchor;

			public PointF LabelAnchor
			{
				get
				{
					return anchor;
				}
			}

			public ShadedSegment(Line line, Backdrop fill, float depth, PointF[] points)
			{
				// The anchor is computed once from the points given here; for example, points
				// spanning x 10 to 30 and y 40 to 80 give an anchor of (20, 60).
				RectangleF bounds = GeometryHelpers.GetBoundingRect(points);
				ribbon = new RibbonRenderer(line, fill, depth, 0f, points);
				anchor = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
			}

			protected override void Render(ChartRendererBase renderer)
			{
				renderer.AddItem(ribbon);
			}
		}
	}
}
