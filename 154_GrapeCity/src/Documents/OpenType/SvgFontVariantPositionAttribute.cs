/*
 * Parses a single font-variant-position keyword into the Position of the list's shared
 * SvgFontVariantAttribute, adding a new one when needed and returning true only then. The whole
 * value must be one keyword; "normal", "initial" and "none" all set Normal, and the other
 * sub-values are untouched.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgFontVariantPositionAttribute : SvgKeywordAttribute
    {
        internal SvgFontVariantPositionAttribute()
            : base(SvgAttributeType.FontVariantPosition)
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
                // "inherit" returns false without touching the list.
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

            if (attributeValue == "normal" || attributeValue == "initial" || attributeValue == "none")
            {
                value.Position = SvgFontVariantPosition.Normal;
                return written;
            }

            var keywords = KEYWORDS_FONT_VARIANT_POSITION;
            bool parsed = false;
            // The trimmed value is compared as a whole, so only one word can match and a second
            // word makes it throw.
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == attributeValue)
                {
                    value.Position = SVG_FONT_VARIANT_POSITION[i];
                    parsed = true;
                    break;
                }
            }
            if (!parsed)
            {
                throw SvgException.ParseValue(attributeValue, AttributeName);
            }

            return written;
        }
    }
}
