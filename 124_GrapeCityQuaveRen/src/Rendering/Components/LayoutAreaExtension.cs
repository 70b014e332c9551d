/*
 * Provides extension helpers that renderers use on layout areas. They read default border color
 * and rounding, gather the text boxes under an area, find the owning report and take an area's
 * integer bounds. Most of the code works out rounded corners for shapes whose area may be one
 * fragment of a shape split across pages or columns. A corner is rounded only when the fragment is
 * first or last in the right directions. GetCornerRounding is the single place that turns a radius
 * into a clamped size, used by both border drawing and clip paths, with all lengths in twips.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Layout;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal static class LayoutAreaExtension
    {
        #region Border colors

        /// <summary>
        /// Fails with a general Exception rather than returning null when the area exposes no style
        /// evaluator.
        /// </summary>
        public static string GetDefaultBorderColorForArea(this ILayoutArea area)
        {
            var styleEvaluator = area.GetStyle();
            if (styleEvaluator == null)
                throw new Exception("Can't get style evaluator.");
            return styleEvaluator.DefaultBorderColor;
        }

        #endregion
        #region TextBoxes

        /// <summary>
        /// A null area gives an empty sequence. Flatten walks the area and its descendants,
        /// treating null Children as no children, and only areas whose ReportItem is an ITextBox
        /// are kept.
        /// </summary>
        public static IEnumerable<ITextBox> GetTextBoxes(this ILayoutArea area) 
        {
            if (area == null)
                return Enumerable.Empty<ITextBox>();
 
            return area.Flatten(t=>t.Children ?? Enumerable.Empty<ILayoutArea>())
                .Select(a=>a.ReportItem).OfType<ITextBox>();
        }
 
        #endregion
        #region GetReport

        /// <summary>
        /// Resolution order: a section's own report; otherwise the report of its page's body
        /// section. Null is returned when the area, its page or a section-typed body area is
        /// missing.
        /// </summary>
        public static IReport GetReport(this ILayoutArea area) 
        {
            if (area == null)
                return null;
 
            var section = area as ILayoutSection;
            if (section != null)
                return section.Report;
 
            var page = area.Page;
            if (page == null)
                return null;
 
            var bodyArea = page.BodyArea as ILayoutSection;
            return bodyArea == null ? null : bodyArea.Report;
        }
 
        #endregion

        public static Rect<int> Bounds(this ILayoutArea area)
        {
            // Internal areas supply their own integer bounds; any other area has its position and
            // size cast to int.
            var leaf = area as ILayoutAreaInternal;
            return leaf != null ? leaf.Bounds : new Rect<int>((int)area.Left, (int)area.Top, (int)area.Width, (int)area.Height);
        }

        public enum Corner
        {
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft,
        }

        /// <summary>
        /// Returns 0 when the area's content is not owned by a shape; otherwise the default radius
        /// in twips.
        /// </summary>
        public static float GetDefaultRoundingForArea(this ILayoutArea area)
        {
            var shape = area.ContentRange?.Owner as IShape;
            if (shape == null)
                return 0f;
            return shape.RoundingRadius.Default.ToTwips();
        }

        /// <summary>
        /// Returns the radii at the two ends of one border as a SizeF, Width for the start corner
        /// and Height for the end corner. Each border is treated as if rotated to the top. An end
        /// is rounded only when this fragment holds that corner of the whole shape. Size.Empty is
        /// returned when there is no shape, no rounding or an unknown border type.
        /// </summary>
        public static SizeF GetCornerRoundingsForArea(this ILayoutArea area, BorderType border, float defaultRadius)
        {
            var shape = area.ContentRange?.Owner as IShape;
            if (shape == null)
                return Size.Empty;
            if (shape.RoundingRadius == null)
                return Size.Empty;
            var isLast = false;
            var isFirst = false;
            float topLeft, topRight;

            // Top and bottom ends depend on horizontal position, and left and right ends on
            // vertical position. For example, a left border on a fragment that is last vertically
            // but not first gets a bottom-left radius at its start and 0 at its end.
            switch (border)
            {
                case BorderType.Top:
                    isLast |= area.IsLastHorizontally;
                    isFirst |= area.IsFirstHorizontally;
                    topLeft = isFirst ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;
                    topRight = isLast ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0;
                    break;
                case BorderType.Left:
                    isLast |= area.IsLastVertically;
                    isFirst |= area.IsFirstVertically;
                    topLeft = isLast ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0; // after rotation, bottom corner becomes top
                    topRight = isFirst ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;
                    break;
                case BorderType.Right:
                    isLast |= area.IsLastVertically;
                    isFirst |= area.IsFirstVertically;
                    topLeft = isFirst ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0; // after rotation, top corner becomes bottom
                    topRight = isLast ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0;
                    break;
                case BorderType.Bottom:
                    isLast |= area.IsLastHorizontally;
                    isFirst |= area.IsFirstHorizontally;
                    topLeft = isLast ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0; // after rotation, right corner becomes top
                    topRight = isFirst ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0; // after rotation, bottom-left corner becomes top-right
                    break;
                default:
                    return Size.Empty;
            }

            return new SizeF(topLeft, topRight);
        }

        /// <summary>
        /// Picks the corner's radius, uses defaultRadius when it is undefined, then doubles it,
        /// floors it at 0 and caps it at the shape's width and height when those are positive. For
        /// example, an undefined corner with a default of 100 on a shape 150 wide and 400 high
        /// gives 200, then min(150, 200) = 150.
        /// </summary>
        public static float GetCornerRounding(this IShape rectangle, Corner corner, float defaultRadius)
        {
            Length lengthRadius;
            switch (corner)
            {
                case Corner.TopLeft:
                    lengthRadius = rectangle.RoundingRadius.TopLeft;
                    break;
                case Corner.TopRight:
                    lengthRadius = rectangle.RoundingRadius.TopRight;
                    break;
                case Corner.BottomRight:
                    lengthRadius = rectangle.RoundingRadius.BottomRight;
                    break;
                case Corner.BottomLeft:
                    lengthRadius = rectangle.RoundingRadius.BottomLeft;
                    break;
                default:
                    return 0;
            }
            // Doubled because callers use the value as the width and height of an arc's bounding
            // box, that is, a diameter.
            var cornerRadius = (lengthRadius.IsUndefined ? defaultRadius : lengthRadius.ToTwips()) * 2;
            cornerRadius = Math.Max(0, cornerRadius);
            float width, height;
            // A width or height of zero or less skips its cap, so it cannot force the radius to 0.
            if ((width = (float)rectangle.Width.ToTwips()) > 0)
                cornerRadius = Math.Min(width, cornerRadius);
            if ((height = (float)rectangle.Height.ToTwips()) > 0)
                cornerRadius = Math.Min(height, cornerRadius);
            return cornerRadius;
        }

        /// <summary>
        /// Builds the clip path for an area. Sections other than the body clip to the client
        /// rectangle. Areas not owned by a shape get null, and ellipses clip to an inscribed
        /// ellipse. Shapes with no radius at all clip to the rectangle only when their overflow is
        /// Hidden or Scroll, and get null otherwise. Any other shape gets a rounded rectangle.
        /// </summary>
        public static PathEx GetClipPath(this ILayoutArea area, RectangleF clientRect)
        {
            var section = area as ILayoutSection;
            if (section != null && section.SectionType != LayoutPageSectionType.SectionBody)
            {
                var pathEx = new PathEx();
                pathEx.AddRectangle(clientRect);
                return pathEx;
            }
            var shape = area.ContentRange?.Owner as IShape;
            if (shape == null)
                return null;
            if (shape.ShapeStyle == ShapeStyle.Ellipse)
            {
                var pathEx = new PathEx();
                pathEx.AddEllipse(clientRect.Left, clientRect.Top, clientRect.Width, clientRect.Height);
                return pathEx;
            }
            if (shape.RoundingRadius == null)
                return null;
            // With no radius defined for any corner or as a default, the only reason to clip left
            // is hidden or scrollable overflow.
            if (shape.RoundingRadius.TopLeft.IsUndefined && shape.RoundingRadius.TopRight.IsUndefined
                && shape.RoundingRadius.BottomLeft.IsUndefined && shape.RoundingRadius.BottomRight.IsUndefined
                && shape.RoundingRadius.Default.IsUndefined)
            {
                var scrollableItem = area.ContentRange.Owner as IScrollableRectangle;
                if (scrollableItem != null)
                {
                    switch (scrollableItem.Overflow)
                    {
                        case Overflow.Hidden:
                        case Overflow.Scroll:
                            var pathEx = new PathEx();
                            pathEx.AddRectangle(clientRect);
                            return pathEx;
                    }
                }
                return null;
            }
            // The outline is traced clockwise from the top-left, with each arc spanning 90
            // degrees: 180 at top-left, 270 at top-right, 0 at bottom-right, 90 at bottom-left. A
            // corner is rounded only when this fragment holds that outer corner of the shape.
            var graphicsPath = new PathEx();
            var defaultRadius = (float)shape.RoundingRadius.Default.ToTwips();
            var cornerRadius = (area.IsFirstHorizontally && area.IsFirstVertically) ? shape.GetCornerRounding(Corner.TopLeft, defaultRadius) : 0;
            // The zero-length line in the else branch puts the figure's start at the top-left, so
            // the AddLineTo calls below have a point to continue from.
            if (cornerRadius > 0)
                graphicsPath.AddArc(clientRect.Left, clientRect.Top, cornerRadius, cornerRadius, 180, 90);
            else
                graphicsPath.AddLine(new Vector2(clientRect.Left, clientRect.Top), new Vector2(clientRect.Left, clientRect.Top));
            cornerRadius = (area.IsLastHorizontally && area.IsFirstVertically) ? shape.GetCornerRounding(Corner.TopRight, defaultRadius) : 0;
            if (cornerRadius > 0)
                graphicsPath.AddArc(clientRect.Right - cornerRadius, clientRect.Top, cornerRadius, cornerRadius, 270, 90);
            else
                graphicsPath.AddLineTo(new Vector2(clientRect.Right, clientRect.Top));
            cornerRadius = (area.IsLastHorizontally && area.IsLastVertically) ? shape.GetCornerRounding(Corner.BottomRight, defaultRadius) : 0;
            if (cornerRadius > 0)
                graphicsPath.AddArc(clientRect.Right - cornerRadius, clientRect.Bottom - cornerRadius, cornerRadius, cornerRadius, 0, 90);
            else
                graphicsPath.AddLineTo(new Vector2(clientRect.Right, clientRect.Bottom));
            cornerRadius = (area.IsFirstHorizontally && area.IsLastVertically) ? shape.GetCornerRounding(Corner.BottomLeft, defaultRadius) : 0;
            if (cornerRadius > 0)
                graphicsPath.AddArc(clientRect.Left, clientRect.Bottom - cornerRadius, cornerRadius, cornerRadius, 90, 90);
            else
                graphicsPath.AddLineTo(new Vector2(clientRect.Left, clientRect.Bottom));
            // Closing joins the bottom-left back to the starting top-left corner.
            graphicsPath.CloseFigure();
            return graphicsPath;
        }
    }
}
