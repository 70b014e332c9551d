/*
 * Builds FontInfo values (family, size, style, weight and decoration) from a CSS style for an XML
 * element, and caches them per styled element and pseudo selector. Both public methods read the
 * same properties but map font-weight differently: GetFontForStyle knows only Normal and Bold,
 * while GetFontInfoForStyle maps each hundred step to its own weight. Each method therefore has
 * its own cache, so a key never returns a result built by the other method. Cached entries are
 * returned without reading the style again, so changed styles only take effect after ClearCaches.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Collections.Generic;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class FontInfoResolver
    {
        /// <summary>
        /// Results of GetFontForStyle, keyed by styled element and pseudo selector, and filled only
        /// when a styled element was found.
        /// </summary>
        private readonly Dictionary<ElementKey, FontInfo> fontCache = new Dictionary<ElementKey, FontInfo>();

        /// <summary>
        /// Results of GetFontInfoForStyle with the same key shape, kept apart because its weight
        /// mapping differs.
        /// </summary>
        private readonly Dictionary<ElementKey, FontInfo> fontInfoCache = new Dictionary<ElementKey, FontInfo>();

        /// <summary>
        /// Empties both caches, so the next call for any element rebuilds its FontInfo from the
        /// style.
        /// </summary>
        internal void ClearCaches()
        {
            fontCache.Clear();
            fontInfoCache.Clear();
        }

        public FontInfo GetFontForStyle(CssStyle style, XmlNode element, PseudoSelectors pseudoSelector, ITextMetricsProvider tm)
        {
            FontInfo result = null;
            StyledElement styledElement = null;
            ElementKey key = null;

            // With no element there is nothing to key on, so the font is built from the style
            // alone and is never cached.
            if (element != null)
            {
                styledElement = StyleResolver.DetermineStyledElement(element);
                key = new ElementKey(styledElement, pseudoSelector);
                if (styledElement != null && fontCache.TryGetValue(key, out result))
                    return result;
            }

            string text = style.GetPropertyValue("font-family");
            // When the resolver returns null, the family as written in CSS is kept, so an unknown
            // family still reaches FontInfo by name.
            string text2 = FontFamilyExtensions.ResolveFontFamily(tm, text);
            if (text2 == null)
                text2 = text;

            // The element's font size is divided by 20, and a result of exactly zero falls back to
            // 14: 240 gives 12, but 0 gives 14.
            float num = (float)(LineBox.ElementFontSize(style, element, pseudoSelector) / 20.0);
            if (num == 0f)
                num = 14f;
            FontStyle fontStyle = FontStyle.Normal;
            FontWeight fontWeight = FontWeight.Normal;
            CssValue propertyCssValue = style.GetPropertyCssValue("font-weight");
            // Only a numeric weight of at least 600 counts as bold, so 550 stays Normal while 600
            // and 900 both become Bold.
            if (propertyCssValue != null && ((CssPrimitiveValue)propertyCssValue).GetFloatValue(CssPrimitiveType.Number) >= 600.0)
                fontWeight = FontWeight.Bold;
            string propertyValue = style.GetPropertyValue("font-style");
            // This is a substring test, so any value containing italic turns italic on, and other
            // values such as oblique stay Normal.
            if (propertyValue != null && propertyValue.Contains("italic"))
                fontStyle = FontStyle.Italic;
            FontDecoration fontDecoration = FontDecoration.None;
            string propertyValue2 = style.GetPropertyValue("text-decoration");
            // Each keyword adds its own flag, so underline line-through yields Underline plus
            // Linethrough.
            if (propertyValue2 != null)
            {
                if (propertyValue2.Contains("underline"))
                    fontDecoration |= FontDecoration.Underline;
                if (propertyValue2.Contains("line-through"))
                    fontDecoration |= FontDecoration.Linethrough;
                if (propertyValue2.Contains("overline"))
                    fontDecoration |= FontDecoration.Overline;
            }

            result = new FontInfo(text2, num, fontStyle, fontWeight, fontDecoration);

            // The Add only runs after a failed lookup with the same key, and is skipped when no
            // styled element was found.
            if (styledElement != null)
                fontCache.Add(key, result);

            return result;
        }

        public FontInfo GetFontInfoForStyle(CssStyle style, XmlNode element, PseudoSelectors pseudoSelector, ITextMetricsProvider tm)
        {
            FontInfo result = null;

            StyledElement styledElement = StyleResolver.DetermineStyledElement(element);

            ElementKey key = new ElementKey(styledElement, pseudoSelector);

            // This is the same lookup as in GetFontForStyle, but against fontInfoCache.
            if (styledElement != null && fontInfoCache.TryGetValue(key, out result))
                return result;

            string text = style.GetPropertyValue("font-family");
            string font = FontFamilyExtensions.ResolveFontFamily(tm, text) ?? text;

            float textLength = (float)(LineBox.ElementFontSize(style, element, pseudoSelector) / 20.0);
            if (textLength == 0f)
                textLength = 14f;
            FontDecoration fontDecoration = FontDecoration.None;

            FontStyle strFontStyle = FontStyle.Normal;
            FontWeight fontWeight = FontWeight.Normal;

            CssValue cssValue = style.GetPropertyCssValue("font-weight");
            if (cssValue != null)
            {
                // The numeric weight is cut to an int and matched exactly: 700 gives Bold, and 0
                // and 1000 give Lighter and Bolder. A value of 400, or any value off the hundred
                // steps such as 650 or 450.5, keeps Normal.
                switch ((int)((CssPrimitiveValue)cssValue).GetFloatValue(CssPrimitiveType.Number))
                {
                    default:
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
                    case 400:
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

            string s = style.GetPropertyValue("font-style");
            if (s != null && s.Contains("italic"))
                strFontStyle |= FontStyle.Italic;

            string s2 = style.GetPropertyValue("text-decoration");
            if (s2 != null)
            {
                if (s2.Contains("underline"))
                    fontDecoration |= FontDecoration.Underline;
                if (s2.Contains("line-through"))
                    fontDecoration |= FontDecoration.Linethrough;
                if (s2.Contains("overline"))
                    fontDecoration |= FontDecoration.Overline;
            }

            // Size, style and decoration follow the same rules as in GetFontForStyle; only the
            // weight mapping differs.
            result = new FontInfo(font, textLength, strFontStyle, fontWeight, fontDecoration);

            if (styledElement != null)
                fontInfoCache.Add(key, result);
            return result;
        }
    }
}
