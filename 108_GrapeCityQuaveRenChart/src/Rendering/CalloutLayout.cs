/*
 * Builds and draws callouts for pie slices. Each Callout holds a three-point leader polyline
 * running from a slice out to its label, plus the label's bounds. AddCallout turns polar slice
 * geometry into two screen points. LayoutCallouts then calls Arrange on every stored callout to
 * build its leader, label and bounds, and draws the callouts returned by the label layout. Move
 * shifts a callout once it is built, and Draw paints only callouts whose Visible flag has been set
 * to true. PlotSize should be set before LayoutCallouts, because Arrange clamps labels against it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class CalloutLayout
	{
		internal sealed class Callout
		{
			public readonly PointF Start;

			public readonly PointF End;

			public readonly int Index;

			private bool visible;

			public readonly bool IsLeft;

			private TextShape label;

			private Polyline leader;

			private RectangleF bounds;

			/// <summary>
			/// IsLeft is true when the end lies left of the start. It picks the label anchor and
			/// the direction of the horizontal leader segment.
			/// </summary>
			public Callout(PointF start, PointF end, int index)
			{
				IsLeft = end.X < start.X;
				Start = start;
				End = end;
				Index = index;
			}

			/// <summary>
			/// Builds a callout from a fixed area. The label and leader already exist here, so
			/// Arrange returns at once and the bounds stay as given.
			/// </summary>
			internal Callout(RectangleF area, int index)
			{
				Index = index;
				label = new TextShape(new TextStyle(), PointF.Empty, index.ToString());
				leader = new Polyline(new Line(), new PointF[3]);
				bounds = area;
			}

			public void Arrange(LegendItem3 series, ChartRendererBase renderer, PointF origin, SizeF size)
			{
				// A callout is built only once; later Arrange calls keep the existing label and
				// leader.
				if (label != null)
				{
					return;
				}
				DataPointMarker marker = series.Settings[Index].Marker ?? series.Appearance;
				string text = series.Owner.FormatLabel(series, Index, marker.Label.Format);
				PieSettings settings = series.Settings[Index].Options as PieSettings;
				// Labels are kept inside the plot only when the point has no PieSettings or its
				// Scale is at most 1.
				bool keepInside = settings == null || settings.Scale <= 1f;
				PointF[] array = new PointF[3];
				SizeF direction = new SizeF(End - new SizeF(Start));
				float length = (float)Math.Sqrt(direction.Width * direction.Width + direction.Height * direction.Height);
				float scale = marker.Scale;
				// factor is 1 for a marker scale within epsilon of 1, otherwise half the scale,
				// and it stretches the horizontal segment.
				float factor = ((Math.Abs(marker.Scale - 1f) < epsilon) ? 1f : (marker.Scale * 0.5f));
				// The leader runs from End, then 20% further along the start-to-end direction,
				// then horizontally by 15% of that length. For example, start (0,0), end (30,40)
				// and scale 1 give (30,40), (36,48), (43.5,48).
				array[0] = End;
				array[1] = End + new SizeF(direction.Width * 0.2f, scale * direction.Height * 0.2f);
				array[2] = array[1] + new SizeF(factor * 0.15f * length * (float)(IsLeft ? (-1) : 1), 0f);
				TextShape textShape = new TextShape(new TextStyle
				{
					Anchor = (IsLeft ? TextAnchor.Right : TextAnchor.Left),
					Color = marker.Label.Appearance.Color,
					Font = marker.Label.Appearance.Font,
					Angle = marker.Label.Appearance.Angle
				}, array[2], text);
				textShape.Backdrop = marker.Label.Background.Backdrop;
				textShape.Line = marker.Label.Border;
				label = textShape;
				leader = new Polyline(new Line(marker.Label.Appearance.Color), array);
				// Bounds come from the renderer's curve points for the text, grown by 1 on every
				// side.
				bounds = RectangleF.Inflate(GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(textShape, false)), 1f, 1f);
				if (!keepInside)
				{
					return;
				}
				// This is the shift that pulls the bounds back inside origin and size on each
				// axis. Left or top overflow gives a positive shift, right or bottom overflow a
				// negative one, otherwise zero.
				float width = 0f;
				if (bounds.X < origin.X)
				{
					width = origin.X - bounds.X;
				}
				else if (bounds.Right > size.Width)
				{
					width = size.Width - bounds.Right;
				}
				float height = 0f;
				if (bounds.Y < origin.Y)
				{
					height = origin.Y - bounds.Y;
				}
				else if (bounds.Bottom > size.Height)
				{
					height = size.Height - bounds.Bottom;
				}
				Move(new SizeF(width, height));
			}

			public bool Visible
			{
				get
				{
					return visible;
				}
				set
				{
					visible = value;
				}
			}

			public void Move(SizeF offset)
			{
				Move(offset, MoveOption.None);
			}

			/// <summary>
			/// Needs label and leader, which Arrange or the area constructor sets. The first leader
			/// point stays at the slice, and KeepCalloutMidPointX moves the elbow only vertically.
			/// </summary>
			public void Move(SizeF offset, MoveOption option)
			{
				SizeF size = offset;
				if ((option & MoveOption.KeepCalloutMidPointX) != 0)
				{
					size.Width = 0f;
				}
				label.Position += offset;
				leader.Points[1] += size;
				leader.Points[2] += offset;
				// If the elbow leaves the box spanned by the two ends, it collapses onto the first
				// point, so the leader becomes a straight line.
				if (leader.Points[1].X > Math.Max(leader.Points[0].X, leader.Points[2].X) || leader.Points[1].X < Math.Min(leader.Points[0].X, leader.Points[2].X) || leader.Points[1].Y > Math.Max(leader.Points[0].Y, leader.Points[2].Y) || leader.Points[1].Y < Math.Min(leader.Points[0].Y, leader.Points[2].Y))
				{
					leader.Points[1] = leader.Points[0];
				}
				bounds.Offset(offset.ToPointF());
			}

			public RectangleF Bounds
			{
				get
				{
					return bounds;
				}
			}

			public void Draw(ChartRendererBase renderer)
			{
				if (Visible)
				{
					// The leader is drawn before the text so the label sits on top of it.
					renderer.DrawFullPolyline(leader.Line, leader.Points, leader.IsClosed, true, leader.Join, false);
					renderer.DrawStyledText(label.Style, label.Position, label.Text, label.Line, label.Backdrop, false);
				}
			}

			[Flags]
			public enum MoveOption
			{
				None = 0,
				KeepCalloutMidPointX = 1
			}
		}

		private readonly IList<Callout> callouts;

		/// <summary>
		/// Tolerance for treating a marker scale as exactly 1 in Arrange.
		/// </summary>
		private const float epsilon = 1E-05f;

		private readonly ChartRendererBase renderer;

		private SizeF plotSize;

		public CalloutLayout(ChartRendererBase renderer)
		{
			callouts = new List<Callout>();
			this.renderer = renderer;
		}

		public Callout AddCallout(PointF center, float offset, float radius, float angle, int index)
		{
			// The inner point lies at radius*offset from the center and the outer point one radius
			// further along the same angle. Both are then mapped to screen coordinates.
			PointF location = center + ChartUtilities.PolarToSize(radius * offset, angle);
			PointF location2 = center + ChartUtilities.PolarToSize(radius * (1f + offset), angle);
			PointF[] source = new PointF[2] { location, location2 };
			PointF[] array = renderer.OnTransformPoints(source);
			Callout callout = new Callout(array[0], array[1], index);
			callouts.Add(callout);
			return callout;
		}

		public SizeF PlotSize
		{
			set
			{
				plotSize = value;
			}
		}

		public void LayoutCallouts(LegendItem3 series, LabelLayout labels)
		{
			if (callouts.Count != 0)
			{
				PointF origin = new PointF(renderer.Viewport.Left, renderer.Viewport.Top);
				SizeF size = new SizeF(plotSize.Width, plotSize.Height);
				// Arrange runs for every stored callout before any drawing. Drawing follows the
				// list returned by labels.GetLabels, not this one.
				ChartUtilities.ForEach(callouts, delegate(Callout callout)
				{
					callout.Arrange(series, renderer, origin, size);
				});
				ChartUtilities.ForEach(labels.GetLabels(renderer.Viewport), delegate(Callout callout)
				{
					callout.Draw(renderer);
				});
			}
		}

		internal void AddCalloutBounds(RectangleF area, int index)
		{
			callouts.Add(new Callout(area, index));
		}

		internal IList<Callout> Callouts
		{
			get
			{
				return callouts;
			}
		}
	}
}
