/*
 * Builds bare SVG view, rect, path, polygon and anchor elements with IDs, geometry and default
 * fill attributes. Numbers written into attribute text use the invariant culture with at most two
 * decimals, so the output does not depend on the machine locale. Shapes come out transparent with
 * even-odd fill, which leaves styling such as opacity to callers like the interactivity factory.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Text;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Documents.Svg;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal
{
    internal static class SvgElementFactory
    {
        /// <summary>
        /// The name is XML-escaped before it becomes the ID. Example: bounds (10, 20.456, 100,
        /// 50.5) yield the viewBox "10 20.46 100 50.5".
        /// </summary>
        internal static SvgCustomElement CreateViewElement(string name, RectangleF bounds, string @namespace = "http://www.w3.org/2000/svg")
        {
            return new SvgCustomElement("view", @namespace)
            {
                ID = SecurityElement.Escape(name),
                CustomAttributes = new List<SvgCustomAttribute>
                {
                    new SvgCustomAttribute("viewBox",
                        $"{bounds.X.ToString("0.##", CultureInfo.InvariantCulture)} {bounds.Y.ToString("0.##", CultureInfo.InvariantCulture)} {bounds.Width.ToString("0.##", CultureInfo.InvariantCulture)} {bounds.Height.ToString("0.##", CultureInfo.InvariantCulture)}", null),
                }
            };
        }

        /// <summary>
        /// Coordinates are wrapped in SvgLength values, and all of them default to zero.
        /// </summary>
        internal static SvgRectElement CreateRectElement(string id, float x = 0f, float y = 0f, float width = 0f, float height = 0f)
        {
            return new SvgRectElement
            {
                ID = id,
                X = new SvgLength(x),
                Y = new SvgLength(y),
                Width = new SvgLength(width),
                Height = new SvgLength(height),
            };
        }

        internal static SvgCustomElement CreatePathElement(string id, PathEx path, string @namespace = "http://www.w3.org/2000/svg")
        {
            var e = new SvgCustomElement("path", @namespace)
            {
                ID = id,
            };
            // If the path text is blank, SetCustomAttribute skips it and the element gets no d
            // attribute.
            e.SetCustomAttribute("d", path.ToString());
            e.SetCustomAttribute("fill", "transparent");
            e.SetCustomAttribute("fill-rule", "evenodd");
            return e;
        }

        internal static SvgCustomElement CreatePolygonElement(string id, PointF[] path, string @namespace = "http://www.w3.org/2000/svg")
        {
            var e = new SvgCustomElement("polygon", @namespace)
            {
                ID = id,
            };
            // Points are written as space-separated x,y pairs: (1.5, 2) and (3.333, 4) give "1.5,2
            // 3.33,4". An empty array yields an empty string, so no points attribute is set.
            var p = new StringBuilder();

            for (int i = 0; i < path.Length; i++)
            {
                if (i > 0)
                    p.Append(' ');
                p.Append(path[i].X.ToString("0.##", CultureInfo.InvariantCulture));
                p.Append(',');
                p.Append(path[i].Y.ToString("0.##", CultureInfo.InvariantCulture));
            }

            e.SetCustomAttribute("points", p.ToString());
            e.SetCustomAttribute("fill", "transparent");
            e.SetCustomAttribute("fill-rule", "evenodd");
            return e;
        }

        internal static SvgAnchorElement CreateAnchorElement(string id, string href, string target = null)
        {
            var e = new SvgAnchorElement
            {
                ID = id,
            };
            // href and target are set only when they are non-blank, so the anchor can end up
            // carrying no link.
            if (!string.IsNullOrWhiteSpace(href))
                e.SetCustomAttribute("href", href);
            if (!string.IsNullOrWhiteSpace(target))
                e.SetCustomAttribute("target", target);
            return e;
        }
    }
}
