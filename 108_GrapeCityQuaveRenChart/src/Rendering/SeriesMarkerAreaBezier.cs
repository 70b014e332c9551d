/*
 * Renders a legend entry as a filled spline area with a depth. A tension-0.5 curve is drawn
 * through the item's points and filled down to Y=0. Side and base walls are added as rectangles,
 * Spacing deep. PlotPoint and its comparer order points by their distance from a centre, farthest
 * first.
 */
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using System;
using System.Collections;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class PlotPoint
	{
		public readonly RenderItem Series;
		public readonly LegendItem3 Source;
		public readonly int Index;
		public readonly PointF Position;

		public PlotPoint(RenderItem series, LegendItem3 source, int index, PointF position)
		{
			Series = series;
			Source = source;
			Index = index;
			Position = position;
		}

		internal sealed class PlotPointComparer : IComparer
		{
			private readonly Orientation2 center;

			/// <summary>
			/// When swapAxes is true the centre's X and Y are exchanged once here, so Compare
			/// measures X distances against the original Y and Y distances against the original X.
			/// </summary>
			public PlotPointComparer(Orientation2 center, bool swapAxes)
			{
				this.center = center;
				if (swapAxes)
				{
					float temp = this.center.X;
					this.center.X = this.center.Y;
					this.center.Y = temp;
				}
			}

			public int Compare(object x, object y)
			{
				PlotPoint first = x as PlotPoint;
				PlotPoint second = y as PlotPoint;
				// The same reference, including two nulls, compares equal. A null, or an object
				// that is not a PlotPoint, sorts before any real point.
				if (x == y)
				{
					return 0;
				}
				if (first == null)
				{
					return -1;
				}
				if (second == null)
				{
					return 1;
				}
				int result;
				// The operands are reversed, so a larger distance sorts first. Example: with
				// centre X 10, a point at X 2 (distance 8) precedes one at X 15 (distance 5). Y
				// distance breaks ties the same way.
				result = Math.Abs(second.Position.X - center.X).CompareTo(Math.Abs(first.Position.X - center.X));
				if (result == 0)
				{
					result = Math.Abs(second.Position.Y - center.Y).CompareTo(Math.Abs(first.Position.Y - center.Y));
				}
				return result;
			}
		}
	}

	internal sealed class SplineRenderer : AreaLegendRenderer
	{
		/// <summary>
		/// The same tension is passed to PlainLine and to AddCurve, so the outline and the filled
		/// area follow one spline.
		/// </summary>
		private float tension = 0.5f;

		public SplineRenderer(SeriesLayer layer)
			: base(layer, true)
		{
		}

		protected override void DrawLegendItem(ChartRendererBase renderer, ArrayList points, LegendItem3 item)
		{
			OutlineStyle style = item.Style as OutlineStyle;
			if (style == null)
			{
				return;
			}
			if (points.Count < 2)
			{
				return;
			}
			int count;
			int offset;
			count = points.Count;
			offset = 0;
			// A vertical step at either end is dropped, keeping only the inner point. Example:
			// five points whose first two and last two share X give count 3 and offset 1, so the
			// curve uses points 1 to 3.
			if (((PointF)points[count - 1]).X == ((PointF)points[count - 2]).X)
			{
				count--;
			}
			if (((PointF)points[0]).X == ((PointF)points[1]).X)
			{
				count--;
				offset = 1;
			}
			if (count < 2)
			{
				return;
			}
			PointF[] curve = new PointF[count];
			GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop;
			PlainLine line;
			{
				int index;
				for (index = 0; index < count; index++)
				{
					curve[index] = (PointF)points[index + offset];
				}
				backdrop = null;
				// Brush is preferred over Fill for the curve. The wall methods prefer Fill.
				if (style.Brush != null)
				{
					backdrop = style.Brush.Backdrop;
				}
				else if (style.Fill != null)
				{
					backdrop = style.Fill.Backdrop;
				}
				line = new PlainLine(style.Line, backdrop, style.Spacing, tension, curve);
				// A zero-weight line is cleared so that nothing is stroked.
				if (line.Line != null && line.Line.Weight == 0)
				{
					line.Line = null;
				}
				// Sides run in the fixed order -1, 0, 1, 2, 3: back base wall, first side wall,
				// curve and its area, second side wall, front base wall. Later parts paint over
				// earlier ones.
				for (int side = -1; side < 4; side++)
				{
					if (side == 1)
					{
						if (line.Line != null || line.Fill != null)
						{
							renderer.DrawItem(line);
						}
						DrawCurveArea(renderer, style.Line, backdrop, curve);
					}
					else if (side == 0 || side == 2)
					{
						PointF first = (PointF)points[0];
						bool reversed = renderer.TryProject(Orientation2.OrtX) == false;
						// When TryProject(OrtX) is false the ends swap. Side 0 then takes the last
						// curve point and side 2 the first.
						PointF edge = curve[reversed ? side == 0 ? count - 1 : 0 : side == 0 ? 0 : count - 1];
						// The wall is measured from the untrimmed first point, and is skipped when
						// it would have no height.
						if (edge.Y != first.Y)
						{
							DrawSideWall(renderer, style, first, edge);
						}
					}
					else if (side == 3 || side == -1)
					{
						if ((side == 3 && renderer.TryProject(-Orientation2.OrtY)) || (side == -1 && renderer.TryProject(Orientation2.OrtY)))
						{
							PointF start = (PointF)points[0];
							PointF end = curve[count - 1];
							if (start.X != end.X)
							{
								DrawBaseWall(renderer, style, start, end);
							}
						}
					}
				}
			}
		}

		private void DrawSideWall(ChartRendererBase renderer, OutlineStyle style, PointF start, PointF end)
		{
			using (new ChartRendererBase.StateScope(renderer))
			{
				Backdrop backdrop;
				RectangleShape shape;
				renderer.SetCoordinates(renderer.Origin + new Orientation2(end.X, start.Y, 0f), -Orientation2.OrtZ, Orientation2.OrtY);
				var bounds = new RectangleF(0, 0, style.Spacing, MaxY - MinY);
				backdrop = style.Fill != null ? style.Fill.Backdrop : style.Brush.Backdrop;
				// A vertical gradient is replaced by a solid backdrop of its colour. Any other
				// backdrop is fitted to the wall's bounds, which span MaxY - MinY.
				if (backdrop.Style == BackdropStyle.Gradient && backdrop.Gradient == GradientStyle.Vertical)
				{
					backdrop = new Backdrop(backdrop.Color);
				}
				else
				{
					backdrop.FitToRectangle(bounds);
				}
				shape = new RectangleShape(style.Line, backdrop, 0, 0, style.Spacing, end.Y - start.Y);
				renderer.DrawItem(shape);
			}
		}

		private void DrawBaseWall(ChartRendererBase renderer, OutlineStyle style, PointF start, PointF end)
		{
			using (new ChartRendererBase.StateScope(renderer))
			{
				Backdrop backdrop;
				RectangleShape shape;
				// The rectangle lies in the X/-Z plane at Y=0. It is width end.X - start.X, which
				// may be negative, and Spacing deep.
				renderer.SetCoordinates(renderer.Origin + new Orientation2(start.X, 0f, 0f), Orientation2.OrtX, -Orientation2.OrtZ);
				var bounds = new RectangleF(0, 0, Math.Abs(end.X - start.X), style.Spacing);
				backdrop = style.Fill != null ? style.Fill.Backdrop : style.Brush.Backdrop;
				if (backdrop.Style == BackdropStyle.Gradient && backdrop.Gradient == GradientStyle.Vertical)
				{
					backdrop = new Backdrop(backdrop.Color);
				}
				else
				{
					backdrop.FitToRectangle(bounds);
				}
				shape = new RectangleShape(style.Line, backdrop, 0f, 0f, end.X - start.X, style.Spacing);
				renderer.DrawItem(shape);
			}
		}

		private void DrawCurveArea(ChartRendererBase renderer, GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, PointF[] curve)
		{
			using (GraphicsPath path = new GraphicsPath())
			{
				PointF first = curve[0];
				// The path rises from the baseline to the first point, follows the spline, drops
				// back to Y=0 at the last X, and is closed for filling.
				path.AddLine(first.X, 0f, first.X, first.Y);
				path.AddCurve(curve, tension);
				PointF last = curve[curve.Length - 1];
				path.AddLine(last.X, last.Y, last.X, 0);
				path.CloseFigure();
				renderer.FillStyledPath(backdrop, path);
			}
		}

		public override LegendMarker[] GetLegendMarkers(LegendItem3 item)
		{
			return CreateMarkers(item, StdLegendMarkers.Area);
		}
	}
}
