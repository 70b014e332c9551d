/*
 * Shows dimension helper glyphs on the decoration layer while a report item is moved or resized,
 * but only when the global dimension-line switch is on. The item-level entry point first resolves
 * the parent designer, the page glyph framing the item and the parent's design size. It then
 * converts the item's display rectangle into inches relative to that page glyph and passes both
 * rectangles to the rectangle overload. Line items take the point-based path instead, which builds
 * helpers for their end points. Both paths create ControlLocationGlyph objects that pair
 * design-space rectangles in inches with display-space rectangles, and add them to the
 * DecorationLayer service.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;

using DataDynamics.Globalization;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.LineDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using DecorationLayer = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration.DecorationLayer;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior
{
	internal sealed class DimensionLinesController
	{
		/// <summary>
		/// Lower bound for the depth of the near-edge zones in AddDimensionHelpers once converted
		/// to display width. A section a quarter of whose width is smaller than this still gets
		/// zones this deep.
		/// </summary>
		private static readonly Length DefaultLength = new Length("2in");

		public DimensionLinesController(IServiceProvider serviceProvider)
		{
			ServiceProvider = serviceProvider;
		}

		private IServiceProvider ServiceProvider { get; set; }

		/// <summary>
		/// Uses the proposed bounds for the size being checked, not the item's current Width and
		/// Height.
		/// </summary>
		public void AddDimensionHelper(ReportItem item, Rectangle newBounds, Point delta, HitTestPoints hitTestPoints)
		{
			AddDimensionHelper(item, newBounds, delta, hitTestPoints, false);
		}

		/// <summary>
		/// fromItemSize only chooses where the checked size comes from: the item's own Width and
		/// Height, or newBounds converted to design units. The location always comes from newBounds
		/// shifted by delta.
		/// </summary>
		public void AddDimensionHelper(ReportItem item, Rectangle newBounds, Point delta, HitTestPoints hitTestPoints, bool fromItemSize)
		{
			if (!Globals.ShowDimensionLines)
			{
				return;
			}

			Glyph glyph = Utils.GetGlyph(item);
			// The parent designer is looked up first through IDesignerHost for item.Parent. If
			// that is not a ReportComponentDesigner, the parent of the glyph's own designer is
			// used instead.
			var componentDesigner = ((Utils.GetService<IDesignerHost>(ServiceProvider, "Unable to retrieve IDesignerHost").GetDesigner(item.Parent) as ReportComponentDesigner ?? glyph.ComponentDesigner.Parent) as ReportComponentDesigner);
			if (componentDesigner == null)
			{
				return;
			}

			var component = componentDesigner.Component as ReportComponent;
			if (component == null)
			{
				return;
			}

			// On a fixed page the active page glyph frames the item; for any other parent the
			// parent component's own glyph does.
			Glyph pageGlyph = (componentDesigner is FixedPageDesigner ? ((FixedPageDesigner)componentDesigner).ActivePageGlyph : Utils.GetGlyph(component));
			if (pageGlyph == null)
			{
				return;
			}

			// A copy of newBounds shifted by delta, so newBounds itself is left unchanged for the
			// size conversion below.
			Rectangle displayRect = new Rectangle(newBounds.Location, newBounds.Size);
			displayRect.Offset(delta);
			ConversionService conversionService = Utils.GetService<ConversionService>(ServiceProvider, "Unable to retrieve ConversionService");
			// Makes the location relative to the page glyph before conversion. For example, an
			// item drawn at (150,90) inside a page glyph at (50,40) becomes (100,50).
			Point topLeftUnit = new Point(displayRect.Location.X - pageGlyph.Bounds.Location.X, displayRect.Location.Y - pageGlyph.Bounds.Location.Y);
			DesignPoint boundsLocation = conversionService.DisplayPointToDesignPointWithGridSpacing(topLeftUnit, item.Width.OriginalUnit);

			DesignSize designSize = conversionService.DisplaySizeToDesignSizeWithGridSpacing(newBounds.Size, item.Width.OriginalUnit);

			// Every value is in inches so that it can be compared directly with parentRect, which
			// is built the same way.
			RectangleF componentToCheckRect = new RectangleF(
				boundsLocation.Left.ToInches(),
				boundsLocation.Top.ToInches(),
				fromItemSize ? item.Width.ToInches() : designSize.Width.ToInches(),
				fromItemSize ? item.Height.ToInches() : designSize.Height.ToInches());

			DesignSize parentSizeDesign = GetComponentSize(componentDesigner);
			// Anchored at the origin because componentToCheckRect is already relative to the
			// parent.
			RectangleF parentRect = new RectangleF(0, 0, parentSizeDesign.Width.ToInches(), parentSizeDesign.Height.ToInches());

			Color parentBackColor = componentDesigner.GetDesignerBackColor();

			// Lines get helpers at their end points rather than around a box. HitMove is passed so
			// that both ends are considered whatever grip is being dragged.
			if (glyph is LineBodyGlyph)
			{
				Point displayStart, displayEnd;
				((LineBodyGlyph)glyph).GetLineEndPoints(displayRect, out displayStart, out displayEnd);
				AddDimensionHelperLines(HitTestPoints.HitMove, pageGlyph.Bounds, displayStart, displayEnd, parentBackColor);
				return;
			}

			AddDimensionHelper(componentToCheckRect, displayRect, parentRect, pageGlyph.Bounds, hitTestPoints, parentBackColor);
		}

		/// <summary>
		/// A fixed page reports its client size; any other designer falls back to the size of its
		/// component.
		/// </summary>
		private static DesignSize GetComponentSize(ReportComponentDesigner componentDesigner)
		{
			if (componentDesigner is FixedPageDesigner)
			{
				return ((FixedPageDesigner)componentDesigner).GetClientSize();
			}

			return GetComponentSize(componentDesigner.Component as ReportComponent);
		}

		/// <summary>
		/// A ReportItem gives its own Width and Height. Body and PageHeaderFooter pair the report's
		/// width with their own height. Any other component gives Length.Empty for both.
		/// </summary>
		private static DesignSize GetComponentSize(ReportComponent component)
		{
			if (component is ReportItem)
			{
				var reportItem = ((ReportItem)component);
				return new DesignSize(reportItem.Width, reportItem.Height);

			}
			if (component is Body)
			{
				return new DesignSize(Utils.GetReportDefinition(component).Report.Width, ((Body)(component)).Height);
			}
			if (component is PageHeaderFooter)
			{
				return new DesignSize(Utils.GetReportDefinition(component).Report.Width, ((PageHeaderFooter)component).Height);
			}
			return new DesignSize(Length.Empty, Length.Empty);
		}

		/// <summary>
		/// Adds exactly one glyph, whose visible sides DecorationHelper chooses from the grip and
		/// the two design rectangles.
		/// </summary>
		public void AddDimensionHelper(RectangleF controlRect, Rectangle controlViewRect,
			RectangleF sectionRect, Rectangle sectionViewRect,
			HitTestPoints hitTestPoints,
			Color backColor)
		{
			if (!Globals.ShowDimensionLines)
			{
				return;
			}

			var dl = Utils.GetService<DecorationLayer>(ServiceProvider, "DecorationLayer");

			var helper = new ControlLocationGlyph(DecorationHelper.GetHelperLinesToShow(hitTestPoints, sectionRect, controlRect))
			{
				CtlRect = controlRect,
				CtlViewRect = controlViewRect,
				SectionRect = sectionRect,
				SectionViewRect = sectionViewRect,
				BackColor = backColor
			};
			dl.Add(helper);
		}

		/// <summary>
		/// May add zero, one or two glyphs, one for each qualifying end point.
		/// </summary>
		public void AddDimensionHelperLines(HitTestPoints hitTestPoints, Rectangle sectionViewRect, Point start,
			Point end, Color backColor)
		{
			if (!Globals.ShowDimensionLines)
			{
				return;
			}

			var helpers = AddDimensionHelpers(hitTestPoints, sectionViewRect, start, end, backColor);
			var dl = Utils.GetService<DecorationLayer>(ServiceProvider, "DecorationLayer");
			helpers.ForEach(dl.Add);
		}

		/// <summary>
		/// A lazy iterator, so nothing is converted until AddDimensionHelperLines enumerates the
		/// result.
		/// </summary>
		private System.Collections.Generic.IEnumerable<IDecorationItem> AddDimensionHelpers(HitTestPoints hitTestPoints, Rectangle sectionViewRect,
			Point start, Point end, Color backColor)
		{
			System.Collections.Generic.IEnumerable<Point> showingPoints;

			// HitMove checks both ends. HitPointStart and HitUpperLeft check the start only, while
			// HitPointEnd and HitLowerRight check the end only. Any other grip yields no helpers
			// at all.
			switch (hitTestPoints)
			{
				case HitTestPoints.HitMove:
					showingPoints = new[] { start, end };
					break;

				case HitTestPoints.HitPointStart:
					showingPoints = new[] { start };
					break;

				case HitTestPoints.HitPointEnd:
					showingPoints = new[] { end };
					break;

				case HitTestPoints.HitUpperLeft:
					showingPoints = new[] { start };
					break;

				case HitTestPoints.HitLowerRight:
					showingPoints = new[] { end };
					break;

				default:
					yield break;
			}

			var conversionService = Utils.GetService<ConversionService>(ServiceProvider, "ConversionService");
			var maxStep = conversionService.ToDisplayWidth(DefaultLength);

			// Zone depth is the larger of a quarter of the section and the converted
			// DefaultLength. For example, a section 800 wide with maxStep 192 gives 200.
			float maxHDistance = Math.Max((float)sectionViewRect.Width / 4, maxStep);
			float maxVDistance = Math.Max((float)sectionViewRect.Height / 4, maxStep);

			var sectionSize = conversionService.DisplaySizeToDesignSizeWithGridSpacing(sectionViewRect.Size, conversionService.DefaultLengthUnit);
			var sectionRect = new RectangleF(0, 0,
									  sectionSize.Width.ToInches(), sectionSize.Height.ToInches());

			// Points outside the section view are skipped. Rectangle.Contains excludes the right
			// and bottom edges.
			foreach (var showingPoint in showingPoints.Where(sectionViewRect.Contains))
			{
				var helperType = LocationHelperType.None;

				// All comparisons are strict, so a point exactly on an edge gets no flag for that
				// edge. In a narrow section the two zones can overlap, and a point may then get
				// both Left and Right.
				if (showingPoint.X > sectionViewRect.Left && showingPoint.X < sectionViewRect.Left + maxHDistance)
				{
					helperType |= LocationHelperType.Left;
				}
				if (showingPoint.Y > sectionViewRect.Top && showingPoint.Y < sectionViewRect.Top + maxVDistance)
				{
					helperType |= LocationHelperType.Top;
				}
				if (showingPoint.X > sectionViewRect.Right - maxHDistance && showingPoint.X < sectionViewRect.Right)
				{
					helperType |= LocationHelperType.Right;
				}
				if (showingPoint.Y > sectionViewRect.Bottom - maxVDistance && showingPoint.Y < sectionViewRect.Bottom)
				{
					helperType |= LocationHelperType.Bottom;
				}

				// Made relative to the section origin, then converted in the default unit to match
				// sectionRect.
				var topLeft = new Point(showingPoint.X - sectionViewRect.X, showingPoint.Y - sectionViewRect.Y);
				var designPoint = conversionService.DisplayPointToDesignPointWithGridSpacing(topLeft, conversionService.DefaultLengthUnit);

				// The point is carried as zero-size rectangles in both design and display space.
				var helper = new ControlLocationGlyph(helperType)
				{
					CtlRect =
						new RectangleF(new PointF(designPoint.Left.ToInches(), designPoint.Top.ToInches()),
							SizeF.Empty),
					CtlViewRect = new Rectangle(showingPoint, Size.Empty),
					SectionRect = sectionRect,
					SectionViewRect = sectionViewRect,
					BackColor = backColor
				};

				yield return helper;
			}
		}
	}
}
