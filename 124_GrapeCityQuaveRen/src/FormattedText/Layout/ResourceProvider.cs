/*
 * Builds a FontInfo for a CSS style and caches it per styled element and pseudo-selector, so
 * repeated lookups for the same element skip recomputation. The family is resolved through the
 * text metrics provider, the size comes from LineBox, and weight, italic and decorations are read
 * from the style. The pixel size is then converted to points. Reset empties the cache so that
 * later calls recompute every font.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Text;
using System.Xml;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    /// <summary>
    /// The Resource provider takes care about loading resources 
    /// </summary>
    internal class ResourceProvider
    {   
        /// <summary> Get a Font for a particular style</summary>
        public FontInfo GetFontForStyle(ICssStyleDeclaration style, XmlNode element, PseudoSelectors pseudoSelector, ITextMetricsProvider tm, string defaultFont)
        {
            FontInfo fontForStyle = null;
            // Without an element there is no key, so the result is computed but never cached.
            var styledElement = element == null ? null : StyleManager.DetermineStyledElement(element);
            ElementKey elementKey = null;
            if (styledElement != null)
            {
                elementKey = new ElementKey(styledElement, pseudoSelector);
                // On a cache hit, the style, tm and defaultFont passed to this call are ignored.
                if (FontsUsed.TryGetValue(elementKey, out fontForStyle))
                    return fontForStyle;
            }

            var specifiedName = style.GetPropertyValue("font-family");
            var name = tm.ResolveFontFamily(specifiedName, defaultFont);
            // If the provider cannot resolve the family, the raw CSS font-family text is used as
            // the name.
            name = name ?? specifiedName;
            float fontSize = LineBox.ElementFontSize(style, element, pseudoSelector);
            // A zero size falls back to 14 pixels.
            if (fontSize == 0f) fontSize = 14f;

            FontDecoration fontDecoration = FontDecoration.None;
            FontStyle fontStyle = FontStyle.Normal;
            FontWeight fontWeight = FontWeight.Normal;

            var pv = style.GetPropertyCssValue("font-weight");
            if (pv != null)
            {
                // The weight is read as a number and truncated to int. Values that are not listed,
                // such as 450, leave the weight Normal.
                switch ((int)((CssPrimitiveValue)pv).GetFloatValue(CssPrimitiveType.Number))
                {
                    case 400:
                        break;
                    case 0:
                        fontWeight = FontWeight.Lighter;
                        break;
                    case 100:
                        fontWeight = FontWeight.Thin;
                        break;
                    case 200:
                        fontWeight = FontWeight.ExtraLight;
                        break;
                    case 300:
                        fontWeight = FontWeight.Light;
                        break;
                    case 500:
                        fontWeight = FontWeight.Medium;
                        break;
                    case 600:
                        fontWeight = FontWeight.SemiBold;
                        break;
                    case 700:
                        fontWeight = FontWeight.Bold;
                        break;
                    case 800:
                        fontWeight = FontWeight.ExtraBold;
                        break;
                    case 900:
                        fontWeight = FontWeight.Heavy;
                        break;

                    case 1000:
                        fontWeight = FontWeight.Bolder;
                        break;
                }
            }

            // This is a case-insensitive substring test, so "Italic" sets italic but "oblique"
            // does not.
            var value = style.GetPropertyValue("font-style")?.ToLower();
            if (value != null && value.Contains("italic"))
                fontStyle |= FontStyle.Italic;

            // Several decorations can combine; for example, "underline line-through" sets both
            // flags.
            value = style.GetPropertyValue("text-decoration")?.ToLower();
            if (value != null)
            {
                if (value.Contains("underline"))
                    fontDecoration |= FontDecoration.Underline;
                if (value.Contains("line-through"))
                    fontDecoration |= FontDecoration.Linethrough;
                if (value.Contains("overline"))
                    fontDecoration |= FontDecoration.Overline;
            }

            // Converts CSS pixels to points at 72/96. For example, 16px becomes 12pt, and the 14px
            // fallback becomes 10.5pt.
            fontForStyle = new FontInfo(name, fontSize * 72f / 96f, fontStyle, fontWeight, fontDecoration);
            if (styledElement != null)
                FontsUsed.Add(elementKey, fontForStyle);
            return fontForStyle;
        }
        internal void Reset()
        {
            FontsUsed.Clear();
        }

        /// <summary>
        /// Keyed by styled element and pseudo-selector; it lives until Reset.
        /// </summary>
        readonly Dictionary<ElementKey, FontInfo> FontsUsed = new Dictionary<ElementKey, FontInfo>();
    }
}
