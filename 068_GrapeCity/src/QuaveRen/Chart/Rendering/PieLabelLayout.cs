/*
 * Builds, positions and draws the leader lines and text of pie slice labels. AddLeader records a
 * leader's start and end in renderer space, and ArrangeLabels then runs BuildLabel on every
 * recorded label before drawing the labels returned by a LabelLayout for the clip bounds.
 * BuildLabel turns each leader into a three-point polyline ending at the text. When the slice's
 * size factor is at most 1, it shifts that polyline and the text into the border box. Move and
 * Nudge shift the text, the leader and the cached bounds together. Draw outputs a label only after
 * IsLocked has been set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Class to help with pie labels construction
	/// </summary>
	internal sealed class PieLabelLayout
	{
		private const float Epsilon = 0.00001f;

		private readonly IList<PieLabel> labels;
		private readonly ProjectedRenderer renderer;
		private SizeF labelSize;

		internal sealed class PieLabel
		{
			public readonly PointF Start;
			public readonly PointF End;
			public readonly int SeriesIndex;
			public readonly bool IsLeftSide;

			private bool locked;
			private TextLabel label;
			private FilledPolyline leader;
			private RectangleF bounds;

			public PieLabel(PointF inner, PointF outer, int ind)
			{
				// A label belongs to the left side when its leader points leftwards, which later
				// sets the text anchor and the direction of the horizontal leg.
				IsLeftSide = outer.X < inner.X;
				this.Start = inner;
				this.End = outer;
				this.SeriesIndex = ind;
			}

			internal PieLabel(RectangleF bounds, int index)
			{
				this.SeriesIndex = index;
				// This label already has text and a leader, so BuildLabel returns at once for it
				// and never rebuilds it.
				this.label = new TextLabel(new Shape2(), PointF.Empty, index.ToString());
				this.leader = new FilledPolyline(new GrapeCity.QuaveRen.Chart.Graphics.Line(), new PointF[3]);
				this.bounds = bounds;
			}
			
			public void BuildLabel(DataSeries serie, GraphicsRenderer painter, PointF minBorder, SizeF maxBorder)
			{
				// Labels that are already built are left as they are, which makes repeated calls
				// harmless.
				if (this.label != null)
				{
					return;
				}
				LegendMarker label0 = serie.Presentation[SeriesIndex].bacq ?? serie.Marker;
				string final = serie.Owner.FormatLabelText(serie, SeriesIndex, label0.Decoration.Text);
				PieSliceStyle chartPie = serie.Presentation[SeriesIndex].bacr as PieSliceStyle;
				// Clamping is done only when the slice has no PieSliceStyle or its Explosion is at
				// most 1.
				bool label0Fail = (chartPie == null || chartPie.Explosion <= 1);
				PointF[] points = new PointF[3];
				SizeF delta
					= new SizeF(this.End - new SizeF(this.Start));
			    var deltaLen = (float) Math.Sqrt(delta.Width*delta.Width + delta.Height*delta.Height);
				float prLength = label0.Thickness;
				// The leg factor is 1 when Thickness is about 1, and half of Thickness otherwise.
				float prHeight = Math.Abs(label0.Thickness - 1.0f) < Epsilon
					? 1 : label0.Thickness * 0.5f;
				points[0] = this.End;
				// The leader bends at 20% of the leader vector past End, with the vertical part
				// scaled by Thickness. With a vector of (30, 40) and Thickness 1, this gives
				// End+(6, 8), and the horizontal leg then adds 0.15·50 = 7.5 towards the side.
				points[1] = this.End + new SizeF(delta.Width * 0.2f,
					prLength * delta.Height * 0.2f);
				points[2] = points[1] + new SizeF(prHeight * 0.15f * deltaLen * (this.IsLeftSide ? -1 : 1),
					0);

				TextLabel label = new TextLabel(new Shape2
				{
					azet = (GrapeCity.QuaveRen.Chart.Graphics.TextAnchor)(this.IsLeftSide ? 5 : 3),
					azev = label0.Decoration.Style.babz,
					azer = label0.Decoration.Style.mqy,
					azew = label0.Decoration.Style.baby
				}, points[2], final);
				label.Backdrop = label0.Decoration.Placement.babj;
				label.Line = label0.Decoration.Line;
				this.label = label;
				leader = new FilledPolyline(new GrapeCity.QuaveRen.Chart.Graphics.Line(label0.Decoration.Style.babz), points);
				// Bounds are the measured text box grown by 1 on each side, and Move keeps them in
				// step afterwards.
				this.bounds = System.Drawing.RectangleF.Inflate(painter.GetTextBounds(label.Text, label.Position, label.Style).azen, 1, 1);

				if (!label0Fail)
				{
					return;
				}
				float offsetX = 0;
				// The left and top edges win over the right and bottom ones. maxBorder is compared
				// with Right and Bottom, so it acts as the far corner and not as a size.
				if (this.bounds.X < minBorder.X)
				{
					offsetX = minBorder.X - this.bounds.X;
				}
				else if (this.bounds.Right > maxBorder.Width)
				{
					offsetX = maxBorder.Width - this.bounds.Right;
				}
				float offsetY = 0;
				if (this.bounds.Y < minBorder.Y)
				{
					offsetY = minBorder.Y - this.bounds.Y;
				}
				else if (this.bounds.Bottom > maxBorder.Height)
				{
					offsetY = maxBorder.Height - this.bounds.Bottom;
				}
				this.Nudge(new SizeF(offsetX, offsetY));
			}

			public bool IsLocked
			{
				get
				{
					return this.locked;
				}
				set
				{
					this.locked = value;
				}
			}

			public void Nudge(SizeF delta)
			{
				this.Move(delta, MoveOption.None);
			}

			[Flags]
			public enum MoveOption
			{
				None = 0x0,
				KeepAnchor = 0x1
			}

			public void Move(SizeF delta, MoveOption options)
			{
				SizeF anchorDelta = delta;
				if ((options & MoveOption.KeepAnchor) != 0)
				{
					// KeepAnchor zeroes only the horizontal shift of the bend point, so the bend
					// still follows vertical moves.
					anchorDelta.Width = 0;
				}
				this.label.Position += delta;
				this.leader.Points[1] += anchorDelta;
				this.leader.Points[2] += delta;
				// When the bend leaves the box spanned by the two ends, it collapses onto the
				// start so the leader cannot fold back on itself.
				if (this.leader.Points[1].X > Math.Max(this.leader.Points[0].X, this.leader.Points[2].X)
					|| this.leader.Points[1].X < Math.Min(this.leader.Points[0].X, this.leader.Points[2].X)
					|| this.leader.Points[1].Y > Math.Max(this.leader.Points[0].Y, this.leader.Points[2].Y)
					|| this.leader.Points[1].Y < Math.Min(this.leader.Points[0].Y, this.leader.Points[2].Y))
				{
					this.leader.Points[1] = this.leader.Points[0];
				}
				this.bounds.Offset(delta.ToPointF());
			}

			public RectangleF Bounds
			{
				get
				{
					return this.bounds;
				}
			}

			public void Draw(GraphicsRenderer painter)
			{
				// Unlocked labels draw nothing at all.
				if (!this.IsLocked)
				{
					return;
				}
				using (Pen p = GraphicsRenderer.CreateLinePen(this.leader.Edge))
				{
					if (p != null)
					{
						p.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
						painter.DrawPolyline(p, this.leader.Points, this.leader.IsClosed, true);
					}
				}
				// The backdrop fill and outline follow the corners of the laid-out text, so
				// rotated text gets a matching frame.
				if (this.label.Backdrop != null || this.label.Line != null)
				{
					TextBounds mpol = painter.LayoutText(this.label.Text, this.label.Position, this.label.Style);
					PointF[] poly = mpol.Corners;
					Brush fillBrush = GraphicsRenderer.CreateBrush(this.label.Backdrop);
					if (fillBrush != null)
					{
						using (fillBrush)
						{
							painter.FillPolygon(fillBrush, poly);
						}
					}
					Pen lineStroke = GraphicsRenderer.CreateLinePen(this.label.Line);
					if (lineStroke != null)
					{
						using (lineStroke)
						{
							painter.DrawPolyline(lineStroke, poly, true, false);
						}
					}
				}
				painter.DrawText(this.label.Text, this.label.Style, this.label.Position);
			}
		}
		
		public PieLabelLayout(ProjectedRenderer valObj)
		{
			this.labels = new List<PieLabelLayout.PieLabel>();
			this.renderer = valObj;
		}

		public PieLabel AddLeader(PointF center, float radius, float addRadius, float angle, int ind)
		{
			// The inner point lies at addRadius·radius from center and the outer point at
			// addRadius·(1+radius), both along angle, before both are mapped into renderer space.
			PointF inner = center + ChartExtensions.ToCartesianSize(addRadius * radius, angle);
			PointF outer = center + ChartExtensions.ToCartesianSize(addRadius * (1 + radius), angle);
			PointF[] transformed = renderer.TransformPoints(new[] { inner, outer });
			PieLabel item = new PieLabel(transformed[0], transformed[1], ind);
			labels.Add(item);
			return item;
		}

		/// <summary>
		/// ArrangeLabels uses this as the far corner for clamping, and it stays zero-sized until it
		/// is set.
		/// </summary>
		public SizeF LabelSize
		{
			set
			{
				labelSize = value;
			}
		}

		/// <summary>
		/// All labels are built first, so their bounds exist before the LabelLayout picks which
		/// ones to draw.
		/// </summary>
		public void ArrangeLabels(DataSeries serie, LabelLayout borderBounds)
		{
			LabelContext cache0 = new LabelContext();
			LabelContext cache = cache0;
			if (labels.Count == 0)
			{
				return;
			}
			cache0.Series = serie;
			cache.Renderer
				= renderer.Canvas;
			cache.Origin = new PointF(renderer.ClipBounds.Left, renderer.ClipBounds.Top);
			cache.Size = new SizeF(labelSize.Width, labelSize.Height);
			ChartExtensions.ForEach(labels, cache.InitializeLabel);
			ChartExtensions.ForEach(borderBounds.GetLabels(renderer.ClipBounds), cache.DrawLabel);
		}

		internal void AddLabel(RectangleF sl, int index)
		{
			this.labels.Add(new PieLabel(sl, index));
		}

		internal IList<PieLabel> Labels
		{
			get
			{
				return labels;
			}
		}

		/// <summary>
		/// Holds the per-call arguments so that ForEach can take these instance methods as
		/// callbacks.
		/// </summary>
		private sealed class LabelContext
		{
			public DataSeries Series;
			public GraphicsRenderer Renderer;
			public PointF Origin;
			public SizeF Size;

			internal void InitializeLabel(PieLabelLayout.PieLabel scope)
			{
				scope.BuildLabel(this.Series, this.Renderer, this.Origin, this.Size);
			}

			internal void DrawLabel(PieLabelLayout.PieLabel borderBound)
			{
				borderBound.Draw(this.Renderer);
			}
		}
	}
}
