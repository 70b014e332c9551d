/*
 * Wraps the element factory so every interactive polygon, path, rectangle or anchor is fully
 * transparent (opacity 0) with a pointer cursor. The element draws nothing visible over the report
 * but shows a pointer cursor over its area. View elements pass through unchanged.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal static class SvgInteractivityFactory
    {
        internal static SvgElement CreateInteractiveViewElement(string id, RectangleF bounds)
        {
            return SvgElementFactory.CreateViewElement(id, bounds);
        }

        internal static SvgElement CreateInteractiveAreaElement(string id, PointF[] path)
        {
            var e = SvgElementFactory.CreatePolygonElement(id, path);
            // SetCustomAttribute replaces any existing value, so these two attributes always end
            // up as 0 and pointer.
            e.SetCustomAttribute("opacity", "0");
            e.SetCustomAttribute("cursor", "pointer");
            return e;
        }

        internal static SvgElement CreateInteractiveAreaElement(string id, PathEx path)
        {
            var e = SvgElementFactory.CreatePathElement(id, path);
            e.SetCustomAttribute("opacity", "0");
            e.SetCustomAttribute("cursor", "pointer");
            return e;
        }

        internal static SvgElement CreateInteractiveAreaElement(string id, float x, float y, float width, float height)
        {
            var e = SvgElementFactory.CreateRectElement(id, x, y, width, height);
            e.SetCustomAttribute("opacity", "0");
            e.SetCustomAttribute("cursor", "pointer");
            return e;
        }

        /// <summary>
        /// Opacity set on the anchor also applies to any children added to it, such as the hit
        /// rectangle that UrlGoTo nests inside.
        /// </summary>
        internal static SvgElement CreateInteractiveAnchorElement(string id, string href, string target = null)
        {
            var e = SvgElementFactory.CreateAnchorElement(id, href, target);
            e.SetCustomAttribute("opacity", "0");
            e.SetCustomAttribute("cursor", "pointer");
            return e;
        }
    }
}
