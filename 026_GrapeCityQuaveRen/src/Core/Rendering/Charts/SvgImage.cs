/*
 * Renders a small subset of SVG onto an IDrawingCanvas. Only path and circle elements that are
 * direct children of the root are drawn. Only radial gradients from top-level defs are supported.
 * The XML is parsed on the first Draw call into a list of closures. Each closure already holds
 * parsed, scaled geometry and colors, so later Draw calls only replay them on the given canvas.
 * The scale factor is applied once during parsing: to coordinates, radii and stroke widths, and to
 * gradient values in CreateBrush.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Xml;
using System.Xml.Linq;
using XElOrNull = System.Xml.Linq.XElement;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class SvgImage
    {
        public static SvgImage FromString(string svg, float scale = 1f)
        {
            // The reader is not read until the first Draw, so malformed markup surfaces then
            // rather than here.
            return new SvgImage(System.Xml.XmlReader.Create(new StringReader(svg)), scale);
        }

        private readonly XmlReader svgReader;
        private readonly float scaleFactor;

        private SvgImage(System.Xml.XmlReader reader, float scale = 1f)
        {
            svgReader = reader;
            scaleFactor = scale;
        }

        /// <summary>
        /// Null until the first Draw. After that it caches the closures, because the XmlReader can
        /// be consumed only once.
        /// </summary>
        private IEnumerable<System.Action<IDrawingCanvas>> drawActions;

        public void Draw(IDrawingCanvas canvas)
        {
            // ToList forces the lazy iterator to run completely a single time. Without it, each
            // Draw would re-enumerate CreateDrawActions and reload an already-consumed reader.
            foreach (var dr in drawActions ?? (drawActions = CreateDrawActions().ToList()))
                dr(canvas);
        }

        private IEnumerable<System.Action<IDrawingCanvas>> CreateDrawActions()
        {
            var doc = System.Xml.Linq.XDocument.Load(svgReader);

            var resources = new Dictionary<string, System.Xml.Linq.XElement>();
            // Gradient lookup covers only defs children that carry an id. If an id appears twice,
            // the later element replaces the earlier one.
            foreach (var defs in doc.Root.Elements().Where(e => e.Name.LocalName == "defs"))
                foreach (var def in defs.Elements())
                    if (def.Attribute("id") != null)
                        resources[def.Attribute("id").Value] = def;

            // Any element other than path or circle, including groups and their children, produces
            // no action.
            foreach (var el in doc.Root.Elements())
            {
                if (el.Name.LocalName == "path")
                {
                    var stroke = el.Attribute("stroke");
                    var fillAttr = el.Attribute("fill");
                    var path = PathParser.FromString(el.Attribute("d").Value);
                    var strokeWidthAttr = el.Attribute("stroke-width");
                    // Transparent marks "no stroke", so the closure later creates no pen for this
                    // element.
                    var clr = stroke != null ? stroke.Value.ToColor() : Color.Transparent;
                    // Without a stroke-width attribute the width defaults to 1 unit, and it is
                    // then scaled like the geometry.
                    float strokeWidth = strokeWidthAttr != null ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture) : 1f;

                    if (scaleFactor != 1)
                    {
                        strokeWidth *= scaleFactor;
                        // The path is transformed in place once, here, so the bounds later passed
                        // to CreateBrush are already in scaled units.
                        path.Transform(System.Numerics.Matrix3x2.CreateScale(scaleFactor));
                    }

                    // Pen and brush are created per Draw call on the target canvas and disposed
                    // right after drawing. Either may be null when the element has no stroke or no
                    // usable fill.
                    yield return canvas =>
                    {
                        using (var pen = clr != Color.Transparent ? canvas.CreatePen(clr, strokeWidth) : null)
                        using (var brush = CreateBrush(canvas, fillAttr?.Value, path.GetBounds(), resources))
                        {
                            canvas.DrawAndFillPath(pen, brush, path);
                        }
                    };
                    continue;
                }

                // Circles follow the same stroke and fill rules as paths, but the fill and the
                // outline are drawn as separate calls.
                if (el.Name.LocalName == "circle")
                {
                    float cx = float.Parse(el.Attribute("cx").Value, CultureInfo.InvariantCulture);
                    float cy = float.Parse(el.Attribute("cy").Value, CultureInfo.InvariantCulture);
                    float r = float.Parse(el.Attribute("r").Value, CultureInfo.InvariantCulture);
                    var stroke = el.Attribute("stroke");
                    var fillAttr = el.Attribute("fill");
                    var strokeWidthAttr = el.Attribute("stroke-width");
                    var clr = stroke != null ? stroke.Value.ToColor() : Color.Transparent;
                    float strokeWidth = strokeWidthAttr != null ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture) : 1f;

                    if (scaleFactor != 1f)
                    {
                        strokeWidth *= scaleFactor;
                        cx *= scaleFactor;
                        cy *= scaleFactor;
                        // For example, cx = 10 and r = 4 at scale 2 become cx = 20 and r = 8, so
                        // the bounding rectangle starts at x = 12 with width 16.
                        r *= scaleFactor;
                    }

                    yield return canvas =>
                    {
                        float x = cx - r, y = cy - r, width = r * 2f, height = r * 2f;
                        var rect = new RectangleF(x, y, width, height);
                        using (var brush = CreateBrush(canvas, fillAttr?.Value, rect, resources))
                        {
                            // Fill happens before the outline, so the stroke is drawn over the
                            // filled area.
                            if (brush != null)
                                canvas.FillEllipse(brush, rect);
                        }
                        using (var pen = clr != Color.Transparent ? canvas.CreatePen(clr, strokeWidth) : null)
                        {
                            if (pen != null)
                                canvas.DrawEllipse(pen, rect);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Returns null for a missing fill, for a colour whose alpha is 0, for a gradient id that
        /// is not in the resources, and for any referenced element that is not a radialGradient.
        /// </summary>
        private BrushEx CreateBrush(IDrawingCanvas drawingCanvas, string fillAttr, RectangleF bounds, IDictionary<string, XElOrNull> resources)
        {
            if (fillAttr == null)
                return null;

            if (!fillAttr.StartsWith("url(#"))
            {
                var color = fillAttr.ToColor();
                if (color.A != 0)
                    return drawingCanvas.CreateSolidBrush(color);
            }
            else
            {
                // Removes the leading "url(#" and any trailing parentheses, so "url(#g1)" gives
                // the id "g1".
                string id = fillAttr.Substring(5).TrimEnd(')');
                if (resources.TryGetValue(id, out var grad))
                    if (grad.Name.LocalName == "radialGradient")
                    {                        
                        var basePt = bounds.Location;                        
                        // With userSpaceOnUse the gradient coordinates are absolute, so they are
                        // not offset by the shape's bounds.
                        if (grad.Attribute("gradientUnits")?.Value == "userSpaceOnUse")
                            basePt = PointF.Empty;
                        // These defaults centre the gradient on the bounds with the half-width and
                        // half-height as radii. They come from already-scaled bounds and are not
                        // scaled again below.
                        float cx = bounds.X + bounds.Width / 2, cy = bounds.Y + bounds.Height / 2, rx = bounds.Width / 2, ry = bounds.Height / 2;

                        if (grad.Attribute("cx") != null)
                            cx = basePt.X + float.Parse(grad.Attribute("cx").Value, CultureInfo.InvariantCulture);
                        if (grad.Attribute("cy") != null)
                            cy = basePt.Y + float.Parse(grad.Attribute("cy").Value, CultureInfo.InvariantCulture);
                        if (grad.Attribute("r") != null)
                            rx = ry = float.Parse(grad.Attribute("r").Value, CultureInfo.InvariantCulture);

                        Color innerColor = Color.Empty, outerColor = Color.Empty;
                        // The first stop gives the inner colour and the last stop gives the outer
                        // colour. Stops in between are ignored, and with no stops both colours
                        // stay Color.Empty.
                        foreach (var stop in grad.Elements())
                            if (stop.Name.LocalName == "stop")
                            {
                                var color = stop.Attribute("stop-color").Value.ToColor();
                                if (innerColor.IsEmpty)
                                    innerColor = color;
                                outerColor = color;
                            }

                        // The path bounds are already scaled, but the gradient attributes are raw,
                        // so only the values taken from them are scaled here.
                        if (scaleFactor != 1)
                        {
                            if (grad.Attribute("cx") != null)
                                cx = basePt.X + (cx - basePt.X) * scaleFactor;
                            if (grad.Attribute("cy") != null)
                                cy = basePt.Y + (cy - basePt.Y) * scaleFactor;
                            if (grad.Attribute("r") != null)
                            {
                                rx *= scaleFactor;
                                ry *= scaleFactor;
                            }
                        }

                        return drawingCanvas.CreateRadialGradientBrush(new PointF(cx, cy), rx, ry, innerColor, outerColor);
                    }
            }

            return null;
        }
    }
}
