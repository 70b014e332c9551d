/*
 * Draws and hit-tests a page-break marker as a black line across the full surface width at the
 * item's top, whatever the item's own width. Bounds supplies the local rectangle used by hit
 * testing and the left handle. The decorations convert between report, local and designer
 * coordinates through the surface. Both handles report only a move, and both snap points lie on
 * the top edge.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal class PageBreakView : ArControlView
	{
		/// <summary>
		/// Width in pixels of the solid block at the left end of the line; Render derives the
		/// block's height from it as 8 - 5 = 3.
		/// </summary>
		private const int ThickHandleWidth = 8;

		public PageBreakView(SectionSurface surface, IControlItem controlItem) : base(surface, controlItem)
		{
		}

		public override HitTestPoints HitTest(System.Drawing.Point p)
		{
			// Bounds are only as tall as the item, so the area grows by half an adornment height
			// above and below; with a 10-pixel-high adornment, a click 5 pixels off the line still
			// counts as a border hit.
			RectangleF rect = System.Drawing.RectangleF.Inflate(Bounds, 0, AdornmentDimensions.Height / 2f);
			if (!rect.Contains(p))
			{
				return HitTestPoints.HitNull;
			}

			return HitTestPoints.HitBorder;
		}

		public override System.Windows.Forms.Cursor GetCursor(HitTestPoints hitTestPoint)
		{
			switch (hitTestPoint)
			{
				case HitTestPoints.HitMove:
					return System.Windows.Forms.Cursors.SizeAll;

				default:
					return System.Windows.Forms.Cursors.Default;
			}
		}
		public override void Render(IRenderContext context)
		{
			// Only the top-left corner is mapped to device space, so an empty size is enough.
			var location = ControlItem.Bounds.Location;
			var size = System.Drawing.SizeF.Empty;
			var control = new System.Drawing.RectangleF(location, size);
			var device = this.Surface.ToDevice(control);
			int left = 0;
			int top = device.Top;
			int width = Surface.Width;
			int height = ThickHandleWidth - 5;
			System.Drawing.Rectangle ruler = new System.Drawing.Rectangle(left, top, width, height);
			context.Graphics.DrawLine(System.Drawing.Pens.Black, ruler.Location, ruler.Location + new System.Drawing.Size(ruler.Width, 0));
			// Narrowing the same rectangle leaves an 8 × 3 filled block at the left end of the
			// line.
			ruler.Width = ThickHandleWidth;
			context.Graphics.FillRectangle(System.Drawing.Brushes.Black, ruler);
		}

		protected override IEnumerable<Adornment> GetAdornments()
		{
			{ // mover
				// Left handle, raised by half its height so it sits centred on the line.
				RectangleF control = Bounds;
				SizeF offset = new System.Drawing.SizeF(0, AdornmentDimensions.Height / 2f);
				PointF location = control.Location - offset;
				RectangleF bounds = new RectangleF(System.Drawing.Point.Round(location), AdornmentDimensions);
				yield return CreateAdornment(HitTestPoints.HitMove, bounds);
			}
			{ // mover
				RectangleF control = Bounds;
				var right_location = control.Location;
				var width = Surface.Width;
				// Right handle placed flush against the surface's right edge, e.g. x = 600 - 10 =
				// 590 for a 600-pixel surface and a 10-pixel-wide adornment.
				right_location.X = width - AdornmentDimensions.Width;
				var size = new System.Drawing.SizeF(0, AdornmentDimensions.Height / 2f);
				var offset = right_location - size;
				PointF ptl = System.Drawing.Point.Round(offset);
				var xtl = new SizeF(AdornmentDimensions);
				var bounds = new RectangleF(ptl, xtl);
				yield return CreateAdornment(HitTestPoints.HitMove, bounds);
			}
		}

		protected override RectangleF SelectionFrameBounds
		{
			// An empty rectangle means no selection frame is drawn around the marker.
			get { return RectangleF.Empty; }
		}

		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			// The snap strip is one pixel tall, spans the surface, and follows the pointer's Y
			// rather than the item's position.
			Point hit_at = this.Surface.ReportToLocal(end);
			var hit_areas = BehaviorsImpl.GetBoundingRectangle(new Point(0, hit_at.Y), new Point(Surface.Bounds.Width, hit_at.Y + 1));
			var align = this.Surface.LocalToDesigner(hit_areas);
			yield return new SnapLine(SnapLineType.Control, align.Location, align.Location + new System.Drawing.Size(align.Width, 0), Surface.DesignSurfaceView);
			// Dimension lines take report coordinates, so the strip is converted back.
			if (CreateDimensionLines(this.Surface.LocalToReport(hit_areas)) is {} decoration)
			{
				yield return decoration;
			}
		}

		public override IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF delta, DecorationViewOptions options)
		{
			var newBounds = ControlItem.AdjustNewBounds(hitTestPoints, delta);
			var control = Surface.ToDesigner(newBounds);
			if ((options & DecorationViewOptions.Boundaries) != 0)
			{
				var location = control.Location;
				// Unlike the pointer case, this line spans only the adjusted bounds' width.
				yield return new SnapLine(SnapLineType.Control, location, location + new System.Drawing.Size(control.Width, 0), Surface.DesignSurfaceView);
			}
			if ((options & DecorationViewOptions.DimensionLines) != 0 && CreateDimensionLines(newBounds) is {} decoration)
			{
				yield return decoration;
			}

		}

		private DecorationItem CreateDimensionLines(RectangleF newBounds)
		{
			// Returns null when dimension lines are off; callers skip it through the property
			// pattern.
			if (ViewSettings.ShowDimensionLines)
			{
				var passportRect = new System.Drawing.RectangleF(0f, 0f, Surface.Report.PrintWidth, Surface.Section.Height);
				// The zero-height item rectangle at the new top is measured inside a section
				// rectangle of print width by section height.
				RectangleF itemRect = new System.Drawing.RectangleF(0f, newBounds.Top, newBounds.Width, 0f);

				return new ControlLocationGlyph(
					LocationHelperType.Top | LocationHelperType.Bottom)
				{
					CtlRect = itemRect,
					CtlViewRect = Surface.ToDesigner(itemRect),
					SectionRect = passportRect,
					SectionViewRect = Surface.ToDesigner(passportRect),
					BackColor = Surface.Section.BackColor
				};
			}

			return null;
		}

		public override System.Drawing.Rectangle Bounds
		{
			get
			{
				System.Drawing.Rectangle rect = Surface.ReportToLocal(ControlItem.Bounds);
				// Stretching to the surface width lets hit testing and the left handle treat the
				// marker as spanning the section.
				rect.Width = Surface.Width;
				return rect;
			}
		}

		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			switch (hitTestPoints)
			{
				// Dragging by a HitMove handle or the border yields the fixed points.
				case HitTestPoints.HitMove:
				case HitTestPoints.HitBorder:
					return GetFixedPoints();

				default:
					return new SnapPoint[] {};
			}
		}

		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			{
				RectangleF bounds = ControlItem.Bounds;
				yield return new SnapPoint(SnapLineType.BoundTop, bounds.Location);
			}

			{
				// Report-space bounds, so this point sits at the item's own width, not the surface
				// width.
				RectangleF bounds = ControlItem.Bounds;
				yield return new SnapPoint(SnapLineType.BoundTop, bounds.Location + new SizeF(bounds.Width, 0));
			}
		}
	}
}
