/*
 * Draws and edits one section's slice of a box control that can span several report sections in
 * the designer. Each view holds whether it is the top, middle or bottom slice of the control,
 * found from its surface's position among the control's section views. That part decides which
 * resize handles the slice shows and which snap points it reports when dragged. Hit testing checks
 * the handles first and then a border band around the bounds. Static helpers clamp a dragged
 * rectangle's top and bottom edges into the start section and its complementary section, and join
 * every section the control covers into one rectangle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;
using Point=System.Drawing.Point;
using Rectangle=System.Drawing.Rectangle;
using RectangleF=System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal class CrossSectionBoxView : ArControlView
	{
		/// <summary>
		/// Top points.
		/// </summary>
		static readonly List<HitTestPoints> TopPoints = new List<HitTestPoints>(new[] { HitTestPoints.HitTop, HitTestPoints.HitUpperLeft, HitTestPoints.HitUpperRight, HitTestPoints.HitMove });

		/// <summary>
		/// The cross control view part.
		/// </summary>
		readonly CrossControlViewPart _controlPart;

		/// <summary>
		/// Takes the part explicitly; it is stored in a readonly field, so a view never changes
		/// which slice it represents.
		/// </summary>
		public CrossSectionBoxView(SectionSurface surface, IControlItem controlItem, CrossControlViewPart part)
			  : base(surface, controlItem)
		{
			_controlPart = part;
		}

		/// <summary>
		/// Finds the part with ResolvePart. A surface that is not among the control's section views
		/// gets None, which shows only the left and right handles.
		/// </summary>
		public CrossSectionBoxView(SectionSurface surface, IControlItem controlItem)
			  : this(surface, controlItem, ResolvePart(controlItem, surface))
		{
		}

		/// <summary>
		/// Provides hit testing of the point.
		/// </summary>
		public override HitTestPoints HitTest(Point p) {
			// Bounds is widened to RectangleF so the float adornment size can inflate it without
			// rounding.
			var bounds = (RectangleF) Bounds;
			// Handles win over the border, so a click on a corner handle never reports HitBorder.
			var hitResult = AdornmentHitTest(p);
			if (hitResult != HitTestPoints.HitNull)
				return hitResult;

			// Inflate with a size grows every side by that amount, so points up to one handle size
			// outside the edge still count.
			bounds.Inflate(AdornmentDimensions);
			if (!bounds.Contains(p))
				return HitTestPoints.HitNull;

			// Shrinking by twice the handle size leaves the original bounds deflated by one handle
			// size. With x from 0 to 100 and 4-pixel handles, the band runs from -4 to 104 and the
			// inner area from 4 to 96. A click at x=2 is HitBorder and one at x=50 is HitNull.
			bounds.Inflate(-2 * AdornmentDimensions.Width, -2 * AdornmentDimensions.Height);

			return bounds.Contains(p) ? HitTestPoints.HitNull : HitTestPoints.HitBorder;
		}

		/// <summary>
		/// Draw object.
		/// </summary>
		/// <param name="context">
		/// The render context.
		/// </param>
		public override void Render(IRenderContext context) {
			// Only CrossSectionBox report items are drawn; any other item leaves the slice blank.
			if (!(ControlItem.ReportItem is SectionReportModel.CrossSectionBox cs))
				return;
			Draw(context, Bounds, cs.Radius);
		}

		/// <summary>
		/// Converts the value to whole pixels.
		/// </summary>
		protected static int ToPixels(float? points, float dpi) {
			// Report values are in points (1/72 inch). Null counts as 0 and the cast truncates, so
			// 1.5 points at 96 dpi gives 2 pixels.
			return (int)((points ?? 0) * dpi / 72);
		}

		protected virtual void Draw(IRenderContext context, Rectangle rect, CornersRadius r) {
			if (!(ControlItem.ReportItem is SectionReportModel.CrossSectionBox control))
				return;
			// A transparent line style draws nothing at all, corners included.
			if (control.LineStyle == LineStyle.Transparent)
				return;
			// Half the line weight is converted with the vertical DPI. A 3-point line at 96 dpi
			// gives a 2-pixel pen.
			var width = ToPixels(control.LineWeight / 2.0f, context.Graphics.DpiY);

			using (var pen = new Pen(control.LineColor, width)) {
				// Inset alignment draws the stroke inside rect, so a thick outline does not grow
				// past the control's bounds.
				pen.Alignment = PenAlignment.Inset;
				// Each corner without its own radius falls back to the default radius. Corners are
				// converted with the horizontal DPI, and the line style is passed as its integer
				// value.
				LineDrawer.DrawRoundWithDoubleLine(context.Graphics, rect, pen, (int)control.LineStyle,
					   ToPixels(r.TopLeft ?? r.Default, context.Graphics.DpiX),
					   ToPixels(r.TopRight ?? r.Default, context.Graphics.DpiX),
					   ToPixels(r.BottomRight ?? r.Default, context.Graphics.DpiX),
					   ToPixels(r.BottomLeft ?? r.Default, context.Graphics.DpiX));
			}
		}

		/// <summary>
		/// Returns <see cref="ArControlView.Adornment" />.
		/// </summary>
		protected override IEnumerable<Adornment> GetAdornments() {
			// The handle starts one handle size above and to the left of the top-left corner, so
			// it sits just outside the corner.
			var rect = Bounds;
			var adornBounds = new RectangleF(rect.Location, AdornmentDimensions);
			adornBounds.Location -= AdornmentDimensions;
			// Only the top slice gets the upper handles and the grab adorner, and only the bottom
			// slice gets the lower ones. Middle and None slices fall through to the side handles
			// alone.
			if (_controlPart == CrossControlViewPart.Top) {
				yield return CreateAdornment(HitTestPoints.HitUpperLeft, adornBounds);

				// Centres the handle on the edge. With Left 10, Width 100 and a 6-pixel handle, X
				// is 10 + 47 = 57.
				adornBounds.X = rect.Left + (rect.Width - AdornmentDimensions.Width) / 2;
				yield return CreateAdornment(HitTestPoints.HitTop, adornBounds);

				adornBounds.X = rect.Right;
				yield return CreateAdornment(HitTestPoints.HitUpperRight, adornBounds);

				yield return CreateGrabAdorner();
			}
			else if (_controlPart == CrossControlViewPart.Bottom) {
				// Bottom handles sit just below the bottom edge, mirroring the top ones above it.
				adornBounds.Y = rect.Bottom;
				adornBounds.X = rect.X - AdornmentDimensions.Width;
				yield return CreateAdornment(HitTestPoints.HitLowerLeft, adornBounds);

				adornBounds.X = rect.Left + (rect.Width - AdornmentDimensions.Width) / 2;
				yield return CreateAdornment(HitTestPoints.HitBottom, adornBounds);

				adornBounds.X = rect.Right;
				yield return CreateAdornment(HitTestPoints.HitLowerRight, adornBounds);
			}

			// Every slice gets left and right handles, centred on this slice's own height rather
			// than on the whole control.
			adornBounds.X = rect.X - AdornmentDimensions.Width;
			adornBounds.Y = rect.Height / 2 + rect.Top - AdornmentDimensions.Height / 2;
			yield return CreateAdornment(HitTestPoints.HitLeft, adornBounds);

			adornBounds.X = rect.Right;
			yield return CreateAdornment(HitTestPoints.HitRight, adornBounds);
		}

		/// <summary>
		/// Returns <see cref="DecorationItem" />.
		/// </summary>
		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			// The drag rectangle is clamped with ToReportNormalize so its edges stay within the
			// start section and its complementary section before being shown in designer
			// coordinates.
			var rect = BehaviorsImpl.GetBoundingRectangle(start, end);
			SectionSurface startSection;
			RectangleF designerRect;
			ToReportNormalize(Surface, rect, out startSection, out designerRect);
			yield return new BoundsRectangle(Surface.ToDesigner(designerRect));

			// Dimension lines are measured from the lower-right corner of the clamped rectangle.
			if (ViewSettings.ShowDimensionLines)
				foreach (var item in GetDimensionHelperDecorations(HitTestPoints.HitLowerRight, designerRect))
					yield return item;
		}

		protected override void GetSectionRect(out System.Drawing.RectangleF sectionRectOut, out System.Drawing.Rectangle sectionViewRectOut)
		{
			GetSectionRectImpl(Surface, ControlItem, out sectionRectOut, out sectionViewRectOut);
		}

		

		/// <summary>
		/// Builds one designer rectangle covering every section that shows the control. Each
		/// section adds its full print width by its height, and the union is converted back to this
		/// surface's report coordinates. With no sections, an empty rectangle is converted.
		/// </summary>
		internal static void GetSectionRectImpl(SectionSurface thisSurface, IControlItem thisControlItem, out System.Drawing.RectangleF sectionRectOut, out System.Drawing.Rectangle sectionViewRectOut)
		{
			RectangleF sectionRect;
			var viewRect = Rectangle.Empty;
			foreach (var localSurface in thisSurface.DesignSurfaceView.GetSectionViews(thisControlItem)) {
				sectionRect = new RectangleF(0, 0, localSurface.Report.PrintWidth, localSurface.Section.Height);
				var rect = localSurface.ToDesigner(sectionRect);
				// The first rectangle seeds the union because joining with Rectangle.Empty would
				// stretch the result to the origin.
				viewRect = viewRect.IsEmpty ? rect : Rectangle.Union(viewRect, rect);
			}
			sectionRectOut = thisSurface.ToReport(viewRect);
			sectionViewRectOut = viewRect;
		}

		/// <summary>
		/// Converts local bounds to designer coordinates and clamps the top edge into the upper
		/// section and the bottom edge into the lower section of the pair.
		/// </summary>
		internal static void ToDesigner(SectionSurface surface, Rectangle localBounds, out SectionSurface startSurface, out Rectangle designerRect)
		{
			if (surface == null) throw new ArgumentNullException("surface");

			var locTop = localBounds.Location;
			var locBot = locTop + localBounds.Size;
			var sTop = surface;
			var sBot = sTop.GetComplementarySection();
			// calculate of impacts start/end Points into regions of the same control
			var views = surface.DesignSurfaceView.Items;
			// The section that comes earlier in the design view's item list is treated as the
			// upper one, whichever of the two the call started from.
			if (views.IndexOf(sBot) < views.IndexOf(sTop)) {
				var t = sTop;
				sTop = sBot;
				sBot = t;
			}

			// convert s to designer coordinates
			var designerTop = surface.LocalToDesigner(locTop);
			var designerBot = surface.LocalToDesigner(locBot);
			// normalize y coordinates
			designerTop.Y = Math.Min(Math.Max(designerTop.Y, sTop.Bounds.Top), sTop.Bounds.Bottom);
			designerBot.Y = Math.Min(Math.Max(designerBot.Y, sBot.Bounds.Top), sBot.Bounds.Bottom);

			// set resulting value
			startSurface = sTop;
			designerRect = BehaviorsImpl.GetBoundingRectangle(designerTop, designerBot);
		}

		/// <summary>
		/// Does the same clamping as ToDesigner but in report coordinates. Section bounds are
		/// converted with this surface's ToReport, and the result is in report coordinates even
		/// though the output parameter is named designerRect.
		/// </summary>
		internal static void ToReportNormalize(SectionSurface surface, RectangleF reportBounds, out SectionSurface startSurface, out RectangleF designerRect)
		{
			if (surface == null) throw new ArgumentNullException("surface");

			var locTop = reportBounds.Location;
			var locBot = locTop + reportBounds.Size;
			var sTop = surface;
			var sBot = sTop.GetComplementarySection();
			// calculate of impacts start/end Points into regions of the same control
			var views = surface.DesignSurfaceView.Items;
			if (views.IndexOf(sBot) < views.IndexOf(sTop))
			{
				var t = sTop;
				sTop = sBot;
				sBot = t;
			}

			// convert section bounds to report coordinates
			var topRect = surface.ToReport(sTop.Bounds);
			var bottomRect = surface.ToReport(sBot.Bounds);
			// normalize y coordinates
			locTop.Y = Math.Min(Math.Max(locTop.Y, topRect.Top), topRect.Bottom);
			locBot.Y = Math.Min(Math.Max(locBot.Y, bottomRect.Top), bottomRect.Bottom);

			// set resulting value
			startSurface = sTop;
			designerRect = BehaviorsImpl.GetBoundingRectangle(locTop, locBot);
		}

		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			var snapPoints = new List<SnapPoint>();
			var topPoint = hitTestPoints == HitTestPoints.HitTop ||
						   hitTestPoints == HitTestPoints.HitUpperLeft ||
						   hitTestPoints == HitTestPoints.HitUpperRight;
			var bottomPoint = hitTestPoints == HitTestPoints.HitBottom ||
							  hitTestPoints == HitTestPoints.HitLowerLeft ||
							  hitTestPoints == HitTestPoints.HitLowerRight;
			// Handles on another slice's edge return an empty list, and middle slices report
			// nothing for any handle.
			if (topPoint && _controlPart != CrossControlViewPart.Top ||
				bottomPoint && _controlPart != CrossControlViewPart.Bottom ||
				_controlPart == CrossControlViewPart.Middle)
				return snapPoints;
			// Start and End are the opposite corners of the control item. Edge handles give both
			// corners of that edge, and corner handles give the corner once for each of its two
			// snap line types.
			var crossSectionBoxControl = (CrossSectionBoxControlItem)ControlItem;
			var locStart = crossSectionBoxControl.Start;
			var locEnd = crossSectionBoxControl.End;
			switch (hitTestPoints) {
				case HitTestPoints.HitTop:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundTop, locStart));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(locEnd.X, locStart.Y)));
					break;
				case HitTestPoints.HitBottom:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(locStart.X, locEnd.Y)));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundBottom, locEnd));
					break;
				case HitTestPoints.HitLeft:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundLeft, locStart));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundLeft, new PointF(locStart.X, locEnd.Y)));
					break;
				case HitTestPoints.HitRight:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(locEnd.X, locStart.Y)));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundRight, locEnd));
					break;
				case HitTestPoints.HitUpperLeft:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundTop, locStart));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundLeft, locStart));
					break;
				case HitTestPoints.HitLowerLeft:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(locStart.X, locEnd.Y)));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundLeft, new PointF(locStart.X, locEnd.Y)));
					break;
				case HitTestPoints.HitUpperRight:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(locEnd.X, locStart.Y)));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(locEnd.X, locStart.Y)));
					break;
				case HitTestPoints.HitLowerRight:
					snapPoints.Add(new SnapPoint(SnapLineType.BoundBottom, locEnd));
					snapPoints.Add(new SnapPoint(SnapLineType.BoundRight, locEnd));
					break;
				// A whole-slice move on the top slice combines both upper corners into four
				// points, and on the bottom slice both lower corners. Any other slice gets none.
				// The recursive calls pass the part check because the handles match the slice.
				case HitTestPoints.HitMove:
					if (_controlPart == CrossControlViewPart.Top) {
						snapPoints.AddRange(GetMovingPoints(HitTestPoints.HitUpperLeft));
						snapPoints.AddRange(GetMovingPoints(HitTestPoints.HitUpperRight));
						break;
					}
					if (_controlPart != CrossControlViewPart.Bottom) { break; }

					snapPoints.AddRange(GetMovingPoints(HitTestPoints.HitLowerLeft));
					snapPoints.AddRange(GetMovingPoints(HitTestPoints.HitLowerRight));
					break;
				// Start and end point handles have no snap points on this control.
				case HitTestPoints.HitPointStart:
				case HitTestPoints.HitPointEnd:
					break;
				default:
					// Any other handle value throws instead of returning an empty list.
					throw new InvalidEnumArgumentException("Value is not valid for calculating moving points");
			}
			return snapPoints.AsReadOnly();
		}

		/// <summary>
		/// Fixed points are the ones a whole-slice move would report, so only top and bottom slices
		/// provide any.
		/// </summary>
		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			return GetMovingPoints(HitTestPoints.HitMove);
		}

		/// <summary>
		/// The first section view is Top, the last is Bottom and the rest are Middle. A control in
		/// a single section is Top, because index 0 is checked before the last index.
		/// </summary>
		internal static CrossControlViewPart ResolvePart(IControlItem cscControl, SectionSurface surface)
		{
			var sectionViews = new List<SectionSurface>(surface.DesignSurfaceView.GetSectionViews(cscControl));
			var index = sectionViews.IndexOf(surface);
			if (index < 0)
				return CrossControlViewPart.None;
			if (index == 0)
				return CrossControlViewPart.Top;
			return index == sectionViews.Count - 1 ? CrossControlViewPart.Bottom : CrossControlViewPart.Middle;
		}
	}
}
