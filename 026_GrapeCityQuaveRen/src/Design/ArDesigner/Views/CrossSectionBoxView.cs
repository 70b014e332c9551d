/*
 * Draws and edits a box that spans several report sections, with one view per section the box
 * crosses. Each view learns its part (top, middle or bottom) from where its section sits in the
 * control item's list of section views. That part decides which resize handles the view shows and
 * which snap points it reports. Rendering draws only the border, converted from points to pixels,
 * with a radius for each corner. Static helpers clamp a rectangle so its start lies in the upper
 * of two complementary sections and its end in the lower, and join every spanned section into one
 * rectangle; the line view reuses these helpers.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.ControlItems;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Views
{
	internal class CrossSectionBoxView : ArControlView
	{
		/// <summary>
		/// Which slice of the box this view shows; set once at construction and read by
		/// GetAdornments and GetMovingPoints.
		/// </summary>
		private readonly CrossControlViewPart _controlPart;

		public CrossSectionBoxView(SectionSurface surface, IControlItem controlItem, CrossControlViewPart part)
			: base(surface, controlItem)
		{
			_controlPart = part;
		}

		/// <summary>
		/// Derives the part from this surface's position among the control item's section views,
		/// through ResolvePart.
		/// </summary>
		public CrossSectionBoxView(SectionSurface surface, IControlItem controlItem)
			: this(surface, controlItem, ResolvePart(controlItem, surface))
		{
		}

		/// <summary>
		/// Handles win first; after that only a band around the edge hits. Example: bounds
		/// (10,10,100,50) with 6x6 handles grow to (4,4,112,62) and shrink to (16,16,88,38);
		/// (12,30) falls in the band and gives HitBorder, while (50,30) is inside and gives
		/// HitNull.
		/// </summary>
		public override HitTestPoints HitTest(Point p)
		{
			var bounds = (RectangleF)Bounds;

			var result = AdornmentHitTest(p);
			if (result != HitTestPoints.HitNull)
				return result;

			bounds.Inflate(AdornmentDimensions);

			if (!bounds.Contains(p))
				return HitTestPoints.HitNull;

			// Shrinks by twice the handle size so the inner rectangle sits one handle size inside
			// the original bounds.
			bounds.Inflate(-2 * AdornmentDimensions.Width, -2 * AdornmentDimensions.Height);

			if (!bounds.Contains(p))
				return HitTestPoints.HitBorder;

			return HitTestPoints.HitNull;
		}

		public override void Render(IRenderContext context)
		{
			if (!(ControlItem.ReportItem is CrossSectionBox reportItem))
			{
				return;
			}
			Draw(context, Bounds, reportItem.Radius);
		}

		protected virtual void Draw(IRenderContext context, Rectangle rect, CornersRadius r)
		{
			if (!(ControlItem.ReportItem is CrossSectionBox reportItem))
			{
				return;
			}

			if (reportItem.LineStyle == LineStyle.None)
				return;
			// Half the line weight, in points, converted at the vertical DPI; with the pen set to
			// Inset the stroke stays inside rect.
			int lineWeight = ToPixels(reportItem.LineWeight / 2f, context.Graphics.DpiY);

			using (Pen pen = new Pen(reportItem.LineColor, lineWeight))
			{
				pen.Alignment = PenAlignment.Inset;

				// The LineStyle value goes through as an int, and each corner falls back to
				// r.Default when its own radius is null.
				context.Graphics.DrawRoundWithDoubleLine(rect, pen, (int)reportItem.LineStyle,
					ToPixels(r.TopLeft ?? r.Default, context.Graphics.DpiX),
					ToPixels(r.TopRight ?? r.Default, context.Graphics.DpiX),
					ToPixels(r.BottomRight ?? r.Default, context.Graphics.DpiX),
					ToPixels(r.BottomLeft ?? r.Default, context.Graphics.DpiX));
			}
		}

		/// <summary>
		/// Converts points to pixels at 72 points per inch; null counts as 0 and the result is
		/// truncated, so 10pt at 96 dpi gives 13.
		/// </summary>
		protected static int ToPixels(float? points, float dpi)
		{
			return (int)((points ?? 0f) * dpi / 72f);
		}

		/// <summary>
		/// Handles sit just outside the bounds: the first one starts at the top-left corner moved
		/// up and left by its own size. The top part gets three top handles and the grab handle,
		/// the bottom part three bottom handles, and every part, the middle included, gets left and
		/// right handles.
		/// </summary>
		protected override IEnumerable<Adornment> GetAdornments()
		{
			var bounds = Bounds;
			var adornmentRect = new RectangleF(bounds.Location, AdornmentDimensions);
			adornmentRect.Location -= AdornmentDimensions;

			if (_controlPart == CrossControlViewPart.Top)
			{
				yield return CreateAdornment(HitTestPoints.HitUpperLeft, adornmentRect);
				// Centres the handle: left + (width - handle width) / 2.
				adornmentRect.X = bounds.Left + (bounds.Width - AdornmentDimensions.Width) / 2f;
				yield return CreateAdornment(HitTestPoints.HitTop, adornmentRect);
				adornmentRect.X = bounds.Right;
				yield return CreateAdornment(HitTestPoints.HitUpperRight, adornmentRect);
				yield return CreateGrabAdorner();
			}
			else if (_controlPart == CrossControlViewPart.Bottom)
			{
				// The bottom row sits just below bounds.Bottom.
				adornmentRect.Y = bounds.Bottom;
				adornmentRect.X = bounds.X - AdornmentDimensions.Width;
				yield return CreateAdornment(HitTestPoints.HitLowerLeft, adornmentRect);
				adornmentRect.X = bounds.Left + (bounds.Width - AdornmentDimensions.Width) / 2f;
				yield return CreateAdornment(HitTestPoints.HitBottom, adornmentRect);
				adornmentRect.X = bounds.Right;
				yield return CreateAdornment(HitTestPoints.HitLowerRight, adornmentRect);
			}

			adornmentRect.X = bounds.X - AdornmentDimensions.Width;
			// Vertical centre of the view; bounds.Height / 2 is integer division before Top is
			// added.
			adornmentRect.Y = bounds.Height / 2 + bounds.Top - AdornmentDimensions.Height / 2f;
			yield return CreateAdornment(HitTestPoints.HitLeft, adornmentRect);
			adornmentRect.X = bounds.Right;
			yield return CreateAdornment(HitTestPoints.HitRight, adornmentRect);
		}

		/// <summary>
		/// The dragged rectangle is clamped across this section and its complement, then shown in
		/// designer coordinates.
		/// </summary>
		public override IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end)
		{
			RectangleF bounds = BehaviorsImpl.GetBoundingRectangle(start, end);

			RectangleF rptRect;
			SectionSurface surface;
			ToReportNormalize(Surface, bounds, out surface, out rptRect);

			yield return new BoundsRectangle(Surface.ToDesigner(rptRect));

			//dimension helper lines
			if (Globals.ShowDimensionLines)
			{
				// Dimension lines are measured as if the lower-right corner were being dragged.
				foreach (DecorationItem item in GetDimensionHelperDecorations(HitTestPoints.HitLowerRight, rptRect))
					yield return item;
			}
		}

		protected override void GetSectionRect(out RectangleF sectionRectOut, out Rectangle sectionViewRectOut)
		{
			GetSectionRectImpl(Surface, ControlItem, out sectionRectOut, out sectionViewRectOut);
		}

		/// <summary>
		/// Joins the designer bounds of every section the control spans, each taken as PrintWidth
		/// wide and as tall as the section. The result comes back in designer pixels and in report
		/// units through thisSurface. With no sections both stay empty.
		/// </summary>
		internal static void GetSectionRectImpl(SectionSurface thisSurface, IControlItem thisControlItem,
			out RectangleF sectionRectOut, out Rectangle sectionViewRectOut)
		{
			var union = thisSurface.DesignSurfaceView.GetSectionViews(thisControlItem);
			var unionBounds = Rectangle.Empty;
			foreach (var surface in union)
			{
				var rect = new RectangleF(0, 0, surface.Report.PrintWidth, surface.Section.Height);
				var designerBounds = surface.ToDesigner(rect);
				// The first rectangle replaces the empty start value, so the union is not
				// stretched to the origin.
				unionBounds = unionBounds.IsEmpty
					? designerBounds
					: Rectangle.Union(unionBounds, designerBounds);
			}

			sectionRectOut = thisSurface.ToReport(unionBounds);
			sectionViewRectOut = unionBounds;
		}

		/// <summary>
		/// Local coordinates are used to determine bounds
		/// designer bounds are adjusted to fit the bounds of two sections
		/// </summary>
		internal static void ToDesigner(SectionSurface surface, Rectangle localBounds, out SectionSurface startSurface,
			out Rectangle designerRect)
		{
			if (surface == null)
				throw new ArgumentNullException(nameof(surface));

			// The pair is put in the order of DesignSurfaceView.Items, so callers may pass either
			// section.
			var upper = surface;
			var lower = upper.GetComplementarySection();
			var sections = surface.DesignSurfaceView.Items;
			if (sections.IndexOf(lower) < sections.IndexOf(upper))
			{
				var i = upper;
				upper = lower;
				lower = i;
			}

			var start = localBounds.Location;
			var end = start + localBounds.Size;
			var startDesignerPoint = surface.LocalToDesigner(start);
			var endDesignerPoint = surface.LocalToDesigner(end);

			// Clamps only Y: the start to the upper section's span and the end to the lower's.
			// With upper 0..100 and lower 300..400, a start of 120 becomes 100 and an end of 250
			// becomes 300.
			startDesignerPoint.Y = Math.Min(Math.Max(startDesignerPoint.Y, upper.Bounds.Top), upper.Bounds.Bottom);
			endDesignerPoint.Y = Math.Min(Math.Max(endDesignerPoint.Y, lower.Bounds.Top), lower.Bounds.Bottom);

			startSurface = upper;
			// GetBoundingRectangle orders the two points into a normal rectangle.
			designerRect = BehaviorsImpl.GetBoundingRectangle(startDesignerPoint, endDesignerPoint);
		}

		/// <summary>
		/// report coordinates are used to determine bounds
		/// they are adjusted to fit the bounds of two sections
		/// </summary>
		internal static void ToReportNormalize(SectionSurface surface, RectangleF reportBounds, out SectionSurface startSurface, out RectangleF designerRect)
		{
			if (surface == null)
				throw new ArgumentNullException(nameof(surface));

			var upper = surface;
			var lower = upper.GetComplementarySection();
			var sections = surface.DesignSurfaceView.Items;
			if (sections.IndexOf(lower) < sections.IndexOf(upper))
			{
				var i = upper;
				upper = lower;
				lower = i;
			}

			var start = reportBounds.Location;
			var end = start + reportBounds.Size;
			// Both sections are converted through the passed surface, so the clamp ranges and the
			// returned rectangle are in that surface's report coordinates.
			var designerUpper = surface.ToReport(upper.Bounds);
			var designerLower = surface.ToReport(lower.Bounds);

			// Same clamping as ToDesigner, done in report units.
			start.Y = Math.Min(Math.Max(start.Y, designerUpper.Top), designerUpper.Bottom);
			end.Y = Math.Min(Math.Max(end.Y, designerLower.Top), designerLower.Bottom);

			startSurface = upper;
			designerRect = BehaviorsImpl.GetBoundingRectangle(start, end);
		}

		public override IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
		{
			List<SnapPoint> points = new List<SnapPoint>();

			bool top = hitTestPoints == HitTestPoints.HitTop || hitTestPoints == HitTestPoints.HitUpperLeft ||
					   hitTestPoints == HitTestPoints.HitUpperRight;
			bool bottom = hitTestPoints == HitTestPoints.HitBottom || hitTestPoints == HitTestPoints.HitLowerLeft ||
						  hitTestPoints == HitTestPoints.HitLowerRight;
			// do not take into account events from inappropriate views
			if ((top && _controlPart != CrossControlViewPart.Top) ||
				((bottom && _controlPart != CrossControlViewPart.Bottom) || _controlPart == CrossControlViewPart.Middle))
				return points;

			var bsc = (CrossSectionBoxControlItem)ControlItem;
			var start = bsc.Start;
			var end = bsc.End;
			switch (hitTestPoints)
			{
				// Each edge gives its two corners, tagged with that edge.
				case HitTestPoints.HitTop:
					points.Add(new SnapPoint(SnapLineType.BoundTop, start));
					points.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(end.X, start.Y)));
					break;
				case HitTestPoints.HitBottom:
					points.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(start.X, end.Y)));
					points.Add(new SnapPoint(SnapLineType.BoundBottom, end));
					break;
				case HitTestPoints.HitLeft:
					points.Add(new SnapPoint(SnapLineType.BoundLeft, start));
					points.Add(new SnapPoint(SnapLineType.BoundLeft, new PointF(start.X, end.Y)));
					break;
				case HitTestPoints.HitRight:
					points.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(end.X, start.Y)));
					points.Add(new SnapPoint(SnapLineType.BoundRight, end));
					break;
				// Each corner gives the same point twice, tagged with its two edges.
				case HitTestPoints.HitUpperLeft:
					points.Add(new SnapPoint(SnapLineType.BoundTop, start));
					points.Add(new SnapPoint(SnapLineType.BoundLeft, start));
					break;
				case HitTestPoints.HitLowerLeft:
					points.Add(new SnapPoint(SnapLineType.BoundBottom, new PointF(start.X, end.Y)));
					points.Add(new SnapPoint(SnapLineType.BoundLeft, new PointF(start.X, end.Y)));
					break;
				case HitTestPoints.HitUpperRight:
					points.Add(new SnapPoint(SnapLineType.BoundTop, new PointF(end.X, start.Y)));
					points.Add(new SnapPoint(SnapLineType.BoundRight, new PointF(end.X, start.Y)));
					break;
				case HitTestPoints.HitLowerRight:
					points.Add(new SnapPoint(SnapLineType.BoundBottom, end));
					points.Add(new SnapPoint(SnapLineType.BoundRight, end));
					break;
				// Recurses with this view's own corners, so the guard passes and each end part
				// gives four points.
				case HitTestPoints.HitMove:
					if (_controlPart == CrossControlViewPart.Top)
					{
						points.AddRange(GetMovingPoints(HitTestPoints.HitUpperLeft));
						points.AddRange(GetMovingPoints(HitTestPoints.HitUpperRight));
					}
					else if (_controlPart == CrossControlViewPart.Bottom)
					{
						points.AddRange(GetMovingPoints(HitTestPoints.HitLowerLeft));
						points.AddRange(GetMovingPoints(HitTestPoints.HitLowerRight));
					}
					break;
				// The point handles belong to line views and give no points here.
				case HitTestPoints.HitPointStart:
				case HitTestPoints.HitPointEnd:
					break;
				// Any other value that reaches the switch, such as HitBorder, throws.
				default:
					throw new InvalidEnumArgumentException("Value is not valid for calculating moving points");
			}

			return points.AsReadOnly();
		}

		/// <summary>
		/// Fixed points are the same corners a whole-box move would report.
		/// </summary>
		public override IEnumerable<SnapPoint> GetFixedPoints()
		{
			return GetMovingPoints(HitTestPoints.HitMove);
		}

		/// <summary>
		/// Not found gives None, index 0 gives Top, the last index gives Bottom, and the rest give
		/// Middle; a single section is index 0 and so resolves to Top.
		/// </summary>
		internal static CrossControlViewPart ResolvePart(IControlItem cscControl, SectionSurface surface)
		{
			var sections = new List<SectionSurface>(surface.DesignSurfaceView.GetSectionViews(cscControl));
			int index = sections.IndexOf(surface);
			if (index < 0)
				return CrossControlViewPart.None;
			if (index == 0)
				return CrossControlViewPart.Top;
			if (index == sections.Count - 1)
				return CrossControlViewPart.Bottom;
			return CrossControlViewPart.Middle;
		}

		/// <summary>
		/// Top-edge hit values plus HitMove.
		/// </summary>
		private static readonly List<HitTestPoints> TopPoints = new List<HitTestPoints>(new[]
		{
			HitTestPoints.HitTop, HitTestPoints.HitUpperLeft, HitTestPoints.HitUpperRight, HitTestPoints.HitMove
		});
	}
}
