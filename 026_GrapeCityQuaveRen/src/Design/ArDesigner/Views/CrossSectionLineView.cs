/*
 * Draws and edits a vertical line that crosses report sections, with one view per spanned section.
 * It reuses CrossSectionBoxView for part resolution, clamping and the section union. The line runs
 * down the left edge of Bounds; the top view owns the start handle and the bottom view the end
 * handle, and snap points follow the same split. Drag previews turn a report-unit delta into a
 * vertical snap line and optional dimension lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal sealed class CrossSectionLineView : ArControlView
	{

		private readonly CrossControlViewPart _controlPart;

		public CrossSectionLineView(SectionSurface surface, IControlItem controlItem, CrossControlViewPart part)
			: base(surface, controlItem)
		{
			_controlPart = part;
		}

		public CrossSectionLineView(SectionSurface surface, IControlItem controlItem)
			: this(surface, controlItem, CrossSectionBoxView.ResolvePart(controlItem, surface))
		{
		}

		/// <summary>
		/// Anything inside the inflated bounds hits, as a handle if one is under the point and
		/// otherwise as HitBorder.
		/// </summary>
		public override HitTestPoints HitTest(Point p)
		{
			RectangleF bounds = (RectangleF)Bounds;
			int x = p.X;
			int y = p.Y;
			bounds.Inflate(AdornmentDimensions);
			if (!bounds.Contains(x, y))
				return HitTestPoints.HitNull;
			HitTestPoints hitTestPoints = AdornmentHitTest(p);
			if (hitTestPoints != HitTestPoints.HitNull)
				return hitTestPoints;
			return HitTestPoints.HitBorder;
		}

		public override Cursor GetCursor(HitTestPoints hitTestPoint)
		{
			if (hitTestPoint == HitTestPoints.HitMove)
				return Cursors.SizeAll;
			if (hitTestPoint == HitTestPoints.HitPointStart)
				return Cursors.Cross;
			if (hitTestPoint == HitTestPoints.HitPointEnd)
				return Cursors.Cross;
			return Cursors.Default;
		}

		public override void Render(IRenderContext context)
		{
			CrossSectionLine reportItem = (CrossSectionLine)ControlItem.ReportItem;
			Rectangle bounds = Bounds;
			// Width is half the line weight in points turned into pixels, kept as a float; 2pt at
			// 96 dpi gives about 1.33 px.
			using (Pen pen = new Pen(reportItem.LineColor, (float)reportItem.LineWeight * context.Graphics.DpiY / 144f))
			{
				if (reportItem.LineStyle == LineStyle.None)
					return;
				if (reportItem.LineStyle == LineStyle.Double)
				{
					pen.DashStyle = DashStyle.Solid;
					// The double style is drawn by DrawDoubleLine with a solid pen.
					context.Graphics.DrawDoubleLine(pen, bounds.Left, bounds.Top, bounds.Left, bounds.Bottom);
				}
				else
				{
					if (reportItem.LineStyle == LineStyle.None)
						return;
					// Other styles map to DashStyle one value below their LineStyle value.
					pen.DashStyle = (DashStyle)(reportItem.LineStyle - 1);
					context.Graphics.DrawLine(pen, new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Bottom));
				}
			}
		}

		protected override RectangleF SelectionFrameBounds
		{
			get
			{
				return RectangleF.Empty;
			}
		}

		/// <summary>
		/// Handles are centred on the line's ends by moving them back half their size; the top view
		/// shows the start handle, the bottom view the end handle moved down by the height, and a
		/// middle view shows none.
		/// </summary>
		protected override IEnumerable<Adornment> GetAdornments()
		{
			var bounds = Bounds;
			var adornmentRect = new RectangleF(bounds.Location, AdornmentDimensions);
			adornmentRect.Location = adornmentRect.Location - new SizeF(AdornmentDimensions.Width / 2f, AdornmentDimensions.Height / 2f);
			if (_controlPart == CrossControlViewPart.Top)
				yield return CreateAdornment(HitTestPoints.HitPointStart, adornmentRect);
			if (_controlPart == CrossControlViewPart.Bottom)
			{
				adornmentRect.Y = adornmentRect.Y + bounds.Height;
				yield return CreateAdornment(HitTestPoints.HitPointEnd, adornmentRect);
			}
		}

		/// <summary>
		/// The dragged area is clamped across the paired sections and shown as a vertical snap line
		/// at its left edge, as tall as the clamped rectangle.
		/// </summary>
		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			RectangleF boundingRectangle = BehaviorsImpl.GetBoundingRectangle(start, end);
			end.X = start.X;
			CrossSectionBoxView.ToReportNormalize(Surface, boundingRectangle, out _, out var rptRect);
			var designerRect = Surface.ToDesigner(rptRect);
			yield return new SnapLine(SnapLineType.Control,
				designerRect.Location,
				designerRect.Location + new Size(0, designerRect.Height), Surface.DesignSurfaceView);
			//dimension helper lines
			if (Globals.ShowDimensionLines)
			{
				foreach (DecorationItem decoration in GetDimensionHelperDecorations(HitTestPoints.HitMove, rptRect))
					yield return decoration;
			}
		}

		public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF deltaf,
			DecorationViewOptions options)
		{
			// The delta arrives in report units and is turned into local pixels before the line's
			// ends move.
			Size delta = Surface.ReportToLocal(deltaf);
			var bounds = Bounds;
			Point start = bounds.Location;
			Point end = new Point(bounds.Right, bounds.Bottom);
			HitTestPoints hitTest = hitTestPoints;
			if (hitTest == HitTestPoints.HitMove)
			{
				start += delta;
				end += delta;
			}
			else if (hitTest == HitTestPoints.HitPointStart)
			{
				// Moving the start pulls the end to the same X so the line stays vertical; the end
				// case below does the reverse.
				start += delta;
				end.X = start.X;
			}
			else
			{
				if (hitTest != HitTestPoints.HitPointEnd)
					yield break;
				end += delta;
				start.X = end.X;
			}
			//boundary rect
			if ((options & DecorationViewOptions.Boundaries) != DecorationViewOptions.None)
			{
				yield return new SnapLine(SnapLineType.Control,
					Surface.LocalToDesigner(start),
					Surface.LocalToDesigner(end), Surface.DesignSurfaceView);
			}
			//dimension lines
			if ((options & DecorationViewOptions.DimensionLines) != DecorationViewOptions.None)
			{
				// Min and max keep the rectangle valid even if the start is dragged below the end.
				var rect = Rectangle.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y),
					Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
				foreach (DecorationItem decoration in GetDimensionHelperDecorations(hitTestPoints, Surface.LocalToReport(rect)))
					yield return decoration;
			}
		}

		protected override void GetSectionRect(out RectangleF sectionRectOut, out Rectangle sectionViewRectOut)
		{
			CrossSectionBoxView.GetSectionRectImpl(Surface, ControlItem, out sectionRectOut, out sectionViewRectOut);
		}

		/// <summary>
		/// The top view gives the start, tagged top and left; the bottom view gives the end, tagged
		/// bottom and left. HitMove asks for both, but each view gives only its own end and a
		/// middle view gives none.
		/// </summary>
		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			var getStart = hitTestPoints == HitTestPoints.HitPointStart || hitTestPoints == HitTestPoints.HitMove;
			var getEnd = hitTestPoints == HitTestPoints.HitPointEnd || hitTestPoints == HitTestPoints.HitMove;

			var csc = (CrossSectionControlItem)ControlItem;
			if (getStart && _controlPart == CrossControlViewPart.Top)
			{
				var start = csc.Start;
				yield return new SnapPoint(SnapLineType.BoundTop, start);
				yield return new SnapPoint(SnapLineType.BoundLeft, start);
			}
			if (getEnd && _controlPart == CrossControlViewPart.Bottom)
			{
				var start = csc.End;
				yield return new SnapPoint(SnapLineType.BoundBottom, start);
				yield return new SnapPoint(SnapLineType.BoundLeft, start);
			}
		}

		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			return GetMovingPoints(HitTestPoints.HitMove);
		}
	}
}
