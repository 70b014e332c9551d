/*
 * Parses a single font-variant-caps keyword and stores it in the Caps of the list's shared
 * SvgFontVariantAttribute, creating and adding one when the list has none. This keyword attribute
 * itself is never added to the list, and the other four sub-values of the shared entry are left
 * untouched.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
    internal class SvgFontVariantCapsAttribute : SvgKeywordAttribute
    {
        internal SvgFontVariantCapsAttribute()
            : base(SvgAttributeType.FontVariantCaps)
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
                // Unlike the shorthand, "inherit" returns false without removing anything from the
                // list.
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

            // "none" is treated like "normal" here, and the result is true only if the shared
            // entry was just created.
            if (attributeValue == "normal" || attributeValue == "initial" || attributeValue == "none")
            {
                value.Caps = SvgFontVariantCaps.Normal;
                return written;
            }

            var keywords = KEYWORDS_FONT_VARIANT_CAPS;
            bool parsed = false;
            // The whole trimmed value is compared against each entry from index 1 on, so a value
            // with two words never matches and throws.
            for (int i = 1; i < keywords.Length; i++)
            {
                if (keywords[i] == attributeValue)
                {
                    value.Caps = SVG_FONT_VARIANT_CAPS[i];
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
