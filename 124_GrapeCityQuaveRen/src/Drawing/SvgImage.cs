/*
 * Turns an SVG string into a list of drawing actions and replays that list on an IDrawingCanvas.
 * Compile loads the XML and indexes the elements under defs by id. It then yields one closure for
 * each path or circle that is a direct child of the root. Attribute parsing and scaling happen at
 * compile time, while pens and brushes are created on each draw and disposed right after. Draw
 * runs Compile only on its first call and caches the result, so the reader is read once.
 * CreateBrush turns a fill value into a solid brush or, through the defs index, into a radial
 * gradient brush.
 */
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

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// Represents compiled svg document. 
    /// For now only supports svg elements: defs, radialGradient, path and circle.
    /// </summary>
    internal class SvgImage
    {
        /// <summary>
        /// Read to the end by the first Compile, so later draws rely on the cached sequence.
        /// </summary>
        private readonly XmlReader _reader;
        /// <summary>
        /// Multiplier for coordinates, radii and stroke widths; the value 1 skips every scaling
        /// branch.
        /// </summary>
        private readonly float _scale;

        /// <summary>
        /// For example, scale 2 turns a circle with r=5 into r=10 and its default stroke width of 1
        /// into 2.
        /// </summary>
        public static SvgImage FromString(string svg, float scale = 1f)
        {
            return new SvgImage(XmlReader.Create(new StringReader(svg)), scale);
        }

        private SvgImage(XmlReader reader, float scale = 1f)
        {
            _reader = reader;
            _scale = scale;
        }

        /// <summary>
        /// Null until the first Draw; after that it holds the materialized closures.
        /// </summary>
        private IEnumerable<Action<IDrawingCanvas>> _drawSequence;

        /// <summary>
        /// Draws svg image using specified graphic.
        /// </summary>
        /// <param name="canvas">Graphic object to draw.</param>
        public void Draw(IDrawingCanvas canvas)
        {
            // Compile is a lazy iterator, so ToList runs it through once; re-enumerating it on
            // each Draw would load the document again from an already-read reader.
            if (_drawSequence == null)
                _drawSequence = Compile().ToList();

            foreach (var drawElement in _drawSequence)
                drawElement(canvas);
        }

        private IEnumerable<Action<IDrawingCanvas>> Compile()
        {
            var xdoc = XDocument.Load(_reader);
            var resources = new Dictionary<string, XElement>();
            // Only defs elements directly under the root are indexed.
            var defs = xdoc.Root.Elements().Where(e => e.Name.LocalName == "defs");
            if (defs != null)
                foreach (var element in defs.Elements())
                {
                    // Elements without an id cannot be referenced and are skipped; a repeated id
                    // replaces the earlier element.
                    if (element.Attribute("id") != null)
                        resources[element.Attribute("id").Value] = element;
                }

            // Only direct children of the root are drawn.
            foreach (var xelement in xdoc.Root.Elements())
            {
                if (xelement.Name.LocalName == "path")
                {
                    var fillAttr = xelement.Attribute("fill");
                    // A path without a d attribute throws here, during the first Draw.
                    var pathStr = xelement.Attribute("d").Value;
                    var path = PathBuilder.FromString(pathStr);
                    var strokeAttr = xelement.Attribute("stroke");
                    // A missing stroke becomes Transparent, which the draw closure treats as no
                    // pen.
                    var stroke = strokeAttr != null ? strokeAttr.Value.ToColor() : Color.Transparent;
                    
                    var strokeWidthAttr = xelement.Attribute("stroke-width");
                    // The width defaults to 1 and is parsed with the invariant culture, so "1.5"
                    // reads the same under any locale.
                    var strokeWidth = strokeWidthAttr != null ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture) : 1;
                    if (_scale != 1f)
                    {
                        strokeWidth *= _scale;
                        // The path is transformed once here, so the closure captures
                        // already-scaled geometry and bounds.
                        path.Transform(Matrix3x2.CreateScale(_scale));
                    }
                    yield return context =>
                    {
                        // Bounds are taken from the scaled path on each draw and position an
                        // objectBoundingBox gradient; the pen or the brush may be null.
                        using (var pen = stroke != Color.Transparent ? context.CreatePen(stroke, strokeWidth) : null)
                        using (var brush = CreateBrush(context, fillAttr?.Value, path.GetBounds(), resources))
                            context.DrawAndFillPath(pen, brush, path);
                    };
                }
                else if (xelement.Name.LocalName == "circle")
                {
                    // cx, cy and r are required; a missing one throws during compilation.
                    var cx = float.Parse(xelement.Attribute("cx").Value, CultureInfo.InvariantCulture);
                    var cy = float.Parse(xelement.Attribute("cy").Value, CultureInfo.InvariantCulture);
                    var r = float.Parse(xelement.Attribute("r").Value, CultureInfo.InvariantCulture);
                    var strokeAttr = xelement.Attribute("stroke");
                    var stroke = strokeAttr != null ? strokeAttr.Value.ToColor() : Color.Transparent;
                    
                    var fillAttr = xelement.Attribute("fill");
                    var strokeWidthAttr = xelement.Attribute("stroke-width");
                    var strokeWidth = strokeWidthAttr != null ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture) : 1;
                    if (_scale != 1f)
                    {
                        strokeWidth *= _scale;
                        
                        cx *= _scale;
                        cy *= _scale;
                        r *= _scale;
                    }

                    yield return context =>
                    {
                        // Bounding square from centre and radius: cx=50, cy=40, r=10 gives (40,
                        // 30, 20, 20).
                        var rect = new RectangleF(cx - r, cy - r, r*2, r*2);
                        // Fill is drawn before the stroke so that the outline ends up on top; each
                        // step is skipped when its tool is null.
                        using (var brush = CreateBrush(context, fillAttr?.Value, rect, resources))
                        {
                            if (brush != null)
                                context.FillEllipse(brush, rect);
                        }
                        using (var pen = stroke != Color.Transparent ? context.CreatePen(stroke, strokeWidth) : null)
                        {
                            if (pen != null)
                                context.DrawEllipse(pen, rect);
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Creates brush from specified fill attribute, path and resources.
        /// </summary>
        /// <param name="drawingCanvas">Graphic object.</param>
        /// <param name="fillAttr">Fill attribute.</param>
        /// <param name="bounds">Bounds.</param>
        /// <param name="resources">Resources.</param>
        /// <returns>Created brush or <c>Nothing</c>.</returns>
        private BrushEx CreateBrush(IDrawingCanvas drawingCanvas, string fillAttr, RectangleF bounds, IDictionary<string, XElement> resources)
        {
            if (fillAttr != null)
            {
                // Only url(#id) references that resolve to a radialGradient produce a brush;
                // unknown ids and other element kinds fall through to null.
                if (fillAttr.StartsWith("url(#"))
                {
                    // Drops the five-character url(# prefix and trailing parentheses: url(#g1)
                    // yields g1.
                    var id = fillAttr.Substring(5).TrimEnd(')');
                    if (resources.TryGetValue(id, out XElement element))
                    {
                        if (element.Name.LocalName == "radialGradient")
                        {
                            // Gradient cx and cy are offsets from the shape's bounds unless
                            // gradientUnits is userSpaceOnUse, in which case they are measured
                            // from (0, 0).
                            var origin = bounds.Location;
                            if (element.Attribute("gradientUnits")?.Value == "userSpaceOnUse")
                                origin = PointF.Empty;
                            
                            // By default the ellipse is centred on the bounds and its radii fit
                            // them: bounds (10, 20, 40, 60) give centre (30, 50) and radii 20 and
                            // 30.
                            var cx = bounds.X + bounds.Width / 2f;
                            var cy = bounds.Y + bounds.Height / 2f;
                            var rx = bounds.Width / 2f;
                            var ry = bounds.Height / 2f;
                            if (element.Attribute("cx") != null)
                                cx = origin.X + float.Parse(
                                    element.Attribute("cx").Value,
                                    CultureInfo.InvariantCulture);
                            if (element.Attribute("cy") != null)
                                cy = origin.Y + float.Parse(
                                    element.Attribute("cy").Value,
                                    CultureInfo.InvariantCulture);
                            // An explicit r makes the gradient circular and overrides both default
                            // radii.
                            if (element.Attribute("r") != null)
                                rx = ry = float.Parse(element.Attribute("r").Value, CultureInfo.InvariantCulture);

                            var innerColor = Color.Empty;
                            var outerColor = Color.Empty;
                            // Only the first and last stops matter: the first sets the inner color
                            // and every stop overwrites the outer one. With no stops both colors
                            // stay Empty, and a stop lacking stop-color throws.
                            foreach (var stop in element.Elements())
                                if (stop.Name.LocalName == "stop")
                                {
                                    var color = stop.Attribute("stop-color").Value.ToColor();
                                    if (innerColor.IsEmpty)
                                        innerColor = color;
                                    outerColor = color;
                                }

                            // Only values taken from attributes are scaled, because the defaults
                            // come from bounds that are already scaled with the shape. With origin
                            // X 10, cx="5" and scale 2, cx goes from 15 to 10 + 5 * 2 = 20.
                            if (_scale != 1f)
                            {
                                if (element.Attribute("cx") != null)
                                    cx = origin.X + (cx - origin.X) * _scale;
                                if (element.Attribute("cy") != null)
                                    cy = origin.Y + (cy - origin.Y) * _scale;
                                if (element.Attribute("r") != null)
                                {
                                    rx *= _scale;
                                    ry *= _scale;
                                }
                            }

                            return drawingCanvas.CreateRadialGradientBrush(new PointF(cx, cy), rx, ry, innerColor,
                                outerColor);
                        }
                    }
                }
                else
                {
                    var color = fillAttr.ToColor();
                    // A color with zero alpha yields no brush, so the shape is left unfilled.
                    if (color.A != 0)
                        return drawingCanvas.CreateSolidBrush(color);
                }
            }

            // Null means no fill; the circle closure skips filling, and the path closure passes
            // null on to DrawAndFillPath.
            return null;
        }
    }
}
