using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using CssPrimitiveType = GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css.CssPrimitiveType;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// Resolves a FontInfo for a computed style, caching one result per styled element and pseudo
	/// selector; entries persist until ClearCaches runs.
	/// </summary>
	internal class FontResolver
	{
		readonly Dictionary<StyledElementKey, FontInfo> fontCache = new Dictionary<StyledElementKey, FontInfo>();
		/// <summary>
		/// Kept apart from fontCache because GetFontInfoForStyle maps weights in finer steps than
		/// GetFontForStyle, so the two must not share entries.
		/// </summary>
		readonly Dictionary<StyledElementKey, FontInfo> fontInfoCache = new Dictionary<StyledElementKey, FontInfo>();

		/// <summary>
		/// Cached entries are never refreshed on their own; call this whenever styles or the
		/// document change, or stale fonts are returned.
		/// </summary>
		internal void ClearCaches()
		{
			fontCache.Clear();
			fontInfoCache.Clear();
		}

		/// <summary>
		/// Returns a FontInfo whose weight is only Normal or Bold; a null element, or one with no
		/// styled ancestor, skips the cache and rebuilds on every call.
		/// </summary>
		public FontInfo GetFontForStyle(
			ComputedStyle style,
			XmlNode element,
			PseudoSelectors pseudoSelector,
			ITextMetricsProvider tm)
		{
			// Note: this one is performance critical. It's invoked repeatedly during word splitting & measuring
			FontInfo fontInfo;
			CssStyledElement computedForElement;

			if (element != null)
			{
				// determine the element for which the style will apply/is computed:
				computedForElement = CssStyleResolver.DetermineStyledElement(element);
				var key = new StyledElementKey(computedForElement, pseudoSelector);

				// If a computedForElement is found, the FontInfo is returned from the cached Dictionary if it exists
				// in the cache; otherwise FontInfo is built as usual and added to the cache below.
				if (computedForElement != null)
				{
					if (fontCache.TryGetValue(key, out fontInfo))
						return fontInfo;
				}
			}
			else computedForElement = null;

			// resolve font family:
			var fontFamily = style.GetPropertyValue("font-family");
			// Falls back to the raw CSS family string when no resolved family is returned.
			var resolvedFontFamily = FontFamilies.ResolveFontFamily(tm, fontFamily);
			if (resolvedFontFamily == null)
				resolvedFontFamily = fontFamily;

			// font size:
			var fontSizeInPx = (float)(FontSizes.ElementFontSize(style, element, pseudoSelector) / 20d);
			// A zero size falls back to 14 so later measuring never works with an empty font.
			if (fontSizeInPx == 0)
				// proceed with some font size to avoid crashes
				fontSizeInPx = 14;

			// determine bold + italic
			var fontStyle = FontStyle.Normal;
			var fontWeight = FontWeight.Normal;
			var fontWeightValue = style.GetPropertyCssValue("font-weight");
			if (fontWeightValue != null)
			{
				// handles "bold" | "bolder" | number (100 - 900)
				var isBold = ((CssNumberValue)fontWeightValue).GetFloatValue(CssPrimitiveType.Number) >= 600;
				if (isBold)
					fontWeight = FontWeight.Bold;
			}

			var fontStyleValue = style.GetPropertyValue("font-style");
			if (fontStyleValue != null)
			{
				// A substring match, so any value containing "italic" sets italic.
				var italic = fontStyleValue.Contains("italic");
				if (italic)
					fontStyle = FontStyle.Italic;
			}

			var fontDecoration = FontDecoration.None;

			// Each decoration keyword is checked on its own, so a combined value such as
			// "underline line-through" sets both flags.
			var textDecoration = style.GetPropertyValue("text-decoration");
			if (textDecoration != null)
			{
				if (textDecoration.Contains("underline"))
					fontDecoration |= FontDecoration.Underline;

				if (textDecoration.Contains("line-through"))
					fontDecoration |= FontDecoration.Linethrough;

				if (textDecoration.Contains("overline"))
					fontDecoration |= FontDecoration.Overline;
			}

			fontInfo = new FontInfo(resolvedFontFamily, fontSizeInPx, fontStyle, fontWeight, fontDecoration);

			// If a computedForElement is found, this is the first time this element was requested for FontInfo;
			// so the built FontInfo is added to the fontCache dictionary.
			if (computedForElement != null)
				fontCache.Add(new StyledElementKey(computedForElement, pseudoSelector), fontInfo);
			return fontInfo;
		}
		
		/// <summary>
		/// Like GetFontForStyle, but maps each numeric weight to its own FontWeight level and
		/// caches in fontInfoCache.
		/// </summary>
		public FontInfo GetFontInfoForStyle(
			ComputedStyle style,
			XmlNode element,
			PseudoSelectors pseudoSelector,
			ITextMetricsProvider tm)
		{
			// Note: this one is performance critical. It's invoked repeatedly during word splitting & measuring
			FontInfo fontInfo;

			CssStyledElement styledElement = null;
			if (element != null) styledElement = CssStyleResolver.DetermineStyledElement(element);

			//find the element for which the style will apply/is computed 
			CssStyledElement elementToBeStyled = styledElement;

			//if this is the first time this element was requested then build and cache font info
			//otherwise find and return the cached font info
			//Cached for performance

			if (elementToBeStyled != null)
			{
				var key = new StyledElementKey(elementToBeStyled, pseudoSelector);
				if (fontInfoCache.TryGetValue(key, out fontInfo)) return fontInfo;
			}

			//Build the font info

			// family name:
			var fontFamily = style.GetPropertyValue("font-family");
			var resolvedFontFamily = FontFamilies.ResolveFontFamily(tm, fontFamily) ?? fontFamily;

			//point size
			var pointSize = (float)(FontSizes.ElementFontSize(style, element, pseudoSelector) / 20d);
			if (pointSize == 0)
			{
				pointSize = 14; // some font size to avoid crashes
			}

			var fontDecoration = FontDecoration.None;
			var fontStyle = FontStyle.Normal;
			var fontWeight = FontWeight.Normal;

			{
				//bold
				var fontWeightValue = style.GetPropertyCssValue("font-weight");
				if (fontWeightValue != null)
				{
					// handles "bold" | "bolder" | number (100 - 900)
					switch ((int)((CssNumberValue)fontWeightValue).GetFloatValue(CssPrimitiveType.Number))
					{
						// A weight of 0 is taken as Lighter and 1000 as Bolder.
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

				//italic 
				var fontStyleValue = style.GetPropertyValue("font-style");
				if (fontStyleValue != null)
				{
					var italic = fontStyleValue.Contains("italic");
					if (italic)
						fontStyle = FontStyle.Italic | fontStyle;
				}

				//underline//Overline//Linethrough
				{
					var textDecorationValue = style.GetPropertyValue("text-decoration");
					if (textDecorationValue != null)
					{
						if (textDecorationValue.Contains("underline"))
						{
							fontDecoration = FontDecoration.Underline | fontDecoration;
						}

						if (textDecorationValue.Contains("line-through"))
						{
							fontDecoration = FontDecoration.Linethrough | fontDecoration;
						}

						if (textDecorationValue.Contains("overline"))
						{
							fontDecoration = FontDecoration.Overline | fontDecoration;
						}
					}
				}
			}

			fontInfo = new FontInfo(resolvedFontFamily, pointSize, fontStyle, fontWeight, fontDecoration);

			//after we build the font cache it
			if (styledElement != null) fontInfoCache.Add(new StyledElementKey(styledElement, pseudoSelector), fontInfo);
			return fontInfo;
		}
	}
}
