/*
 * Provides the design-surface view for a line report control: hit testing against the line
 * segment, cursor choice, drawing, endpoint handles, guide decorations while dragging, and snap
 * points. HitTest and GetAdornments convert the item's inch coordinates with
 * Globals.InchesToDevice, while Render maps them through Surface.ReportToLocal. A drag is
 * described by a hit-test result (whole move, start point or end point). GetDecorations,
 * CreateDimensionLines and GetMovingPoints use it to decide which endpoints move and which get
 * guides or snap points. GetFixedPoints reuses the whole-move case, so the reference points match
 * the moving ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;
using Cursor = System.Windows.Forms.Cursor;
using Cursors = System.Windows.Forms.Cursors;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal class LineView : ArControlView
	{

		public LineView(SectionSurface surface, IControlItem controlItem) : base(surface, controlItem)
		{
		}

		public override HitTestPoints HitTest(Point p)
		{
			int x = p.X, y = p.Y;
			// The stored endpoints are in inches; converting them to device units lets them be
			// compared with the mouse point p.
			PointF start = Globals.InchesToDevice(((ILineControlItem)ControlItem).StartPoint);
			PointF end = Globals.InchesToDevice(((ILineControlItem)ControlItem).EndPoint);

			//	first lets see if the mouse is close to the bounds of the line
			RectangleF lineBounds = Rectangle.Round(Globals.InchesToDevice(ControlItem.Bounds));
			// Inflating by the adornment size adds tolerance around the box, so a horizontal or
			// vertical line, whose bounds have zero height or width, can still be hit.
			lineBounds.Inflate(this.AdornmentDimensions);

			if (!lineBounds.Contains(x, y))
			{
				return HitTestPoints.HitNull;
			}

			//	if it is inside the bounds, then do the funky math on the slope to determine how close to the line the mouse is

			//	cover verticals
			if (Math.Abs(end.X - start.X) < this.AdornmentDimensions.Width)
			{
				// When the horizontal span is under the adornment width, the slope would be huge
				// or divide by zero, so only the horizontal distance from the mouse to end.X is
				// tested.
				if (Math.Abs((float)x - end.X) > this.AdornmentDimensions.Width)
				{
					//	not even close m'Lord
					return HitTestPoints.HitNull;
				}
			}
			else
			{
				//	slope formula, we close
				float k = ((float)x - start.X) / (end.X - start.X);
				// k is the fraction of the way along the line at the mouse's X, and start.Y +
				// k*(end.Y - start.Y) is the line's Y there. Example: start (0,0), end (100,50),
				// mouse (40,25) gives k=0.4, line Y 20, distance 5, a hit only if the adornment
				// width is at least 5. This is vertical distance, not perpendicular distance.
				if (Math.Abs((float)y - (start.Y + k * (end.Y - start.Y))) > this.AdornmentDimensions.Width)
				{
					//	not even close
					return HitTestPoints.HitNull;
				}
			}

			//	if we got here then we're close!
			var ht = base.AdornmentHitTest(p);

			//	normal ras hit the line itself, so move
			if (ht == HitTestPoints.HitNull)
			{
				// Near the line but not on an endpoint handle, so the whole line is dragged.
				return HitTestPoints.HitMove;
			}

			//	or we hit an ancillary point, current being the points, so that works
			return ht;
		}

		public override Cursor GetCursor(HitTestPoints hitTestPoint)
		{
			switch (hitTestPoint)
			{
				case HitTestPoints.HitMove:
					return Cursors.SizeAll;
				case HitTestPoints.HitPointStart:
				case HitTestPoints.HitPointEnd:
					return Cursors.Cross;
				default:
					return Cursors.Default;
			}
		}

		public override void Render(IRenderContext context)
		{
			var line = (ILineControlItem)ControlItem;
			var l = (Line)ControlItem.ReportItem;

			var sp = Surface.ReportToLocal(line.StartPoint);
			var ep = Surface.ReportToLocal(line.EndPoint);

			// The pen width is LineWeight times DpiY divided by 144; for example, weight 2 at 96
			// dpi gives a 1.33-pixel pen.
			using (var pen = new Pen(l.LineColor, l.LineWeight * context.Graphics.DpiY / 144f))
			{
				if (l.LineStyle == LineStyle.Double)
				{
					pen.DashStyle = DashStyle.Solid;
					// Double lines are always drawn solid, through DrawDoubleLine rather than
					// DrawLine.
					context.Graphics.DrawDoubleLine(pen, sp.X, sp.Y, ep.X, ep.Y);
				}
				// Skip LineStyle.Transparent.
				else if (l.LineStyle != LineStyle.Transparent)
				{
					// The cast assumes each remaining LineStyle value sits one above its matching
					// DashStyle value.
					pen.DashStyle = (DashStyle)(l.LineStyle - 1);
					context.Graphics.DrawLine(pen, sp, ep);
				}
			}
		}

		/// <summary>
		/// Returns an empty rectangle for the selection frame; the endpoint handles from
		/// GetAdornments are the only adornments this view yields.
		/// </summary>
		protected override RectangleF SelectionFrameBounds => RectangleF.Empty;

		protected override IEnumerable<ArControlView.Adornment> GetAdornments()
		{
			PointF start = Globals.InchesToDevice(((ILineControlItem)ControlItem).StartPoint);
			PointF end = Globals.InchesToDevice(((ILineControlItem)ControlItem).EndPoint);
			RectangleF startRect = new RectangleF(start, this.AdornmentDimensions);
			RectangleF endRect = new RectangleF(end, this.AdornmentDimensions);
			float halfWidth = this.AdornmentDimensions.Width / 2;
			// Both axes shift by half the adornment width, which centres each handle on its
			// endpoint when the adornment is square.
			startRect.Offset(-halfWidth, -halfWidth);
			endRect.Offset(-halfWidth, -halfWidth);
			yield return CreateAdornment(HitTestPoints.HitPointStart, startRect);
			yield return CreateAdornment(HitTestPoints.HitPointEnd, endRect);
		}

		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			// The snap line follows the line itself in designer coordinates. Dimension guides are
			// built as for an end-point drag, so only the end point gets a location glyph.
			yield return new SnapLine(SnapLineType.Control, Surface.ToDesigner(start), Surface.ToDesigner(end), Surface.DesignSurfaceView);
			if (Globals.ShowDimensionLines)
			{
				foreach (DecorationItem item in CreateDimensionLines(HitTestPoints.HitPointEnd, start, end))
				{
					yield return item;
				}
			}
		}

		public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF deltaf, DecorationViewOptions options)
		{
			var line = (ILineControlItem)ControlItem;
			PointF start = line.StartPoint;
			PointF end = line.EndPoint;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					// deltaf is added straight to the stored points, so it must be in the same
					// inch units as StartPoint and EndPoint.
					start += deltaf;
					end += deltaf;
					break;
				case HitTestPoints.HitPointStart:
					start += deltaf;
					break;
				case HitTestPoints.HitPointEnd:
					end += deltaf;
					break;
				default:
					// Any other hit type yields no decorations.
					yield break;
			}
			if ((options & DecorationViewOptions.Boundaries) != DecorationViewOptions.None)
			{
				yield return new SnapLine(SnapLineType.Control, Surface.ToDesigner(start), Surface.ToDesigner(end), Surface.DesignSurfaceView);
			}
			// Unlike the other overload, which checks Globals.ShowDimensionLines, this one needs
			// both the DimensionLines option and the DimHelperLines layout flag.
			if ((options & DecorationViewOptions.DimensionLines) != DecorationViewOptions.None && (Globals.LayoutMode & LayoutMode.DimHelperLines) != LayoutMode.None)
			{
				foreach (DecorationItem item in CreateDimensionLines(hitTestPoints, start, end))
				{
					yield return item;
				}
			}
		}

		private IEnumerable<DecorationItem> CreateDimensionLines(HitTestPoints hitTestPoints, PointF start, PointF end)
		{
			RectangleF sectionRect = new RectangleF(0, 0, Surface.Report.PrintWidth, Surface.Section.Height);
			IEnumerable<PointF> points;
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					points = new[] { start, end };
					break;
				case HitTestPoints.HitPointStart:
					points = new[] { start };
					break;
				case HitTestPoints.HitPointEnd:
					points = new[] { end };
					break;
				default:
					yield break;
			}

			// Each edge band is a quarter of the section size but at least 2.0. A section 6.5 wide
			// gets 2.0 and one 10 wide gets 2.5. In a section narrower than 8, the left and right
			// bands overlap, so a point can get both flags.
			float maxHDistance = Math.Max(sectionRect.Width / 4, 2.0f);
			float maxVDistance = Math.Max(sectionRect.Height / 4, 2.0f);
			// Points outside the section get no glyph. The comparisons are strict, so a point
			// exactly on an edge gets no flag for that side.
			foreach (var p in points.Where(sectionRect.Contains))
			{
				LocationHelperType lhType = LocationHelperType.None;
				if (p.X > sectionRect.Left && p.X < sectionRect.Left + maxHDistance)
				{
					lhType |= LocationHelperType.Left;
				}
				if (p.Y > sectionRect.Top && p.Y < sectionRect.Top + maxVDistance)
				{
					lhType |= LocationHelperType.Top;
				}
				if (p.X > sectionRect.Right - maxHDistance && p.X < sectionRect.Right)
				{
					lhType |= LocationHelperType.Right;
				}
				if (p.Y > sectionRect.Bottom - maxVDistance && p.Y < sectionRect.Bottom)
				{
					lhType |= LocationHelperType.Bottom;
				}
				// A zero-size rectangle at the point lets the glyph measure from that single point
				// to the flagged section edges.
				yield return new ControlLocationGlyph(lhType)
				{
					CtlRect = new RectangleF(p, SizeF.Empty),
					CtlViewRect = new Rectangle(Surface.ToDesigner(p), Size.Empty),
					SectionRect = sectionRect,
					SectionViewRect = Surface.ToDesigner(sectionRect),
					BackColor = Surface.Section.BackColor
				};
			}
		}

		/// <summary>
		/// Gets list of examined points for snapping
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			var line = ((ILineControlItem)ControlItem);
			switch (hitTestPoints)
			{
				// Dragging one endpoint offers that point for all four bound snap types.
				case HitTestPoints.HitPointStart:
					return new[]
					{
						new SnapPoint(SnapLineType.BoundTop, line.StartPoint),
						new SnapPoint(SnapLineType.BoundBottom, line.StartPoint),
						new SnapPoint(SnapLineType.BoundLeft, line.StartPoint),
						new SnapPoint(SnapLineType.BoundRight, line.StartPoint)
					};
				case HitTestPoints.HitPointEnd:
					return new[]
					{
						new SnapPoint(SnapLineType.BoundTop, line.EndPoint),
						new SnapPoint(SnapLineType.BoundBottom, line.EndPoint),
						new SnapPoint(SnapLineType.BoundLeft, line.EndPoint),
						new SnapPoint(SnapLineType.BoundRight, line.EndPoint)
					};
				case HitTestPoints.HitMove:
					// The higher and the more-left endpoint act as top and left bounds. When the Y
					// values are equal, isTop is false, so EndPoint becomes top and StartPoint
					// bottom, which still share one Y.
					bool isTop = line.StartPoint.Y < line.EndPoint.Y;
					bool isStart = line.StartPoint.X < line.EndPoint.X;
					return new[]
					{
						new SnapPoint(SnapLineType.BoundTop, isTop ? line.StartPoint : line.EndPoint),
						new SnapPoint(SnapLineType.BoundBottom, !isTop ? line.StartPoint : line.EndPoint),
						new SnapPoint(SnapLineType.BoundLeft, isStart ? line.StartPoint : line.EndPoint),
						new SnapPoint(SnapLineType.BoundRight, !isStart ? line.StartPoint : line.EndPoint),
					};
				default:
					return new SnapPoint[0];
			}
		}

		/// <summary>
		/// Gets list of examined points for snapping
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			// The reference points for snapping are the same four bound points used when the whole
			// line moves.
			return GetMovingPoints(HitTestPoints.HitMove);
		}
	}
}
