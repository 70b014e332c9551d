/*
 * Extension helpers that answer layout questions about an area: its default border colour, the
 * text boxes beneath it, its integer bounds and its report. They also shape the rounded corners of
 * rectangle-like report items. GetCornerRounding turns one corner's radius into a clamped size.
 * GetCornerRoundingsForArea and GetClipPath use it only for corners where the area lies first or
 * last along both axes, so a shape that spans several areas is rounded only on its outer corners.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class LayoutAreaExtensions
	{
		/// <summary>
		/// Fails loudly instead of returning null when no style evaluator can be obtained for the
		/// area.
		/// </summary>
		public static string GetDefaultBorderColorForArea(this ILayoutArea area)
		{
			var styleEvaluator = LayoutAreaExtensionsPublic.GetStyle(area);
			if (styleEvaluator == null)
				throw new Exception("Can't get style evaluator.");
			return styleEvaluator.DefaultBorderColor;
		}

		public static IEnumerable<ITextBox> GetTextBoxes(this ILayoutArea area)
		{
			// A null area gives an empty sequence. Flatten walks the whole subtree, treating a
			// null Children as a leaf, and only report items that are text boxes are kept.
			return area == null
				? Enumerable.Empty<ITextBox>()
				: area.Flatten(t => t.Children ?? Enumerable.Empty<ILayoutArea>())
					  .Select(t => t.ReportItem)
					  .OfType<ITextBox>();
		}

		public static Rect<int> Bounds(this ILayoutArea area)
		{
			// Interactive areas supply their own bounds. Any other area has its float coordinates
			// truncated by the casts, so a Left of 10.9 becomes 10.
			return area is InteractiveLayoutArea
				? ((InteractiveLayoutArea)area).Bounds
				: new Rect<int>((int)area.Left, (int)area.Top, (int)area.Width, (int)area.Height);
		}

		/// <summary>
		/// The loop body returns on every path, so it runs at most once. A section answers
		/// directly; otherwise the report comes from the page's body area, and the result is null
		/// if there is no page or the body area is not a section.
		/// </summary>
		public static IReport GetReport(this ILayoutArea area)
		{
			while (area != null)
			{
				var section = area as ILayoutSection;
				if (section != null)
				{
					return section.Report;
				}

				var page = area.Page;
				if (page == null)
				{
					return null;
				}

				var bodyArea = page.BodyArea as ILayoutSection;
				if (bodyArea == null)
				{
					return null;
				}

				return bodyArea.Report;
			}

			return null;
		}

		public static float GetDefaultRoundingForArea(this ILayoutArea area)
		{
			// With no content range, or an owner that is not a shape, there is no rounding.
			var shape = area.ContentRange?.Owner as IShape;
			return shape == null ? 0f : shape.RoundingRadius.Default.ToTwips();
		}

		public enum Corner
		{
			TopLeft,
			TopRight,
			BottomRight,
			BottomLeft,
		}

		/// <summary>
		/// Returns a corner size in twips. An undefined corner falls back to defaultRadius. The
		/// radius is then doubled, floored at zero, and capped by the shape's width and height
		/// whenever they are positive. For example, a radius of 200 on a shape 300 wide and 1000
		/// tall gives 400, which is capped to 300.
		/// </summary>
		public static float GetCornerRounding(this IShape rectangle, Corner corner, float defaultRadius)
		{
			Length radius;

			switch (corner)
			{
				case Corner.TopLeft:
					radius = rectangle.RoundingRadius.TopLeft;
					break;
				case Corner.TopRight:
					radius = rectangle.RoundingRadius.TopRight;
					break;
				case Corner.BottomRight:
					radius = rectangle.RoundingRadius.BottomRight;
					break;
				case Corner.BottomLeft:
					radius = rectangle.RoundingRadius.BottomLeft;
					break;
				// Any value outside the four named corners gets no rounding.
				default:
					return 0f;
			}

			var actualRadius = radius.IsUndefined ? defaultRadius : radius.ToTwips();
			var limit = actualRadius * 2; // It's too much when radius > width/2 or height/2, so make it twice as large, as we do it with width and height
			var result = limit;
			result = Math.Max(0, result);

			var xlimit = rectangle.Width.ToTwips();

			if (xlimit > 0)
			{
				result = Math.Min(xlimit, result);
			}

			var ylimit = rectangle.Height.ToTwips();

			if (ylimit > 0)
			{
				result = Math.Min(ylimit, result);
			}

			return result;
		}

		/// <summary>
		/// Gives the rounding sizes at the two ends of one border side, in clockwise order. For Top
		/// that is (top-left, top-right); for Bottom it is (bottom-right, bottom-left). An end
		/// counts only if the area is the first or last piece along that side's direction;
		/// otherwise that end is 0.
		/// </summary>
		public static SizeF GetCornerRoundingsForArea(this ILayoutArea area, BorderType border, float defaultRadius)
		{
			var shape = area.ContentRange?.Owner as IShape;

			if (shape == null)
			{
				return SizeF.Empty;
			}

			var rounding = shape.RoundingRadius;

			if (rounding == null)
			{
				return SizeF.Empty;
			}

			// Both flags start false, so each |= below simply copies the area's position flag.
			bool lastX = false, firstX = false;

			float x, y;

			switch (border)
			{
				case BorderType.Top:
					lastX |= area.IsLastHorizontally;
					firstX |= area.IsFirstHorizontally;
					x = firstX ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;
					y = lastX ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0;
					break;

				case BorderType.Left:
					lastX |= area.IsLastVertically;
					firstX |= area.IsFirstVertically;
					x = lastX ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0;
					y = firstX ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;
					break;

				case BorderType.Right:
					lastX |= area.IsLastVertically;
					firstX |= area.IsFirstVertically;
					x = firstX ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0;
					y = lastX ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0;
					break;

				case BorderType.Bottom:
					lastX |= area.IsLastHorizontally;
					firstX |= area.IsFirstHorizontally;
					x = lastX ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0;
					y = firstX ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0;
					break;

				default:
					return SizeF.Empty;
			}

			return new SizeF(x, y);
		}

		/// <summary>
		/// Non-body sections clip to the whole client rectangle, and ellipse shapes clip to the
		/// inscribed ellipse. The result is null when there is no shape, or when no radius at all
		/// is defined.
		/// </summary>
		public static PathEx GetClipPath(this ILayoutArea area, RectangleF clientRect)
		{
			if (area is ILayoutSection)
			{
				var sectionArea = (ILayoutSection)area;

				if (sectionArea.SectionType != LayoutPageSectionType.SectionBody)
				{
					var clippingRect = new PathEx();
					clippingRect.AddRectangle(clientRect);

					return clippingRect;
				}
			}

			var shape = area.ContentRange?.Owner as IShape;

			if (shape == null)
			{
				return null;
			}

			if (shape.ShapeStyle == ShapeStyle.Ellipse)
			{
				var ellipsePath = new PathEx();
				ellipsePath.AddEllipse(clientRect.Left, clientRect.Top, clientRect.Width, clientRect.Height);
				return ellipsePath;
			}

			if (shape.RoundingRadius == null)
			{
				return null;
			}

			if (shape.RoundingRadius.TopLeft.IsUndefined
				&& shape.RoundingRadius.TopRight.IsUndefined
				&& shape.RoundingRadius.BottomLeft.IsUndefined
				&& shape.RoundingRadius.BottomRight.IsUndefined
				&& shape.RoundingRadius.Default.IsUndefined)
			{
				return null;
			}

			var clippingPath = new PathEx();
			var defaultRadius = shape.RoundingRadius.Default.ToTwips();

			// A corner is rounded only when the area touches both of that corner's outer edges.
			var leftTopRadius = area.IsFirstHorizontally && area.IsFirstVertically ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;

			if (leftTopRadius > 0)
				clippingPath.AddArc(clientRect.Left, clientRect.Top, leftTopRadius, leftTopRadius, 180, 90);
			else
				clippingPath.AddLine(new System.Numerics.Vector2(clientRect.Left, clientRect.Top), new System.Numerics.Vector2(clientRect.Left, clientRect.Top));

			var rightTopRadius = area.IsLastHorizontally && area.IsFirstVertically ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0;

			if (rightTopRadius > 0)
				clippingPath.AddArc(clientRect.Right - rightTopRadius, clientRect.Top, rightTopRadius, rightTopRadius, 270, 90);
			else
				clippingPath.AddLineTo(new System.Numerics.Vector2(clientRect.Right, clientRect.Top));

			var rightBottomRadius = area.IsLastHorizontally && area.IsLastVertically ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0;

			if (rightBottomRadius > 0)
				clippingPath.AddArc(clientRect.Right - rightBottomRadius, clientRect.Bottom - rightBottomRadius, rightBottomRadius, rightBottomRadius, 0, 90);
			else
				clippingPath.AddLineTo(new System.Numerics.Vector2(clientRect.Right, clientRect.Bottom));

			var leftBottomRadius = area.IsFirstHorizontally && area.IsLastVertically ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0;

			if (leftBottomRadius > 0)
				clippingPath.AddArc(clientRect.Left, clientRect.Bottom - leftBottomRadius, leftBottomRadius, leftBottomRadius, 90, 90);
			else
				clippingPath.AddLineTo(new System.Numerics.Vector2(clientRect.Left, clientRect.Bottom));

			// Closing the figure joins the bottom-left corner back to the starting point.
			clippingPath.CloseFigure();
			return clippingPath;
		}
	}
}
