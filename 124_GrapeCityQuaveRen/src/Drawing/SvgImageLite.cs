/*
 * Draws a small subset of SVG on an IDrawingCanvas. On the first Draw, the stored SVG text is
 * parsed into a list of drawing actions, which later Draw calls reuse. Only path and circle
 * elements that are direct children of the root produce actions. Children of the root's defs
 * elements that have an id are collected so that fill="url(#id)" can find a radialGradient. The
 * scale factor is applied to geometry and stroke widths when the actions are built, and
 * CreateBrush divides it back out to place gradients in unscaled units.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Drawing
{
    /// <summary>
    /// Represents the simplified version of the Svg file.
    /// </summary>
    /// <remarks>The complications:<br/>
    /// 1. it ignores lots of elements / properties such as shadow, i.e. DropShadow effect from specification<br/>
    /// 2. it ignores styles and stylesheets</remarks>
    internal class SvgImageLite
    {
        /// <summary>
        /// The raw SVG text is kept as given and is not parsed until the first Draw.
        /// </summary>
        private readonly string _original;
        private readonly float _scale;
        /// <summary>
        /// Stays null until the first Draw, then holds the materialized actions so the XML is
        /// parsed only once.
        /// </summary>
        private IEnumerable<Action<IDrawingCanvas>> _drawSequence;

        /// <summary>
        /// Creates <see cref="SvgImageLite"/> instance from specified svg file string.
        /// </summary>
        /// <param name="svg">A string that contains svg paper.</param>
        /// <param name="scale">A value to scale display the svg paper. The default value is 1.</param>
        /// <returns>A <see cref="SvgImageLite"/> instance.</returns>
        public static SvgImageLite FromString(string svg, float scale = 1.0f)
        {
            return new SvgImageLite(svg, scale);
        }

        /// <summary>
        /// Only stores its arguments, so malformed SVG does not fail here but at the first Draw.
        /// </summary>
        private SvgImageLite(string orignal, float scale = 1.0f)
        {
            _original = orignal;
            _scale = scale;
        }

        /// <summary>
        /// Draws target svg image on canvas.
        /// </summary>
        /// <param name="canvas">Specified the drawing canvas.</param>
        public void Draw(IDrawingCanvas canvas)
        {
            // bake
            foreach (var drawAction in _drawSequence ?? (_drawSequence = Compile().ToList()))
            {
                // Actions run in document order, so later elements paint over earlier ones.
                drawAction.Invoke(canvas);
            }
        }

        /// <summary>
        /// Compile is an iterator, so its parsing and scaling run only while Draw's ToList
        /// enumerates it.
        /// </summary>
        private IEnumerable<Action<IDrawingCanvas>> Compile()
        {
            XmlReader reader = XmlReader.Create(new StringReader(_original));
            
            if (reader.ReadState == ReadState.Initial)
                reader.Read();
            var x = XDocument.Load(reader);
            reader.Close();

            Dictionary<string, XElement> resources = new Dictionary<string, XElement>();
            // Only defs elements directly under the root are searched, and only their direct
            // children are collected.
            var defs = x.Root.Elements().Where(el => el.Name.LocalName == "defs");
            if (defs != null)
            {
                foreach (var e in defs.Elements())
                {
                    if (e.Attribute("id") != null)
                    {
                        // If two resources share an id, the later one replaces the earlier one.
                        resources[e.Attribute("id").Value] = e;
                    }
                }
            }
            
            // Elements nested deeper, such as those inside a g element, are not visited. Root
            // children other than path and circle yield no action.
            foreach (XElement e in x.Root.Elements())
            {
                if (e.Name.LocalName == "path")
                {
                    var d = e.Attribute("d");
                    // A path with no d attribute makes d null, so reading d.Value throws a
                    // NullReferenceException. No transform string is passed to FromString.
                    var path = PathBuilder.FromString(d.Value);
                    var strokeAttr = e.Attribute("stroke");
                    // Without a stroke attribute the colour is Transparent, which later means no
                    // pen is created.
                    Color stroke = strokeAttr != null ? strokeAttr.Value.ToColor() : Color.Transparent;
                    var fillAttr = e.Attribute("fill");
                    var strokeWidthAttr = e.Attribute("stroke-width");
                    // stroke-width defaults to 1 and is parsed with the invariant culture.
                    float strokeWidth = strokeWidthAttr != null
                        ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture)
                        : 1f;
                    // Scaling changes the path in place once at compile time, so repeated Draw
                    // calls do not scale it again.
                    if (_scale != 1)
                    {
                        strokeWidth *= _scale;
                        path.Transform(System.Numerics.Matrix3x2.CreateScale(_scale));
                    }
                    yield return (f) =>
                    {
                        // A new pen and brush are created on every Draw and disposed right after
                        // drawing; either one may be null.
                        using (var pen = stroke != Color.Transparent ? f.CreatePen(stroke, strokeWidth) : null)
                        using (var brush = CreateBrush(f, fillAttr?.Value, path.GetBounds(), resources))
                        {
                            // The brush is sized from the bounds of the already scaled path.
                            f.DrawAndFillPath(pen, brush, path);
                        }
                    };
                }
                else if (e.Name.LocalName == "circle")
                {
                    // cx, cy and r are required, because a missing one makes Attribute return null
                    // and .Value throw.
                    float cx = float.Parse(e.Attribute("cx").Value, CultureInfo.InvariantCulture);
                    float cy = float.Parse(e.Attribute("cy").Value, CultureInfo.InvariantCulture);
                    float r = float.Parse(e.Attribute("r").Value, CultureInfo.InvariantCulture);
                    var strokeAttr = e.Attribute("stroke");
                    Color stroke = strokeAttr != null ? strokeAttr.Value.ToColor() : Color.Transparent;
                    var fillAttr = e.Attribute("fill");
                    var strokeWidthAttr = e.Attribute("stroke-width");

                    float strokeWidth = strokeWidthAttr != null
                        ? float.Parse(strokeWidthAttr.Value, CultureInfo.InvariantCulture)
                        : 1f;

                    // Centre, radius and stroke width are all scaled here, so the drawing
                    // rectangle is already in scaled units.
                    if (_scale != 1)
                    {
                        strokeWidth *= _scale;
                        cx *= _scale;
                        cy *= _scale;
                        r *= _scale;
                    }
                    yield return (f) =>
                    {
                        // The circle is drawn as the ellipse inside its bounding square of side
                        // 2r.
                        var rect = new RectangleF(cx - r, cy - r, r * 2f, r * 2f);
                        using (var brush = CreateBrush(f, fillAttr?.Value, rect, resources))
                        {
                            // The fill is drawn before the stroke, so the outline sits on top.
                            if (brush != null)
                            {
                                f.FillEllipse(brush, rect);
                            }
                        }
                        
                        using (var pen = stroke != Color.Transparent ? f.CreatePen(stroke, strokeWidth) : null)
                        {
                            if (pen != null)
                            {
                                f.DrawEllipse(pen, rect);
                            }
                        }
                    };
                }
            }
        }

        /// <summary>
        /// Returns null for a missing fill, an unknown url id, a resource that is not a
        /// radialGradient, or a plain colour whose alpha is 0. Otherwise it returns a radial
        /// gradient or solid brush.
        /// </summary>
        private BrushEx CreateBrush(IDrawingCanvas drawingCanvas, string fillAttr, RectangleF bounds,
            IDictionary<string, XElement> resources)
        {
            if (fillAttr == null)
                return null;

            if (fillAttr.StartsWith("url(#"))
            {
                // Drops the five characters of "url(#" and the closing ')', so "url(#g1)" becomes
                // "g1".
                string resId = fillAttr.Substring(5).TrimEnd(')');
                XElement res;
                if (resources.TryGetValue(resId, out res))
                {
                    if (res.Name.LocalName == "radialGradient")
                    {
                        // Bounds arrive in scaled units, so dividing by _scale converts the origin
                        // back to the units the gradient attributes use. userSpaceOnUse measures
                        // them from (0, 0) instead.
                        var origin = new PointF(bounds.X / _scale, bounds.Y / _scale);
                        if (res.Attribute("gradientUnits")?.Value == "userSpaceOnUse")
                        {
                            origin = default(PointF);
                        }
                        float? cx = null, cy = null, r = null;

                        // Defaults centre the gradient on the bounds. Bounds (20, 40, 100, 60) at
                        // scale 2 give a centre (35, 35) and radii 25 and 15 before rescaling.
                        float gcx = (bounds.X + bounds.Width / 2f) / _scale;
                        float gcy = (bounds.Y + bounds.Height / 2f) / _scale;
                        float gr_x = bounds.Width / 2f / _scale;
                        float gr_y = bounds.Height / 2f / _scale;

                        if (res.Attribute("cx") != null)
                        {
                            // cx is added to the origin as an absolute offset: with bounds X 20 at
                            // scale 2, cx="10" gives 10 + 10 = 20, which becomes 40 after
                            // rescaling.
                            cx = origin.X + float.Parse(res.Attribute("cx").Value, CultureInfo.InvariantCulture);
                            gcx = cx.Value;
                        }

                        if (res.Attribute("cy") != null)
                        {
                            cy = origin.Y + float.Parse(res.Attribute("cy").Value, CultureInfo.InvariantCulture);
                            gcy = cy.Value;
                        }

                        if (res.Attribute("r") != null)
                        {
                            // A single r overrides both default radii, so the gradient becomes
                            // circular.
                            r = float.Parse(res.Attribute("r").Value, CultureInfo.InvariantCulture);
                            gr_x = gr_y = r.Value;
                        }

                        Color startColor = Color.Empty, endColor = Color.Empty;
                        // Only the first and last stop colours are kept, and stop offsets are not
                        // read. With no stops, both colours stay Color.Empty. A stop without
                        // stop-color throws on .Value.
                        foreach (var stopElement in res.Elements())
                        {
                            if (stopElement.Name.LocalName == "stop")
                            {
                                var color = stopElement.Attribute("stop-color").Value.ToColor();
                                if (startColor.IsEmpty)
                                    startColor = color;
                                endColor = color;
                            }
                        }

                        // Converts the gradient back to scaled units to match the scaled geometry:
                        // the defaults example becomes a centre (70, 70) with radii 50 and 30.
                        if (_scale != 1)
                        {
                            gcx *= _scale;
                            gcy *= _scale;
                            gr_x *= _scale;
                            gr_y *= _scale;
                        }

                        return drawingCanvas.CreateRadialGradientBrush(new PointF(gcx, gcy),
                            gr_x, gr_y, startColor, endColor);
                    }
                }
            }
            else
            {
                // A colour with alpha 0 yields no brush, and the shape is then not filled.
                var color = fillAttr.ToColor();
                if (color.A != 0)
                    return drawingCanvas.CreateSolidBrush(color);
            }

            return null;
        }
    }
}
