/*
 * Parses the font-variant-ligatures value into the ligature flags of the list's shared
 * SvgFontVariantAttribute, creating and adding one when the list has none; true is returned only
 * then. Only the ligatures sub-value is reset and rebuilt, so caps, east-asian, numeric and
 * position keep the values earlier attributes gave them.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgFontVariantLigaturesAttribute : SvgKeywordAttribute
    {
        internal SvgFontVariantLigaturesAttribute()
            : base(SvgAttributeType.FontVariantLigatures)
        {
        }

        internal override bool Parse(string attributeValue, ref List<SvgAttribute> attributes)
        {
            attributeValue = attributeValue.Trim().ToLowerInvariant();
            if (attributeValue.Length == 0)
            {
                attributeValue = "initial";
            }
            else if (attributeValue == "inherit")
            {
                // "inherit" returns false and leaves the list as it is.
                return false;
            }
            bool written = false;
            var value = (SvgFontVariantAttribute)(GetAttribute(attributes, SvgAttributeType.FontVariant));
            if (value == null)
            {
                value = new SvgFontVariantAttribute();
                GetAttributeAddPoint(ref attributes).Add(value);
                written = true;
            }

            // Reset first so the result reflects only this value's words.
            value.Ligatures = SvgFontVariantLigatures.Normal;

            if (attributeValue == "normal" || attributeValue == "initial")
                return written;
            // Unlike the east-asian and numeric parsers, this parser keeps "none" as its own
            // ligatures value, which SvgFontVariantAttribute.WriteTo can emit as "none".
            if (attributeValue == "none")
            {
                value.Ligatures = SvgFontVariantLigatures.None;
                return written;
            }

            var keywords = KEYWORDS_FONT_VARIANT_LIGATURES;
            var values = SvgParsing.SplitWords(attributeValue);
            foreach (var attrVal in values)
            {
                bool parsed = false;
                // Starting at index 2 matches the shorthand parser, so the first two table entries
                // are never accepted as single words. Each match ORs in a flag, and any unknown
                // word throws with the whole value.
                for (int i = 2; i < keywords.Length; i++)
                {
                    if (keywords[i] == attrVal)
                    {
                        value.Ligatures |= SVG_FONT_VARIANT_LIGATURES[i];
                        parsed = true;
                        break;
                    }
                }
                if (!parsed)
                {
                    throw SvgException.ParseValue(attributeValue, AttributeName);
                }
            }

            return written;
        }
    }
}
