using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static partial class FrameRenderer
    {
        /// <summary>
        /// Draws the border of an area. An ellipse shape gets one ring, and four alike line sides
        /// without rounding one rectangle. Otherwise alike line sides that meet are joined into one
        /// polyline, and every other side is drawn on its own, clipped to its zone where it meets a
        /// side drawn differently. Sides without width (seams of a split area) are not drawn.
        /// </summary>
        private static void RenderAreaLines(IDrawingCanvas canvas, ILayoutArea area, IStyle style, RectangleF areaRect)
        {
            var edges = new[] { BorderType.Top, BorderType.Left, BorderType.Bottom, BorderType.Right }
                .Select(side => PrepareForPainting(side, StyleParsers.ParseBorderStyle(StyleExtensions.GetBorderStyle(style, side, StyleExtensions.GetDefaultBorderStyle(style))), style, area))
                .ToArray();
            BorderEdge2 top = edges[0], left = edges[1], bottom = edges[2], right = edges[3];
            var visible = edges.Where(e => e.Width > 0 && e.Style != BorderDrawingStyle.None).ToArray();
            if (visible.Length == 0)
                return;

            if (area.ContentRange?.Owner is IShape shape && shape.ShapeStyle == ShapeStyle.Ellipse)
            {
                DrawBorderEllipse(canvas, visible[0].Width, visible[0].Style, visible[0].Color, areaRect);
                return;
            }

            bool rounded = edges.Any(e => e.Radius.Width > 0 || e.Radius.Height > 0);
            if (!rounded && visible.Length == 4 && IsLineStyle(top.Style) && edges.All(e => e.Equals(top)))
            {
                DrawBorderRectangle(canvas, top.Width, top.Style, top.Color, areaRect);
                return;
            }

            // The outer bounds reach half of each side's width outside the border line, the inner
            // bounds half of it inside.
            var clientRect = RectangleF.FromLTRB(areaRect.Left - left.Width / 2, areaRect.Top - top.Width / 2, areaRect.Right + right.Width / 2, areaRect.Bottom + bottom.Width / 2);
            var displayRect = RectangleF.FromLTRB(areaRect.Left + left.Width / 2, areaRect.Top + top.Width / 2, areaRect.Right - right.Width / 2, areaRect.Bottom - bottom.Width / 2);

            var grouped = new BorderEdge2[0];
            if (!rounded)
            {
                foreach (var alike in visible.Where(e => IsLineStyle(e.Style)).GroupBy(e => e))
                {
                    var group = JoinableGroup(alike.ToArray());
                    if (group == null)
                        continue;

                    var others = visible.Where(e => !group.Any(g => ReferenceEquals(g, e))).ToArray();
                    if (group.Length == 2 && group[0].Width > 5 && others.Any(o => group.Any(g => IsNeedToAdaptPaddingZone(o, g))))
                        canvas.WithClip(GetClipPoints(group[0], group[1], clientRect, displayRect),
                            () => RenderSpecifiedSidesAsGroup(canvas, group, bottom, right, top, left, areaRect, clientRect));
                    else
                        RenderSpecifiedSidesAsGroup(canvas, group, bottom, right, top, left, areaRect, clientRect);
                    grouped = grouped.Concat(group).ToArray();
                }
            }

            foreach (var edge in visible.Where(e => !grouped.Any(g => ReferenceEquals(g, e))))
            {
                RenderSpecifiedSidesForStyle(canvas, edge, areaRect, clientRect, displayRect,
                    visible.Where(e => !ReferenceEquals(e, edge)), rounded);
            }
        }

        /// <summary>
        /// Three alike sides always join; two only when they meet, in the order the group drawing
        /// takes them (Top+Left, Bottom+Right, Bottom+Left, Right+Top). Anything else gives null.
        /// </summary>
        private static BorderEdge2[] JoinableGroup(BorderEdge2[] alike)
        {
            if (alike.Length == 3)
                return alike;
            if (alike.Length != 2)
                return null;

            var pairs = new[]
            {
                new[] { BorderType.Top, BorderType.Left }, new[] { BorderType.Bottom, BorderType.Right },
                new[] { BorderType.Bottom, BorderType.Left }, new[] { BorderType.Right, BorderType.Top },
            };
            foreach (var pair in pairs)
            {
                var first = alike.FirstOrDefault(e => e.Position == pair[0]);
                var second = alike.FirstOrDefault(e => e.Position == pair[1]);
                if (first != null && second != null)
                    return new[] { first, second };
            }

            return null;
        }
    }
}
