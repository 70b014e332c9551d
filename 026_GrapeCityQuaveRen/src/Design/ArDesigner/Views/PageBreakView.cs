/*
 * Provides the design-surface view for a page break: a horizontal marker at the control's top that
 * spans the surface width, with a small filled block at its left end. The Bounds override widens
 * the view to Surface.Width, so hit testing and both move handles cover the full width. While
 * dragging, GetDecorations yields a horizontal snap line and, when Globals.ShowDimensionLines is
 * set, a glyph measuring the distance to the section's top and bottom. Snapping uses two points on
 * the control's top edge, both typed BoundTop, and GetMovingPoints returns them only for a whole
 * move.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal class PageBreakView : ArControlView
	{
		/// <summary>
		/// Width of the filled block drawn at the left end of the marker.
		/// </summary>
		private const int ThickHandleWidth = 8;

		public PageBreakView(SectionSurface surface, IControlItem controlItem)
			: base(surface, controlItem)
		{
		}

		public override HitTestPoints HitTest(Point p)
		{
			// Tolerance is added only vertically, half the adornment height above and below.
			// Horizontally, Bounds already spans the whole surface.
			var bounds = RectangleF.Inflate(Bounds, 0f, AdornmentDimensions.Height / 2);
			if(!bounds.Contains(p))
			{
				return HitTestPoints.HitNull;
			}
			// Every hit inside the band reports HitBorder, which GetCursor maps to the default
			// cursor.
			return HitTestPoints.HitBorder;
		}

		public override Cursor GetCursor(HitTestPoints hitTestPoint)
		{
			switch (hitTestPoint)
			{
				case HitTestPoints.HitMove:
					return Cursors.SizeAll;
				default:
					return Cursors.Default;
			}
		}

		public override void Render(IRenderContext context)
		{
			var bounds = new RectangleF(ControlItem.Bounds.Location, SizeF.Empty);
			// Only the control's location is used. The marker starts at x=0 at that device Y and
			// is Surface.Width long and 3 high; the line follows its top edge.
			var re = new Rectangle(0, Surface.ToDevice(bounds).Top, Surface.Width, 3);
			context.Graphics.DrawLine(Pens.Black, re.Location, re.Location + new Size(re.Width, 0));

			// The same rectangle narrowed to ThickHandleWidth becomes an 8-by-3 filled block at
			// the left end.
			re.Width = ThickHandleWidth;
			context.Graphics.FillRectangle(Brushes.Black, re);
		}

		protected override IEnumerable<ArControlView.Adornment> GetAdornments()
		{
			var reportRect = (RectangleF)this.Bounds;
			var startPoint = new PointF(reportRect.X, reportRect.Y - (this.AdornmentDimensions.Height / 2));
			// The second handle sits one adornment width in from Surface.Width, so it ends at the
			// right edge. Both handles are centred vertically on the top edge.
			var endPoint = new PointF(Surface.Width - this.AdornmentDimensions.Width, reportRect.Y - (this.AdornmentDimensions.Height / 2));

			var startRect = new RectangleF(Point.Round(startPoint), this.AdornmentDimensions);
			var endRect = new RectangleF(Point.Round(endPoint), this.AdornmentDimensions);

			yield return CreateAdornment(HitTestPoints.HitMove, startRect);
			yield return CreateAdornment(HitTestPoints.HitMove, endRect);
		}

		protected override RectangleF SelectionFrameBounds => RectangleF.Empty;

		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			var endPoint = Surface.ReportToLocal(end);
			// A one-pixel-high strip across the full surface width at the dragged point's local Y.
			var bounds = BehaviorsImpl.GetBoundingRectangle(new Point(0, endPoint.Y), new Point(Surface.Bounds.Width, endPoint.Y + 1));

			var designerPoints = Surface.LocalToDesigner(bounds);
			yield return new SnapLine(SnapLineType.Control, designerPoints.Location, designerPoints.Location + new Size(designerPoints.Width, 0), Surface.DesignSurfaceView);

			// CreateDimensionLines works in report units, so the strip is converted back from
			// local coordinates.
			DecorationItem dim = CreateDimensionLines(Surface.LocalToReport(bounds));
			if(dim != null)
			{
				yield return dim;
			}
		}

		public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF delta, DecorationViewOptions options)
		{
			// AdjustNewBounds works out the dragged bounds from the hit type and delta, and the
			// guides follow them.
			var newBounds = ControlItem.AdjustNewBounds(hitTestPoints, delta);
			var designerPoints = Surface.ToDesigner(newBounds);

			if ((options & DecorationViewOptions.Boundaries) != DecorationViewOptions.None)
			{
				yield return new SnapLine(SnapLineType.Control, designerPoints.Location, designerPoints.Location + new Size(designerPoints.Width, 0), Surface.DesignSurfaceView);
			}

			if ((options & DecorationViewOptions.DimensionLines) != DecorationViewOptions.None)
			{
				DecorationItem dim = CreateDimensionLines(newBounds);
				if (dim != null)
				{
					yield return dim;
				}
			}
		}

		private DecorationItem CreateDimensionLines(RectangleF newBounds)
		{
			if (Globals.ShowDimensionLines)
			{
				RectangleF sectionRect = new RectangleF(0, 0, Surface.Report.PrintWidth, Surface.Section.Height);
				// The zero-height rectangle at the new top lets the glyph measure only the
				// distances to the section's top and bottom.
				RectangleF ctlRect = new RectangleF(0, newBounds.Top, newBounds.Width, 0);
				return new ControlLocationGlyph(LocationHelperType.Top | LocationHelperType.Bottom)
				{
					CtlRect = ctlRect,
					CtlViewRect = Surface.ToDesigner(ctlRect),
					SectionRect = sectionRect,
					SectionViewRect = Surface.ToDesigner(sectionRect),
					BackColor = Surface.Section.BackColor
				};
			}

			return null;
		}

		/// <remarks>
		/// As we can stretch out the PageBreak horizontaly
		/// it is natural to have width of the view of the page breaker equal to section's width
		/// </remarks>
		public override Rectangle Bounds
		{
			get
			{
				Rectangle reportRect = Surface.ReportToLocal(ControlItem.Bounds);
				// Only the width is replaced; the position and height still come from the
				// control's own bounds.
				reportRect.Width = Surface.Width;
				return reportRect;
			}
		}

		/// <summary>
		/// Gets list of examined points for snapping
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			// Only a whole move yields moving points; other hit types offer nothing to snap.
			if (hitTestPoints != HitTestPoints.HitMove)
			{
				return new SnapPoint[0];
			}

			return this.GetFixedPoints();
		}

		/// <summary>
		/// Gets list of reference points for snapping
		/// </summary>
		/// <returns></returns>
		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			var bounds = ControlItem.Bounds;
			yield return new SnapPoint(SnapLineType.BoundTop, bounds.Location);
			// The second point is the right end of the top edge. Both points are typed BoundTop,
			// so the page break snaps only against top bounds.
			yield return new SnapPoint(SnapLineType.BoundTop, bounds.Location + new SizeF(bounds.Width, 0));
		}
	}
}
